/*
 * Declares the client-side message contracts that the service proxy's requests and responses use.
 * Most classes derive from the server's contract type of the same name through the Server alias
 * and declare no members of their own, so the body parts and their order come from the server type
 * and both sides serialize the same shape. Each MessageContractAttribute sets WrapperName, the
 * element that wraps the message body in the SOAP envelope, so a renamed wrapper no longer matches
 * the messages the service sends or expects. The two CORS preflight contracts have no base type
 * and carry an empty body.
 */
using Server = Dravobex.ContentCentral.CCWebServices.Services_20100101.CCWebService.MessageContracts;

namespace Dravobex.ContentCentral.WebUI.CCServiceClients.CCWebService {
    // Client message contracts that the proxy names but does not carry: the server's own contracts (017), under the proxy's names.
    [System.ServiceModel.MessageContractAttribute(WrapperName="HandleCorsPreflightOptions")] public class HandleCorsPreflightOptionsRequest { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="HandleCorsPreflightOptionsResponse")] public class HandleCorsPreflightOptionsResponse { }
    /// <summary>
    /// Inside this namespace the bare name TestCredentialsRequest means this subclass, and the
    /// server type is reached only through the Server alias. Because the subclass derives from the
    /// server type, an instance can be passed wherever the server type is expected.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestCredentialsRequest")] public class TestCredentialsRequest : Server.TestCredentialsRequest { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestCredentialsResponse")] public class TestCredentialsResponse : Server.TestCredentialsResponse { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestContentDirectorCredentialsRequest")] public class TestContentDirectorCredentialsRequest : Server.TestContentDirectorCredentialsRequest { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="TestContentDirectorCredentialsResponse")] public class TestContentDirectorCredentialsResponse : Server.TestContentDirectorCredentialsResponse { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetContentDirectorAuthenticationNonceRequest")] public class GetContentDirectorAuthenticationNonceRequest : Server.GetContentDirectorAuthenticationNonceRequest { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetContentDirectorAuthenticationNonceResponse")] public class GetContentDirectorAuthenticationNonceResponse : Server.GetContentDirectorAuthenticationNonceResponse { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticatedUserIdRequest")] public class GetAuthenticatedUserIdRequest : Server.GetAuthenticatedUserIdRequest { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAuthenticatedUserIdResponse")] public class GetAuthenticatedUserIdResponse : Server.GetAuthenticatedUserIdResponse { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserIdForPassthroughActiveDirectoryUserRequest")] public class GetUserIdForPassthroughActiveDirectoryUserRequest : Server.GetUserIdForPassthroughActiveDirectoryUserRequest { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserIdForPassthroughActiveDirectoryUserResponse")] public class GetUserIdForPassthroughActiveDirectoryUserResponse : Server.GetUserIdForPassthroughActiveDirectoryUserResponse { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="EnableBillingRequest")] public class EnableBillingRequest : Server.EnableBillingRequest { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="EnableBillingResponse")] public class EnableBillingResponse : Server.EnableBillingResponse { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetupExistingQBOIntegrationRequest")] public class SetupExistingQBOIntegrationRequest : Server.SetupExistingQBOIntegrationRequest { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetupExistingQBOIntegrationResponse")] public class SetupExistingQBOIntegrationResponse : Server.SetupExistingQBOIntegrationResponse { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="SetIISBindingForHostnameRequest")] public class SetIISBindingForHostnameRequest : Server.SetIISBindingForHostnameRequest { }
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActiveDomainsRequest")] public class GetActiveDomainsRequest : Server.GetActiveDomainsRequest { }
    /// <summary>
    /// A response contract whose body parts all come from the server type; only the wrapper name is
    /// set here.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="FinishCaptureDocumentResponse")] public class FinishCaptureDocumentResponse : Server.FinishCaptureDocumentResponse { }
}
