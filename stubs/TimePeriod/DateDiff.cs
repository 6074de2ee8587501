// Stand-in for Itenso.TimePeriod.DateDiff of the TimePeriod library, which is not served here:
// only the constructor and Months that the app calls.
using System;

namespace Itenso.TimePeriod
{
    public class DateDiff
    {
        public DateDiff(DateTime date1, DateTime date2)
        {
            if (date2 < date1)
            {
                Months = -new DateDiff(date2, date1).Months;
                return;
            }
            // Whole calendar months from date1 to date2: a month counts once its day is reached.
            Months = (date2.Year - date1.Year) * 12 + date2.Month - date1.Month;
            if (date2.Day < date1.Day) Months--;
        }

        public int Months { get; }
    }
}
