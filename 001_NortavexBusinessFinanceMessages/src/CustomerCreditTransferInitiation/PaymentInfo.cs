/*
 * Holds the data a credit transfer message is built from. A PaymentInfo has a message id, a sender
 * and a list of PaymentItemInfo. Each item carries the debtor and creditor parties, amount,
 * currency, dates and payment type. The generator groups items by processing date, debtor account
 * and IBAN, and payment type, and writes no element for a null or empty string.
 */
using System;
using System.Collections.Generic;

namespace Nortavex.Common.Payments.CustomerCreditTransferInitiation
{
    /// <summary>
    /// Sepa adds the SEPA service level to its group. Foreign and ForeignCurrency are treated as
    /// foreign, and Iban as neither.
    /// </summary>
    public enum PaymentType
    {
        Iban,
        Sepa,
        Foreign,
        ForeignCurrency
    }

    /// <summary>
    /// Same members and order as PaymentChargingRuleType. None produces no ChrgBr element.
    /// </summary>
    public enum PaymentChargingRule
    {
        PaidByCreditor,
        PaidByDebtor,
        None,
        BreakDownOfCosts
    }

    /// <summary>
    /// One payment message: its id, its sender and the payments in the order they were added.
    /// </summary>
    public class PaymentInfo
    {
        /// <summary>
        /// Items returns this list itself, not a copy, so additions through Items and through
        /// AddItem land in the same list.
        /// </summary>
        private readonly List<PaymentItemInfo> m_Items = new List<PaymentItemInfo>();

        public PaymentInfo(string messageId, string senderName)
        {
            MessageId = messageId;
            SenderName = senderName;
        }

        /// <summary>
        /// Fixed at construction. It becomes MsgId and the prefix of each PmtInfId, such as "M7-1".
        /// </summary>
        public string MessageId { get; private set; }
        public string SenderName { get; private set; }

        public IList<PaymentItemInfo> Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// The item is not checked here; a null item fails later, in the validator.
        /// </summary>
        public void AddItem(PaymentItemInfo item)
        {
            m_Items.Add(item);
        }
    }

    public class PaymentItemInfo
    {
        /// <summary>
        /// The document id in its digits-only form; it becomes the instruction and end-to-end id.
        /// </summary>
        public string DocumentId { get; set; }
        public string DocumentNumber { get; set; }
        public DateTime DocumentDate { get; set; }
        /// <summary>
        /// Only the date part counts, both for grouping and for ReqdExctnDt.
        /// </summary>
        public DateTime ProcessingDate { get; set; }
        public PaymentType PaymentType { get; set; }
        /// <summary>
        /// The validator reads Debtor.Iban and Creditor.Iban of every item, so neither party may be
        /// null.
        /// </summary>
        public DebtorInfo Debtor { get; set; }
        public CreditorInfo Creditor { get; set; }
        /// <summary>
        /// Added into the message's CtrlSum and written with two decimals.
        /// </summary>
        public decimal Amount { get; set; }
        public string CurrencyCode { get; set; }
        public bool IsSalaryPayment { get; set; }
        public string NotificationToCreditor { get; set; }
        public PaymentChargingRule PaymentChargingRule { get; set; }
    }

    /// <summary>
    /// Name, address and account that debtor and creditor share.
    /// </summary>
    public abstract class PartyInfo
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Street { get; set; }
        public string BuildingNumber { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Iban { get; set; }
        public string Bic { get; set; }
        public string BankAccountNumber { get; set; }
    }

    public class DebtorInfo : PartyInfo
    {
        /// <summary>
        /// Part of the grouping key together with Iban, but never written to the message.
        /// </summary>
        public long BankAccountId { get; set; }
    }

    public class CreditorInfo : PartyInfo
    {
        public string ClearingNumber { get; set; }
        /// <summary>
        /// Used as the creditor account only when both Iban and BankAccountNumber are empty.
        /// </summary>
        public string PostalAccountNumber { get; set; }
        /// <summary>
        /// Written as the creditor agent's BIC only when Bic is empty.
        /// </summary>
        public string BankIdentifierCode { get; set; }
        public string BankCountryCode { get; set; }
        public string BankCountryName { get; set; }
        public string BankPostalCode { get; set; }
        public string BankName { get; set; }
        public string BankCity { get; set; }
        public string BankStreet { get; set; }
        public string BankBuildingNumber { get; set; }
        /// <summary>
        /// ISR or QR reference number; when given it replaces the notification in the message.
        /// </summary>
        public string ReferenceNumber { get; set; }
        public bool IsPersonalDelivery { get; set; }
        /// <summary>
        /// Adds the QRR type, and only when ReferenceNumber is set.
        /// </summary>
        public bool IsQR { get; set; }
    }
}
