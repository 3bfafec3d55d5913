namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Travel_CitiesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Travel_Cities_RequestType Get_Travel_Cities_Request;
        
        /// <remarks/>
        public Get_Travel_CitiesInput() {
        }
        
        /// <remarks/>
        public Get_Travel_CitiesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Travel_Cities_RequestType Get_Travel_Cities_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Travel_Cities_Request = Get_Travel_Cities_Request;
        }
    }
}
