#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_CategoryInput {
        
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
    public class Get_Supplier_GroupsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Supplier_Groups_RequestType Get_Supplier_Groups_Request;
        
        public Get_Supplier_GroupsInput() {
        }
        
        public Get_Supplier_GroupsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Groups_RequestType Get_Supplier_Groups_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Groups_Request = Get_Supplier_Groups_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Invoice_AdjustmentsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Supplier_Invoice_Adjustments_RequestType Get_Supplier_Invoice_Adjustments_Request;
        
        public Get_Supplier_Invoice_AdjustmentsInput() {
        }
        
        public Get_Supplier_Invoice_AdjustmentsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Invoice_Adjustments_RequestType Get_Supplier_Invoice_Adjustments_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Invoice_Adjustments_Request = Get_Supplier_Invoice_Adjustments_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Invoice_HistoriesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Supplier_Invoice_Histories_RequestType Get_Supplier_Invoice_Histories_Request;
        
        public Get_Supplier_Invoice_HistoriesInput() {
        }
        
        public Get_Supplier_Invoice_HistoriesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Invoice_Histories_RequestType Get_Supplier_Invoice_Histories_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Invoice_Histories_Request = Get_Supplier_Invoice_Histories_Request;
        }
    }
}

#pragma warning restore 1591
