/*
 * Checks late fee figures, both from NEWLATEFEE directly for each payment mode and through the
 * Multiple Due List, which carries them on each policy. The expected fee is 9.5% a year of the
 * premium 1000 for every whole month each unpaid installment is late, rounded to the nearest
 * rupee.
 */
using System;
using System.Linq;
using Android;
using Android.OS;
using Xunit;

namespace dalririo.Tests
{
    public class LateFeeTests : Phone
    {
        [Fact]
        public void Multiple_due_list_keeps_the_late_fee_figures_and_drops_a_policy_with_nothing_due()
        {
            Open();
            string fourMonthsAgo = DateTime.Today.AddMonths(-4).ToString("yyyy-MM-dd");
            Policy("Q1", fourMonthsAgo);
            // Mode P has no installments, so the single result shows P1 dropped.
            Policy("P1", fourMonthsAgo, mode: "P");

            var due = logic.db.getClientPolicyList(Device.Current, "Multiple Due List", "", new Bundle()).Single();

            // Quarterly: due 4 months and 1 month ago, 5 whole months late at 9.5% a year on 1000.
            Assert.Equal("Q1", due.policy_no);
            Assert.Equal(2, due.InstDue);
            Assert.Equal(40, due.LateFee);
            Assert.Equal(2 * 1045 + 40, due.TotalPremiumDue);
            // ValidUpto is one month after the last installment due, less one day.
            Assert.Equal(DateTime.Today.AddMonths(-4).AddMonths(5).AddDays(-1).ToString("yyyy-MM-dd"), due.ValidUpto);
        }

        /// <summary>
        /// Joins InstDue, latefee, TotalPremiumDue and ValidUpto with spaces. The total is the
        /// number of installments times 1045, plus the fee.
        /// </summary>
        static string Fee(string mode, string next_premium, string today)
        {
            Bundle b = Utility.NEWLATEFEE("814", mode, today, next_premium, 1000, 1045);
            return b.GetDouble("InstDue") + " " + b.GetDouble("latefee") + " " + b.GetDouble("TotalPremiumDue") + " " + b.GetString("ValidUpto");
        }

        [Fact]
        public void Late_fee_rules()
        {
            // Quarterly, due 01-10, 04-10 and 07-10: 6 + 3 + 0 months late.
            Assert.Equal("3 71 3206 2026-08-09", Fee("Q", "2026-01-10", "2026-07-20"));
            // Half-yearly: 18 + 12 + 6 + 0 = 36 months late, 36 × 1000 × 9.5% / 12 = 285, and 4 ×
            // 1045 + 285 = 4465.
            Assert.Equal("4 285 4465 2026-08-09", Fee("H", "2025-01-10", "2026-07-20"));
            Assert.Equal("3 285 3420 2026-08-19", Fee("Y", "2024-07-20", "2026-07-20"));
            // Monthly, the day before and on the month's anniversary.
            Assert.Equal("2 8 2098 2026-03-09", Fee("M", "2026-01-10", "2026-03-09"));
            // On the anniversary a third installment falls due: 2 + 1 + 0 = 3 months late, and
            // 23.75 rounds to 24.
            Assert.Equal("3 24 3159 2026-04-09", Fee("M", "2026-01-10", "2026-03-10"));
            // Nothing due yet, or a mode without installments.
            Assert.Equal("0 0 0 ", Fee("Q", "2026-08-01", "2026-07-20"));
            Assert.Equal("0 0 0 ", Fee("S", "2026-01-10", "2026-07-20"));
            Assert.Equal("0 0 0 ", Fee("P", "2026-01-10", "2026-07-20"));
            Assert.Equal("0 0 0 ", Fee("", "2026-01-10", "2026-07-20"));
        }
    }
}
