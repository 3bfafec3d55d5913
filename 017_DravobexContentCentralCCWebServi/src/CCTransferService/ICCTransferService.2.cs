/*
 * Declares the WCF service contracts for the transfer service. A base contract holds credential
 * tests, a nonce request, user-id lookups and a catch-all OPTIONS handler. A REST contract
 * inherits all of these and adds two POST uploads. Each upload takes its request object as JSON
 * text in the query string and the file content as the raw request body. Every operation is bound
 * to HTTP by a WebInvoke attribute with a fixed UriTemplate.
 */
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using O2S.Components.PDF4NET;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.NetExt;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService.MessageContracts;
using Dravobex.ContentCentral.CCWebServices.Services_20100101.DataContracts;

namespace Dravobex.ContentCentral.CCWebServices.Services_20100101.CCTransferService
{
    #region "CCTransferService Service Interfaces"

    /// <summary>
    /// The namespace differs from the REST contract's, which keeps the two contract names apart on
    /// the wire.
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/",
        Name = "ICCTransferService")]
    public interface ICCTransferServiceBase
    {
        /// <summary>
        /// The UriTemplate "*" matches any path, so an OPTIONS request sent to any operation's
        /// address lands here. Only this operation and GetUserIdForPassthroughActiveDirectoryUser
        /// declare the typed fault.
        /// </summary>
        [FaultContract(typeof(CCWebServiceFaultException))]
        [OperationContract(Name = "HandleCorsPreflightOptions")]
        [WebInvoke(Method = "OPTIONS", UriTemplate = "*")]
        void HandleCorsPreflightOptions();

        [OperationContract(Name = "TestCredentials")]
        [WebInvoke(Method = "POST", UriTemplate = "TestCredentials")]
        TestCredentialsResponse TestCredentials(TestCredentialsRequest req);

        [OperationContract(Name = "TestContentDirectorCredentials")]
        [WebInvoke(Method = "POST", UriTemplate = "TestContentDirectorCredentials")]
        TestContentDirectorCredentialsResponse TestContentDirectorCredentials(TestContentDirectorCredentialsRequest req);

        [OperationContract(Name = "GetContentDirectorAuthenticationNonce")]
        [WebInvoke(Method = "POST", UriTemplate = "GetContentDirectorAuthenticationNonce")]
        GetContentDirectorAuthenticationNonceResponse GetContentDirectorAuthenticationNonce(GetContentDirectorAuthenticationNonceRequest req);

        [OperationContract(Name = "GetAuthenticatedUserId")]
        [WebInvoke(Method = "POST", UriTemplate = "GetAuthenticatedUserId")]
        GetAuthenticatedUserIdResponse GetAuthenticatedUserId(GetAuthenticatedUserIdRequest req);

        [FaultContract(typeof(CCWebServiceFaultException))]
        [OperationContract(Name = "GetUserIdForPassthroughActiveDirectoryUser")]
        [WebInvoke(Method = "POST", UriTemplate = "GetUserIdForPassthroughActiveDirectoryUser")]
        GetUserIdForPassthroughActiveDirectoryUserResponse GetUserIdForPassthroughActiveDirectoryUser(GetUserIdForPassthroughActiveDirectoryUserRequest req);
    }

    /// <summary>
    /// Because this contract inherits the base contract, an implementing class must also provide
    /// every base operation.
    /// </summary>
    [ServiceContract(Namespace = "http://www.vendor.example/services/ContentCentral/2010/01/01/CCTransferService/Rest/",
        Name = "ICCTransferServiceRest")]
    public interface ICCTransferServiceRest : ICCTransferServiceBase
    {
        /// <summary>
        /// WCF takes a Stream parameter as the whole request body, so the rest of the request has
        /// to come from the URI; here it arrives as JSON in the req parameter.
        /// </summary>
        [OperationContract(Name = "CheckInDocumentRest")]
        [WebInvoke(Method = "POST", UriTemplate = "CheckInDocumentRest?req={requestObjectJson}")]
        CheckInDocumentResponse CheckInDocumentRest(
            string requestObjectJson, Stream Data);

        /// <summary>
        /// Follows the same pattern as CheckInDocumentRest: JSON request info in the query string,
        /// raw file bytes in the body.
        /// </summary>
        [OperationContract(Name = "UploadCaptureDocumentFileRest")]
        [WebInvoke(Method = "POST", UriTemplate = "UploadCaptureDocumentFileRest?req={requestObjectJson}")]
        UploadCaptureDocumentFileResponse UploadCaptureDocumentFileRest(
            string requestObjectJson, Stream Data);
    }

    #endregion
}
