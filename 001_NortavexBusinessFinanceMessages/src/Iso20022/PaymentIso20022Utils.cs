/*
 * Cleans free text so that it holds only characters allowed in ISO 20022 payment files, with one
 * variant for a Swiss character set and one for the narrower SWIFT set. Both variants first escape
 * '&' and '<' as XML entities, then mark every character outside the allowed set with '<' and
 * delete those marks in one pass. Because every real '<' has already been escaped, only the marks
 * are removed. The SWIFT variant also maps punctuation to '.', '&' to '+' and accented letters to
 * plain ASCII before the filter runs, so its result can be longer than the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Nortavex.Business.Finance.Messages.Iso20022.Pain002;
using Nortavex.Business.Finance.Messages.Utils;

namespace Nortavex.Business.Finance.Messages.Iso20022
{
    public static class PaymentIso20022Utils
    {
        /// <summary>
        /// Characters both variants accept besides ASCII letters and digits. Space is included, so
        /// words stay separated.
        /// </summary>
        private static List<char> SwiftSymbols = new List<char>() { '.', ',', ':', '\'', '+', '-', '/', '(', ')', '?', ' ' };
        /// <summary>
        /// Extra characters only the Swiss variant keeps. They include ';' and '&amp;', which is
        /// what lets the entities '&amp;amp;' and '&amp;lt;' survive its filter.
        /// </summary>
        private static List<char> SwissSymbols = new List<char>() { '!', '"', '#', '%', '*', ';', '&', '>', '÷', '=', '@', '_', '$', '£', '[', ']', '{', '}', '\\', '`', '~', 'à', 'á', 'â', 'ä', 'ç', 'è', 'é', 'ê', 'ë', 'ì', 'í', 'î', 'ï', 'ñ', 'ò', 'ó', 'ô', 'ö', 'ù', 'ú', 'û', 'ü', 'ý', 'ß', 'À', 'Á', 'Â', 'Ä', 'Ç', 'È', 'É', 'Ê', 'Ë', 'Ì', 'Í', 'Î', 'Ï', 'Ò', 'Ó', 'Ô', 'Ö', 'Ù', 'Ú', 'Û', 'Ü', 'Ñ' };

        /// <summary>
        /// Checks the ASCII range only, so accented letters pass only through the SwissSymbols
        /// list.
        /// </summary>
        private static bool IsLatinLetter(char c)
        {
            if (c >= 'a' && c <= 'z' || c >= 'A' && c <= 'Z')
                return true;

            return false;
        }

        private static bool IsDigit(char c)
        {
            if (c >= '0' && c <= '9')
                return true;

            return false;
        }

        private static bool IsValidSwiftCharacter(char c)
        {
            if (IsLatinLetter(c) || IsDigit(c) || SwiftSymbols.Contains(c))
                return true;

            return false;
        }

        private static bool IsValidSwissCharacter(char c)
        {
            if (IsLatinLetter(c) || IsDigit(c) || SwiftSymbols.Contains(c) || SwissSymbols.Contains(c))
                return true;

            return false;
        }

        /// <summary>
        /// Example: "Müller &amp; Co &lt;AG&gt;" becomes "Müller &amp;amp; Co &amp;lt;AG&gt;",
        /// because 'ü' and '&gt;' are Swiss symbols. A tab or newline in the input would simply be
        /// dropped.
        /// </summary>
        public static string CharacterConversionSwitzerland(string input)
        {
            var opString = new StringBuilder(input);

            //convert unconvertable characters to HTML entities
            opString = opString.Replace("&", "&amp;");
            opString = opString.Replace("<", "&lt;");

            //for any other characters not valid for ISO converion, convert the character to '<'
            for (int idx = 0; idx < opString.Length; idx++)
            {
                if (IsValidSwissCharacter(opString[idx]) == false)
                {
                    opString[idx] = '<';
                }
            }

            // Only the placeholder '<' characters set in the loop remain at this point, because
            // the original ones were escaped before the loop.
            opString = opString.Replace("<", "");

            return opString.ToString();
        }

        /// <summary>
        /// Example: "Müller &amp; Söhne &lt;AG&gt;" is first escaped to "Müller &amp;amp; Söhne
        /// &amp;lt;AG&gt;". Then '&amp;amp;' becomes '+', '&amp;lt;' and '&gt;' become '.', and the
        /// umlauts expand, giving "Mueller + Soehne .AG.".
        /// </summary>
        public static string CharacterConversionSwift(string input)
        {
            var opString = new StringBuilder(input);

            //convert unconvertable characters to HTML entities
            opString = opString.Replace("&", "&amp;");
            opString = opString.Replace("<", "&lt;");

            #region Replace unsupported characters
            //replace any known outstanding characters
            opString = opString.Replace("!", ".");
            opString = opString.Replace("\"", ".");
            opString = opString.Replace("&quot;", ".");
            opString = opString.Replace("#", ".");
            opString = opString.Replace("%", ".");
            // This has to come before ';' is replaced, or "&amp;" would turn into "&amp." and '&'
            // would then be dropped as invalid instead of becoming '+'.
            opString = opString.Replace("&amp;", "+");
            opString = opString.Replace("*", ".");
            // Turns the '<' escaped at the start into '.', so no '<' from the input is left and
            // the final removal touches only placeholders.
            opString = opString.Replace("&lt;", ".");
            opString = opString.Replace(";", ".");
            opString = opString.Replace("&gt;", ".");
            opString = opString.Replace(">", ".");
            opString = opString.Replace("=", ".");
            opString = opString.Replace("÷", ".");
            opString = opString.Replace("@", ".");
            opString = opString.Replace("_", ".");
            opString = opString.Replace("$", ".");
            opString = opString.Replace("£", ".");
            opString = opString.Replace("[", ".");
            opString = opString.Replace("]", ".");
            opString = opString.Replace("{", ".");
            opString = opString.Replace("}", ".");
            opString = opString.Replace("\\", ".");
            opString = opString.Replace("`", ".");
            opString = opString.Replace(" ́", ".");
            opString = opString.Replace("~", ".");
            #endregion

            #region Supported characters
            opString = opString.Replace("à", "a");
            opString = opString.Replace("á", "a");
            opString = opString.Replace("â", "a");
            // Umlauts and 'ß' expand to two letters, so each one makes the output one character
            // longer.
            opString = opString.Replace("ä", "ae");

            opString = opString.Replace("ç", "c");

            opString = opString.Replace("è", "e");
            opString = opString.Replace("é", "e");
            opString = opString.Replace("ê", "e");
            opString = opString.Replace("ë", "e");

            opString = opString.Replace("ì", "i");
            opString = opString.Replace("í", "i");
            opString = opString.Replace("î", "i");
            opString = opString.Replace("ï", "i");

            opString = opString.Replace("ñ", "n");

            opString = opString.Replace("ò", "o");
            opString = opString.Replace("ó", "o");
            opString = opString.Replace("ô", "o");
            opString = opString.Replace("ö", "oe");

            opString = opString.Replace("ù", "u");
            opString = opString.Replace("ú", "u");
            opString = opString.Replace("û", "u");
            opString = opString.Replace("ü", "ue");

            opString = opString.Replace("ý", "y");

            opString = opString.Replace("ß", "ss");

            opString = opString.Replace("À", "A");
            opString = opString.Replace("Á", "A");
            opString = opString.Replace("Â", "A");
            opString = opString.Replace("Ä", "AE");

            opString = opString.Replace("Ç", "C");

            opString = opString.Replace("È", "E");
            opString = opString.Replace("É", "E");
            opString = opString.Replace("Ê", "E");
            opString = opString.Replace("Ë", "E");

            opString = opString.Replace("Ì", "I");
            opString = opString.Replace("Í", "I");
            opString = opString.Replace("Î", "I");
            opString = opString.Replace("Ï", "I");

            opString = opString.Replace("Ò", "O");
            opString = opString.Replace("Ó", "O");
            opString = opString.Replace("Ô", "O");
            opString = opString.Replace("Ö", "OE");

            opString = opString.Replace("Ù", "U");
            opString = opString.Replace("Ú", "U");
            opString = opString.Replace("Û", "U");
            opString = opString.Replace("Ü", "UE");

            opString = opString.Replace("Ñ", "N");
            #endregion

            //for any other characters not valid for ISO converion, convert the character to '<'
            for (int idx = 0; idx < opString.Length; idx++)
            {
                // Anything not mapped above, such as 'ÿ' or a line break, fails this test and is
                // dropped.
                if (IsValidSwiftCharacter(opString[idx]) == false)
                {
                    opString[idx] = '<';
                }
            }

            opString = opString.Replace("<", "");

            return opString.ToString();
        }
    }
}
