#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects.Integration.SageX3.CAdxWebServiceXmlCC
{
    using System;
    using System.Xml.Serialization;
    
    /// <summary>
    /// Language, pool and request options sent with every call.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.SoapTypeAttribute(Namespace="http://www.adonix.com/WSS")]
    public partial class CAdxCallContext {
        
        private string codeLangField;
        
        private string poolAliasField;
        
        private string requestConfigField;
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string codeLang {
            get {
                return this.codeLangField;
            }
            set {
                this.codeLangField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string poolAlias {
            get {
                return this.poolAliasField;
            }
            set {
                this.poolAliasField = value;
            }
        }
        
        [System.Xml.Serialization.SoapElementAttribute(IsNullable=true)]
        public string requestConfig {
            get {
                return this.requestConfigField;
            }
            set {
                this.requestConfigField = value;
            }
        }
    }
}
