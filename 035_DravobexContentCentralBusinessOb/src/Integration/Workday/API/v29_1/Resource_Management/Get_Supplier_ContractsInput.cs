namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_ContractsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Contracts_RequestType Get_Supplier_Contracts_Request;
        
        /// <remarks/>
        public Get_Supplier_ContractsInput() {
        }
        
        /// <remarks/>
        public Get_Supplier_ContractsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Contracts_RequestType Get_Supplier_Contracts_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Contracts_Request = Get_Supplier_Contracts_Request;
        }
    }
}
