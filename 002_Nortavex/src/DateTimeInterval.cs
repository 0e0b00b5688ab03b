using System;

namespace Nortavex
{
    /// <summary>
    /// Interval between two dates.
    /// </summary>
    [Serializable()]
    public struct DateTimeInterval
    {
        /// <summary>
        /// Start.
        /// </summary>
        public readonly DateTime Start;
        /// <summary>
        /// End.
        /// </summary>
        public readonly DateTime End;

        /// <summary>
        /// The default struct has both ends at DateTime.MinValue, which is exactly what IsEmpty
        /// tests.
        /// </summary>
        public static readonly DateTimeInterval Empty = new DateTimeInterval();

        /// <summary>
        /// Constructor of datetime interval.
        /// </summary>
        /// <param name="start">Start date</param>
        /// <param name="end">End date.</param>
        public DateTimeInterval(DateTime start, DateTime end)
        {
            this.Start = start;
            this.End = end;
        }

        /// <summary>
        /// Check if interval is empty.
        /// </summary>
        public bool IsEmpty
        {
            // An interval built explicitly from MinValue to MinValue is also reported as empty.
            get { return this.Start == DateTime.MinValue && this.End == DateTime.MinValue; }
        }

        /// <summary>
        /// Check if interval is open, i.e. bounded on one side only.
        /// </summary>
        public bool IsOpen
        {
            // Only MinValue counts as unbounded here; an End of MaxValue is not treated as open.
            get { return this.Start == DateTime.MinValue || this.End == DateTime.MinValue; }
        }

        /// <summary>
        /// Get length of interval.
        /// </summary>
        public TimeSpan Length
        {
            get { return this.End - this.Start; }
        }

        /// <summary>
        /// Calculates the intersection between two intervals.
        /// </summary>
        public DateTimeInterval GetIntersection(DateTimeInterval interval)
        {
            // Touching intervals still intersect, because the bounds are compared with strict
            // inequalities; an interval ending at 10:00 and one starting at 10:00 give a
            // zero-length result from 10:00 to 10:00.
            if (interval.End < Start || interval.Start > End)
                return DateTimeInterval.Empty;
            // Takes the later of the two starts and the earlier of the two ends.
            return new DateTimeInterval(interval.Start < Start ? Start : interval.Start, interval.End > End ? End : interval.End);
        }

        /// <summary>
        /// Checks if an interval contains another interval (non-strict).
        /// </summary>
        /// <param name="interval">Interval to check wheter its contained in the origin interval.</param>
        /// <returns>True iff the argument is contained in the origin interval.</returns>
        public bool Contains(DateTimeInterval interval)
        {
            // A disjoint argument yields Empty, which only matches when the argument is itself
            // MinValue to MinValue.
            DateTimeInterval intersection = GetIntersection(interval);
            return intersection.Start == interval.Start && intersection.End == interval.End;
        }

        public override string ToString()
        {
            return $"{Start:g} - {End:g}";
        }

    }
}
