namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Put_Supplier_CategoryInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Supplier_Category_RequestType Put_Supplier_Category_Request;
        
        public Put_Supplier_CategoryInput() {
        }
        
        public Put_Supplier_CategoryInput(Workday_Common_HeaderType Workday_Common_Header, Put_Supplier_Category_RequestType Put_Supplier_Category_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Supplier_Category_Request = Put_Supplier_Category_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Tax_CategoriesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Tax_Categories_RequestType Get_Tax_Categories_Request;
        
        public Get_Tax_CategoriesInput() {
        }
        
        public Get_Tax_CategoriesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Tax_Categories_RequestType Get_Tax_Categories_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Tax_Categories_Request = Get_Tax_Categories_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Put_Tax_CategoryInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Tax_Category_RequestType Put_Tax_Category_Request;
        
        public Put_Tax_CategoryInput() {
        }
        
        public Put_Tax_CategoryInput(Workday_Common_HeaderType Workday_Common_Header, Put_Tax_Category_RequestType Put_Tax_Category_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Tax_Category_Request = Put_Tax_Category_Request;
        }
    }
}
