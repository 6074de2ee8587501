using System;
using System.Globalization;
using Android.OS;
using Itenso.TimePeriod;

namespace dalririo
{
    public static class Utility
    {
        /// <summary>
        /// Installments due by today since next_premium (dates "yyyy-MM-dd"), with a late fee of
        /// 9.5% a year on the basic premium for each whole month that each has been due, rounded
        /// to whole rupees. The bundle holds InstDue, latefee, TotalPremiumDue (installments at
        /// tpremium plus the fee) and ValidUpto, the last day before another month of delay
        /// starts. Modes other than Y, H, Q and M have nothing due; plan is not used.
        /// </summary>
        public static Bundle NEWLATEFEE(string plan, string mode, string today, string next_premium, double premium, double tpremium)
        {
            Bundle b = new Bundle();
            double inst_due = 0, latefee = 0;
            string valid_upto = string.Empty;

            int interval = mode == "Y" ? 12 : mode == "H" ? 6 : mode == "Q" ? 3 : mode == "M" ? 1 : 0;
            if (interval > 0)
            {
                DateTime today_dt = DateTime.ParseExact(today, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                DateTime fup_dt = DateTime.ParseExact(next_premium, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                int months_late = 0;
                for (DateTime due = fup_dt; due <= today_dt; due = fup_dt.AddMonths((int)inst_due * interval))
                {
                    inst_due++;
                    months_late += new DateDiff(due, today_dt).Months;
                }
                if (inst_due > 0)
                {
                    latefee = Math.Round(premium * 0.095 / 12 * months_late);
                    valid_upto = fup_dt.AddMonths(new DateDiff(fup_dt, today_dt).Months + 1).AddDays(-1).ToString("yyyy-MM-dd");
                }
            }

            b.PutDouble("InstDue", inst_due);
            b.PutDouble("latefee", latefee);
            b.PutDouble("TotalPremiumDue", inst_due * tpremium + latefee);
            b.PutString("ValidUpto", valid_upto);
            return b;
        }
    }
}
