/*
 * Provides a text-shortening helper and consistency checks run on a payment document. The three
 * Assert methods share AssertAreEqual, which compares each later line with the first one. It
 * throws with the given message at the first mismatch.
 */
using System;
using System.Linq;

namespace Nortavex.Business.Finance.Messages.Utils
{
    public static class PaymentGeneratorUtils
    {
        public static string Truncate(this string value, int maxChars)
        {
            // The result stays within maxChars, suffix included: "abcdefgh" with 6 gives "abc...".
            // If maxChars is below 3, any string longer than maxChars makes Substring throw.
            return value.Length <= maxChars ? value : (value.Substring(0, maxChars - 3) + "...");
        }

        public static void AssertOneCurrency(PaymentInstructionDocument data)
        {
            AssertAreEqual(data, (l1, l2) => (String.Compare(l1.CurrencyCode, l2.CurrencyCode) == 0), "Cannot create payment order with lines in different currencies");
        }

        public static void AssertOneProcessingDate(PaymentInstructionDocument data)
        {
            AssertAreEqual(data, (l1, l2) => (l1.ProcessingDate == l2.ProcessingDate), "Cannot create payment order with lines with different processing dates");
        }

        public static void AssertOneDebtorBankAccount(PaymentInstructionDocument data)
        {
            AssertAreEqual(data, (l1, l2) => (l1.DebtorBankAccountId == l2.DebtorBankAccountId), "Cannot create payment order with lines with different bank accounts");
        }

        private static void AssertAreEqual(PaymentInstructionDocument data, Func<PaymentInstructionLine, PaymentInstructionLine, bool> compare, String message)
        {
            PaymentInstructionLine first = data.Lines.FirstOrDefault();
            // An empty document passes every check, and a document with one line passes because
            // Skip(1) leaves nothing to compare.
            if (first != null) {
                foreach (PaymentInstructionLine line in data.Lines.Skip(1)) {
                    if (!compare(line, first)) {
                        throw new NotImplementedException(message);
                    }
                }
            }
        }
    }
}
