/*
 * Holds a parsed status report. It carries the original message id with an overall status and
 * reason, plus per-transaction rows that each have an Id, a status and a reason.
 */
using System.Collections.Generic;

namespace Nortavex.Business.Finance.Messages
{
    public class PaymentStatusReportData
    {
        public string OriginalMessageId;
        public PaymentStatusReportType Status;
        public string StatusReason;
        public IEnumerable<PaymentStatusReportDataRow> Rows;
    }

    public class PaymentStatusReportDataRow
    {
        public string Id;
        public PaymentStatusReportType Status;
        public string StatusReason;
    }
}
