namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Business_Unit_HierarchiesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Get_Business_Unit_Hierarchies_RequestType Get_Business_Unit_Hierarchies_Request;
        
        public Get_Business_Unit_HierarchiesInput() {
        }
        
        public Get_Business_Unit_HierarchiesInput(Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header, Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Get_Business_Unit_Hierarchies_RequestType Get_Business_Unit_Hierarchies_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Business_Unit_Hierarchies_Request = Get_Business_Unit_Hierarchies_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_ProgramsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Get_Programs_RequestType Get_Programs_Request;

        public Get_ProgramsInput() {
        }
        
        public Get_ProgramsInput(Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header, Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Get_Programs_RequestType Get_Programs_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Programs_Request = Get_Programs_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Put_Program_HierarchyInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Put_Program_Hierarchy_RequestType Put_Program_Hierarchy_Request;
        
        public Put_Program_HierarchyInput() {
        }
        
        public Put_Program_HierarchyInput(Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header, Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Put_Program_Hierarchy_RequestType Put_Program_Hierarchy_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Program_Hierarchy_Request = Put_Program_Hierarchy_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Put_Object_Class_SetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Put_Object_Class_Set_RequestType Put_Object_Class_Set_Request;
        
        public Put_Object_Class_SetInput() {
        }
        
        public Put_Object_Class_SetInput(Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header, Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Put_Object_Class_Set_RequestType Put_Object_Class_Set_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Object_Class_Set_Request = Put_Object_Class_Set_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Object_Class_SetsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Get_Object_Class_Sets_RequestType Get_Object_Class_Sets_Request;
        
        public Get_Object_Class_SetsInput() {
        }
        
        public Get_Object_Class_SetsInput(Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header, Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Get_Object_Class_Sets_RequestType Get_Object_Class_Sets_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Object_Class_Sets_Request = Get_Object_Class_Sets_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Search_SettingsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Get_Search_Settings_RequestType Get_Search_Settings_Request;
        
        public Get_Search_SettingsInput() {
        }
        
        public Get_Search_SettingsInput(Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header, Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Get_Search_Settings_RequestType Get_Search_Settings_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Search_Settings_Request = Get_Search_Settings_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Effort_Certification_Change_Reason_CodesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Get_Effort_Certification_Change_Reason_Codes_RequestType Get_Effort_Certification_Change_Reason_Codes_Request;
        
        public Get_Effort_Certification_Change_Reason_CodesInput() {
        }
        
        public Get_Effort_Certification_Change_Reason_CodesInput(Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header, Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Get_Effort_Certification_Change_Reason_Codes_RequestType Get_Effort_Certification_Change_Reason_Codes_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Effort_Certification_Change_Reason_Codes_Request = Get_Effort_Certification_Change_Reason_Codes_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Effort_Certifying_TextsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Get_Effort_Certifying_Texts_RequestType Get_Effort_Certifying_Texts_Request;
        
        public Get_Effort_Certifying_TextsInput() {
        }
        
        public Get_Effort_Certifying_TextsInput(Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Workday_Common_HeaderType Workday_Common_Header, Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management.Get_Effort_Certifying_Texts_RequestType Get_Effort_Certifying_Texts_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Effort_Certifying_Texts_Request = Get_Effort_Certifying_Texts_Request;
        }
    }
}
