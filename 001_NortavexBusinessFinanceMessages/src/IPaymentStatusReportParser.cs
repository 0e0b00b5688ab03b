namespace Nortavex.Business.Finance.Messages
{
    /// <summary>
    /// Reads one version of a pain.002 payment status report.
    /// </summary>
    public interface IPaymentStatusReportParser
    {
        PaymentStatusReportData ParsePaymentStatusReport(string xmlData);
    }

    /// <summary>
    /// Chooses the parser that fits a report.
    /// </summary>
    public interface IPaymentStatusReportParserFactory
    {
        IPaymentStatusReportParser GetPaymentStatusReportParser(string xmlData);
    }
}
