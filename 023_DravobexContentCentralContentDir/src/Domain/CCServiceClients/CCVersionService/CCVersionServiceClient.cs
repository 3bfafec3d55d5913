using Dravobex.ContentCentral.OfficeIntegration.CCVersionService;

namespace Dravobex.ContentCentral.ContentDirector.Domain.CCServiceClients.CCVersionService {
    // Client of the version service over the Office integration's contract and message types (034 has no client of its own).
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CCVersionServiceClient : System.ServiceModel.ClientBase<ICCVersionService>, ICCVersionService {
        
        public CCVersionServiceClient() {
        }
        
        public CCVersionServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public GetVersionInfoResponse GetVersionInfo(GetVersionInfoRequest request) {
            return base.Channel.GetVersionInfo(request);
        }
    }
}
