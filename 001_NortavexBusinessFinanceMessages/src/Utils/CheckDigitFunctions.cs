/*
 * Provides check-digit helpers. GetModulo10 derives one check digit by passing a digit string
 * through a fixed table. GetModulo11 derives a two-digit check for exactly 33 digits using cycling
 * weights. ValidateIBAN applies the mod-97 IBAN test and reports the outcome as a string, falling
 * back to chunked arithmetic when the digit string is too large for decimal.
 * IsCorrectAccountNumber normalises a dashed account and compares its last digit with GetModulo10
 * of the rest.
 */
using System;

namespace Nortavex.Business.Finance.Messages.Utils
{
    public static class CheckDigitFunctions
    {
        /// <summary>
        /// Returns the remainder by 97 as a long; for a non-negative value it lies in 0..96.
        /// </summary>
        private static long Mod97(decimal d)
        {
            return Convert.ToInt64(d % 97);
        }

        /// <summary>
        /// Each digit updates a carry v, starting at 0, with v = isrTabelle[(digit + v) % 10]. The
        /// final carry selects from isrCheckdigit, which holds (10 - v) mod 10. For "10": '1' gives
        /// v = 9, then (0 + 9) % 10 = 9 gives v = 5, so the result is "5". Null or empty input
        /// leaves v at 0 and returns "0".
        /// </summary>
        public static string GetModulo10(string t)
        {
            // 0 9 4 6 8 2 7 1 3 5
            var isrTabelle = new[] { 0, 9, 4, 6, 8, 2, 7, 1, 3, 5 };
            var isrCheckdigit = new[] { "0", "9", "8", "7", "6", "5", "4", "3", "2", "1" };

            Int32 i;
            int v = 0;
            if (string.IsNullOrEmpty(t) == false) {
                for (i = 0; i <= t.Length - 1; i++)
                {
                    var numeric = (int)Char.GetNumericValue(t[i]);
                    v = isrTabelle[(numeric + v) % 10];
                }
            }

            return isrCheckdigit[v];
        }

