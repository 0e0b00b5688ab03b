/*
 * Pass-through translator used by LocalizableMessage.GetDefaultMessage. It returns keys unchanged,
 * which that class treats as no translation, so the message's own format string is used; ids
 * ignore the format.
 */
using System;
using System.Globalization;

// ReSharper disable once CheckNamespace
namespace Nortavex
{
    public class EmptyTranslator : LocalizableMessage.ITranslator
    {
        public string ResolveId(long id, string format, int languageNumber)
        {
            return id.ToString();
        }

        public string ResolveTranslation(string value, int languageNumber)
        {
            return value;
        }

        public IFormatProvider GetFormatProvider(int languageNumber)
        {
            return CultureInfo.CurrentCulture;
        }

        public int DefaultLanguageNumber
        {
            get { return 0; }
        }
    }
}
