/*
 * Turns a PaymentInfo into the text of a Swiss pain.001 credit transfer message. GenerateXmlData
 * first lets the validator throw on a bad IBAN, then writes the group header for the whole
 * message. PaymentInformation writes each group's header, and Transaction writes each item, with
 * Party, Address and Account building the shared sub-trees. Every element passes through Element,
 * which drops null or empty content and returns null when nothing is left. An unset value, or a
 * whole subtree of unset values, therefore disappears instead of leaving an empty tag. Free text
 * passes through Text, which applies the SWIFT or the Swiss character conversion depending on
 * whether the payment is foreign.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Nortavex.Business.Finance.Messages.Iso20022;
using Nortavex.Business.Finance.Messages.Utils;
using Nortavex.Common.Payments.CustomerCreditTransferInitiation.Validation;

namespace Nortavex.Common.Payments.CustomerCreditTransferInitiation
{
    public interface IPaymentGenerator
    {
        /// <summary>
        /// Returns the XML text of the payment message.
        /// </summary>
        string GenerateXmlData(PaymentInfo paymentInfo);
    }

    /// <summary>
    /// Collective: the debtor's account shows one booking per payment group (BtchBookg true).
    /// </summary>
    public enum DebitAdviceType
    {
        Collective,
        NonCollective
    }

    /// <summary>
    /// What generation takes from outside the payment message.
    /// </summary>
    public class DefaultPaymentGenerationDataProvider
    {
        /// <summary>
        /// Virtual, so a subclass can return a different time. The generator writes it to CreDtTm
        /// as local time with no zone offset.
        /// </summary>
        public virtual DateTime GetCreationTime()
        {
            return DateTime.Now;
        }
    }

    /// <summary>
    /// Writes a pain.001.001.03.ch.02 credit transfer message: one PmtInf per execution date,
    /// debtor account and payment type, in line order, and one CdtTrfTxInf per payment. Empty
    /// fields leave their element out.
    /// </summary>
    public class PaymentGenerator : IPaymentGenerator
    {
        /// <summary>
        /// Every element name is built as ns + name, so the whole message sits in this one
        /// namespace; the Ccy attribute stays unqualified.
        /// </summary>
        private static readonly XNamespace ns = "http://www.six-interbank-clearing.com/de/pain.001.001.03.ch.02.xsd";

        private readonly DebitAdviceType m_DebitAdviceType;
        private readonly DefaultPaymentGenerationDataProvider m_DataProvider;
        private readonly PaymentValidator m_Validator;

        /// <summary>
        /// No argument is checked here. A null validator or data provider fails only at the first
        /// GenerateXmlData call.
        /// </summary>
        public PaymentGenerator(DebitAdviceType debitAdviceType, DefaultPaymentGenerationDataProvider dataProvider, PaymentValidator validator)
        {
            m_DebitAdviceType = debitAdviceType;
            m_DataProvider = dataProvider;
            m_Validator = validator;
        }

        public string GenerateXmlData(PaymentInfo paymentInfo)
        {
            // Runs before any XML is built, so an invalid IBAN throws and no partial message is
            // ever returned.
            m_Validator.Validate(paymentInfo);

            // GroupBy keeps groups in order of their first item and keeps items in list order. The
            // date's time of day is ignored. Example: A (1 Jan, account 1), B (2 Jan, account 1)
            // and C (1 Jan, account 1) give MsgId-1 with A and C, then MsgId-2 with B. The Select
            // is lazy and runs when the XDocument constructor enumerates it. An empty item list
            // gives no PmtInf, NbOfTxs "0" and CtrlSum "0.00".
            var groups = paymentInfo.Items
                .GroupBy(i => new { i.ProcessingDate.Date, i.Debtor.BankAccountId, i.Debtor.Iban, i.PaymentType })
                .Select((g, index) => PaymentInformation(paymentInfo.MessageId + "-" + (index + 1), g.Key.PaymentType, g.ToList()));

            var document = new XDocument(new XDeclaration("1.0", "utf-8", null),
                new XElement(ns + "Document",
                    new XElement(ns + "CstmrCdtTrfInitn",
                        new XElement(ns + "GrpHdr",
                            Element("MsgId", paymentInfo.MessageId),
                            Element("CreDtTm", m_DataProvider.GetCreationTime().ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)),
                            Element("NbOfTxs", paymentInfo.Items.Count.ToString(CultureInfo.InvariantCulture)),
                            Element("CtrlSum", Amount(paymentInfo.Items.Sum(i => i.Amount))),
                            Element("InitgPty", Element("Nm", Text(paymentInfo.SenderName, false)))),
                        groups)));

            // XDocument.ToString leaves out the declaration, so it is added in front by hand.
            return document.Declaration + Environment.NewLine + document;
        }

        private XElement PaymentInformation(string id, PaymentType paymentType, List<PaymentItemInfo> items)
        {
            // GroupBy never yields an empty group, so items[0] exists. The debtor name, address
            // and BIC come from this first item only; the other items match it only on the
            // grouping key.
            var first = items[0];
            return Element("PmtInf",
                Element("PmtInfId", id.Truncate(35)),
                Element("PmtMtd", "TRF"),
                Element("BtchBookg", m_DebitAdviceType == DebitAdviceType.Collective ? "true" : "false"),
                paymentType == PaymentType.Sepa ? Element("PmtTpInf", Element("SvcLvl", Element("Cd", "SEPA"))) : null,
                Element("ReqdExctnDt", first.ProcessingDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)),
                Party("Dbtr", first.Debtor, false),
                Account("DbtrAcct", first.Debtor.Iban, first.Debtor.BankAccountNumber),
                Element("DbtrAgt", Element("FinInstnId", Element("BIC", first.Debtor.Bic))),
                items.Select(Transaction));
        }

        private XElement Transaction(PaymentItemInfo item)
        {
            // Foreign and ForeignCurrency payments switch the text conversion to SWIFT and add the
            // creditor bank's name and address.
            var foreign = item.PaymentType == PaymentType.Foreign || item.PaymentType == PaymentType.ForeignCurrency;
            var creditor = item.Creditor;
            return Element("CdtTrfTxInf",
                Element("PmtId", Element("InstrId", item.DocumentId), Element("EndToEndId", item.DocumentId)),
                item.IsSalaryPayment ? Element("PmtTpInf", Element("CtgyPurp", Element("Cd", "SALA"))) : null,
                Element("Amt", new XElement(ns + "InstdAmt", new XAttribute("Ccy", item.CurrencyCode), Amount(item.Amount))),
                Element("ChrgBr", ChargeBearer(item.PaymentChargingRule)),
                Element("CdtrAgt", Element("FinInstnId",
                    Element("BIC", string.IsNullOrEmpty(creditor.Bic) ? creditor.BankIdentifierCode : creditor.Bic),
                    string.IsNullOrEmpty(creditor.ClearingNumber) ? null : Element("ClrSysMmbId", Element("ClrSysId", Element("Cd", "CHBCC")), Element("MmbId", creditor.ClearingNumber)),
                    foreign ? Element("Nm", Text(creditor.BankName, true)) : null,
                    foreign ? Address(creditor.BankStreet, creditor.BankBuildingNumber, creditor.BankPostalCode, creditor.BankCity, creditor.BankCountryCode, true) : null)),
                Party("Cdtr", creditor, foreign),
                Account("CdtrAcct", creditor.Iban, string.IsNullOrEmpty(creditor.BankAccountNumber) ? creditor.PostalAccountNumber : creditor.BankAccountNumber),
                Element("RmtInf", string.IsNullOrEmpty(creditor.ReferenceNumber)
                    ? Element("Ustrd", Text(item.NotificationToCreditor, foreign)?.Truncate(140))
                    : Element("Strd", Element("CdtrRefInf",
                        creditor.IsQR ? Element("Tp", Element("CdOrPrtry", Element("Prtry", "QRR"))) : null,
                        Element("Ref", creditor.ReferenceNumber)))));
        }

        private XElement Party(string name, PartyInfo party, bool foreign)
        {
            // Joins only the non-empty name parts with one space, so a first name alone is written
            // as-is. Two empty parts give "", and Text drops Nm.
            var fullName = string.Join(" ", new[] { party.FirstName, party.LastName }.Where(n => !string.IsNullOrEmpty(n)));
            return Element(name,
                Element("Nm", Text(fullName, foreign)),
                Address(party.Street, party.BuildingNumber, party.PostalCode, party.City, party.Country, foreign));
        }

        private XElement Address(string street, string buildingNumber, string postalCode, string city, string country, bool foreign)
        {
            // Only the country code skips Text. When every part is empty, the whole PstlAdr
            // element vanishes.
            return Element("PstlAdr",
                Element("StrtNm", Text(street, foreign)),
                Element("BldgNb", Text(buildingNumber, foreign)),
                Element("PstCd", Text(postalCode, foreign)),
                Element("TwnNm", Text(city, foreign)),
                Element("Ctry", country));
        }

        private XElement Account(string name, string iban, string accountNumber)
        {
            // The IBAN wins and has its spaces removed. Without it, Othr/Id carries the account
            // number. When both are empty, Id and the whole account element are left out.
            return Element(name, Element("Id",
                string.IsNullOrEmpty(iban) ? Element("Othr", Element("Id", accountNumber)) : Element("IBAN", iban.Replace(" ", ""))));
        }

        private static string ChargeBearer(PaymentChargingRule rule)
        {
            // None, and any value outside the cases, gives null, which leaves ChrgBr out.
            switch (rule)
            {
                case PaymentChargingRule.PaidByCreditor:
                    return "CRED";
                case PaymentChargingRule.PaidByDebtor:
                    return "DEBT";
                case PaymentChargingRule.BreakDownOfCosts:
                    return "SHAR";
                default:
                    return null;
            }
        }

        private static string Amount(decimal amount)
        {
            // Fixed two decimals, no group separators, and a point as separator; for example
            // 1234.5 becomes "1234.50".
            return amount.ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reduces the text to the Swiss or SWIFT character set. The Swiss conversion escapes '&amp;'
        /// and '&lt;' for hand-written XML; XElement escapes them itself, so they are turned back.
        /// </summary>
        private static string Text(string value, bool foreign)
        {
            // Returns null rather than "", so callers can apply ?. and Element drops the value.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return foreign
                ? PaymentIso20022Utils.CharacterConversionSwift(value)
                : PaymentIso20022Utils.CharacterConversionSwitzerland(value).Replace("&lt;", "<").Replace("&amp;", "&");
        }

        /// <summary>
        /// An element with the given content, or null (left out) when all of its content is empty.
        /// </summary>
        private static XElement Element(string name, params object[] content)
        {
            // Drops null and "" but keeps whitespace-only strings. An empty IEnumerable such as
            // items.Select is not null and counts as content.
            var parts = content.Where(c => c != null && !(c is string s && s.Length == 0)).ToArray();
            // Returning null lets the parent drop this element in turn, so empty subtrees vanish
            // level by level.
            return parts.Length == 0 ? null : new XElement(ns + name, parts);
        }
    }
}
