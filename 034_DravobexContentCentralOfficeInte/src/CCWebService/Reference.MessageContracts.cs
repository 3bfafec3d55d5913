#pragma warning disable 1591

namespace Dravobex.ContentCentral.OfficeIntegration.CCWebService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestCredentialsRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class TestCredentialsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public RequesterCredentials Credentials;
        
        public TestCredentialsRequest() {
        }
        
        public TestCredentialsRequest(RequesterCredentials Credentials) {
            this.Credentials = Credentials;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestCredentialsResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class TestCredentialsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public bool CredentialsValid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestContentDirectorCredentialsRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class TestContentDirectorCredentialsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public ContentDirectorRequesterCredentials Credentials;
        
        public TestContentDirectorCredentialsRequest() {
        }
        
        public TestContentDirectorCredentialsRequest(ContentDirectorRequesterCredentials Credentials) {
            this.Credentials = Credentials;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestContentDirectorCredentialsResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class TestContentDirectorCredentialsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public bool CredentialsValid;
        
        public TestContentDirectorCredentialsResponse() {
        }
        
        public TestContentDirectorCredentialsResponse(bool CredentialsValid) {
            this.CredentialsValid = CredentialsValid;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetContentDirectorAuthenticationNonceRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetContentDirectorAuthenticationNonceRequest {
        
        public GetContentDirectorAuthenticationNonceRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetContentDirectorAuthenticationNonceResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetContentDirectorAuthenticationNonceResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public string Nonce;
        
        public GetContentDirectorAuthenticationNonceResponse() {
        }
        
        public GetContentDirectorAuthenticationNonceResponse(string Nonce) {
            this.Nonce = Nonce;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticatedUserIdRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetAuthenticatedUserIdRequest {
        
        public GetAuthenticatedUserIdRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticatedUserIdResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetAuthenticatedUserIdResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid Id;
        
        public GetAuthenticatedUserIdResponse() {
        }
        
        public GetAuthenticatedUserIdResponse(System.Guid Id) {
            this.Id = Id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserIdForPassthroughActiveDirectoryUserRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetUserIdForPassthroughActiveDirectoryUserRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid ActiveDirectoryId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public string DomainUserName;
        
        public GetUserIdForPassthroughActiveDirectoryUserRequest() {
        }
        
        public GetUserIdForPassthroughActiveDirectoryUserRequest(System.Guid ActiveDirectoryId, string DomainUserName) {
            this.ActiveDirectoryId = ActiveDirectoryId;
            this.DomainUserName = DomainUserName;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserIdForPassthroughActiveDirectoryUserResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetUserIdForPassthroughActiveDirectoryUserResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid Id;
        
        public GetUserIdForPassthroughActiveDirectoryUserResponse() {
        }
        
        public GetUserIdForPassthroughActiveDirectoryUserResponse(System.Guid Id) {
            this.Id = Id;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EnableBillingRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class EnableBillingRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public string Email;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public bool Enable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=2)]
        public bool SyncAdmin;
        
        public EnableBillingRequest() {
        }
        
        public EnableBillingRequest(string Email, bool Enable, bool SyncAdmin) {
            this.Email = Email;
            this.Enable = Enable;
            this.SyncAdmin = SyncAdmin;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EnableBillingResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class EnableBillingResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public bool IsEnabled;
        
        public EnableBillingResponse() {
        }
        
        public EnableBillingResponse(bool IsEnabled) {
            this.IsEnabled = IsEnabled;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetupExistingQBOIntegrationRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class SetupExistingQBOIntegrationRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public string AppConnectPackage_Secured;
        
        public SetupExistingQBOIntegrationRequest() {
        }
        
        public SetupExistingQBOIntegrationRequest(string AppConnectPackage_Secured) {
            this.AppConnectPackage_Secured = AppConnectPackage_Secured;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetupExistingQBOIntegrationResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class SetupExistingQBOIntegrationResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public bool IsComplete;
        
        public SetupExistingQBOIntegrationResponse() {
        }
        
        public SetupExistingQBOIntegrationResponse(bool IsComplete) {
            this.IsComplete = IsComplete;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetIISBindingForHostnameRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class SetIISBindingForHostnameRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public string Hostname;
        
        public SetIISBindingForHostnameRequest() {
        }
        
        public SetIISBindingForHostnameRequest(string Hostname) {
            this.Hostname = Hostname;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetIISBindingForHostnameResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class SetIISBindingForHostnameResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public bool IsComplete;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public string OutputErrorMessage;
        
        public SetIISBindingForHostnameResponse() {
        }
        
        public SetIISBindingForHostnameResponse(bool IsComplete, string OutputErrorMessage) {
            this.IsComplete = IsComplete;
            this.OutputErrorMessage = OutputErrorMessage;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveIISBindingByProtocolAndPortRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class RemoveIISBindingByProtocolAndPortRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public int Port;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public string Protocol;
        
        public RemoveIISBindingByProtocolAndPortRequest() {
        }
        
        public RemoveIISBindingByProtocolAndPortRequest(int Port, string Protocol) {
            this.Port = Port;
            this.Protocol = Protocol;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveIISBindingByProtocolAndPortResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class RemoveIISBindingByProtocolAndPortResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public bool IsComplete;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public string OutputErrorMessage;
        
        public RemoveIISBindingByProtocolAndPortResponse() {
        }
        
        public RemoveIISBindingByProtocolAndPortResponse(bool IsComplete, string OutputErrorMessage) {
            this.IsComplete = IsComplete;
            this.OutputErrorMessage = OutputErrorMessage;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProvisionSSLCertRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class ProvisionSSLCertRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public string EmailAddressForNotifications;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public bool UseStagingEnvironmentIfAvailable;
        
        public ProvisionSSLCertRequest() {
        }
        
        public ProvisionSSLCertRequest(string EmailAddressForNotifications, bool UseStagingEnvironmentIfAvailable) {
            this.EmailAddressForNotifications = EmailAddressForNotifications;
            this.UseStagingEnvironmentIfAvailable = UseStagingEnvironmentIfAvailable;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProvisionSSLCertResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class ProvisionSSLCertResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public bool IsComplete;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public string Output;
        
        public ProvisionSSLCertResponse() {
        }
        
        public ProvisionSSLCertResponse(bool IsComplete, string Output) {
            this.IsComplete = IsComplete;
            this.Output = Output;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocumentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public System.Guid UserId;
        
        public GetDocumentRequest() {
        }
        
        public GetDocumentRequest(System.Guid DocumentId, System.Guid UserId) {
            this.DocumentId = DocumentId;
            this.UserId = UserId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public Document Document;
        
        public GetDocumentResponse() {
        }
        
        public GetDocumentResponse(Document Document) {
            this.Document = Document;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckOutDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class CheckOutDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocumentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public System.Guid UserId;
        
        public CheckOutDocumentRequest() {
        }
        
        public CheckOutDocumentRequest(System.Guid DocumentId, System.Guid UserId) {
            this.DocumentId = DocumentId;
            this.UserId = UserId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckOutDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class CheckOutDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public CheckOutDocumentResult Result;
        
        public CheckOutDocumentResponse() {
        }
        
        public CheckOutDocumentResponse(CheckOutDocumentResult Result) {
            this.Result = Result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UndoCheckOutDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class UndoCheckOutDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocumentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public System.Guid UserId;
        
        public UndoCheckOutDocumentRequest() {
        }
        
        public UndoCheckOutDocumentRequest(System.Guid DocumentId, System.Guid UserId) {
            this.DocumentId = DocumentId;
            this.UserId = UserId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UndoCheckOutDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class UndoCheckOutDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public UndoCheckOutDocumentResult Result;
        
        public UndoCheckOutDocumentResponse() {
        }
        
        public UndoCheckOutDocumentResponse(UndoCheckOutDocumentResult Result) {
            this.Result = Result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ForceUndoCheckOutDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class ForceUndoCheckOutDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocumentId;
        
        public ForceUndoCheckOutDocumentRequest() {
        }
        
        public ForceUndoCheckOutDocumentRequest(System.Guid DocumentId) {
            this.DocumentId = DocumentId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ForceUndoCheckOutDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class ForceUndoCheckOutDocumentResponse {
        
        public ForceUndoCheckOutDocumentResponse() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCatalogsByPermissionRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetCatalogsByPermissionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public DocTypePermission DocTypePermission;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public System.Guid UserId;
        
        public GetCatalogsByPermissionRequest() {
        }
        
        public GetCatalogsByPermissionRequest(DocTypePermission DocTypePermission, System.Guid UserId) {
            this.DocTypePermission = DocTypePermission;
            this.UserId = UserId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCatalogsByPermissionResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetCatalogsByPermissionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public Catalog[] Catalogs;
        
        public GetCatalogsByPermissionResponse() {
        }
        
        public GetCatalogsByPermissionResponse(Catalog[] Catalogs) {
            this.Catalogs = Catalogs;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypesByPermissionRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetDocTypesByPermissionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid CatalogId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public DocTypePermission DocTypePermission;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=2)]
        public System.Guid UserId;
        
        public GetDocTypesByPermissionRequest() {
        }
        
        public GetDocTypesByPermissionRequest(System.Guid CatalogId, DocTypePermission DocTypePermission, System.Guid UserId) {
            this.CatalogId = CatalogId;
            this.DocTypePermission = DocTypePermission;
            this.UserId = UserId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypesByPermissionResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetDocTypesByPermissionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public DocType[] DocTypes;
        
        public GetDocTypesByPermissionResponse() {
        }
        
        public GetDocTypesByPermissionResponse(DocType[] DocTypes) {
            this.DocTypes = DocTypes;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldsRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetDocTypeFieldsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocTypeId;
        
        public GetDocTypeFieldsRequest() {
        }
        
        public GetDocTypeFieldsRequest(System.Guid DocTypeId) {
            this.DocTypeId = DocTypeId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldsResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetDocTypeFieldsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public DocTypeField[] DocTypeFields;
        
        public GetDocTypeFieldsResponse() {
        }
        
        public GetDocTypeFieldsResponse(DocTypeField[] DocTypeFields) {
            this.DocTypeFields = DocTypeFields;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldSelectiveFieldChoicesRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetDocTypeFieldSelectiveFieldChoicesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocTypeFieldId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public DocumentField[] SourceFieldValues;
        
        public GetDocTypeFieldSelectiveFieldChoicesRequest() {
        }
        
        public GetDocTypeFieldSelectiveFieldChoicesRequest(System.Guid DocTypeFieldId, DocumentField[] SourceFieldValues) {
            this.DocTypeFieldId = DocTypeFieldId;
            this.SourceFieldValues = SourceFieldValues;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldSelectiveFieldChoicesResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetDocTypeFieldSelectiveFieldChoicesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public DocTypeFieldSelectiveFieldChoices[] DocTypeFields;
        
        public GetDocTypeFieldSelectiveFieldChoicesResponse() {
        }
        
        public GetDocTypeFieldSelectiveFieldChoicesResponse(DocTypeFieldSelectiveFieldChoices[] DocTypeFields) {
            this.DocTypeFields = DocTypeFields;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFieldLookupDocumentFieldsRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetFieldLookupDocumentFieldsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocTypeId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public DocumentField[] DocumentFields;
        
        public GetFieldLookupDocumentFieldsRequest() {
        }
        
        public GetFieldLookupDocumentFieldsRequest(System.Guid DocTypeId, DocumentField[] DocumentFields) {
            this.DocTypeId = DocTypeId;
            this.DocumentFields = DocumentFields;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFieldLookupDocumentFieldsResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetFieldLookupDocumentFieldsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public DocumentField[][] FieldsArray;
        
        public GetFieldLookupDocumentFieldsResponse() {
        }
        
        public GetFieldLookupDocumentFieldsResponse(DocumentField[][] FieldsArray) {
            this.FieldsArray = FieldsArray;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserOptionsRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetUserOptionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid UserId;
        
        public GetUserOptionsRequest() {
        }
        
        public GetUserOptionsRequest(System.Guid UserId) {
            this.UserId = UserId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserOptionsResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetUserOptionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public UserOptions UserOptions;
        
        public GetUserOptionsResponse() {
        }
        
        public GetUserOptionsResponse(UserOptions UserOptions) {
            this.UserOptions = UserOptions;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserDefaultDocTypeForCatalogRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetUserDefaultDocTypeForCatalogRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid CatalogId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public System.Guid UserId;
        
        public GetUserDefaultDocTypeForCatalogRequest() {
        }
        
        public GetUserDefaultDocTypeForCatalogRequest(System.Guid CatalogId, System.Guid UserId) {
            this.CatalogId = CatalogId;
            this.UserId = UserId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserDefaultDocTypeForCatalogResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetUserDefaultDocTypeForCatalogResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public UserDefaultDocType UserDefaultDocTypes;
        
        public GetUserDefaultDocTypeForCatalogResponse() {
        }
        
        public GetUserDefaultDocTypeForCatalogResponse(UserDefaultDocType UserDefaultDocTypes) {
            this.UserDefaultDocTypes = UserDefaultDocTypes;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldFieldChoicesForDependentFieldsRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetDocTypeFieldFieldChoicesForDependentFieldsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocTypeFieldId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public string ParentTriggerValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=2)]
        public string TriggerValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=3)]
        public DocumentField[] SourceFieldValues;
        
        public GetDocTypeFieldFieldChoicesForDependentFieldsRequest() {
        }
        
        public GetDocTypeFieldFieldChoicesForDependentFieldsRequest(System.Guid DocTypeFieldId, string ParentTriggerValue, string TriggerValue, DocumentField[] SourceFieldValues) {
            this.DocTypeFieldId = DocTypeFieldId;
            this.ParentTriggerValue = ParentTriggerValue;
            this.TriggerValue = TriggerValue;
            this.SourceFieldValues = SourceFieldValues;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldFieldChoicesForDependentFieldsResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetDocTypeFieldFieldChoicesForDependentFieldsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public DocTypeFieldFieldChoices[] FieldChoices;
        
        public GetDocTypeFieldFieldChoicesForDependentFieldsResponse() {
        }
        
        public GetDocTypeFieldFieldChoicesForDependentFieldsResponse(DocTypeFieldFieldChoices[] FieldChoices) {
            this.FieldChoices = FieldChoices;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginCaptureDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class BeginCaptureDocumentRequest {
        
        public BeginCaptureDocumentRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginCaptureDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class BeginCaptureDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid ReservedDocumentId;
        
        public BeginCaptureDocumentResponse() {
        }
        
        public BeginCaptureDocumentResponse(System.Guid ReservedDocumentId) {
            this.ReservedDocumentId = ReservedDocumentId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CancelCaptureDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class CancelCaptureDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid ReservedDocumentId;
        
        public CancelCaptureDocumentRequest() {
        }
        
        public CancelCaptureDocumentRequest(System.Guid ReservedDocumentId) {
            this.ReservedDocumentId = ReservedDocumentId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CancelCaptureDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class CancelCaptureDocumentResponse {
        
        public CancelCaptureDocumentResponse() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinishCaptureDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class FinishCaptureDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public CaptureDestination Destination;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public System.Guid DocTypeId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=2)]
        public DocumentField[] Fields;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=3)]
        public string FileNameOverride;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=4)]
        public string FolderOverride;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=5)]
        public string Name;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=6)]
        public CaptureProcessingType ProcessingType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=7)]
        public System.Guid ReservedDocumentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=8)]
        public System.Guid UserId;
        
        public FinishCaptureDocumentRequest() {
        }
        
        public FinishCaptureDocumentRequest(CaptureDestination Destination, System.Guid DocTypeId, DocumentField[] Fields, string FileNameOverride, string FolderOverride, string Name, CaptureProcessingType ProcessingType, System.Guid ReservedDocumentId, System.Guid UserId) {
            this.Destination = Destination;
            this.DocTypeId = DocTypeId;
            this.Fields = Fields;
            this.FileNameOverride = FileNameOverride;
            this.FolderOverride = FolderOverride;
            this.Name = Name;
            this.ProcessingType = ProcessingType;
            this.ReservedDocumentId = ReservedDocumentId;
            this.UserId = UserId;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinishCaptureDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class FinishCaptureDocumentResponse {
        
        public FinishCaptureDocumentResponse() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActiveDomainsRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetActiveDomainsRequest {
        
        public GetActiveDomainsRequest() {
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActiveDomainsResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetActiveDomainsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public string[] ActiveDomains;
        
        public GetActiveDomainsResponse() {
        }
        
        public GetActiveDomainsResponse(string[] ActiveDomains) {
            this.ActiveDomains = ActiveDomains;
        }
    }
}
#pragma warning restore 1591
