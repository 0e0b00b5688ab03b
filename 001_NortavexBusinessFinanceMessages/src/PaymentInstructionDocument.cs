/*
 * Builds a payment order: lines are added through CreateLine from .NET or COM, and the ISO 20022
 * generator reads them later. The document owns its line list. Count, total and sender name are
 * computed from that list on each read. COM clients get the decimal total through an object-typed
 * explicit interface member.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Nortavex.Business.Finance.Messages
{
    public class PaymentDebtorAccountLine
    {
        public string BankAccountNumberEdi { get; set; }
        public string BankAccountNumber { get; set; }
    }

    [Guid("855A3C38-A8A6-432A-9CF8-343F23606D82")]
    [ProgId("Nortavex.Business.Finance.Messages.PaymentInstructionDocument")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPaymentInstructionDocument))]
    [ComVisible(true)]
    public class PaymentInstructionDocument : IPaymentInstructionDocument
    {
        public string MessageUniqueId { get; set; }

        public int NumberOfPayments
        {
            get { return m_Lines.Count; }
        }

        [ComVisible(false)]
        public int EzagOrderCount;

        [ComVisible(false)]
        public decimal TotalSum
        {
            get
            {
                // Sums the lines in order, and each line must share the currency of the line
                // before it. An empty document gives 0. Lines of 10 CHF and 5.50 CHF give 15.50,
                // while a CHF line followed by an EUR line throws.
                decimal sum = 0M;
                string currencyCode = null;
                foreach (PaymentInstructionLine line in m_Lines) {
                    // A null currency skips the check for the next line, so a null line followed
                    // by EUR passes. The comparison is case-sensitive, so CHF and chf differ.
                    if ((currencyCode != null) && (String.Compare(line.CurrencyCode, currencyCode) != 0)) {
                        throw new InvalidOperationException(
                            String.Format("Total sum cannot be calculated over instruction lines with different currencies. Excepted: {0}, actual: {1}",
                                currencyCode,
                                line.CurrencyCode)
                        );
                    }
                    currencyCode = line.CurrencyCode;
                    sum += line.PaymentAmount;
                }
                return sum;
            }
        }
        object IPaymentInstructionDocument.GetTotalSum()
        {
            return TotalSum;
        }

        private string m_SenderName;
        public string SenderName
        {
            get
            {
                // A name that was set and is not empty wins. Otherwise the first line's
                // DebtorLastName is used, and a document without lines gives null.
                if (!String.IsNullOrEmpty(m_SenderName)){
                    return m_SenderName;
                }
                if(m_Lines.Count > 0)
                {
                    return m_Lines[0].DebtorLastName;
                }
                return null;
            }
            set
            {
                m_SenderName = value;
            }
        }


        IPaymentInstructionLine IPaymentInstructionDocument.CreateLine() { return CreateLine(); }

        [ComVisible(false)]
        public PaymentInstructionLine CreateLine()
        {
            // The line is stored before the caller fills it, and the stored reference is returned,
            // so later edits change the document.
            PaymentInstructionLine line = new PaymentInstructionLine();
            m_Lines.Add(line);
            return line;
        }

        [ComVisible(false)]
        public IEnumerable<PaymentInstructionLine> Lines
        {
            get { return m_Lines; }
        }

        private List<PaymentInstructionLine> m_Lines;

        public PaymentInstructionDocument()
        {
            m_Lines = new List<PaymentInstructionLine>();
        }
    }
}
