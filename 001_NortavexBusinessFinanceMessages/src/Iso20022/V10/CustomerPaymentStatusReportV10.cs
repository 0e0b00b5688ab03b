/*
 * XmlSerializer classes for the pain.002.001.10 status report, with the same three levels as the
 * 001.03 classes: group, payment information block and transaction. Here the group, block and
 * transaction status fields are plain strings. Any code text reads without an enum and without a
 * Specified flag, and a missing status stays null. StatusReason6Choice and ItemChoiceType are
 * declared again in this namespace, so they are types separate from the 001.03 ones and can't be
 * assigned across.
 */
using System;
using System.Xml.Serialization;

namespace Nortavex.Business.Finance.Messages.Iso20022.V10
{
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.10")]
    public class CustomerPaymentStatusReportV10 {
        /// <remarks/>
        public OriginalGroupHeader17 OrgnlGrpInfAndSts { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("OrgnlPmtInfAndSts")]
        public OriginalPaymentInstruction32[] OrgnlPmtInfAndSts { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.10")]
    public class OriginalGroupHeader17 {
        /// <remarks/>
        public string OrgnlMsgId { get; set; }

        /// <remarks/>
        public string GrpSts { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("StsRsnInf")]
        public StatusReasonInformation12[] StsRsnInf { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.10")]
    public class OriginalPaymentInstruction32 {
        /// <remarks/>
        public string OrgnlPmtInfId { get; set; }

        /// <remarks/>
        public string PmtInfSts { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("StsRsnInf")]
        public StatusReasonInformation12[] StsRsnInf { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TxInfAndSts")]
        public PaymentTransaction105[] TxInfAndSts { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.10")]
    public class PaymentTransaction105 {
        /// <remarks/>
        public string OrgnlInstrId { get; set; }

        /// <remarks/>
        public string OrgnlEndToEndId { get; set; }

        /// <remarks/>
        public string TxSts { get; set; }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("StsRsnInf")]
        public StatusReasonInformation12[] StsRsnInf { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.10")]
    public class StatusReasonInformation12 {
        /// <remarks/>
        public StatusReason6Choice Rsn { get; set; }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.10")]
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
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.10", IncludeInSchema=false)]
    public enum ItemChoiceType {
        /// <summary>
        /// Cd is the default value 0, so a reason whose ItemElementName was never set is written as
        /// Cd.
        /// </summary>
        Cd,
        /// <summary>
        /// Set on reading when the reason came as a proprietary text instead of a code.
        /// </summary>
        Prtry,
    }
}
