/*
 * Converts a PaymentInstructionDocument into fixed-width EZAG text with three kinds of record: an
 * opening record of type 00, one record per payment line, and a closing total record of type 97.
 * GenerateXml returns that text together with the document's debtor identification, total and
 * payment count. GenerateEzagContent takes the debtor postal account, processing date and currency
 * from the first line and uses them for the whole file. It shares these values, with an order
 * number and a running sequence number, across every GetEZAGHeader call. Each record is that
 * header followed by a body that a GetEZAGBody method builds from fields cut and padded with Left
 * and PadRight; every body except type 97 passes through PaymentDtaUtils.RecordVerification.
 */
using Nortavex.Business.Finance.Messages.Utils;
using System;
using System.Text;
using System.Linq;
namespace Nortavex.Business.Finance.Messages.Ezag
{
    /**
     * Repräsentiert einen Zahlungsgenerator für EZAGs der Qualifikationsstufe SSV 2003 obligatorisch,
     * welcher Ausgangsdaten in Format PaymentData in EZAG-Daten umwandelt.
     */
    public class PaymentEzagGenerator : Nortavex.Business.Finance.Messages.IPaymentGenerator
    {
          /// <summary>
          /// Returns fixed-width EZAG text, not XML. When there are zero payments, the content
          /// handed to PaymentGeneratorResult is null, but the identification, total and count
          /// still come from the document.
          /// </summary>
          public PaymentGeneratorResult GenerateXml(PaymentInstructionDocument data)
          {
            return new PaymentGeneratorResult(GenerateEzagContent(data),
                                              data.DebtorEdiIdentification,
                                              data.TotalSum,
                                              data.NumberOfPayments);
          }
        
