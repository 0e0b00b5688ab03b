using System;
using System.Linq;

namespace Nortavex.Utils
{
    public class MonthHelper
    {
        /// <summary>
        /// Determine if a targeted month is contained between two dates.
        /// </summary>
        /// <param name="monthOfYear">The number of the month to search (1 =&gt; January, 2 =&gt; February, ..., 12 =&gt; December).</param>
        /// <param name="dateFrom">A start date.</param>
        /// <param name="dateTo">A end date.</param>
        /// <returns>True if the month is contained in the time period; otherwise, False.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">The value for month is not between 1 and 12.
        /// or
        /// The maximum timespan from 'date from' ({0}) to 'date to' ({1}) is one year.</exception>
        /// <exception cref="System.ArgumentException">The value 'date to' ({0}) must be greater than or equal the value 'date from' ({1}).</exception>
        public static bool IsMonthInPeriod(int monthOfYear, DateTime dateFrom, DateTime dateTo)
        {
            // Extraction date only
            dateFrom = dateFrom.Date;
            dateTo = dateTo.Date;

            if (monthOfYear < 1 || monthOfYear > 12)
                throw new ArgumentOutOfRangeException("The value for month must be between 1 and 12.");

            if (dateFrom > dateTo)
                throw new ArgumentException("The value 'date to' (" + dateTo.ToShortDateString() + ") must be greater than or equal the value 'date from' (" + dateFrom.ToShortDateString() + ").");

            // A span longer than one year is rejected; exactly one year passes.
            if (dateFrom.AddYears(1) < dateTo)
                throw new ArgumentOutOfRangeException("The maximum timespan from 'date from' (" + dateFrom.ToShortDateString() + ") to 'date to' (" + dateTo.ToShortDateString() + ") is one year.");

            // When the period ends in the next year it wraps past December; for November to
            // February, months 11, 12, 1 and 2 match.
            if (dateFrom.Year == dateTo.Year)
            {
                if (dateFrom.Month <= monthOfYear && monthOfYear <= dateTo.Month)
                {
                    return true;
                }
            }
            else
            {
                if ((dateFrom.Month <= monthOfYear) || (monthOfYear <= dateTo.Month))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
