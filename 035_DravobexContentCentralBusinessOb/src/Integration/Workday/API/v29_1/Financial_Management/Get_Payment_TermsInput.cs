namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Payment_TermsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Payment_Terms_RequestType Get_Payment_Terms_Request;
        
        public Get_Payment_TermsInput() {
        }
        
        public Get_Payment_TermsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Payment_Terms_RequestType Get_Payment_Terms_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Payment_Terms_Request = Get_Payment_Terms_Request;
        }
    }
}