        private string GenerateEzagContent(PaymentInstructionDocument data)
        {
            var sb = new StringBuilder();
            // An empty order produces no file: null is returned before the consistency checks or
            // the first-line lookup run, so neither the opening record nor the total record is
            // written.
            if (data.NumberOfPayments == 0)
                return null;
            
            // These three checks run before anything is appended, because the first payment line
            // alone later supplies the currency, processing date and debtor account for every
            // record in the file.
            PaymentGeneratorUtils.AssertOneCurrency(data);
            PaymentGeneratorUtils.AssertOneProcessingDate(data);
            PaymentGeneratorUtils.AssertOneDebtorBankAccount(data);

            // Lines must hold at least one entry here, because First throws
            // InvalidOperationException on an empty sequence.
            PaymentInstructionLine DebitorBankData = data.Lines.First();
            // Formats the debtor postal account, for example "1-2345-6" becomes "010023456". This
            // value goes into every header, twice.
            string DebitorBankAccount = PaymentEzagUtils.FormatPostalAccountNumber(DebitorBankData.DebtorBankAccountNumber);
            // Processing date as six digits (two-digit year, month, day), shared by all headers.
            string tsProcessingDate = DebitorBankData.ProcessingDate.ToString("yyMMdd");
            // Order number for the header: EzagOrderCount plus one, left-padded to two digits, so
            // 0 gives "01" and 9 gives "10". PadLeft never truncates, so 99 gives the three
            // characters "100" and every header grows by one character.
            string BankFileDate = System.Convert.ToString(data.EzagOrderCount + 1).PadLeft(2, '0');

            //Erste Zeile der EZAG-Datei
            sb.Append(GetEZAGHeader(tsProcessingDate, DebitorBankAccount, BankFileDate, "00", 0)).Append("".PadRight(650, ' ')).Append(Environment.NewLine);

            // Sequence number: the opening record above uses 0, detail records are numbered from 1
            // in Lines order, and the total record uses NumberOfPayments + 1. With a
            // nine-character debtor account the header is 50 characters, and the 650 spaces
            // appended to the opening record make it as long as a header plus a 650-character
            // body.
            int counter = 1;

            //ZW-Sätze (Einzelzahlung)
            //TA 22
            //SG 1019
            foreach (var paymentData in data.Lines)
            {
                // The record type follows the payment method: ESR gives 28, Post gives 22 and
                // OutpaymentOrder gives 24. Bank and IBAN give 27 or 37 depending on the country.
                // A method that matches no case writes nothing, but counter is still advanced
                // below, so the numbering has a gap.
                switch (paymentData.PaymentMethod)
                {
                    case PaymentMethodType.ESR:
                        sb.Append(GetEZAGHeader(tsProcessingDate, DebitorBankAccount, BankFileDate, "28", counter) + GetEZAGBody28(paymentData) + Environment.NewLine);
                        break;
                    case PaymentMethodType.Bank:
                        // A Bank payment takes type 27 with country "CH" when either the creditor
                        // bank country is CH or the currency is CHF. A CHF payment to a bank
                        // outside CH therefore also takes type 27. All other Bank payments take
                        // type 37.
                        if (paymentData.CreditorBankCountryCode == "CH" || paymentData.CurrencyCode == "CHF")
                            sb.Append(GetEZAGHeader(tsProcessingDate, DebitorBankAccount, BankFileDate, "27", counter) + GetEZAGBody27(paymentData, "CH") + Environment.NewLine);
                        else
                            sb.Append(GetEZAGHeader(tsProcessingDate, DebitorBankAccount, BankFileDate, "37", counter) + GetEZAGBody37(paymentData) + Environment.NewLine);
                        break;
                    case PaymentMethodType.Post:
                        sb.Append(GetEZAGHeader(tsProcessingDate, DebitorBankAccount, BankFileDate, "22", counter) + GetEZAGBody22(paymentData) + Environment.NewLine);
                        break;
                    case PaymentMethodType.IBAN:
                        // This variable holds the whole IBAN, and its first two letters decide
                        // between 27 and 37. StartsWith is case-sensitive, so only an IBAN
                        // beginning with upper-case "CH" or "LI" takes type 27 and passes its
                        // two-letter prefix as the country code.
                        string countryIsoCode = paymentData.CreditorIban;
                        if (countryIsoCode.StartsWith("CH") || countryIsoCode.StartsWith("LI"))
                            sb.Append(GetEZAGHeader(tsProcessingDate, DebitorBankAccount, BankFileDate, "27", counter) + GetEZAGBody27(paymentData, countryIsoCode.Substring(0, 2).ToUpper()) + Environment.NewLine);
                        else
                            sb.Append(GetEZAGHeader(tsProcessingDate, DebitorBankAccount, BankFileDate, "37", counter) + GetEZAGBody37(paymentData) + Environment.NewLine);
                        break;
                    case PaymentMethodType.OutpaymentOrder:
                        sb.Append(GetEZAGHeader(tsProcessingDate, DebitorBankAccount, BankFileDate, "24", counter) + GetEZAGBody24(paymentData) + Environment.NewLine);
                        break;
                }
                // Incremented once per line, whichever branch ran.
                counter++;
            }


            //Summensatz
            sb.Append(GetEZAGHeader(tsProcessingDate, DebitorBankAccount, BankFileDate, "97", data.NumberOfPayments + 1) + GetEZAGBody97(DebitorBankData.CurrencyCode, data.NumberOfPayments, data.TotalSum) + Environment.NewLine);
            // The total record just appended takes its count and sum from NumberOfPayments and
            // TotalSum as stored in the document, not from the records written in the loop. It
            // uses the first line's currency.
            return sb.ToString();
        }

