namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_GrantsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Grants_RequestType Get_Grants_Request;

        public Get_GrantsInput() {
        }
        
        public Get_GrantsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Grants_RequestType Get_Grants_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Grants_Request = Get_Grants_Request;
        }
    }
}
