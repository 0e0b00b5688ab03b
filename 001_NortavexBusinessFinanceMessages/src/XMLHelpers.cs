/*
 * Provides two date wrappers for XmlSerializer that convert to and from DateTime. Iso8601DateTime
 * writes full round-trip timestamps in UTC and reads them back as local time. IsoDate reads and
 * writes only the yyyy-MM-dd date. Both keep the default DateTime when the element is empty.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Nortavex.Business.Finance.Messages
{
    public struct Iso8601DateTime : IXmlSerializable
    {
        private DateTime m_value;

        public static explicit operator Iso8601DateTime(DateTime value)
        {
            return new Iso8601DateTime { m_value = value };
        }

        public static implicit operator DateTime(Iso8601DateTime value)
        {
            return value.m_value;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void WriteXml(XmlWriter writer)
        {
            // The value is converted to UTC before the round-trip "o" format is applied, so the
            // written text ends with Z.
            writer.WriteString(XmlConvert.ToString(m_value.ToUniversalTime(), "o"));
        }

        public void ReadXml(XmlReader reader)
        {
            string str = reader.ReadElementString();
            if (string.IsNullOrEmpty(str)) {
                return;
            }

            try {
                m_value = XmlConvert.ToDateTime(str, XmlDateTimeSerializationMode.Local);
            } catch (FormatException) {
               // A time of 24:00:00 cannot be parsed, so it is rewritten to midnight and one day
               // is added: day D at T24:00:00 becomes day D+1 at T00:00:00. If neither pattern is
               // present, the second parse fails and its FormatException propagates.
               if (str.IndexOf("T24:00:00", StringComparison.Ordinal) > -1) {
                   str = str.Replace("T24:00:00", "T00:00:00");
               } else if (str.IndexOf("T240000", StringComparison.Ordinal) > -1) {
                   str = str.Replace("T240000", "T000000");
               }
                DateTime result = XmlConvert.ToDateTime(str, XmlDateTimeSerializationMode.Local);
                result = result.AddDays(1);
                m_value = result;
            }
        }
    }
}

namespace Nortavex.Business.Finance.Messages
{
    public struct IsoDate : IXmlSerializable
    {
        public static explicit operator IsoDate(DateTime value)
        {
            return new IsoDate { value = value };
        }

        public static implicit operator DateTime(IsoDate value)
        {
            return value.value;
        }


        private DateTime value;
        private const string format = "yyyy-MM-dd";

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteString(XmlConvert.ToString(value, format));
        }

        public void ReadXml(XmlReader reader)
        {
            string s = reader.ReadElementString();
            if (string.IsNullOrEmpty(s)) {
                return;
            }

            // Only the first ten characters are parsed, so any time or offset part is dropped. A
            // shorter string makes Substring throw.
            value = XmlConvert.ToDateTime(s.Substring(0, 10), format);
        }
    }
}
