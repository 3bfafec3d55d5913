namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Put_Basic_ProjectInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Basic_Project_RequestType Put_Basic_Project_Request;

        public Put_Basic_ProjectInput() {
        }
        
        public Put_Basic_ProjectInput(Workday_Common_HeaderType Workday_Common_Header, Put_Basic_Project_RequestType Put_Basic_Project_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Basic_Project_Request = Put_Basic_Project_Request;
        }
    }
}
