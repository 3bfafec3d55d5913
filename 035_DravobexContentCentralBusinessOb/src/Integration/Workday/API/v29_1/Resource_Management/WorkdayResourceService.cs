namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Procurement_Card_Transaction_VerificationsInput {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Procurement_Card_Transaction_Verifications_RequestType Get_Procurement_Card_Transaction_Verifications_Request;
        
        /// <remarks/>
        public Get_Procurement_Card_Transaction_VerificationsInput() {
        }
        
        /// <remarks/>
        public Get_Procurement_Card_Transaction_VerificationsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Procurement_Card_Transaction_Verifications_RequestType Get_Procurement_Card_Transaction_Verifications_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Procurement_Card_Transaction_Verifications_Request = Get_Procurement_Card_Transaction_Verifications_Request;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Procurement_Mass_CloseInput {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Submit_Procurement_Mass_Close_RequestType Submit_Procurement_Mass_Close_Request;
        
        /// <remarks/>
        public Submit_Procurement_Mass_CloseInput() {
        }
        
        /// <remarks/>
        public Submit_Procurement_Mass_CloseInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Procurement_Mass_Close_RequestType Submit_Procurement_Mass_Close_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Procurement_Mass_Close_Request = Submit_Procurement_Mass_Close_Request;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_PlansInput {
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Project_Plans_RequestType Get_Project_Plans_Request;
        
        /// <remarks/>
        public Get_Project_PlansInput() {
        }
        
        /// <remarks/>
        public Get_Project_PlansInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Plans_RequestType Get_Project_Plans_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Plans_Request = Get_Project_Plans_Request;
        }
    }
}
