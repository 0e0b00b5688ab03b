using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Nortavex.Business.FinancialMessages
{
    public static class XmlUtils
    {
        /// <summary>
        /// Moves every element of the document into the namespace ns, so that a report in a
        /// country-specific namespace deserializes with the classes of the standard one.
        /// </summary>
        public static string PatchNamespace(string xml, string ns)
        {
            var doc = XDocument.Parse(xml);
            XNamespace target = ns;
            foreach (var element in doc.Descendants())
            {
                var oldNamespace = element.Name.Namespace.NamespaceName;
                element.Attributes().Where(a => a.IsNamespaceDeclaration && a.Value == oldNamespace).Remove();
                element.Name = target + element.Name.LocalName;
            }
            return doc.ToString();
        }

        public static Stream GenerateStreamFromUtf8String(string value)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(value));
        }
    }
}
