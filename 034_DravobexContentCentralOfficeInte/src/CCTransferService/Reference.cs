#pragma warning disable 1591

namespace Dravobex.ContentCentral.OfficeIntegration.CCTransferService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/", ConfigurationName="CCTransferService.ICCTransferService")]
    public interface ICCTransferService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/TestCredentials", ReplyAction="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/TestCredentialsResponse")]
        TestCredentialsResponse TestCredentials(TestCredentialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/TestContentDirectorCredentials", ReplyAction="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/TestContentDirectorCredentialsResponse")]
        TestContentDirectorCredentialsResponse TestContentDirectorCredentials(TestContentDirectorCredentialsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/GetContentDirectorAuthenticationNonce", ReplyAction="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/GetContentDirectorAuthenticationNonceResponse")]
        GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(GetContentDirectorAuthenticationNonceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/GetAuthenticatedUserId", ReplyAction="http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/GetAuthenticatedUserIdResponse")]
        GetAuthenticatedUserIdResponse GetAuthenticatedUserId(GetAuthenticatedUserIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/DownloadDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/DownloadDocumentResponse")]
        DownloadDocumentResponse DownloadDocument(DownloadDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/CheckInDocument", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/CheckInDocumentResponse")]
        CheckInDocumentResponse CheckInDocument(CheckInDocumentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/UploadCaptureDocumentFile", ReplyAction="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCTransferService/ICCTransfer" +
            "Service/UploadCaptureDocumentFileResponse")]
        UploadCaptureDocumentFileResponse UploadCaptureDocumentFile(UploadCaptureDocumentFileRequest request);
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class CCTransferServiceClient : System.ServiceModel.ClientBase<ICCTransferService>, ICCTransferService {
        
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
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        TestCredentialsResponse ICCTransferService.TestCredentials(TestCredentialsRequest request) {
            return base.Channel.TestCredentials(request);
        }
        
        public bool TestCredentials(RequesterCredentials Credentials, out System.Guid UserId) {
            TestCredentialsRequest inValue = new TestCredentialsRequest();
            inValue.Credentials = Credentials;
            TestCredentialsResponse retVal = ((ICCTransferService)(this)).TestCredentials(inValue);
            UserId = retVal.UserId;
            return retVal.CredentialsValid;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        TestContentDirectorCredentialsResponse ICCTransferService.TestContentDirectorCredentials(TestContentDirectorCredentialsRequest request) {
            return base.Channel.TestContentDirectorCredentials(request);
        }
        
        public bool TestContentDirectorCredentials(ContentDirectorRequesterCredentials Credentials) {
            TestContentDirectorCredentialsRequest inValue = new TestContentDirectorCredentialsRequest();
            inValue.Credentials = Credentials;
            return ((ICCTransferService)(this)).TestContentDirectorCredentials(inValue).CredentialsValid;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetContentDirectorAuthenticationNonceResponse ICCTransferService.GetContentDirectorAuthenticationNonce(GetContentDirectorAuthenticationNonceRequest request) {
            return base.Channel.GetContentDirectorAuthenticationNonce(request);
        }
        
        public string GetContentDirectorAuthenticationNonce() {
            GetContentDirectorAuthenticationNonceRequest inValue = new GetContentDirectorAuthenticationNonceRequest();
            return ((ICCTransferService)(this)).GetContentDirectorAuthenticationNonce(inValue).Nonce;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAuthenticatedUserIdResponse ICCTransferService.GetAuthenticatedUserId(GetAuthenticatedUserIdRequest request) {
            return base.Channel.GetAuthenticatedUserId(request);
        }
        
        public System.Guid GetAuthenticatedUserId() {
            GetAuthenticatedUserIdRequest inValue = new GetAuthenticatedUserIdRequest();
            return ((ICCTransferService)(this)).GetAuthenticatedUserId(inValue).Id;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DownloadDocumentResponse ICCTransferService.DownloadDocument(DownloadDocumentRequest request) {
            return base.Channel.DownloadDocument(request);
        }
        
        public DownloadDocumentResponseInfo DownloadDocument(System.Guid DocumentId, System.Guid UserId, out System.IO.Stream Data) {
            DownloadDocumentRequest inValue = new DownloadDocumentRequest();
            inValue.DocumentId = DocumentId;
            inValue.UserId = UserId;
            DownloadDocumentResponse retVal = ((ICCTransferService)(this)).DownloadDocument(inValue);
            Data = retVal.Data;
            return retVal.DownloadDocumentResponseInfo;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CheckInDocumentResponse ICCTransferService.CheckInDocument(CheckInDocumentRequest request) {
            return base.Channel.CheckInDocument(request);
        }
        
        public void CheckInDocument(CheckInDocumentRequestInfo CheckInDocumentRequestInfo, System.IO.Stream Data) {
            CheckInDocumentRequest inValue = new CheckInDocumentRequest();
            inValue.CheckInDocumentRequestInfo = CheckInDocumentRequestInfo;
            inValue.Data = Data;
            ((ICCTransferService)(this)).CheckInDocument(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UploadCaptureDocumentFileResponse ICCTransferService.UploadCaptureDocumentFile(UploadCaptureDocumentFileRequest request) {
            return base.Channel.UploadCaptureDocumentFile(request);
        }
        
        public void UploadCaptureDocumentFile(UploadCaptureDocumentFileRequestInfo UploadCaptureDocumentFileRequestInfo, System.IO.Stream Data) {
            UploadCaptureDocumentFileRequest inValue = new UploadCaptureDocumentFileRequest();
            inValue.UploadCaptureDocumentFileRequestInfo = UploadCaptureDocumentFileRequestInfo;
            inValue.Data = Data;
            ((ICCTransferService)(this)).UploadCaptureDocumentFile(inValue);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DownloadDocumentResult", Namespace="http://www.dravobex.com/services/ContentCentral/DataContracts/2010/01/01/")]
    public enum DownloadDocumentResult {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Success = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoPermission = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NotFound = 2,
    }
}
#pragma warning restore 1591
