using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Nortavex.Business.Finance.Messages.Iso20022.V10
{
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.10")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:iso:std:iso:20022:tech:xsd:pain.002.001.10", IsNullable=false)]
    public class Document {
        
        private CustomerPaymentStatusReportV10 cstmrPmtStsRptField;
        
        /// <remarks/>
        public CustomerPaymentStatusReportV10 CstmrPmtStsRpt {
            get {
                return this.cstmrPmtStsRptField;
            }
            set {
                this.cstmrPmtStsRptField = value;
            }
        }
    }
}
