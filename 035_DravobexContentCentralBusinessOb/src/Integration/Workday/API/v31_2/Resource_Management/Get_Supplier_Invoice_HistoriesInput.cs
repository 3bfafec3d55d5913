namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v31_2.Resource_Management {
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    /// <remarks/>
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [MessageContractAttribute(IsWrapped=false)]
    public class Get_Supplier_Invoice_HistoriesInput {
        
        [MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [MessageBodyMemberAttribute(Namespace="urn:com.workday/bsvc", Order=0)]
        public Get_Supplier_Invoice_Histories_RequestType Get_Supplier_Invoice_Histories_Request;
        
        public Get_Supplier_Invoice_HistoriesInput() {
        }
        
        public Get_Supplier_Invoice_HistoriesInput(Workday_Common_HeaderType Workday_Common_Header, Get_Supplier_Invoice_Histories_RequestType Get_Supplier_Invoice_Histories_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.Get_Supplier_Invoice_Histories_Request = Get_Supplier_Invoice_Histories_Request;
        }
    }
}
