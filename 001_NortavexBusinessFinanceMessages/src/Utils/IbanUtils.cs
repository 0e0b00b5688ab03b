/*
 * Maps an IBAN to the country codes accepted for it, using only its first two characters. Most
 * prefixes map to themselves alone. Two prefixes map to a group of codes, and any prefix not
 * listed gives null, so callers must handle a null array.
 */
namespace Nortavex.Business.Finance.Messages.Utils
{
    /// <summary>
    /// Provides IBAN related validation methods.
    /// </summary>
    public static class IbanUtils
    {
        /// <summary>
        /// Used for generation of valid country codes for IBAN.
        /// </summary>
        /// <param name="iban"></param>
        /// <returns>
        /// Valid country code. Null if country code could not be determined.
        /// </returns>
        public static string[] GetIbanCountryCodes(string iban) {
            // The input needs at least two characters: a shorter string makes Substring throw
            // ArgumentOutOfRangeException, and null throws NullReferenceException. The match is
            // case-sensitive, so a lowercase prefix gives null.
            string countryCode = iban.Substring(0, 2);

            // Each call returns a new array, so a caller may change it without affecting later
            // results.
            switch (countryCode) {
                case "AT":
                    return new[] { "AT" };

                case "BE":
                    return new[] { "BE" };

                case "BG":
                    return new[] { "BG" };

                case "CY":
                    return new[] { "CY" };

                case "CZ":
                    return new[] { "CZ" };

                // The three prefixes DK, FO and GL share one group, so an IBAN starting with FO
                // also accepts DK and GL.
                case "DK":
                case "FO":
                case "GL":
                    return new[] {
                        "DK",
                        "FO",
                        "GL"
                    };

                case "EE":
                    return new[] { "EE" };

                case "FI":
                    return new[] { "FI" };

                // Only the FR prefix yields this seven-code group, so an IBAN starting with GP or
                // RE gives null.
                case "FR":
                    return new[] {
                        "FR",
                        "GP",
                        "RE",
                        "MQ",
                        "GF",
                        "PM",
                        "YT",
                    };

                case "DE":
                    return new[] { "DE" };

                case "GI":
                    return new[] { "GI" };

                case "GR":
                    return new[] { "GR" };

                case "HU":
                    return new[] { "HU" };

                case "IS":
                    return new[] { "IS" };

                case "IE":
                    return new[] { "IE" };

                case "IT":
                    return new[] { "IT" };

                case "LV":
                    return new[] { "LV" };

                case "LI":
                    return new[] { "LI" };

                case "LT":
                    return new[] { "LT" };

                case "LU":
                    return new[] { "LU" };

                case "MK":
                    return new[] { "MK" };

                case "MT":
                    return new[] { "MT" };

                case "MC":
                    return new[] { "MC" };

                case "NL":
                    return new[] { "NL" };
               
                case "NO":
                    return new[] { "NO" };

                case "PT":
                    return new[] { "PT" };

                case "RO":
                    return new[] { "RO" };

                case "SM":
                    return new[] { "SM" };

                case "SK":
                    return new[] { "SK" };

                case "SI":
                    return new[] { "SI" };

                case "ES":
                    return new[] { "ES" };

                case "SE":
                    return new[] { "SE" };

                case "CH":
                    return new[] { "CH" };

                case "GB":
                    return new[] { "GB" };

                // Covers every prefix not listed above, including codes that appear only inside
                // the FR group.
                default:
                    return null;
            }
        }
    }
}
