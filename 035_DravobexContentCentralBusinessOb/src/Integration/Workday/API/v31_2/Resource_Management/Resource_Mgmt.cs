namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Credit_Card_TransactionsInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Expense_Credit_Card_Transactions_RequestType Get_Expense_Credit_Card_Transactions_Request;
        
        public Get_Expense_Credit_Card_TransactionsInput()
        {
        }
        
        public Get_Expense_Credit_Card_TransactionsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Credit_Card_Transactions_RequestType Get_Expense_Credit_Card_Transactions_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Credit_Card_Transactions_Request = Get_Expense_Credit_Card_Transactions_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Credit_Card_TransactionInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Expense_Credit_Card_Transaction_RequestType Put_Expense_Credit_Card_Transaction_Request;
        
        public Put_Expense_Credit_Card_TransactionInput()
        {
        }
        
        public Put_Expense_Credit_Card_TransactionInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Credit_Card_Transaction_RequestType Put_Expense_Credit_Card_Transaction_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Credit_Card_Transaction_Request = Put_Expense_Credit_Card_Transaction_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Company_DefaultsInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Expense_Company_Defaults_RequestType Get_Expense_Company_Defaults_Request;
        
        public Get_Expense_Company_DefaultsInput()
        {
        }
        
        public Get_Expense_Company_DefaultsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Company_Defaults_RequestType Get_Expense_Company_Defaults_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Company_Defaults_Request = Get_Expense_Company_Defaults_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Company_DefaultInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Expense_Company_Default_RequestType Put_Expense_Company_Default_Request;
        
        public Put_Expense_Company_DefaultInput()
        {
        }
        
        public Put_Expense_Company_DefaultInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Company_Default_RequestType Put_Expense_Company_Default_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Company_Default_Request = Put_Expense_Company_Default_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Item_Attribute_GroupInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Expense_Item_Attribute_Group_RequestType Put_Expense_Item_Attribute_Group_Request;
        
        public Put_Expense_Item_Attribute_GroupInput()
        {
        }
        
        public Put_Expense_Item_Attribute_GroupInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Item_Attribute_Group_RequestType Put_Expense_Item_Attribute_Group_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Item_Attribute_Group_Request = Put_Expense_Item_Attribute_Group_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Item_Attribute_GroupsInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Expense_Item_Attribute_Groups_RequestType Get_Expense_Item_Attribute_Groups_Request;
        
        public Get_Expense_Item_Attribute_GroupsInput()
        {
        }
        
        public Get_Expense_Item_Attribute_GroupsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Item_Attribute_Groups_RequestType Get_Expense_Item_Attribute_Groups_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Item_Attribute_Groups_Request = Get_Expense_Item_Attribute_Groups_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Order_ContractInput
    {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Submit_Supplier_Order_Contract_RequestType Submit_Supplier_Order_Contract_Request;
        
        public Submit_Supplier_Order_ContractInput()
        {
        }
        
        public Submit_Supplier_Order_ContractInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Supplier_Order_Contract_RequestType Submit_Supplier_Order_Contract_Request)
        {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Supplier_Order_Contract_Request = Submit_Supplier_Order_Contract_Request;
        }
    }
}
