namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.CodeDom.Compiler;


    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped=false)]
    public class Get_Project_PlansInput {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Project_Plans_RequestType Get_Project_Plans_Request;

        public Get_Project_PlansInput() {
        }

        public Get_Project_PlansInput(Workday_Common_HeaderType Workday_Common_Header, Get_Project_Plans_RequestType Get_Project_Plans_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Project_Plans_Request = Get_Project_Plans_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Get_Remit_To_Supplier_ConnectionsInput {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Remit_To_Supplier_Connections_RequestType Get_Remit_To_Supplier_Connections_Request;
        
        public Get_Remit_To_Supplier_ConnectionsInput() {
        }
        
        public Get_Remit_To_Supplier_ConnectionsInput(Workday_Common_HeaderType Workday_Common_Header, Get_Remit_To_Supplier_Connections_RequestType Get_Remit_To_Supplier_Connections_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Remit_To_Supplier_Connections_Request = Get_Remit_To_Supplier_Connections_Request;
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class Submit_Remit_To_Supplier_ConnectionInput {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Submit_Remit_To_Supplier_Connection_RequestType Submit_Remit_To_Supplier_Connection_Request;
        
        public Submit_Remit_To_Supplier_ConnectionInput() {
        }
        
        public Submit_Remit_To_Supplier_ConnectionInput(Workday_Common_HeaderType Workday_Common_Header, Submit_Remit_To_Supplier_Connection_RequestType Submit_Remit_To_Supplier_Connection_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Submit_Remit_To_Supplier_Connection_Request = Submit_Remit_To_Supplier_Connection_Request;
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
}
