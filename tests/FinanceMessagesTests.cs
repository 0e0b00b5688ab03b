/*
 * Checks the payment message code with worked values. Orders built from lines are rendered by
 * PaymentIso20022Generator and inspected as pain.001 XML. Status report XML is parsed into
 * PaymentStatusReportData through the parser factory or the older Pain002 entry point. Helpers for
 * reference numbers, IBANs, character sets, truncation and ISO date wrappers are also checked.
 * Status reports are assembled by string concatenation, so each fact varies only the group status,
 * the batch status and the transaction elements.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using Nortavex;
using Nortavex.Business.Finance.Messages;
using Nortavex.Business.Finance.Messages.Iso20022;
using Nortavex.Business.Finance.Messages.Utils;
using Xunit;

public class PaymentOrderTests
{
    /// <summary>
    /// Every pain.001 element is looked up in this namespace; in any other namespace Descendants
    /// would find nothing.
    /// </summary>
    static readonly XNamespace Ns = "http://www.six-interbank-clearing.com/de/pain.001.001.03.ch.02.xsd";

    /// <summary>
    /// Fills the fields most facts share and returns the line, so a caller can set one extra
    /// property inline. CreateLine has already attached the line to doc.
    /// </summary>
    static PaymentInstructionLine AddLine(PaymentInstructionDocument doc, long id, string currency, string creditorIban, decimal amount)
    {
        var line = doc.CreateLine();
        line.DocumentId = id;
        line.DocumentNumber = "D" + id;
        line.ProcessingDate = new DateTime(2026, 12, 28);
        line.DebtorLastName = "Muster AG";
        line.DebtorIban = "CH4431999123000889012";
        line.DebtorBic = "UBSWCHZH80A";
        line.CreditorLastName = "Lieferant & Co";
        line.CreditorIban = creditorIban;
        line.CurrencyCode = currency;
        line.PaymentAmount = amount;
        return line;
    }

    [Fact]
    public void ChfOrderGivesPain001WithTotals()
    {
        var doc = new PaymentInstructionDocument { MessageUniqueId = "MSG-1" };
        AddLine(doc, 1001, "CHF", "CH4431999123000889012", 100.25m).CreditorEsrReferenceNumber = "210000000003139471430009017";
        // Marking the first line as Qr puts its reference under Ref with proprietary type QRR.
        // Only that line has a structured reference; the other carries its note as unstructured
        // remittance text.
        doc.Lines.First().PaymentMethod = PaymentMethodType.Qr;
        AddLine(doc, -5, "CHF", "CH9300762011623852957", 50m).NotificationToCreditor = "Invoice 4711";

        var result = new PaymentIso20022Generator().GenerateXml(doc);
        var xml = XDocument.Parse(result.Xml);

        Assert.Equal(Ns, xml.Root.Name.Namespace);
        Assert.Equal("2", xml.Descendants(Ns + "NbOfTxs").Single().Value);
        // 100.25 + 50 = 150.25, written with a dot and two decimals in CtrlSum and also returned
        // as TotalAmount.
        Assert.Equal("150.25", xml.Descendants(Ns + "CtrlSum").Single().Value);
        // EndToEndId comes from DocumentId: 1001 is expected as "00000010011" and the negative id
        // -5 as "00000000050".
        Assert.Equal(new[] { "00000010011", "00000000050" }, xml.Descendants(Ns + "EndToEndId").Select(e => e.Value));
        Assert.Equal("210000000003139471430009017", xml.Descendants(Ns + "Ref").Single().Value);
        Assert.Equal("QRR", xml.Descendants(Ns + "Prtry").Single().Value);
        Assert.Equal("Invoice 4711", xml.Descendants(Ns + "Ustrd").Single().Value);
        // For this CHF order the ampersand in the creditor name is kept. The USD order below
        // expects it replaced by "+", as CharacterConversionSwift does.
        Assert.Equal("Lieferant & Co", xml.Descendants(Ns + "Cdtr").First().Element(Ns + "Nm").Value);
        // Batch booking is written as true unless SetBatchBooking(false) is called, as the foreign
        // case does.
        Assert.Equal("true", xml.Descendants(Ns + "BtchBookg").Single().Value);
        Assert.Equal(150.25m, result.TotalAmount);
        Assert.Equal(2, result.NumberOfPayments);
    }

    [Fact]
    public void SepaAndForeignLinesGetServiceLevelAndForeignBank()
    {
        var sepa = new PaymentInstructionDocument { MessageUniqueId = "MSG-2" };
        // The Sepa method adds a SvcLvl with code SEPA. The USD line below sets no method and is
        // expected to have no SvcLvl at all.
        AddLine(sepa, 1, "EUR", "DE89370400440532013000", 10m).PaymentMethod = PaymentMethodType.Sepa;
        var sepaXml = XDocument.Parse(new PaymentIso20022Generator().GenerateXml(sepa).Xml);
        Assert.Equal("SEPA", sepaXml.Descendants(Ns + "SvcLvl").Single().Element(Ns + "Cd").Value);

        var foreign = new PaymentInstructionDocument { MessageUniqueId = "MSG-3" };
        // Without a creditor IBAN, the account number goes into CdtrAcct, and the BIC and bank
        // name go into CdtrAgt. BreakDownOfCosts is written as SHAR.
        var line = AddLine(foreign, 2, "USD", null, 20m);
        line.CreditorBankAccountNumber = "123456789";
        line.CreditorBic = "CHASUS33";
        line.CreditorBankName = "Chase";
        line.PaymentChargingRule = PaymentChargingRuleType.BreakDownOfCosts;
        var generator = new PaymentIso20022Generator();
        generator.SetBatchBooking(false);
        var foreignXml = XDocument.Parse(generator.GenerateXml(foreign).Xml);
        var agent = foreignXml.Descendants(Ns + "CdtrAgt").Single();
        Assert.Equal("CHASUS33", agent.Descendants(Ns + "BIC").Single().Value);
        Assert.Equal("Chase", agent.Descendants(Ns + "Nm").Single().Value);
        Assert.Equal("123456789", foreignXml.Descendants(Ns + "CdtrAcct").Single().Descendants(Ns + "Id").Last().Value);
        Assert.Equal("SHAR", foreignXml.Descendants(Ns + "ChrgBr").Single().Value);
        Assert.Equal("Lieferant + Co", foreignXml.Descendants(Ns + "Cdtr").Single().Element(Ns + "Nm").Value);
        Assert.Equal("false", foreignXml.Descendants(Ns + "BtchBookg").Single().Value);
        Assert.Empty(foreignXml.Descendants(Ns + "SvcLvl"));
    }

    [Fact]
    public void LinesOfOneDateAndAccountShareOnePaymentGroup()
    {
        var doc = new PaymentInstructionDocument { MessageUniqueId = "MSG-4" };
        AddLine(doc, 1, "CHF", "CH9300762011623852957", 1m).PaymentChargingRule = PaymentChargingRuleType.None;
        AddLine(doc, 2, "CHF", "CH9300762011623852957", 1m).ProcessingDate = new DateTime(2026, 12, 29);
        AddLine(doc, 3, "CHF", "CH9300762011623852957", 1m);
        var xml = XDocument.Parse(new PaymentIso20022Generator().GenerateXml(doc).Xml);
        Assert.Equal(new[] { 2, 1 }, xml.Descendants(Ns + "PmtInf").Select(p => p.Elements(Ns + "CdtTrfTxInf").Count()));
        Assert.Equal(new[] { "CRED", "CRED" }, xml.Descendants(Ns + "ChrgBr").Select(e => e.Value));
    }

    [Fact]
    public void InvalidIbanOrMixedCurrenciesAreRefused()
    {
        var doc = new PaymentInstructionDocument { MessageUniqueId = "MSG-5" };
        // This IBAN differs from the valid one only in its last digit, so the check digits fail.
        // The error is expected to name the line's document number "D1".
        AddLine(doc, 1, "CHF", "CH9300762011623852958", 1m);
        var ex = Assert.Throws<LocalizableException>(() => new PaymentIso20022Generator().GenerateXml(doc));
        Assert.Contains("D1", ex.Message);

        var mixed = new PaymentInstructionDocument { MessageUniqueId = "MSG-6" };
        AddLine(mixed, 1, "CHF", "CH9300762011623852957", 1m);
        AddLine(mixed, 2, "EUR", "CH9300762011623852957", 1m);
        // A CHF and an EUR line in one document stop GenerateXml with InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => new PaymentIso20022Generator().GenerateXml(mixed));
        Assert.Throws<NotImplementedException>(() => PaymentGeneratorUtils.AssertOneCurrency(mixed));
    }

    [Fact]
    public void ComClientBuildsTheSameMessage()
    {
        // The same order is built through the interface methods, SetDocumentId and
        // SetPaymentAmount taking a double. The amount 12.5 is then written as "12.50" in
        // InstdAmt.
        IPaymentInstructionDocument doc = new PaymentInstructionDocument { MessageUniqueId = "MSG-1" };
        var line = doc.CreateLine();
        line.SetDocumentId(7);
        line.ProcessingDate = new DateTime(2026, 12, 28);
        line.DebtorIban = "CH4431999123000889012";
        line.CreditorLastName = "Lieferant";
        line.CreditorIban = "CH9300762011623852957";
        line.CurrencyCode = "CHF";
        line.SetPaymentAmount(12.5);
        IPaymentGenerator generator = new PaymentIso20022Generator();
        IPaymentGeneratorResult result = generator.GenerateXml((PaymentInstructionDocument)doc);
        Assert.Equal(12.5m, result.GetTotalAmount());
        Assert.Equal(12.5m, doc.GetTotalSum());
        Assert.Equal("12.50", XDocument.Parse(result.Xml).Descendants(Ns + "InstdAmt").Single().Value);
    }
}

public class StatusReportTests
{
    /// <summary>
    /// Namespace of the pain.002 ch.02 reports used by most facts below.
    /// </summary>
    const string Ch02 = "urn:iso:std:iso:20022:tech:xsd:pain.002.001.03.ch.02";

    /// <summary>
    /// Wraps the fragments in a Document/CstmrPmtStsRpt skeleton with original message id MSG-1 and
    /// one payment information block MSG-1-1. An empty argument leaves that status or those
    /// transactions out.
    /// </summary>
    static string Report(string ns, string groupStatus, string batchStatus, string transactions)
    {
        return "<Document xmlns=\"" + ns + "\"><CstmrPmtStsRpt><OrgnlGrpInfAndSts><OrgnlMsgId>MSG-1</OrgnlMsgId>" + groupStatus
            + "</OrgnlGrpInfAndSts><OrgnlPmtInfAndSts><OrgnlPmtInfId>MSG-1-1</OrgnlPmtInfId>" + batchStatus + transactions
            + "</OrgnlPmtInfAndSts></CstmrPmtStsRpt></Document>";
    }

    /// <summary>
    /// Two transactions keyed by the strings PrimeIdToSwiftString gives for 1001 and 1002. The
    /// first is rejected with one coded and one proprietary reason, and the second has status ACWC.
    /// </summary>
    static readonly string Transactions = "<TxInfAndSts><OrgnlEndToEndId>" + IdConversionUtils.PrimeIdToSwiftString(1001)
        + "</OrgnlEndToEndId><TxSts>RJCT</TxSts><StsRsnInf><Rsn><Cd>AC01</Cd></Rsn></StsRsnInf><StsRsnInf><Rsn><Prtry>AM04</Prtry></Rsn></StsRsnInf></TxInfAndSts>"
        + "<TxInfAndSts><OrgnlEndToEndId>" + IdConversionUtils.PrimeIdToSwiftString(1002) + "</OrgnlEndToEndId><TxSts>ACWC</TxSts></TxInfAndSts>";

    static PaymentStatusReportData Parse(string xml)
    {
        return new PaymentStatusReportParserFactory().GetPaymentStatusReportParser(xml).ParsePaymentStatusReport(xml);
    }

    [Fact]
    public void SwissReportGivesStatusAndRows()
    {
        var data = Parse(Report(Ch02, "<GrpSts>PART</GrpSts>", "<PmtInfSts>PART</PmtInfSts>", Transactions));
        Assert.Equal(PaymentStatusReportType.Partial, data.Status);
        Assert.Equal("MSG-1", data.OriginalMessageId);
        // Coded and proprietary reasons are joined with ", ". ACWC maps to Warning with an empty
        // reason.
        Assert.Equal(new[] { "00000010011:Rejected:AC01, AM04", "00000010021:Warning:" },
            data.Rows.Select(r => r.Id + ":" + r.Status + ":" + r.StatusReason));
        // A group reason given only as AddtlInf yields an empty StatusReason; only Rsn codes are
        // reported.
        Assert.Equal("", Parse(Report(Ch02, "<GrpSts>RJCT</GrpSts><StsRsnInf><AddtlInf>see letter</AddtlInf></StsRsnInf>", "", "")).StatusReason);
    }

    [Fact]
    public void V10ReportWithoutGroupStatusIsDerivedFromRows()
    {
        // Without GrpSts, the report status is derived from the rows. A lone rejected batch row is
        // expected to give Partial rather than Rejected.
        var batch = "<PmtInfSts>RJCT</PmtInfSts><StsRsnInf><Rsn><Cd>AM04</Cd></Rsn></StsRsnInf>";
        var data = Parse(Report("urn:iso:std:iso:20022:tech:xsd:pain.002.001.10", "", batch, ""));
        Assert.Equal(PaymentStatusReportType.Partial, data.Status);
        // With no transactions, the batch itself becomes the single row, keyed by its
        // OrgnlPmtInfId.
        var row = data.Rows.Single();
        Assert.Equal("MSG-1-1", row.Id);
        Assert.Equal(PaymentStatusReportType.Rejected, row.Status);
        batch = "<PmtInfSts>RJCT</PmtInfSts><StsRsnInf><AddtlInf>see letter</AddtlInf></StsRsnInf>";
        // A rejection whose only reason is AddtlInf still marks the row as Rejected.
        Assert.Equal(PaymentStatusReportType.Rejected, Parse(Report("urn:iso:std:iso:20022:tech:xsd:pain.002.001.10", "", batch, "")).Rows.Single().Status);
    }

    [Fact]
    public void TransactionWithoutUsableIdFallsBackToInstructionIdOrPlaceholder()
    {
        // The batch without a status comes first, as Accepted under MSG-1-1. The transaction with
        // unusable id "X" gets "NOTPROVIDED", and the one whose instruction id has the
        // eleven-digit form keeps it. A transaction without TxSts counts as Accepted, and the
        // overall status is Partial because one row was rejected.
        var tx = "<TxInfAndSts><OrgnlInstrId>X</OrgnlInstrId><TxSts>RJCT</TxSts></TxInfAndSts>";
        var data = Parse(Report(Ch02, "", "", tx + "<TxInfAndSts><OrgnlInstrId>00000000071</OrgnlInstrId></TxInfAndSts>"));
        Assert.Equal(new[] { "MSG-1-1:Accepted", "NOTPROVIDED:Rejected", "00000000071:Accepted" }, data.Rows.Select(r => r.Id + ":" + r.Status));
        Assert.Equal(PaymentStatusReportType.Partial, data.Status);

        // With ACCP and no transactions, both the report and its single batch row are Accepted.
        var accepted = Parse(Report(Ch02, "<GrpSts>ACCP</GrpSts>", "", ""));
        Assert.Equal(PaymentStatusReportType.Accepted, accepted.Status);
        Assert.Equal(PaymentStatusReportType.Accepted, accepted.Rows.Single().Status);
    }

    [Fact]
    public void LongReasonsAreCut()
    {
        // A 300-character reason is cut to exactly 250 characters, the last three being "...".
        var reason = "<StsRsnInf><Rsn><Prtry>" + new string('R', 300) + "</Prtry></Rsn></StsRsnInf>";
        var data = Parse(Report(Ch02, "<GrpSts>RJCT</GrpSts>" + reason, "", ""));
        Assert.Equal(250, data.StatusReason.Length);
        Assert.EndsWith("...", data.StatusReason);
    }

    [Fact]
    public void UnreadableReportsThrow()
    {
        // Empty input, an unknown namespace and an unknown group status code all fail with the
        // same translation key, Iso20022ParseFail.
        Assert.Equal("Iso20022ParseFail", Assert.Throws<LocalizableException>(() => Parse("")).LocalizableMessage.TranslationKey);
        Assert.Equal("Iso20022ParseFail", Assert.Throws<LocalizableException>(() => Parse(Report("urn:other", "", "", ""))).LocalizableMessage.TranslationKey);
        Assert.Equal("Iso20022ParseFail", Assert.Throws<LocalizableException>(() => Parse(Report(Ch02, "<GrpSts>XXXX</GrpSts>", "", ""))).LocalizableMessage.TranslationKey);
        Assert.Throws<NotImplementedException>(() => Parse(Report(Ch02, "", "", "<TxInfAndSts><TxSts>PDNG</TxSts></TxInfAndSts>")));
    }

    [Fact]
    public void DeserializedDocumentIsReadByTheOlderEntryPoint()
    {
        // The report is moved to the plain pain.002.001.03 namespace so XmlSerializer can read it
        // as a Pain002 Document. From that object the older entry point yields Partial and only
        // the rejected row with its first reason; the ACWC row is not reported.
        var xml = Nortavex.Business.FinancialMessages.XmlUtils.PatchNamespace(
            Report(Ch02, "<GrpSts>PART</GrpSts><StsRsnInf><AddtlInf>see letter</AddtlInf></StsRsnInf>", "<PmtInfSts>PART</PmtInfSts>", Transactions), "urn:iso:std:iso:20022:tech:xsd:pain.002.001.03");
        var doc = (Nortavex.Business.Finance.Messages.Iso20022.Pain002.Document)new XmlSerializer(typeof(Nortavex.Business.Finance.Messages.Iso20022.Pain002.Document)).Deserialize(new StringReader(xml));
        var data = Pain002PaymentStatusReport.ParsePaymentStatusReport(doc);
        Assert.Equal(PaymentStatusReportType.Partial, data.Status);
        Assert.Equal("", data.StatusReason);
        Assert.Equal(new[] { "00000010011:Rejected:AC01" }, data.Rows.Select(r => r.Id + ":" + r.Status + ":" + r.StatusReason));
    }
}

public class PaymentUtilityTests
{
    [Fact]
    public void IsrReferenceRoundTripsAndCodeLineIsChecked()
    {
        // A 27-character reference carrying id 4711 is built, validated and decoded back. The
        // ten-digit id 1234567890 round-trips as well.
        var reference = IsrUtils.GetIsrCode("123456", "", 4711);
        Assert.Equal(27, reference.Length);
        Assert.True(IsrUtils.IsCorrectESRReferenceNumber(reference));
        Assert.True(IsrUtils.GetPrimeIdFromIsrReferenceNumber(reference, out var id));
        Assert.Equal(4711, id);
        Assert.True(IsrUtils.GetPrimeIdFromIsrReferenceNumber(IsrUtils.GetIsrCode("123456", "", 1234567890), out var longId) && longId == 1234567890);
        // A negative id survives conversion to the string form and back.
        Assert.Equal(-42, IdConversionUtils.SwiftStringToPrimeId(IdConversionUtils.PrimeIdToSwiftString(-42), out var neg) ? neg : 0);

        var codeLine = IsrUtils.GetESRCodeLine("01-162-8", 3949.75m, reference, "CHF");
        Assert.Equal("", IsrUtils.CheckESRCodeLine(codeLine));
        // Swapping the character at index 12 between 0 and 1 must make the code line check return
        // an error. Swapping the reference's last character the same way must fail validation.
        var wrong = codeLine.Substring(0, 12) + (codeLine[12] == '0' ? '1' : '0') + codeLine.Substring(13);
        Assert.NotEqual("", IsrUtils.CheckESRCodeLine(wrong));
        Assert.False(IsrUtils.IsCorrectESRReferenceNumber(reference.Substring(0, 26) + (reference[26] == '0' ? '1' : '0')));
    }

    [Fact]
    public void IbanAndAccountNumbersAreChecked()
    {
        // Spaces are accepted in an IBAN. A changed last digit gives ErrorCheckDigitIBAN, while a
        // hyphen gives ErrorFormat.
        Assert.Equal("", CheckDigitFunctions.ValidateIBAN("CH93 0076 2011 6238 5295 7"));
        Assert.Equal("ErrorCheckDigitIBAN", CheckDigitFunctions.ValidateIBAN("CH9300762011623852958"));
        Assert.Equal("ErrorFormat", CheckDigitFunctions.ValidateIBAN("CH93-0076"));
        Assert.True(CheckDigitFunctions.IsCorrectAccountNumber("01-162-8"));
        Assert.False(CheckDigitFunctions.IsCorrectAccountNumber("01-162-9"));
        Assert.Contains("CH", IbanUtils.GetIbanCountryCodes("CH9300762011623852957"));
    }

    [Fact]
    public void TextIsReducedToTheMessageCharacterSets()
    {
        // The Swift conversion spells ü as ue, turns & into +, ! into . and angle brackets into
        // dots, and strips the accent from ý.
        Assert.Equal("Zuerich + Co.", PaymentIso20022Utils.CharacterConversionSwift("Zürich & Co!"));
        Assert.Equal("Muehle .Nord. Gyula", PaymentIso20022Utils.CharacterConversionSwift("Mühle <Nord> Gýula"));
        // The Switzerland conversion keeps ü, escapes < and & as XML entities and drops the euro
        // sign.
        Assert.Equal("a&lt;b &amp; ü", PaymentIso20022Utils.CharacterConversionSwitzerland("a<b & ü\u20ac"));
    }

    [Fact]
    public void TextIsShortenedAndPostalAccountFormatted()
    {
        // When text is cut, the "..." suffix stays within the limit of 6; text already short
        // enough is returned unchanged.
        Assert.Equal("abc...", "abcdefgh".Truncate(6));
        Assert.Equal("abc", "abc".Truncate(6));
        // "1-162-8" is widened to nine digits: the first part is padded to two digits and the
        // middle part to six, giving 01, 000162 and 8.
        Assert.Equal("010001628", Nortavex.Business.Finance.Messages.Ezag.PaymentEzagUtils.FormatPostalAccountNumber("1-162-8"));
    }

    /// <summary>
    /// Used only as a serialization target for the two date wrapper types.
    /// </summary>
    public class Dated
    {
        public Iso8601DateTime Created;
        public IsoDate Day;
    }

    [Fact]
    public void IsoDatesRoundTripThroughXml()
    {
        var value = new Dated { Created = (Iso8601DateTime)new DateTime(2026, 12, 24, 8, 30, 0, DateTimeKind.Utc), Day = (IsoDate)new DateTime(2026, 12, 24) };
        var serializer = new XmlSerializer(typeof(Dated));
        var writer = new StringWriter();
        serializer.Serialize(writer, value);
        Assert.Contains("2026-12-24", writer.ToString());
        var back = (Dated)serializer.Deserialize(new StringReader(writer.ToString()));
        // The read value is normalized with ToUniversalTime before comparing, so the check holds
        // whatever kind it comes back with.
        Assert.Equal(new DateTime(2026, 12, 24, 8, 30, 0, DateTimeKind.Utc), ((DateTime)back.Created).ToUniversalTime());
        Assert.Equal(new DateTime(2026, 12, 24), ((DateTime)back.Day).Date);
        // Empty elements deserialize to default(DateTime) instead of throwing.
        var empty = (Dated)serializer.Deserialize(new StringReader("<Dated><Day /><Created /></Dated>"));
        Assert.Equal(default(DateTime), (DateTime)empty.Created);
    }
}
