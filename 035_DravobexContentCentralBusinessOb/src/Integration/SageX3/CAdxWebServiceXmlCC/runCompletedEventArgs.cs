#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects.Integration.SageX3.CAdxWebServiceXmlCC
{
    using System;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class runCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal runCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        public CAdxResultXml Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((CAdxResultXml)(this.results[0]));
            }
        }
    }
}
