/*
 * Declares the COM-visible contracts of the payment message component. A client fills a payment
 * instruction document with lines from CreateLine, passes the document to a generator, and reads
 * the XML and its totals from the result. Each interface has a fixed Guid, so its interface id
 * stays the same across builds and registered clients keep binding to it. The document id, the
 * amounts and the totals are not typed properties; they go through Get methods, and Set methods
 * where writable, that take or return object.
 */
using System;
using System.Runtime.InteropServices;

namespace Nortavex.Business.Finance.Messages
{
    /// <summary>
    /// What a COM client reaches of PaymentInstructionDocument; decimal totals come boxed.
    /// </summary>
    [Guid("3445442D-1D8C-476C-8ACC-2FBB13B3E311")]
    [ComVisible(true)]
    public interface IPaymentInstructionDocument
    {
        string MessageUniqueId { get; set; }
        /// <summary>
        /// Read-only to a COM client; the count comes from the document and can't be set from
        /// outside.
        /// </summary>
        int NumberOfPayments { get; }
        object GetTotalSum();
        string SenderName { get; set; }
        IPaymentInstructionLine CreateLine();
    }

    /// <summary>
    /// What a COM client reaches of PaymentInstructionLine; the document id and the amount go
    /// through object accessors.
    /// </summary>
    [Guid("3F91DF23-D412-4A81-92A4-9AE2AC5A3C40")]
    [ComVisible(true)]
    public interface IPaymentInstructionLine
    {
        /// <summary>
        /// Together with GetDocumentId, this pair stands in for one object-typed property.
        /// </summary>
        void SetDocumentId(object value);
        object GetDocumentId();
        string DocumentNumber { get; set; }
        DateTime DocumentDate { get; set; }
        DateTime ProcessingDate { get; set; }
        PaymentMethodType PaymentMethod { get; set; }
        string DebtorLastName { get; set; }
        string DebtorFirstName { get; set; }
        string DebtorStreet { get; set; }
        string DebtorHouseNumber { get; set; }
        string DebtorCity { get; set; }
        string DebtorPostalCode { get; set; }
        string DebtorCountry { get; set; }
        string DebtorIban { get; set; }
        string DebtorBic { get; set; }
        string DebtorClearingNumber { get; set; }
        string DebtorEdiIdentification { get; set; }
        string DebtorBankAccountNumberEdi { get; set; }
        string DebtorBankAccountNumber { get; set; }
        string DebtorBankAddressInfo1 { get; set; }
        string DebtorBankAddressInfo2 { get; set; }
        string DebtorBankAddressInfo3 { get; set; }
        /// <summary>
        /// The amount has the same object-typed get and set pair as the document id.
        /// </summary>
        void SetPaymentAmount(object value);
        object GetPaymentAmount();
        string CurrencyCode { get; set; }
        string CreditorFirstName { get; set; }
        string CreditorLastName { get; set; }
        string CreditorStreet { get; set; }
        string CreditorHouseNumber { get; set; }
        string CreditorCity { get; set; }
        string CreditorPostalCode { get; set; }
        string CreditorCountry { get; set; }
        string CreditorBic { get; set; }
        string CreditorPostalAccountNumber { get; set; }
        string CreditorBankAccountNumber { get; set; }
        string CreditorClearingNumber { get; set; }
        string CreditorBankIdentifierCode { get; set; }
        string CreditorBankCountryCode { get; set; }
        string CreditorBankCountryName { get; set; }
        string CreditorBankPostalCode { get; set; }
        string CreditorBankName { get; set; }
        string CreditorBankCity { get; set; }
        string CreditorBankStreet { get; set; }
        string CreditorIban { get; set; }
        string CreditorEsrReferenceNumber { get; set; }
        bool CreditorPersonalDelivery { get; set; }
        bool IsSalaryPayment { get; set; }
        string NotificationToCreditor { get; set; }
        /// <summary>
        /// Both the rule for this line and the default use PaymentChargingRuleType, which is
        /// declared at the end of this file.
        /// </summary>
        PaymentChargingRuleType PaymentChargingRule { get; set; }
        PaymentChargingRuleType DefaultPaymentChargingRule { get; set; }
    }

    /// <summary>
    /// What a COM client reaches of PaymentGeneratorResult.
    /// </summary>
    [Guid("7407449A-749A-4CE1-9FA3-0BBB1D8F660E")]
    [ComVisible(true)]
    public interface IPaymentGeneratorResult
    {
        /// <summary>
        /// The result has only getters, so a COM client can read what the generator produced but
        /// can change none of it.
        /// </summary>
        string Xml { get; }
        string DebtorEdiIdentification { get; }
        /// <summary>
        /// The total comes back as object, the same way as the document's GetTotalSum.
        /// </summary>
        object GetTotalAmount();
        int NumberOfPayments { get; }
    }

    /// <summary>
    /// What a COM client reaches of a payment message generator.
    /// </summary>
    [Guid("71BC8D29-75F1-4BFB-B51C-60291EDC6B75")]
    [ComVisible(true)]
    public interface IPaymentGenerator
    {
        /// <summary>
        /// The booking flag has its own setter, so the generate call keeps a single argument.
        /// </summary>
        void SetBatchBooking(bool collectiveBooking);
        /// <summary>
        /// Takes and returns the concrete classes rather than the interfaces above, so the client
        /// passes the document object it holds and gets the result class back.
        /// </summary>
        PaymentGeneratorResult GenerateXml(PaymentInstructionDocument data);
    }

    /// <summary>
    /// Has the same members in the same order as PaymentChargingRule in the credit transfer
    /// namespace. Both number PaidByCreditor 0, PaidByDebtor 1, None 2 and BreakDownOfCosts 3, so
    /// an integer cast between them keeps the meaning. Reordering one enum without the other breaks
    /// that.
    /// </summary>
    public enum PaymentChargingRuleType
    {
        PaidByCreditor,
        PaidByDebtor,
        None,
        BreakDownOfCosts
    }
}
