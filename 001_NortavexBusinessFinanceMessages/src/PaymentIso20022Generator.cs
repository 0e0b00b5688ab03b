/*
 * Converts a PaymentInstructionDocument into ISO 20022 customer credit transfer XML. The XML is
 * returned in a COM-visible PaymentGeneratorResult together with the document's total and line
 * count. Each GenerateXml call builds a new PaymentGenerator, with collective or single debit
 * advice chosen by BatchBooking. It then copies each line field by field into a PaymentItemInfo
 * with debtor and creditor sub-objects. Payment method and currency decide the payment type, and
 * the charging rule is translated between two enum types. An unknown value in either conversion
 * throws ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Nortavex.Common.Payments.CustomerCreditTransferInitiation;
using Nortavex.Business.Finance.Messages.Utils;
using Nortavex.Common.Payments.CustomerCreditTransferInitiation.Validation;
using Nortavex.Diagnostics;

namespace Nortavex.Business.Finance.Messages
{
	/// <summary>
	/// The setters are private, so the values are fixed after construction. The parameterless
	/// constructor leaves Xml null and both numbers at zero.
	/// </summary>
	[Guid("87B25C29-03D3-458B-B740-D79CE648BD03")]
	[ProgId("Nortavex.Business.Finance.Messages.PaymentGeneratorResult")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces(typeof(IPaymentGeneratorResult))]
	[ComVisible(true)]
	public class PaymentGeneratorResult : IPaymentGeneratorResult
	{
		public string Xml { get; private set;}
		public string DebtorEdiIdentification {
		    // Returns null whatever the result holds.
		    get { return null; }
		}
        [ComVisible(false)]
		public decimal TotalAmount { get; private set;}
        /// <summary>
        /// Boxes the decimal total for COM clients, because TotalAmount itself is hidden from COM.
        /// </summary>
        object IPaymentGeneratorResult.GetTotalAmount() { return TotalAmount; }
		public int NumberOfPayments { get; private set;}

		public PaymentGeneratorResult()
        {
        }
		public PaymentGeneratorResult(string xml, decimal totalAmount, int numberOfPayments)
        {
		    Xml = xml;
            TotalAmount = totalAmount;
            NumberOfPayments = numberOfPayments;
        }
	}
}

namespace Nortavex.Business.Finance.Messages.Iso20022
{
	[Guid("2482D13A-ADAF-46EF-AE8B-420F3C95C86F")]
	[ProgId("Nortavex.Business.Finance.Messages.Iso20022.PaymentIso20022Generator")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces(typeof(IPaymentGenerator))]
    [ComVisible(true)]
    public class PaymentIso20022Generator : IPaymentGenerator {
        /// <summary>
        /// Set to true by the constructor, so collective debit advice is used until
        /// SetBatchBooking(false) is called. GenerateXml reads it each time it builds the
        /// generator.
        /// </summary>
        private bool BatchBooking;

        /// <summary>
        /// The default comparer is case-sensitive, so only uppercase CHF and EUR count as domestic,
        /// and a null currency does not.
        /// </summary>
        private readonly HashSet<string> domesticCurrencyCodes = new HashSet<string> { "CHF", "EUR" };

        public PaymentIso20022Generator() {
            BatchBooking = true;
        }

        public void SetBatchBooking(bool collectiveBooking) {
            BatchBooking = collectiveBooking;
        }

        public PaymentGeneratorResult GenerateXml(PaymentInstructionDocument data) {
            // A new generator, data provider and validator are created on each call, so a change
            // to BatchBooking takes effect on the next GenerateXml.
            Nortavex.Common.Payments.CustomerCreditTransferInitiation.IPaymentGenerator paymentGenerator = GetPaymentGenerator();
            PaymentInfo paymentInfo = GetPaymentInfo(data);
            var xml = paymentGenerator.GenerateXmlData(paymentInfo);
            // TotalSum is read only after the XML is built. If generation succeeds on a document
            // with mixed currencies, TotalSum throws here and no result is returned.
            return new PaymentGeneratorResult(xml, data.TotalSum, data.NumberOfPayments);
        }

        private static TraceSource ts = new TraceSource(TraceSources.PaymentsIso20022);

        private PaymentInfo GetPaymentInfo(PaymentInstructionDocument data) {
            // Items are added in document order, and the sender name may come from the first
            // line's DebtorLastName.
            PaymentInfo paymentInfo = new PaymentInfo(data.MessageUniqueId, data.SenderName);
            foreach (PaymentInstructionLine line in data.Lines) {
                paymentInfo.AddItem(GetPaymentItemInfo(line));
            }
            return paymentInfo;
        }

        private PaymentItemInfo GetPaymentItemInfo(PaymentInstructionLine line) {
            // Fields are copied one to one, with these exceptions: DocumentId becomes a string
            // through IdConversionUtils, the payment type and charging rule are converted,
            // IsPersonalDelivery takes IsSalaryPayment, and IsQR is true only for
            // PaymentMethodType.Qr. A conversion that throws stops the whole document.
            PaymentItemInfo paymentItemInfo = new PaymentItemInfo {
                DocumentId = IdConversionUtils.PrimeIdToSwiftString(line.DocumentId),
                DocumentNumber = line.DocumentNumber,
                DocumentDate = line.DocumentDate,
                ProcessingDate = line.ProcessingDate,
                PaymentType = GetPaymentType(line),
                Debtor = new DebtorInfo {
                    FirstName = line.DebtorFirstName,
                    LastName = line.DebtorLastName,
                    Street = line.DebtorStreet,
                    BuildingNumber = line.DebtorHouseNumber,
                    City = line.DebtorCity,
                    PostalCode = line.DebtorPostalCode,
                    Country = line.DebtorCountry,
                    Iban = line.DebtorIban,
                    Bic = line.DebtorBic,
                    BankAccountNumber = line.DebtorBankAccountNumber,
                    BankAccountId = line.DebtorBankAccountId,
                },
                Creditor = new CreditorInfo {
                    FirstName = line.CreditorFirstName,
                    LastName = line.CreditorLastName,
                    Street = line.CreditorStreet,
                    City = line.CreditorCity,
                    BuildingNumber = line.CreditorHouseNumber,
                    PostalCode = line.CreditorPostalCode,
                    Country = line.CreditorCountry,
                    Iban = line.CreditorIban,
                    Bic = line.CreditorBic,
                    ClearingNumber = line.CreditorClearingNumber,
                    BankAccountNumber = line.CreditorBankAccountNumber,
                    PostalAccountNumber = line.CreditorPostalAccountNumber,
                    BankIdentifierCode = line.CreditorBankIdentifierCode,
                    BankCountryCode = line.CreditorBankCountryCode,
                    BankCountryName = line.CreditorBankCountryName,
                    BankPostalCode = line.CreditorBankPostalCode,
                    BankName = line.CreditorBankName,
                    BankCity = line.CreditorBankCity,
                    BankStreet = line.CreditorBankStreet,
                    BankBuildingNumber = line.CreditorBankBuildingNumber,
                    ReferenceNumber = line.CreditorEsrReferenceNumber,
                    IsPersonalDelivery = line.IsSalaryPayment,
                    IsQR = line.PaymentMethod == PaymentMethodType.Qr
                },
                Amount = line.PaymentAmount,
                CurrencyCode = line.CurrencyCode,
                IsSalaryPayment = line.IsSalaryPayment,
                NotificationToCreditor = line.NotificationToCreditor,
                PaymentChargingRule = GetPaymentChargingRule(line.PaymentChargingRule)
            };

            return paymentItemInfo;
        }

        private PaymentChargingRule GetPaymentChargingRule(PaymentChargingRuleType source)
        {
            // Each source value maps to the target value of the same name, so a new
            // PaymentChargingRuleType value needs a case here or generation throws.
            switch (source)
            {
                case PaymentChargingRuleType.PaidByCreditor:
                    return PaymentChargingRule.PaidByCreditor;
                case PaymentChargingRuleType.PaidByDebtor:
                    return PaymentChargingRule.PaidByDebtor;
                case PaymentChargingRuleType.None:
                    return PaymentChargingRule.None;
                case PaymentChargingRuleType.BreakDownOfCosts:
                    return PaymentChargingRule.BreakDownOfCosts;
                default:
                    throw new ArgumentOutOfRangeException("source");
            }
        }


        private PaymentType GetPaymentType(PaymentInstructionLine line) {
            // Examples: Iban with USD gives ForeignCurrency, and Iban with EUR gives Iban. Sepa
            // and Foreign pass through unchanged, and Qr gives Iban whatever the currency.
            switch (line.PaymentMethod) {
                case PaymentMethodType.Iban:
                {
                    if (!domesticCurrencyCodes.Contains(line.CurrencyCode)) {
                        return PaymentType.ForeignCurrency;
                    }
                    return PaymentType.Iban;
                }
                case PaymentMethodType.Sepa:
                    return PaymentType.Sepa;
                case PaymentMethodType.Foreign:
                    return PaymentType.Foreign;
                case PaymentMethodType.Qr:
                    return PaymentType.Iban;
            }
            // Reached only for values outside the four enum members, such as an integer cast to
            // PaymentMethodType.
            throw new ArgumentOutOfRangeException("PaymentMethod");
        }

        private Nortavex.Common.Payments.CustomerCreditTransferInitiation.IPaymentGenerator GetPaymentGenerator() {
            // The generator and its validator share one data provider instance.
            DefaultPaymentGenerationDataProvider dataProvider = new DefaultPaymentGenerationDataProvider();

            Nortavex.Common.Payments.CustomerCreditTransferInitiation.IPaymentGenerator paymentGenerator = new PaymentGenerator(
                BatchBooking ? DebitAdviceType.Collective : DebitAdviceType.NonCollective,
                dataProvider,
                new PaymentValidator(dataProvider, new IbanValidator())
            );

            return paymentGenerator;
        }
    }
}
