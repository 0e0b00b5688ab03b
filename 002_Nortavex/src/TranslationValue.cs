using System;
using System.Collections.Generic;

namespace Nortavex
{
    /// <summary>
    /// Object that contains translations of a string value (method name)
    /// in up to ten languages.
    /// </summary>
    public class TranslationValue
    {
        private readonly Dictionary<int, string> translations;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TranslationValue()
        {
            this.translations = new Dictionary<int, string>();
        }

        /// <summary>
        /// Adds a new translation for the specified Prime language number.
        /// </summary>
        /// <param name="languageNumber">Prime language number (between 1 and 10).</param>
        /// <param name="translation">Translation that corresponds to the Prime language number.</param>
        public void AddTranslation(int languageNumber, string translation)
        {
            // Language numbers run from 1 to 10, and each may be added only once; a second add for
            // the same number throws instead of overwriting.
            if (languageNumber < 1 || languageNumber > 10 || translations.ContainsKey(languageNumber))
            {
                throw new ArgumentException("languageNumber");
            }
            this.translations.Add(languageNumber, translation);
        }

        /// <summary>
        /// Gets the translation that corresponds to the specified Prime language number.
        /// </summary>
        /// <param name="languageNumber">Prime language number (between 1 and 10).</param>
        /// <returns>Translation that corresponds to the specified Prime language number, empty string if not specified.</returns>
        public string GetTranslation(int languageNumber)
        {
            if (languageNumber < 1 || languageNumber > 10)
            {
                throw new ArgumentException("languageNumber");
            }
            // A valid number with no translation gives an empty string, never null, unless null
            // was added explicitly.
            if (translations.ContainsKey(languageNumber))
            {
                return translations[languageNumber];
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
