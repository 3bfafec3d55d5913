namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management {
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    /// <remarks/>
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Worker_RoleInput {
        
        [MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Project_Worker_Role_RequestType Put_Project_Worker_Role_Request;
        
        public Put_Project_Worker_RoleInput() {
        }
        
        public Put_Project_Worker_RoleInput(Workday_Common_HeaderType Workday_Common_Header, Put_Project_Worker_Role_RequestType Put_Project_Worker_Role_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Project_Worker_Role_Request = Put_Project_Worker_Role_Request;
        }
    }
}
