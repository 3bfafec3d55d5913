namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management {
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    /// <remarks/>
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_ReportsInput {
        
        [MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Expense_Reports_RequestType Get_Expense_Reports_Request;
        
        public Get_Expense_ReportsInput() {
        }
        
        public Get_Expense_ReportsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Reports_RequestType Get_Expense_Reports_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Reports_Request = Get_Expense_Reports_Request;
        }
    }
}
