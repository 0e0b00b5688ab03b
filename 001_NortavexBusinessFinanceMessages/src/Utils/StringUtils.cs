/*
 * Two string helpers: a permissive numeric test and an extension that strips a repeated prefix.
 */
using System;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace Nortavex.Business.Finance.Messages.Utils
{
    public static class StringUtils
    {
        /// <summary>
        /// Null and DateTime are not numeric, while the listed primitive types and bool count as
        /// numeric without parsing. Anything else is numeric if Double.Parse accepts its string
        /// form under the current culture.
        /// </summary>
        public static bool IsNumeric(object Expression)
        {
            if (Expression == null || Expression is DateTime)
                return false;
            if (Expression is Int16 || Expression is Int32 || Expression is Int64 || Expression is Decimal || Expression is Single || Expression is Double || Expression is bool)
                return true;
            try
            {
                if (Expression is string)
                    Double.Parse(Expression as string);
                else
                    Double.Parse(Expression.ToString());
                return true;
            }
            catch { } // just dismiss errors but return false
            return false;
        }

        /// <summary>
        /// Removes the whole prefix as often as it repeats, so "ababc" with "ab" gives "c". It
        /// matches the full prefix string, unlike string.TrimStart, which trims single characters.
        /// </summary>
        public static string TrimStart(this string target, string trimString)
        {
            string result = target;
            while (result.StartsWith(trimString))
                result = result.Substring(trimString.Length);

            return result;
        }
    }
}
