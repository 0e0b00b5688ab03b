/*
 * Turns a deserialized pain.002 customer payment status report into a PaymentStatusReportData,
 * holding a group-level status and reason plus one row per payment or transaction that carries
 * reason information. ParsePaymentStatusReport walks the document from the top down: first the
 * original group info, then each original payment info block and, inside it, each transaction,
 * mapping the ISO status codes onto PaymentStatusReportType. Payment rows and transaction rows
 * share one dictionary keyed by identifier, so the first row added for an identifier is kept no
 * matter which level it came from. An unsupported status code stops parsing with
 * NotImplementedException, and progress is written to the shared trace source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Nortavex.Diagnostics;
using Nortavex.Business.Finance.Messages.Utils;
using Nortavex.Business.Finance.Messages.Iso20022.Pain002;
using Nortavex.Business.Finance.Messages;

namespace Nortavex.Business.Finance.Messages.Iso20022
{
    public static class Pain002PaymentStatusReport
    {
        /// <summary>
        /// Shared by every call: parse steps log to it at Verbose level, and unsupported group or
        /// payment codes are logged at Information level just before the throw.
        /// </summary>
        private static TraceSource ts = new TraceSource(TraceSources.PaymentsIso20022);

        /// <summary>
        /// Reads doc.CstmrPmtStsRpt and its OrgnlGrpInfAndSts with no null checks, so the document
        /// must carry both. A report with no StsRsnInf at payment or transaction level returns an
        /// empty Rows array.
        /// </summary>
        public static PaymentStatusReportData ParsePaymentStatusReport(Document doc)
        {
            ts.TraceEvent(TraceEventType.Verbose, 0, "ParsePaymentStatusReport started for message {0}", doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.OrgnlMsgId);

            PaymentStatusReportData retValue = new PaymentStatusReportData();
            // Keyed by original payment info id or end-to-end id, and the ContainsKey checks below
            // mean only the first row for an id is kept. For example, a payment 'P1' with a reason
            // followed by a transaction whose end-to-end id is also 'P1' leaves only the payment
            // row.
            Dictionary<string, PaymentStatusReportDataRow> dict = new Dictionary<string, PaymentStatusReportDataRow>();

            retValue.OriginalMessageId = doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.OrgnlMsgId;

            // When GrpSts is not specified, retValue.Status keeps whatever default
            // PaymentStatusReportData gives it, and no exception is raised.
            if (doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.GrpStsSpecified)
            {
                switch (doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.GrpSts)
                {
                    // ACTC and ACCP both map to Accepted. Only these five group codes are handled,
                    // and any other specified code throws.
                    case TransactionGroupStatus3Code.ACTC:
                        ts.TraceEvent(TraceEventType.Verbose, 0, "Status ACTC");
                        retValue.Status = PaymentStatusReportType.Accepted;
                        break;
                    case TransactionGroupStatus3Code.ACCP:
                        ts.TraceEvent(TraceEventType.Verbose, 0, "Status ACCP");
                        retValue.Status = PaymentStatusReportType.Accepted;
                        break;
                    case TransactionGroupStatus3Code.ACWC:
                        ts.TraceEvent(TraceEventType.Verbose, 0, "Status ACWC");
                        retValue.Status = PaymentStatusReportType.Warning;
                        break;
                    case TransactionGroupStatus3Code.PART:
                        ts.TraceEvent(TraceEventType.Verbose, 0, "Status PART");
                        retValue.Status = PaymentStatusReportType.Partial;
                        break;
                    case TransactionGroupStatus3Code.RJCT:
                        ts.TraceEvent(TraceEventType.Verbose, 0, "Status RJCT");
                        retValue.Status = PaymentStatusReportType.Rejected;
                        break;
                    default:
                        ts.TraceEvent(TraceEventType.Information, 0, "ParsePaymentStatusReport failed becase of unsupported groupStatusCode: {0}", doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.GrpSts.ToString());
                        throw new NotImplementedException("Such group status code is not supported");
                }
            }

            // Every reason's Rsn.Item is collected, with a null Rsn becoming an empty string, but
            // only the first entry reaches StatusReason, passed through Truncate with a limit of
            // 250.
            if (doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf != null)
            {
                List<string> reasonCodes = new List<string>(doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf.Length);

                for (int i = 0; i < doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf.Length; i++)
                {
                    reasonCodes.Add(doc.CstmrPmtStsRpt.OrgnlGrpInfAndSts.StsRsnInf[i].Rsn?.Item ?? string.Empty);
                }

                retValue.StatusReason = PaymentGeneratorUtils.Truncate(reasonCodes[0], 250);
            }

            if (doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts != null)
            {
                ts.TraceEvent(TraceEventType.Verbose, 0, "Payment info for {0} payments", doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts.Length);

                for (int i = 0; i < doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts.Length; i++)
                {
                    var id = doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].OrgnlPmtInfId;
                    ts.TraceEvent(TraceEventType.Verbose, 0, "Payment id: {0}", id);

                    // A payment block without PmtInfSts counts as Accepted.
                    var status = PaymentStatusReportType.Accepted;

                    if (doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].PmtInfStsSpecified)
                    {
                        // At payment level only ACWC, PART and RJCT are recognised. Any other
                        // specified code throws, including ACTC and ACCP, which the group-level
                        // switch accepts.
                        switch (doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].PmtInfSts)
                        {
                            case TransactionGroupStatus3Code.ACWC:
                                status = PaymentStatusReportType.Warning;
                                break;
                            case TransactionGroupStatus3Code.PART:
                                status = PaymentStatusReportType.Partial;
                                break;
                            case TransactionGroupStatus3Code.RJCT:
                                status = PaymentStatusReportType.Rejected;
                                break;
                            default:
                                ts.TraceEvent(TraceEventType.Information, 0, "ParsePaymentStatusReport failed becase of unsupported paymentInfoStatusCode: {0}", doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].PmtInfSts.ToString());
                                throw new NotImplementedException("Such payment status code is not supported");
                        }
                    }

                    // A row is created only when the payment has reason information, so a payment
                    // reported without any StsRsnInf produces no row, whatever its status.
                    if (doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].StsRsnInf != null)
                    {
                        List<string> reasonCodes = new List<string>(doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].StsRsnInf.Length);
                        for (int j = 0; j < doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].StsRsnInf.Length; j++)
                        {
                            reasonCodes.Add(doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].StsRsnInf[j].Rsn?.Item ?? string.Empty);
                        }

                        if (!dict.ContainsKey(id))
                        {
                            PaymentStatusReportDataRow row = new PaymentStatusReportDataRow();
                            row.Id = id;
                            row.Status = status;
                            row.StatusReason = PaymentGeneratorUtils.Truncate(reasonCodes[0], 250);

                            dict.Add(id, row);
                        }
                    }

                    // Transactions are processed whether or not their payment block produced a
                    // row.
                    if (doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].TxInfAndSts != null)
                    {
                        ts.TraceEvent(TraceEventType.Verbose, 0, "Transaction info for {0} transactions", doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].TxInfAndSts.Length);
                        for (int numTxInfSts = 0; numTxInfSts < doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].TxInfAndSts.Length; numTxInfSts++)
                        {
                            var txInfId = doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].TxInfAndSts[numTxInfSts].OrgnlEndToEndId;
                            ts.TraceEvent(TraceEventType.Verbose, 0, "Payment id: {0}", txInfId);

                            // An unspecified TxSts means Accepted. Among specified codes only ACWC
                            // and RJCT are mapped, and anything else throws without a trace entry.
                            var txInfStatus = PaymentStatusReportType.Accepted;

                            if (doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].TxInfAndSts[numTxInfSts].TxStsSpecified)
                            {
                                switch (doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].TxInfAndSts[numTxInfSts].TxSts)
                                {
                                    case TransactionIndividualStatus3Code.ACWC:
                                        txInfStatus = PaymentStatusReportType.Warning;
                                        break;
                                    case TransactionIndividualStatus3Code.RJCT:
                                        txInfStatus = PaymentStatusReportType.Rejected;
                                        break;
                                    default:
                                        throw new NotImplementedException("Such transaction status code is not supported");
                                }
                            }

                            // The first-reason and 250-limit rules are the same as at payment
                            // level. The row is keyed by OrgnlEndToEndId, so two transactions
                            // sharing an end-to-end id keep only the first one's status and
                            // reason.
                            if (doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].TxInfAndSts[numTxInfSts].StsRsnInf != null)
                            {
                                List<string> reasonCodes = new List<string>(doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].TxInfAndSts[numTxInfSts].StsRsnInf.Length);
                                for (int j = 0; j < doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].TxInfAndSts[numTxInfSts].StsRsnInf.Length; j++)
                                {
                                    reasonCodes.Add(doc.CstmrPmtStsRpt.OrgnlPmtInfAndSts[i].TxInfAndSts[numTxInfSts].StsRsnInf[j].Rsn?.Item ?? string.Empty);
                                }

                                if (!dict.ContainsKey(txInfId))
                                {
                                    PaymentStatusReportDataRow row = new PaymentStatusReportDataRow();
                                    row.Id = txInfId;
                                    row.Status = txInfStatus;
                                    row.StatusReason = PaymentGeneratorUtils.Truncate(reasonCodes[0], 250);

                                    dict.Add(txInfId, row);
                                }
                            }
                        }
                    }
                }
            }

            // Rows come out in the dictionary's enumeration order and are not sorted.
            retValue.Rows = dict.Values.ToArray();
            return retValue;
        }
    }
}
