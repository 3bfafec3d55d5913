namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Fringe_Rate_TableInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Fringe_Rate_Table_RequestType Put_Fringe_Rate_Table_Request;
        
        public Put_Fringe_Rate_TableInput() {
        }
        
        public Put_Fringe_Rate_TableInput(Workday_Common_HeaderType Workday_Common_Header, Put_Fringe_Rate_Table_RequestType Put_Fringe_Rate_Table_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Fringe_Rate_Table_Request = Put_Fringe_Rate_Table_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Budget_Fringe_Rate_TablesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Budget_Fringe_Rate_Tables_RequestType Get_Budget_Fringe_Rate_Tables_Request;
        
        public Get_Budget_Fringe_Rate_TablesInput() {
        }
        
        public Get_Budget_Fringe_Rate_TablesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Budget_Fringe_Rate_Tables_RequestType Get_Budget_Fringe_Rate_Tables_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Budget_Fringe_Rate_Tables_Request = Get_Budget_Fringe_Rate_Tables_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Gift_Secured_AttachmentInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Gift_Secured_Attachment_RequestType Put_Gift_Secured_Attachment_Request;
        
        public Put_Gift_Secured_AttachmentInput() {
        }
        
        public Put_Gift_Secured_AttachmentInput(Workday_Common_HeaderType Workday_Common_Header, Put_Gift_Secured_Attachment_RequestType Put_Gift_Secured_Attachment_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Gift_Secured_Attachment_Request = Put_Gift_Secured_Attachment_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Integration_Worktag_MappingsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Integration_Worktag_Mappings_RequestType Get_Integration_Worktag_Mappings_Request;
        
        public Get_Integration_Worktag_MappingsInput() {
        }
        
        public Get_Integration_Worktag_MappingsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Integration_Worktag_Mappings_RequestType Get_Integration_Worktag_Mappings_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Integration_Worktag_Mappings_Request = Get_Integration_Worktag_Mappings_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Integration_Worktag_MappingInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Integration_Worktag_Mapping_RequestType Put_Integration_Worktag_Mapping_Request;
        
        public Put_Integration_Worktag_MappingInput() {
        }
        
        public Put_Integration_Worktag_MappingInput(Workday_Common_HeaderType Workday_Common_Header, Put_Integration_Worktag_Mapping_RequestType Put_Integration_Worktag_Mapping_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Integration_Worktag_Mapping_Request = Put_Integration_Worktag_Mapping_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Spend_RestrictionsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Spend_Restrictions_RequestType Get_Spend_Restrictions_Request;
        
        public Get_Spend_RestrictionsInput() {
        }
        
        public Get_Spend_RestrictionsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Spend_Restrictions_RequestType Get_Spend_Restrictions_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Spend_Restrictions_Request = Get_Spend_Restrictions_Request;
        }
    }
}
