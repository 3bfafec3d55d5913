namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Worker_RoleInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Project_Worker_Role_RequestType Put_Project_Worker_Role_Request;
        
        public Put_Project_Worker_RoleInput() {
        }
        
        public Put_Project_Worker_RoleInput(Workday_Common_HeaderType Workday_Common_Header, Put_Project_Worker_Role_RequestType Put_Project_Worker_Role_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Project_Worker_Role_Request = Put_Project_Worker_Role_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_ReportsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Expense_Reports_RequestType Get_Expense_Reports_Request;
        
        public Get_Expense_ReportsInput() {
        }
        
        public Get_Expense_ReportsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Reports_RequestType Get_Expense_Reports_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Reports_Request = Get_Expense_Reports_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Purchase_OrderInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Submit_Purchase_Order_RequestType Submit_Purchase_Order_Request;
        
        public Submit_Purchase_OrderInput() {
        }
        
        public Submit_Purchase_OrderInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Purchase_Order_RequestType Submit_Purchase_Order_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Purchase_Order_Request = Submit_Purchase_Order_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Order_ContractsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Supplier_Order_Contracts_RequestType Get_Supplier_Order_Contracts_Request;
        
        public Get_Supplier_Order_ContractsInput() {
        }
        
        public Get_Supplier_Order_ContractsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Order_Contracts_RequestType Get_Supplier_Order_Contracts_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Order_Contracts_Request = Get_Supplier_Order_Contracts_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Policy_GroupInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Expense_Policy_Group_RequestType Put_Expense_Policy_Group_Request;
        
        public Put_Expense_Policy_GroupInput() {
        }
        
        public Put_Expense_Policy_GroupInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Policy_Group_RequestType Put_Expense_Policy_Group_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Policy_Group_Request = Put_Expense_Policy_Group_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Rate_Table_RulesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Expense_Rate_Table_Rules_RequestType Get_Expense_Rate_Table_Rules_Request;
        
        public Get_Expense_Rate_Table_RulesInput() {
        }
        
        public Get_Expense_Rate_Table_RulesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Rate_Table_Rules_RequestType Get_Expense_Rate_Table_Rules_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Rate_Table_Rules_Request = Get_Expense_Rate_Table_Rules_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Rate_Table_RuleInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Expense_Rate_Table_Rule_RequestType Put_Expense_Rate_Table_Rule_Request;
        
        public Put_Expense_Rate_Table_RuleInput() {
        }
        
        public Put_Expense_Rate_Table_RuleInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Rate_Table_Rule_RequestType Put_Expense_Rate_Table_Rule_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Rate_Table_Rule_Request = Put_Expense_Rate_Table_Rule_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Rate_TablesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Expense_Rate_Tables_RequestType Get_Expense_Rate_Tables_Request;
        
        public Get_Expense_Rate_TablesInput() {
        }
        
        public Get_Expense_Rate_TablesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Rate_Tables_RequestType Get_Expense_Rate_Tables_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Rate_Tables_Request = Get_Expense_Rate_Tables_Request;
        }
    }
}
