/*
 * Finds the pending signing request a signed-in user should open for a given document and returns
 * the owner signing page URL for it. It loads the user's unsubmitted signatories for that
 * document, then skips any the user does not own, whose current document has a different id or no
 * DocTypeId, or that the document-limiting field policy blocks. The first signatory that passes
 * all of these must also pass the pending and turn checks. If none pass, the result is a 404.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.Signatures;
using System;
using System.Net;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    [RoutePrefix("api/react/signature-entry")]
    public sealed class SignatureEntryController : ReactApiController
    {
        [HttpGet, Route("document/{documentId:guid}")]
        public IHttpActionResult ResolveDocument(Guid documentId)
        {
            try
            {
                var user = GetCurrentUser();
                // Without a current user, nothing is loaded and a 401-style error is returned.
                if (user == null) { return UnauthorizedError("Unauthorized"); }
                var signatories = new SignatureSessionSignatoryCollection();
                signatories.LoadForUnsubmittedSessionsByUserPaged(
                    user.Id.Value, documentId, 1, 1,
                    DocTypeFieldDataType.Date,
                    new SignatureSession().es.Source, "CreatedUtc",
                    null, true, null, null, Array.Empty<EntitySpaces.Interfaces.esQueryItem>());
                foreach (var signatory in signatories)
                {
                    var session = signatory.UpToSignatureSessionBySignatureSessionId;
                    var document = session?.LoadCurrentDocumentForSigning();
                    if (!QueuesController.UserOwnsSignatory(user, signatory)
                        || document?.Id != documentId
                        || document.DocTypeId == null
                        || !DocumentLimitingFieldAccessPolicy.AllowsDocument(user, documentId, document.DocTypeId.Value))
                    {
                        continue;
                    }
                    // A failed pending or turn check throws instead of continuing, so the first
                    // matching signatory decides the outcome.
                    RegularSignatureSubmissionService.EnsurePending(signatory, session);
                    ExternalSigningController.EnsureWorkflow(signatory.Id.Value);
                    return Success(new
                    {
                        destination = ExternalSigningController.OwnerDestination(signatory.Id.Value)
                    });
                }
                return NotFoundError("No pending signature request is available for this document.");
            }
            catch (RegularSignatureSubmissionException ex)
            {
                // Submission errors keep their own code and status.
                return Error(ex.Code, ex.Message, ex.Status);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Unexpected errors are logged and reported as a 400 with SIGNING_UNAVAILABLE.
                return Error("SIGNING_UNAVAILABLE", "The signature request could not be opened.", HttpStatusCode.BadRequest);
            }
        }
    }
}
