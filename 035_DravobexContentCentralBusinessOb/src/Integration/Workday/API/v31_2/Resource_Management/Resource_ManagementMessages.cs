namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_InvoiceInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Invoice_RequestType Submit_Supplier_Invoice_Request;
        
        public Submit_Supplier_InvoiceInput() {
        }
        
        public Submit_Supplier_InvoiceInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Supplier_Invoice_RequestType Submit_Supplier_Invoice_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Supplier_Invoice_Request = Submit_Supplier_Invoice_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_InvoiceOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Invoice_ResponseType Submit_Supplier_Invoice_Response;
        
        public Submit_Supplier_InvoiceOutput() {
        }
        
        public Submit_Supplier_InvoiceOutput(Submit_Supplier_Invoice_ResponseType Submit_Supplier_Invoice_Response) {
            this.Submit_Supplier_Invoice_Response = Submit_Supplier_Invoice_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_CategoriesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Resource_Categories_RequestType Get_Resource_Categories_Request;
        
        public Get_Resource_CategoriesInput() {
        }
        
        public Get_Resource_CategoriesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Resource_Categories_RequestType Get_Resource_Categories_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Resource_Categories_Request = Get_Resource_Categories_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_CategoriesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Resource_Categories_ResponseType Get_Resource_Categories_Response;
        
        public Get_Resource_CategoriesOutput() {
        }
        
        public Get_Resource_CategoriesOutput(Get_Resource_Categories_ResponseType Get_Resource_Categories_Response) {
            this.Get_Resource_Categories_Response = Get_Resource_Categories_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Resource_CategoryInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Resource_Category_RequestType Put_Resource_Category_Request;
        
        public Put_Resource_CategoryInput() {
        }
        
        public Put_Resource_CategoryInput(Workday_Common_HeaderType Workday_Common_Header, Put_Resource_Category_RequestType Put_Resource_Category_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Resource_Category_Request = Put_Resource_Category_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Resource_CategoryOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Resource_Category_ResponseType Put_Resource_Category_Response;
        
        public Put_Resource_CategoryOutput() {
        }
        
        public Put_Resource_CategoryOutput(Put_Resource_Category_ResponseType Put_Resource_Category_Response) {
            this.Put_Resource_Category_Response = Put_Resource_Category_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_Item_GroupsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Purchase_Item_Groups_RequestType Get_Purchase_Item_Groups_Request;
        
        public Get_Purchase_Item_GroupsInput() {
        }
        
        public Get_Purchase_Item_GroupsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Purchase_Item_Groups_RequestType Get_Purchase_Item_Groups_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Purchase_Item_Groups_Request = Get_Purchase_Item_Groups_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_Item_GroupsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Purchase_Item_Groups_ResponseType Get_Purchase_Item_Groups_Response;
        
        public Get_Purchase_Item_GroupsOutput() {
        }
        
        public Get_Purchase_Item_GroupsOutput(Get_Purchase_Item_Groups_ResponseType Get_Purchase_Item_Groups_Response) {
            this.Get_Purchase_Item_Groups_Response = Get_Purchase_Item_Groups_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Purchase_Item_GroupInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Purchase_Item_Group_RequestType Put_Purchase_Item_Group_Request;
        
        public Put_Purchase_Item_GroupInput() {
        }
        
        public Put_Purchase_Item_GroupInput(Workday_Common_HeaderType Workday_Common_Header, Put_Purchase_Item_Group_RequestType Put_Purchase_Item_Group_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Purchase_Item_Group_Request = Put_Purchase_Item_Group_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Purchase_Item_GroupOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Purchase_Item_Group_ResponseType Put_Purchase_Item_Group_Response;
        
        public Put_Purchase_Item_GroupOutput() {
        }
        
        public Put_Purchase_Item_GroupOutput(Put_Purchase_Item_Group_ResponseType Put_Purchase_Item_Group_Response) {
            this.Put_Purchase_Item_Group_Response = Put_Purchase_Item_Group_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_ItemsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Items_RequestType Get_Expense_Items_Request;
        
        public Get_Expense_ItemsInput() {
        }
        
        public Get_Expense_ItemsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Items_RequestType Get_Expense_Items_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Items_Request = Get_Expense_Items_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_ItemsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Items_ResponseType Get_Expense_Items_Response;
        
        public Get_Expense_ItemsOutput() {
        }
        
        public Get_Expense_ItemsOutput(Get_Expense_Items_ResponseType Get_Expense_Items_Response) {
            this.Get_Expense_Items_Response = Get_Expense_Items_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_ItemsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Purchase_Items_RequestType Get_Purchase_Items_Request;
        
        public Get_Purchase_ItemsInput() {
        }
        
        public Get_Purchase_ItemsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Purchase_Items_RequestType Get_Purchase_Items_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Purchase_Items_Request = Get_Purchase_Items_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_ItemsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Purchase_Items_ResponseType Get_Purchase_Items_Response;
        
        public Get_Purchase_ItemsOutput() {
        }
        
        public Get_Purchase_ItemsOutput(Get_Purchase_Items_ResponseType Get_Purchase_Items_Response) {
            this.Get_Purchase_Items_Response = Get_Purchase_Items_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Purchase_ItemInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Purchase_Item_RequestType Put_Purchase_Item_Request;
        
        public Put_Purchase_ItemInput() {
        }
        
        public Put_Purchase_ItemInput(Workday_Common_HeaderType Workday_Common_Header, Put_Purchase_Item_RequestType Put_Purchase_Item_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Purchase_Item_Request = Put_Purchase_Item_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Purchase_ItemOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Purchase_Item_ResponseType Put_Purchase_Item_Response;
        
        public Put_Purchase_ItemOutput() {
        }
        
        public Put_Purchase_ItemOutput(Put_Purchase_Item_ResponseType Put_Purchase_Item_Response) {
            this.Put_Purchase_Item_Response = Put_Purchase_Item_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_ItemInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Item_RequestType Put_Expense_Item_Request;
        
        public Put_Expense_ItemInput() {
        }
        
        public Put_Expense_ItemInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Item_RequestType Put_Expense_Item_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Item_Request = Put_Expense_Item_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_ItemOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Item_ResponseType Put_Expense_Item_Response;
        
        public Put_Expense_ItemOutput() {
        }
        
        public Put_Expense_ItemOutput(Put_Expense_Item_ResponseType Put_Expense_Item_Response) {
            this.Put_Expense_Item_Response = Put_Expense_Item_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_SuppliersInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Suppliers_RequestType Get_Suppliers_Request;
        
        public Get_SuppliersInput() {
        }
        
        public Get_SuppliersInput(Workday_Common_HeaderType Workday_Common_Header, Get_Suppliers_RequestType Get_Suppliers_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Suppliers_Request = Get_Suppliers_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_SuppliersOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Suppliers_ResponseType Get_Suppliers_Response;
        
        public Get_SuppliersOutput() {
        }
        
        public Get_SuppliersOutput(Get_Suppliers_ResponseType Get_Suppliers_Response) {
            this.Get_Suppliers_Response = Get_Suppliers_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_SupplierInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_RequestType Put_Supplier_Request;
        
        public Put_SupplierInput() {
        }
        
        public Put_SupplierInput(Workday_Common_HeaderType Workday_Common_Header, Put_Supplier_RequestType Put_Supplier_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Supplier_Request = Put_Supplier_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_SupplierOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_ResponseType Put_Supplier_Response;
        
        public Put_SupplierOutput() {
        }
        
        public Put_SupplierOutput(Put_Supplier_ResponseType Put_Supplier_Response) {
            this.Put_Supplier_Response = Put_Supplier_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Invoice_AdjustmentInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Invoice_Adjustment_RequestType Submit_Supplier_Invoice_Adjustment_Request;
        
        public Submit_Supplier_Invoice_AdjustmentInput() {
        }
        
        public Submit_Supplier_Invoice_AdjustmentInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Supplier_Invoice_Adjustment_RequestType Submit_Supplier_Invoice_Adjustment_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Supplier_Invoice_Adjustment_Request = Submit_Supplier_Invoice_Adjustment_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Invoice_AdjustmentOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Invoice_Adjustment_ResponseType Submit_Supplier_Invoice_Adjustment_Response;
        
        public Submit_Supplier_Invoice_AdjustmentOutput() {
        }
        
        public Submit_Supplier_Invoice_AdjustmentOutput(Submit_Supplier_Invoice_Adjustment_ResponseType Submit_Supplier_Invoice_Adjustment_Response) {
            this.Submit_Supplier_Invoice_Adjustment_Response = Submit_Supplier_Invoice_Adjustment_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Item_GroupsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Item_Groups_RequestType Get_Expense_Item_Groups_Request;
        
        public Get_Expense_Item_GroupsInput() {
        }
        
        public Get_Expense_Item_GroupsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Item_Groups_RequestType Get_Expense_Item_Groups_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Item_Groups_Request = Get_Expense_Item_Groups_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Item_GroupsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Item_Groups_ResponseType Get_Expense_Item_Groups_Response;
        
        public Get_Expense_Item_GroupsOutput() {
        }
        
        public Get_Expense_Item_GroupsOutput(Get_Expense_Item_Groups_ResponseType Get_Expense_Item_Groups_Response) {
            this.Get_Expense_Item_Groups_Response = Get_Expense_Item_Groups_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Item_GroupInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Item_Group_RequestType Put_Expense_Item_Group_Request;
        
        public Put_Expense_Item_GroupInput() {
        }
        
        public Put_Expense_Item_GroupInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Item_Group_RequestType Put_Expense_Item_Group_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Item_Group_Request = Put_Expense_Item_Group_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Item_GroupOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Item_Group_ResponseType Put_Expense_Item_Group_Response;
        
        public Put_Expense_Item_GroupOutput() {
        }
        
        public Put_Expense_Item_GroupOutput(Put_Expense_Item_Group_ResponseType Put_Expense_Item_Group_Response) {
            this.Put_Expense_Item_Group_Response = Put_Expense_Item_Group_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Supplier_InvoiceInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Supplier_Invoice_RequestType Cancel_Supplier_Invoice_Request;
        
        public Cancel_Supplier_InvoiceInput() {
        }
        
        public Cancel_Supplier_InvoiceInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Supplier_Invoice_RequestType Cancel_Supplier_Invoice_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Supplier_Invoice_Request = Cancel_Supplier_Invoice_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Supplier_InvoiceOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Supplier_Invoice_ResponseType Cancel_Supplier_Invoice_Response;
        
        public Cancel_Supplier_InvoiceOutput() {
        }
        
        public Cancel_Supplier_InvoiceOutput(Cancel_Supplier_Invoice_ResponseType Cancel_Supplier_Invoice_Response) {
            this.Cancel_Supplier_Invoice_Response = Cancel_Supplier_Invoice_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Supplier_Invoice_AdjustmentInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Supplier_Invoice_Adjustment_RequestType Cancel_Supplier_Invoice_Adjustment_Request;
        
        public Cancel_Supplier_Invoice_AdjustmentInput() {
        }
        
        public Cancel_Supplier_Invoice_AdjustmentInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Supplier_Invoice_Adjustment_RequestType Cancel_Supplier_Invoice_Adjustment_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Supplier_Invoice_Adjustment_Request = Cancel_Supplier_Invoice_Adjustment_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Supplier_Invoice_AdjustmentOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Supplier_Invoice_Adjustment_ResponseType Cancel_Supplier_Invoice_Adjustment_Response;
        
        public Cancel_Supplier_Invoice_AdjustmentOutput() {
        }
        
        public Cancel_Supplier_Invoice_AdjustmentOutput(Cancel_Supplier_Invoice_Adjustment_ResponseType Cancel_Supplier_Invoice_Adjustment_Response) {
            this.Cancel_Supplier_Invoice_Adjustment_Response = Cancel_Supplier_Invoice_Adjustment_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_PO_for_PO_Issue_OutboundInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_PO_for_PO_Issue_Outbound_RequestType Get_PO_for_PO_Issue_Outbound_Request;
        
        public Get_PO_for_PO_Issue_OutboundInput() {
        }
        
        public Get_PO_for_PO_Issue_OutboundInput(Workday_Common_HeaderType Workday_Common_Header, Get_PO_for_PO_Issue_Outbound_RequestType Get_PO_for_PO_Issue_Outbound_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_PO_for_PO_Issue_Outbound_Request = Get_PO_for_PO_Issue_Outbound_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_PO_for_PO_Issue_OutboundOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_PO_for_PO_Issue_Outbound_ResponseType Get_PO_for_PO_Issue_Outbound_Response;
        
        public Get_PO_for_PO_Issue_OutboundOutput() {
        }
        
        public Get_PO_for_PO_Issue_OutboundOutput(Get_PO_for_PO_Issue_Outbound_ResponseType Get_PO_for_PO_Issue_Outbound_Response) {
            this.Get_PO_for_PO_Issue_Outbound_Response = Get_PO_for_PO_Issue_Outbound_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_CategoriesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Categories_RequestType Get_Supplier_Categories_Request;
        
        public Get_Supplier_CategoriesInput() {
        }
        
        public Get_Supplier_CategoriesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Categories_RequestType Get_Supplier_Categories_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Categories_Request = Get_Supplier_Categories_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_CategoriesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Categories_ResponseType Get_Supplier_Categories_Response;
        
        public Get_Supplier_CategoriesOutput() {
        }
        
        public Get_Supplier_CategoriesOutput(Get_Supplier_Categories_ResponseType Get_Supplier_Categories_Response) {
            this.Get_Supplier_Categories_Response = Get_Supplier_Categories_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_CategoryInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_Category_RequestType Put_Supplier_Category_Request;
        
        public Put_Supplier_CategoryInput() {
        }
        
        public Put_Supplier_CategoryInput(Workday_Common_HeaderType Workday_Common_Header, Put_Supplier_Category_RequestType Put_Supplier_Category_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Supplier_Category_Request = Put_Supplier_Category_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_CategoryOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_Category_ResponseType Put_Supplier_Category_Response;
        
        public Put_Supplier_CategoryOutput() {
        }
        
        public Put_Supplier_CategoryOutput(Put_Supplier_Category_ResponseType Put_Supplier_Category_Response) {
            this.Put_Supplier_Category_Response = Put_Supplier_Category_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_GroupInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_Group_RequestType Put_Supplier_Group_Request;
        
        public Put_Supplier_GroupInput() {
        }
        
        public Put_Supplier_GroupInput(Workday_Common_HeaderType Workday_Common_Header, Put_Supplier_Group_RequestType Put_Supplier_Group_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Supplier_Group_Request = Put_Supplier_Group_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_GroupOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_Group_ResponseType Put_Supplier_Group_Response;
        
        public Put_Supplier_GroupOutput() {
        }
        
        public Put_Supplier_GroupOutput(Put_Supplier_Group_ResponseType Put_Supplier_Group_Response) {
            this.Put_Supplier_Group_Response = Put_Supplier_Group_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_GroupsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Groups_RequestType Get_Supplier_Groups_Request;
        
        public Get_Supplier_GroupsInput() {
        }
        
        public Get_Supplier_GroupsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Groups_RequestType Get_Supplier_Groups_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Groups_Request = Get_Supplier_Groups_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_GroupsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Groups_ResponseType Get_Supplier_Groups_Response;
        
        public Get_Supplier_GroupsOutput() {
        }
        
        public Get_Supplier_GroupsOutput(Get_Supplier_Groups_ResponseType Get_Supplier_Groups_Response) {
            this.Get_Supplier_Groups_Response = Get_Supplier_Groups_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Catalog_LoadInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Catalog_Load_RequestType Submit_Catalog_Load_Request;
        
        public Submit_Catalog_LoadInput() {
        }
        
        public Submit_Catalog_LoadInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Catalog_Load_RequestType Submit_Catalog_Load_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Catalog_Load_Request = Submit_Catalog_Load_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Catalog_LoadOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Catalog_Load_ResponseType Submit_Catalog_Load_Response;
        
        public Submit_Catalog_LoadOutput() {
        }
        
        public Submit_Catalog_LoadOutput(Submit_Catalog_Load_ResponseType Submit_Catalog_Load_Response) {
            this.Submit_Catalog_Load_Response = Submit_Catalog_Load_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_TimesheetsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Timesheets_RequestType Get_Timesheets_Request;
        
        public Get_TimesheetsInput() {
        }
        
        public Get_TimesheetsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Timesheets_RequestType Get_Timesheets_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Timesheets_Request = Get_Timesheets_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_TimesheetsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Timesheets_ResponseType Get_Timesheets_Response;
        
        public Get_TimesheetsOutput() {
        }
        
        public Get_TimesheetsOutput(Get_Timesheets_ResponseType Get_Timesheets_Response) {
            this.Get_Timesheets_Response = Get_Timesheets_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Corporate_Credit_Card_AccountsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Corporate_Credit_Card_Accounts_RequestType Get_Corporate_Credit_Card_Accounts_Request;
        
        public Get_Corporate_Credit_Card_AccountsInput() {
        }
        
        public Get_Corporate_Credit_Card_AccountsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Corporate_Credit_Card_Accounts_RequestType Get_Corporate_Credit_Card_Accounts_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Corporate_Credit_Card_Accounts_Request = Get_Corporate_Credit_Card_Accounts_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Corporate_Credit_Card_AccountsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Corporate_Credit_Card_Accounts_ResponseType Get_Corporate_Credit_Card_Accounts_Response;
        
        public Get_Corporate_Credit_Card_AccountsOutput() {
        }
        
        public Get_Corporate_Credit_Card_AccountsOutput(Get_Corporate_Credit_Card_Accounts_ResponseType Get_Corporate_Credit_Card_Accounts_Response) {
            this.Get_Corporate_Credit_Card_Accounts_Response = Get_Corporate_Credit_Card_Accounts_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Corporate_Credit_Card_AccountInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Corporate_Credit_Card_Account_RequestType Put_Corporate_Credit_Card_Account_Request;
        
        public Put_Corporate_Credit_Card_AccountInput() {
        }
        
        public Put_Corporate_Credit_Card_AccountInput(Workday_Common_HeaderType Workday_Common_Header, Put_Corporate_Credit_Card_Account_RequestType Put_Corporate_Credit_Card_Account_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Corporate_Credit_Card_Account_Request = Put_Corporate_Credit_Card_Account_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Corporate_Credit_Card_AccountOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Corporate_Credit_Card_Account_ResponseType Put_Corporate_Credit_Card_Account_Response;
        
        public Put_Corporate_Credit_Card_AccountOutput() {
        }
        
        public Put_Corporate_Credit_Card_AccountOutput(Put_Corporate_Credit_Card_Account_ResponseType Put_Corporate_Credit_Card_Account_Response) {
            this.Put_Corporate_Credit_Card_Account_Response = Put_Corporate_Credit_Card_Account_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Credit_CardsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Credit_Cards_RequestType Get_Expense_Credit_Cards_Request;
        
        public Get_Expense_Credit_CardsInput() {
        }
        
        public Get_Expense_Credit_CardsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Credit_Cards_RequestType Get_Expense_Credit_Cards_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Credit_Cards_Request = Get_Expense_Credit_Cards_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Credit_CardsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Credit_Cards_ResponseType Get_Expense_Credit_Cards_Response;
        
        public Get_Expense_Credit_CardsOutput() {
        }
        
        public Get_Expense_Credit_CardsOutput(Get_Expense_Credit_Cards_ResponseType Get_Expense_Credit_Cards_Response) {
            this.Get_Expense_Credit_Cards_Response = Get_Expense_Credit_Cards_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Credit_CardInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Credit_Card_RequestType Put_Expense_Credit_Card_Request;
        
        public Put_Expense_Credit_CardInput() {
        }
        
        public Put_Expense_Credit_CardInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Credit_Card_RequestType Put_Expense_Credit_Card_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Credit_Card_Request = Put_Expense_Credit_Card_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Credit_CardOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Credit_Card_ResponseType Put_Expense_Credit_Card_Response;
        
        public Put_Expense_Credit_CardOutput() {
        }
        
        public Put_Expense_Credit_CardOutput(Put_Expense_Credit_Card_ResponseType Put_Expense_Credit_Card_Response) {
            this.Put_Expense_Credit_Card_Response = Put_Expense_Credit_Card_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Business_Entity_ContactsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Business_Entity_Contacts_RequestType Get_Business_Entity_Contacts_Request;
        
        public Get_Business_Entity_ContactsInput() {
        }
        
        public Get_Business_Entity_ContactsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Business_Entity_Contacts_RequestType Get_Business_Entity_Contacts_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Business_Entity_Contacts_Request = Get_Business_Entity_Contacts_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Business_Entity_ContactsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Business_Entity_Contacts_ResponseType Get_Business_Entity_Contacts_Response;
        
        public Get_Business_Entity_ContactsOutput() {
        }
        
        public Get_Business_Entity_ContactsOutput(Get_Business_Entity_Contacts_ResponseType Get_Business_Entity_Contacts_Response) {
            this.Get_Business_Entity_Contacts_Response = Get_Business_Entity_Contacts_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Business_Entity_ContactInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Business_Entity_Contact_RequestType Put_Business_Entity_Contact_Request;
        
        public Put_Business_Entity_ContactInput() {
        }
        
        public Put_Business_Entity_ContactInput(Workday_Common_HeaderType Workday_Common_Header, Put_Business_Entity_Contact_RequestType Put_Business_Entity_Contact_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Business_Entity_Contact_Request = Put_Business_Entity_Contact_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Business_Entity_ContactOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Business_Entity_Contact_ResponseType Put_Business_Entity_Contact_Response;
        
        public Put_Business_Entity_ContactOutput() {
        }
        
        public Put_Business_Entity_ContactOutput(Put_Business_Entity_Contact_ResponseType Put_Business_Entity_Contact_Response) {
            this.Put_Business_Entity_Contact_Response = Put_Business_Entity_Contact_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_InvoicesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Invoices_RequestType Get_Supplier_Invoices_Request;
        
        public Get_Supplier_InvoicesInput() {
        }
        
        public Get_Supplier_InvoicesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Invoices_RequestType Get_Supplier_Invoices_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Invoices_Request = Get_Supplier_Invoices_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_InvoicesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Invoices_ResponseType Get_Supplier_Invoices_Response;
        
        public Get_Supplier_InvoicesOutput() {
        }
        
        public Get_Supplier_InvoicesOutput(Get_Supplier_Invoices_ResponseType Get_Supplier_Invoices_Response) {
            this.Get_Supplier_Invoices_Response = Get_Supplier_Invoices_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Invoice_AdjustmentsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Invoice_Adjustments_ResponseType Get_Supplier_Invoice_Adjustments_Response;
        
        public Get_Supplier_Invoice_AdjustmentsOutput() {
        }
        
        public Get_Supplier_Invoice_AdjustmentsOutput(Get_Supplier_Invoice_Adjustments_ResponseType Get_Supplier_Invoice_Adjustments_Response) {
            this.Get_Supplier_Invoice_Adjustments_Response = Get_Supplier_Invoice_Adjustments_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Catalog_LoadsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Catalog_Loads_RequestType Get_Catalog_Loads_Request;
        
        public Get_Catalog_LoadsInput() {
        }
        
        public Get_Catalog_LoadsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Catalog_Loads_RequestType Get_Catalog_Loads_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Catalog_Loads_Request = Get_Catalog_Loads_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Catalog_LoadsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Catalog_Loads_ResponseType Get_Catalog_Loads_Response;
        
        public Get_Catalog_LoadsOutput() {
        }
        
        public Get_Catalog_LoadsOutput(Get_Catalog_Loads_ResponseType Get_Catalog_Loads_Response) {
            this.Get_Catalog_Loads_Response = Get_Catalog_Loads_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Invoice_HistoriesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Invoice_Histories_ResponseType Get_Supplier_Invoice_Histories_Response;
        
        public Get_Supplier_Invoice_HistoriesOutput() {
        }
        
        public Get_Supplier_Invoice_HistoriesOutput(Get_Supplier_Invoice_Histories_ResponseType Get_Supplier_Invoice_Histories_Response) {
            this.Get_Supplier_Invoice_Histories_Response = Get_Supplier_Invoice_Histories_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_Invoice_HistoryInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_Invoice_History_RequestType Put_Supplier_Invoice_History_Request;
        
        public Put_Supplier_Invoice_HistoryInput() {
        }
        
        public Put_Supplier_Invoice_HistoryInput(Workday_Common_HeaderType Workday_Common_Header, Put_Supplier_Invoice_History_RequestType Put_Supplier_Invoice_History_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Supplier_Invoice_History_Request = Put_Supplier_Invoice_History_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_Invoice_HistoryOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_Invoice_History_ResponseType Put_Supplier_Invoice_History_Response;
        
        public Put_Supplier_Invoice_HistoryOutput() {
        }
        
        public Put_Supplier_Invoice_HistoryOutput(Put_Supplier_Invoice_History_ResponseType Put_Supplier_Invoice_History_Response) {
            this.Put_Supplier_Invoice_History_Response = Put_Supplier_Invoice_History_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_Worker_RolesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Worker_Roles_RequestType Get_Project_Worker_Roles_Request;
        
        public Get_Project_Worker_RolesInput() {
        }
        
        public Get_Project_Worker_RolesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Worker_Roles_RequestType Get_Project_Worker_Roles_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Worker_Roles_Request = Get_Project_Worker_Roles_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_Worker_RolesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Worker_Roles_ResponseType Get_Project_Worker_Roles_Response;
        
        public Get_Project_Worker_RolesOutput() {
        }
        
        public Get_Project_Worker_RolesOutput(Get_Project_Worker_Roles_ResponseType Get_Project_Worker_Roles_Response) {
            this.Get_Project_Worker_Roles_Response = Get_Project_Worker_Roles_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Worker_RoleOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Worker_Role_ResponseType Put_Project_Worker_Role_Response;
        
        public Put_Project_Worker_RoleOutput() {
        }
        
        public Put_Project_Worker_RoleOutput(Put_Project_Worker_Role_ResponseType Put_Project_Worker_Role_Response) {
            this.Put_Project_Worker_Role_Response = Put_Project_Worker_Role_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_TasksInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Tasks_RequestType Get_Project_Tasks_Request;
        
        public Get_Project_TasksInput() {
        }
        
        public Get_Project_TasksInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Tasks_RequestType Get_Project_Tasks_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Tasks_Request = Get_Project_Tasks_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_TasksOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Tasks_ResponseType Get_Project_Tasks_Response;
        
        public Get_Project_TasksOutput() {
        }
        
        public Get_Project_TasksOutput(Get_Project_Tasks_ResponseType Get_Project_Tasks_Response) {
            this.Get_Project_Tasks_Response = Get_Project_Tasks_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_TaskInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Task_RequestType Put_Project_Task_Request;
        
        public Put_Project_TaskInput() {
        }
        
        public Put_Project_TaskInput(Workday_Common_HeaderType Workday_Common_Header, Put_Project_Task_RequestType Put_Project_Task_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Project_Task_Request = Put_Project_Task_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_TaskOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Task_ResponseType Put_Project_Task_Response;
        
        public Put_Project_TaskOutput() {
        }
        
        public Put_Project_TaskOutput(Put_Project_Task_ResponseType Put_Project_Task_Response) {
            this.Put_Project_Task_Response = Put_Project_Task_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_PhasesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Phases_RequestType Get_Project_Phases_Request;
        
        public Get_Project_PhasesInput() {
        }
        
        public Get_Project_PhasesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Phases_RequestType Get_Project_Phases_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Phases_Request = Get_Project_Phases_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_PhasesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Phases_ResponseType Get_Project_Phases_Response;
        
        public Get_Project_PhasesOutput() {
        }
        
        public Get_Project_PhasesOutput(Get_Project_Phases_ResponseType Get_Project_Phases_Response) {
            this.Get_Project_Phases_Response = Get_Project_Phases_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_PhaseInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Phase_RequestType Put_Project_Phase_Request;
        
        public Put_Project_PhaseInput() {
        }
        
        public Put_Project_PhaseInput(Workday_Common_HeaderType Workday_Common_Header, Put_Project_Phase_RequestType Put_Project_Phase_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Project_Phase_Request = Put_Project_Phase_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_PhaseOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Phase_ResponseType Put_Project_Phase_Response;
        
        public Put_Project_PhaseOutput() {
        }
        
        public Put_Project_PhaseOutput(Put_Project_Phase_ResponseType Put_Project_Phase_Response) {
            this.Put_Project_Phase_Response = Put_Project_Phase_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Expense_ReportInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Expense_Report_RequestType Submit_Expense_Report_Request;
        
        public Submit_Expense_ReportInput() {
        }
        
        public Submit_Expense_ReportInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Expense_Report_RequestType Submit_Expense_Report_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Expense_Report_Request = Submit_Expense_Report_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Expense_ReportOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Expense_Report_ResponseType Submit_Expense_Report_Response;
        
        public Submit_Expense_ReportOutput() {
        }
        
        public Submit_Expense_ReportOutput(Submit_Expense_Report_ResponseType Submit_Expense_Report_Response) {
            this.Submit_Expense_Report_Response = Submit_Expense_Report_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_ReportsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Reports_ResponseType Get_Expense_Reports_Response;
        
        public Get_Expense_ReportsOutput() {
        }
        
        public Get_Expense_ReportsOutput(Get_Expense_Reports_ResponseType Get_Expense_Reports_Response) {
            this.Get_Expense_Reports_Response = Get_Expense_Reports_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Expense_ReportInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Expense_Report_RequestType Cancel_Expense_Report_Request;
        
        public Cancel_Expense_ReportInput() {
        }
        
        public Cancel_Expense_ReportInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Expense_Report_RequestType Cancel_Expense_Report_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Expense_Report_Request = Cancel_Expense_Report_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Expense_ReportOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Expense_Report_ResponseType Cancel_Expense_Report_Response;
        
        public Cancel_Expense_ReportOutput() {
        }
        
        public Cancel_Expense_ReportOutput(Cancel_Expense_Report_ResponseType Cancel_Expense_Report_Response) {
            this.Cancel_Expense_Report_Response = Cancel_Expense_Report_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Purchase_OrderInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Purchase_Order_RequestType Submit_Purchase_Order_Request;
        
        public Submit_Purchase_OrderInput() {
        }
        
        public Submit_Purchase_OrderInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Purchase_Order_RequestType Submit_Purchase_Order_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Purchase_Order_Request = Submit_Purchase_Order_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Purchase_OrderOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Purchase_Order_ResponseType Submit_Purchase_Order_Response;
        
        public Submit_Purchase_OrderOutput() {
        }
        
        public Submit_Purchase_OrderOutput(Submit_Purchase_Order_ResponseType Submit_Purchase_Order_Response) {
            this.Submit_Purchase_Order_Response = Submit_Purchase_Order_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Order_ContractsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Order_Contracts_RequestType Get_Supplier_Order_Contracts_Request;
        
        public Get_Supplier_Order_ContractsInput() {
        }
        
        public Get_Supplier_Order_ContractsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Order_Contracts_RequestType Get_Supplier_Order_Contracts_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Order_Contracts_Request = Get_Supplier_Order_Contracts_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Order_ContractsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Order_Contracts_ResponseType Get_Supplier_Order_Contracts_Response;
        
        public Get_Supplier_Order_ContractsOutput() {
        }
        
        public Get_Supplier_Order_ContractsOutput(Get_Supplier_Order_Contracts_ResponseType Get_Supplier_Order_Contracts_Response) {
            this.Get_Supplier_Order_Contracts_Response = Get_Supplier_Order_Contracts_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_OrdersInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Purchase_Orders_RequestType Get_Purchase_Orders_Request;
        
        public Get_Purchase_OrdersInput() {
        }
        
        public Get_Purchase_OrdersInput(Workday_Common_HeaderType Workday_Common_Header, Get_Purchase_Orders_RequestType Get_Purchase_Orders_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Purchase_Orders_Request = Get_Purchase_Orders_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_OrdersOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Purchase_Orders_ResponseType Get_Purchase_Orders_Response;
        
        public Get_Purchase_OrdersOutput() {
        }
        
        public Get_Purchase_OrdersOutput(Get_Purchase_Orders_ResponseType Get_Purchase_Orders_Response) {
            this.Get_Purchase_Orders_Response = Get_Purchase_Orders_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Policy_GroupsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Policy_Groups_RequestType Get_Expense_Policy_Groups_Request;
        
        public Get_Expense_Policy_GroupsInput() {
        }
        
        public Get_Expense_Policy_GroupsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Policy_Groups_RequestType Get_Expense_Policy_Groups_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Policy_Groups_Request = Get_Expense_Policy_Groups_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Policy_GroupsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Policy_Groups_ResponseType Get_Expense_Policy_Groups_Response;
        
        public Get_Expense_Policy_GroupsOutput() {
        }
        
        public Get_Expense_Policy_GroupsOutput(Get_Expense_Policy_Groups_ResponseType Get_Expense_Policy_Groups_Response) {
            this.Get_Expense_Policy_Groups_Response = Get_Expense_Policy_Groups_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Policy_GroupInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Policy_Group_RequestType Put_Expense_Policy_Group_Request;
        
        public Put_Expense_Policy_GroupInput() {
        }
        
        public Put_Expense_Policy_GroupInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Policy_Group_RequestType Put_Expense_Policy_Group_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Policy_Group_Request = Put_Expense_Policy_Group_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Policy_GroupOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Policy_Group_ResponseType Put_Expense_Policy_Group_Response;
        
        public Put_Expense_Policy_GroupOutput() {
        }
        
        public Put_Expense_Policy_GroupOutput(Put_Expense_Policy_Group_ResponseType Put_Expense_Policy_Group_Response) {
            this.Put_Expense_Policy_Group_Response = Put_Expense_Policy_Group_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Rate_Table_RulesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Rate_Table_Rules_RequestType Get_Expense_Rate_Table_Rules_Request;
        
        public Get_Expense_Rate_Table_RulesInput() {
        }
        
        public Get_Expense_Rate_Table_RulesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Rate_Table_Rules_RequestType Get_Expense_Rate_Table_Rules_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Rate_Table_Rules_Request = Get_Expense_Rate_Table_Rules_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Rate_Table_RulesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Rate_Table_Rules_ResponseType Get_Expense_Rate_Table_Rules_Response;
        
        public Get_Expense_Rate_Table_RulesOutput() {
        }
        
        public Get_Expense_Rate_Table_RulesOutput(Get_Expense_Rate_Table_Rules_ResponseType Get_Expense_Rate_Table_Rules_Response) {
            this.Get_Expense_Rate_Table_Rules_Response = Get_Expense_Rate_Table_Rules_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Rate_Table_RuleInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Rate_Table_Rule_RequestType Put_Expense_Rate_Table_Rule_Request;
        
        public Put_Expense_Rate_Table_RuleInput() {
        }
        
        public Put_Expense_Rate_Table_RuleInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Rate_Table_Rule_RequestType Put_Expense_Rate_Table_Rule_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Rate_Table_Rule_Request = Put_Expense_Rate_Table_Rule_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Rate_Table_RuleOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Rate_Table_Rule_ResponseType Put_Expense_Rate_Table_Rule_Response;
        
        public Put_Expense_Rate_Table_RuleOutput() {
        }
        
        public Put_Expense_Rate_Table_RuleOutput(Put_Expense_Rate_Table_Rule_ResponseType Put_Expense_Rate_Table_Rule_Response) {
            this.Put_Expense_Rate_Table_Rule_Response = Put_Expense_Rate_Table_Rule_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Rate_TablesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Rate_Tables_RequestType Get_Expense_Rate_Tables_Request;
        
        public Get_Expense_Rate_TablesInput() {
        }
        
        public Get_Expense_Rate_TablesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Rate_Tables_RequestType Get_Expense_Rate_Tables_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Rate_Tables_Request = Get_Expense_Rate_Tables_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Rate_TablesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Rate_Tables_ResponseType Get_Expense_Rate_Tables_Response;
        
        public Get_Expense_Rate_TablesOutput() {
        }
        
        public Get_Expense_Rate_TablesOutput(Get_Expense_Rate_Tables_ResponseType Get_Expense_Rate_Tables_Response) {
            this.Get_Expense_Rate_Tables_Response = Get_Expense_Rate_Tables_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Spend_Category_HierarchyInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Spend_Category_Hierarchy_RequestType Put_Spend_Category_Hierarchy_Request;
        
        public Put_Spend_Category_HierarchyInput() {
        }
        
        public Put_Spend_Category_HierarchyInput(Workday_Common_HeaderType Workday_Common_Header, Put_Spend_Category_Hierarchy_RequestType Put_Spend_Category_Hierarchy_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Spend_Category_Hierarchy_Request = Put_Spend_Category_Hierarchy_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Spend_Category_HierarchyOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Spend_Category_Hierarchy_ResponseType Put_Spend_Category_Hierarchy_Response;
        
        public Put_Spend_Category_HierarchyOutput() {
        }
        
        public Put_Spend_Category_HierarchyOutput(Put_Spend_Category_Hierarchy_ResponseType Put_Spend_Category_Hierarchy_Response) {
            this.Put_Spend_Category_Hierarchy_Response = Put_Spend_Category_Hierarchy_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Spend_Category_HierarchiesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Spend_Category_Hierarchies_RequestType Get_Spend_Category_Hierarchies_Request;
        
        public Get_Spend_Category_HierarchiesInput() {
        }
        
        public Get_Spend_Category_HierarchiesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Spend_Category_Hierarchies_RequestType Get_Spend_Category_Hierarchies_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Spend_Category_Hierarchies_Request = Get_Spend_Category_Hierarchies_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Spend_Category_HierarchiesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Spend_Category_Hierarchies_ResponseType Get_Spend_Category_Hierarchies_Response;
        
        public Get_Spend_Category_HierarchiesOutput() {
        }
        
        public Get_Spend_Category_HierarchiesOutput(Get_Spend_Category_Hierarchies_ResponseType Get_Spend_Category_Hierarchies_Response) {
            this.Get_Spend_Category_Hierarchies_Response = Get_Spend_Category_Hierarchies_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Expense_Report_for_ApplicantInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Expense_Report_for_Applicant_RequestType Submit_Expense_Report_for_Applicant_Request;
        
        public Submit_Expense_Report_for_ApplicantInput() {
        }
        
        public Submit_Expense_Report_for_ApplicantInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Expense_Report_for_Applicant_RequestType Submit_Expense_Report_for_Applicant_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Expense_Report_for_Applicant_Request = Submit_Expense_Report_for_Applicant_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Expense_Report_for_ApplicantOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Expense_Report_for_Applicant_ResponseType Submit_Expense_Report_for_Applicant_Response;
        
        public Submit_Expense_Report_for_ApplicantOutput() {
        }
        
        public Submit_Expense_Report_for_ApplicantOutput(Submit_Expense_Report_for_Applicant_ResponseType Submit_Expense_Report_for_Applicant_Response) {
            this.Submit_Expense_Report_for_Applicant_Response = Submit_Expense_Report_for_Applicant_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Payroll_Timesheets_Time_In_Time_OutInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Payroll_Timesheets_Time_In_Time_Out_RequestType Get_Payroll_Timesheets_Time_In_Time_Out_Request;
        
        public Get_Payroll_Timesheets_Time_In_Time_OutInput() {
        }
        
        public Get_Payroll_Timesheets_Time_In_Time_OutInput(Workday_Common_HeaderType Workday_Common_Header, Get_Payroll_Timesheets_Time_In_Time_Out_RequestType Get_Payroll_Timesheets_Time_In_Time_Out_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Payroll_Timesheets_Time_In_Time_Out_Request = Get_Payroll_Timesheets_Time_In_Time_Out_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Payroll_Timesheets_Time_In_Time_OutOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Payroll_Timesheets_Time_In_Time_Out_ResponseType Get_Payroll_Timesheets_Time_In_Time_Out_Response;
        
        public Get_Payroll_Timesheets_Time_In_Time_OutOutput() {
        }
        
        public Get_Payroll_Timesheets_Time_In_Time_OutOutput(Get_Payroll_Timesheets_Time_In_Time_Out_ResponseType Get_Payroll_Timesheets_Time_In_Time_Out_Response) {
            this.Get_Payroll_Timesheets_Time_In_Time_Out_Response = Get_Payroll_Timesheets_Time_In_Time_Out_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Payroll_Timesheets_Total_HoursInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Payroll_Timesheets_Total_Hours_RequestType Get_Payroll_Timesheets_Total_Hours_Request;
        
        public Get_Payroll_Timesheets_Total_HoursInput() {
        }
        
        public Get_Payroll_Timesheets_Total_HoursInput(Workday_Common_HeaderType Workday_Common_Header, Get_Payroll_Timesheets_Total_Hours_RequestType Get_Payroll_Timesheets_Total_Hours_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Payroll_Timesheets_Total_Hours_Request = Get_Payroll_Timesheets_Total_Hours_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Payroll_Timesheets_Total_HoursOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Payroll_Timesheets_Total_Hours_ResponseType Get_Payroll_Timesheets_Total_Hours_Response;
        
        public Get_Payroll_Timesheets_Total_HoursOutput() {
        }
        
        public Get_Payroll_Timesheets_Total_HoursOutput(Get_Payroll_Timesheets_Total_Hours_ResponseType Get_Payroll_Timesheets_Total_Hours_Response) {
            this.Get_Payroll_Timesheets_Total_Hours_Response = Get_Payroll_Timesheets_Total_Hours_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_TimesheetsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Timesheets_RequestType Get_Project_Timesheets_Request;
        
        public Get_Project_TimesheetsInput() {
        }
        
        public Get_Project_TimesheetsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Timesheets_RequestType Get_Project_Timesheets_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Timesheets_Request = Get_Project_Timesheets_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_TimesheetsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Timesheets_ResponseType Get_Project_Timesheets_Response;
        
        public Get_Project_TimesheetsOutput() {
        }
        
        public Get_Project_TimesheetsOutput(Get_Project_Timesheets_ResponseType Get_Project_Timesheets_Response) {
            this.Get_Project_Timesheets_Response = Get_Project_Timesheets_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_TimesheetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Timesheet_RequestType Cancel_Timesheet_Request;
        
        public Cancel_TimesheetInput() {
        }
        
        public Cancel_TimesheetInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Timesheet_RequestType Cancel_Timesheet_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Timesheet_Request = Cancel_Timesheet_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_TimesheetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Timesheet_ResponseType Cancel_Timesheet_Response;
        
        public Cancel_TimesheetOutput() {
        }
        
        public Cancel_TimesheetOutput(Cancel_Timesheet_ResponseType Cancel_Timesheet_Response) {
            this.Cancel_Timesheet_Response = Cancel_Timesheet_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Travel_ProfilesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Travel_Profiles_RequestType Get_Travel_Profiles_Request;
        
        public Get_Travel_ProfilesInput() {
        }
        
        public Get_Travel_ProfilesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Travel_Profiles_RequestType Get_Travel_Profiles_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Travel_Profiles_Request = Get_Travel_Profiles_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Travel_ProfilesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Travel_Profiles_ResponseType Get_Travel_Profiles_Response;
        
        public Get_Travel_ProfilesOutput() {
        }
        
        public Get_Travel_ProfilesOutput(Get_Travel_Profiles_ResponseType Get_Travel_Profiles_Response) {
            this.Get_Travel_Profiles_Response = Get_Travel_Profiles_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Credit_Card_Transaction_FilesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Credit_Card_Transaction_Files_RequestType Get_Expense_Credit_Card_Transaction_Files_Request;
        
        public Get_Expense_Credit_Card_Transaction_FilesInput() {
        }
        
        public Get_Expense_Credit_Card_Transaction_FilesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Expense_Credit_Card_Transaction_Files_RequestType Get_Expense_Credit_Card_Transaction_Files_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Expense_Credit_Card_Transaction_Files_Request = Get_Expense_Credit_Card_Transaction_Files_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Credit_Card_Transaction_FilesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Credit_Card_Transaction_Files_ResponseType Get_Expense_Credit_Card_Transaction_Files_Response;
        
        public Get_Expense_Credit_Card_Transaction_FilesOutput() {
        }
        
        public Get_Expense_Credit_Card_Transaction_FilesOutput(Get_Expense_Credit_Card_Transaction_Files_ResponseType Get_Expense_Credit_Card_Transaction_Files_Response) {
            this.Get_Expense_Credit_Card_Transaction_Files_Response = Get_Expense_Credit_Card_Transaction_Files_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Credit_Card_Transaction_FileInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Credit_Card_Transaction_File_RequestType Put_Expense_Credit_Card_Transaction_File_Request;
        
        public Put_Expense_Credit_Card_Transaction_FileInput() {
        }
        
        public Put_Expense_Credit_Card_Transaction_FileInput(Workday_Common_HeaderType Workday_Common_Header, Put_Expense_Credit_Card_Transaction_File_RequestType Put_Expense_Credit_Card_Transaction_File_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Expense_Credit_Card_Transaction_File_Request = Put_Expense_Credit_Card_Transaction_File_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Credit_Card_Transaction_FileOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Credit_Card_Transaction_File_ResponseType Put_Expense_Credit_Card_Transaction_File_Response;
        
        public Put_Expense_Credit_Card_Transaction_FileOutput() {
        }
        
        public Put_Expense_Credit_Card_Transaction_FileOutput(Put_Expense_Credit_Card_Transaction_File_ResponseType Put_Expense_Credit_Card_Transaction_File_Response) {
            this.Put_Expense_Credit_Card_Transaction_File_Response = Put_Expense_Credit_Card_Transaction_File_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Credit_Card_TransactionsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Credit_Card_Transactions_ResponseType Get_Expense_Credit_Card_Transactions_Response;
        
        public Get_Expense_Credit_Card_TransactionsOutput() {
        }
        
        public Get_Expense_Credit_Card_TransactionsOutput(Get_Expense_Credit_Card_Transactions_ResponseType Get_Expense_Credit_Card_Transactions_Response) {
            this.Get_Expense_Credit_Card_Transactions_Response = Get_Expense_Credit_Card_Transactions_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Credit_Card_TransactionOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Credit_Card_Transaction_ResponseType Put_Expense_Credit_Card_Transaction_Response;
        
        public Put_Expense_Credit_Card_TransactionOutput() {
        }
        
        public Put_Expense_Credit_Card_TransactionOutput(Put_Expense_Credit_Card_Transaction_ResponseType Put_Expense_Credit_Card_Transaction_Response) {
            this.Put_Expense_Credit_Card_Transaction_Response = Put_Expense_Credit_Card_Transaction_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Company_DefaultsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Company_Defaults_ResponseType Get_Expense_Company_Defaults_Response;
        
        public Get_Expense_Company_DefaultsOutput() {
        }
        
        public Get_Expense_Company_DefaultsOutput(Get_Expense_Company_Defaults_ResponseType Get_Expense_Company_Defaults_Response) {
            this.Get_Expense_Company_Defaults_Response = Get_Expense_Company_Defaults_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Company_DefaultOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Company_Default_ResponseType Put_Expense_Company_Default_Response;
        
        public Put_Expense_Company_DefaultOutput() {
        }
        
        public Put_Expense_Company_DefaultOutput(Put_Expense_Company_Default_ResponseType Put_Expense_Company_Default_Response) {
            this.Put_Expense_Company_Default_Response = Put_Expense_Company_Default_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Card_Holder_Listing_FileInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Card_Holder_Listing_File_RequestType Put_Card_Holder_Listing_File_Request;
        
        public Put_Card_Holder_Listing_FileInput() {
        }
        
        public Put_Card_Holder_Listing_FileInput(Workday_Common_HeaderType Workday_Common_Header, Put_Card_Holder_Listing_File_RequestType Put_Card_Holder_Listing_File_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Card_Holder_Listing_File_Request = Put_Card_Holder_Listing_File_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Card_Holder_Listing_FileOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Card_Holder_Listing_File_ResponseType Put_Card_Holder_Listing_File_Response;
        
        public Put_Card_Holder_Listing_FileOutput() {
        }
        
        public Put_Card_Holder_Listing_FileOutput(Put_Card_Holder_Listing_File_ResponseType Put_Card_Holder_Listing_File_Response) {
            this.Put_Card_Holder_Listing_File_Response = Put_Card_Holder_Listing_File_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Card_Holder_Listing_FilesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Card_Holder_Listing_Files_RequestType Get_Card_Holder_Listing_Files_Request;
        
        public Get_Card_Holder_Listing_FilesInput() {
        }
        
        public Get_Card_Holder_Listing_FilesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Card_Holder_Listing_Files_RequestType Get_Card_Holder_Listing_Files_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Card_Holder_Listing_Files_Request = Get_Card_Holder_Listing_Files_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Card_Holder_Listing_FilesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Card_Holder_Listing_Files_ResponseType Get_Card_Holder_Listing_Files_Response;
        
        public Get_Card_Holder_Listing_FilesOutput() {
        }
        
        public Get_Card_Holder_Listing_FilesOutput(Get_Card_Holder_Listing_Files_ResponseType Get_Card_Holder_Listing_Files_Response) {
            this.Get_Card_Holder_Listing_Files_Response = Get_Card_Holder_Listing_Files_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Expense_Item_Attribute_GroupOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Expense_Item_Attribute_Group_ResponseType Put_Expense_Item_Attribute_Group_Response;
        
        public Put_Expense_Item_Attribute_GroupOutput() {
        }
        
        public Put_Expense_Item_Attribute_GroupOutput(Put_Expense_Item_Attribute_Group_ResponseType Put_Expense_Item_Attribute_Group_Response) {
            this.Put_Expense_Item_Attribute_Group_Response = Put_Expense_Item_Attribute_Group_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Expense_Item_Attribute_GroupsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Expense_Item_Attribute_Groups_ResponseType Get_Expense_Item_Attribute_Groups_Response;
        
        public Get_Expense_Item_Attribute_GroupsOutput() {
        }
        
        public Get_Expense_Item_Attribute_GroupsOutput(Get_Expense_Item_Attribute_Groups_ResponseType Get_Expense_Item_Attribute_Groups_Response) {
            this.Get_Expense_Item_Attribute_Groups_Response = Get_Expense_Item_Attribute_Groups_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Invoice_ContractInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Invoice_Contract_RequestType Submit_Supplier_Invoice_Contract_Request;
        
        public Submit_Supplier_Invoice_ContractInput() {
        }
        
        public Submit_Supplier_Invoice_ContractInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Supplier_Invoice_Contract_RequestType Submit_Supplier_Invoice_Contract_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Supplier_Invoice_Contract_Request = Submit_Supplier_Invoice_Contract_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Invoice_ContractOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Invoice_Contract_ResponseType Submit_Supplier_Invoice_Contract_Response;
        
        public Submit_Supplier_Invoice_ContractOutput() {
        }
        
        public Submit_Supplier_Invoice_ContractOutput(Submit_Supplier_Invoice_Contract_ResponseType Submit_Supplier_Invoice_Contract_Response) {
            this.Submit_Supplier_Invoice_Contract_Response = Submit_Supplier_Invoice_Contract_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Order_ContractOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Order_Contract_ResponseType Submit_Supplier_Order_Contract_Response;
        
        public Submit_Supplier_Order_ContractOutput() {
        }
        
        public Submit_Supplier_Order_ContractOutput(Submit_Supplier_Order_Contract_ResponseType Submit_Supplier_Order_Contract_Response) {
            this.Submit_Supplier_Order_Contract_Response = Submit_Supplier_Order_Contract_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_ReceiptsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Receipts_RequestType Get_Receipts_Request;
        
        public Get_ReceiptsInput() {
        }
        
        public Get_ReceiptsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Receipts_RequestType Get_Receipts_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Receipts_Request = Get_Receipts_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_ReceiptsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Receipts_ResponseType Get_Receipts_Response;
        
        public Get_ReceiptsOutput() {
        }
        
        public Get_ReceiptsOutput(Get_Receipts_ResponseType Get_Receipts_Response) {
            this.Get_Receipts_Response = Get_Receipts_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_ReceiptInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Receipt_RequestType Submit_Receipt_Request;
        
        public Submit_ReceiptInput() {
        }
        
        public Submit_ReceiptInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Receipt_RequestType Submit_Receipt_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Receipt_Request = Submit_Receipt_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_ReceiptOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Receipt_ResponseType Submit_Receipt_Response;
        
        public Submit_ReceiptOutput() {
        }
        
        public Submit_ReceiptOutput(Submit_Receipt_ResponseType Submit_Receipt_Response) {
            this.Submit_Receipt_Response = Submit_Receipt_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Register_AssetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Register_Asset_RequestType Register_Asset_Request;
        
        public Register_AssetInput() {
        }
        
        public Register_AssetInput(Workday_Common_HeaderType Workday_Common_Header, Register_Asset_RequestType Register_Asset_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Register_Asset_Request = Register_Asset_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Register_AssetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Register_Asset_ResponseType Register_Asset_Response;
        
        public Register_AssetOutput() {
        }
        
        public Register_AssetOutput(Register_Asset_ResponseType Register_Asset_Response) {
            this.Register_Asset_Response = Register_Asset_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Catalog_ItemsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Catalog_Items_RequestType Get_Catalog_Items_Request;
        
        public Get_Catalog_ItemsInput() {
        }
        
        public Get_Catalog_ItemsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Catalog_Items_RequestType Get_Catalog_Items_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Catalog_Items_Request = Get_Catalog_Items_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Catalog_ItemsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Catalog_Items_ResponseType Get_Catalog_Items_Response;
        
        public Get_Catalog_ItemsOutput() {
        }
        
        public Get_Catalog_ItemsOutput(Get_Catalog_Items_ResponseType Get_Catalog_Items_Response) {
            this.Get_Catalog_Items_Response = Get_Catalog_Items_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Purchase_OrderInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Purchase_Order_RequestType Cancel_Purchase_Order_Request;
        
        public Cancel_Purchase_OrderInput() {
        }
        
        public Cancel_Purchase_OrderInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Purchase_Order_RequestType Cancel_Purchase_Order_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Purchase_Order_Request = Cancel_Purchase_Order_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Purchase_OrderOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Purchase_Order_ResponseType Cancel_Purchase_Order_Response;
        
        public Cancel_Purchase_OrderOutput() {
        }
        
        public Cancel_Purchase_OrderOutput(Cancel_Purchase_Order_ResponseType Cancel_Purchase_Order_Response) {
            this.Cancel_Purchase_Order_Response = Cancel_Purchase_Order_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_RequisitionsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Requisitions_RequestType Get_Requisitions_Request;
        
        public Get_RequisitionsInput() {
        }
        
        public Get_RequisitionsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Requisitions_RequestType Get_Requisitions_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Requisitions_Request = Get_Requisitions_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_RequisitionsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Requisitions_ResponseType Get_Requisitions_Response;
        
        public Get_RequisitionsOutput() {
        }
        
        public Get_RequisitionsOutput(Get_Requisitions_ResponseType Get_Requisitions_Response) {
            this.Get_Requisitions_Response = Get_Requisitions_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Asset_Book_RulesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Asset_Book_Rules_RequestType Get_Asset_Book_Rules_Request;
        
        public Get_Asset_Book_RulesInput() {
        }
        
        public Get_Asset_Book_RulesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Asset_Book_Rules_RequestType Get_Asset_Book_Rules_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Asset_Book_Rules_Request = Get_Asset_Book_Rules_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Asset_Book_RulesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Asset_Book_Rules_ResponseType Get_Asset_Book_Rules_Response;
        
        public Get_Asset_Book_RulesOutput() {
        }
        
        public Get_Asset_Book_RulesOutput(Get_Asset_Book_Rules_ResponseType Get_Asset_Book_Rules_Response) {
            this.Get_Asset_Book_Rules_Response = Get_Asset_Book_Rules_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Asset_Book_RulesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Asset_Book_Rules_RequestType Put_Asset_Book_Rules_Request;
        
        public Put_Asset_Book_RulesInput() {
        }
        
        public Put_Asset_Book_RulesInput(Workday_Common_HeaderType Workday_Common_Header, Put_Asset_Book_Rules_RequestType Put_Asset_Book_Rules_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Asset_Book_Rules_Request = Put_Asset_Book_Rules_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Asset_Book_RulesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Asset_Book_Rules_ResponseType Put_Asset_Book_Rules_Response;
        
        public Put_Asset_Book_RulesOutput() {
        }
        
        public Put_Asset_Book_RulesOutput(Put_Asset_Book_Rules_ResponseType Put_Asset_Book_Rules_Response) {
            this.Put_Asset_Book_Rules_Response = Put_Asset_Book_Rules_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_RequisitionInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Requisition_RequestType Cancel_Requisition_Request;
        
        public Cancel_RequisitionInput() {
        }
        
        public Cancel_RequisitionInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Requisition_RequestType Cancel_Requisition_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Requisition_Request = Cancel_Requisition_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_RequisitionOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Requisition_ResponseType Cancel_Requisition_Response;
        
        public Cancel_RequisitionOutput() {
        }
        
        public Cancel_RequisitionOutput(Cancel_Requisition_ResponseType Cancel_Requisition_Response) {
            this.Cancel_Requisition_Response = Cancel_Requisition_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Issue_AssetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Issue_Asset_RequestType Issue_Asset_Request;
        
        public Issue_AssetInput() {
        }
        
        public Issue_AssetInput(Workday_Common_HeaderType Workday_Common_Header, Issue_Asset_RequestType Issue_Asset_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Issue_Asset_Request = Issue_Asset_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Issue_AssetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Issue_Asset_ResponseType Issue_Asset_Response;
        
        public Issue_AssetOutput() {
        }
        
        public Issue_AssetOutput(Issue_Asset_ResponseType Issue_Asset_Response) {
            this.Issue_Asset_Response = Issue_Asset_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_RequisitionInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Requisition_RequestType Submit_Requisition_Request;
        
        public Submit_RequisitionInput() {
        }
        
        public Submit_RequisitionInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Requisition_RequestType Submit_Requisition_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Requisition_Request = Submit_Requisition_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_RequisitionOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Requisition_ResponseType Submit_Requisition_Response;
        
        public Submit_RequisitionOutput() {
        }
        
        public Submit_RequisitionOutput(Submit_Requisition_ResponseType Submit_Requisition_Response) {
            this.Submit_Requisition_Response = Submit_Requisition_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Adjust_Asset_CostInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Adjust_Asset_Cost_RequestType Adjust_Asset_Cost_Request;
        
        public Adjust_Asset_CostInput() {
        }
        
        public Adjust_Asset_CostInput(Workday_Common_HeaderType Workday_Common_Header, Adjust_Asset_Cost_RequestType Adjust_Asset_Cost_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Adjust_Asset_Cost_Request = Adjust_Asset_Cost_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Adjust_Asset_CostOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Adjust_Asset_Cost_ResponseType Adjust_Asset_Cost_Response;
        
        public Adjust_Asset_CostOutput() {
        }
        
        public Adjust_Asset_CostOutput(Adjust_Asset_Cost_ResponseType Adjust_Asset_Cost_Response) {
            this.Adjust_Asset_Cost_Response = Adjust_Asset_Cost_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Edit_AssetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Edit_Asset_RequestType Edit_Asset_Request;
        
        public Edit_AssetInput() {
        }
        
        public Edit_AssetInput(Workday_Common_HeaderType Workday_Common_Header, Edit_Asset_RequestType Edit_Asset_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Edit_Asset_Request = Edit_Asset_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Edit_AssetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Edit_Asset_ResponseType Edit_Asset_Response;
        
        public Edit_AssetOutput() {
        }
        
        public Edit_AssetOutput(Edit_Asset_ResponseType Edit_Asset_Response) {
            this.Edit_Asset_Response = Edit_Asset_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Update_Asset_Useful_LifeInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Update_Asset_Useful_Life_RequestType Update_Asset_Useful_Life_Request;
        
        public Update_Asset_Useful_LifeInput() {
        }
        
        public Update_Asset_Useful_LifeInput(Workday_Common_HeaderType Workday_Common_Header, Update_Asset_Useful_Life_RequestType Update_Asset_Useful_Life_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Update_Asset_Useful_Life_Request = Update_Asset_Useful_Life_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Update_Asset_Useful_LifeOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Update_Asset_Useful_Life_ResponseType Update_Asset_Useful_Life_Response;
        
        public Update_Asset_Useful_LifeOutput() {
        }
        
        public Update_Asset_Useful_LifeOutput(Update_Asset_Useful_Life_ResponseType Update_Asset_Useful_Life_Response) {
            this.Update_Asset_Useful_Life_Response = Update_Asset_Useful_Life_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Transfer_AssetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Transfer_Asset_RequestType Transfer_Asset_Request;
        
        public Transfer_AssetInput() {
        }
        
        public Transfer_AssetInput(Workday_Common_HeaderType Workday_Common_Header, Transfer_Asset_RequestType Transfer_Asset_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Transfer_Asset_Request = Transfer_Asset_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Transfer_AssetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Transfer_Asset_ResponseType Transfer_Asset_Response;
        
        public Transfer_AssetOutput() {
        }
        
        public Transfer_AssetOutput(Transfer_Asset_ResponseType Transfer_Asset_Response) {
            this.Transfer_Asset_Response = Transfer_Asset_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Spend_AuthorizationInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Spend_Authorization_RequestType Submit_Spend_Authorization_Request;
        
        public Submit_Spend_AuthorizationInput() {
        }
        
        public Submit_Spend_AuthorizationInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Spend_Authorization_RequestType Submit_Spend_Authorization_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Spend_Authorization_Request = Submit_Spend_Authorization_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Spend_AuthorizationOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Spend_Authorization_ResponseType Submit_Spend_Authorization_Response;
        
        public Submit_Spend_AuthorizationOutput() {
        }
        
        public Submit_Spend_AuthorizationOutput(Submit_Spend_Authorization_ResponseType Submit_Spend_Authorization_Response) {
            this.Submit_Spend_Authorization_Response = Submit_Spend_Authorization_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Spend_AuthorizationsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Spend_Authorizations_RequestType Get_Spend_Authorizations_Request;
        
        public Get_Spend_AuthorizationsInput() {
        }
        
        public Get_Spend_AuthorizationsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Spend_Authorizations_RequestType Get_Spend_Authorizations_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Spend_Authorizations_Request = Get_Spend_Authorizations_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Spend_AuthorizationsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Spend_Authorizations_ResponseType Get_Spend_Authorizations_Response;
        
        public Get_Spend_AuthorizationsOutput() {
        }
        
        public Get_Spend_AuthorizationsOutput(Get_Spend_Authorizations_ResponseType Get_Spend_Authorizations_Response) {
            this.Get_Spend_Authorizations_Response = Get_Spend_Authorizations_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Invoice_SchedulesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Invoice_Schedules_RequestType Get_Supplier_Invoice_Schedules_Request;
        
        public Get_Supplier_Invoice_SchedulesInput() {
        }
        
        public Get_Supplier_Invoice_SchedulesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Invoice_Schedules_RequestType Get_Supplier_Invoice_Schedules_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Invoice_Schedules_Request = Get_Supplier_Invoice_Schedules_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Invoice_SchedulesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Invoice_Schedules_ResponseType Get_Supplier_Invoice_Schedules_Response;
        
        public Get_Supplier_Invoice_SchedulesOutput() {
        }
        
        public Get_Supplier_Invoice_SchedulesOutput(Get_Supplier_Invoice_Schedules_ResponseType Get_Supplier_Invoice_Schedules_Response) {
            this.Get_Supplier_Invoice_Schedules_Response = Get_Supplier_Invoice_Schedules_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_Order_SchedulesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Purchase_Order_Schedules_RequestType Get_Purchase_Order_Schedules_Request;
        
        public Get_Purchase_Order_SchedulesInput() {
        }
        
        public Get_Purchase_Order_SchedulesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Purchase_Order_Schedules_RequestType Get_Purchase_Order_Schedules_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Purchase_Order_Schedules_Request = Get_Purchase_Order_Schedules_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_Order_SchedulesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Purchase_Order_Schedules_ResponseType Get_Purchase_Order_Schedules_Response;
        
        public Get_Purchase_Order_SchedulesOutput() {
        }
        
        public Get_Purchase_Order_SchedulesOutput(Get_Purchase_Order_Schedules_ResponseType Get_Purchase_Order_Schedules_Response) {
            this.Get_Purchase_Order_Schedules_Response = Get_Purchase_Order_Schedules_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_ContractInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Contract_RequestType Submit_Supplier_Contract_Request;
        
        public Submit_Supplier_ContractInput() {
        }
        
        public Submit_Supplier_ContractInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Supplier_Contract_RequestType Submit_Supplier_Contract_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Supplier_Contract_Request = Submit_Supplier_Contract_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_ContractOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Contract_ResponseType Submit_Supplier_Contract_Response;
        
        public Submit_Supplier_ContractOutput() {
        }
        
        public Submit_Supplier_ContractOutput(Submit_Supplier_Contract_ResponseType Submit_Supplier_Contract_Response) {
            this.Submit_Supplier_Contract_Response = Submit_Supplier_Contract_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_ContractsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Contracts_RequestType Get_Supplier_Contracts_Request;
        
        public Get_Supplier_ContractsInput() {
        }
        
        public Get_Supplier_ContractsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Contracts_RequestType Get_Supplier_Contracts_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Contracts_Request = Get_Supplier_Contracts_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_ContractsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Contracts_ResponseType Get_Supplier_Contracts_Response;
        
        public Get_Supplier_ContractsOutput() {
        }
        
        public Get_Supplier_ContractsOutput(Get_Supplier_Contracts_ResponseType Get_Supplier_Contracts_Response) {
            this.Get_Supplier_Contracts_Response = Get_Supplier_Contracts_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_CatalogsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Catalogs_RequestType Get_Supplier_Catalogs_Request;
        
        public Get_Supplier_CatalogsInput() {
        }
        
        public Get_Supplier_CatalogsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Catalogs_RequestType Get_Supplier_Catalogs_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Catalogs_Request = Get_Supplier_Catalogs_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_CatalogsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Catalogs_ResponseType Get_Supplier_Catalogs_Response;
        
        public Get_Supplier_CatalogsOutput() {
        }
        
        public Get_Supplier_CatalogsOutput(Get_Supplier_Catalogs_ResponseType Get_Supplier_Catalogs_Response) {
            this.Get_Supplier_Catalogs_Response = Get_Supplier_Catalogs_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_CatalogInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_Catalog_RequestType Put_Supplier_Catalog_Request;
        
        public Put_Supplier_CatalogInput() {
        }
        
        public Put_Supplier_CatalogInput(Workday_Common_HeaderType Workday_Common_Header, Put_Supplier_Catalog_RequestType Put_Supplier_Catalog_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Supplier_Catalog_Request = Put_Supplier_Catalog_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_CatalogOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_Catalog_ResponseType Put_Supplier_Catalog_Response;
        
        public Put_Supplier_CatalogOutput() {
        }
        
        public Put_Supplier_CatalogOutput(Put_Supplier_Catalog_ResponseType Put_Supplier_Catalog_Response) {
            this.Put_Supplier_Catalog_Response = Put_Supplier_Catalog_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_AirlinesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Airlines_RequestType Get_Airlines_Request;
        
        public Get_AirlinesInput() {
        }
        
        public Get_AirlinesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Airlines_RequestType Get_Airlines_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Airlines_Request = Get_Airlines_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_AirlinesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Airlines_ResponseType Get_Airlines_Response;
        
        public Get_AirlinesOutput() {
        }
        
        public Get_AirlinesOutput(Get_Airlines_ResponseType Get_Airlines_Response) {
            this.Get_Airlines_Response = Get_Airlines_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_AirlineInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Airline_RequestType Put_Airline_Request;
        
        public Put_AirlineInput() {
        }
        
        public Put_AirlineInput(Workday_Common_HeaderType Workday_Common_Header, Put_Airline_RequestType Put_Airline_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Airline_Request = Put_Airline_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_AirlineOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Airline_ResponseType Put_Airline_Response;
        
        public Put_AirlineOutput() {
        }
        
        public Put_AirlineOutput(Put_Airline_ResponseType Put_Airline_Response) {
            this.Put_Airline_Response = Put_Airline_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_HotelsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Hotels_RequestType Get_Hotels_Request;
        
        public Get_HotelsInput() {
        }
        
        public Get_HotelsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Hotels_RequestType Get_Hotels_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Hotels_Request = Get_Hotels_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_HotelsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Hotels_ResponseType Get_Hotels_Response;
        
        public Get_HotelsOutput() {
        }
        
        public Get_HotelsOutput(Get_Hotels_ResponseType Get_Hotels_Response) {
            this.Get_Hotels_Response = Get_Hotels_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_HotelInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Hotel_RequestType Put_Hotel_Request;
        
        public Put_HotelInput() {
        }
        
        public Put_HotelInput(Workday_Common_HeaderType Workday_Common_Header, Put_Hotel_RequestType Put_Hotel_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Hotel_Request = Put_Hotel_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_HotelOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Hotel_ResponseType Put_Hotel_Response;
        
        public Put_HotelOutput() {
        }
        
        public Put_HotelOutput(Put_Hotel_ResponseType Put_Hotel_Response) {
            this.Put_Hotel_Response = Put_Hotel_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Car_Rental_AgenciesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Car_Rental_Agencies_RequestType Get_Car_Rental_Agencies_Request;
        
        public Get_Car_Rental_AgenciesInput() {
        }
        
        public Get_Car_Rental_AgenciesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Car_Rental_Agencies_RequestType Get_Car_Rental_Agencies_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Car_Rental_Agencies_Request = Get_Car_Rental_Agencies_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Car_Rental_AgenciesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Car_Rental_Agencies_ResponseType Get_Car_Rental_Agencies_Response;
        
        public Get_Car_Rental_AgenciesOutput() {
        }
        
        public Get_Car_Rental_AgenciesOutput(Get_Car_Rental_Agencies_ResponseType Get_Car_Rental_Agencies_Response) {
            this.Get_Car_Rental_Agencies_Response = Get_Car_Rental_Agencies_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Car_Rental_AgencyInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Car_Rental_Agency_RequestType Put_Car_Rental_Agency_Request;
        
        public Put_Car_Rental_AgencyInput() {
        }
        
        public Put_Car_Rental_AgencyInput(Workday_Common_HeaderType Workday_Common_Header, Put_Car_Rental_Agency_RequestType Put_Car_Rental_Agency_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Car_Rental_Agency_Request = Put_Car_Rental_Agency_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Car_Rental_AgencyOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Car_Rental_Agency_ResponseType Put_Car_Rental_Agency_Response;
        
        public Put_Car_Rental_AgencyOutput() {
        }
        
        public Put_Car_Rental_AgencyOutput(Put_Car_Rental_Agency_ResponseType Put_Car_Rental_Agency_Response) {
            this.Put_Car_Rental_Agency_Response = Put_Car_Rental_Agency_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Travel_CitiesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Travel_Cities_RequestType Get_Travel_Cities_Request;
        
        public Get_Travel_CitiesInput() {
        }
        
        public Get_Travel_CitiesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Travel_Cities_RequestType Get_Travel_Cities_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Travel_Cities_Request = Get_Travel_Cities_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Travel_CitiesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Travel_Cities_ResponseType Get_Travel_Cities_Response;
        
        public Get_Travel_CitiesOutput() {
        }
        
        public Get_Travel_CitiesOutput(Get_Travel_Cities_ResponseType Get_Travel_Cities_Response) {
            this.Get_Travel_Cities_Response = Get_Travel_Cities_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Travel_CityInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Travel_City_RequestType Put_Travel_City_Request;
        
        public Put_Travel_CityInput() {
        }
        
        public Put_Travel_CityInput(Workday_Common_HeaderType Workday_Common_Header, Put_Travel_City_RequestType Put_Travel_City_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Travel_City_Request = Put_Travel_City_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Travel_CityOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Travel_City_ResponseType Put_Travel_City_Response;
        
        public Put_Travel_CityOutput() {
        }
        
        public Put_Travel_CityOutput(Put_Travel_City_ResponseType Put_Travel_City_Response) {
            this.Put_Travel_City_Response = Put_Travel_City_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_AirportsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Airports_RequestType Get_Airports_Request;
        
        public Get_AirportsInput() {
        }
        
        public Get_AirportsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Airports_RequestType Get_Airports_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Airports_Request = Get_Airports_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_AirportsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Airports_ResponseType Get_Airports_Response;
        
        public Get_AirportsOutput() {
        }
        
        public Get_AirportsOutput(Get_Airports_ResponseType Get_Airports_Response) {
            this.Get_Airports_Response = Get_Airports_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_AirportInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Airport_RequestType Put_Airport_Request;
        
        public Put_AirportInput() {
        }
        
        public Put_AirportInput(Workday_Common_HeaderType Workday_Common_Header, Put_Airport_RequestType Put_Airport_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Airport_Request = Put_Airport_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_AirportOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Airport_ResponseType Put_Airport_Response;
        
        public Put_AirportOutput() {
        }
        
        public Put_AirportOutput(Put_Airport_ResponseType Put_Airport_Response) {
            this.Put_Airport_Response = Put_Airport_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Transfer_Asset_To_Different_CompanyInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Transfer_Asset_To_Different_Company_RequestType Transfer_Asset_To_Different_Company_Request;
        
        public Transfer_Asset_To_Different_CompanyInput() {
        }
        
        public Transfer_Asset_To_Different_CompanyInput(Workday_Common_HeaderType Workday_Common_Header, Transfer_Asset_To_Different_Company_RequestType Transfer_Asset_To_Different_Company_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Transfer_Asset_To_Different_Company_Request = Transfer_Asset_To_Different_Company_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Transfer_Asset_To_Different_CompanyOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Transfer_Asset_To_Different_Company_ResponseType Transfer_Asset_To_Different_Company_Response;
        
        public Transfer_Asset_To_Different_CompanyOutput() {
        }
        
        public Transfer_Asset_To_Different_CompanyOutput(Transfer_Asset_To_Different_Company_ResponseType Transfer_Asset_To_Different_Company_Response) {
            this.Transfer_Asset_To_Different_Company_Response = Transfer_Asset_To_Different_Company_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_AssetsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Assets_RequestType Get_Assets_Request;
        
        public Get_AssetsInput() {
        }
        
        public Get_AssetsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Assets_RequestType Get_Assets_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Assets_Request = Get_Assets_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_AssetsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Assets_ResponseType Get_Assets_Response;
        
        public Get_AssetsOutput() {
        }
        
        public Get_AssetsOutput(Get_Assets_ResponseType Get_Assets_Response) {
            this.Get_Assets_Response = Get_Assets_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Impair_AssetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Impair_Asset_RequestType Impair_Asset_Request;
        
        public Impair_AssetInput() {
        }
        
        public Impair_AssetInput(Workday_Common_HeaderType Workday_Common_Header, Impair_Asset_RequestType Impair_Asset_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Impair_Asset_Request = Impair_Asset_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Impair_AssetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Impair_Asset_ResponseType Impair_Asset_Response;
        
        public Impair_AssetOutput() {
        }
        
        public Impair_AssetOutput(Impair_Asset_ResponseType Impair_Asset_Response) {
            this.Impair_Asset_Response = Impair_Asset_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Reinstate_AssetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Reinstate_Asset_RequestType Reinstate_Asset_Request;
        
        public Reinstate_AssetInput() {
        }
        
        public Reinstate_AssetInput(Workday_Common_HeaderType Workday_Common_Header, Reinstate_Asset_RequestType Reinstate_Asset_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Reinstate_Asset_Request = Reinstate_Asset_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Reinstate_AssetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Reinstate_Asset_ResponseType Reinstate_Asset_Response;
        
        public Reinstate_AssetOutput() {
        }
        
        public Reinstate_AssetOutput(Reinstate_Asset_ResponseType Reinstate_Asset_Response) {
            this.Reinstate_Asset_Response = Reinstate_Asset_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Dispose_AssetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Dispose_Asset_RequestType Dispose_Asset_Request;
        
        public Dispose_AssetInput() {
        }
        
        public Dispose_AssetInput(Workday_Common_HeaderType Workday_Common_Header, Dispose_Asset_RequestType Dispose_Asset_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Dispose_Asset_Request = Dispose_Asset_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Dispose_AssetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Dispose_Asset_ResponseType Dispose_Asset_Response;
        
        public Dispose_AssetOutput() {
        }
        
        public Dispose_AssetOutput(Dispose_Asset_ResponseType Dispose_Asset_Response) {
            this.Dispose_Asset_Response = Dispose_Asset_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Asset_Book_ConfigurationsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Asset_Book_Configurations_RequestType Get_Asset_Book_Configurations_Request;
        
        public Get_Asset_Book_ConfigurationsInput() {
        }
        
        public Get_Asset_Book_ConfigurationsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Asset_Book_Configurations_RequestType Get_Asset_Book_Configurations_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Asset_Book_Configurations_Request = Get_Asset_Book_Configurations_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Asset_Book_ConfigurationsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Asset_Book_Configurations_ResponseType Get_Asset_Book_Configurations_Response;
        
        public Get_Asset_Book_ConfigurationsOutput() {
        }
        
        public Get_Asset_Book_ConfigurationsOutput(Get_Asset_Book_Configurations_ResponseType Get_Asset_Book_Configurations_Response) {
            this.Get_Asset_Book_Configurations_Response = Get_Asset_Book_Configurations_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Update_Asset_Book_ConfigurationInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Update_Asset_Book_Configuration_RequestType Update_Asset_Book_Configuration_Request;
        
        public Update_Asset_Book_ConfigurationInput() {
        }
        
        public Update_Asset_Book_ConfigurationInput(Workday_Common_HeaderType Workday_Common_Header, Update_Asset_Book_Configuration_RequestType Update_Asset_Book_Configuration_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Update_Asset_Book_Configuration_Request = Update_Asset_Book_Configuration_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Update_Asset_Book_ConfigurationOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Update_Asset_Book_Configuration_ResponseType Update_Asset_Book_Configuration_Response;
        
        public Update_Asset_Book_ConfigurationOutput() {
        }
        
        public Update_Asset_Book_ConfigurationOutput(Update_Asset_Book_Configuration_ResponseType Update_Asset_Book_Configuration_Response) {
            this.Update_Asset_Book_Configuration_Response = Update_Asset_Book_Configuration_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_Scenario_GroupsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Scenario_Groups_RequestType Get_Project_Scenario_Groups_Request;
        
        public Get_Project_Scenario_GroupsInput() {
        }
        
        public Get_Project_Scenario_GroupsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Scenario_Groups_RequestType Get_Project_Scenario_Groups_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Scenario_Groups_Request = Get_Project_Scenario_Groups_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_Scenario_GroupsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Scenario_Groups_ResponseType Get_Project_Scenario_Groups_Response;
        
        public Get_Project_Scenario_GroupsOutput() {
        }
        
        public Get_Project_Scenario_GroupsOutput(Get_Project_Scenario_Groups_ResponseType Get_Project_Scenario_Groups_Response) {
            this.Get_Project_Scenario_Groups_Response = Get_Project_Scenario_Groups_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Scenario_GroupInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Scenario_Group_RequestType Put_Project_Scenario_Group_Request;
        
        public Put_Project_Scenario_GroupInput() {
        }
        
        public Put_Project_Scenario_GroupInput(Workday_Common_HeaderType Workday_Common_Header, Put_Project_Scenario_Group_RequestType Put_Project_Scenario_Group_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Project_Scenario_Group_Request = Put_Project_Scenario_Group_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Scenario_GroupOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Scenario_Group_ResponseType Put_Project_Scenario_Group_Response;
        
        public Put_Project_Scenario_GroupOutput() {
        }
        
        public Put_Project_Scenario_GroupOutput(Put_Project_Scenario_Group_ResponseType Put_Project_Scenario_Group_Response) {
            this.Put_Project_Scenario_Group_Response = Put_Project_Scenario_Group_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_ScenariosInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Scenarios_RequestType Get_Project_Scenarios_Request;
        
        public Get_Project_ScenariosInput() {
        }
        
        public Get_Project_ScenariosInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Scenarios_RequestType Get_Project_Scenarios_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Scenarios_Request = Get_Project_Scenarios_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_ScenariosOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Scenarios_ResponseType Get_Project_Scenarios_Response;
        
        public Get_Project_ScenariosOutput() {
        }
        
        public Get_Project_ScenariosOutput(Get_Project_Scenarios_ResponseType Get_Project_Scenarios_Response) {
            this.Get_Project_Scenarios_Response = Get_Project_Scenarios_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Project_ScenarioInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Project_Scenario_RequestType Submit_Project_Scenario_Request;
        
        public Submit_Project_ScenarioInput() {
        }
        
        public Submit_Project_ScenarioInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Project_Scenario_RequestType Submit_Project_Scenario_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Project_Scenario_Request = Submit_Project_Scenario_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Project_ScenarioOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Project_Scenario_ResponseType Submit_Project_Scenario_Response;
        
        public Submit_Project_ScenarioOutput() {
        }
        
        public Submit_Project_ScenarioOutput(Submit_Project_Scenario_ResponseType Submit_Project_Scenario_Response) {
            this.Submit_Project_Scenario_Response = Submit_Project_Scenario_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Remove_AssetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Remove_Asset_RequestType Remove_Asset_Request;
        
        public Remove_AssetInput() {
        }
        
        public Remove_AssetInput(Workday_Common_HeaderType Workday_Common_Header, Remove_Asset_RequestType Remove_Asset_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Remove_Asset_Request = Remove_Asset_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Remove_AssetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Remove_Asset_ResponseType Remove_Asset_Response;
        
        public Remove_AssetOutput() {
        }
        
        public Remove_AssetOutput(Remove_Asset_ResponseType Remove_Asset_Response) {
            this.Remove_Asset_Response = Remove_Asset_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_ReceiptInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Receipt_RequestType Cancel_Receipt_Request;
        
        public Cancel_ReceiptInput() {
        }
        
        public Cancel_ReceiptInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Receipt_RequestType Cancel_Receipt_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Receipt_Request = Cancel_Receipt_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_ReceiptOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Receipt_ResponseType Cancel_Receipt_Response;
        
        public Cancel_ReceiptOutput() {
        }
        
        public Cancel_ReceiptOutput(Cancel_Receipt_ResponseType Cancel_Receipt_Response) {
            this.Cancel_Receipt_Response = Cancel_Receipt_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Prepaid_Spend_AmortizationsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Prepaid_Spend_Amortizations_RequestType Get_Prepaid_Spend_Amortizations_Request;
        
        public Get_Prepaid_Spend_AmortizationsInput() {
        }
        
        public Get_Prepaid_Spend_AmortizationsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Prepaid_Spend_Amortizations_RequestType Get_Prepaid_Spend_Amortizations_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Prepaid_Spend_Amortizations_Request = Get_Prepaid_Spend_Amortizations_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Prepaid_Spend_AmortizationsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Prepaid_Spend_Amortizations_ResponseType Get_Prepaid_Spend_Amortizations_Response;
        
        public Get_Prepaid_Spend_AmortizationsOutput() {
        }
        
        public Get_Prepaid_Spend_AmortizationsOutput(Get_Prepaid_Spend_Amortizations_ResponseType Get_Prepaid_Spend_Amortizations_Response) {
            this.Get_Prepaid_Spend_Amortizations_Response = Get_Prepaid_Spend_Amortizations_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Prepaid_Spend_AmortizationInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Prepaid_Spend_Amortization_RequestType Submit_Prepaid_Spend_Amortization_Request;
        
        public Submit_Prepaid_Spend_AmortizationInput() {
        }
        
        public Submit_Prepaid_Spend_AmortizationInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Prepaid_Spend_Amortization_RequestType Submit_Prepaid_Spend_Amortization_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Prepaid_Spend_Amortization_Request = Submit_Prepaid_Spend_Amortization_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Prepaid_Spend_AmortizationOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Prepaid_Spend_Amortization_ResponseType Submit_Prepaid_Spend_Amortization_Response;
        
        public Submit_Prepaid_Spend_AmortizationOutput() {
        }
        
        public Submit_Prepaid_Spend_AmortizationOutput(Submit_Prepaid_Spend_Amortization_ResponseType Submit_Prepaid_Spend_Amortization_Response) {
            this.Submit_Prepaid_Spend_Amortization_Response = Submit_Prepaid_Spend_Amortization_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Invoice_ScheduleInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Invoice_Schedule_RequestType Submit_Supplier_Invoice_Schedule_Request;
        
        public Submit_Supplier_Invoice_ScheduleInput() {
        }
        
        public Submit_Supplier_Invoice_ScheduleInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Supplier_Invoice_Schedule_RequestType Submit_Supplier_Invoice_Schedule_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Supplier_Invoice_Schedule_Request = Submit_Supplier_Invoice_Schedule_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Invoice_ScheduleOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Invoice_Schedule_ResponseType Submit_Supplier_Invoice_Schedule_Response;
        
        public Submit_Supplier_Invoice_ScheduleOutput() {
        }
        
        public Submit_Supplier_Invoice_ScheduleOutput(Submit_Supplier_Invoice_Schedule_ResponseType Submit_Supplier_Invoice_Schedule_Response) {
            this.Submit_Supplier_Invoice_Schedule_Response = Submit_Supplier_Invoice_Schedule_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Suspend_Asset_DepreciationInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Suspend_Asset_Depreciation_RequestType Suspend_Asset_Depreciation_Request;
        
        public Suspend_Asset_DepreciationInput() {
        }
        
        public Suspend_Asset_DepreciationInput(Workday_Common_HeaderType Workday_Common_Header, Suspend_Asset_Depreciation_RequestType Suspend_Asset_Depreciation_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Suspend_Asset_Depreciation_Request = Suspend_Asset_Depreciation_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Suspend_Asset_DepreciationOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Suspend_Asset_Depreciation_ResponseType Suspend_Asset_Depreciation_Response;
        
        public Suspend_Asset_DepreciationOutput() {
        }
        
        public Suspend_Asset_DepreciationOutput(Suspend_Asset_Depreciation_ResponseType Suspend_Asset_Depreciation_Response) {
            this.Suspend_Asset_Depreciation_Response = Suspend_Asset_Depreciation_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Remove_Supplier_Contract_Line_HoldInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Remove_Supplier_Contract_Line_Hold_RequestType Remove_Supplier_Contract_Line_Hold_Request;
        
        public Remove_Supplier_Contract_Line_HoldInput() {
        }
        
        public Remove_Supplier_Contract_Line_HoldInput(Workday_Common_HeaderType Workday_Common_Header, Remove_Supplier_Contract_Line_Hold_RequestType Remove_Supplier_Contract_Line_Hold_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Remove_Supplier_Contract_Line_Hold_Request = Remove_Supplier_Contract_Line_Hold_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Remove_Supplier_Contract_Line_HoldOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Remove_Supplier_Contract_Line_Hold_ResponseType Remove_Supplier_Contract_Line_Hold_Response;
        
        public Remove_Supplier_Contract_Line_HoldOutput() {
        }
        
        public Remove_Supplier_Contract_Line_HoldOutput(Remove_Supplier_Contract_Line_Hold_ResponseType Remove_Supplier_Contract_Line_Hold_Response) {
            this.Remove_Supplier_Contract_Line_Hold_Response = Remove_Supplier_Contract_Line_Hold_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Add_Supplier_Contract_Line_HoldInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Add_Supplier_Contract_Line_Hold_RequestType Add_Supplier_Contract_Line_Hold_Request;
        
        public Add_Supplier_Contract_Line_HoldInput() {
        }
        
        public Add_Supplier_Contract_Line_HoldInput(Workday_Common_HeaderType Workday_Common_Header, Add_Supplier_Contract_Line_Hold_RequestType Add_Supplier_Contract_Line_Hold_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Add_Supplier_Contract_Line_Hold_Request = Add_Supplier_Contract_Line_Hold_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Add_Supplier_Contract_Line_HoldOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Add_Supplier_Contract_Line_Hold_ResponseType Add_Supplier_Contract_Line_Hold_Response;
        
        public Add_Supplier_Contract_Line_HoldOutput() {
        }
        
        public Add_Supplier_Contract_Line_HoldOutput(Add_Supplier_Contract_Line_Hold_ResponseType Add_Supplier_Contract_Line_Hold_Response) {
            this.Add_Supplier_Contract_Line_Hold_Response = Add_Supplier_Contract_Line_Hold_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Purchase_Order_ScheduleInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Purchase_Order_Schedule_RequestType Submit_Purchase_Order_Schedule_Request;
        
        public Submit_Purchase_Order_ScheduleInput() {
        }
        
        public Submit_Purchase_Order_ScheduleInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Purchase_Order_Schedule_RequestType Submit_Purchase_Order_Schedule_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Purchase_Order_Schedule_Request = Submit_Purchase_Order_Schedule_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Purchase_Order_ScheduleOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Purchase_Order_Schedule_ResponseType Submit_Purchase_Order_Schedule_Response;
        
        public Submit_Purchase_Order_ScheduleOutput() {
        }
        
        public Submit_Purchase_Order_ScheduleOutput(Submit_Purchase_Order_Schedule_ResponseType Submit_Purchase_Order_Schedule_Response) {
            this.Submit_Purchase_Order_Schedule_Response = Submit_Purchase_Order_Schedule_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Prepaid_Spend_Amortization_ScheduleInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Prepaid_Spend_Amortization_Schedule_RequestType Submit_Prepaid_Spend_Amortization_Schedule_Request;
        
        public Submit_Prepaid_Spend_Amortization_ScheduleInput() {
        }
        
        public Submit_Prepaid_Spend_Amortization_ScheduleInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Prepaid_Spend_Amortization_Schedule_RequestType Submit_Prepaid_Spend_Amortization_Schedule_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Prepaid_Spend_Amortization_Schedule_Request = Submit_Prepaid_Spend_Amortization_Schedule_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Prepaid_Spend_Amortization_ScheduleOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Prepaid_Spend_Amortization_Schedule_ResponseType Submit_Prepaid_Spend_Amortization_Schedule_Response;
        
        public Submit_Prepaid_Spend_Amortization_ScheduleOutput() {
        }
        
        public Submit_Prepaid_Spend_Amortization_ScheduleOutput(Submit_Prepaid_Spend_Amortization_Schedule_ResponseType Submit_Prepaid_Spend_Amortization_Schedule_Response) {
            this.Submit_Prepaid_Spend_Amortization_Schedule_Response = Submit_Prepaid_Spend_Amortization_Schedule_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Prepaid_Spend_Amortization_SchedulesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Prepaid_Spend_Amortization_Schedules_RequestType Get_Prepaid_Spend_Amortization_Schedules_Request;
        
        public Get_Prepaid_Spend_Amortization_SchedulesInput() {
        }
        
        public Get_Prepaid_Spend_Amortization_SchedulesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Prepaid_Spend_Amortization_Schedules_RequestType Get_Prepaid_Spend_Amortization_Schedules_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Prepaid_Spend_Amortization_Schedules_Request = Get_Prepaid_Spend_Amortization_Schedules_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Prepaid_Spend_Amortization_SchedulesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Prepaid_Spend_Amortization_Schedules_ResponseType Get_Prepaid_Spend_Amortization_Schedules_Response;
        
        public Get_Prepaid_Spend_Amortization_SchedulesOutput() {
        }
        
        public Get_Prepaid_Spend_Amortization_SchedulesOutput(Get_Prepaid_Spend_Amortization_Schedules_ResponseType Get_Prepaid_Spend_Amortization_Schedules_Response) {
            this.Get_Prepaid_Spend_Amortization_Schedules_Response = Get_Prepaid_Spend_Amortization_Schedules_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_AssetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Asset_RequestType Get_Project_Asset_Request;
        
        public Get_Project_AssetInput() {
        }
        
        public Get_Project_AssetInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Asset_RequestType Get_Project_Asset_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Asset_Request = Get_Project_Asset_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_AssetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Asset_ResponseType Get_Project_Asset_Response;
        
        public Get_Project_AssetOutput() {
        }
        
        public Get_Project_AssetOutput(Get_Project_Asset_ResponseType Get_Project_Asset_Response) {
            this.Get_Project_Asset_Response = Get_Project_Asset_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_AssetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Asset_RequestType Put_Project_Asset_Request;
        
        public Put_Project_AssetInput() {
        }
        
        public Put_Project_AssetInput(Workday_Common_HeaderType Workday_Common_Header, Put_Project_Asset_RequestType Put_Project_Asset_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Project_Asset_Request = Put_Project_Asset_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_AssetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Asset_ResponseType Put_Project_Asset_Response;
        
        public Put_Project_AssetOutput() {
        }
        
        public Put_Project_AssetOutput(Put_Project_Asset_ResponseType Put_Project_Asset_Response) {
            this.Put_Project_Asset_Response = Put_Project_Asset_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Resume_Asset_DepreciationInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Resume_Asset_Depreciation_RequestType Resume_Asset_Depreciation_Request;
        
        public Resume_Asset_DepreciationInput() {
        }
        
        public Resume_Asset_DepreciationInput(Workday_Common_HeaderType Workday_Common_Header, Resume_Asset_Depreciation_RequestType Resume_Asset_Depreciation_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Resume_Asset_Depreciation_Request = Resume_Asset_Depreciation_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Resume_Asset_DepreciationOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Resume_Asset_Depreciation_ResponseType Resume_Asset_Depreciation_Response;
        
        public Resume_Asset_DepreciationOutput() {
        }
        
        public Resume_Asset_DepreciationOutput(Resume_Asset_Depreciation_ResponseType Resume_Asset_Depreciation_Response) {
            this.Resume_Asset_Depreciation_Response = Resume_Asset_Depreciation_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Asset_Pooling_RulesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Asset_Pooling_Rules_RequestType Get_Asset_Pooling_Rules_Request;
        
        public Get_Asset_Pooling_RulesInput() {
        }
        
        public Get_Asset_Pooling_RulesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Asset_Pooling_Rules_RequestType Get_Asset_Pooling_Rules_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Asset_Pooling_Rules_Request = Get_Asset_Pooling_Rules_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Asset_Pooling_RulesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Asset_Pooling_Rules_ResponseType Get_Asset_Pooling_Rules_Response;
        
        public Get_Asset_Pooling_RulesOutput() {
        }
        
        public Get_Asset_Pooling_RulesOutput(Get_Asset_Pooling_Rules_ResponseType Get_Asset_Pooling_Rules_Response) {
            this.Get_Asset_Pooling_Rules_Response = Get_Asset_Pooling_Rules_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Asset_Pooling_RuleInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Asset_Pooling_Rule_RequestType Put_Asset_Pooling_Rule_Request;
        
        public Put_Asset_Pooling_RuleInput() {
        }
        
        public Put_Asset_Pooling_RuleInput(Workday_Common_HeaderType Workday_Common_Header, Put_Asset_Pooling_Rule_RequestType Put_Asset_Pooling_Rule_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Asset_Pooling_Rule_Request = Put_Asset_Pooling_Rule_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Asset_Pooling_RuleOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Asset_Pooling_Rule_ResponseType Put_Asset_Pooling_Rule_Response;
        
        public Put_Asset_Pooling_RuleOutput() {
        }
        
        public Put_Asset_Pooling_RuleOutput(Put_Asset_Pooling_Rule_ResponseType Put_Asset_Pooling_Rule_Response) {
            this.Put_Asset_Pooling_Rule_Response = Put_Asset_Pooling_Rule_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_SupplierInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_RequestType Submit_Supplier_Request;
        
        public Submit_SupplierInput() {
        }
        
        public Submit_SupplierInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Supplier_RequestType Submit_Supplier_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Supplier_Request = Submit_Supplier_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_SupplierOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_ResponseType Submit_Supplier_Response;
        
        public Submit_SupplierOutput() {
        }
        
        public Submit_SupplierOutput(Submit_Supplier_ResponseType Submit_Supplier_Response) {
            this.Submit_Supplier_Response = Submit_Supplier_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_ReturnInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Return_RequestType Submit_Return_Request;
        
        public Submit_ReturnInput() {
        }
        
        public Submit_ReturnInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Return_RequestType Submit_Return_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Return_Request = Submit_Return_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_ReturnOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Return_ResponseType Submit_Return_Response;
        
        public Submit_ReturnOutput() {
        }
        
        public Submit_ReturnOutput(Submit_Return_ResponseType Submit_Return_Response) {
            this.Submit_Return_Response = Submit_Return_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_ReturnsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Returns_RequestType Get_Returns_Request;
        
        public Get_ReturnsInput() {
        }
        
        public Get_ReturnsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Returns_RequestType Get_Returns_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Returns_Request = Get_Returns_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_ReturnsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Returns_ResponseType Get_Returns_Response;
        
        public Get_ReturnsOutput() {
        }
        
        public Get_ReturnsOutput(Get_Returns_ResponseType Get_Returns_Response) {
            this.Get_Returns_Response = Get_Returns_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Place_Asset_in_ServiceInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Place_Asset_in_Service_RequestType Place_Asset_in_Service_Request;
        
        public Place_Asset_in_ServiceInput() {
        }
        
        public Place_Asset_in_ServiceInput(Workday_Common_HeaderType Workday_Common_Header, Place_Asset_in_Service_RequestType Place_Asset_in_Service_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Place_Asset_in_Service_Request = Place_Asset_in_Service_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Place_Asset_in_ServiceOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Place_Asset_in_Service_ResponseType Place_Asset_in_Service_Response;
        
        public Place_Asset_in_ServiceOutput() {
        }
        
        public Place_Asset_in_ServiceOutput(Place_Asset_in_Service_ResponseType Place_Asset_in_Service_Response) {
            this.Place_Asset_in_Service_Response = Place_Asset_in_Service_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Workday_Project_HierarchyInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Workday_Project_Hierarchy_RequestType Submit_Workday_Project_Hierarchy_Request;
        
        public Submit_Workday_Project_HierarchyInput() {
        }
        
        public Submit_Workday_Project_HierarchyInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Workday_Project_Hierarchy_RequestType Submit_Workday_Project_Hierarchy_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Workday_Project_Hierarchy_Request = Submit_Workday_Project_Hierarchy_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Workday_Project_HierarchyOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Workday_Project_Hierarchy_ResponseType Submit_Workday_Project_Hierarchy_Response;
        
        public Submit_Workday_Project_HierarchyOutput() {
        }
        
        public Submit_Workday_Project_HierarchyOutput(Submit_Workday_Project_Hierarchy_ResponseType Submit_Workday_Project_Hierarchy_Response) {
            this.Submit_Workday_Project_Hierarchy_Response = Submit_Workday_Project_Hierarchy_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Workday_Project_HierarchiesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Workday_Project_Hierarchies_RequestType Get_Workday_Project_Hierarchies_Request;
        
        public Get_Workday_Project_HierarchiesInput() {
        }
        
        public Get_Workday_Project_HierarchiesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Workday_Project_Hierarchies_RequestType Get_Workday_Project_Hierarchies_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Workday_Project_Hierarchies_Request = Get_Workday_Project_Hierarchies_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Workday_Project_HierarchiesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Workday_Project_Hierarchies_ResponseType Get_Workday_Project_Hierarchies_Response;
        
        public Get_Workday_Project_HierarchiesOutput() {
        }
        
        public Get_Workday_Project_HierarchiesOutput(Get_Workday_Project_Hierarchies_ResponseType Get_Workday_Project_Hierarchies_Response) {
            this.Get_Workday_Project_Hierarchies_Response = Get_Workday_Project_Hierarchies_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Workday_Project_Hierarchies_without_DependenciesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Workday_Project_Hierarchies_without_Dependencies_RequestType Get_Workday_Project_Hierarchies_without_Dependencies_Request;
        
        public Get_Workday_Project_Hierarchies_without_DependenciesInput() {
        }
        
        public Get_Workday_Project_Hierarchies_without_DependenciesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Workday_Project_Hierarchies_without_Dependencies_RequestType Get_Workday_Project_Hierarchies_without_Dependencies_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Workday_Project_Hierarchies_without_Dependencies_Request = Get_Workday_Project_Hierarchies_without_Dependencies_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Workday_Project_Hierarchies_without_DependenciesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Workday_Project_Hierarchies_without_Dependencies_ResponseType Get_Workday_Project_Hierarchies_without_Dependencies_Response;
        
        public Get_Workday_Project_Hierarchies_without_DependenciesOutput() {
        }
        
        public Get_Workday_Project_Hierarchies_without_DependenciesOutput(Get_Workday_Project_Hierarchies_without_Dependencies_ResponseType Get_Workday_Project_Hierarchies_without_Dependencies_Response) {
            this.Get_Workday_Project_Hierarchies_without_Dependencies_Response = Get_Workday_Project_Hierarchies_without_Dependencies_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Procurement_Card_Transaction_VerificationsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Procurement_Card_Transaction_Verifications_RequestType Get_Procurement_Card_Transaction_Verifications_Request;
        
        public Get_Procurement_Card_Transaction_VerificationsInput() {
        }
        
        public Get_Procurement_Card_Transaction_VerificationsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Procurement_Card_Transaction_Verifications_RequestType Get_Procurement_Card_Transaction_Verifications_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Procurement_Card_Transaction_Verifications_Request = Get_Procurement_Card_Transaction_Verifications_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Procurement_Card_Transaction_VerificationsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Procurement_Card_Transaction_Verifications_ResponseType Get_Procurement_Card_Transaction_Verifications_Response;
        
        public Get_Procurement_Card_Transaction_VerificationsOutput() {
        }
        
        public Get_Procurement_Card_Transaction_VerificationsOutput(Get_Procurement_Card_Transaction_Verifications_ResponseType Get_Procurement_Card_Transaction_Verifications_Response) {
            this.Get_Procurement_Card_Transaction_Verifications_Response = Get_Procurement_Card_Transaction_Verifications_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Procurement_Card_Transaction_VerificationInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Procurement_Card_Transaction_Verification_RequestType Submit_Procurement_Card_Transaction_Verification_Request;
        
        public Submit_Procurement_Card_Transaction_VerificationInput() {
        }
        
        public Submit_Procurement_Card_Transaction_VerificationInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Procurement_Card_Transaction_Verification_RequestType Submit_Procurement_Card_Transaction_Verification_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Procurement_Card_Transaction_Verification_Request = Submit_Procurement_Card_Transaction_Verification_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Procurement_Card_Transaction_VerificationOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Procurement_Card_Transaction_Verification_ResponseType Submit_Procurement_Card_Transaction_Verification_Response;
        
        public Submit_Procurement_Card_Transaction_VerificationOutput() {
        }
        
        public Submit_Procurement_Card_Transaction_VerificationOutput(Submit_Procurement_Card_Transaction_Verification_ResponseType Submit_Procurement_Card_Transaction_Verification_Response) {
            this.Submit_Procurement_Card_Transaction_Verification_Response = Submit_Procurement_Card_Transaction_Verification_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Procurement_Mass_CloseInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Procurement_Mass_Close_RequestType Get_Procurement_Mass_Close_Request;
        
        public Get_Procurement_Mass_CloseInput() {
        }
        
        public Get_Procurement_Mass_CloseInput(Workday_Common_HeaderType Workday_Common_Header, Get_Procurement_Mass_Close_RequestType Get_Procurement_Mass_Close_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Procurement_Mass_Close_Request = Get_Procurement_Mass_Close_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Procurement_Mass_CloseOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Procurement_Mass_Close_ResponseType Get_Procurement_Mass_Close_Response;
        
        public Get_Procurement_Mass_CloseOutput() {
        }
        
        public Get_Procurement_Mass_CloseOutput(Get_Procurement_Mass_Close_ResponseType Get_Procurement_Mass_Close_Response) {
            this.Get_Procurement_Mass_Close_Response = Get_Procurement_Mass_Close_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Procurement_Mass_CloseInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Procurement_Mass_Close_RequestType Submit_Procurement_Mass_Close_Request;
        
        public Submit_Procurement_Mass_CloseInput() {
        }
        
        public Submit_Procurement_Mass_CloseInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Procurement_Mass_Close_RequestType Submit_Procurement_Mass_Close_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Procurement_Mass_Close_Request = Submit_Procurement_Mass_Close_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Procurement_Mass_CloseOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Procurement_Mass_Close_ResponseType Submit_Procurement_Mass_Close_Response;
        
        public Submit_Procurement_Mass_CloseOutput() {
        }
        
        public Submit_Procurement_Mass_CloseOutput(Submit_Procurement_Mass_Close_ResponseType Submit_Procurement_Mass_Close_Response) {
            this.Submit_Procurement_Mass_Close_Response = Submit_Procurement_Mass_Close_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Travel_Booking_FilesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Travel_Booking_Files_RequestType Get_Travel_Booking_Files_Request;
        
        public Get_Travel_Booking_FilesInput() {
        }
        
        public Get_Travel_Booking_FilesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Travel_Booking_Files_RequestType Get_Travel_Booking_Files_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Travel_Booking_Files_Request = Get_Travel_Booking_Files_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Travel_Booking_FilesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Travel_Booking_Files_ResponseType Get_Travel_Booking_Files_Response;
        
        public Get_Travel_Booking_FilesOutput() {
        }
        
        public Get_Travel_Booking_FilesOutput(Get_Travel_Booking_Files_ResponseType Get_Travel_Booking_Files_Response) {
            this.Get_Travel_Booking_Files_Response = Get_Travel_Booking_Files_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Task_ResourcesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Task_Resources_RequestType Put_Project_Task_Resources_Request;
        
        public Put_Project_Task_ResourcesInput() {
        }
        
        public Put_Project_Task_ResourcesInput(Workday_Common_HeaderType Workday_Common_Header, Put_Project_Task_Resources_RequestType Put_Project_Task_Resources_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Project_Task_Resources_Request = Put_Project_Task_Resources_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Task_ResourcesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Task_Resources_ResponseType Put_Project_Task_Resources_Response;
        
        public Put_Project_Task_ResourcesOutput() {
        }
        
        public Put_Project_Task_ResourcesOutput(Put_Project_Task_Resources_ResponseType Put_Project_Task_Resources_Response) {
            this.Put_Project_Task_Resources_Response = Put_Project_Task_Resources_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_Task_ResourcesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Task_Resources_RequestType Get_Project_Task_Resources_Request;
        
        public Get_Project_Task_ResourcesInput() {
        }
        
        public Get_Project_Task_ResourcesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Task_Resources_RequestType Get_Project_Task_Resources_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Task_Resources_Request = Get_Project_Task_Resources_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_Task_ResourcesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Task_Resources_ResponseType Get_Project_Task_Resources_Response;
        
        public Get_Project_Task_ResourcesOutput() {
        }
        
        public Get_Project_Task_ResourcesOutput(Get_Project_Task_Resources_ResponseType Get_Project_Task_Resources_Response) {
            this.Get_Project_Task_Resources_Response = Get_Project_Task_Resources_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_ProjectInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Project_RequestType Submit_Project_Request;
        
        public Submit_ProjectInput() {
        }
        
        public Submit_ProjectInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Project_RequestType Submit_Project_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Project_Request = Submit_Project_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_ProjectOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Project_ResponseType Submit_Project_Response;
        
        public Submit_ProjectOutput() {
        }
        
        public Submit_ProjectOutput(Submit_Project_ResponseType Submit_Project_Response) {
            this.Submit_Project_Response = Submit_Project_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_ProjectsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Projects_RequestType Get_Projects_Request;
        
        public Get_ProjectsInput() {
        }
        
        public Get_ProjectsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Projects_RequestType Get_Projects_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Projects_Request = Get_Projects_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_ProjectsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Projects_ResponseType Get_Projects_Response;
        
        public Get_ProjectsOutput() {
        }
        
        public Get_ProjectsOutput(Get_Projects_ResponseType Get_Projects_Response) {
            this.Get_Projects_Response = Get_Projects_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_PlansOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Plans_ResponseType Get_Project_Plans_Response;
        
        public Get_Project_PlansOutput() {
        }
        
        public Get_Project_PlansOutput(Get_Project_Plans_ResponseType Get_Project_Plans_Response) {
            this.Get_Project_Plans_Response = Get_Project_Plans_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_PlanInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Plan_RequestType Put_Project_Plan_Request;
        
        public Put_Project_PlanInput() {
        }
        
        public Put_Project_PlanInput(Workday_Common_HeaderType Workday_Common_Header, Put_Project_Plan_RequestType Put_Project_Plan_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Project_Plan_Request = Put_Project_Plan_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_PlanOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Plan_ResponseType Put_Project_Plan_Response;
        
        public Put_Project_PlanOutput() {
        }
        
        public Put_Project_PlanOutput(Put_Project_Plan_ResponseType Put_Project_Plan_Response) {
            this.Put_Project_Plan_Response = Put_Project_Plan_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Resource_PlanInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Resource_Plan_RequestType Submit_Resource_Plan_Request;
        
        public Submit_Resource_PlanInput() {
        }
        
        public Submit_Resource_PlanInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Resource_Plan_RequestType Submit_Resource_Plan_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Resource_Plan_Request = Submit_Resource_Plan_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Resource_PlanOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Resource_Plan_ResponseType Submit_Resource_Plan_Response;
        
        public Submit_Resource_PlanOutput() {
        }
        
        public Submit_Resource_PlanOutput(Submit_Resource_Plan_ResponseType Submit_Resource_Plan_Response) {
            this.Submit_Resource_Plan_Response = Submit_Resource_Plan_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_PlansInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Resource_Plans_RequestType Get_Resource_Plans_Request;
        
        public Get_Resource_PlansInput() {
        }
        
        public Get_Resource_PlansInput(Workday_Common_HeaderType Workday_Common_Header, Get_Resource_Plans_RequestType Get_Resource_Plans_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Resource_Plans_Request = Get_Resource_Plans_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_PlansOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Resource_Plans_ResponseType Get_Resource_Plans_Response;
        
        public Get_Resource_PlansOutput() {
        }
        
        public Get_Resource_PlansOutput(Get_Resource_Plans_ResponseType Get_Resource_Plans_Response) {
            this.Get_Resource_Plans_Response = Get_Resource_Plans_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Request_for_QuoteInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Request_for_Quote_RequestType Get_Request_for_Quote_Request;
        
        public Get_Request_for_QuoteInput() {
        }
        
        public Get_Request_for_QuoteInput(Workday_Common_HeaderType Workday_Common_Header, Get_Request_for_Quote_RequestType Get_Request_for_Quote_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Request_for_Quote_Request = Get_Request_for_Quote_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Request_for_QuoteOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Request_for_Quote_ResponseType Get_Request_for_Quote_Response;
        
        public Get_Request_for_QuoteOutput() {
        }
        
        public Get_Request_for_QuoteOutput(Get_Request_for_Quote_ResponseType Get_Request_for_Quote_Response) {
            this.Get_Request_for_Quote_Response = Get_Request_for_Quote_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Request_for_QuoteInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Request_for_Quote_RequestType Submit_Request_for_Quote_Request;
        
        public Submit_Request_for_QuoteInput() {
        }
        
        public Submit_Request_for_QuoteInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Request_for_Quote_RequestType Submit_Request_for_Quote_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Request_for_Quote_Request = Submit_Request_for_Quote_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Request_for_QuoteOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Request_for_Quote_ResponseType Submit_Request_for_Quote_Response;
        
        public Submit_Request_for_QuoteOutput() {
        }
        
        public Submit_Request_for_QuoteOutput(Submit_Request_for_Quote_ResponseType Submit_Request_for_Quote_Response) {
            this.Submit_Request_for_Quote_Response = Submit_Request_for_Quote_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Reclassify_AssetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Reclassify_Asset_RequestType Reclassify_Asset_Request;
        
        public Reclassify_AssetInput() {
        }
        
        public Reclassify_AssetInput(Workday_Common_HeaderType Workday_Common_Header, Reclassify_Asset_RequestType Reclassify_Asset_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Reclassify_Asset_Request = Reclassify_Asset_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Reclassify_AssetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Reclassify_Asset_ResponseType Reclassify_Asset_Response;
        
        public Reclassify_AssetOutput() {
        }
        
        public Reclassify_AssetOutput(Reclassify_Asset_ResponseType Reclassify_Asset_Response) {
            this.Reclassify_Asset_Response = Reclassify_Asset_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Request_for_Quote_ResponsesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Request_for_Quote_Responses_RequestType Get_Request_for_Quote_Responses_Request;
        
        public Get_Request_for_Quote_ResponsesInput() {
        }
        
        public Get_Request_for_Quote_ResponsesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Request_for_Quote_Responses_RequestType Get_Request_for_Quote_Responses_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Request_for_Quote_Responses_Request = Get_Request_for_Quote_Responses_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Request_for_Quote_ResponsesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Request_for_Quote_Responses_ResponseType Get_Request_for_Quote_Responses_Response;
        
        public Get_Request_for_Quote_ResponsesOutput() {
        }
        
        public Get_Request_for_Quote_ResponsesOutput(Get_Request_for_Quote_Responses_ResponseType Get_Request_for_Quote_Responses_Response) {
            this.Get_Request_for_Quote_Responses_Response = Get_Request_for_Quote_Responses_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Request_for_Quote_ResponseInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Request_for_Quote_Response_RequestType Submit_Request_for_Quote_Response_Request;
        
        public Submit_Request_for_Quote_ResponseInput() {
        }
        
        public Submit_Request_for_Quote_ResponseInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Request_for_Quote_Response_RequestType Submit_Request_for_Quote_Response_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Request_for_Quote_Response_Request = Submit_Request_for_Quote_Response_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Request_for_Quote_ResponseOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Request_for_Quote_Response_ResponseType Submit_Request_for_Quote_Response_Response;
        
        public Submit_Request_for_Quote_ResponseOutput() {
        }
        
        public Submit_Request_for_Quote_ResponseOutput(Submit_Request_for_Quote_Response_ResponseType Submit_Request_for_Quote_Response_Response) {
            this.Submit_Request_for_Quote_Response_Response = Submit_Request_for_Quote_Response_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Remit_To_Supplier_ConnectionsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Remit_To_Supplier_Connections_ResponseType Get_Remit_To_Supplier_Connections_Response;
        
        public Get_Remit_To_Supplier_ConnectionsOutput() {
        }
        
        public Get_Remit_To_Supplier_ConnectionsOutput(Get_Remit_To_Supplier_Connections_ResponseType Get_Remit_To_Supplier_Connections_Response) {
            this.Get_Remit_To_Supplier_Connections_Response = Get_Remit_To_Supplier_Connections_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Remit_To_Supplier_ConnectionOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Remit_To_Supplier_Connection_ResponseType Submit_Remit_To_Supplier_Connection_Response;
        
        public Submit_Remit_To_Supplier_ConnectionOutput() {
        }
        
        public Submit_Remit_To_Supplier_ConnectionOutput(Submit_Remit_To_Supplier_Connection_ResponseType Submit_Remit_To_Supplier_Connection_Response) {
            this.Submit_Remit_To_Supplier_Connection_Response = Submit_Remit_To_Supplier_Connection_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Requirements_for_Resource_PlanInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Requirements_for_Resource_Plan_RequestType Put_Requirements_for_Resource_Plan_Request;
        
        public Put_Requirements_for_Resource_PlanInput() {
        }
        
        public Put_Requirements_for_Resource_PlanInput(Workday_Common_HeaderType Workday_Common_Header, Put_Requirements_for_Resource_Plan_RequestType Put_Requirements_for_Resource_Plan_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Requirements_for_Resource_Plan_Request = Put_Requirements_for_Resource_Plan_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Requirements_for_Resource_PlanOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Requirements_for_Resource_Plan_ResponseType Put_Requirements_for_Resource_Plan_Response;
        
        public Put_Requirements_for_Resource_PlanOutput() {
        }
        
        public Put_Requirements_for_Resource_PlanOutput(Put_Requirements_for_Resource_Plan_ResponseType Put_Requirements_for_Resource_Plan_Response) {
            this.Put_Requirements_for_Resource_Plan_Response = Put_Requirements_for_Resource_Plan_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Requirements_for_Resource_PlanInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Requirements_for_Resource_Plan_RequestType Get_Requirements_for_Resource_Plan_Request;
        
        public Get_Requirements_for_Resource_PlanInput() {
        }
        
        public Get_Requirements_for_Resource_PlanInput(Workday_Common_HeaderType Workday_Common_Header, Get_Requirements_for_Resource_Plan_RequestType Get_Requirements_for_Resource_Plan_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Requirements_for_Resource_Plan_Request = Get_Requirements_for_Resource_Plan_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Requirements_for_Resource_PlanOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Requirements_for_Resource_Plan_ResponseType Get_Requirements_for_Resource_Plan_Response;
        
        public Get_Requirements_for_Resource_PlanOutput() {
        }
        
        public Get_Requirements_for_Resource_PlanOutput(Get_Requirements_for_Resource_Plan_ResponseType Get_Requirements_for_Resource_Plan_Response) {
            this.Get_Requirements_for_Resource_Plan_Response = Get_Requirements_for_Resource_Plan_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Request_for_Quote_AwardsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Request_for_Quote_Awards_RequestType Get_Request_for_Quote_Awards_Request;
        
        public Get_Request_for_Quote_AwardsInput() {
        }
        
        public Get_Request_for_Quote_AwardsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Request_for_Quote_Awards_RequestType Get_Request_for_Quote_Awards_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Request_for_Quote_Awards_Request = Get_Request_for_Quote_Awards_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Request_for_Quote_AwardsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Request_for_Quote_Awards_ResponseType Get_Request_for_Quote_Awards_Response;
        
        public Get_Request_for_Quote_AwardsOutput() {
        }
        
        public Get_Request_for_Quote_AwardsOutput(Get_Request_for_Quote_Awards_ResponseType Get_Request_for_Quote_Awards_Response) {
            this.Get_Request_for_Quote_Awards_Response = Get_Request_for_Quote_Awards_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Request_for_Quote_AwardInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Request_for_Quote_Award_RequestType Submit_Request_for_Quote_Award_Request;
        
        public Submit_Request_for_Quote_AwardInput() {
        }
        
        public Submit_Request_for_Quote_AwardInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Request_for_Quote_Award_RequestType Submit_Request_for_Quote_Award_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Request_for_Quote_Award_Request = Submit_Request_for_Quote_Award_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Request_for_Quote_AwardOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Request_for_Quote_Award_ResponseType Submit_Request_for_Quote_Award_Response;
        
        public Submit_Request_for_Quote_AwardOutput() {
        }
        
        public Submit_Request_for_Quote_AwardOutput(Submit_Request_for_Quote_Award_ResponseType Submit_Request_for_Quote_Award_Response) {
            this.Submit_Request_for_Quote_Award_Response = Submit_Request_for_Quote_Award_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_GuestsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Guests_ResponseType Get_Guests_Response;
        
        public Get_GuestsOutput() {
        }
        
        public Get_GuestsOutput(Get_Guests_ResponseType Get_Guests_Response) {
            this.Get_Guests_Response = Get_Guests_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Guest_Listing_FilesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Guest_Listing_Files_RequestType Get_Guest_Listing_Files_Request;
        
        public Get_Guest_Listing_FilesInput() {
        }
        
        public Get_Guest_Listing_FilesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Guest_Listing_Files_RequestType Get_Guest_Listing_Files_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Guest_Listing_Files_Request = Get_Guest_Listing_Files_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Guest_Listing_FilesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Guest_Listing_Files_ResponseType Get_Guest_Listing_Files_Response;
        
        public Get_Guest_Listing_FilesOutput() {
        }
        
        public Get_Guest_Listing_FilesOutput(Get_Guest_Listing_Files_ResponseType Get_Guest_Listing_Files_Response) {
            this.Get_Guest_Listing_Files_Response = Get_Guest_Listing_Files_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Contact_InformationInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Contact_Information_RequestType Submit_Supplier_Contact_Information_Request;
        
        public Submit_Supplier_Contact_InformationInput() {
        }
        
        public Submit_Supplier_Contact_InformationInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Supplier_Contact_Information_RequestType Submit_Supplier_Contact_Information_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Supplier_Contact_Information_Request = Submit_Supplier_Contact_Information_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Contact_InformationOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Contact_Information_ResponseType Submit_Supplier_Contact_Information_Response;
        
        public Submit_Supplier_Contact_InformationOutput() {
        }
        
        public Submit_Supplier_Contact_InformationOutput(Submit_Supplier_Contact_Information_ResponseType Submit_Supplier_Contact_Information_Response) {
            this.Submit_Supplier_Contact_Information_Response = Submit_Supplier_Contact_Information_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Contact_InformationInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Contact_Information_RequestType Get_Supplier_Contact_Information_Request;
        
        public Get_Supplier_Contact_InformationInput() {
        }
        
        public Get_Supplier_Contact_InformationInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Contact_Information_RequestType Get_Supplier_Contact_Information_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Contact_Information_Request = Get_Supplier_Contact_Information_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Contact_InformationOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Contact_Information_ResponseType Get_Supplier_Contact_Information_Response;
        
        public Get_Supplier_Contact_InformationOutput() {
        }
        
        public Get_Supplier_Contact_InformationOutput(Get_Supplier_Contact_Information_ResponseType Get_Supplier_Contact_Information_Response) {
            this.Get_Supplier_Contact_Information_Response = Get_Supplier_Contact_Information_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_ForecastsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Resource_Forecasts_RequestType Get_Resource_Forecasts_Request;
        
        public Get_Resource_ForecastsInput() {
        }
        
        public Get_Resource_ForecastsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Resource_Forecasts_RequestType Get_Resource_Forecasts_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Resource_Forecasts_Request = Get_Resource_Forecasts_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_ForecastsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Resource_Forecasts_ResponseType Get_Resource_Forecasts_Response;
        
        public Get_Resource_ForecastsOutput() {
        }
        
        public Get_Resource_ForecastsOutput(Get_Resource_Forecasts_ResponseType Get_Resource_Forecasts_Response) {
            this.Get_Resource_Forecasts_Response = Get_Resource_Forecasts_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Cash_Advance_RepaymentInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Cash_Advance_Repayment_RequestType Put_Cash_Advance_Repayment_Request;
        
        public Put_Cash_Advance_RepaymentInput() {
        }
        
        public Put_Cash_Advance_RepaymentInput(Workday_Common_HeaderType Workday_Common_Header, Put_Cash_Advance_Repayment_RequestType Put_Cash_Advance_Repayment_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Cash_Advance_Repayment_Request = Put_Cash_Advance_Repayment_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Cash_Advance_RepaymentOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Cash_Advance_Repayment_ResponseType Put_Cash_Advance_Repayment_Response;
        
        public Put_Cash_Advance_RepaymentOutput() {
        }
        
        public Put_Cash_Advance_RepaymentOutput(Put_Cash_Advance_Repayment_ResponseType Put_Cash_Advance_Repayment_Response) {
            this.Put_Cash_Advance_Repayment_Response = Put_Cash_Advance_Repayment_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Cash_Advance_RepaymentsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Cash_Advance_Repayments_RequestType Get_Cash_Advance_Repayments_Request;
        
        public Get_Cash_Advance_RepaymentsInput() {
        }
        
        public Get_Cash_Advance_RepaymentsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Cash_Advance_Repayments_RequestType Get_Cash_Advance_Repayments_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Cash_Advance_Repayments_Request = Get_Cash_Advance_Repayments_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Cash_Advance_RepaymentsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Cash_Advance_Repayments_ResponseType Get_Cash_Advance_Repayments_Response;
        
        public Get_Cash_Advance_RepaymentsOutput() {
        }
        
        public Get_Cash_Advance_RepaymentsOutput(Get_Cash_Advance_Repayments_ResponseType Get_Cash_Advance_Repayments_Response) {
            this.Get_Cash_Advance_Repayments_Response = Get_Cash_Advance_Repayments_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_Order_Change_OrdersInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Purchase_Order_Change_Orders_RequestType Get_Purchase_Order_Change_Orders_Request;
        
        public Get_Purchase_Order_Change_OrdersInput() {
        }
        
        public Get_Purchase_Order_Change_OrdersInput(Workday_Common_HeaderType Workday_Common_Header, Get_Purchase_Order_Change_Orders_RequestType Get_Purchase_Order_Change_Orders_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Purchase_Order_Change_Orders_Request = Get_Purchase_Order_Change_Orders_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_Order_Change_OrdersOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Purchase_Order_Change_Orders_ResponseType Get_Purchase_Order_Change_Orders_Response;
        
        public Get_Purchase_Order_Change_OrdersOutput() {
        }
        
        public Get_Purchase_Order_Change_OrdersOutput(Get_Purchase_Order_Change_Orders_ResponseType Get_Purchase_Order_Change_Orders_Response) {
            this.Get_Purchase_Order_Change_Orders_Response = Get_Purchase_Order_Change_Orders_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Purchase_Order_Change_OrderInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Purchase_Order_Change_Order_RequestType Submit_Purchase_Order_Change_Order_Request;
        
        public Submit_Purchase_Order_Change_OrderInput() {
        }
        
        public Submit_Purchase_Order_Change_OrderInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Purchase_Order_Change_Order_RequestType Submit_Purchase_Order_Change_Order_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Purchase_Order_Change_Order_Request = Submit_Purchase_Order_Change_Order_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Purchase_Order_Change_OrderOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Purchase_Order_Change_Order_ResponseType Submit_Purchase_Order_Change_Order_Response;
        
        public Submit_Purchase_Order_Change_OrderOutput() {
        }
        
        public Submit_Purchase_Order_Change_OrderOutput(Submit_Purchase_Order_Change_Order_ResponseType Submit_Purchase_Order_Change_Order_Response) {
            this.Submit_Purchase_Order_Change_Order_Response = Submit_Purchase_Order_Change_Order_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Maintain_Asset_SharesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Maintain_Asset_Shares_RequestType Maintain_Asset_Shares_Request;
        
        public Maintain_Asset_SharesInput() {
        }
        
        public Maintain_Asset_SharesInput(Workday_Common_HeaderType Workday_Common_Header, Maintain_Asset_Shares_RequestType Maintain_Asset_Shares_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Maintain_Asset_Shares_Request = Maintain_Asset_Shares_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Maintain_Asset_SharesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Maintain_Asset_Shares_ResponseType Maintain_Asset_Shares_Response;
        
        public Maintain_Asset_SharesOutput() {
        }
        
        public Maintain_Asset_SharesOutput(Maintain_Asset_Shares_ResponseType Maintain_Asset_Shares_Response) {
            this.Maintain_Asset_Shares_Response = Maintain_Asset_Shares_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Asset_SharesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Asset_Shares_RequestType Get_Asset_Shares_Request;
        
        public Get_Asset_SharesInput() {
        }
        
        public Get_Asset_SharesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Asset_Shares_RequestType Get_Asset_Shares_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Asset_Shares_Request = Get_Asset_Shares_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Asset_SharesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Asset_Shares_ResponseType Get_Asset_Shares_Response;
        
        public Get_Asset_SharesOutput() {
        }
        
        public Get_Asset_SharesOutput(Get_Asset_Shares_ResponseType Get_Asset_Shares_Response) {
            this.Get_Asset_Shares_Response = Get_Asset_Shares_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Request_for_Quote_ResponseInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Request_for_Quote_Response_RequestType Cancel_Request_for_Quote_Response_Request;
        
        public Cancel_Request_for_Quote_ResponseInput() {
        }
        
        public Cancel_Request_for_Quote_ResponseInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Request_for_Quote_Response_RequestType Cancel_Request_for_Quote_Response_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Request_for_Quote_Response_Request = Cancel_Request_for_Quote_Response_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Request_for_Quote_ResponseOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Request_for_Quote_Response_ResponseType Cancel_Request_for_Quote_Response_Response;
        
        public Cancel_Request_for_Quote_ResponseOutput() {
        }
        
        public Cancel_Request_for_Quote_ResponseOutput(Cancel_Request_for_Quote_Response_ResponseType Cancel_Request_for_Quote_Response_Response) {
            this.Cancel_Request_for_Quote_Response_Response = Cancel_Request_for_Quote_Response_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_Standard_Cost_Rate_SheetsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Standard_Cost_Rate_Sheets_RequestType Get_Project_Standard_Cost_Rate_Sheets_Request;
        
        public Get_Project_Standard_Cost_Rate_SheetsInput() {
        }
        
        public Get_Project_Standard_Cost_Rate_SheetsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Standard_Cost_Rate_Sheets_RequestType Get_Project_Standard_Cost_Rate_Sheets_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Standard_Cost_Rate_Sheets_Request = Get_Project_Standard_Cost_Rate_Sheets_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_Standard_Cost_Rate_SheetsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Standard_Cost_Rate_Sheets_ResponseType Get_Project_Standard_Cost_Rate_Sheets_Response;
        
        public Get_Project_Standard_Cost_Rate_SheetsOutput() {
        }
        
        public Get_Project_Standard_Cost_Rate_SheetsOutput(Get_Project_Standard_Cost_Rate_Sheets_ResponseType Get_Project_Standard_Cost_Rate_Sheets_Response) {
            this.Get_Project_Standard_Cost_Rate_Sheets_Response = Get_Project_Standard_Cost_Rate_Sheets_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Standard_Cost_Rate_SheetInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Standard_Cost_Rate_Sheet_RequestType Put_Project_Standard_Cost_Rate_Sheet_Request;
        
        public Put_Project_Standard_Cost_Rate_SheetInput() {
        }
        
        public Put_Project_Standard_Cost_Rate_SheetInput(Workday_Common_HeaderType Workday_Common_Header, Put_Project_Standard_Cost_Rate_Sheet_RequestType Put_Project_Standard_Cost_Rate_Sheet_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Project_Standard_Cost_Rate_Sheet_Request = Put_Project_Standard_Cost_Rate_Sheet_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Standard_Cost_Rate_SheetOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Standard_Cost_Rate_Sheet_ResponseType Put_Project_Standard_Cost_Rate_Sheet_Response;
        
        public Put_Project_Standard_Cost_Rate_SheetOutput() {
        }
        
        public Put_Project_Standard_Cost_Rate_SheetOutput(Put_Project_Standard_Cost_Rate_Sheet_ResponseType Put_Project_Standard_Cost_Rate_Sheet_Response) {
            this.Put_Project_Standard_Cost_Rate_Sheet_Response = Put_Project_Standard_Cost_Rate_Sheet_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Internal_Service_DeliveriesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Internal_Service_Deliveries_RequestType Get_Internal_Service_Deliveries_Request;
        
        public Get_Internal_Service_DeliveriesInput() {
        }
        
        public Get_Internal_Service_DeliveriesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Internal_Service_Deliveries_RequestType Get_Internal_Service_Deliveries_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Internal_Service_Deliveries_Request = Get_Internal_Service_Deliveries_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Internal_Service_DeliveriesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Internal_Service_Deliveries_ResponseType Get_Internal_Service_Deliveries_Response;
        
        public Get_Internal_Service_DeliveriesOutput() {
        }
        
        public Get_Internal_Service_DeliveriesOutput(Get_Internal_Service_Deliveries_ResponseType Get_Internal_Service_Deliveries_Response) {
            this.Get_Internal_Service_Deliveries_Response = Get_Internal_Service_Deliveries_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Expense_Report_for_NonWorkerInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Expense_Report_for_NonWorker_RequestType Submit_Expense_Report_for_NonWorker_Request;
        
        public Submit_Expense_Report_for_NonWorkerInput() {
        }
        
        public Submit_Expense_Report_for_NonWorkerInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Expense_Report_for_NonWorker_RequestType Submit_Expense_Report_for_NonWorker_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Expense_Report_for_NonWorker_Request = Submit_Expense_Report_for_NonWorker_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Expense_Report_for_NonWorkerOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Expense_Report_for_NonWorker_ResponseType Submit_Expense_Report_for_NonWorker_Response;
        
        public Submit_Expense_Report_for_NonWorkerOutput() {
        }
        
        public Submit_Expense_Report_for_NonWorkerOutput(Submit_Expense_Report_for_NonWorker_ResponseType Submit_Expense_Report_for_NonWorker_Response) {
            this.Submit_Expense_Report_for_NonWorker_Response = Submit_Expense_Report_for_NonWorker_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Internal_Service_DeliveryInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Internal_Service_Delivery_RequestType Submit_Internal_Service_Delivery_Request;
        
        public Submit_Internal_Service_DeliveryInput() {
        }
        
        public Submit_Internal_Service_DeliveryInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Internal_Service_Delivery_RequestType Submit_Internal_Service_Delivery_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Internal_Service_Delivery_Request = Submit_Internal_Service_Delivery_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Internal_Service_DeliveryOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Internal_Service_Delivery_ResponseType Submit_Internal_Service_Delivery_Response;
        
        public Submit_Internal_Service_DeliveryOutput() {
        }
        
        public Submit_Internal_Service_DeliveryOutput(Submit_Internal_Service_Delivery_ResponseType Submit_Internal_Service_Delivery_Response) {
            this.Submit_Internal_Service_Delivery_Response = Submit_Internal_Service_Delivery_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Internal_Service_DeliveryInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Internal_Service_Delivery_RequestType Cancel_Internal_Service_Delivery_Request;
        
        public Cancel_Internal_Service_DeliveryInput() {
        }
        
        public Cancel_Internal_Service_DeliveryInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Internal_Service_Delivery_RequestType Cancel_Internal_Service_Delivery_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Internal_Service_Delivery_Request = Cancel_Internal_Service_Delivery_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Internal_Service_DeliveryOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Internal_Service_Delivery_ResponseType Cancel_Internal_Service_Delivery_Response;
        
        public Cancel_Internal_Service_DeliveryOutput() {
        }
        
        public Cancel_Internal_Service_DeliveryOutput(Cancel_Internal_Service_Delivery_ResponseType Cancel_Internal_Service_Delivery_Response) {
            this.Cancel_Internal_Service_Delivery_Response = Cancel_Internal_Service_Delivery_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Internal_Service_ProvidersInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Internal_Service_Providers_RequestType Get_Internal_Service_Providers_Request;
        
        public Get_Internal_Service_ProvidersInput() {
        }
        
        public Get_Internal_Service_ProvidersInput(Workday_Common_HeaderType Workday_Common_Header, Get_Internal_Service_Providers_RequestType Get_Internal_Service_Providers_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Internal_Service_Providers_Request = Get_Internal_Service_Providers_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Internal_Service_ProvidersOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Internal_Service_Providers_ResponseType Get_Internal_Service_Providers_Response;
        
        public Get_Internal_Service_ProvidersOutput() {
        }
        
        public Get_Internal_Service_ProvidersOutput(Get_Internal_Service_Providers_ResponseType Get_Internal_Service_Providers_Response) {
            this.Get_Internal_Service_Providers_Response = Get_Internal_Service_Providers_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Internal_Service_ProviderInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Internal_Service_Provider_RequestType Put_Internal_Service_Provider_Request;
        
        public Put_Internal_Service_ProviderInput() {
        }
        
        public Put_Internal_Service_ProviderInput(Workday_Common_HeaderType Workday_Common_Header, Put_Internal_Service_Provider_RequestType Put_Internal_Service_Provider_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Internal_Service_Provider_Request = Put_Internal_Service_Provider_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Internal_Service_ProviderOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Internal_Service_Provider_ResponseType Put_Internal_Service_Provider_Response;
        
        public Put_Internal_Service_ProviderOutput() {
        }
        
        public Put_Internal_Service_ProviderOutput(Put_Internal_Service_Provider_ResponseType Put_Internal_Service_Provider_Response) {
            this.Put_Internal_Service_Provider_Response = Put_Internal_Service_Provider_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Internal_CatalogsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Internal_Catalogs_ResponseType Get_Internal_Catalogs_Response;
        
        public Get_Internal_CatalogsOutput() {
        }
        
        public Get_Internal_CatalogsOutput(Get_Internal_Catalogs_ResponseType Get_Internal_Catalogs_Response) {
            this.Get_Internal_Catalogs_Response = Get_Internal_Catalogs_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Internal_CatalogInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Internal_Catalog_RequestType Put_Internal_Catalog_Request;
        
        public Put_Internal_CatalogInput() {
        }
        
        public Put_Internal_CatalogInput(Workday_Common_HeaderType Workday_Common_Header, Put_Internal_Catalog_RequestType Put_Internal_Catalog_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Internal_Catalog_Request = Put_Internal_Catalog_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Internal_CatalogOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Internal_Catalog_ResponseType Put_Internal_Catalog_Response;
        
        public Put_Internal_CatalogOutput() {
        }
        
        public Put_Internal_CatalogOutput(Put_Internal_Catalog_ResponseType Put_Internal_Catalog_Response) {
            this.Put_Internal_Catalog_Response = Put_Internal_Catalog_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Credit_Card_Code_MappingsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Credit_Card_Code_Mappings_RequestType Get_Credit_Card_Code_Mappings_Request;
        
        public Get_Credit_Card_Code_MappingsInput() {
        }
        
        public Get_Credit_Card_Code_MappingsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Credit_Card_Code_Mappings_RequestType Get_Credit_Card_Code_Mappings_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Credit_Card_Code_Mappings_Request = Get_Credit_Card_Code_Mappings_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Credit_Card_Code_MappingsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Credit_Card_Code_Mappings_ResponseType Get_Credit_Card_Code_Mappings_Response;
        
        public Get_Credit_Card_Code_MappingsOutput() {
        }
        
        public Get_Credit_Card_Code_MappingsOutput(Get_Credit_Card_Code_Mappings_ResponseType Get_Credit_Card_Code_Mappings_Response) {
            this.Get_Credit_Card_Code_Mappings_Response = Get_Credit_Card_Code_Mappings_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Credit_Card_Code_MappingInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Credit_Card_Code_Mapping_RequestType Put_Credit_Card_Code_Mapping_Request;
        
        public Put_Credit_Card_Code_MappingInput() {
        }
        
        public Put_Credit_Card_Code_MappingInput(Workday_Common_HeaderType Workday_Common_Header, Put_Credit_Card_Code_Mapping_RequestType Put_Credit_Card_Code_Mapping_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Credit_Card_Code_Mapping_Request = Put_Credit_Card_Code_Mapping_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Credit_Card_Code_MappingOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Credit_Card_Code_Mapping_ResponseType Put_Credit_Card_Code_Mapping_Response;
        
        public Put_Credit_Card_Code_MappingOutput() {
        }
        
        public Put_Credit_Card_Code_MappingOutput(Put_Credit_Card_Code_Mapping_ResponseType Put_Credit_Card_Code_Mapping_Response) {
            this.Put_Credit_Card_Code_Mapping_Response = Put_Credit_Card_Code_Mapping_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Invoice_RequestsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Invoice_Requests_ResponseType Get_Supplier_Invoice_Requests_Response;
        
        public Get_Supplier_Invoice_RequestsOutput() {
        }
        
        public Get_Supplier_Invoice_RequestsOutput(Get_Supplier_Invoice_Requests_ResponseType Get_Supplier_Invoice_Requests_Response) {
            this.Get_Supplier_Invoice_Requests_Response = Get_Supplier_Invoice_Requests_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Invoice_RequestInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Invoice_Request_RequestType Submit_Supplier_Invoice_Request_Request;
        
        public Submit_Supplier_Invoice_RequestInput() {
        }
        
        public Submit_Supplier_Invoice_RequestInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Supplier_Invoice_Request_RequestType Submit_Supplier_Invoice_Request_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Supplier_Invoice_Request_Request = Submit_Supplier_Invoice_Request_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Invoice_RequestOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Supplier_Invoice_Request_ResponseType Submit_Supplier_Invoice_Request_Response;
        
        public Submit_Supplier_Invoice_RequestOutput() {
        }
        
        public Submit_Supplier_Invoice_RequestOutput(Submit_Supplier_Invoice_Request_ResponseType Submit_Supplier_Invoice_Request_Response) {
            this.Submit_Supplier_Invoice_Request_Response = Submit_Supplier_Invoice_Request_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Procurement_Document_AttachmentInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Procurement_Document_Attachment_RequestType Put_Procurement_Document_Attachment_Request;
        
        public Put_Procurement_Document_AttachmentInput() {
        }
        
        public Put_Procurement_Document_AttachmentInput(Workday_Common_HeaderType Workday_Common_Header, Put_Procurement_Document_Attachment_RequestType Put_Procurement_Document_Attachment_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Procurement_Document_Attachment_Request = Put_Procurement_Document_Attachment_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Procurement_Document_AttachmentOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Procurement_Document_Attachment_ResponseType Put_Procurement_Document_Attachment_Response;
        
        public Put_Procurement_Document_AttachmentOutput() {
        }
        
        public Put_Procurement_Document_AttachmentOutput(Put_Procurement_Document_Attachment_ResponseType Put_Procurement_Document_Attachment_Response) {
            this.Put_Procurement_Document_Attachment_Response = Put_Procurement_Document_Attachment_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Adjust_Asset_In_Service_DateInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Adjust_Asset_In_Service_Date_RequestType Adjust_Asset_In_Service_Date_Request;
        
        public Adjust_Asset_In_Service_DateInput() {
        }
        
        public Adjust_Asset_In_Service_DateInput(Workday_Common_HeaderType Workday_Common_Header, Adjust_Asset_In_Service_Date_RequestType Adjust_Asset_In_Service_Date_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Adjust_Asset_In_Service_Date_Request = Adjust_Asset_In_Service_Date_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Adjust_Asset_In_Service_DateOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Adjust_Asset_In_Service_Date_ResponseType Adjust_Asset_In_Service_Date_Response;
        
        public Adjust_Asset_In_Service_DateOutput() {
        }
        
        public Adjust_Asset_In_Service_DateOutput(Adjust_Asset_In_Service_Date_ResponseType Adjust_Asset_In_Service_Date_Response) {
            this.Adjust_Asset_In_Service_Date_Response = Adjust_Asset_In_Service_Date_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Advanced_Ship_NoticeInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Advanced_Ship_Notice_RequestType Submit_Advanced_Ship_Notice_Request;
        
        public Submit_Advanced_Ship_NoticeInput() {
        }
        
        public Submit_Advanced_Ship_NoticeInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Advanced_Ship_Notice_RequestType Submit_Advanced_Ship_Notice_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Advanced_Ship_Notice_Request = Submit_Advanced_Ship_Notice_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Advanced_Ship_NoticeOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Advanced_Ship_Notice_ResponseType Submit_Advanced_Ship_Notice_Response;
        
        public Submit_Advanced_Ship_NoticeOutput() {
        }
        
        public Submit_Advanced_Ship_NoticeOutput(Submit_Advanced_Ship_Notice_ResponseType Submit_Advanced_Ship_Notice_Response) {
            this.Submit_Advanced_Ship_Notice_Response = Submit_Advanced_Ship_Notice_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Advanced_Ship_NoticesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Advanced_Ship_Notices_RequestType Get_Advanced_Ship_Notices_Request;
        
        public Get_Advanced_Ship_NoticesInput() {
        }
        
        public Get_Advanced_Ship_NoticesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Advanced_Ship_Notices_RequestType Get_Advanced_Ship_Notices_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Advanced_Ship_Notices_Request = Get_Advanced_Ship_Notices_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Advanced_Ship_NoticesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Advanced_Ship_Notices_ResponseType Get_Advanced_Ship_Notices_Response;
        
        public Get_Advanced_Ship_NoticesOutput() {
        }
        
        public Get_Advanced_Ship_NoticesOutput(Get_Advanced_Ship_Notices_ResponseType Get_Advanced_Ship_Notices_Response) {
            this.Get_Advanced_Ship_Notices_Response = Get_Advanced_Ship_Notices_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Purchase_Order_AcknowledgementInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Purchase_Order_Acknowledgement_RequestType Submit_Purchase_Order_Acknowledgement_Request;
        
        public Submit_Purchase_Order_AcknowledgementInput() {
        }
        
        public Submit_Purchase_Order_AcknowledgementInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Purchase_Order_Acknowledgement_RequestType Submit_Purchase_Order_Acknowledgement_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Purchase_Order_Acknowledgement_Request = Submit_Purchase_Order_Acknowledgement_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Purchase_Order_AcknowledgementOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Purchase_Order_Acknowledgement_ResponseType Submit_Purchase_Order_Acknowledgement_Response;
        
        public Submit_Purchase_Order_AcknowledgementOutput() {
        }
        
        public Submit_Purchase_Order_AcknowledgementOutput(Submit_Purchase_Order_Acknowledgement_ResponseType Submit_Purchase_Order_Acknowledgement_Response) {
            this.Submit_Purchase_Order_Acknowledgement_Response = Submit_Purchase_Order_Acknowledgement_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Advanced_Ship_NoticeInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Advanced_Ship_Notice_RequestType Cancel_Advanced_Ship_Notice_Request;
        
        public Cancel_Advanced_Ship_NoticeInput() {
        }
        
        public Cancel_Advanced_Ship_NoticeInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Advanced_Ship_Notice_RequestType Cancel_Advanced_Ship_Notice_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Advanced_Ship_Notice_Request = Cancel_Advanced_Ship_Notice_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Advanced_Ship_NoticeOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Advanced_Ship_Notice_ResponseType Cancel_Advanced_Ship_Notice_Response;
        
        public Cancel_Advanced_Ship_NoticeOutput() {
        }
        
        public Cancel_Advanced_Ship_NoticeOutput(Cancel_Advanced_Ship_Notice_ResponseType Cancel_Advanced_Ship_Notice_Response) {
            this.Cancel_Advanced_Ship_Notice_Response = Cancel_Advanced_Ship_Notice_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Worker_Travel_Profile_Listing_FilesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Worker_Travel_Profile_Listing_Files_RequestType Get_Worker_Travel_Profile_Listing_Files_Request;
        
        public Get_Worker_Travel_Profile_Listing_FilesInput() {
        }
        
        public Get_Worker_Travel_Profile_Listing_FilesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Worker_Travel_Profile_Listing_Files_RequestType Get_Worker_Travel_Profile_Listing_Files_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Worker_Travel_Profile_Listing_Files_Request = Get_Worker_Travel_Profile_Listing_Files_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Worker_Travel_Profile_Listing_FilesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Worker_Travel_Profile_Listing_Files_ResponseType Get_Worker_Travel_Profile_Listing_Files_Response;
        
        public Get_Worker_Travel_Profile_Listing_FilesOutput() {
        }
        
        public Get_Worker_Travel_Profile_Listing_FilesOutput(Get_Worker_Travel_Profile_Listing_Files_ResponseType Get_Worker_Travel_Profile_Listing_Files_Response) {
            this.Get_Worker_Travel_Profile_Listing_Files_Response = Get_Worker_Travel_Profile_Listing_Files_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_Order_AcknowledgementInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Purchase_Order_Acknowledgement_RequestType Get_Purchase_Order_Acknowledgement_Request;
        
        public Get_Purchase_Order_AcknowledgementInput() {
        }
        
        public Get_Purchase_Order_AcknowledgementInput(Workday_Common_HeaderType Workday_Common_Header, Get_Purchase_Order_Acknowledgement_RequestType Get_Purchase_Order_Acknowledgement_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Purchase_Order_Acknowledgement_Request = Get_Purchase_Order_Acknowledgement_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_Order_AcknowledgementOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Purchase_Order_Acknowledgement_ResponseType Get_Purchase_Order_Acknowledgement_Response;
        
        public Get_Purchase_Order_AcknowledgementOutput() {
        }
        
        public Get_Purchase_Order_AcknowledgementOutput(Get_Purchase_Order_Acknowledgement_ResponseType Get_Purchase_Order_Acknowledgement_Response) {
            this.Get_Purchase_Order_Acknowledgement_Response = Get_Purchase_Order_Acknowledgement_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Location_Customer_Account_Number_DetailsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Location_Customer_Account_Number_Details_RequestType Get_Location_Customer_Account_Number_Details_Request;
        
        public Get_Location_Customer_Account_Number_DetailsInput() {
        }
        
        public Get_Location_Customer_Account_Number_DetailsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Location_Customer_Account_Number_Details_RequestType Get_Location_Customer_Account_Number_Details_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Location_Customer_Account_Number_Details_Request = Get_Location_Customer_Account_Number_Details_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Location_Customer_Account_Number_DetailsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Location_Customer_Account_Number_Details_ResponseType Get_Location_Customer_Account_Number_Details_Response;
        
        public Get_Location_Customer_Account_Number_DetailsOutput() {
        }
        
        public Get_Location_Customer_Account_Number_DetailsOutput(Get_Location_Customer_Account_Number_Details_ResponseType Get_Location_Customer_Account_Number_Details_Response) {
            this.Get_Location_Customer_Account_Number_Details_Response = Get_Location_Customer_Account_Number_Details_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Location_Customer_Account_Number_DetailInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Location_Customer_Account_Number_Detail_RequestType Put_Location_Customer_Account_Number_Detail_Request;
        
        public Put_Location_Customer_Account_Number_DetailInput() {
        }
        
        public Put_Location_Customer_Account_Number_DetailInput(Workday_Common_HeaderType Workday_Common_Header, Put_Location_Customer_Account_Number_Detail_RequestType Put_Location_Customer_Account_Number_Detail_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Location_Customer_Account_Number_Detail_Request = Put_Location_Customer_Account_Number_Detail_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Location_Customer_Account_Number_DetailOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Location_Customer_Account_Number_Detail_ResponseType Put_Location_Customer_Account_Number_Detail_Response;
        
        public Put_Location_Customer_Account_Number_DetailOutput() {
        }
        
        public Put_Location_Customer_Account_Number_DetailOutput(Put_Location_Customer_Account_Number_Detail_ResponseType Put_Location_Customer_Account_Number_Detail_Response) {
            this.Put_Location_Customer_Account_Number_Detail_Response = Put_Location_Customer_Account_Number_Detail_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_Role_CategoriesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Role_Categories_RequestType Get_Project_Role_Categories_Request;
        
        public Get_Project_Role_CategoriesInput() {
        }
        
        public Get_Project_Role_CategoriesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Role_Categories_RequestType Get_Project_Role_Categories_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Role_Categories_Request = Get_Project_Role_Categories_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_Role_CategoriesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Role_Categories_ResponseType Get_Project_Role_Categories_Response;
        
        public Get_Project_Role_CategoriesOutput() {
        }
        
        public Get_Project_Role_CategoriesOutput(Get_Project_Role_Categories_ResponseType Get_Project_Role_Categories_Response) {
            this.Get_Project_Role_Categories_Response = Get_Project_Role_Categories_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Role_CategoryInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Role_Category_RequestType Put_Project_Role_Category_Request;
        
        public Put_Project_Role_CategoryInput() {
        }
        
        public Put_Project_Role_CategoryInput(Workday_Common_HeaderType Workday_Common_Header, Put_Project_Role_Category_RequestType Put_Project_Role_Category_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Project_Role_Category_Request = Put_Project_Role_Category_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Role_CategoryOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Role_Category_ResponseType Put_Project_Role_Category_Response;
        
        public Put_Project_Role_CategoryOutput() {
        }
        
        public Put_Project_Role_CategoryOutput(Put_Project_Role_Category_ResponseType Put_Project_Role_Category_Response) {
            this.Put_Project_Role_Category_Response = Put_Project_Role_Category_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_ClassificationInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_Classification_RequestType Put_Supplier_Classification_Request;
        
        public Put_Supplier_ClassificationInput() {
        }
        
        public Put_Supplier_ClassificationInput(Workday_Common_HeaderType Workday_Common_Header, Put_Supplier_Classification_RequestType Put_Supplier_Classification_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Supplier_Classification_Request = Put_Supplier_Classification_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_ClassificationOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_Classification_ResponseType Put_Supplier_Classification_Response;
        
        public Put_Supplier_ClassificationOutput() {
        }
        
        public Put_Supplier_ClassificationOutput(Put_Supplier_Classification_ResponseType Put_Supplier_Classification_Response) {
            this.Put_Supplier_Classification_Response = Put_Supplier_Classification_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_ClassificationsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Classifications_RequestType Get_Supplier_Classifications_Request;
        
        public Get_Supplier_ClassificationsInput() {
        }
        
        public Get_Supplier_ClassificationsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Classifications_RequestType Get_Supplier_Classifications_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Classifications_Request = Get_Supplier_Classifications_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_ClassificationsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Classifications_ResponseType Get_Supplier_Classifications_Response;
        
        public Get_Supplier_ClassificationsOutput() {
        }
        
        public Get_Supplier_ClassificationsOutput(Get_Supplier_Classifications_ResponseType Get_Supplier_Classifications_Response) {
            this.Get_Supplier_Classifications_Response = Get_Supplier_Classifications_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Invoice_TypesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Invoice_Types_RequestType Get_Invoice_Types_Request;
        
        public Get_Invoice_TypesInput() {
        }
        
        public Get_Invoice_TypesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Invoice_Types_RequestType Get_Invoice_Types_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Invoice_Types_Request = Get_Invoice_Types_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Invoice_TypesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Invoice_Types_ResponseType Get_Invoice_Types_Response;
        
        public Get_Invoice_TypesOutput() {
        }
        
        public Get_Invoice_TypesOutput(Get_Invoice_Types_ResponseType Get_Invoice_Types_Response) {
            this.Get_Invoice_Types_Response = Get_Invoice_Types_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Invoice_TypesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Invoice_Types_RequestType Put_Invoice_Types_Request;
        
        public Put_Invoice_TypesInput() {
        }
        
        public Put_Invoice_TypesInput(Workday_Common_HeaderType Workday_Common_Header, Put_Invoice_Types_RequestType Put_Invoice_Types_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Invoice_Types_Request = Put_Invoice_Types_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Invoice_TypesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Invoice_Types_ResponseType Put_Invoice_Types_Response;
        
        public Put_Invoice_TypesOutput() {
        }
        
        public Put_Invoice_TypesOutput(Put_Invoice_Types_ResponseType Put_Invoice_Types_Response) {
            this.Put_Invoice_Types_Response = Put_Invoice_Types_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Purchase_Order_AcknowledgementInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Purchase_Order_Acknowledgement_RequestType Cancel_Purchase_Order_Acknowledgement_Request;
        
        public Cancel_Purchase_Order_AcknowledgementInput() {
        }
        
        public Cancel_Purchase_Order_AcknowledgementInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Purchase_Order_Acknowledgement_RequestType Cancel_Purchase_Order_Acknowledgement_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Purchase_Order_Acknowledgement_Request = Cancel_Purchase_Order_Acknowledgement_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Purchase_Order_AcknowledgementOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Purchase_Order_Acknowledgement_ResponseType Cancel_Purchase_Order_Acknowledgement_Response;
        
        public Cancel_Purchase_Order_AcknowledgementOutput() {
        }
        
        public Cancel_Purchase_Order_AcknowledgementOutput(Cancel_Purchase_Order_Acknowledgement_ResponseType Cancel_Purchase_Order_Acknowledgement_Response) {
            this.Cancel_Purchase_Order_Acknowledgement_Response = Cancel_Purchase_Order_Acknowledgement_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_Contract_Document_LinkInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_Contract_Document_Link_RequestType Put_Supplier_Contract_Document_Link_Request;
        
        public Put_Supplier_Contract_Document_LinkInput() {
        }
        
        public Put_Supplier_Contract_Document_LinkInput(Workday_Common_HeaderType Workday_Common_Header, Put_Supplier_Contract_Document_Link_RequestType Put_Supplier_Contract_Document_Link_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Supplier_Contract_Document_Link_Request = Put_Supplier_Contract_Document_Link_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Supplier_Contract_Document_LinkOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Supplier_Contract_Document_Link_ResponseType Put_Supplier_Contract_Document_Link_Response;
        
        public Put_Supplier_Contract_Document_LinkOutput() {
        }
        
        public Put_Supplier_Contract_Document_LinkOutput(Put_Supplier_Contract_Document_Link_ResponseType Put_Supplier_Contract_Document_Link_Response) {
            this.Put_Supplier_Contract_Document_Link_Response = Put_Supplier_Contract_Document_Link_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Mass_Reopen_Procurement_DocumentsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Mass_Reopen_Procurement_Documents_RequestType Submit_Mass_Reopen_Procurement_Documents_Request;
        
        public Submit_Mass_Reopen_Procurement_DocumentsInput() {
        }
        
        public Submit_Mass_Reopen_Procurement_DocumentsInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Mass_Reopen_Procurement_Documents_RequestType Submit_Mass_Reopen_Procurement_Documents_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Mass_Reopen_Procurement_Documents_Request = Submit_Mass_Reopen_Procurement_Documents_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Mass_Reopen_Procurement_DocumentsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Mass_Reopen_Procurement_Documents_ResponseType Submit_Mass_Reopen_Procurement_Documents_Response;
        
        public Submit_Mass_Reopen_Procurement_DocumentsOutput() {
        }
        
        public Submit_Mass_Reopen_Procurement_DocumentsOutput(Submit_Mass_Reopen_Procurement_Documents_ResponseType Submit_Mass_Reopen_Procurement_Documents_Response) {
            this.Submit_Mass_Reopen_Procurement_Documents_Response = Submit_Mass_Reopen_Procurement_Documents_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_Pool_HierarchiesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Resource_Pool_Hierarchies_RequestType Get_Resource_Pool_Hierarchies_Request;
        
        public Get_Resource_Pool_HierarchiesInput() {
        }
        
        public Get_Resource_Pool_HierarchiesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Resource_Pool_Hierarchies_RequestType Get_Resource_Pool_Hierarchies_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Resource_Pool_Hierarchies_Request = Get_Resource_Pool_Hierarchies_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_Pool_HierarchiesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Resource_Pool_Hierarchies_ResponseType Get_Resource_Pool_Hierarchies_Response;
        
        public Get_Resource_Pool_HierarchiesOutput() {
        }
        
        public Get_Resource_Pool_HierarchiesOutput(Get_Resource_Pool_Hierarchies_ResponseType Get_Resource_Pool_Hierarchies_Response) {
            this.Get_Resource_Pool_Hierarchies_Response = Get_Resource_Pool_Hierarchies_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Resource_Pool_HierarchyInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Resource_Pool_Hierarchy_RequestType Put_Resource_Pool_Hierarchy_Request;
        
        public Put_Resource_Pool_HierarchyInput() {
        }
        
        public Put_Resource_Pool_HierarchyInput(Workday_Common_HeaderType Workday_Common_Header, Put_Resource_Pool_Hierarchy_RequestType Put_Resource_Pool_Hierarchy_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Resource_Pool_Hierarchy_Request = Put_Resource_Pool_Hierarchy_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Resource_Pool_HierarchyOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Resource_Pool_Hierarchy_ResponseType Put_Resource_Pool_Hierarchy_Response;
        
        public Put_Resource_Pool_HierarchyOutput() {
        }
        
        public Put_Resource_Pool_HierarchyOutput(Put_Resource_Pool_Hierarchy_ResponseType Put_Resource_Pool_Hierarchy_Response) {
            this.Put_Resource_Pool_Hierarchy_Response = Put_Resource_Pool_Hierarchy_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Resource_PoolInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Resource_Pool_RequestType Put_Resource_Pool_Request;
        
        public Put_Resource_PoolInput() {
        }
        
        public Put_Resource_PoolInput(Workday_Common_HeaderType Workday_Common_Header, Put_Resource_Pool_RequestType Put_Resource_Pool_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Resource_Pool_Request = Put_Resource_Pool_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Resource_PoolOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Resource_Pool_ResponseType Put_Resource_Pool_Response;
        
        public Put_Resource_PoolOutput() {
        }
        
        public Put_Resource_PoolOutput(Put_Resource_Pool_ResponseType Put_Resource_Pool_Response) {
            this.Put_Resource_Pool_Response = Put_Resource_Pool_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_PoolsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Resource_Pools_RequestType Get_Resource_Pools_Request;
        
        public Get_Resource_PoolsInput() {
        }
        
        public Get_Resource_PoolsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Resource_Pools_RequestType Get_Resource_Pools_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Resource_Pools_Request = Get_Resource_Pools_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_PoolsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Resource_Pools_ResponseType Get_Resource_Pools_Response;
        
        public Get_Resource_PoolsOutput() {
        }
        
        public Get_Resource_PoolsOutput(Get_Resource_Pools_ResponseType Get_Resource_Pools_Response) {
            this.Get_Resource_Pools_Response = Get_Resource_Pools_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_Pool_Hierarchies_without_DependenciesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Resource_Pool_Hierarchies_without_Dependencies_RequestType Get_Resource_Pool_Hierarchies_without_Dependencies_Request;
        
        public Get_Resource_Pool_Hierarchies_without_DependenciesInput() {
        }
        
        public Get_Resource_Pool_Hierarchies_without_DependenciesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Resource_Pool_Hierarchies_without_Dependencies_RequestType Get_Resource_Pool_Hierarchies_without_Dependencies_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Resource_Pool_Hierarchies_without_Dependencies_Request = Get_Resource_Pool_Hierarchies_without_Dependencies_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_Pool_Hierarchies_without_DependenciesOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Resource_Pool_Hierarchies_without_Dependencies_ResponseType Get_Resource_Pool_Hierarchies_without_Dependencies_Response;
        
        public Get_Resource_Pool_Hierarchies_without_DependenciesOutput() {
        }
        
        public Get_Resource_Pool_Hierarchies_without_DependenciesOutput(Get_Resource_Pool_Hierarchies_without_Dependencies_ResponseType Get_Resource_Pool_Hierarchies_without_Dependencies_Response) {
            this.Get_Resource_Pool_Hierarchies_without_Dependencies_Response = Get_Resource_Pool_Hierarchies_without_Dependencies_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Requisition_Additional_DataInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Requisition_Additional_Data_RequestType Put_Requisition_Additional_Data_Request;
        
        public Put_Requisition_Additional_DataInput() {
        }
        
        public Put_Requisition_Additional_DataInput(Workday_Common_HeaderType Workday_Common_Header, Put_Requisition_Additional_Data_RequestType Put_Requisition_Additional_Data_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Requisition_Additional_Data_Request = Put_Requisition_Additional_Data_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Requisition_Additional_DataOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Requisition_Additional_Data_ResponseType Put_Requisition_Additional_Data_Response;
        
        public Put_Requisition_Additional_DataOutput() {
        }
        
        public Put_Requisition_Additional_DataOutput(Put_Requisition_Additional_Data_ResponseType Put_Requisition_Additional_Data_Response) {
            this.Put_Requisition_Additional_Data_Response = Put_Requisition_Additional_Data_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Requisition_Additional_DataInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Requisition_Additional_Data_RequestType Get_Requisition_Additional_Data_Request;
        
        public Get_Requisition_Additional_DataInput() {
        }
        
        public Get_Requisition_Additional_DataInput(Workday_Common_HeaderType Workday_Common_Header, Get_Requisition_Additional_Data_RequestType Get_Requisition_Additional_Data_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Requisition_Additional_Data_Request = Get_Requisition_Additional_Data_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Requisition_Additional_DataOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Requisition_Additional_Data_ResponseType Get_Requisition_Additional_Data_Response;
        
        public Get_Requisition_Additional_DataOutput() {
        }
        
        public Get_Requisition_Additional_DataOutput(Get_Requisition_Additional_Data_ResponseType Get_Requisition_Additional_Data_Response) {
            this.Get_Requisition_Additional_Data_Response = Get_Requisition_Additional_Data_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Requisition_Line_Additional_DataInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Requisition_Line_Additional_Data_RequestType Get_Requisition_Line_Additional_Data_Request;
        
        public Get_Requisition_Line_Additional_DataInput() {
        }
        
        public Get_Requisition_Line_Additional_DataInput(Workday_Common_HeaderType Workday_Common_Header, Get_Requisition_Line_Additional_Data_RequestType Get_Requisition_Line_Additional_Data_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Requisition_Line_Additional_Data_Request = Get_Requisition_Line_Additional_Data_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Requisition_Line_Additional_DataOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Requisition_Line_Additional_Data_ResponseType Get_Requisition_Line_Additional_Data_Response;
        
        public Get_Requisition_Line_Additional_DataOutput() {
        }
        
        public Get_Requisition_Line_Additional_DataOutput(Get_Requisition_Line_Additional_Data_ResponseType Get_Requisition_Line_Additional_Data_Response) {
            this.Get_Requisition_Line_Additional_Data_Response = Get_Requisition_Line_Additional_Data_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Requisition_Line_Additional_DataInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Requisition_Line_Additional_Data_RequestType Put_Requisition_Line_Additional_Data_Request;
        
        public Put_Requisition_Line_Additional_DataInput() {
        }
        
        public Put_Requisition_Line_Additional_DataInput(Workday_Common_HeaderType Workday_Common_Header, Put_Requisition_Line_Additional_Data_RequestType Put_Requisition_Line_Additional_Data_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Requisition_Line_Additional_Data_Request = Put_Requisition_Line_Additional_Data_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Requisition_Line_Additional_DataOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Requisition_Line_Additional_Data_ResponseType Put_Requisition_Line_Additional_Data_Response;
        
        public Put_Requisition_Line_Additional_DataOutput() {
        }
        
        public Put_Requisition_Line_Additional_DataOutput(Put_Requisition_Line_Additional_Data_ResponseType Put_Requisition_Line_Additional_Data_Response) {
            this.Put_Requisition_Line_Additional_Data_Response = Put_Requisition_Line_Additional_Data_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Procurement_Card_Transaction_VerificationInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Procurement_Card_Transaction_Verification_RequestType Cancel_Procurement_Card_Transaction_Verification_Request;
        
        public Cancel_Procurement_Card_Transaction_VerificationInput() {
        }
        
        public Cancel_Procurement_Card_Transaction_VerificationInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Procurement_Card_Transaction_Verification_RequestType Cancel_Procurement_Card_Transaction_Verification_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Procurement_Card_Transaction_Verification_Request = Cancel_Procurement_Card_Transaction_Verification_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Procurement_Card_Transaction_VerificationOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Procurement_Card_Transaction_Verification_ResponseType Cancel_Procurement_Card_Transaction_Verification_Response;
        
        public Cancel_Procurement_Card_Transaction_VerificationOutput() {
        }
        
        public Cancel_Procurement_Card_Transaction_VerificationOutput(Cancel_Procurement_Card_Transaction_Verification_ResponseType Cancel_Procurement_Card_Transaction_Verification_Response) {
            this.Cancel_Procurement_Card_Transaction_Verification_Response = Cancel_Procurement_Card_Transaction_Verification_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Company_Asset_Book_RestrictionsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Company_Asset_Book_Restrictions_RequestType Put_Company_Asset_Book_Restrictions_Request;
        
        public Put_Company_Asset_Book_RestrictionsInput() {
        }
        
        public Put_Company_Asset_Book_RestrictionsInput(Workday_Common_HeaderType Workday_Common_Header, Put_Company_Asset_Book_Restrictions_RequestType Put_Company_Asset_Book_Restrictions_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Company_Asset_Book_Restrictions_Request = Put_Company_Asset_Book_Restrictions_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Company_Asset_Book_RestrictionsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Company_Asset_Book_Restrictions_ResponseType Put_Company_Asset_Book_Restrictions_Response;
        
        public Put_Company_Asset_Book_RestrictionsOutput() {
        }
        
        public Put_Company_Asset_Book_RestrictionsOutput(Put_Company_Asset_Book_Restrictions_ResponseType Put_Company_Asset_Book_Restrictions_Response) {
            this.Put_Company_Asset_Book_Restrictions_Response = Put_Company_Asset_Book_Restrictions_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Company_Asset_Book_RestrictionsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Company_Asset_Book_Restrictions_RequestType Get_Company_Asset_Book_Restrictions_Request;
        
        public Get_Company_Asset_Book_RestrictionsInput() {
        }
        
        public Get_Company_Asset_Book_RestrictionsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Company_Asset_Book_Restrictions_RequestType Get_Company_Asset_Book_Restrictions_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Company_Asset_Book_Restrictions_Request = Get_Company_Asset_Book_Restrictions_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Company_Asset_Book_RestrictionsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Company_Asset_Book_Restrictions_ResponseType Get_Company_Asset_Book_Restrictions_Response;
        
        public Get_Company_Asset_Book_RestrictionsOutput() {
        }
        
        public Get_Company_Asset_Book_RestrictionsOutput(Get_Company_Asset_Book_Restrictions_ResponseType Get_Company_Asset_Book_Restrictions_Response) {
            this.Get_Company_Asset_Book_Restrictions_Response = Get_Company_Asset_Book_Restrictions_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_Prorated_Time_Cost_DefinitionsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Prorated_Time_Cost_Definitions_RequestType Get_Project_Prorated_Time_Cost_Definitions_Request;
        
        public Get_Project_Prorated_Time_Cost_DefinitionsInput() {
        }
        
        public Get_Project_Prorated_Time_Cost_DefinitionsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Prorated_Time_Cost_Definitions_RequestType Get_Project_Prorated_Time_Cost_Definitions_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Prorated_Time_Cost_Definitions_Request = Get_Project_Prorated_Time_Cost_Definitions_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_Prorated_Time_Cost_DefinitionsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Project_Prorated_Time_Cost_Definitions_ResponseType Get_Project_Prorated_Time_Cost_Definitions_Response;
        
        public Get_Project_Prorated_Time_Cost_DefinitionsOutput() {
        }
        
        public Get_Project_Prorated_Time_Cost_DefinitionsOutput(Get_Project_Prorated_Time_Cost_Definitions_ResponseType Get_Project_Prorated_Time_Cost_Definitions_Response) {
            this.Get_Project_Prorated_Time_Cost_Definitions_Response = Get_Project_Prorated_Time_Cost_Definitions_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Prorated_Time_Cost_DefinitionInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Prorated_Time_Cost_Definition_RequestType Put_Project_Prorated_Time_Cost_Definition_Request;
        
        public Put_Project_Prorated_Time_Cost_DefinitionInput() {
        }
        
        public Put_Project_Prorated_Time_Cost_DefinitionInput(Workday_Common_HeaderType Workday_Common_Header, Put_Project_Prorated_Time_Cost_Definition_RequestType Put_Project_Prorated_Time_Cost_Definition_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Put_Project_Prorated_Time_Cost_Definition_Request = Put_Project_Prorated_Time_Cost_Definition_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Put_Project_Prorated_Time_Cost_DefinitionOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Put_Project_Prorated_Time_Cost_Definition_ResponseType Put_Project_Prorated_Time_Cost_Definition_Response;
        
        public Put_Project_Prorated_Time_Cost_DefinitionOutput() {
        }
        
        public Put_Project_Prorated_Time_Cost_DefinitionOutput(Put_Project_Prorated_Time_Cost_Definition_ResponseType Put_Project_Prorated_Time_Cost_Definition_Response) {
            this.Put_Project_Prorated_Time_Cost_Definition_Response = Put_Project_Prorated_Time_Cost_Definition_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Order_From_Supplier_ConnectionsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Order_From_Supplier_Connections_RequestType Get_Order_From_Supplier_Connections_Request;
        
        public Get_Order_From_Supplier_ConnectionsInput() {
        }
        
        public Get_Order_From_Supplier_ConnectionsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Order_From_Supplier_Connections_RequestType Get_Order_From_Supplier_Connections_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Order_From_Supplier_Connections_Request = Get_Order_From_Supplier_Connections_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Order_From_Supplier_ConnectionsOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Order_From_Supplier_Connections_ResponseType Get_Order_From_Supplier_Connections_Response;
        
        public Get_Order_From_Supplier_ConnectionsOutput() {
        }
        
        public Get_Order_From_Supplier_ConnectionsOutput(Get_Order_From_Supplier_Connections_ResponseType Get_Order_From_Supplier_Connections_Response) {
            this.Get_Order_From_Supplier_Connections_Response = Get_Order_From_Supplier_Connections_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Order_From_Supplier_ConnectionInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Order_From_Supplier_Connection_RequestType Submit_Order_From_Supplier_Connection_Request;
        
        public Submit_Order_From_Supplier_ConnectionInput() {
        }
        
        public Submit_Order_From_Supplier_ConnectionInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Order_From_Supplier_Connection_RequestType Submit_Order_From_Supplier_Connection_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Order_From_Supplier_Connection_Request = Submit_Order_From_Supplier_Connection_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Order_From_Supplier_ConnectionOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Submit_Order_From_Supplier_Connection_ResponseType Submit_Order_From_Supplier_Connection_Response;
        
        public Submit_Order_From_Supplier_ConnectionOutput() {
        }
        
        public Submit_Order_From_Supplier_ConnectionOutput(Submit_Order_From_Supplier_Connection_ResponseType Submit_Order_From_Supplier_Connection_Response) {
            this.Submit_Order_From_Supplier_Connection_Response = Submit_Order_From_Supplier_Connection_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Reassign_Expense_Credit_Card_TransactionInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Reassign_Expense_Credit_Card_Transaction_RequestType Reassign_Expense_Credit_Card_Transaction_Request;
        
        public Reassign_Expense_Credit_Card_TransactionInput() {
        }
        
        public Reassign_Expense_Credit_Card_TransactionInput(Workday_Common_HeaderType Workday_Common_Header, Reassign_Expense_Credit_Card_Transaction_RequestType Reassign_Expense_Credit_Card_Transaction_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Reassign_Expense_Credit_Card_Transaction_Request = Reassign_Expense_Credit_Card_Transaction_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Reassign_Expense_Credit_Card_TransactionOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Reassign_Expense_Credit_Card_Transaction_ResponseType Reassign_Expense_Credit_Card_Transaction_Response;
        
        public Reassign_Expense_Credit_Card_TransactionOutput() {
        }
        
        public Reassign_Expense_Credit_Card_TransactionOutput(Reassign_Expense_Credit_Card_Transaction_ResponseType Reassign_Expense_Credit_Card_Transaction_Response) {
            this.Reassign_Expense_Credit_Card_Transaction_Response = Reassign_Expense_Credit_Card_Transaction_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Pending_Supplier_ChangeInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Pending_Supplier_Change_RequestType Cancel_Pending_Supplier_Change_Request;
        
        public Cancel_Pending_Supplier_ChangeInput() {
        }
        
        public Cancel_Pending_Supplier_ChangeInput(Workday_Common_HeaderType Workday_Common_Header, Cancel_Pending_Supplier_Change_RequestType Cancel_Pending_Supplier_Change_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Cancel_Pending_Supplier_Change_Request = Cancel_Pending_Supplier_Change_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Cancel_Pending_Supplier_ChangeOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Cancel_Pending_Supplier_Change_ResponseType Cancel_Pending_Supplier_Change_Response;
        
        public Cancel_Pending_Supplier_ChangeOutput() {
        }
        
        public Cancel_Pending_Supplier_ChangeOutput(Cancel_Pending_Supplier_Change_ResponseType Cancel_Pending_Supplier_Change_Response) {
            this.Cancel_Pending_Supplier_Change_Response = Cancel_Pending_Supplier_Change_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Import_Supplier_InvoiceInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Import_Supplier_Invoice_RequestType Import_Supplier_Invoice_Request;
        
        public Import_Supplier_InvoiceInput() {
        }
        
        public Import_Supplier_InvoiceInput(Workday_Common_HeaderType Workday_Common_Header, Import_Supplier_Invoice_RequestType Import_Supplier_Invoice_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Import_Supplier_Invoice_Request = Import_Supplier_Invoice_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Import_Supplier_InvoiceOutput {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Import_Supplier_Invoice_ResponseType Import_Supplier_Invoice_Response;
        
        public Import_Supplier_InvoiceOutput() {
        }
        
        public Import_Supplier_InvoiceOutput(Import_Supplier_Invoice_ResponseType Import_Supplier_Invoice_Response) {
            this.Import_Supplier_Invoice_Response = Import_Supplier_Invoice_Response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Import_Travel_Booking_RecordsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Import_Travel_Booking_Records_RequestType Import_Travel_Booking_Records_Request;
        
        public Import_Travel_Booking_RecordsInput() {
        }
        
        public Import_Travel_Booking_RecordsInput(Workday_Common_HeaderType Workday_Common_Header, Import_Travel_Booking_Records_RequestType Import_Travel_Booking_Records_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Import_Travel_Booking_Records_Request = Import_Travel_Booking_Records_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Import_Credit_Card_TransactionsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Import_Credit_Card_Transactions_RequestType Import_Credit_Card_Transactions_Request;
        
        public Import_Credit_Card_TransactionsInput() {
        }
        
        public Import_Credit_Card_TransactionsInput(Workday_Common_HeaderType Workday_Common_Header, Import_Credit_Card_Transactions_RequestType Import_Credit_Card_Transactions_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Import_Credit_Card_Transactions_Request = Import_Credit_Card_Transactions_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Import_Catalog_LoadInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Import_Catalog_Load_RequestType Import_Catalog_Load_Request;
        
        public Import_Catalog_LoadInput() {
        }
        
        public Import_Catalog_LoadInput(Workday_Common_HeaderType Workday_Common_Header, Import_Catalog_Load_RequestType Import_Catalog_Load_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Import_Catalog_Load_Request = Import_Catalog_Load_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Import_Credit_CardsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Import_Credit_Cards_RequestType Import_Credit_Cards_Request;
        
        public Import_Credit_CardsInput() {
        }
        
        public Import_Credit_CardsInput(Workday_Common_HeaderType Workday_Common_Header, Import_Credit_Cards_RequestType Import_Credit_Cards_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Import_Credit_Cards_Request = Import_Credit_Cards_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Import_GuestsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Import_Guests_RequestType Import_Guests_Request;
        
        public Import_GuestsInput() {
        }
        
        public Import_GuestsInput(Workday_Common_HeaderType Workday_Common_Header, Import_Guests_RequestType Import_Guests_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Import_Guests_Request = Import_Guests_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Import_Resource_ForecastInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Import_Resource_Forecast_RequestType Import_Resource_Forecast_Request;
        
        public Import_Resource_ForecastInput() {
        }
        
        public Import_Resource_ForecastInput(Workday_Common_HeaderType Workday_Common_Header, Import_Resource_Forecast_RequestType Import_Resource_Forecast_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Import_Resource_Forecast_Request = Import_Resource_Forecast_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Import_Expense_Rate_TableInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Import_Expense_Rate_Table_RequestType Import_Expense_Rate_Table_Request;
        
        public Import_Expense_Rate_TableInput() {
        }
        
        public Import_Expense_Rate_TableInput(Workday_Common_HeaderType Workday_Common_Header, Import_Expense_Rate_Table_RequestType Import_Expense_Rate_Table_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Import_Expense_Rate_Table_Request = Import_Expense_Rate_Table_Request;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Import_Travel_ProfilesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Import_Travel_Profiles_RequestType Import_Travel_Profiles_Request;
        
        public Import_Travel_ProfilesInput() {
        }
        
        public Import_Travel_ProfilesInput(Workday_Common_HeaderType Workday_Common_Header, Import_Travel_Profiles_RequestType Import_Travel_Profiles_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Import_Travel_Profiles_Request = Import_Travel_Profiles_Request;
        }
    }
}
