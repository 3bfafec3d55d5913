#pragma warning disable 1591

namespace Dravobex.ContentCentral.OfficeIntegration.CCTransferService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestCredentialsRequest", WrapperNamespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class TestCredentialsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public RequesterCredentials Credentials;
        
        public TestCredentialsRequest() {
        }
        
        public TestCredentialsRequest(RequesterCredentials Credentials) {
            this.Credentials = Credentials;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestCredentialsResponse", WrapperNamespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class TestCredentialsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public bool CredentialsValid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", Order=1)]
        public System.Guid UserId;
        
        public TestCredentialsResponse() {
        }
        
        public TestCredentialsResponse(bool CredentialsValid, System.Guid UserId) {
            this.CredentialsValid = CredentialsValid;
            this.UserId = UserId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestContentDirectorCredentialsRequest", WrapperNamespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class TestContentDirectorCredentialsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public ContentDirectorRequesterCredentials Credentials;
        
        public TestContentDirectorCredentialsRequest() {
        }
        
        public TestContentDirectorCredentialsRequest(ContentDirectorRequesterCredentials Credentials) {
            this.Credentials = Credentials;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestContentDirectorCredentialsResponse", WrapperNamespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class TestContentDirectorCredentialsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public bool CredentialsValid;
        
        public TestContentDirectorCredentialsResponse() {
        }
        
        public TestContentDirectorCredentialsResponse(bool CredentialsValid) {
            this.CredentialsValid = CredentialsValid;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetContentDirectorAuthenticationNonceRequest", WrapperNamespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class GetContentDirectorAuthenticationNonceRequest {
        
        public GetContentDirectorAuthenticationNonceRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetContentDirectorAuthenticationNonceResponse", WrapperNamespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class GetContentDirectorAuthenticationNonceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public string Nonce;
        
        public GetContentDirectorAuthenticationNonceResponse() {
        }
        
        public GetContentDirectorAuthenticationNonceResponse(string Nonce) {
            this.Nonce = Nonce;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticatedUserIdRequest", WrapperNamespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class GetAuthenticatedUserIdRequest {
        
        public GetAuthenticatedUserIdRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticatedUserIdResponse", WrapperNamespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class GetAuthenticatedUserIdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public System.Guid Id;
        
        public GetAuthenticatedUserIdResponse() {
        }
        
        public GetAuthenticatedUserIdResponse(System.Guid Id) {
            this.Id = Id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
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
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class DownloadDocumentResponse {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/")]
        public DownloadDocumentResponseInfo DownloadDocumentResponseInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public System.IO.Stream Data;
        
        public DownloadDocumentResponse() {
        }
        
        public DownloadDocumentResponse(DownloadDocumentResponseInfo DownloadDocumentResponseInfo, System.IO.Stream Data) {
            this.DownloadDocumentResponseInfo = DownloadDocumentResponseInfo;
            this.Data = Data;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class CheckInDocumentRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/")]
        public CheckInDocumentRequestInfo CheckInDocumentRequestInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public System.IO.Stream Data;
        
        public CheckInDocumentRequest() {
        }
        
        public CheckInDocumentRequest(CheckInDocumentRequestInfo CheckInDocumentRequestInfo, System.IO.Stream Data) {
            this.CheckInDocumentRequestInfo = CheckInDocumentRequestInfo;
            this.Data = Data;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckInDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class CheckInDocumentResponse {
        
        public CheckInDocumentResponse() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadCaptureDocumentFileRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class UploadCaptureDocumentFileRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/")]
        public UploadCaptureDocumentFileRequestInfo UploadCaptureDocumentFileRequestInfo;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", Order=0)]
        public System.IO.Stream Data;
        
        public UploadCaptureDocumentFileRequest() {
        }
        
        public UploadCaptureDocumentFileRequest(UploadCaptureDocumentFileRequestInfo UploadCaptureDocumentFileRequestInfo, System.IO.Stream Data) {
            this.UploadCaptureDocumentFileRequestInfo = UploadCaptureDocumentFileRequestInfo;
            this.Data = Data;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadCaptureDocumentFileResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", IsWrapped=true)]
    public class UploadCaptureDocumentFileResponse {
        
        public UploadCaptureDocumentFileResponse() {
        }
    }
}
#pragma warning restore 1591
