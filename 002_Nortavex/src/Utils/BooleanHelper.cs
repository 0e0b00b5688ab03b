using System;
using System.Linq;

namespace Nortavex.Utils
{
    public static class BooleanHelper
    {
        /// <summary>
        /// Determine if only one element of a list evaluates to true <br/>
        /// Example: OnlyOneIsTrue(true, true, false) => false <br/>
        /// | A | B | C | Q | <br/>
        /// ----------------- <br/>
        /// | 0 | 0 | 0 | 0 | <br/>
        /// | 0 | 0 | 1 | 1 | <br/>
        /// | 0 | 1 | 0 | 1 | <br/>
        /// | 0 | 1 | 1 | 0 | <br/>
        /// | 1 | 0 | 0 | 1 | <br/>
        /// | 1 | 0 | 1 | 0 | <br/>
        /// | 1 | 1 | 0 | 0 | <br/>
        /// | 1 | 1 | 1 | 0 | <br/>
        /// </summary>
        public static bool OnlyOneIsTrue(params bool[] values)
        {
            // An empty or null list is rejected rather than answered.
            if (values == null || values.Length == 0)
            {
                throw new ArgumentException();
            }
            // Counts true values; exactly one passes, so two trues fail.
            return (values.Sum(x => Convert.ToInt32(x)) == 1);
        }

		/// <summary>
        /// Determine if at most one element of a list evaluates to true <br/>
        /// | A | B | C | Q | <br/>
        /// ----------------- <br/>
        /// | 0 | 0 | 0 | 1 | <br/>
        /// | 0 | 0 | 1 | 1 | <br/>
        /// | 0 | 1 | 0 | 1 | <br/>
        /// | 0 | 1 | 1 | 0 | <br/>
        /// | 1 | 0 | 0 | 1 | <br/>
        /// | 1 | 0 | 1 | 0 | <br/>
        /// | 1 | 1 | 0 | 0 | <br/>
        /// | 1 | 1 | 1 | 0 | <br/>
        /// </summary>
        public static bool AtMostOneIsTrue(params bool[] values)
        {
            if (values == null || values.Length == 0)
            {
                throw new ArgumentException();
            }
            // Also true when no value is true.
            return (values.Sum(x => Convert.ToInt32(x)) <= 1);
        }

        /// <summary>
        /// NOT(A OR B OR C) <br/>
        /// | A | B | C | Q | <br/>
        /// ----------------- <br/>
        /// | 0 | 0 | 0 | 1 | <br/>
        /// | 0 | 0 | 1 | 0 | <br/>
        /// | 0 | 1 | 0 | 0 | <br/>
        /// | 0 | 1 | 1 | 0 | <br/>
        /// | 1 | 0 | 0 | 0 | <br/>
        /// | 1 | 0 | 1 | 0 | <br/>
        /// | 1 | 1 | 0 | 0 | <br/>
        /// | 1 | 1 | 1 | 0 | <br/>
        /// </summary>
        public static bool NoneIsTrue(params bool[] values)
        {
            if (values == null || values.Length == 0)
            {
                throw new ArgumentException();
            }
            return (values.Sum(x => Convert.ToInt32(x)) == 0);
        }
		
		/// <summary>
        /// A AND B AND C <br/>
        /// | A | B | C | Q | <br/>
        /// ----------------- <br/>
        /// | 0 | 0 | 0 | 0 | <br/>
        /// | 0 | 0 | 1 | 0 | <br/>
        /// | 0 | 1 | 0 | 0 | <br/>
        /// | 0 | 1 | 1 | 0 | <br/>
        /// | 1 | 0 | 0 | 0 | <br/>
        /// | 1 | 0 | 1 | 0 | <br/>
        /// | 1 | 1 | 0 | 0 | <br/>
        /// | 1 | 1 | 1 | 1 | <br/>
        /// </summary>
        public static bool AllAreTrue(params bool[] values)
        {
            if (values == null || values.Length == 0)
            {
                throw new ArgumentException();
            }
            // True only when every value counts, which equals the array length.
            return (values.Sum(x => Convert.ToInt32(x)) == values.Length);
        }

        /// <summary>
        /// Determine if only one element of a list evaluates to true <br/>
        /// Example: OnlyOneIsTrue(true, true, null) => false <br/>
        /// </summary>
        public static bool OnlyOneIsTrue(params bool?[] values)
        {
            if (values == null || values.Length == 0)
            {
                throw new ArgumentException();
            }
            // Null counts as false.
            return (values.Sum(x => !x.HasValue ? 0 : Convert.ToInt32(x.Value)) == 1);
        }
    }
}
