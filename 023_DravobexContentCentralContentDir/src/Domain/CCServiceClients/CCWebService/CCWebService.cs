#pragma warning disable 1591

namespace Dravobex.ContentCentral.ContentDirector.Domain.CCServiceClients.CCWebService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ForceUndoCheckOutDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class ForceUndoCheckOutDocumentResponse {
        
        public ForceUndoCheckOutDocumentResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCatalogsByPermissionResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetCatalogsByPermissionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Collections.Generic.List<Catalog> Catalogs;
        
        public GetCatalogsByPermissionResponse() {
        }
        
        public GetCatalogsByPermissionResponse(System.Collections.Generic.List<Catalog> Catalogs) {
            this.Catalogs = Catalogs;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypesByPermissionResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetDocTypesByPermissionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Collections.Generic.List<DocType> DocTypes;
        
        public GetDocTypesByPermissionResponse() {
        }
        
        public GetDocTypesByPermissionResponse(System.Collections.Generic.List<DocType> DocTypes) {
            this.DocTypes = DocTypes;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocTypeFieldsResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class GetDocTypeFieldsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public System.Collections.Generic.List<DocTypeField> DocTypeFields;
        
        public GetDocTypeFieldsResponse() {
        }
        
        public GetDocTypeFieldsResponse(System.Collections.Generic.List<DocTypeField> DocTypeFields) {
            this.DocTypeFields = DocTypeFields;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginCaptureDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class BeginCaptureDocumentRequest {
        
        public BeginCaptureDocumentRequest() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CancelCaptureDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class CancelCaptureDocumentResponse {
        
        public CancelCaptureDocumentResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinishCaptureDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class FinishCaptureDocumentRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
        public CaptureDestination Destination;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=1)]
        public System.Guid DocTypeId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=2)]
        public System.Collections.Generic.List<DocumentField> Fields;
        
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
        
        public FinishCaptureDocumentRequest(CaptureDestination Destination, System.Guid DocTypeId, System.Collections.Generic.List<DocumentField> Fields, string FileNameOverride, string FolderOverride, string Name, CaptureProcessingType ProcessingType, System.Guid ReservedDocumentId, System.Guid UserId) {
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
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinishCaptureDocumentResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
    public class FinishCaptureDocumentResponse {
        
        public FinishCaptureDocumentResponse() {
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class CCWebServiceClient : System.ServiceModel.ClientBase<ICCWebService>, ICCWebService {
        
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
        
        public TestCredentialsResponse TestCredentials(TestCredentialsRequest request) {
            return base.Channel.TestCredentials(request);
        }
        
        public TestContentDirectorCredentialsResponse TestContentDirectorCredentials(TestContentDirectorCredentialsRequest request) {
            return base.Channel.TestContentDirectorCredentials(request);
        }
        
        public GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(GetContentDirectorAuthenticationNonceRequest request) {
            return base.Channel.GetContentDirectorAuthenticationNonce(request);
        }
        
        public GetAuthenticatedUserIdResponse GetAuthenticatedUserId(GetAuthenticatedUserIdRequest request) {
            return base.Channel.GetAuthenticatedUserId(request);
        }
        
        public GetDocumentResponse GetDocument(GetDocumentRequest request) {
            return base.Channel.GetDocument(request);
        }
        
        public CheckOutDocumentResponse CheckOutDocument(CheckOutDocumentRequest request) {
            return base.Channel.CheckOutDocument(request);
        }
        
        public UndoCheckOutDocumentResponse UndoCheckOutDocument(UndoCheckOutDocumentRequest request) {
            return base.Channel.UndoCheckOutDocument(request);
        }
        
        public ForceUndoCheckOutDocumentResponse ForceUndoCheckOutDocument(ForceUndoCheckOutDocumentRequest request) {
            return base.Channel.ForceUndoCheckOutDocument(request);
        }
        
        public GetCatalogsByPermissionResponse GetCatalogsByPermission(GetCatalogsByPermissionRequest request) {
            return base.Channel.GetCatalogsByPermission(request);
        }
        
        public GetDocTypesByPermissionResponse GetDocTypesByPermission(GetDocTypesByPermissionRequest request) {
            return base.Channel.GetDocTypesByPermission(request);
        }
        
        public GetDocTypeFieldsResponse GetDocTypeFields(GetDocTypeFieldsRequest request) {
            return base.Channel.GetDocTypeFields(request);
        }
        
        public BeginCaptureDocumentResponse BeginCaptureDocument(BeginCaptureDocumentRequest request) {
            return base.Channel.BeginCaptureDocument(request);
        }
        
        public CancelCaptureDocumentResponse CancelCaptureDocument(CancelCaptureDocumentRequest request) {
            return base.Channel.CancelCaptureDocument(request);
        }
        
        public FinishCaptureDocumentResponse FinishCaptureDocument(FinishCaptureDocumentRequest request) {
            return base.Channel.FinishCaptureDocument(request);
        }
    }
}