        /// <summary>
        /// Builds the common record prefix by plain concatenation, so each field is as wide as its
        /// argument. With a six-digit date, a nine-character account, and a two-character order
        /// number and type, the result is 3+6+5+1+9+9+2+2+6+7 = 50 characters.
        /// </summary>
        protected string GetEZAGHeader(string ProcessingDate, string BAN, string OrderNumber, string TA, int counter)
        {
            //Vorcode  3 3+1 Auftrag
            string output = "036";

            //Datum des Auftrags 
            output += ProcessingDate;

            //Interne Auftragsnummer 
            output += "00000";

            //Informationsart
            output += "1";

            // The debtor account fills two consecutive fields, here and again on the next line.
            output += BAN;

            output += BAN;

            // Order number as built by the caller, normally two digits.
            output += OrderNumber;

            output += TA;

            // Sequence number, zero-padded to six digits, so 5 gives "000005". PadLeft does not
            // truncate, so values above 999999 widen the header.
            output += System.Convert.ToString(counter).PadLeft(6, '0');

            output += "0000000";

            return output;
        }
        /// <summary>
	    /// TA 22
	    /// Einzahlung auf Postkonto
	    /// </summary>
	    /// <param name="paymentData"></param>
	    /// <returns></returns>
	    protected string GetEZAGBody22(PaymentInstructionLine paymentData)
        {
            //Währungscode ISO 4217
            string output = paymentData.CurrencyCode;

            //Betrag in Rappen 
            decimal number = Convert.ToDecimal((paymentData.PaymentAmount * 100).ToString("0"));
            // Amount in hundredths: PaymentAmount times 100 is formatted with no decimals, which
            // rounds to a whole number, then left-padded with zeros to 13 digits. For example
            // 12.50 becomes "0000000001250". The 24, 27, 28 and 37 bodies encode the amount the
            // same way, and more than 13 digits widen the record.
            output += Convert.ToString(number).PadLeft(13, '0');

            //Leerzeichenbetragseparator 
            output += " ";

            //Einzahlungsscheinwährung 
            output += paymentData.CurrencyCode;

            //LRV
            output += "CH";

            //Postkontonummer (Zahlungsempfänger) 
            output += PaymentEzagUtils.FormatPostalAccountNumber(paymentData.CreditorPostalAccountNumber);

            //LRV
            output += "".PadRight(6, ' ');

            //LRV
            output += "".PadRight(35, ' ');

            //Namenszusatz 1 (Zahlungsempfänger) 
            string name = Left(paymentData.CreditorLastName + " " + paymentData.CreditorFirstName, 35);
            // The creditor name is last name, a space, then first name, cut to 35 characters and
            // padded back to 35. With both names null it is one space padded to 35. With a
            // three-letter currency and a nine-character postal account, the fields of this body
            // add up to 650 characters.
            output += name.PadRight(35);

            //Namenszusatz 2 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Strasse und Hausnummer (Zahlungsempfänger) 
            output += Left(paymentData.CreditorStreet, 35).PadRight(35);

            //Postleitzahl (Zahlungsempfänger) 
            output += Left(paymentData.CreditorPostalCode, 10).PadRight(10);

            //Ort (Zahlungsempfänger) 
            output += Left(paymentData.CreditorCity, 25).PadRight(25);

            //Namenszusatz 1 (Zahlungsträger ändern) 
            output += "".PadRight(35, ' ');

            //Namenszusatz 2 (Zahlungsträger ändern) 
            output += "".PadRight(35, ' ');

            //Strasse und Hausnummer (Zahlungsträger ändern) 
            output += "".PadRight(35, ' ');

            //Postleitzahl (Zahlungsträger ändern) 
            output += "".PadRight(10, ' ');

            //Ort (Zahlungsträger ändern) 
            output += "".PadRight(25, ' ');

            //PaymentData 
            string tsRohString = Nortavex.Business.Finance.Messages.Dta.PaymentDtaUtils.FormatFieldReasonForPayment(paymentData.NotificationToCreditor, 35, 4);
            // Reason for payment: the formatted notification is used when it is not null or empty;
            // the arguments 35 and 4 multiply to the 140-character field. Otherwise the document
            // number fills the field. The 24, 27 and 37 bodies use the same fallback.
            if (!string.IsNullOrEmpty(tsRohString))
                output += Left(tsRohString, 140).PadRight(140);
            else
                output += Left(paymentData.DocumentNumber, 140).PadRight(140);

            //Inkassoartcode ISR (Zahlungsempfänger) 
            output += "".PadRight(3, ' ');

            //Inkassoartcode ISR-Korrektur (Zahlungsempfänger) 
            output += "".PadRight(1, ' ');

            //Inkassoartcode ISR-Original-Leer1 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Inkassoartcode ISR-Original-Leer2 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Inkassoartcode ISR-Original-Leer3 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Inkassoartcode ISR-Original-Leer4 (Zahlungsempfänger) 
            output += "".PadRight(10, ' ');

            //Inkassoartcode ISR-Original-Leer5 (Zahlungsempfänger) 
            output += "".PadRight(25, ' ');

            //LRV 
            output += "".PadRight(14, ' ');

            //Satzlängenprüfung 
            return Nortavex.Business.Finance.Messages.Dta.PaymentDtaUtils.RecordVerification(output);
        }
    	
