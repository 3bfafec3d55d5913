using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetIISBindingForHostnameResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class SetIISBindingForHostnameResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public bool IsComplete;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveIISBindingByProtocolAndPortRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class RemoveIISBindingByProtocolAndPortRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public int Port;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveIISBindingByProtocolAndPortResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class RemoveIISBindingByProtocolAndPortResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public bool IsComplete;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProvisionSSLCertRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class ProvisionSSLCertRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public string EmailAddressForNotifications;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="ProvisionSSLCertResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class ProvisionSSLCertResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public bool IsComplete;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocumentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public Document Document;
        
        public GetDocumentResponse() {
        }
        
        public GetDocumentResponse(Document Document) {
            this.Document = Document;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckOutDocumentRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class CheckOutDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocumentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="CheckOutDocumentResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class CheckOutDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public CheckOutDocumentResult Result;
        
        public CheckOutDocumentResponse() {
        }
        
        public CheckOutDocumentResponse(CheckOutDocumentResult Result) {
            this.Result = Result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UndoCheckOutDocumentRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class UndoCheckOutDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocumentId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="UndoCheckOutDocumentResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class UndoCheckOutDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public UndoCheckOutDocumentResult Result;
        
        public UndoCheckOutDocumentResponse() {
        }
        
        public UndoCheckOutDocumentResponse(UndoCheckOutDocumentResult Result) {
            this.Result = Result;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ForceUndoCheckOutDocumentRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class ForceUndoCheckOutDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocumentId;
        
        public ForceUndoCheckOutDocumentRequest() {
        }
        
        public ForceUndoCheckOutDocumentRequest(System.Guid DocumentId) {
            this.DocumentId = DocumentId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ForceUndoCheckOutDocumentResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class ForceUndoCheckOutDocumentResponse {
        
        public ForceUndoCheckOutDocumentResponse() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCatalogsByPermissionRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetCatalogsByPermissionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public DocTypePermission DocTypePermission;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCatalogsByPermissionResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetCatalogsByPermissionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public Catalog[] Catalogs;
        
        public GetCatalogsByPermissionResponse() {
        }
        
        public GetCatalogsByPermissionResponse(Catalog[] Catalogs) {
            this.Catalogs = Catalogs;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypesByPermissionRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetDocTypesByPermissionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid CatalogId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public DocTypePermission DocTypePermission;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=2)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypesByPermissionResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetDocTypesByPermissionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public DocType[] DocTypes;
        
        public GetDocTypesByPermissionResponse() {
        }
        
        public GetDocTypesByPermissionResponse(DocType[] DocTypes) {
            this.DocTypes = DocTypes;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldsRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetDocTypeFieldsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocTypeId;
        
        public GetDocTypeFieldsRequest() {
        }
        
        public GetDocTypeFieldsRequest(System.Guid DocTypeId) {
            this.DocTypeId = DocTypeId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldsResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetDocTypeFieldsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public DocTypeField[] DocTypeFields;
        
        public GetDocTypeFieldsResponse() {
        }
        
        public GetDocTypeFieldsResponse(DocTypeField[] DocTypeFields) {
            this.DocTypeFields = DocTypeFields;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldSelectiveFieldChoicesRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetDocTypeFieldSelectiveFieldChoicesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocTypeFieldId;
        
        public GetDocTypeFieldSelectiveFieldChoicesRequest() {
        }
        
        public GetDocTypeFieldSelectiveFieldChoicesRequest(System.Guid DocTypeFieldId) {
            this.DocTypeFieldId = DocTypeFieldId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldSelectiveFieldChoicesResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetDocTypeFieldSelectiveFieldChoicesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public DocTypeFieldSelectiveFieldChoices[] DocTypeFields;
        
        public GetDocTypeFieldSelectiveFieldChoicesResponse() {
        }
        
        public GetDocTypeFieldSelectiveFieldChoicesResponse(DocTypeFieldSelectiveFieldChoices[] DocTypeFields) {
            this.DocTypeFields = DocTypeFields;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFieldLookupDocumentFieldsRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetFieldLookupDocumentFieldsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocTypeId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetFieldLookupDocumentFieldsResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetFieldLookupDocumentFieldsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public DocumentField[][] FieldsArray;
        
        public GetFieldLookupDocumentFieldsResponse() {
        }
        
        public GetFieldLookupDocumentFieldsResponse(DocumentField[][] FieldsArray) {
            this.FieldsArray = FieldsArray;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserOptionsRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetUserOptionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid UserId;
        
        public GetUserOptionsRequest() {
        }
        
        public GetUserOptionsRequest(System.Guid UserId) {
            this.UserId = UserId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserOptionsResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetUserOptionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public UserOptions UserOptions;
        
        public GetUserOptionsResponse() {
        }
        
        public GetUserOptionsResponse(UserOptions UserOptions) {
            this.UserOptions = UserOptions;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserDefaultDocTypeForCatalogRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetUserDefaultDocTypeForCatalogRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid CatalogId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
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
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserDefaultDocTypeForCatalogResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetUserDefaultDocTypeForCatalogResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public UserDefaultDocType UserDefaultDocTypes;
        
        public GetUserDefaultDocTypeForCatalogResponse() {
        }
        
        public GetUserDefaultDocTypeForCatalogResponse(UserDefaultDocType UserDefaultDocTypes) {
            this.UserDefaultDocTypes = UserDefaultDocTypes;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldFieldChoicesForDependentFieldsRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetDocTypeFieldFieldChoicesForDependentFieldsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid DocTypeFieldId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public string ParentTriggerValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=2)]
        public string TriggerValue;
        
        public GetDocTypeFieldFieldChoicesForDependentFieldsRequest() {
        }
        
        public GetDocTypeFieldFieldChoicesForDependentFieldsRequest(System.Guid DocTypeFieldId, string ParentTriggerValue, string TriggerValue) {
            this.DocTypeFieldId = DocTypeFieldId;
            this.ParentTriggerValue = ParentTriggerValue;
            this.TriggerValue = TriggerValue;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldFieldChoicesForDependentFieldsResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class GetDocTypeFieldFieldChoicesForDependentFieldsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public DocTypeFieldFieldChoices[] FieldChoices;
        
        public GetDocTypeFieldFieldChoicesForDependentFieldsResponse() {
        }
        
        public GetDocTypeFieldFieldChoicesForDependentFieldsResponse(DocTypeFieldFieldChoices[] FieldChoices) {
            this.FieldChoices = FieldChoices;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginCaptureDocumentRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class BeginCaptureDocumentRequest {
        
        public BeginCaptureDocumentRequest() {
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginCaptureDocumentResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class BeginCaptureDocumentResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid ReservedDocumentId;
        
        public BeginCaptureDocumentResponse() {
        }
        
        public BeginCaptureDocumentResponse(System.Guid ReservedDocumentId) {
            this.ReservedDocumentId = ReservedDocumentId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CancelCaptureDocumentRequest", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class CancelCaptureDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Guid ReservedDocumentId;
        
        public CancelCaptureDocumentRequest() {
        }
        
        public CancelCaptureDocumentRequest(System.Guid ReservedDocumentId) {
            this.ReservedDocumentId = ReservedDocumentId;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CancelCaptureDocumentResponse", WrapperNamespace="http://www.contentcentral.example/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public partial class CancelCaptureDocumentResponse {
        
        public CancelCaptureDocumentResponse() {
        }
    }
}
