/*
 * Chooses the parser for an ISO 20022 status report. It loads the XML once into an XDocument and
 * asks a new instance of each registered parser whether it is suitable. Exactly one parser must
 * accept the document. That instance is returned, and the caller runs ParsePaymentStatusReport on
 * the same string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Nortavex.Business.Finance.Messages.Iso20022.V03;
using Nortavex.Business.Finance.Messages.Iso20022.V10;
using Nortavex.Utils;

namespace Nortavex.Business.Finance.Messages.Iso20022
{
    public class PaymentStatusReportParserFactory : IPaymentStatusReportParserFactory
    {
        /// <summary>
        /// The list holds factories rather than instances, so every call gets new parser objects
        /// and no parser state is shared between calls.
        /// </summary>
        private readonly ICollection<Func<IInternalPaymentStatusReportParser>> parserFactories = new List<Func<IInternalPaymentStatusReportParser>>
        {
            () => new V03.PaymentStatusReportParser(),
            () => new V10.PaymentStatusReportParser()
        };

        public IPaymentStatusReportParser GetPaymentStatusReportParser(string xmlData)
        {
            // Input that IsEmpty lets through but that is malformed XML fails in XDocument.Load
            // with that exception, not with the localizable error.
            if (xmlData.IsEmpty())
            {
                throw new LocalizableException("Iso20022ParseFail", "Unable to parse input message. Invalid file format.");
            }

            var validParsers = new List<IPaymentStatusReportParser>();

            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xmlData ?? "")))
            {
                var doc = XDocument.Load(stream);

                foreach (var parser in parserFactories.Select(i => i()))
                {
                    if(parser.IsSuitable(doc))
                    {
                        validParsers.Add(parser);
                    }
                }
            }

            // No match and several matches both throw, so the postfixes of the registered parsers
            // must not both match one document.
            if(validParsers.Count != 1)
            {
                throw new LocalizableException("Iso20022ParseFail", "Unable to parse input message. Invalid file format.");
            }

            return validParsers.Single();
        }
    }
}
