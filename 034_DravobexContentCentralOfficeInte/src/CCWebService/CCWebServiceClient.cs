namespace Dravobex.ContentCentral.OfficeIntegration.CCWebService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class CCWebServiceClient : System.ServiceModel.ClientBase<ICCWebService>, ICCWebService {
        
        public CCWebServiceClient() {
        }
        
        public CCWebServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public CCWebServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CCWebServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public CCWebServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void HandleCorsPreflightOptions() {
            base.Channel.HandleCorsPreflightOptions();
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestCredentialsResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.TestCredentials(Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestCredentialsRequest request) {
            return base.Channel.TestCredentials(request);
        }
        
        public bool TestCredentials(Dravobex.ContentCentral.OfficeIntegration.CCWebService.RequesterCredentials Credentials, out System.Guid UserId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestCredentialsRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestCredentialsRequest();
            inValue.Credentials = Credentials;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestCredentialsResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).TestCredentials(inValue);
            UserId = retVal.UserId;
            return retVal.CredentialsValid;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestContentDirectorCredentialsResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.TestContentDirectorCredentials(Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestContentDirectorCredentialsRequest request) {
            return base.Channel.TestContentDirectorCredentials(request);
        }
        
        public bool TestContentDirectorCredentials(Dravobex.ContentCentral.OfficeIntegration.CCWebService.ContentDirectorRequesterCredentials Credentials) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestContentDirectorCredentialsRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestContentDirectorCredentialsRequest();
            inValue.Credentials = Credentials;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.TestContentDirectorCredentialsResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).TestContentDirectorCredentials(inValue);
            return retVal.CredentialsValid;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetContentDirectorAuthenticationNonceResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetContentDirectorAuthenticationNonce(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetContentDirectorAuthenticationNonceRequest request) {
            return base.Channel.GetContentDirectorAuthenticationNonce(request);
        }
        
        public string GetContentDirectorAuthenticationNonce() {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetContentDirectorAuthenticationNonceRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetContentDirectorAuthenticationNonceRequest();
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetContentDirectorAuthenticationNonceResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetContentDirectorAuthenticationNonce(inValue);
            return retVal.Nonce;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetAuthenticatedUserIdResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetAuthenticatedUserId(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetAuthenticatedUserIdRequest request) {
            return base.Channel.GetAuthenticatedUserId(request);
        }
        
        public System.Guid GetAuthenticatedUserId() {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetAuthenticatedUserIdRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetAuthenticatedUserIdRequest();
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetAuthenticatedUserIdResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetAuthenticatedUserId(inValue);
            return retVal.Id;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserIdForPassthroughActiveDirectoryUserResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetUserIdForPassthroughActiveDirectoryUser(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserIdForPassthroughActiveDirectoryUserRequest request) {
            return base.Channel.GetUserIdForPassthroughActiveDirectoryUser(request);
        }
        
        public System.Guid GetUserIdForPassthroughActiveDirectoryUser(System.Guid ActiveDirectoryId, string DomainUserName) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserIdForPassthroughActiveDirectoryUserRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserIdForPassthroughActiveDirectoryUserRequest();
            inValue.ActiveDirectoryId = ActiveDirectoryId;
            inValue.DomainUserName = DomainUserName;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserIdForPassthroughActiveDirectoryUserResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetUserIdForPassthroughActiveDirectoryUser(inValue);
            return retVal.Id;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.EnableBillingResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.EnableBilling(Dravobex.ContentCentral.OfficeIntegration.CCWebService.EnableBillingRequest request) {
            return base.Channel.EnableBilling(request);
        }
        
        public bool EnableBilling(string Email, bool Enable, bool SyncAdmin) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.EnableBillingRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.EnableBillingRequest();
            inValue.Email = Email;
            inValue.Enable = Enable;
            inValue.SyncAdmin = SyncAdmin;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.EnableBillingResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).EnableBilling(inValue);
            return retVal.IsEnabled;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetupExistingQBOIntegrationResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.SetupExistingQBOIntegration(Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetupExistingQBOIntegrationRequest request) {
            return base.Channel.SetupExistingQBOIntegration(request);
        }
        
        public bool SetupExistingQBOIntegration(string AppConnectPackage_Secured) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetupExistingQBOIntegrationRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetupExistingQBOIntegrationRequest();
            inValue.AppConnectPackage_Secured = AppConnectPackage_Secured;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetupExistingQBOIntegrationResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).SetupExistingQBOIntegration(inValue);
            return retVal.IsComplete;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetIISBindingForHostnameResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.SetIISBindingForHostname(Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetIISBindingForHostnameRequest request) {
            return base.Channel.SetIISBindingForHostname(request);
        }
        
        public bool SetIISBindingForHostname(string Hostname, out string OutputErrorMessage) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetIISBindingForHostnameRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetIISBindingForHostnameRequest();
            inValue.Hostname = Hostname;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.SetIISBindingForHostnameResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).SetIISBindingForHostname(inValue);
            OutputErrorMessage = retVal.OutputErrorMessage;
            return retVal.IsComplete;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.RemoveIISBindingByProtocolAndPortResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.RemoveIISBindingByProtocolAndPort(Dravobex.ContentCentral.OfficeIntegration.CCWebService.RemoveIISBindingByProtocolAndPortRequest request) {
            return base.Channel.RemoveIISBindingByProtocolAndPort(request);
        }
        
        public bool RemoveIISBindingByProtocolAndPort(int Port, string Protocol, out string OutputErrorMessage) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.RemoveIISBindingByProtocolAndPortRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.RemoveIISBindingByProtocolAndPortRequest();
            inValue.Port = Port;
            inValue.Protocol = Protocol;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.RemoveIISBindingByProtocolAndPortResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).RemoveIISBindingByProtocolAndPort(inValue);
            OutputErrorMessage = retVal.OutputErrorMessage;
            return retVal.IsComplete;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.ProvisionSSLCertResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.ProvisionSSLCert(Dravobex.ContentCentral.OfficeIntegration.CCWebService.ProvisionSSLCertRequest request) {
            return base.Channel.ProvisionSSLCert(request);
        }
        
        public bool ProvisionSSLCert(string EmailAddressForNotifications, bool UseStagingEnvironmentIfAvailable, out string Output) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.ProvisionSSLCertRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.ProvisionSSLCertRequest();
            inValue.EmailAddressForNotifications = EmailAddressForNotifications;
            inValue.UseStagingEnvironmentIfAvailable = UseStagingEnvironmentIfAvailable;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.ProvisionSSLCertResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).ProvisionSSLCert(inValue);
            Output = retVal.Output;
            return retVal.IsComplete;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocumentResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocumentRequest request) {
            return base.Channel.GetDocument(request);
        }
        
        public Dravobex.ContentCentral.OfficeIntegration.CCWebService.Document GetDocument(System.Guid DocumentId, System.Guid UserId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocumentRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocumentRequest();
            inValue.DocumentId = DocumentId;
            inValue.UserId = UserId;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocumentResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetDocument(inValue);
            return retVal.Document;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.CheckOutDocumentResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.CheckOutDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CheckOutDocumentRequest request) {
            return base.Channel.CheckOutDocument(request);
        }
        
        public Dravobex.ContentCentral.OfficeIntegration.CCWebService.CheckOutDocumentResult CheckOutDocument(System.Guid DocumentId, System.Guid UserId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.CheckOutDocumentRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.CheckOutDocumentRequest();
            inValue.DocumentId = DocumentId;
            inValue.UserId = UserId;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.CheckOutDocumentResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).CheckOutDocument(inValue);
            return retVal.Result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.UndoCheckOutDocumentResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.UndoCheckOutDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.UndoCheckOutDocumentRequest request) {
            return base.Channel.UndoCheckOutDocument(request);
        }
        
        public Dravobex.ContentCentral.OfficeIntegration.CCWebService.UndoCheckOutDocumentResult UndoCheckOutDocument(System.Guid DocumentId, System.Guid UserId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.UndoCheckOutDocumentRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.UndoCheckOutDocumentRequest();
            inValue.DocumentId = DocumentId;
            inValue.UserId = UserId;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.UndoCheckOutDocumentResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).UndoCheckOutDocument(inValue);
            return retVal.Result;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.ForceUndoCheckOutDocumentResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.ForceUndoCheckOutDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.ForceUndoCheckOutDocumentRequest request) {
            return base.Channel.ForceUndoCheckOutDocument(request);
        }
        
        public void ForceUndoCheckOutDocument(System.Guid DocumentId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.ForceUndoCheckOutDocumentRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.ForceUndoCheckOutDocumentRequest();
            inValue.DocumentId = DocumentId;
            ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).ForceUndoCheckOutDocument(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetCatalogsByPermissionResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetCatalogsByPermission(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetCatalogsByPermissionRequest request) {
            return base.Channel.GetCatalogsByPermission(request);
        }
        
        public Dravobex.ContentCentral.OfficeIntegration.CCWebService.Catalog[] GetCatalogsByPermission(Dravobex.ContentCentral.OfficeIntegration.CCWebService.DocTypePermission DocTypePermission, System.Guid UserId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetCatalogsByPermissionRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetCatalogsByPermissionRequest();
            inValue.DocTypePermission = DocTypePermission;
            inValue.UserId = UserId;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetCatalogsByPermissionResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetCatalogsByPermission(inValue);
            return retVal.Catalogs;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypesByPermissionResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetDocTypesByPermission(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypesByPermissionRequest request) {
            return base.Channel.GetDocTypesByPermission(request);
        }
        
        public Dravobex.ContentCentral.OfficeIntegration.CCWebService.DocType[] GetDocTypesByPermission(System.Guid CatalogId, Dravobex.ContentCentral.OfficeIntegration.CCWebService.DocTypePermission DocTypePermission, System.Guid UserId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypesByPermissionRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypesByPermissionRequest();
            inValue.CatalogId = CatalogId;
            inValue.DocTypePermission = DocTypePermission;
            inValue.UserId = UserId;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypesByPermissionResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetDocTypesByPermission(inValue);
            return retVal.DocTypes;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldsResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetDocTypeFields(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldsRequest request) {
            return base.Channel.GetDocTypeFields(request);
        }
        
        public Dravobex.ContentCentral.OfficeIntegration.CCWebService.DocTypeField[] GetDocTypeFields(System.Guid DocTypeId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldsRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldsRequest();
            inValue.DocTypeId = DocTypeId;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldsResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetDocTypeFields(inValue);
            return retVal.DocTypeFields;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldSelectiveFieldChoicesResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetDocTypeFieldSelectiveFieldChoices(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldSelectiveFieldChoicesRequest request) {
            return base.Channel.GetDocTypeFieldSelectiveFieldChoices(request);
        }
        
        public Dravobex.ContentCentral.OfficeIntegration.CCWebService.DocTypeFieldSelectiveFieldChoices[] GetDocTypeFieldSelectiveFieldChoices(System.Guid DocTypeFieldId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldSelectiveFieldChoicesRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldSelectiveFieldChoicesRequest();
            inValue.DocTypeFieldId = DocTypeFieldId;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldSelectiveFieldChoicesResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetDocTypeFieldSelectiveFieldChoices(inValue);
            return retVal.DocTypeFields;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetFieldLookupDocumentFieldsResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetFieldLookupDocumentFields(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetFieldLookupDocumentFieldsRequest request) {
            return base.Channel.GetFieldLookupDocumentFields(request);
        }
        
        public Dravobex.ContentCentral.OfficeIntegration.CCWebService.DocumentField[][] GetFieldLookupDocumentFields(System.Guid DocTypeId, Dravobex.ContentCentral.OfficeIntegration.CCWebService.DocumentField[] DocumentFields) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetFieldLookupDocumentFieldsRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetFieldLookupDocumentFieldsRequest();
            inValue.DocTypeId = DocTypeId;
            inValue.DocumentFields = DocumentFields;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetFieldLookupDocumentFieldsResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetFieldLookupDocumentFields(inValue);
            return retVal.FieldsArray;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserOptionsResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetUserOptions(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserOptionsRequest request) {
            return base.Channel.GetUserOptions(request);
        }
        
        public Dravobex.ContentCentral.OfficeIntegration.CCWebService.UserOptions GetUserOptions(System.Guid UserId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserOptionsRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserOptionsRequest();
            inValue.UserId = UserId;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserOptionsResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetUserOptions(inValue);
            return retVal.UserOptions;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserDefaultDocTypeForCatalogResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetUserDefaultDocTypeForCatalog(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserDefaultDocTypeForCatalogRequest request) {
            return base.Channel.GetUserDefaultDocTypeForCatalog(request);
        }
        
        public Dravobex.ContentCentral.OfficeIntegration.CCWebService.UserDefaultDocType GetUserDefaultDocTypeForCatalog(System.Guid CatalogId, System.Guid UserId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserDefaultDocTypeForCatalogRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserDefaultDocTypeForCatalogRequest();
            inValue.CatalogId = CatalogId;
            inValue.UserId = UserId;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetUserDefaultDocTypeForCatalogResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetUserDefaultDocTypeForCatalog(inValue);
            return retVal.UserDefaultDocTypes;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldFieldChoicesForDependentFieldsResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetDocTypeFieldFieldChoicesForDependentFields(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldFieldChoicesForDependentFieldsRequest request) {
            return base.Channel.GetDocTypeFieldFieldChoicesForDependentFields(request);
        }
        
        public Dravobex.ContentCentral.OfficeIntegration.CCWebService.DocTypeFieldFieldChoices[] GetDocTypeFieldFieldChoicesForDependentFields(System.Guid DocTypeFieldId, string ParentTriggerValue, string TriggerValue) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldFieldChoicesForDependentFieldsRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldFieldChoicesForDependentFieldsRequest();
            inValue.DocTypeFieldId = DocTypeFieldId;
            inValue.ParentTriggerValue = ParentTriggerValue;
            inValue.TriggerValue = TriggerValue;
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetDocTypeFieldFieldChoicesForDependentFieldsResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetDocTypeFieldFieldChoicesForDependentFields(inValue);
            return retVal.FieldChoices;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.BeginCaptureDocumentResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.BeginCaptureDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.BeginCaptureDocumentRequest request) {
            return base.Channel.BeginCaptureDocument(request);
        }
        
        public System.Guid BeginCaptureDocument() {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.BeginCaptureDocumentRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.BeginCaptureDocumentRequest();
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.BeginCaptureDocumentResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).BeginCaptureDocument(inValue);
            return retVal.ReservedDocumentId;
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.CancelCaptureDocumentResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.CancelCaptureDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CancelCaptureDocumentRequest request) {
            return base.Channel.CancelCaptureDocument(request);
        }
        
        public void CancelCaptureDocument(System.Guid ReservedDocumentId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.CancelCaptureDocumentRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.CancelCaptureDocumentRequest();
            inValue.ReservedDocumentId = ReservedDocumentId;
            ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).CancelCaptureDocument(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.FinishCaptureDocumentResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.FinishCaptureDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.FinishCaptureDocumentRequest request) {
            return base.Channel.FinishCaptureDocument(request);
        }
        
        public void FinishCaptureDocument(Dravobex.ContentCentral.OfficeIntegration.CCWebService.CaptureDestination Destination, System.Guid DocTypeId, Dravobex.ContentCentral.OfficeIntegration.CCWebService.DocumentField[] Fields, string FileNameOverride, string FolderOverride, string Name, Dravobex.ContentCentral.OfficeIntegration.CCWebService.CaptureProcessingType ProcessingType, System.Guid ReservedDocumentId, System.Guid UserId) {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.FinishCaptureDocumentRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.FinishCaptureDocumentRequest();
            inValue.Destination = Destination;
            inValue.DocTypeId = DocTypeId;
            inValue.Fields = Fields;
            inValue.FileNameOverride = FileNameOverride;
            inValue.FolderOverride = FolderOverride;
            inValue.Name = Name;
            inValue.ProcessingType = ProcessingType;
            inValue.ReservedDocumentId = ReservedDocumentId;
            inValue.UserId = UserId;
            ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).FinishCaptureDocument(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetActiveDomainsResponse Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService.GetActiveDomains(Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetActiveDomainsRequest request) {
            return base.Channel.GetActiveDomains(request);
        }
        
        public string[] GetActiveDomains() {
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetActiveDomainsRequest inValue = new Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetActiveDomainsRequest();
            Dravobex.ContentCentral.OfficeIntegration.CCWebService.GetActiveDomainsResponse retVal = ((Dravobex.ContentCentral.OfficeIntegration.CCWebService.ICCWebService)(this)).GetActiveDomains(inValue);
            return retVal.ActiveDomains;
        }
    }
}
