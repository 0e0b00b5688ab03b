/*
 * Turns ISO 20022 payment status report XML into PaymentStatusReportData for one schema type
 * TDocument. Subclasses supply three things: the namespace, the postfix used for detection, and
 * the mapping from the deserialized object. The string overload of ParsePaymentStatusReport
 * patches the namespace, deserializes with XmlSerializer and passes the typed document to the
 * abstract overload. IsSuitable lets the factory test an XDocument before any parsing. A thrown
 * deserialization failure is traced, and both that case and a null result end in the same
 * localizable parse error.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Nortavex.Business.FinancialMessages;
using Nortavex.Diagnostics;

namespace Nortavex.Business.Finance.Messages.Iso20022
{
    public abstract class PaymentStatusReportParserBase<TDocument> : IInternalPaymentStatusReportParser
    {
        protected abstract string XmlNamespace { get; }
        protected abstract PaymentStatusReportData ParsePaymentStatusReport(TDocument document);
        /// <summary>
        /// IsSuitable compares this postfix with the end of each root attribute value, and an empty
        /// postfix matches every attribute.
        /// </summary>
        protected abstract string GetSuitableNamespacePostfix();

        public PaymentStatusReportData ParsePaymentStatusReport(string xmlData)
        {
            // The serializer reads the string that PatchNamespace returns for XmlNamespace, not
            // the raw input.
            xmlData = XmlUtils.PatchNamespace(xmlData, XmlNamespace);
            var document = default(TDocument);
            using (var stream = XmlUtils.GenerateStreamFromUtf8String(xmlData))
            {
                var serializer = new XmlSerializer(typeof(TDocument));
                try
                {
                    // Any exception here, including malformed XML, is traced and replaced by the
                    // localizable parse error, and the original exception is not attached to it.
                    document = (TDocument) serializer.Deserialize(stream);
                }
                catch(Exception ex)
                {
                    TraceLogException(ex);
                    throw new LocalizableException("Iso20022ParseFail", "Unable to parse input message. Invalid file format.");
                }
            }
            // If Deserialize returns null without throwing, this case gets the same error as a
            // thrown failure.
            if (document == null)
            {
                throw new LocalizableException("Iso20022ParseFail", "Unable to parse input message. Invalid file format.");
            }
            return ParsePaymentStatusReport(document);
        }

        private void TraceLogException(Exception ex)
        {
            var msg = "Deserialization error. " + ex.Message;

            // XmlSerializer wraps the underlying reader error in InnerException, so when that
            // message is present it is appended after a colon.
            if (ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message))
            {
                msg += ": " + ex.InnerException.Message;
            }

            ts.TraceEvent(TraceEventType.Error, 1, msg, ex);
        }

        public bool IsSuitable(XDocument source)
        {
            string suitableNamespacePostfix = GetSuitableNamespacePostfix();
            // GetSuitableNamespacePostfix has already run by this point, so it is called even for
            // a null document.
            if (source == null || source.Root == null)
                return false;

            // LINQ to XML exposes namespace declarations as root attributes, so an xmlns value
            // ending with the postfix is a match. A root with no attributes fails, because All
            // over an empty set is true.
            if (source.Root.Attributes().All(x => !x.Value.EndsWith(suitableNamespacePostfix)))
                return false;

            return true;
        }

        /// <summary>
        /// The field is static in a generic class, so each closed TDocument type gets its own
        /// TraceSource, all bound to the PaymentsIso20022 source.
        /// </summary>
        protected static TraceSource ts = new TraceSource(TraceSources.PaymentsIso20022);
    }
}
