namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Resource_Management {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_ConnectionsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(Namespace="urn:com.workday/bsvc")]
        public Get_Supplier_Connections_RequestType Get_Supplier_Connections_Request;
        
        public Get_Supplier_ConnectionsInput() {
        }
        
        public Get_Supplier_ConnectionsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Connections_RequestType Get_Supplier_Connections_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Connections_Request = Get_Supplier_Connections_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_GuestsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Guests_RequestType Get_Guests_Request;
        
        public Get_GuestsInput() {
        }
        
        public Get_GuestsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Guests_RequestType Get_Guests_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Guests_Request = Get_Guests_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Guest_Listing_FilesInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Guest_Listing_Files_RequestType Get_Guest_Listing_Files_Request;
        
        public Get_Guest_Listing_FilesInput() {
        }
        
        public Get_Guest_Listing_FilesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Guest_Listing_Files_RequestType Get_Guest_Listing_Files_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Guest_Listing_Files_Request = Get_Guest_Listing_Files_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Supplier_Contact_InformationInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Submit_Supplier_Contact_Information_RequestType Submit_Supplier_Contact_Information_Request;
        
        public Submit_Supplier_Contact_InformationInput() {
        }
        
        public Submit_Supplier_Contact_InformationInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Supplier_Contact_Information_RequestType Submit_Supplier_Contact_Information_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Supplier_Contact_Information_Request = Submit_Supplier_Contact_Information_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Resource_ForecastsInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Resource_Forecasts_RequestType Get_Resource_Forecasts_Request;
        
        public Get_Resource_ForecastsInput() {
        }
        
        public Get_Resource_ForecastsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Resource_Forecasts_RequestType Get_Resource_Forecasts_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Resource_Forecasts_Request = Get_Resource_Forecasts_Request;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Purchase_Order_Change_OrdersInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Purchase_Order_Change_Orders_RequestType Get_Purchase_Order_Change_Orders_Request;
        
        public Get_Purchase_Order_Change_OrdersInput() {
        }
        
        public Get_Purchase_Order_Change_OrdersInput(Workday_Common_HeaderType Workday_Common_Header, Get_Purchase_Order_Change_Orders_RequestType Get_Purchase_Order_Change_Orders_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Purchase_Order_Change_Orders_Request = Get_Purchase_Order_Change_Orders_Request;
        }
    }
}
