namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_ContractInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Submit_Supplier_Contract_RequestType Submit_Supplier_Contract_Request;
        
        /// <remarks/>
        public Submit_Supplier_ContractInput() {
        }
        
        /// <remarks/>
        public Submit_Supplier_ContractInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Supplier_Contract_RequestType Submit_Supplier_Contract_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Supplier_Contract_Request = Submit_Supplier_Contract_Request;
        }
    }
}
