namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Internal_CatalogsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Internal_Catalogs_RequestType Get_Internal_Catalogs_Request;
        
        public Get_Internal_CatalogsInput() {
        }
        
        public Get_Internal_CatalogsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Internal_Catalogs_RequestType Get_Internal_Catalogs_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Internal_Catalogs_Request = Get_Internal_Catalogs_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Invoice_RequestsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Supplier_Invoice_Requests_RequestType Get_Supplier_Invoice_Requests_Request;
        
        public Get_Supplier_Invoice_RequestsInput() {
        }
        
        public Get_Supplier_Invoice_RequestsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Invoice_Requests_RequestType Get_Supplier_Invoice_Requests_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Invoice_Requests_Request = Get_Supplier_Invoice_Requests_Request;
        }
    }
}
