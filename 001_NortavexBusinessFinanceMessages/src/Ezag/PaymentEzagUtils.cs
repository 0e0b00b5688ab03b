/*
 * Normalises a dashed postal account number into one digit string.
 */
using System;
namespace Nortavex.Business.Finance.Messages.Ezag
{
    /**
     * Repräsentiert Hilfsmethoden für verschiedene Umwandlungsoperationen.
     */
    public static class PaymentEzagUtils
    {
        /// <summary>
        /// FormatPostalAccountNumber
        /// </summary>
        /// <param name="OldFormat"></param>
        /// <returns></returns>
        public static string FormatPostalAccountNumber(string OldFormat)
        {
            // Pads the first part to two digits and the second to six, then joins all parts, so
            // "1-2345-6" gives "010023456".
            string[] tbPCNo = OldFormat.Split('-');
            tbPCNo[0] = tbPCNo[0].PadLeft(2, '0');
            tbPCNo[1] = tbPCNo[1].PadLeft(6, '0');
            return string.Concat(tbPCNo);
        }
    }
}
