namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Credit_Card_TransactionsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Expense_Credit_Card_Transactions_RequestType Get_Expense_Credit_Card_Transactions_Request;
        
        public Get_Expense_Credit_Card_TransactionsInput() {
        }
        
        public Get_Expense_Credit_Card_TransactionsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Credit_Card_Transactions_RequestType Get_Expense_Credit_Card_Transactions_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Credit_Card_Transactions_Request = Get_Expense_Credit_Card_Transactions_Request;
        }
    }
}
