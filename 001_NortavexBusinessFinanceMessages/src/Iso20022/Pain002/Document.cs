/*
 * XmlSerializer classes for the pain.002.001.03 payment status report. Document is the root and
 * holds the group status, the status of each payment information block, and under each block the
 * status of each transaction. Every level can carry status reason entries. All types are bound to
 * the pain.002.001.03 namespace, so a report in another namespace must first be moved into it,
 * which XmlUtils.PatchNamespace does. The code fields are enums with a Specified flag, and the
 * flag shows whether the element was present.
 */
using System;
using System.Xml.Serialization;

namespace Nortavex.Business.Finance.Messages.Iso20022.Pain002
{
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.03")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.03", IsNullable=false)]
    public class Document {
        /// <remarks/>
        public CustomerPaymentStatusReportV03 CstmrPmtStsRpt { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.03")]
    public class CustomerPaymentStatusReportV03 {
        /// <remarks/>
        public OriginalGroupInformation20 OrgnlGrpInfAndSts { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OrgnlPmtInfAndSts")]
        public OriginalPaymentInformation1[] OrgnlPmtInfAndSts { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.03")]
    public class OriginalGroupInformation20 {
        /// <remarks/>
        public string OrgnlMsgId { get; set; }

        /// <remarks/>
        public TransactionGroupStatus3Code GrpSts { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool GrpStsSpecified { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("StsRsnInf")]
        public StatusReasonInformation8[] StsRsnInf { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.03")]
    public class OriginalPaymentInformation1 {
        /// <remarks/>
        public string OrgnlPmtInfId { get; set; }

        /// <remarks/>
        public TransactionGroupStatus3Code PmtInfSts { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PmtInfStsSpecified { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("StsRsnInf")]
        public StatusReasonInformation8[] StsRsnInf { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TxInfAndSts")]
        public PaymentTransactionInformation25[] TxInfAndSts { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.03")]
    public class PaymentTransactionInformation25 {
        /// <remarks/>
        public string OrgnlInstrId { get; set; }

        /// <remarks/>
        public string OrgnlEndToEndId { get; set; }

        /// <remarks/>
        public TransactionIndividualStatus3Code TxSts { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TxStsSpecified { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("StsRsnInf")]
        public StatusReasonInformation8[] StsRsnInf { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.03")]
    public class StatusReasonInformation8 {
        /// <remarks/>
        public StatusReason6Choice Rsn { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.03")]
    public class StatusReason6Choice {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Cd", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("Prtry", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemElementName")]
        public string Item { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemChoiceType ItemElementName { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.03", IncludeInSchema=false)]
    public enum ItemChoiceType {
        /// <summary>
        /// ItemElementName records whether the reason text came from Cd or Prtry on reading, and
        /// picks the element name on writing. Both map to the single string Item, and without the
        /// identifier the two can't be told apart.
        /// </summary>
        Cd,
        Prtry,
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.03")]
    public enum TransactionGroupStatus3Code {
        /// <summary>
        /// Member names equal the element text, so "ACCP" reads as ACCP, and a code not listed here
        /// makes Deserialize throw InvalidOperationException. ACCP is the default value 0, so a
        /// missing GrpSts also reads as ACCP; only GrpStsSpecified false tells the two cases apart.
        /// </summary>
        ACCP,
        ACSC,
        ACSP,
        ACTC,
        ACWC,
        /// <summary>
        /// PART and RCVD exist only at group and payment level; the transaction enum has neither.
        /// </summary>
        PART,
        RCVD,
        PDNG,
        RJCT,
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.03")]
    public enum TransactionIndividualStatus3Code {
        /// <summary>
        /// The order differs from TransactionGroupStatus3Code; RJCT is 8 there but 1 here, so an
        /// integer cast between the two enums mixes up codes. ACTC is the default value 0, so a
        /// missing TxSts reads as ACTC unless TxStsSpecified is checked.
        /// </summary>
        ACTC,
        RJCT,
        PDNG,
        ACCP,
        ACSP,
        ACSC,
        ACWC,
    }
}
