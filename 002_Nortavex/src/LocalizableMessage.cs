/*
 * Renders a template whose placeholders are written [{key}] or [{key:format}], filling them from
 * named parameters stored by the Set methods. GetTranslatedMessage picks the template: the
 * translator's text for TranslationKey, or FormatString when no key is set or the key comes back
 * unchanged. CreateMessage copies the literal text and hands each outermost placeholder to Format,
 * which renders the value through the same translator and language number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Nortavex.ObjectModel;

namespace Nortavex
{
    [Serializable]
    public class LocalizableMessage
    {
        /// <summary>
        /// Maps parameter names to values, and the type of the stored object decides how Format
        /// renders it; setting an existing name again overwrites its value.
        /// </summary>
        protected Dictionary<string, object> m_Values;

        public LocalizableMessage(string key)
            : this(key, null)
        {
        }

        public LocalizableMessage(string key, string format)
        {
            this.TranslationKey = key;
            this.FormatString = format;
            m_Values = new Dictionary<string, object>();
        }

        /// <summary>
        /// Returns the translation string (key).
        /// If not filled, this could be null.
        /// </summary>
        public string TranslationKey { get; private set; }
        /// <summary>
        /// Returns the default format string.
        /// If not filled, this could be null.
        /// </summary>
        public string FormatString { get; private set; }

        /// <summary>
        /// EmptyTranslator returns the key unchanged, so the template is FormatString when it is
        /// set and the key itself otherwise.
        /// </summary>
        public string GetDefaultMessage()
        {
            return GetTranslatedMessage(new EmptyTranslator(), 0);
        }

        /// <summary>
        /// If the key and FormatString are both null or empty, that null or empty value is returned
        /// unchanged.
        /// </summary>
        public string GetTranslatedMessage(ITranslator translator)
        {
            string message = null;
            if (!string.IsNullOrEmpty(this.TranslationKey))
            {
                message = translator.ResolveTranslation(this.TranslationKey, translator.DefaultLanguageNumber);
                if (message == this.TranslationKey)
                {
                    if (!string.IsNullOrEmpty(this.FormatString))
                    {
                        message = this.FormatString;
                    }
                }
            }
            else
            {
                message = this.FormatString;
            }

            return CreateMessage(message, translator, translator.DefaultLanguageNumber);
        }

        public string GetTranslatedMessage(ITranslator translator, int languageNumber)
        {
            string message = null;
            if (!string.IsNullOrEmpty(this.TranslationKey))
            {
                message = translator.ResolveTranslation(this.TranslationKey, languageNumber);
                // A translation equal to the key counts as missing; it is kept only when there is
                // no FormatString to fall back on.
                if (message == this.TranslationKey && !string.IsNullOrEmpty(this.FormatString))
                {
                    message = this.FormatString;
                }
            }
            else
            {
                message = this.FormatString;
            }

            return CreateMessage(message, translator, languageNumber);
        }

        public void SetString(string key, string value)
        {
            SetParameter(key, value);
        }

        public void SetTranslation(string key, string value)
        {
            // The wrapper makes Format resolve the value through the translator at render time,
            // whereas SetString inserts the text as it is.
            SetParameter(key, new TranslationParameter(value));
        }

        public void SetId(string key, long value)
        {
            // Wrapping the value as ItemUniqueId sends a placeholder that has a format to
            // ITranslator.ResolveId; SetInt64 instead formats the raw number.
            SetParameter(key, new ItemUniqueId(value));
        }

        public void SetUniqueId(string key, ItemUniqueId value)
        {
            SetParameter(key, value);
        }

        public void SetDateTime(string key, DateTime value)
        {
            SetParameter(key, value);
        }

        public void SetDecimal(string key, decimal value)
        {
            SetParameter(key, value);
        }

        public void SetInt32(string key, int value)
        {
            SetParameter(key, value);
        }

        public void SetInt64(string key, long value)
        {
            SetParameter(key, value);
        }

        public void SetDouble(string key, double value)
        {
            SetParameter(key, value);
        }

        public void SetLocalizableMessage(string key, LocalizableMessage value)
        {
            SetParameter(key, value);
        }

        protected void SetParameter(string key, object value)
        {
            m_Values[key] = value;
        }

        /// <summary>
        /// Enumerates parameters.
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> Parameters
        {
            get { return m_Values; }
        }

        /// <summary>
        /// Example: in "Hello [{name}]!" the '[' at 6 flushes "Hello ", the "}]" at 12 leaves i at
        /// 13, and Format receives the 4 characters from 8, "name"; the '!' is appended after the
        /// loop. level counts nested "[{" so only the outermost group is replaced, with its inner
        /// markers passed along inside the replacement text.
        /// </summary>
        private string CreateMessage(string format, ITranslator translator, int languageNumber)
        {
            if (string.IsNullOrEmpty(format))
                return format;

            var sb = new StringBuilder();
            // Start index of group "{*}" and "[{*}]"
            var start = 0;
            var i = 0;
            var level = 0;
            while (i < format.Length)
            {
                if (i + 1 < format.Length && format[i] == '[' && format[i + 1] == '{')
                {
                    if (level == 0)
                    {
                        if (start + 1 <= i)
                            sb.Append(format.Substring(start, i - start));
                        start = i;
                    }
                    level++;
                }
                else if (i + 1 < format.Length && format[i] == '}' && format[i + 1] == ']' && level > 0)
                {
                    level--;
                    if (level == 0)
                    {
                        i++;
                        // An empty group "[{}]" gives start + 3 == i, so nothing is appended and
                        // the group drops out of the output.
                        if (start + 3 < i)
                            sb.Append(Format(format.Substring(start + 2, i - start - 3), translator, languageNumber));
                        start = i + 1;
                    }
                }
                i++;
            }
            // An unclosed "[{" leaves start at its '[', so the rest of the text is copied as it
            // stands; a "}]" outside any group is plain text.
            if (start < format.Length)
                sb.Append(format.Substring(start));
            return sb.ToString();
        }

        private string Format(string replacement, ITranslator translator, int languageNumber)
        {
            if (string.IsNullOrEmpty(replacement))
                return replacement;

            string key = null;
            string format = null;
            // Get key and format
            var i = replacement.IndexOf(':');
            // The text is split at the first colon: "date:d" gives key "date" and format "d".
            if (i < 0)
            {
                key = replacement;
            }
            else
            {
                key = replacement.Substring(0, i);
                format = replacement.Substring(i + 1);
            }

            // An unknown key is written back in its brackets, so a missing parameter stays visible
            // in the output.
            if (!m_Values.TryGetValue(key, out var value))
            {
                // Return uninterpreted replacement.
                return $"[{{{replacement}}}]";
            }

            // A stored null renders as nothing, because StringBuilder.Append ignores a null
            // string.
            if (value == null)
            {
                return null;
            }

            if (value is LocalizableMessage message)
            {
                return message.GetTranslatedMessage(translator, languageNumber);
            }

            if (value is TranslationParameter translation)
            {
                return translator.ResolveTranslation(translation.Key, languageNumber);
            }

            // With no format, every remaining value, including an ItemUniqueId, uses plain
            // ToString; the branches below run only when a format is present.
            if (format == null)
            {
                return value.ToString();
            }

            if (value is ItemUniqueId id)
            {
                return translator.ResolveId(id.Id, format, languageNumber);
            }

            if (value is IFormattable formattable)
            {
                return formattable.ToString(format, translator.GetFormatProvider(languageNumber));
            }

            return value.ToString();
        }

        [Serializable]
        private class TranslationParameter
        {
            public string Key { get; }

            public TranslationParameter(string key)
            {
                Key = key;
            }

            public override string ToString()
            {
                // For debugging purposes only.
                return Key;
            }
        }

        /// <summary>
        /// ResolveTranslation should return its input unchanged when it has no translation, because
        /// GetTranslatedMessage compares the result against the key to decide whether to fall back
        /// to FormatString.
        /// </summary>
        public interface ITranslator
        {
            int DefaultLanguageNumber { get; }

            string ResolveId(long id, string format, int languageNumber);

            string ResolveTranslation(string value, int languageNumber);

            IFormatProvider GetFormatProvider(int languageNumber);
        }
    }
}