    	/// <summary>
	    /// TA 24
	    /// Postanweisung CH/FL
	    /// </summary>
	    /// <param name="paymentData"></param>
	    /// <returns></returns>
	    protected string GetEZAGBody24(PaymentInstructionLine paymentData)
        {
            //Währungscode ISO 4217
            string output = paymentData.CurrencyCode;

            //Postanweisungsbetrag in Netto-Rappen 
            decimal number = Convert.ToDecimal((paymentData.PaymentAmount * 100).ToString("0"));
            // Uses the same amount encoding as the type 22 body. The currency that follows is
            // always "CHF". The country is "LI" only when CreditorCountry is exactly "FL", and
            // "CH" for anything else, including null.
            output += Convert.ToString(number).PadLeft(13, '0');

            //LRV
            output += "".PadRight(1, ' ');

            //Aufgabewährung
            output += "CHF";

            //Domizilierungscode (Payment Country CH / FL = LI)
            if (paymentData.CreditorCountry == "FL")
                output += "LI";
            else
                output += "CH";

            //Postanweisung 
            output += "".PadRight(15, ' ');

            //LRV
            output += "".PadRight(34, ' ');

            //Postfachversand (überträgt ZD)
            if (paymentData.CreditorPersonalDelivery)
                output += "1";
            else
                output += " ";

            //Namenszusatz 1 (Zahlungsempfänger) 
            string name = Left(paymentData.CreditorLastName + " " + paymentData.CreditorFirstName, 35);
            // The personal-delivery flag above is "1" or a space. With a three-letter currency,
            // this body's fields total 650 characters.
            output += name.PadRight(35);

            //Namenszusatz 2 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Strasse und Hausnummer (Zahlungsempfänger) 
            output += Left(paymentData.CreditorStreet, 35).PadRight(35);

            //Postleitzahl (Zahlungsempfänger) 
            output += Left(paymentData.CreditorPostalCode, 10).PadRight(10);

            //Ort (Zahlungsempfänger) 
            output += Left(paymentData.CreditorCity, 25).PadRight(25);

            //Namenszusatz 1 (Zahlungsträger ändern) 
            output += "".PadRight(35, ' ');

            //Namenszusatz 2 (Zahlungsträger ändern) 
            output += "".PadRight(35, ' ');

            //Strasse und Hausnummer (Zahlungsträger ändern) 
            output += "".PadRight(35, ' ');

            //Postleitzahl (Zahlungsträger ändern) 
            output += "".PadRight(10, ' ');

            //Ort (Zahlungsträger ändern) 
            output += "".PadRight(25, ' ');

            //PaymentData 
            string tsRohString = Nortavex.Business.Finance.Messages.Dta.PaymentDtaUtils.FormatFieldReasonForPayment(paymentData.NotificationToCreditor, 35, 4);
            // Notification first, document number as fallback, as in the type 22 body.
            if (!string.IsNullOrEmpty(tsRohString))
                output += Left(tsRohString, 140).PadRight(140);
            else
                output += Left(paymentData.DocumentNumber, 140).PadRight(140);

            //Inkassoartcode ISR (Zahlungsempfänger) 
            output += "".PadRight(3, ' ');

            //Inkassoartcode ISR-Korrektur (Zahlungsempfänger) 
            output += "".PadRight(1, ' ');

            //Inkassoartcode ISR-Original-Leer1 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Inkassoartcode ISR-Original-Leer2 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Inkassoartcode ISR-Original-Leer3 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Inkassoartcode ISR-Original-Leer4 (Zahlungsempfänger) 
            output += "".PadRight(10, ' ');

            //Inkassoartcode ISR-Original-Leer5 (Zahlungsempfänger) 
            output += "".PadRight(25, ' ');

            //LRV 
            output += "".PadRight(14, ' ');

            //Satzlängenprüfung 
            return Nortavex.Business.Finance.Messages.Dta.PaymentDtaUtils.RecordVerification(output);
        }
    	
