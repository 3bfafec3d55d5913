#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects.Integration.SageX3.CAdxWebServiceXmlCC
{
    using System;
    using System.Xml.Serialization;
    
    /// <summary>
    /// Result of a call: status 1 is success, 0 an error; messages carry the server's text and
    /// resultXml the returned data.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://www.adonix.com/WSS")]
    public partial class CAdxResultXml {
        
        private CAdxMessage[] messagesField;
        
        private string resultXmlField;
        
        private int statusField;
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public CAdxMessage[] messages {
            get {
                return this.messagesField;
            }
            set {
                this.messagesField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string resultXml {
            get {
                return this.resultXmlField;
            }
            set {
                this.resultXmlField = value;
            }
        }
        
        public int status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
    }
}
