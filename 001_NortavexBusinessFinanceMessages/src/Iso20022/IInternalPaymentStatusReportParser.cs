/*
 * Adds a suitability check to the status report parser contract, so the factory can choose a
 * parser.
 */
using System.Xml.Linq;

namespace Nortavex.Business.Finance.Messages.Iso20022
{
    public interface IInternalPaymentStatusReportParser : IPaymentStatusReportParser
    {
        bool IsSuitable(XDocument source);
    }
}
