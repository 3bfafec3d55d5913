namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Put_Expense_Item_Attribute_GroupInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Put_Expense_Item_Attribute_Group_RequestType Put_Expense_Item_Attribute_Group_Request;
        
        public Put_Expense_Item_Attribute_GroupInput() {
        }
        
        public Put_Expense_Item_Attribute_GroupInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Item_Attribute_Group_RequestType Put_Expense_Item_Attribute_Group_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Item_Attribute_Group_Request = Put_Expense_Item_Attribute_Group_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Expense_Item_Attribute_GroupsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Expense_Item_Attribute_Groups_RequestType Get_Expense_Item_Attribute_Groups_Request;
        
        public Get_Expense_Item_Attribute_GroupsInput() {
        }
        
        public Get_Expense_Item_Attribute_GroupsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Item_Attribute_Groups_RequestType Get_Expense_Item_Attribute_Groups_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Item_Attribute_Groups_Request = Get_Expense_Item_Attribute_Groups_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Submit_Supplier_Order_ContractInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Submit_Supplier_Order_Contract_RequestType Submit_Supplier_Order_Contract_Request;
        
        public Submit_Supplier_Order_ContractInput() {
        }
        
        public Submit_Supplier_Order_ContractInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Supplier_Order_Contract_RequestType Submit_Supplier_Order_Contract_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Supplier_Order_Contract_Request = Submit_Supplier_Order_Contract_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class Get_Asset_Book_RulesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Asset_Book_Rules_RequestType Get_Asset_Book_Rules_Request;
        
        public Get_Asset_Book_RulesInput() {
        }
        
        public Get_Asset_Book_RulesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Asset_Book_Rules_RequestType Get_Asset_Book_Rules_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Asset_Book_Rules_Request = Get_Asset_Book_Rules_Request;
        }
    }
}
