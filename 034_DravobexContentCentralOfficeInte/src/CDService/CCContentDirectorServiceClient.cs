#pragma warning disable 1591

namespace Dravobex.ContentCentral.OfficeIntegration.CDService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CCContentDirectorServiceClient : System.ServiceModel.ClientBase<ICCContentDirectorService>, ICCContentDirectorService {
        
        public CCContentDirectorServiceClient() {
        }
        
        public CCContentDirectorServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CCContentDirectorServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CCContentDirectorServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CCContentDirectorServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetContentDirectorAuthenticationNonceResponse ICCContentDirectorService.GetContentDirectorAuthenticationNonce(GetContentDirectorAuthenticationNonceRequest request) {
            return base.Channel.GetContentDirectorAuthenticationNonce(request);
        }
        
        public string GetContentDirectorAuthenticationNonce() {
            GetContentDirectorAuthenticationNonceRequest inValue = new GetContentDirectorAuthenticationNonceRequest();
            GetContentDirectorAuthenticationNonceResponse retVal = ((ICCContentDirectorService)(this)).GetContentDirectorAuthenticationNonce(inValue);
            return retVal.Nonce;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        EditDocumentResponse ICCContentDirectorService.EditDocument(EditDocumentRequest request) {
            return base.Channel.EditDocument(request);
        }
        
        public void EditDocument(string AuthenticationNonce, string AuthenticationToken, System.Guid DocumentId, CCServerInfo ServerInfo, System.Guid UserId) {
            EditDocumentRequest inValue = new EditDocumentRequest();
            inValue.AuthenticationNonce = AuthenticationNonce;
            inValue.AuthenticationToken = AuthenticationToken;
            inValue.DocumentId = DocumentId;
            inValue.ServerInfo = ServerInfo;
            inValue.UserId = UserId;
            ((ICCContentDirectorService)(this)).EditDocument(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ReleaseDocumentMonitoringResponse ICCContentDirectorService.ReleaseDocumentMonitoring(ReleaseDocumentMonitoringRequest request) {
            return base.Channel.ReleaseDocumentMonitoring(request);
        }
        
        public string ReleaseDocumentMonitoring(string DocumentName) {
            ReleaseDocumentMonitoringRequest inValue = new ReleaseDocumentMonitoringRequest();
            inValue.DocumentName = DocumentName;
            ReleaseDocumentMonitoringResponse retVal = ((ICCContentDirectorService)(this)).ReleaseDocumentMonitoring(inValue);
            return retVal.DocumentId;
        }
    }
}
#pragma warning restore 1591
