/*
 * Builds a two-line payment order, renders it with the ISO 20022 generator, and prints the XML
 * with its total. It then reads a status report file, lets the factory choose a parser for it, and
 * prints the overall status plus each row's status and reason. AddLine only fills lines obtained
 * from CreateLine, so every line must be added before GenerateXml runs.
 */
using System;
using System.IO;
using Nortavex.Business.Finance.Messages;
using Nortavex.Business.Finance.Messages.Iso20022;

// Builds a payment order of two lines, prints its pain.001 message and total, then reads the
// pain.002 status report named on the command line.
public static class Program
{
    public static void Main(string[] args)
    {
        var document = new PaymentInstructionDocument { MessageUniqueId = "MSG-1", SenderName = "Muster AG" };
        AddLine(document, 1001, "Lieferant AG", "CH5604835012345678009", 120.50m, "Rechnung 4711");
        AddLine(document, 1002, "Handwerk GmbH", "CH9300762011623852957", 80m, "Rechnung 815");

        var result = new PaymentIso20022Generator().GenerateXml(document);
        Console.WriteLine(result.Xml);
        Console.WriteLine("Total: {0} in {1} payments", result.TotalAmount, result.NumberOfPayments);

        // args[0] must name a readable file. With no argument this line throws
        // IndexOutOfRangeException, but only after the payment XML has already been printed.
        var xml = File.ReadAllText(args[0]);
        // The same XML text is passed twice: once so the factory can pick a parser from it, once
        // to be parsed.
        var report = new PaymentStatusReportParserFactory().GetPaymentStatusReportParser(xml).ParsePaymentStatusReport(xml);
        Console.WriteLine("Status of {0}: {1}", report.OriginalMessageId, report.Status);
        foreach (var row in report.Rows)
        {
            Console.WriteLine("  {0}: {1} {2}", row.Id, row.Status, row.StatusReason);
        }
    }

    private static void AddLine(PaymentInstructionDocument document, long id, string creditor, string iban, decimal amount, string notification)
    {
        // CreateLine also attaches the line to the document, so the fields set below reach the
        // generated message without further registration.
        var line = document.CreateLine();
        line.DocumentId = id;
        // The document number is derived from the id, e.g. 1001 gives "D1001"; the tests show the
        // generator names this number in its validation errors.
        line.DocumentNumber = "D" + id;
        line.ProcessingDate = new DateTime(2026, 12, 28);
        line.PaymentMethod = PaymentMethodType.Iban;
        line.DebtorLastName = "Muster AG";
        line.DebtorIban = "CH4431999123000889012";
        line.DebtorBic = "UBSWCHZH80A";
        line.CreditorLastName = creditor;
        line.CreditorCity = "Zürich";
        line.CreditorCountry = "CH";
        line.CreditorIban = iban;
        line.PaymentAmount = amount;
        line.CurrencyCode = "CHF";
        line.NotificationToCreditor = notification;
        line.PaymentChargingRule = PaymentChargingRuleType.PaidByDebtor;
    }
}
