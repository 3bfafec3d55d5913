#pragma warning disable 1591

namespace Dravobex.ContentCentral.OfficeIntegration.CCVersionService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetVersionInfoResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/", IsWrapped=true)]
    public class GetVersionInfoResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/", Order=0)]
        public Version LatestVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCVersionService/", Order=1)]
        public Version MinimumVersion;
        
        public GetVersionInfoResponse() {
        }
        
        public GetVersionInfoResponse(Version LatestVersion, Version MinimumVersion) {
            this.LatestVersion = LatestVersion;
            this.MinimumVersion = MinimumVersion;
        }
    }
}
#pragma warning restore 1591
