namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Travel_CityInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Travel_City_RequestType Put_Travel_City_Request;
        
        /// <remarks/>
        public Put_Travel_CityInput() {
        }
        
        /// <remarks/>
        public Put_Travel_CityInput(Workday_Common_HeaderType Workday_Common_Header, Put_Travel_City_RequestType Put_Travel_City_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Travel_City_Request = Put_Travel_City_Request;
        }
    }
}
