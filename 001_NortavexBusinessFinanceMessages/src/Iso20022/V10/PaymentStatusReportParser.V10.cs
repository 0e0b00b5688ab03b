/*
 * Turns a deserialized pain.002.001.10 customer payment status report into a
 * PaymentStatusReportData, using the same row-building flow as the 001.03 parser. Payment blocks
 * go through ParsePaymentInformation and transactions through ParseTransactionInformation, all
 * filling one dictionary keyed by row id, where transaction rows overwrite matching keys. Status
 * codes arrive as strings, and one mapping, GetPaymentStatus, serves the group, payment and
 * transaction levels. A missing code there yields null, and an unknown code throws. The report
 * status is derived from the rows only when the group status is absent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Nortavex.Common.Payments;
using Nortavex.Business.Finance.Messages.Utils;
using Nortavex.Utils;

namespace Nortavex.Business.Finance.Messages.Iso20022.V10
{
    public class PaymentStatusReportParser : PaymentStatusReportParserBase<Document>
    {
        /// <summary>
        /// Key for transaction rows with no valid id. Validation also refuses this text when it
        /// arrives as an id.
        /// </summary>
        private const string NotProvidedPlaceholder = "NOTPROVIDED";

        /// <summary>
        /// Schema namespace matching the XmlRoot of the 001.10 Document type.
        /// </summary>
        protected override string XmlNamespace
        {
            get { return "urn:iso:std:iso:20022:tech:xsd:pain.002.001.10"; }
        }

        protected override PaymentStatusReportData ParsePaymentStatusReport(Document doc)
        {
            ts.TraceEvent(TraceEventType.Verbose, 0, "ParsePaymentStatusReport started for message {0}",
                doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.OrgnlMsgId);

            var result = new PaymentStatusReportData();
            // Shared by payment and transaction rows. Add throws on a repeated payment id, while
            // transaction rows replace existing entries.
            var rows = new Dictionary<string, PaymentStatusReportDataRow>();

            result.OriginalMessageId = doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.OrgnlMsgId;

            if (doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf != null)
            {
                result.StatusReason = GetStatusReason(doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf);
            }

            if (doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts != null)
            {
                ts.TraceEvent(TraceEventType.Verbose, 0, "Payment info for {0} payments", doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts.Length);
                foreach (var paymentInfo in doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts)
                {
                    ParsePaymentInformation(paymentInfo, rows);
                }
            }

            // A null result, which comes from a missing or empty group status, makes the status
            // derived: any non-Accepted row, such as a Warning, gives Partial, and no rows gives
            // Accepted. This needs the rows built above.
            var orgStatus = GetPaymentStatus(doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.GrpSts);
            if (orgStatus.HasValue)
            {
                result.Status = orgStatus.Value;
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
            return "001.10";
        }

        private void ParsePaymentInformation(OriginalPaymentInstruction32 paymentInfo, Dictionary<string, PaymentStatusReportDataRow> rows)
        {
            var id = paymentInfo.OrgnlPmtInfId;

            ts.TraceEvent(TraceEventType.Verbose, 0, "Payment id: {0}", id);

            // A missing payment status falls back to Accepted.
            var status = GetPaymentStatus(paymentInfo.PmtInfSts) ?? PaymentStatusReportType.Accepted;

            // Partial blocks add no row of their own, and only their transactions produce rows.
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

            // Without transaction entries, the block contributes at most its own row.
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

        private void ParseTransactionInformation(string paymentId, PaymentTransaction105 transactionInfo, Dictionary<string, PaymentStatusReportDataRow> rows)
        {
            // This tries the end-to-end id, then the instruction id, then the payment id. Using
            // the payment id as the key lets the transaction row replace the block's row.
            var id = GetTransactionId(transactionInfo, paymentId);

            if (string.IsNullOrEmpty(id))
            {
                // Some other banks return transaction level status for specific transaction with no transaction ids specified,
                // but that transaction is within a batch with payment ID specified and is rejected, thus informing us that none of transactions in that batch were created
                id = NotProvidedPlaceholder;
            }

            ts.TraceEvent(TraceEventType.Verbose, 0, "Payment id: {0}", id);

            // Transactions use the full string mapping, so PART and ACSC are accepted here as
            // well. A missing status means Accepted, and an unlisted code throws and aborts the
            // report.
            var status = GetPaymentStatus(transactionInfo.TxSts) ?? PaymentStatusReportType.Accepted;
            var reason = transactionInfo.StsRsnInf != null
                ? GetStatusReason(transactionInfo.StsRsnInf)
                : null;

            var row = new PaymentStatusReportDataRow
            {
                Id = id,
                Status = status,
                StatusReason = reason
            };

            // Overwriting means several id-less transactions under the placeholder leave only the
            // last row.
            if (rows.ContainsKey(id))
            {
                rows[id] = row;
            }
            else
            {
                rows.Add(id, row);
            }
        }

        private string GetTransactionId(PaymentTransaction105 transactionInfo, string paymentId)
        {
            // Returns the first candidate that passes validation, or null when none passes.
            return new List<string>
            {
                transactionInfo.OrgnlEndToEndId,
                transactionInfo.OrgnlInstrId,
                paymentId
            }.FirstOrDefault(IsValidTransactionId);
        }

        /// <summary>
        /// Non-empty, not the placeholder, and accepted by SwiftStringToPrimeId; the parsed value
        /// itself is unused.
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
        /// Null or empty input returns null so callers can choose their own default. ACSC, ACTC and
        /// ACCP all map to Accepted. Matching is exact and case-sensitive, so "rjct" throws.
        /// </summary>
        private PaymentStatusReportType? GetPaymentStatus(string grpSts)
        {
            if (string.IsNullOrEmpty(grpSts))
            {
                return null;
            }

            ts.TraceEvent(TraceEventType.Verbose, 0, "Status " + grpSts);

            switch (grpSts)
            {
                case "ACSC":
                case "ACTC":
                case "ACCP":
                    return PaymentStatusReportType.Accepted;
                case "ACWC":
                    return PaymentStatusReportType.Warning;
                case "PART":
                    return PaymentStatusReportType.Partial;
                case "RJCT":
                    return PaymentStatusReportType.Rejected;
                default:
                    ts.TraceEvent(TraceEventType.Information, 0, "ParsePaymentStatusReport failed because of unsupported groupStatusCode: {0}",
                        grpSts);
                    throw new NotImplementedException("Such status code is not supported");
            }
        }

        private string GetStatusReason(StatusReasonInformation12[] statusReasons)
        {
            // A reason without Rsn becomes an empty segment in the joined text. The joined string
            // is then passed to TruncateTo with a limit of 250.
            var joined = string.Join(", ", statusReasons.Select(x => x.Rsn?.Item));
            return joined.TruncateTo(250, true);
        }
    }
}
