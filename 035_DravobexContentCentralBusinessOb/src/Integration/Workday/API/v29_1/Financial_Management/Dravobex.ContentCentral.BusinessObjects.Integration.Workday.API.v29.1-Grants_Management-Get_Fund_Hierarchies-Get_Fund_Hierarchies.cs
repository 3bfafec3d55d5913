namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Fund_HierarchiesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Fund_Hierarchies_RequestType Get_Fund_Hierarchies_Request;

        public Get_Fund_HierarchiesInput() {
        }
        
        public Get_Fund_HierarchiesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Fund_Hierarchies_RequestType Get_Fund_Hierarchies_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Fund_Hierarchies_Request = Get_Fund_Hierarchies_Request;
        }
    }
}
