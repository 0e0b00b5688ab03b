namespace Nortavex.Business.Finance.Messages.Utils {
    using System;
    
    
    /// <summary>
    /// Static helpers for orange payment-slip references and code lines. Most parsers swallow
    /// exceptions and return "", false or a fallback value instead of throwing.
    /// </summary>
    public static class IsrUtils
    {
		/// <summary>
		/// Get ISR ID
		/// </summary>
		/// <param name="isrId">ISR ID</param>
		public static string GetIsrID(string isrId, string additionalReference)
		{
			int p;

			// PadLeft only widens, so an id longer than 6 characters is kept as it is and makes
			// the result longer than 10. A null argument throws here.
			var isrIdPadded = isrId.Trim().PadLeft(6, '0');
			// Anything that does not parse as an int is replaced by zeros rather than rejected, so
			// a bad id silently yields a zero prefix.
			if (int.TryParse(isrIdPadded, out p) == false)
			{
				isrIdPadded = "000000";
			}

			var additionalReferencePadded = additionalReference.Trim().PadLeft(4, '0');
			if (int.TryParse(additionalReferencePadded, out p) == false)
			{
				additionalReferencePadded = "0000";
			}

			// For inputs of up to 6 and 4 digits this is 10 digits, e.g. "123" and "5" give
			// "0001230005".
			return isrIdPadded + additionalReferencePadded;
		}

		/// <summary>
		/// Get ISR code line spaced
		/// </summary>
		/// <param name="isrId">ISR ID</param>
		public static string GetIsrCodeLineShort(string isrId, string additionalReference, long salesDocumentId)
		{
			string isrCode = GetIsrCode(isrId, additionalReference, salesDocumentId);
			// The Substring offsets assume the 27-digit reference from GetIsrCode, grouped
			// 2+5+5+5+5+5. A longer prefix from GetIsrID shifts the digits, and a shorter code
			// throws.
			string isrCodeLine = isrCode.Substring(0, 2) + " " + isrCode.Substring(2, 5) + " " + isrCode.Substring(7, 5) + " " + isrCode.Substring(12, 5) + " " + isrCode.Substring(17, 5) + " " + isrCode.Substring(22, 5);

			return isrCodeLine;
		}

        /// <summary>
        /// Erstelle das ISR Code
        /// </summary>
        public static string GetIsrCode(string isrId, string additionalReference, long salesDocumentId)
        {
            // Maximale Länge für die Referenz sind 27 Stellen
            var isrCode = GetIsrID(isrId, additionalReference);

            // Verkäuferid soll nur 10 Stellen lang sein.
            var swiftSalesDocNumber = IdConversionUtils.PrimeIdToSwiftString(salesDocumentId);

            // wird hier auf 26 Stellen aufgefüllt..
            swiftSalesDocNumber = isrCode + swiftSalesDocNumber.PadLeft(26 - isrCode.Length, '0');

            // The 26 digits here plus this check digit make the 27-digit reference.
            var check = CheckDigitFunctions.GetModulo10( swiftSalesDocNumber );

            return swiftSalesDocNumber + check;
        }

        /// <summary>
        /// SWIFT String to Prime ID
        /// </summary>
        public static Boolean GetPrimeIdFromIsrReferenceNumber(String IsrReferenceNumber, out long id)
        {
            
            Boolean ret = IsCorrectESRReferenceNumber(IsrReferenceNumber);
            if (ret)
            {
                IsrReferenceNumber = FormatESRReferenceNumber(IsrReferenceNumber);
                // The 11 characters just before the trailing check digit are the padded
                // sales-document part written by GetIsrCode.
                string swiftIdString = IsrReferenceNumber.Substring(IsrReferenceNumber.Length - 12, 11);
                return IdConversionUtils.SwiftStringToPrimeId(swiftIdString, out id);
            }
            else
            {
                id = 0;
                return false;
            }
        }

		/// <summary>
		/// Get ISR code line full
		/// </summary>
		/// <param name="isrId">ISR ID</param>
		/// <param name="amountTotal">Invoice amount</param>
		/// <param name="salesDocumentId">Sales document ID</param>
		public static string GetIsrCodeLineLong(string isrId, string isrCode, string additionalReference, decimal amountTotal, long salesDocumentId, int discountDays)
		{
			string isrReference;
			// Cents are floored, not rounded, to 10 digits. For example, 123.456 gives 12345,
			// written as "0000012345".
			string invoiceAmount = System.Math.Floor(amountTotal * 100).ToString("0000000000");

			string isrCodeLong = GetIsrCode(isrId, additionalReference, salesDocumentId);

			string isrCodeLineLong;
			// With discount days the amount is left out and only type "04" with its own check
			// digit is written.
			if (discountDays == 0)
			{
				isrReference = "01";

				string check = CheckDigitFunctions.GetModulo10(isrReference + invoiceAmount);
				isrCodeLineLong = isrReference + invoiceAmount + check + ">" + isrCodeLong + "+ " + isrCode + ">";
			}
			else
			{
				isrReference = "04";
				string check = CheckDigitFunctions.GetModulo10(isrReference);

				isrCodeLineLong = isrReference + check + ">" + isrCodeLong + "+ " + isrCode + ">";
			}


			return isrCodeLineLong;
		}

		/// <summary>
		/// Get ISR member code formatted
		/// </summary>
		/// <param name="isrCode">ISR code</param>
		public static string GetIsrMemberCodeFormatted(string isrCode)
		{
			string isrMemberCodeFormatted = "******";
		
			// The middle part needs at least two significant digits, or the masked "******" is
			// returned. For example, "010001234" becomes "01-123-4".
			if (isrCode.Length > 3 && isrCode.Substring(2, isrCode.Length - 3).TrimStart("0".ToCharArray()).Length > 1)
			{
				isrMemberCodeFormatted = isrCode.Substring(0, 2) + "-" + isrCode.Substring(2, isrCode.Length - 3).TrimStart("0".ToCharArray()) + "-" + isrCode.Substring((isrCode.Length - 1), 1);
			}

			return isrMemberCodeFormatted;
		}

		/// <summary>
		/// If it is needed, naturalize the reference number
		/// </summary>
		/// <param name="RefNo">Unformatted reference number</param>
		/// <returns>Formatted ESR reference number</returns>
		public static string FormatESRReferenceNumber(string RefNo)
		{
			try
			{
				// A null or empty input becomes 15 zeros, which passes the numeric check.
				if (string.IsNullOrEmpty(RefNo)) return "000000000000000";
				string tmpStr = RefNo.Replace(" ", "");
				// Longer references are normalised to 27 digits, keeping the rightmost 27, and
				// shorter ones to 15.
				if (tmpStr.Length > 15)
				{
					tmpStr = tmpStr.PadLeft(27, '0');
					return tmpStr.Substring(tmpStr.Length - 27, 27);
				}
				else
				{
					return tmpStr.PadLeft(15, '0');
				}
			}
			catch (System.Exception)
			{
				// On failure the input is returned unchanged, so callers may get a non-normalised
				// value.
				return RefNo;
			}
		}

		/// <summary>
		/// Check if a reference number is valid
		/// </summary>
		/// <param name="RefNo">Unformatted reference number</param>
		/// <returns>Result oft the check</returns>
		public static bool IsCorrectESRReferenceNumber(string RefNo)
		{
			try
			{
				string tmpRefNo = FormatESRReferenceNumber(RefNo);
				if (!StringUtils.IsNumeric(tmpRefNo))
				{
					return false;
				}
				// The last digit must equal the modulo-10 check over all preceding digits.
				return (CheckDigitFunctions.GetModulo10(tmpRefNo.Substring(0, tmpRefNo.Length - 1)) == tmpRefNo.Substring(tmpRefNo.Length - 1, 1));
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Check if the currency code is an original currency of a ESR payment
		/// </summary>
		/// <param name="CurrencyCode">3-Char three-figure code</param>
		/// <returns>Result of the check</returns>
		public static bool IsESRCurrency(string CurrencyCode)
		{
			return ("EUR".Equals(CurrencyCode) || "CHF".Equals(CurrencyCode));
		}

		/// <summary>
		/// Get the Reference number from a ESR Codeline
		/// </summary>
		/// <param name="CodeLine">Code line of a ESR</param>
		/// <returns>Unformatted reference number</returns>
		public static string GetESRReferenceNumber(string CodeLine)
		{
			try
			{
				int posRef = CodeLine.IndexOf(">");
				if (posRef > -1)
				{
					// The reference starts right after the first '>'.
					posRef++;
				}
				int posPlus = CodeLine.IndexOf("+");
				if (posRef > -1 && posPlus > -1 && posPlus > posRef)
				{
					return CodeLine.Substring(posRef, posPlus - posRef).Trim();
				}
				else
				{
					return "";
				}
			}
			catch (System.Exception)
			{
				return "";
			}
		}

		/// <summary>
		/// Get the account number of a ESR Codeline
		/// </summary>
		/// <param name="CodeLine">Code line of a ESR</param>
		/// <returns>Formatted account number</returns>
		public static string GetESRAccountNumber(string CodeLine)
		{
			try
			{
				// The account starts two characters after '+', skipping "+ ", and stops before the
				// trailing '>'.
				int position = Convert.ToInt16(CodeLine.IndexOf("+") + 2);
				string acctNumber = CodeLine.Substring(position, CodeLine.Length - position - 1);

				// Five-character participant numbers are returned without dashes.
				if (acctNumber.Length == 5)
				{
					acctNumber = acctNumber.Trim();
				}
				else
				{
					// Leading zeros of the middle part are dropped. For example, "010001234" gives
					// "01-1234-4"... the middle is "000123", so the result is "01-123-4".
					acctNumber = acctNumber.Substring(0, 2) + "-" + StringUtils.TrimStart(acctNumber.Substring(2, acctNumber.Length - 3), "0") + "-" + acctNumber.Substring(acctNumber.Length - 1, 1);

				}

				return acctNumber;

			}
			catch (System.Exception)
			{
				return "";
			}
		}

		/// <summary>
		/// Get the ESR-accountnumber unformatted
		/// </summary>
		/// <returns>account number unformatted</returns>
		public static string GetESRAccountNumberPlain(string CodeLine)
		{
			try
			{
				int position = Convert.ToInt16(CodeLine.IndexOf("+") + 2);
				string acctNumber = CodeLine.Substring(position, CodeLine.Length - position - 1);
				return acctNumber.Trim();
			}
			catch (System.Exception)
			{
				return "";
			}
		}

		/// <summary>
		/// Create an ESR Codeline
		/// </summary>
		/// <param name="AccNo">Your account number</param>
		/// <param name="Amount">Amount </param>
		/// <param name="RefNo">Your reference number</param>
		/// <param name="CurrencyCode">Currency Code, the 3-Char code only works with EUR or CHF</param>
		/// <returns>ESR codeline</returns>
		public static string GetESRCodeLine(string AccNo, decimal Amount, string RefNo, string CurrencyCode)
		{
			try
			{
				string postCurrency = "";
				if ("EUR".Equals(CurrencyCode))
				{
					postCurrency = "21";
				}
				else
				{
					// Any currency other than EUR, including null, is coded as "01".
					postCurrency = "01";
				}
				string refStr = FormatESRReferenceNumber(RefNo);
				string amntStr = "";

				string acctNumber = AccNo.Trim();
				if (string.IsNullOrEmpty(acctNumber))
				{
					return "";
				}
				string checkR = "";
				string r;

				// Five-digit numeric accounts use the short line with a leading "<", a modulo-11
				// check and a 9-digit amount.
				if (StringUtils.IsNumeric(acctNumber) && acctNumber.Length == 5)
				{
					r = "00";
					amntStr = (Amount * 100).ToString("000000000");

					checkR = CheckDigitFunctions.GetModulo11(r + postCurrency + amntStr + refStr + acctNumber);
					return "<" + checkR + r + postCurrency + amntStr + "> " + refStr + "+ " + acctNumber + ">";
				}

				string[] AccNoArr = acctNumber.Split('-');
				// The account must have exactly "a-b-c" form, or the indexing and conversion throw
				// and "" is returned. For example, "1-2345-6" becomes "010023456".
				AccNoArr[0] = System.Convert.ToInt32(AccNoArr[0]).ToString("00");
				AccNoArr[1] = System.Convert.ToInt32(AccNoArr[1]).ToString("000000");
				acctNumber = AccNoArr[0] + AccNoArr[1] + AccNoArr[2];


				amntStr = (Amount * 100).ToString("0000000000");
				// The amount check digit covers the currency code plus the 10 amount digits.
				amntStr += CheckDigitFunctions.GetModulo10(postCurrency + amntStr);
				return postCurrency + amntStr + ">" + refStr + "+ " + acctNumber + ">";

			}
			catch (System.Exception)
			{
				return "";
			}
		}

		/// <summary>
		/// Check if the Codeline is a correct ESR Codeline
		/// </summary>
		/// <param name="CodeLine">Codeline to check</param>
		/// <returns>Result of the Check (ErrorFormat, ErrorCheckDigitAccount, ErrorCheckDigitAmount, ErrorCheckDigitReference, 
		/// ErrorCheckDigit or empty if the Codeline is correct!)</returns>
		public static string CheckESRCodeLine(string CodeLine)
		{
			try
			{
				if (CodeLine.IndexOf("+ ") == -1)
				{
					return "ErrorFormat";
				}
				string[] CodeLineArr = CodeLine.Split('>');
				string[] CodeLinePart = new string[3];
				// There must be exactly two '>' characters, giving three parts; the third is the
				// empty text after the closing '>'.
				if (CodeLineArr.GetUpperBound(0) != 2)
				{
					return "ErrorFormat";
				}
				else
				{
					string[] CodeLinePartA = CodeLineArr[1].Split('+');
					CodeLinePart[0] = CodeLineArr[0];
					CodeLinePart[1] = CodeLinePartA[0];
					// This part holds the account plus its trailing '>'-less check digit, and its
					// length chooses the line format below.
					CodeLinePart[2] = CodeLinePartA[1].Trim();

					string cleanStr = CodeLinePart[2].Substring(0, CodeLinePart[2].Length - 1);
					if (StringUtils.IsNumeric(cleanStr))
					{
						if (CheckDigitFunctions.GetModulo10(cleanStr) != CodeLinePart[2].Substring(CodeLinePart[2].Length - 1, 1))
						{
							return "ErrorCheckDigitAccount";
						}
					}
					else
					{
						return "ErrorFormat";
					}

					switch (CodeLinePart[2].Length)
					{
						case 5:
							// Substring(3) drops the leading "<" and the two modulo-11 digits,
							// which are then compared with characters 1–2.
							cleanStr = CodeLine.Replace(">", "").Replace("+", "").Replace(" ", "").Substring(3);
							if (StringUtils.IsNumeric(cleanStr))
							{
								if (CodeLine.Substring(1, 2) != CheckDigitFunctions.GetModulo11(cleanStr))
								{
									return "ErrorCheckDigit";
								}
							}
							else
							{
								return "ErrorFormat";
							}
							break;
						case 9:
							// In the 9-digit account format, the first segment ends with the
							// amount check digit and the second ends with the reference check
							// digit.
							cleanStr = CodeLinePart[0].Substring(0, CodeLinePart[0].Length - 1);
							if (StringUtils.IsNumeric(cleanStr))
							{
								if (CheckDigitFunctions.GetModulo10(cleanStr) != CodeLinePart[0].Substring(CodeLinePart[0].Length - 1, 1))
								{
									return "ErrorCheckDigitAmount";
								}
							}
							else
							{
								return "ErrorFormat";
							}
							cleanStr = CodeLinePart[1].Substring(0, CodeLinePart[1].Length - 1);
							if (StringUtils.IsNumeric(cleanStr))
							{
								if (CheckDigitFunctions.GetModulo10(cleanStr) != CodeLinePart[1].Substring(CodeLinePart[1].Length - 1, 1))
								{
									return "ErrorCheckDigitReference";
								}
							}
							else
							{
								return "ErrorFormat";
							}
							break;
						default:
							return "ErrorFormat";
					}
					return "";
				}
			}
			catch (System.Exception)
			{
				return "ErrorFormat";
			}
		}
	}
}
