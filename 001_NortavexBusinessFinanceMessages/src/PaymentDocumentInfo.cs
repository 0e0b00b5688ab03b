/*
 * Holds one payment's date and amount as public fields.
 */
using System;

namespace Nortavex.Business.Finance.Messages
{
	public class PaymentDocumentInfo 
	{
		public DateTime PaymentDate;
		public decimal PaymentAmount;
	}
}
