/*
 * Converts signed long ids to and from a digit string: the absolute value zero-padded to ten
 * digits, followed by a sign digit that is 0 for negative and 1 otherwise.
 */
using System;

namespace Nortavex.Business.Finance.Messages.Utils
{
    public static class IdConversionUtils
    {
        /// <summary>
        /// For example, -42 gives "00000000420". Values longer than ten digits give a longer
        /// string, and Math.Abs throws OverflowException for Int64.MinValue.
        /// </summary>
        public static string PrimeIdToSwiftString(long id)
        {
            return Math.Abs(id).ToString("0000000000") + (id < 0 ? "0" : "1");
        }
        /// <summary>
        /// Treats the last character as the sign and parses the rest, so "00000000420" gives -42.
        /// Empty input or unparsable digits return false with id 0. A sign other than 0 or 1
        /// returns false but leaves the parsed value in id.
        /// </summary>
        public static bool SwiftStringToPrimeId(string num, out long id)
        {
            if (num.Length > 0)
            {
                string numStr = num.Substring(0, num.Length - 1);
                string sign = num.Substring(num.Length - 1, 1);
                bool parseRes = Int64.TryParse(numStr, out id);

                if (parseRes)
                {
                    switch (sign)
                    {
                        case "0":
                            id = -1 * id;
                            return true;
                        case "1":
                            return true;
                        default:
                            return false;
                    }
                }
                else
                    return false;
            }
            else
            {
                id = 0L;
                return false;
            }
        }
    }
}
