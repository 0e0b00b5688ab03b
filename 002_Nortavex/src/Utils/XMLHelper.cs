using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Nortavex.Utils
{
	public static class XMLHelper
	{
		/// <summary>
		/// Returns the object's XML text; omitXmlDeclaration leaves out the xml declaration, so
		/// the text can stand inside a trace message.
		/// </summary>
		public static string Serialize(object value, bool omitXmlDeclaration)
		{
			var settings = new XmlWriterSettings { OmitXmlDeclaration = omitXmlDeclaration };
			using (var writer = new StringWriter())
			{
				using (var xmlWriter = XmlWriter.Create(writer, settings))
				{
					new XmlSerializer(value.GetType()).Serialize(xmlWriter, value);
				}
				return writer.ToString();
			}
		}
	}
}
