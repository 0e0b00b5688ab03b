/*
 * Parses a string into an enum value, case-sensitively, throwing ArgumentOutOfRangeException for
 * text that Enum.TryParse rejects.
 */
using System;

namespace Nortavex.Utils
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Converts the value of a string to an enum
        /// </summary>
        public static TEnum Parse<TEnum>(this string source) where TEnum : struct
        {
            // string is IEnumerable<char>, so IsEmpty catches both null and "".
            if (source.IsEmpty())
            {
                throw new ArgumentNullException(nameof(source));
            }
            TEnum value;
            if (!Enum.TryParse(source, out value))
            {
                throw new ArgumentOutOfRangeException(nameof(source));
            }
            return value;
        }
    }
}
