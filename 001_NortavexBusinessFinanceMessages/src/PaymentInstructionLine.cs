/*
 * Defines one payment of an order: its routing method, debtor and creditor parties, amount,
 * currency and charging rules. COM clients get object-typed wrappers for the id and the amount.
 * The line is a mutable data carrier with no validation of its own; checks happen where it is
 * consumed.
 */
using System;
using System.Runtime.InteropServices;

namespace Nortavex.Business.Finance.Messages
{
	/// <summary>
	/// The generator turns Iban into ForeignCurrency unless the currency is exactly CHF or EUR. It
	/// maps Qr to the Iban payment type and also sets the creditor's IsQR flag.
	/// </summary>
	public enum PaymentMethodType
	{
        /// <summary>
        /// CHF und EUR-Ausland
        /// </summary>
		Iban,
        /// <summary>
        /// EUR Europa
        /// </summary>
        Sepa,
        /// <summary>
        /// Ausland
        /// </summary>
		Foreign,
        /// <summary>
        /// iban-CH Swiss QR (recognize directly IBAN)
        /// </summary>
        Qr
    }

    [Guid("8A144E30-1135-47E2-BD38-0D55976FBD6F")]
    [ProgId("Nortavex.Business.Finance.Messages.PaymentInstructionLine")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPaymentInstructionLine))]
    [ComVisible(true)]
    public class PaymentInstructionLine : IPaymentInstructionLine
    {
        /// <summary>
        /// DocumentId is hidden from COM, so COM clients use SetDocumentId and GetDocumentId
        /// instead.
        /// </summary>
        [ComVisible(false)]
        public long DocumentId { get; set; }
        public void SetDocumentId(object value)
        {
            // Convert.ToInt64 takes any convertible value, such as the string "42" or the double
            // 42.0. It gives 0 for null and throws for text that is not numeric.
            DocumentId = Convert.ToInt64(value);
        }
        public object GetDocumentId()
        {
            return DocumentId;
        }
        public string DocumentNumber { get; set; }
        public DateTime DocumentDate { get; set; }
        public DateTime ProcessingDate { get; set; }
        /// <summary>
        /// Together with CurrencyCode, this picks the ISO 20022 payment type at generation time.
        /// </summary>
        public PaymentMethodType PaymentMethod { get; set; }
        // zusätzlich im header, falls single docuemnt issue 
        public string DebtorLastName { get; set; }
        public string DebtorFirstName { get; set; }
        public string DebtorStreet
        {
            get;
            set;
        }
        public string DebtorHouseNumber { get; set; }
        public string DebtorCity { get; set; }
        public string DebtorPostalCode { get; set; }
        public string DebtorCountry { get; set; }

        public string DebtorIban { get; set; }
        public string DebtorBic { get; set; }
        public string DebtorClearingNumber { get; set; }
        /// <summary>
        /// Bankclearing + Kontonummer
        /// </summary>
        public string DebtorEdiIdentification { get; set; }
        public string DebtorBankAccountNumberEdi { get; set; }
        public string DebtorBankAccountNumber { get; set; }

        /// <summary>
        /// AssertOneDebtorBankAccount compares this value across lines, and the generator passes it
        /// on as the debtor's BankAccountId.
        /// </summary>
        [ComVisible(false)]
        public long DebtorBankAccountId { get; set; }
        public string DebtorBankAddressInfo1 { get; set; } // whole formated info, adr, plz,land..., first line for displaz
        public string DebtorBankAddressInfo2 { get; set; }
        public string DebtorBankAddressInfo3 { get; set; }


        /// <summary>
        /// The document's TotalSum adds this value up. COM clients set it through SetPaymentAmount,
        /// where Convert.ToDecimal turns null into 0.
        /// </summary>
        [ComVisible(false)]
        public decimal PaymentAmount { get; set; }

        void IPaymentInstructionLine.SetPaymentAmount(object value)
        {
            PaymentAmount = Convert.ToDecimal(value);
        }

        object IPaymentInstructionLine.GetPaymentAmount()
        {
            return PaymentAmount;
        }

        /// <summary>
        /// TotalSum and AssertOneCurrency both require a single currency across lines.
        /// </summary>
        public string CurrencyCode { get; set; }

        public string CreditorFirstName { get; set; }
        public string CreditorLastName { get; set; }
        public string CreditorStreet { get; set; }
        public string CreditorHouseNumber { get; set; }
        public string CreditorCity { get; set; }
        public string CreditorPostalCode { get; set; }
        public string CreditorCountry { get; set; }
        public string CreditorBic { get; set; }
        public string CreditorPostalAccountNumber { get; set; }
        public string CreditorBankAccountNumber { get; set; }
        public string CreditorClearingNumber { get; set; }
        public string CreditorBankIdentifierCode { get; set; }
        public string CreditorBankCountryCode { get; set; }
        public string CreditorBankCountryName { get; set; }
        public string CreditorBankPostalCode { get; set; }
        public string CreditorBankName { get; set; }
        public string CreditorBankCity { get; set; }
        public string CreditorBankStreet { get; set; }
        [ComVisible(false)]
        public string CreditorBankBuildingNumber { get; set; }
        public string CreditorIban { get; set; }
        public string CreditorEsrReferenceNumber { get; set; }
        public bool CreditorPersonalDelivery { get; set; }

        /// <summary>
        /// The generator uses this flag for both the item's IsSalaryPayment and the creditor's
        /// IsPersonalDelivery.
        /// </summary>
        public bool IsSalaryPayment { get; set; }
        // Mitteilungen an den Empfänger
        public string NotificationToCreditor { get; set; }
        /// <summary>
        /// The generator maps this value one to one, and any value outside its four cases throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public PaymentChargingRuleType PaymentChargingRule { get; set; }
        public PaymentChargingRuleType DefaultPaymentChargingRule { get; set; }
    }
}
