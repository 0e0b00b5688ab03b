/*
 * Turns a deserialized pain.002.001.03 customer payment status report into a
 * PaymentStatusReportData holding the original message id, a report-level reason and status, and
 * one row per payment block or transaction. ParsePaymentStatusReport passes each original payment
 * block to ParsePaymentInformation, which hands each of its transactions to
 * ParseTransactionInformation. All of them write into one dictionary keyed by row id, so a later
 * transaction row can replace an earlier row that has the same key. Status codes outside the
 * handled set throw NotImplementedException and abort the whole parse. The overall status is set
 * last, because when the report gives no group status it is derived from the finished rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Nortavex.Common.Payments;
using Nortavex.Business.Finance.Messages.Iso20022.Pain002;
using Nortavex.Business.Finance.Messages.Utils;
using Nortavex.Utils;

namespace Nortavex.Business.Finance.Messages.Iso20022.V03
{
    /// <summary>
    /// Handles the pain.002.001.03 layout only; the generated Document type it is closed over fixes
    /// which XML shape it can read.
    /// </summary>
    public class PaymentStatusReportParser : PaymentStatusReportParserBase<Document>
    {
        /// <summary>
        /// Key for transaction rows whose candidate ids all fail validation. It is also refused as
        /// a candidate, so an incoming id equal to this text is never treated as a real id.
        /// </summary>
        private const string NotProvidedPlaceholder = "NOTPROVIDED";

        protected override string XmlNamespace { get { return "urn:iso:std:iso:20022:tech:xsd:pain.002.001.03"; } }

        protected override PaymentStatusReportData ParsePaymentStatusReport(Document doc)
        {
            ts.TraceEvent(TraceEventType.Verbose, 0, "ParsePaymentStatusReport started for message {0}",
                doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.OrgnlMsgId);

            var result = new PaymentStatusReportData();
            // Payment rows and transaction rows share this map. Payment rows use Add, so a
            // duplicate payment id throws ArgumentException, while transaction rows overwrite.
            var rows = new Dictionary<string, PaymentStatusReportDataRow>();

            result.OriginalMessageId = doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.OrgnlMsgId;

            if (doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf != null)
            {
                result.StatusReason = GetStatusReason(doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf);
            }

            // A report without payment blocks yields an empty Rows list.
            if (doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts != null)
            {
                ts.TraceEvent(TraceEventType.Verbose, 0, "Payment info for {0} payments", doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts.Length);
                foreach (var paymentInfo in doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts)
                {
                    ParsePaymentInformation(paymentInfo, rows);
                }
            }

            // With no group status, the status is derived from the rows: rows Accepted and
            // Rejected give Partial, while all Accepted or no rows at all give Accepted. This must
            // come after the loop because it reads the filled rows.
            if (doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.GrpStsSpecified)
            {
                result.Status = GetReportStatus(doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.GrpSts);
            }
            else
            {
                result.Status = PaymentStatusReportType.Accepted;

                if (rows.Values.Any(x => x.Status != PaymentStatusReportType.Accepted))
                {
                    result.Status = PaymentStatusReportType.Partial;
                }
            }

            result.Rows = rows.Values.ToList();

            return result;
        }

        /// <summary>
        /// Fixed postfix string supplied to the base class for this schema revision.
        /// </summary>
        protected override string GetSuitableNamespacePostfix()
        {
            return "001.03.ch.02";
        }

        private void ParsePaymentInformation(OriginalPaymentInformation1 paymentInfo, Dictionary<string, PaymentStatusReportDataRow> rows)
        {
            var id = paymentInfo.OrgnlPmtInfId;

            ts.TraceEvent(TraceEventType.Verbose, 0, "Payment id: {0}", id);

            // A payment block without a status counts as Accepted.
            var status = paymentInfo.PmtInfStsSpecified ? GetReportStatus(paymentInfo.PmtInfSts) : PaymentStatusReportType.Accepted;

            // A Partial block gets no row of its own, so its outcome is carried only by its
            // transaction rows. Any other status adds a row keyed by the payment id.
            if (status != PaymentStatusReportType.Partial)
            {
                var reason = paymentInfo.StsRsnInf != null
                    ? GetStatusReason(paymentInfo.StsRsnInf)
                    : null;

                var row = new PaymentStatusReportDataRow
                {
                    Id = id,
                    Status = status,
                    StatusReason = reason
                };

                rows.Add(id, row);
            }

            // A block without transaction entries ends here, leaving only the payment row if one
            // was added.
            if (paymentInfo.TxInfAndSts == null)
            {
                return;
            }

            ts.TraceEvent(TraceEventType.Verbose, 0, "Transaction info for {0} transactions", paymentInfo.TxInfAndSts.Length);

            foreach (var transactionInfo in paymentInfo.TxInfAndSts)
            {
                ParseTransactionInformation(id, transactionInfo, rows);
            }
        }

        private void ParseTransactionInformation(string paymentId, PaymentTransactionInformation25 transactionInfo, Dictionary<string, PaymentStatusReportDataRow> rows)
        {
            // Falling back to the payment id lets a transaction row replace its block's own row.
            // For example, a rejected block P whose transaction has neither id is stored under P
            // if P passes validation, and the transaction row wins.
            var id = GetTransactionId(transactionInfo, paymentId);

            if (string.IsNullOrEmpty(id))
            {
                // Some other banks return transaction level status for specific transaction with no transaction ids specified,
                // but that transaction is within a batch with payment ID specified and is rejected, thus informing us that none of transactions in that batch were created
                id = NotProvidedPlaceholder;
            }

            ts.TraceEvent(TraceEventType.Verbose, 0, "Payment id: {0}", id);

            // An unspecified transaction status counts as Accepted. Only RJCT and ACWC are mapped
            // here; any other specified code throws and stops the whole report.
            var status = PaymentStatusReportType.Accepted;

            if (transactionInfo.TxStsSpecified)
            {
                switch (transactionInfo.TxSts)
                {
                    case TransactionIndividualStatus3Code.RJCT:
                        status = PaymentStatusReportType.Rejected;
                        break;
                    case TransactionIndividualStatus3Code.ACWC:
                        status = PaymentStatusReportType.Warning;
                        break;

                    default:
                        throw new NotImplementedException("Such transaction status code is not supported");
                }
            }

            var reason = transactionInfo.StsRsnInf != null 
                ? GetStatusReason(transactionInfo.StsRsnInf)
                : null;

            var row = new PaymentStatusReportDataRow
            {
                Id = id,
                Status = status,
                StatusReason = reason
            };

            // The row is overwritten rather than added, so several id-less transactions sharing
            // the placeholder keep only the last one.
            if (rows.ContainsKey(id))
            {
                rows[id] = row;
            }
            else
            {
                rows.Add(id, row);
            }
        }

        private string GetTransactionId(PaymentTransactionInformation25 transactionInfo, string paymentId)
        {
            // Candidates are tried in this order. FirstOrDefault returns null when none passes,
            // and the caller then uses the placeholder.
            return new List<string>
            {
                transactionInfo.OrgnlEndToEndId,
                transactionInfo.OrgnlInstrId,
                paymentId
            }.FirstOrDefault(IsValidTransactionId);
        }

        /// <summary>
        /// A candidate passes only if it is non-empty, is not the placeholder, and
        /// SwiftStringToPrimeId accepts it. The parsed number is thrown away, so this acts purely
        /// as a format check.
        /// </summary>
        private bool IsValidTransactionId(string idCandidate)
        {
            if (string.IsNullOrEmpty(idCandidate))
            {
                return false;
            }

            if (NotProvidedPlaceholder.Equals(idCandidate))
            {
                return false;
            }

            long id;
            if (!IdConversionUtils.SwiftStringToPrimeId(idCandidate, out id))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shared by the group status and the payment block status. ACTC and ACCP both map to
        /// Accepted, and unlisted codes are traced before throwing.
        /// </summary>
        private PaymentStatusReportType GetReportStatus(TransactionGroupStatus3Code grpSts)
        {
            switch (grpSts)
            {
                case TransactionGroupStatus3Code.ACTC:
                    ts.TraceEvent(TraceEventType.Verbose, 0, "Status ACTC");
                    return PaymentStatusReportType.Accepted;
                case TransactionGroupStatus3Code.ACCP:
                    ts.TraceEvent(TraceEventType.Verbose, 0, "Status ACCP");
                    return PaymentStatusReportType.Accepted;
                case TransactionGroupStatus3Code.ACWC:
                    ts.TraceEvent(TraceEventType.Verbose, 0, "Status ACWC");
                    return PaymentStatusReportType.Warning;
                case TransactionGroupStatus3Code.PART:
                    ts.TraceEvent(TraceEventType.Verbose, 0, "Status PART");
                    return PaymentStatusReportType.Partial;
                case TransactionGroupStatus3Code.RJCT:
                    ts.TraceEvent(TraceEventType.Verbose, 0, "Status RJCT");
                    return PaymentStatusReportType.Rejected;
                default:
                    ts.TraceEvent(TraceEventType.Information, 0, "ParsePaymentStatusReport failed because of unsupported groupStatusCode: {0}",
                        grpSts.ToString());
                    throw new NotImplementedException("Such status code is not supported");
            }
        }

        private string GetStatusReason(StatusReasonInformation8[] statusReasons)
        {
            // Reasons are joined with a comma and a space. An entry without Rsn yields null, which
            // string.Join writes as empty, so reasons A and missing give "A, ". The result goes
            // through TruncateTo with a limit of 250.
            var joined = string.Join(", ", statusReasons.Select(x => x.Rsn?.Item));
            return joined.TruncateTo(250, true);
        }
    }
}
