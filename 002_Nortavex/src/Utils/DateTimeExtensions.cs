/*
 * Calendar arithmetic on DateTime: month, year and week boundaries, weekend tests, min and max
 * that ignore a null second value, and a weekday count. Week boundaries use DefaultFirstWeekDay,
 * Monday, and keep the time of day, while the month and year helpers return midnight.
 */
using System;

namespace Nortavex.Utils
{
    public static class DateTimeExtensions
    {
        public static readonly DayOfWeek DefaultFirstWeekDay = DayOfWeek.Monday;

        public static DateTime LastDayOfMonth(this DateTime value)
        {
            // Example: 10 February 2024 at 15:00 moves 29 - 10 = 19 days ahead, to 29 February at
            // midnight.
            return value.AddDays(DateTime.DaysInMonth(value.Year, value.Month) - value.Day).Date;
        }

        public static DateTime FirstDayOfMonth(this DateTime value)
        {
            return value.AddDays(1 - value.Day).Date;
        }

        public static DateTime LastDayOfYear(this DateTime value)
        {
            return new DateTime(value.Year, 12, 31);
        }

        public static DateTime FirstDayOfYear(this DateTime value)
        {
            return new DateTime(value.Year, 1, 1);
        }

        public static DateTime LastDayOfWeek(this DateTime value)
        {
            // With Monday as the first day, the offset is (7 - day) % 7: Wednesday (3) moves 4
            // days ahead to Sunday, and Sunday (0) stays where it is.
            return value.AddDays((7 + (int)DefaultFirstWeekDay - (int)value.DayOfWeek - 1) % 7);
        }

        public static DateTime FirstDayOfWeek(this DateTime value)
        {
            // C# % keeps the sign of the dividend, so the offset runs from 0 to -6. Wednesday
            // gives (1 - 3 - 7) % 7 = -2, back to Monday; Sunday gives -6, the Monday before.
            return value.AddDays(((int)DefaultFirstWeekDay - (int)value.DayOfWeek - 7) % 7);
        }

        public static bool IsWeekEnd(this DateTime value)
        {
            return (value.DayOfWeek == DayOfWeek.Saturday || value.DayOfWeek == DayOfWeek.Sunday);
        }

        public static bool IsDateOnly(this DateTime value)
        {
            return value.TimeOfDay == TimeSpan.Zero;
        }

        public static DateTime Min(this DateTime dateTime1, DateTime dateTime2)
        {
            return dateTime1 < dateTime2 ? dateTime1 : dateTime2;
        }

        public static DateTime Min(this DateTime dateTime1, DateTime? dateTime2)
        {
            return dateTime2 is null ? dateTime1 : Min(dateTime1, dateTime2.Value);
        }

        public static DateTime Max(this DateTime dateTime1, DateTime dateTime2)
        {
            return dateTime1 > dateTime2 ? dateTime1 : dateTime2;
        }

        public static DateTime Max(this DateTime dateTime1, DateTime? dateTime2)
        {
            return dateTime2 is null ? dateTime1 : Max(dateTime1, dateTime2.Value);
        }
        
        /// <summary>
        /// Counts Monday-to-Friday dates with both ends included, ignoring times. Example: from a
        /// Wednesday to the next Tuesday, the first loop counts Wednesday to Friday (3) and stops
        /// at Monday. The second loop counts Tuesday and Monday (2) and stops at the Sunday before,
        /// so no full weeks remain and the result is 5.
        /// </summary>
        public static int GetNumberOfWorkDays(DateTime dateTime1, DateTime dateTime2)
        {
            int days = 0;

            var start = dateTime1.Date;
            var end = dateTime2.Date;

            while (start.DayOfWeek != DayOfWeek.Monday && start <= end)
            {
                if (!start.IsWeekEnd())
                    days++;

                start = start.AddDays(1);
            }

            while (end.DayOfWeek != DayOfWeek.Sunday && end >= start)
            {
                if (!end.IsWeekEnd())
                    days++;

                end = end.AddDays(-1);
            }

            // The remaining span runs Monday to Sunday, so its length divides by 7; each week adds
            // five workdays. A first date after the second leaves no weeks.
            var numberOfWeeks = Math.Max(0, ((int)(end - start).TotalDays + 1) / 7);
            days += numberOfWeeks * 5;

            return days;
        }

    }
}
