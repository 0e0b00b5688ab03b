/*
 * Lists four report outcomes: accepted, warning, partial and rejected.
 */
namespace Nortavex.Business.Finance.Messages
{
    public enum PaymentStatusReportType
    {
        Accepted,
        Warning,
        Partial,
        Rejected
    }
}
