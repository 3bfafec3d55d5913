namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Company_DefaultsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Expense_Company_Defaults_RequestType Get_Expense_Company_Defaults_Request;
        
        public Get_Expense_Company_DefaultsInput() {
        }
        
        public Get_Expense_Company_DefaultsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Company_Defaults_RequestType Get_Expense_Company_Defaults_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Company_Defaults_Request = Get_Expense_Company_Defaults_Request;
        }
    }
}
