namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Xml.Serialization;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public partial class UnpostReverse_Accounting_JournalInput {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="urn:com.workday/bsvc")]
        public Workday_Common_HeaderType Workday_Common_Header;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Unpost-Reverse_Accounting_Journal_Request", Namespace="urn:com.workday/bsvc", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("Unpost-Reverse_Accounting_Journal_Request")]
        public UnpostReverse_Accounting_Journal_RequestType UnpostReverse_Accounting_Journal_Request;

        public UnpostReverse_Accounting_JournalInput() {
        }
        
        public UnpostReverse_Accounting_JournalInput(Workday_Common_HeaderType Workday_Common_Header, UnpostReverse_Accounting_Journal_RequestType UnpostReverse_Accounting_Journal_Request) {
            this.Workday_Common_Header = Workday_Common_Header;
            this.UnpostReverse_Accounting_Journal_Request = UnpostReverse_Accounting_Journal_Request;
        }
    }
}
