using System;
using System.Collections.Generic;

namespace Nortavex
{
    /// <summary>
    /// Immutable interval between two dates where dates may be null.
    /// Dates may extend to eternity.
    /// </summary>
    public class UnboundedDateTimeInterval
    {
        /// <summary>
        /// Gets the start date or null to side to denote open to eternity.
        /// </summary>
        public readonly DateTime? Start;

        /// <summary>
        /// Gets the end date or null to denote open to eternity.
        /// </summary>
        public readonly DateTime? End;

        /// <summary>
        /// Constructor of datetime interval.
        /// </summary>
        /// <param name="start">Start date</param>
        /// <param name="end">End date.</param>
        public UnboundedDateTimeInterval(DateTime? start, DateTime? end)
        {
            this.Start = start;
            this.End = end;
        }

        /// <summary>
        /// Checks if date is contained by the interval.
        /// </summary>
        /// <returns>True iff can be contained, taking in account boundaryOptions.</returns>
        public bool Contains(DateTime date, IncludeEndPoints options)
        {
            // A null start has no lower limit, so any date passes that side.
            if (this.Start.HasValue)
            {
                // Left or Both keeps the start itself inside; other options exclude it.
                if (options == IncludeEndPoints.Left || options == IncludeEndPoints.Both)
                {
                    if (Start.Value > date)
                        return false;
                }
                else
                {
                    if (Start.Value >= date)
                        return false;
                }
            }
            if (End.HasValue)
            {
                // Right or Both keeps the end itself inside.
                if (options == IncludeEndPoints.Right || options == IncludeEndPoints.Both)
                {
                    if (End.Value < date)
                        return false;
                }
                else
                {
                    if (End.Value <= date)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Calculates the intersection between this object and a bounded interval.
        /// </summary>
        /// <returns>The intersection</returns>
        public DateTimeInterval GetIntersection(DateTimeInterval interval)
        {
            // Null bounds become MinValue and MaxValue so the bounded intersection can be reused.
            DateTimeInterval boundedInterval = new DateTimeInterval(this.Start ?? DateTime.MinValue, this.End ?? DateTime.MaxValue);
            return boundedInterval.GetIntersection(interval);
        }

        /// <summary>
        /// Calculates the intersection between two unbounded intervals.
        /// </summary>
        /// <returns>The intersection between both intervals, null if they don't intersect.</returns>
        public UnboundedDateTimeInterval GetIntersection(UnboundedDateTimeInterval interval)
        {
            DateTimeInterval intersection = GetIntersection(new DateTimeInterval(interval.Start ?? DateTime.MinValue, interval.End ?? DateTime.MaxValue));
            // Disjoint intervals give Empty; an intersection that really is MinValue to MinValue
            // is also reported as null.
            if (intersection.IsEmpty)
                return null;
            // MinValue and MaxValue are turned back into null, so a bounded date at either extreme
            // becomes unbounded.
            return new UnboundedDateTimeInterval(intersection.Start != DateTime.MinValue ? intersection.Start : (DateTime?)null, intersection.End != DateTime.MaxValue ? intersection.End : (DateTime?)null);
        }

        /// <summary>
        /// Calculates the symmetric difference between this interval and the other one.
        /// </summary>
        /// <param name="interval">The application period.</param>
        /// <returns>Two new intervals that together with this one completely cover the other interval and don't intersect.</returns>
        public IEnumerable<UnboundedDateTimeInterval> GetSymmetricDifference(UnboundedDateTimeInterval interval)
        {
            // All four bounds are sorted; the first two and last two make the pieces outside the
            // overlap. For 1 to 5 and 3 to 8 this gives 1 to 3 and 5 to 8.
            DateTime[] dates = new DateTime[] { Start ?? DateTime.MinValue, End ?? DateTime.MaxValue, interval.Start ?? DateTime.MinValue, interval.End ?? DateTime.MaxValue };
            Array.Sort(dates);
            for (int i = 0; i < 2; i++)
            {
                DateTime start = dates[2 * i];
                DateTime end = dates[(2 * i) + 1];
                // Pieces of zero length are skipped, so zero, one or two intervals come back.
                if (start != end)
                {
                    yield return new UnboundedDateTimeInterval(start != DateTime.MinValue ? start : (DateTime?)null, end != DateTime.MaxValue ? end : (DateTime?)null);
                }
            }
        }

        /// <summary>
        /// Equality comparer.
        /// </summary>
        public override bool Equals(object obj)
        {
            UnboundedDateTimeInterval interval = obj as UnboundedDateTimeInterval;
            if (interval == null) return false;
            // object.Equals boxes the nullable values, so two nulls compare equal.
            return object.Equals(Start, interval.Start) && object.Equals(End, interval.End);
        }

        /// <summary>
        /// Hash code function.
        /// </summary>
        public override int GetHashCode()
        {
            // XOR makes swapped start and end hash the same, which is allowed since equal
            // intervals still give equal hashes.
            return Start.GetHashCode() ^ End.GetHashCode();
        }
    }
}