        /// <summary>
        /// Returns "" for null, empty or any length other than 33. Weights cycle by position i mod
        /// 6 as 4, 3, 2, 7, 6, 5, so every one of the 33 positions is weighted. The result is 11
        /// minus the sum mod 11, as two digits, or "00" when the sum divides by 11. A remainder of
        /// 1 gives "10" and 10 gives "01". Any exception returns "".
        /// </summary>
        public static string GetModulo11(string t)
        {
            try
            {
                if (string.IsNullOrEmpty(t) || t.Length != 33)
                {
                    return "";
                }

                int sum = 0, mod11;
                for (int i = 0; i <= t.Length - 1; i++)
                {
                    var numeric = (int)Char.GetNumericValue(t[i]);
                    switch (i)
                    {
                        case 3:
                        case 9:
                        case 15:
                        case 21:
                        case 27:
                            sum += numeric * 7;
                            break;
                        case 4:
                        case 10:
                        case 16:
                        case 22:
                        case 28:
                            sum += numeric * 6;
                            break;
                        case 5:
                        case 11:
                        case 17:
                        case 23:
                        case 29:
                            sum += numeric * 5;
                            break;
                        case 0:
                        case 6:
                        case 12:
                        case 18:
                        case 24:
                        case 30:
                            sum += numeric * 4;
                            break;
                        case 1:
                        case 7:
                        case 13:
                        case 19:
                        case 25:
                        case 31:
                            sum += numeric * 3;
                            break;
                        case 2:
                        case 8:
                        case 14:
                        case 20:
                        case 26:
                        case 32:
                            sum += numeric * 2;
                            break;
                    }
                }

                mod11 = sum % 11;
                if (mod11 == 0)
                {
                    return "00";
                }
                else
                {
                    return (11 - mod11).ToString("00");
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Returns "" for a valid IBAN, "ErrorFormat" for a bad length or characters, and
        /// "ErrorCheckDigitIBAN" when the mod-97 remainder is not 1. Spaces are removed first. Null
        /// input, or input shorter than four characters, throws inside the try and gives
        /// "ErrorFormat".
        /// </summary>
        public static string ValidateIBAN(string IBAN)
        {
            try
            {
                IBAN = IBAN.Replace(" ", "");
                if (IBAN.Length > 34)
                {
                    return "ErrorFormat";
                }

                // As the IBAN standard requires, the first four characters move to the end. Each
                // letter A-Z then becomes its character code minus 55 (A = 10, Z = 35), so "CH"
                // becomes "1217". Any other character gives "ErrorFormat".
                string tsTemp = IBAN.Substring(4).ToUpper() + IBAN.Substring(0, 4).ToUpper();
                string sText = "";

                for (var index = 0; index <= tsTemp.Length - 1; index++)
                {
                    char ch = Convert.ToChar(tsTemp.Substring(index, 1));
                    if (Char.IsDigit(ch))
                    {
                        sText += ch.ToString();
                    }
                    else
                    {
                        if (Char.IsLetter(ch))
                        {
                            int lNum = ch;
                            if (lNum < 65 || lNum > 90)
                            {
                                return "ErrorFormat";
                            }

                            lNum -= 55;
                            sText += lNum;
                        }
                        else
                        {
                            return "ErrorFormat";
                        }
                    }
                }

                try
                {
                    // Convert.ToDecimal overflows when the digit string exceeds decimal's range of
                    // about 29 digits, and control then passes to the chunked calculation below.
                    if (Mod97(Convert.ToDecimal(sText)) != 1)
                    {
                        return "ErrorCheckDigitIBAN";
                    }
                }
                catch (Exception)
                {
                    // Computes mod 97 piece by piece. The first nine digits give a remainder, and
                    // each later chunk is appended to the previous remainder as text before taking
                    // mod 97 again, so every intermediate value has at most nine digits. The next
                    // chunk is seven digits after a two-digit remainder and eight after a
                    // one-digit one.
                    int lLen = 9;
                    long lRest = 0;
                    while (string.IsNullOrEmpty(sText) == false)
                    {
                        if (sText.Length < lLen)
                        {
                            lLen = sText.Length;
                        }

                        if (lLen == 9)
                        {
                            lRest = Mod97(Convert.ToDecimal(sText.Substring(0, lLen)));
                        }
                        else
                        {
                            // lRest + string concatenates the remainder's digits in front of the
                            // chunk, so remainder 45 and chunk "1234567" give 451234567.
                            lRest = Mod97(Convert.ToDecimal(lRest + sText.Substring(0, lLen)));
                        }

                        // A final chunk shorter than seven uses up the text and ends the loop;
                        // otherwise the used digits are dropped.
                        if (lLen < 7)
                        {
                            sText = "";
                        }
                        else
                        {
                            sText = sText.Substring(lLen);
                        }

                        if (lRest > 9)
                        {
                            lLen = 7;
                        }
                        else
                        {
                            lLen = 8;
                        }
                    }

                    if (lRest != 1)
                    {
                        return "ErrorCheckDigitIBAN";
                    }
                }

                return "";
            }
            catch (Exception)
            {
                return "ErrorFormat";
            }
        }

        /// <summary>
        /// Input of exactly five characters is checked as it is. Any other input must have at least
        /// three dash-separated parts: the first is reformatted to two digits and the second to six
        /// through int parsing, and parts after the third are ignored. For example, "1-2345-6"
        /// becomes "010023456". The last digit must then equal GetModulo10 of the digits before it.
        /// Null input, too few parts or any parse failure returns false.
        /// </summary>
        public static bool IsCorrectAccountNumber(string AccNo)
        {
            try
            {
                AccNo = AccNo.Trim();

                if (AccNo.Length != 5)
                {
                    string[] AccParts = AccNo.Split('-');
                    AccParts[0] = Convert.ToInt32(AccParts[0]).ToString("00");
                    AccParts[1] = Convert.ToInt32(AccParts[1]).ToString("000000");
                    AccNo = AccParts[0] + AccParts[1] + AccParts[2];
                }

                if (StringUtils.IsNumeric(AccNo))
                {
                    return (GetModulo10(AccNo.Substring(0, AccNo.Length - 1)) == AccNo.Substring(AccNo.Length - 1, 1));
                }

                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
