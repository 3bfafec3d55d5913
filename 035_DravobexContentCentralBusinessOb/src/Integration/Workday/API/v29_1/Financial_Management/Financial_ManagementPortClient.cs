namespace Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.v29_1.Financial_Management {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class Financial_ManagementPortClient : System.ServiceModel.ClientBase<Financial_ManagementPort>, Financial_ManagementPort {
        
        public Financial_ManagementPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Get_Payment_TermsOutput Get_Payment_Terms(Get_Payment_TermsInput request) {
            return base.Channel.Get_Payment_Terms(request);
        }
        
        public System.Threading.Tasks.Task<Get_Payment_TermsOutput> Get_Payment_TermsAsync(Get_Payment_TermsInput request) {
            return base.Channel.Get_Payment_TermsAsync(request);
        }
    }
}