    	/// <summary>
	    /// TA 27
	    /// Zahlung im Lastschriftverfahren
	    /// </summary>
	    /// <param name="paymentData"></param>
	    /// <returns></returns>
	    protected string GetEZAGBody27(PaymentInstructionLine paymentData, string countryISOCode)
        {
            //Währungscode ISO 4217 
            string output = paymentData.CurrencyCode;

            //Belastungsbetrag in Rappen 
            decimal number = Convert.ToDecimal((paymentData.PaymentAmount * 100).ToString("0"));
            // Amount in hundredths, padded to 13 digits, as in the other bodies.
            output += Convert.ToString(number).PadLeft(13, '0');

            //Leerzeichenbetragseparator 
            output += " ";

            //Belastungswährung 
            output += paymentData.CurrencyCode;

            //LRV
            if (string.IsNullOrEmpty(countryISOCode))
                countryISOCode = "CH";
            // A null or empty countryISOCode defaults to CH. The caller passes "CH" for Bank lines
            // and the IBAN's first two letters for IBAN lines.
            output += countryISOCode;

            // Both branches write 50 characters (2+6+7+35 for Bank, 15+35 for IBAN), so the fields
            // after them sit at the same offsets either way. GenerateEzagContent calls this body
            // only for Bank and IBAN lines.
            switch (paymentData.PaymentMethod)
            {
                // The clearing number is cut to six characters and padded on the right with '0',
                // so "81" becomes "810000".
                case Nortavex.Business.Finance.Messages.PaymentMethodType.Bank:
                    //Abzugsort code 
                    output += "".PadRight(2, ' ');

                    //Abzugsortsnummer 
                    output += Left(paymentData.CreditorClearingNumber, 6).PadRight(6, '0');

                    //LRV 
                    output += "".PadRight(7, ' ');

                    //Kontonummer (Zahlungsempfänger) 
                    output += Left(paymentData.CreditorBankAccountNumber, 35).PadRight(35);
                    break;
                // The IBAN itself fills the 35-character account field.
                case Nortavex.Business.Finance.Messages.PaymentMethodType.IBAN:
                    //LRV 
                    output += "".PadRight(15, ' ');

                    //Kontonummer (Zahlungsempfänger) 
                    output += Left(paymentData.CreditorIban, 35).PadRight(35);
                    break;
            }

            //LRV 
            output += "".PadRight(35, ' ');

            //LRV 
            output += "".PadRight(35, ' ');

            //LRV 
            output += "".PadRight(35, ' ');

            //LRV 
            output += "".PadRight(10, ' ');

            //LRV 
            output += "".PadRight(25, ' ');

            //Namenszusatz 1 (Zahlungsempfänger) 
            string name = Left(paymentData.CreditorLastName + " " + paymentData.CreditorFirstName, 35);
            // With a three-letter currency and a two-letter country, this body totals 22 + 50 +
            // 140 + 140 + 140 + 158 = 650 characters.
            output += name.PadRight(35);

            //Namenszusatz 2 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Strasse und Hausnummer (Zahlungsempfänger) 
            output += Left(paymentData.CreditorStreet, 35).PadRight(35);

            //Postleitzahl (Zahlungsempfänger) 
            output += Left(paymentData.CreditorPostalCode, 10).PadRight(10);

            //Ort (Zahlungsempfänger) 
            output += Left(paymentData.CreditorCity, 25).PadRight(25);


            //PaymentData 
            string tsRohString = Nortavex.Business.Finance.Messages.Dta.PaymentDtaUtils.FormatFieldReasonForPayment(paymentData.NotificationToCreditor, 35, 4);
            // Notification first, document number as fallback.
            if (!string.IsNullOrEmpty(tsRohString))
                output += Left(tsRohString, 140).PadRight(140);
            else
                output += Left(paymentData.DocumentNumber, 140).PadRight(140);

            //Inkassoartcode ISR (Zahlungsempfänger) 
            output += "".PadRight(3, ' ');

            //Inkassoartcode ISR-Korrektur (Zahlungsempfänger) 
            output += "".PadRight(1, ' ');

            //Inkassoartcode ISR-Original-Leer1 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Inkassoartcode ISR-Original-Leer2 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Inkassoartcode ISR-Original-Leer3 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Inkassoartcode ISR-Original-Leer4 (Zahlungsempfänger) 
            output += "".PadRight(10, ' ');

            //Inkassoartcode ISR-Original-Leer5 (Zahlungsempfänger) 
            output += "".PadRight(25, ' ');

            //LRV 
            output += "".PadRight(14, ' ');

            //Satzlängenprüfung 
            return Nortavex.Business.Finance.Messages.Dta.PaymentDtaUtils.RecordVerification(output);
        }
    	
    	
    	/// <summary>
	    /// TA 28
	    /// Einzahlung auf Konto bei der Bank
	    /// </summary>
	    /// <param name="paymentData"></param>
	    /// <returns></returns>
	    protected string GetEZAGBody28(PaymentInstructionLine paymentData)
        {
            //Währungscode ISO 4217
            string output = paymentData.CurrencyCode;

            //Betrag
            decimal number = Convert.ToDecimal((paymentData.PaymentAmount * 100).ToString("0"));
            // Amount in hundredths, padded to 13 digits. The country after the currency is fixed
            // to "CH" for this type.
            output += Convert.ToString(number).PadLeft(13, '0');

            //Leerzeichenbetragseparator 
            output += " ";

            //Einzahlungsscheinwährung 
            output += paymentData.CurrencyCode;

            //LRV
            output += "CH";

            // CreditorEsrReferenceNumber is used twice: raw here to look for a leading '<', and
            // through IsrUtils to get the account and reference parts.
            string tsTeilnehmernummer = paymentData.CreditorEsrReferenceNumber;
            string tsBankkonto = Nortavex.Business.Finance.Messages.Utils.IsrUtils.GetESRAccountNumberPlain(paymentData.CreditorEsrReferenceNumber);
            // If the value starts with '<' and is longer than two characters, the two characters
            // after the '<' are written, then "0000" and the account. Otherwise two spaces and the
            // account are written. Only that first character decides which form is used.
            if (!string.IsNullOrEmpty(tsTeilnehmernummer) && tsTeilnehmernummer.Length > 2 && tsTeilnehmernummer.StartsWith("<"))
            {
                output += tsTeilnehmernummer.Substring(1, 2);
                //Bankkonto-Nr. 
                output += "0000" + tsBankkonto;
            }
            else
            {
                //Bankkonto-Nr. 
                output += "  ";
                output += tsBankkonto;
            }

            //ISR-Referenz des ZE 
            string tsISrReference = Nortavex.Business.Finance.Messages.Utils.IsrUtils.GetESRReferenceNumber(paymentData.CreditorEsrReferenceNumber);
            // The reference is formatted by IsrUtils and left-padded with zeros to 27 characters;
            // a longer result is not shortened. The 35 + 555 spaces that follow fill the rest of
            // the body.
            output += Nortavex.Business.Finance.Messages.Utils.IsrUtils.FormatESRReferenceNumber(tsISrReference).PadLeft(27, '0');

            //LRV 
            output += "".PadRight(35, ' ');

            //LRV 
            output += "".PadRight(555, ' ');

            //Satzlängenprüfung 
            return Nortavex.Business.Finance.Messages.Dta.PaymentDtaUtils.RecordVerification(output);
        }
    	
    	
    	/// <summary>
	    /// TA 37
	    /// Zahlung mit Zahlungsanweisung
	    /// </summary>
	    /// <param name="paymentData"></param>
	    /// <returns></returns>
	    protected string GetEZAGBody37(PaymentInstructionLine paymentData)
        {
            //Währungscode ISO 4217
            string output = paymentData.CurrencyCode;

            //Belastungsbetrag in Rappen 
            decimal number = Convert.ToDecimal((paymentData.PaymentAmount * 100).ToString("0"));
            // Amount in hundredths, padded to 13 digits. The country comes from
            // CreditorBankCountryCode for Bank lines and from the IBAN's first two characters for
            // IBAN lines. Substring(0, 2) throws ArgumentOutOfRangeException if that value is
            // shorter than two characters.
            output += Convert.ToString(number).PadLeft(13, '0');

            //LRV
            output += " ";

            //Belastungswährung
            output += paymentData.CurrencyCode;

            //Domizilierungscode ISO 3166 (Zahlungsempfänger) 
            if (paymentData.PaymentMethod == Nortavex.Business.Finance.Messages.PaymentMethodType.Bank)
                output += paymentData.CreditorBankCountryCode.Substring(0, 2);
            else
                output += paymentData.CreditorIban.Substring(0, 2);

            //ISO-Bankleitzahl der Empfängerbank 
            output += Left(paymentData.CreditorBic, 15).PadRight(15);

            // Either branch writes one 35-character account field. With a three-letter currency
            // and two-letter country this keeps the body at 650 characters.
            switch (paymentData.PaymentMethod)
            {
                case Nortavex.Business.Finance.Messages.PaymentMethodType.Bank:
                    //Kontonummer (Zahlungsempfänger) 
                    output += Left(paymentData.CreditorBankAccountNumber, 35).PadRight(35);
                    break;
                case Nortavex.Business.Finance.Messages.PaymentMethodType.IBAN:
                    //Kontonummer (Zahlungsempfänger) 
                    output += Left(paymentData.CreditorIban, 35).PadRight(35);
                    break;
            }

            //Name der Empfängerbank 
            output += Left(paymentData.CreditorBankName, 35).PadRight(35);

            //LRV 
            output += "".PadRight(35, ' ');

            //Strasse und Hausnummer der Empfängerbank 
            output += Left(paymentData.CreditorBankStreet, 35).PadRight(35);

            //Postleitzahl der Empfängerbank 
            output += Left(paymentData.CreditorBankPostalCode, 10).PadRight(10);

            //Ort der Empfängerbank 
            output += Left(paymentData.CreditorBankCity, 25).PadRight(25);

            //Namenszusatz 1 (Zahlungsempfänger) 
            string name = Left(paymentData.CreditorLastName + " " + paymentData.CreditorFirstName, 35);
            output += name.PadRight(35);

            //Namenszusatz 2 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Strasse und Hausnummer (Zahlungsempfänger) 
            output += Left(paymentData.CreditorStreet, 35).PadRight(35);

            //Postleitzahl (Zahlungsempfänger) 
            output += Left(paymentData.CreditorPostalCode, 10).PadRight(10);

            //Ort (Zahlungsempfänger) 
            output += Left(paymentData.CreditorCity, 25).PadRight(25);

            //PaymentData 
            string tsRohString = Nortavex.Business.Finance.Messages.Dta.PaymentDtaUtils.FormatFieldReasonForPayment(paymentData.NotificationToCreditor, 35, 4);
            // Notification first, document number as fallback, followed by the same 158 characters
            // of blank fields as in the 22, 24 and 27 bodies.
            if (!string.IsNullOrEmpty(tsRohString))
                output += Left(tsRohString, 140).PadRight(140);
            else
                output += Left(paymentData.DocumentNumber, 140).PadRight(140);

            //Inkassoartcode ISR (Zahlungsempfänger) 
            output += "".PadRight(3, ' ');

            //Inkassoartcode ISR-Korrektur (Zahlungsempfänger) 
            output += "".PadRight(1, ' ');

            //Inkassoartcode ISR-Original-Leer1 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Inkassoartcode ISR-Original-Leer2 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Inkassoartcode ISR-Original-Leer3 (Zahlungsempfänger) 
            output += "".PadRight(35, ' ');

            //Inkassoartcode ISR-Original-Leer4 (Zahlungsempfänger) 
            output += "".PadRight(10, ' ');

            //Inkassoartcode ISR-Original-Leer5 (Zahlungsempfänger) 
            output += "".PadRight(25, ' ');

            //LRV 
            output += "".PadRight(14, ' ');

            //Satzlängenprüfung 
            return Nortavex.Business.Finance.Messages.Dta.PaymentDtaUtils.RecordVerification(output);
        }

