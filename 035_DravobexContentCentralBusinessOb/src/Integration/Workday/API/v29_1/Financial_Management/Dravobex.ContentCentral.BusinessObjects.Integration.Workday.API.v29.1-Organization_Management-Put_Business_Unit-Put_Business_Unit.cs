namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Put_Business_UnitInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Business_Unit_RequestType Put_Business_Unit_Request;

        public Put_Business_UnitInput() {
        }
        
        public Put_Business_UnitInput(Workday_Common_HeaderType Workday_Common_Header, Put_Business_Unit_RequestType Put_Business_Unit_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Business_Unit_Request = Put_Business_Unit_Request;
        }
    }
}
