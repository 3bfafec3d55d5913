namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Company_DefaultInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Expense_Company_Default_RequestType Put_Expense_Company_Default_Request;
        
        public Put_Expense_Company_DefaultInput() {
        }
        
        public Put_Expense_Company_DefaultInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Company_Default_RequestType Put_Expense_Company_Default_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Company_Default_Request = Put_Expense_Company_Default_Request;
        }
    }
}