    	/// <summary>
	    /// TA 97
	    /// Summensatz mit Prüfsummen
	    /// </summary>
	    /// <returns></returns>
	    protected string GetEZAGBody97(string CurrencyCode, int counter, decimal Summation)
        {
            //Währungscode ISO 4217
            string output = CurrencyCode;

            //Anzahl physische Sätze 
            output += Right((System.Convert.ToString(counter)), 6).PadLeft(6, '0');

			//Summe der Belastungsbeträge
            output += Right((Convert.ToString((Summation * 100).ToString("0"))), 13).PadLeft(13, '0');
            
			//LRV
            output += "".PadRight(308, '0');

            //LRV 
            output += "".PadRight(320, ' ');

            // The total body holds currency, count, sum, 308 zeros and 320 spaces, which is 650
            // characters with a three-letter currency. Right keeps the last digits, so a count of
            // 1234567 becomes "234567", and the sum in hundredths is cut to 13 digits. For
            // example, a sum of 1234.5 gives "0000000123450". This body does not pass through
            // RecordVerification.
            return output;
        }

        /// <summary>
        /// Formats a date as yyMMdd, the same form GenerateEzagContent builds inline for the
        /// headers.
        /// </summary>
        private static string FormatDateTime(DateTime value)
        {
            return value.ToString("yyMMdd");
        }

