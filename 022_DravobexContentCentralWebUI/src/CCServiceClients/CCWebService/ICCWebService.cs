// This code is auto-generated!
// Any changes made directly to this file will be lost the next time it is regenerated

using System;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Threading.Tasks;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService
{
	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
	[System.ServiceModel.MessageContractAttribute(WrapperName="FinishCaptureDocumentRequest", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
	public class FinishCaptureDocumentRequest
	{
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

		public FinishCaptureDocumentRequest()
		{
		}

		public FinishCaptureDocumentRequest(CaptureDestination Destination, System.Guid DocTypeId, DocumentField[] Fields, string FileNameOverride, string FolderOverride, string Name, CaptureProcessingType ProcessingType, System.Guid ReservedDocumentId, System.Guid UserId)
		{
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

	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
	[System.ServiceModel.MessageContractAttribute(WrapperName="GetActiveDomainsResponse", WrapperNamespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", IsWrapped=true)]
	public class GetActiveDomainsResponse
	{
		[System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/", Order=0)]
		public string[] ActiveDomains;

		public GetActiveDomainsResponse()
		{
		}

		public GetActiveDomainsResponse(string[] ActiveDomains)
		{
			this.ActiveDomains = ActiveDomains;
		}
	}

	[System.Diagnostics.DebuggerStepThrough()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
	public class CCWebServiceClient : System.ServiceModel.ClientBase<ICCWebService>, ICCWebService
	{
		public CCWebServiceClient()
		{
		}

		public CCWebServiceClient(string endpointConfigurationName) : 
				base(endpointConfigurationName)
		{
		}

		public CCWebServiceClient(string endpointConfigurationName, string remoteAddress) : 
				base(endpointConfigurationName, remoteAddress)
		{
		}

		public CCWebServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(endpointConfigurationName, remoteAddress)
		{
		}

		public CCWebServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
				base(binding, remoteAddress)
		{
		}

		public HandleCorsPreflightOptionsResponse HandleCorsPreflightOptions(HandleCorsPreflightOptionsRequest request)
		{
			return base.Channel.HandleCorsPreflightOptions(request);
		}

		public System.Threading.Tasks.Task<HandleCorsPreflightOptionsResponse> HandleCorsPreflightOptionsAsync(HandleCorsPreflightOptionsRequest request)
		{
			return base.Channel.HandleCorsPreflightOptionsAsync(request);
		}

		public TestCredentialsResponse TestCredentials(TestCredentialsRequest request)
		{
			return base.Channel.TestCredentials(request);
		}

		public System.Threading.Tasks.Task<TestCredentialsResponse> TestCredentialsAsync(TestCredentialsRequest request)
		{
			return base.Channel.TestCredentialsAsync(request);
		}

		public TestContentDirectorCredentialsResponse TestContentDirectorCredentials(TestContentDirectorCredentialsRequest request)
		{
			return base.Channel.TestContentDirectorCredentials(request);
		}

		public System.Threading.Tasks.Task<TestContentDirectorCredentialsResponse> TestContentDirectorCredentialsAsync(TestContentDirectorCredentialsRequest request)
		{
			return base.Channel.TestContentDirectorCredentialsAsync(request);
		}

		public GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(GetContentDirectorAuthenticationNonceRequest request)
		{
			return base.Channel.GetContentDirectorAuthenticationNonce(request);
		}

		public System.Threading.Tasks.Task<GetContentDirectorAuthenticationNonceResponse> GetContentDirectorAuthenticationNonceAsync(GetContentDirectorAuthenticationNonceRequest request)
		{
			return base.Channel.GetContentDirectorAuthenticationNonceAsync(request);
		}

		public GetAuthenticatedUserIdResponse GetAuthenticatedUserId(GetAuthenticatedUserIdRequest request)
		{
			return base.Channel.GetAuthenticatedUserId(request);
		}

		public System.Threading.Tasks.Task<GetAuthenticatedUserIdResponse> GetAuthenticatedUserIdAsync(GetAuthenticatedUserIdRequest request)
		{
			return base.Channel.GetAuthenticatedUserIdAsync(request);
		}

		public GetUserIdForPassthroughActiveDirectoryUserResponse GetUserIdForPassthroughActiveDirectoryUser(GetUserIdForPassthroughActiveDirectoryUserRequest request)
		{
			return base.Channel.GetUserIdForPassthroughActiveDirectoryUser(request);
		}

		public System.Threading.Tasks.Task<GetUserIdForPassthroughActiveDirectoryUserResponse> GetUserIdForPassthroughActiveDirectoryUserAsync(GetUserIdForPassthroughActiveDirectoryUserRequest request)
		{
			return base.Channel.GetUserIdForPassthroughActiveDirectoryUserAsync(request);
		}

		public EnableBillingResponse EnableBilling(EnableBillingRequest request)
		{
			return base.Channel.EnableBilling(request);
		}

		public System.Threading.Tasks.Task<EnableBillingResponse> EnableBillingAsync(EnableBillingRequest request)
		{
			return base.Channel.EnableBillingAsync(request);
		}

		public SetupExistingQBOIntegrationResponse SetupExistingQBOIntegration(SetupExistingQBOIntegrationRequest request)
		{
			return base.Channel.SetupExistingQBOIntegration(request);
		}

		public System.Threading.Tasks.Task<SetupExistingQBOIntegrationResponse> SetupExistingQBOIntegrationAsync(SetupExistingQBOIntegrationRequest request)
		{
			return base.Channel.SetupExistingQBOIntegrationAsync(request);
		}

		public SetIISBindingForHostnameResponse SetIISBindingForHostname(SetIISBindingForHostnameRequest request)
		{
			return base.Channel.SetIISBindingForHostname(request);
		}

		public System.Threading.Tasks.Task<SetIISBindingForHostnameResponse> SetIISBindingForHostnameAsync(SetIISBindingForHostnameRequest request)
		{
			return base.Channel.SetIISBindingForHostnameAsync(request);
		}

		public RemoveIISBindingByProtocolAndPortResponse RemoveIISBindingByProtocolAndPort(RemoveIISBindingByProtocolAndPortRequest request)
		{
			return base.Channel.RemoveIISBindingByProtocolAndPort(request);
		}

		public System.Threading.Tasks.Task<RemoveIISBindingByProtocolAndPortResponse> RemoveIISBindingByProtocolAndPortAsync(RemoveIISBindingByProtocolAndPortRequest request)
		{
			return base.Channel.RemoveIISBindingByProtocolAndPortAsync(request);
		}

		public ProvisionSSLCertResponse ProvisionSSLCert(ProvisionSSLCertRequest request)
		{
			return base.Channel.ProvisionSSLCert(request);
		}

		public System.Threading.Tasks.Task<ProvisionSSLCertResponse> ProvisionSSLCertAsync(ProvisionSSLCertRequest request)
		{
			return base.Channel.ProvisionSSLCertAsync(request);
		}

		public GetDocumentResponse GetDocument(GetDocumentRequest request)
		{
			return base.Channel.GetDocument(request);
		}

		public System.Threading.Tasks.Task<GetDocumentResponse> GetDocumentAsync(GetDocumentRequest request)
		{
			return base.Channel.GetDocumentAsync(request);
		}

		public CheckOutDocumentResponse CheckOutDocument(CheckOutDocumentRequest request)
		{
			return base.Channel.CheckOutDocument(request);
		}

		public System.Threading.Tasks.Task<CheckOutDocumentResponse> CheckOutDocumentAsync(CheckOutDocumentRequest request)
		{
			return base.Channel.CheckOutDocumentAsync(request);
		}

		public UndoCheckOutDocumentResponse UndoCheckOutDocument(UndoCheckOutDocumentRequest request)
		{
			return base.Channel.UndoCheckOutDocument(request);
		}

		public System.Threading.Tasks.Task<UndoCheckOutDocumentResponse> UndoCheckOutDocumentAsync(UndoCheckOutDocumentRequest request)
		{
			return base.Channel.UndoCheckOutDocumentAsync(request);
		}

		public ForceUndoCheckOutDocumentResponse ForceUndoCheckOutDocument(ForceUndoCheckOutDocumentRequest request)
		{
			return base.Channel.ForceUndoCheckOutDocument(request);
		}

		public System.Threading.Tasks.Task<ForceUndoCheckOutDocumentResponse> ForceUndoCheckOutDocumentAsync(ForceUndoCheckOutDocumentRequest request)
		{
			return base.Channel.ForceUndoCheckOutDocumentAsync(request);
		}

		public GetCatalogsByPermissionResponse GetCatalogsByPermission(GetCatalogsByPermissionRequest request)
		{
			return base.Channel.GetCatalogsByPermission(request);
		}

		public System.Threading.Tasks.Task<GetCatalogsByPermissionResponse> GetCatalogsByPermissionAsync(GetCatalogsByPermissionRequest request)
		{
			return base.Channel.GetCatalogsByPermissionAsync(request);
		}

		public GetDocTypesByPermissionResponse GetDocTypesByPermission(GetDocTypesByPermissionRequest request)
		{
			return base.Channel.GetDocTypesByPermission(request);
		}

		public System.Threading.Tasks.Task<GetDocTypesByPermissionResponse> GetDocTypesByPermissionAsync(GetDocTypesByPermissionRequest request)
		{
			return base.Channel.GetDocTypesByPermissionAsync(request);
		}

		public GetDocTypeFieldsResponse GetDocTypeFields(GetDocTypeFieldsRequest request)
		{
			return base.Channel.GetDocTypeFields(request);
		}

		public System.Threading.Tasks.Task<GetDocTypeFieldsResponse> GetDocTypeFieldsAsync(GetDocTypeFieldsRequest request)
		{
			return base.Channel.GetDocTypeFieldsAsync(request);
		}

		public GetDocTypeFieldSelectiveFieldChoicesResponse GetDocTypeFieldSelectiveFieldChoices(GetDocTypeFieldSelectiveFieldChoicesRequest request)
		{
			return base.Channel.GetDocTypeFieldSelectiveFieldChoices(request);
		}

		public System.Threading.Tasks.Task<GetDocTypeFieldSelectiveFieldChoicesResponse> GetDocTypeFieldSelectiveFieldChoicesAsync(GetDocTypeFieldSelectiveFieldChoicesRequest request)
		{
			return base.Channel.GetDocTypeFieldSelectiveFieldChoicesAsync(request);
		}

		public GetFieldLookupDocumentFieldsResponse GetFieldLookupDocumentFields(GetFieldLookupDocumentFieldsRequest request)
		{
			return base.Channel.GetFieldLookupDocumentFields(request);
		}

		public System.Threading.Tasks.Task<GetFieldLookupDocumentFieldsResponse> GetFieldLookupDocumentFieldsAsync(GetFieldLookupDocumentFieldsRequest request)
		{
			return base.Channel.GetFieldLookupDocumentFieldsAsync(request);
		}

		public GetUserOptionsResponse GetUserOptions(GetUserOptionsRequest request)
		{
			return base.Channel.GetUserOptions(request);
		}

		public System.Threading.Tasks.Task<GetUserOptionsResponse> GetUserOptionsAsync(GetUserOptionsRequest request)
		{
			return base.Channel.GetUserOptionsAsync(request);
		}

		public GetUserDefaultDocTypeForCatalogResponse GetUserDefaultDocTypeForCatalog(GetUserDefaultDocTypeForCatalogRequest request)
		{
			return base.Channel.GetUserDefaultDocTypeForCatalog(request);
		}

		public System.Threading.Tasks.Task<GetUserDefaultDocTypeForCatalogResponse> GetUserDefaultDocTypeForCatalogAsync(GetUserDefaultDocTypeForCatalogRequest request)
		{
			return base.Channel.GetUserDefaultDocTypeForCatalogAsync(request);
		}

		public GetDocTypeFieldFieldChoicesForDependentFieldsResponse GetDocTypeFieldFieldChoicesForDependentFields(GetDocTypeFieldFieldChoicesForDependentFieldsRequest request)
		{
			return base.Channel.GetDocTypeFieldFieldChoicesForDependentFields(request);
		}

		public System.Threading.Tasks.Task<GetDocTypeFieldFieldChoicesForDependentFieldsResponse> GetDocTypeFieldFieldChoicesForDependentFieldsAsync(GetDocTypeFieldFieldChoicesForDependentFieldsRequest request)
		{
			return base.Channel.GetDocTypeFieldFieldChoicesForDependentFieldsAsync(request);
		}

		public BeginCaptureDocumentResponse BeginCaptureDocument(BeginCaptureDocumentRequest request)
		{
			return base.Channel.BeginCaptureDocument(request);
		}

		public System.Threading.Tasks.Task<BeginCaptureDocumentResponse> BeginCaptureDocumentAsync(BeginCaptureDocumentRequest request)
		{
			return base.Channel.BeginCaptureDocumentAsync(request);
		}

		public CancelCaptureDocumentResponse CancelCaptureDocument(CancelCaptureDocumentRequest request)
		{
			return base.Channel.CancelCaptureDocument(request);
		}

		public System.Threading.Tasks.Task<CancelCaptureDocumentResponse> CancelCaptureDocumentAsync(CancelCaptureDocumentRequest request)
		{
			return base.Channel.CancelCaptureDocumentAsync(request);
		}

		public FinishCaptureDocumentResponse FinishCaptureDocument(FinishCaptureDocumentRequest request)
		{
			return base.Channel.FinishCaptureDocument(request);
		}

		public System.Threading.Tasks.Task<FinishCaptureDocumentResponse> FinishCaptureDocumentAsync(FinishCaptureDocumentRequest request)
		{
			return base.Channel.FinishCaptureDocumentAsync(request);
		}

		public GetActiveDomainsResponse GetActiveDomains(GetActiveDomainsRequest request)
		{
			return base.Channel.GetActiveDomains(request);
		}

		public System.Threading.Tasks.Task<GetActiveDomainsResponse> GetActiveDomainsAsync(GetActiveDomainsRequest request)
		{
			return base.Channel.GetActiveDomainsAsync(request);
		}
	}
}
