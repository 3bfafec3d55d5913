namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Put_Withholding_Tax_StatusInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Withholding_Tax_Status_RequestType Put_Withholding_Tax_Status_Request;
        
        public Put_Withholding_Tax_StatusInput()
        {
        }
        
        public Put_Withholding_Tax_StatusInput(Workday_Common_HeaderType Workday_Common_Header, Put_Withholding_Tax_Status_RequestType Put_Withholding_Tax_Status_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Withholding_Tax_Status_Request = Put_Withholding_Tax_Status_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Withholding_Tax_StatusInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Withholding_Tax_Status_RequestType Get_Withholding_Tax_Status_Request;
        
        public Get_Withholding_Tax_StatusInput()
        {
        }
        
        public Get_Withholding_Tax_StatusInput(Workday_Common_HeaderType Workday_Common_Header, Get_Withholding_Tax_Status_RequestType Get_Withholding_Tax_Status_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Withholding_Tax_Status_Request = Get_Withholding_Tax_Status_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Withholding_Tax_RatesInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Withholding_Tax_Rates_RequestType Get_Withholding_Tax_Rates_Request;
        
        public Get_Withholding_Tax_RatesInput()
        {
        }
        
        public Get_Withholding_Tax_RatesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Withholding_Tax_Rates_RequestType Get_Withholding_Tax_Rates_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Withholding_Tax_Rates_Request = Get_Withholding_Tax_Rates_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Put_Withholding_Tax_RateInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Withholding_Tax_Rate_RequestType Put_Withholding_Tax_Rate_Request;
        
        public Put_Withholding_Tax_RateInput()
        {
        }
        
        public Put_Withholding_Tax_RateInput(Workday_Common_HeaderType Workday_Common_Header, Put_Withholding_Tax_Rate_RequestType Put_Withholding_Tax_Rate_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Withholding_Tax_Rate_Request = Put_Withholding_Tax_Rate_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Transaction_Tax_Item_GroupsInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Transaction_Tax_Item_Groups_RequestType Get_Transaction_Tax_Item_Groups_Request;
        
        public Get_Transaction_Tax_Item_GroupsInput()
        {
        }
        
        public Get_Transaction_Tax_Item_GroupsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Transaction_Tax_Item_Groups_RequestType Get_Transaction_Tax_Item_Groups_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Transaction_Tax_Item_Groups_Request = Get_Transaction_Tax_Item_Groups_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Withholding_Tax_Item_GroupsInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Withholding_Tax_Item_Groups_RequestType Get_Withholding_Tax_Item_Groups_Request;
        
        public Get_Withholding_Tax_Item_GroupsInput()
        {
        }
        
        public Get_Withholding_Tax_Item_GroupsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Withholding_Tax_Item_Groups_RequestType Get_Withholding_Tax_Item_Groups_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Withholding_Tax_Item_Groups_Request = Get_Withholding_Tax_Item_Groups_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Default_Values_for_WorktagsInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Default_Values_for_Worktags_RequestType Get_Default_Values_for_Worktags_Request;
        
        public Get_Default_Values_for_WorktagsInput()
        {
        }
        
        public Get_Default_Values_for_WorktagsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Default_Values_for_Worktags_RequestType Get_Default_Values_for_Worktags_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Default_Values_for_Worktags_Request = Get_Default_Values_for_Worktags_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Put_Default_Values_for_WorktagInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Default_Values_for_Worktag_RequestType Put_Default_Values_for_Worktag_Request;
        
        public Put_Default_Values_for_WorktagInput()
        {
        }
        
        public Put_Default_Values_for_WorktagInput(Workday_Common_HeaderType Workday_Common_Header, Put_Default_Values_for_Worktag_RequestType Put_Default_Values_for_Worktag_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Default_Values_for_Worktag_Request = Put_Default_Values_for_Worktag_Request;
        }
    }
}