        /// <summary>
        /// Null or empty input is returned unchanged, as is input that does not split into exactly
        /// three non-empty parts or is nine characters long. Otherwise the dashes are dropped, the
        /// first part is padded to two digits and the second to six, so "1-2345-6" gives
        /// "010023456". Any exception also returns the input unchanged.
        /// </summary>
        private string FormatPostalAccount(string acc)
        {
            try
            {
                if (String.IsNullOrEmpty(acc))
                    return acc;
                string[] split = acc.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                if (split.Length != 3 || acc.Length == 9)
                    return acc;
                // Only a one-character first part is padded; a longer one is kept as it is.
                if (split[0].Length == 1)
                    split[0] = "0" + split[0];
                if (split[1].Length != 6)
                    split[1] = split[1].PadLeft(6, '0');
                return String.Concat(split[0], split[1], split[2]);
            }
            catch (Exception)
            {
                return acc;
            }
        }

        /// <summary>
        /// Left
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string Left(string str, int length)
        {
            // Null counts as empty.
            str = (str ?? string.Empty);
            // Returns the first length characters, or the whole string when it is shorter, so
            // Left("abc", 5) gives "abc". A negative length makes Substring throw.
            return str.Substring(0, Math.Min(length, str.Length));
        }
        
        /// <summary>
        /// Right
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string Right(string str, int length)
        {
            // Null counts as empty.
            str = (str ?? string.Empty);
            // Returns the last length characters, or the whole string when it is shorter, so
            // Right("1234567", 6) gives "234567".
            return (str.Length >= length) ? str.Substring(str.Length - length, length) : str;
        }
    
    }
}
