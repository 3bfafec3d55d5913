#pragma warning disable 1591

namespace Dravobex.ContentCentral.OfficeIntegration.CDService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetContentDirectorAuthenticationNonceRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", IsWrapped=true)]
    public class GetContentDirectorAuthenticationNonceRequest {
        
        public GetContentDirectorAuthenticationNonceRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetContentDirectorAuthenticationNonceResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", IsWrapped=true)]
    public class GetContentDirectorAuthenticationNonceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", Order=0)]
        public string Nonce;
        
        public GetContentDirectorAuthenticationNonceResponse() {
        }
        
        public GetContentDirectorAuthenticationNonceResponse(string Nonce) {
            this.Nonce = Nonce;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EditDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", IsWrapped=true)]
    public class EditDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", Order=0)]
        public string AuthenticationNonce;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", Order=1)]
        public string AuthenticationToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", Order=2)]
        public System.Guid DocumentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", Order=3)]
        public CCServerInfo ServerInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", Order=4)]
        public System.Guid UserId;
        
        public EditDocumentRequest() {
        }
        
        public EditDocumentRequest(string AuthenticationNonce, string AuthenticationToken, System.Guid DocumentId, CCServerInfo ServerInfo, System.Guid UserId) {
            this.AuthenticationNonce = AuthenticationNonce;
            this.AuthenticationToken = AuthenticationToken;
            this.DocumentId = DocumentId;
            this.ServerInfo = ServerInfo;
            this.UserId = UserId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EditDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", IsWrapped=true)]
    public class EditDocumentResponse {
        
        public EditDocumentResponse() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReleaseDocumentMonitoringRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", IsWrapped=true)]
    public class ReleaseDocumentMonitoringRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", Order=0)]
        public string DocumentName;
        
        public ReleaseDocumentMonitoringRequest() {
        }
        
        public ReleaseDocumentMonitoringRequest(string DocumentName) {
            this.DocumentName = DocumentName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReleaseDocumentMonitoringResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", IsWrapped=true)]
    public class ReleaseDocumentMonitoringResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/", Order=0)]
        public string DocumentId;
        
        public ReleaseDocumentMonitoringResponse() {
        }
        
        public ReleaseDocumentMonitoringResponse(string DocumentId) {
            this.DocumentId = DocumentId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CCServerInfo", Namespace="http://www.dravobex.com/services/ContentCentral/CCContentDirectorService/DataContracts/")]
    [System.SerializableAttribute()]
    public class CCServerInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string BaseUrlField;
        
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BaseUrl {
            get {
                return this.BaseUrlField;
            }
            set {
                if ((object.ReferenceEquals(this.BaseUrlField, value) != true)) {
                    this.BaseUrlField = value;
                    this.RaisePropertyChanged("BaseUrl");
                }
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
#pragma warning restore 1591
