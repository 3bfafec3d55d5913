#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects.Integration.SageX3.CAdxWebServiceXmlCC
{
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    /// <summary>
    /// SOAP client of the generic XML web service; the caller sets Url, Credentials and the call
    /// context.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CAdxWebServiceXmlCCSoapBinding", Namespace="http://www.adonix.com/WSS")]
    [System.Xml.Serialization.SoapIncludeAttribute(typeof(CAdxMessage))]
    public partial class CAdxWebServiceXmlCCService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        public CAdxWebServiceXmlCCService() {
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.adonix.com/WSS", ResponseNamespace="http://www.adonix.com/WSS")]
        [return: System.Xml.Serialization.SoapElementAttribute("runReturn")]
        public CAdxResultXml run(CAdxCallContext callContext, string publicName, string inputXml) {
            object[] results = this.Invoke("run", new object[] {
                        callContext,
                        publicName,
                        inputXml});
            return ((CAdxResultXml)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.adonix.com/WSS", ResponseNamespace="http://www.adonix.com/WSS")]
        [return: System.Xml.Serialization.SoapElementAttribute("getDescriptionReturn")]
        public CAdxResultXml getDescription(CAdxCallContext callContext, string publicName) {
            object[] results = this.Invoke("getDescription", new object[] {
                        callContext,
                        publicName});
            return ((CAdxResultXml)(results[0]));
        }
    }
}
