namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Payment_TermsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Payment_Terms_ResponseType Get_Payment_Terms_Response;
        
        public Get_Payment_TermsOutput() {
        }
        
        public Get_Payment_TermsOutput(Get_Payment_Terms_ResponseType Get_Payment_Terms_Response) {
            this.Get_Payment_Terms_Response = Get_Payment_Terms_Response;
        }
    }
}
