using Nortavex.Business.Finance.Messages.Utils;

namespace Nortavex.Common.Payments.CustomerCreditTransferInitiation.Validation
{
    public class IbanValidator
    {
        /// <summary>
        /// Returns "" for a valid IBAN, otherwise the error key of CheckDigitFunctions.ValidateIBAN.
        /// </summary>
        public string Validate(string iban)
        {
            return CheckDigitFunctions.ValidateIBAN(iban);
        }
    }

    /// <summary>
    /// Checks a payment message before it is written; the first invalid IBAN throws.
    /// </summary>
    public class PaymentValidator
    {
        private readonly IbanValidator m_IbanValidator;

        /// <summary>
        /// No rule here reads the data provider yet; it is taken like the generator takes it.
        /// </summary>
        public PaymentValidator(DefaultPaymentGenerationDataProvider dataProvider, IbanValidator ibanValidator)
        {
            m_IbanValidator = ibanValidator;
        }

        public void Validate(PaymentInfo paymentInfo)
        {
            foreach (var item in paymentInfo.Items)
            {
                foreach (var iban in new[] { item.Debtor.Iban, item.Creditor.Iban })
                {
                    var error = string.IsNullOrEmpty(iban) ? "" : m_IbanValidator.Validate(iban);
                    if (error != "")
                    {
                        var message = new LocalizableMessage(error, "Invalid IBAN [{iban}] in document [{documentNumber}]");
                        message.SetString("iban", iban);
                        message.SetString("documentNumber", item.DocumentNumber);
                        throw new LocalizableException(message);
                    }
                }
            }
        }
    }
}
