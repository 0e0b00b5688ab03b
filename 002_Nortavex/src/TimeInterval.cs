using System;

namespace Nortavex
{
    /// <summary>
    /// Represents an interval of time of a day (24 hours).
    /// </summary>
    [Serializable]
    public struct TimeInterval
    {
        /// <summary>
        /// Beginning of the interval.
        /// </summary>
        public readonly TimeSpan Start;
        /// <summary>
        /// End of the interval.
        /// </summary>
        public readonly TimeSpan End;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="start">Beginning of the interval.</param>
        /// <param name="end">End of the interval.</param>
        public TimeInterval(TimeSpan start, TimeSpan end)
        {
            this.Start = start;
            this.End = end;
        }

        /// <summary>
        /// Get total duration of interval.
        /// </summary>
        public TimeSpan TotalDuration
        {
            get { return this.End - this.Start; }
        }

        /// <summary>
        /// Returns how long the range l to r overlaps this interval; for 08:00 to 12:00 against
        /// 10:00 to 14:00 that is 2 hours.
        /// </summary>
        public TimeSpan GetIntersection(TimeSpan l, TimeSpan r)
        {
            // Strict comparisons make ranges that only touch give zero.
            if (r > Start && l < End)
            {
                var end = r > End ? End : r;
                var start = l < Start ? Start : l;
                return end - start;
            }

            return TimeSpan.Zero;
        }
    }
}
