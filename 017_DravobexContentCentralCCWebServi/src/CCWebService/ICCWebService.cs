/*
 * Declares the WCF web contract for the content service. It has one catch-all OPTIONS handler and
 * POST operations for credential checks, billing and QBO setup, IIS bindings and SSL certificates,
 * document retrieval and check-out, catalog and doc type lookups, user options, document capture
 * and domain listing. Each POST operation takes a single request message contract and returns a
 * single response contract. Every operation declares CCWebServiceFaultException as its fault. The
 * interface holds no state, and nothing in it orders or links related calls.
 */
namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService
{
  using System;
  using System.ServiceModel;
  using System.ServiceModel.Web;
  using Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts;

  /// <summary>
  /// The Name and Namespace are set explicitly instead of taken from the C# identifiers, so they
  /// are part of the wire contract. The default action URIs are built from this Namespace, the
  /// contract name and each operation name, so changing any of them changes what existing clients
  /// must send.
  /// </summary>
  [ServiceContract(Name = "ICCWebService",
    Namespace = "http://www.dravobex.com/services/ContentCentral/2010/01/01/CCWebService/")]
  public interface ICCWebService
  {
    /// <summary>
    /// This void handler uses UriTemplate "*", which matches any path, so an OPTIONS request for
    /// any POST route below is dispatched here instead of failing to match. It takes no input and
    /// returns no body.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "HandleCorsPreflightOptions")]
    [WebInvoke(Method = "OPTIONS", UriTemplate = "*")]
    void HandleCorsPreflightOptions();

    /// <summary>
    /// Every POST route repeats its operation name as its UriTemplate. Because Name and UriTemplate
    /// are explicit, renaming the C# method leaves both the action and the URL unchanged.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "TestCredentials")]
    [WebInvoke(Method = "POST", UriTemplate = "TestCredentials")]
    TestCredentialsResponse TestCredentials(TestCredentialsRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "TestContentDirectorCredentials")]
    [WebInvoke(Method = "POST", UriTemplate = "TestContentDirectorCredentials")]
    TestContentDirectorCredentialsResponse TestContentDirectorCredentials(
      TestContentDirectorCredentialsRequest req);

    /// <summary>
    /// This is a separate route from TestContentDirectorCredentials, and the contract itself passes
    /// nothing between the two calls.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetContentDirectorAuthenticationNonce")]
    [WebInvoke(Method = "POST", UriTemplate = "GetContentDirectorAuthenticationNonce")]
    GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(
      GetContentDirectorAuthenticationNonceRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetAuthenticatedUserId")]
    [WebInvoke(Method = "POST", UriTemplate = "GetAuthenticatedUserId")]
    GetAuthenticatedUserIdResponse GetAuthenticatedUserId(GetAuthenticatedUserIdRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetUserIdForPassthroughActiveDirectoryUser")]
    [WebInvoke(Method = "POST", UriTemplate = "GetUserIdForPassthroughActiveDirectoryUser")]
    GetUserIdForPassthroughActiveDirectoryUserResponse GetUserIdForPassthroughActiveDirectoryUser(
      GetUserIdForPassthroughActiveDirectoryUserRequest req);

    /// <summary>
    /// No WebInvoke here sets RequestFormat or ResponseFormat. Message format therefore follows the
    /// WCF default or whatever the endpoint's web behavior configures.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "EnableBilling")]
    [WebInvoke(Method = "POST", UriTemplate = "EnableBilling")]
    EnableBillingResponse EnableBilling(EnableBillingRequest req);
    
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "SetupExistingQBOIntegration")]
    [WebInvoke(Method = "POST", UriTemplate = "SetupExistingQBOIntegration")]
    SetupExistingQBOIntegrationResponse SetupExistingQBOIntegration(
      SetupExistingQBOIntegrationRequest req);
    
    /// <summary>
    /// Setting and removing IIS bindings are separate operations with separate request types, so a
    /// caller works with each through its own message contract.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "SetIISBindingForHostname")]
    [WebInvoke(Method = "POST", UriTemplate = "SetIISBindingForHostname")]
    SetIISBindingForHostnameResponse SetIISBindingForHostname(
      SetIISBindingForHostnameRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "RemoveIISBindingByProtocolAndPort")]
    [WebInvoke(Method = "POST", UriTemplate = "RemoveIISBindingByProtocolAndPort")]
    RemoveIISBindingByProtocolAndPortResponse RemoveIISBindingByProtocolAndPort(
      RemoveIISBindingByProtocolAndPortRequest req);

    /// <summary>
    /// Like the other POST operations, this leaves BodyStyle at its Bare default. That works only
    /// because there is exactly one parameter.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "ProvisionSSLCert")]
    [WebInvoke(Method = "POST", UriTemplate = "ProvisionSSLCert")]
    ProvisionSSLCertResponse ProvisionSSLCert(ProvisionSSLCertRequest req);

    /// <summary>
    /// With the Bare body style, the whole request body is deserialized as GetDocumentRequest.
    /// Adding a second parameter would require switching to a wrapped BodyStyle, or the service
    /// fails when it loads the contract.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetDocument")]
    [WebInvoke(Method = "POST", UriTemplate = "GetDocument")]
    GetDocumentResponse GetDocument(GetDocumentRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "CheckOutDocument")]
    [WebInvoke(Method = "POST", UriTemplate = "CheckOutDocument")]
    CheckOutDocumentResponse CheckOutDocument(CheckOutDocumentRequest req);

    /// <summary>
    /// This is a distinct route from ForceUndoCheckOutDocument, so the plain undo and the forced
    /// undo are chosen explicitly by the URL a client posts to.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "UndoCheckOutDocument")]
    [WebInvoke(Method = "POST", UriTemplate = "UndoCheckOutDocument")]
    UndoCheckOutDocumentResponse UndoCheckOutDocument(UndoCheckOutDocumentRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "ForceUndoCheckOutDocument")]
    [WebInvoke(Method = "POST", UriTemplate = "ForceUndoCheckOutDocument")]
    ForceUndoCheckOutDocumentResponse ForceUndoCheckOutDocument(
      ForceUndoCheckOutDocumentRequest req);

    /// <summary>
    /// The permission-filtered lookups below each take their own request type. No filtering
    /// parameter appears in the URL, because every UriTemplate here is a fixed path with no
    /// variables.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetCatalogsByPermission")]
    [WebInvoke(Method = "POST", UriTemplate = "GetCatalogsByPermission")]
    GetCatalogsByPermissionResponse GetCatalogsByPermission(GetCatalogsByPermissionRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetDocTypesByPermission")]
    [WebInvoke(Method = "POST", UriTemplate = "GetDocTypesByPermission")]
    GetDocTypesByPermissionResponse GetDocTypesByPermission(GetDocTypesByPermissionRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetDocTypeFields")]
    [WebInvoke(Method = "POST", UriTemplate = "GetDocTypeFields")]
    GetDocTypeFieldsResponse GetDocTypeFields(GetDocTypeFieldsRequest req);

    /// <summary>
    /// The long operation name is repeated verbatim in Name and UriTemplate, so the route string
    /// must stay in step with the name clients use.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetDocTypeFieldSelectiveFieldChoices")]
    [WebInvoke(Method = "POST", UriTemplate = "GetDocTypeFieldSelectiveFieldChoices")]
    GetDocTypeFieldSelectiveFieldChoicesResponse GetDocTypeFieldSelectiveFieldChoices(
      GetDocTypeFieldSelectiveFieldChoicesRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetFieldLookupDocumentFields")]
    [WebInvoke(Method = "POST", UriTemplate = "GetFieldLookupDocumentFields")]
    GetFieldLookupDocumentFieldsResponse GetFieldLookupDocumentFields(
      GetFieldLookupDocumentFieldsRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetUserOptions")]
    [WebInvoke(Method = "POST", UriTemplate = "GetUserOptions")]
    GetUserOptionsResponse GetUserOptions(GetUserOptionsRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetUserDefaultDocTypeForCatalog")]
    [WebInvoke(Method = "POST", UriTemplate = "GetUserDefaultDocTypeForCatalog")]
    GetUserDefaultDocTypeForCatalogResponse GetUserDefaultDocTypeForCatalog(
      GetUserDefaultDocTypeForCatalogRequest req);

    /// <summary>
    /// This is kept separate from GetDocTypeFieldSelectiveFieldChoices and has its own request and
    /// response contracts, so each choice lookup can change independently.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetDocTypeFieldFieldChoicesForDependentFields")]
    [WebInvoke(Method = "POST", UriTemplate = "GetDocTypeFieldFieldChoicesForDependentFields")]
    GetDocTypeFieldFieldChoicesForDependentFieldsResponse GetDocTypeFieldFieldChoicesForDependentFields(
      GetDocTypeFieldFieldChoicesForDependentFieldsRequest req);

    /// <summary>
    /// Begin, Cancel and Finish capture are three independent POST routes. Nothing in this
    /// interface carries state from one to the next, so any link between them has to travel inside
    /// their request and response messages.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "BeginCaptureDocument")]
    [WebInvoke(Method = "POST", UriTemplate = "BeginCaptureDocument")]
    BeginCaptureDocumentResponse BeginCaptureDocument(BeginCaptureDocumentRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "CancelCaptureDocument")]
    [WebInvoke(Method = "POST", UriTemplate = "CancelCaptureDocument")]
    CancelCaptureDocumentResponse CancelCaptureDocument(CancelCaptureDocumentRequest req);

    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "FinishCaptureDocument")]
    [WebInvoke(Method = "POST", UriTemplate = "FinishCaptureDocument")]
    FinishCaptureDocumentResponse FinishCaptureDocument(FinishCaptureDocumentRequest req);

    /// <summary>
    /// Even this listing call uses POST with a request body, like every operation here except the
    /// OPTIONS handler.
    /// </summary>
    [FaultContract(typeof(CCWebServiceFaultException))]
    [OperationContract(Name = "GetActiveDomains")]
    [WebInvoke(Method = "POST", UriTemplate = "GetActiveDomains")]
    GetActiveDomainsResponse GetActiveDomains(GetActiveDomainsRequest req);
  }
}
