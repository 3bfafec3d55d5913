namespace Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UploadCaptureDocumentFileRequestInfo", Namespace="http://www.dravobex.example/services/ContentCentral/DataContracts/2010/01/01/")]
    public class UploadCaptureDocumentFileRequestInfo : object, System.Runtime.Serialization.IExtensibleDataObject, System.ComponentModel.INotifyPropertyChanged {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private long LengthField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NameField;
        
        [System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Guid ReservedDocumentIdField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public long Length {
            get {
                return this.LengthField;
            }
            set {
                if ((this.LengthField.Equals(value) != true)) {
                    this.LengthField = value;
                    this.RaisePropertyChanged("Length");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                if ((object.ReferenceEquals(this.NameField, value) != true)) {
                    this.NameField = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ReservedDocumentId {
            get {
                return this.ReservedDocumentIdField;
            }
            set {
                if ((this.ReservedDocumentIdField.Equals(value) != true)) {
                    this.ReservedDocumentIdField = value;
                    this.RaisePropertyChanged("ReservedDocumentId");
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestCredentialsRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class TestCredentialsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.RequesterCredentials Credentials;
        
        public TestCredentialsRequest() {
        }
        
        public TestCredentialsRequest(Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.RequesterCredentials Credentials) {
            this.Credentials = Credentials;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestCredentialsResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class TestCredentialsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public bool CredentialsValid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=1)]
        public System.Guid UserId;
        
        public TestCredentialsResponse() {
        }
        
        public TestCredentialsResponse(bool CredentialsValid, System.Guid UserId) {
            this.CredentialsValid = CredentialsValid;
            this.UserId = UserId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestContentDirectorCredentialsRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class TestContentDirectorCredentialsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.ContentDirectorRequesterCredentials Credentials;
        
        public TestContentDirectorCredentialsRequest() {
        }
        
        public TestContentDirectorCredentialsRequest(Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.ContentDirectorRequesterCredentials Credentials) {
            this.Credentials = Credentials;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestContentDirectorCredentialsResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class TestContentDirectorCredentialsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public bool CredentialsValid;
        
        public TestContentDirectorCredentialsResponse() {
        }
        
        public TestContentDirectorCredentialsResponse(bool CredentialsValid) {
            this.CredentialsValid = CredentialsValid;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetContentDirectorAuthenticationNonceRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class GetContentDirectorAuthenticationNonceRequest {
        
        public GetContentDirectorAuthenticationNonceRequest() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetContentDirectorAuthenticationNonceResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class GetContentDirectorAuthenticationNonceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public string Nonce;
        
        public GetContentDirectorAuthenticationNonceResponse() {
        }
        
        public GetContentDirectorAuthenticationNonceResponse(string Nonce) {
            this.Nonce = Nonce;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticatedUserIdRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class GetAuthenticatedUserIdRequest {
        
        public GetAuthenticatedUserIdRequest() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticatedUserIdResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class GetAuthenticatedUserIdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public System.Guid Id;
        
        public GetAuthenticatedUserIdResponse() {
        }
        
        public GetAuthenticatedUserIdResponse(System.Guid Id) {
            this.Id = Id;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class DownloadDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public System.Guid DocumentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=1)]
        public System.Guid UserId;
        
        public DownloadDocumentRequest() {
        }
        
        public DownloadDocumentRequest(System.Guid DocumentId, System.Guid UserId) {
            this.DocumentId = DocumentId;
            this.UserId = UserId;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class DownloadDocumentResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/")]
        public Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.DownloadDocumentResponseInfo DownloadDocumentResponseInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public System.IO.Stream Data;
        
        public DownloadDocumentResponse() {
        }
        
        public DownloadDocumentResponse(Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.DownloadDocumentResponseInfo DownloadDocumentResponseInfo, System.IO.Stream Data) {
            this.DownloadDocumentResponseInfo = DownloadDocumentResponseInfo;
            this.Data = Data;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class CheckInDocumentRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/")]
        public Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.CheckInDocumentRequestInfo CheckInDocumentRequestInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public System.IO.Stream Data;
        
        public CheckInDocumentRequest() {
        }
        
        public CheckInDocumentRequest(Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.CheckInDocumentRequestInfo CheckInDocumentRequestInfo, System.IO.Stream Data) {
            this.CheckInDocumentRequestInfo = CheckInDocumentRequestInfo;
            this.Data = Data;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class CheckInDocumentResponse {
        
        public CheckInDocumentResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadCaptureDocumentFileRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class UploadCaptureDocumentFileRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/")]
        public Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.UploadCaptureDocumentFileRequestInfo UploadCaptureDocumentFileRequestInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public System.IO.Stream Data;
        
        public UploadCaptureDocumentFileRequest() {
        }
        
        public UploadCaptureDocumentFileRequest(Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.UploadCaptureDocumentFileRequestInfo UploadCaptureDocumentFileRequestInfo, System.IO.Stream Data) {
            this.UploadCaptureDocumentFileRequestInfo = UploadCaptureDocumentFileRequestInfo;
            this.Data = Data;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadCaptureDocumentFileResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class UploadCaptureDocumentFileResponse {
        
        public UploadCaptureDocumentFileResponse() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    public class CCTransferServiceClient : System.ServiceModel.ClientBase<Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.ICCTransferService>, Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.ICCTransferService {
        
        public CCTransferServiceClient() {
        }
        
        public CCTransferServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CCTransferServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CCTransferServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CCTransferServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.TestCredentialsResponse TestCredentials(Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.TestCredentialsRequest request) {
            return base.Channel.TestCredentials(request);
        }
        
        public Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.TestContentDirectorCredentialsResponse TestContentDirectorCredentials(Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.TestContentDirectorCredentialsRequest request) {
            return base.Channel.TestContentDirectorCredentials(request);
        }
        
        public Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.GetContentDirectorAuthenticationNonceRequest request) {
            return base.Channel.GetContentDirectorAuthenticationNonce(request);
        }
        
        public Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.GetAuthenticatedUserIdResponse GetAuthenticatedUserId(Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.GetAuthenticatedUserIdRequest request) {
            return base.Channel.GetAuthenticatedUserId(request);
        }
        
        public Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.DownloadDocumentResponse DownloadDocument(Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.DownloadDocumentRequest request) {
            return base.Channel.DownloadDocument(request);
        }
        
        public Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.CheckInDocumentResponse CheckInDocument(Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.CheckInDocumentRequest request) {
            return base.Channel.CheckInDocument(request);
        }
        
        public Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.UploadCaptureDocumentFileResponse UploadCaptureDocumentFile(Dravobex.ContentCentral.WebUI.CCServiceClients.CCTransferService.UploadCaptureDocumentFileRequest request) {
            return base.Channel.UploadCaptureDocumentFile(request);
        }
    }
}
