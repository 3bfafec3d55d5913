/*
 * Runs the email-link signing flow for external signatories, using a grant handle instead of a
 * signed-in account. Exchange turns a signing link's query string into one of two results: a
 * signed-in owner gets the owner signing page URL, and an email signatory gets a newly issued
 * grant handle. Details, Page, Submit and Close all go through Authorize, which reads the grant,
 * checks CSRF on mutations, reloads the signatory, session and document, re-checks the grant
 * against them and confirms it is this signatory's turn. Details, Page and Submit pin the grant's
 * document version and content revision, so a document changed after the link was opened gives a
 * conflict. Every failure becomes a coded error response through Failure.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.Security;
using Dravobex.ContentCentral.WebUI.Signatures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    [RoutePrefix("api/react/external-signing")]
    [LicenseGateApiFilter]
    [ExternalSigningRequestFilter]
    public sealed class ExternalSigningController : ApiController
    {
        /// <summary>
        /// Needs no grant. It is the only action that can create one.
        /// </summary>
        [HttpPost, Route("exchange")]
        public IHttpActionResult Exchange([FromBody] ExchangeRequest request)
        {
            return Execute(() =>
            {
                // A missing, invalid or oversized query fails with the same Unavailable error as
                // an unknown signatory. Queries longer than 4096 characters are rejected before
                // they are parsed.
                if (!ModelState.IsValid || request == null || request.Query == null || request.Query.Length > 4096)
                {
                    throw ExternalSigningGrant.Unavailable();
                }
                // TrimStart lets both "?x=1" and "x=1" parse the same way.
                var query = HttpUtility.ParseQueryString(request.Query.TrimStart('?'));
                var signatoryId = KeyValueUtility.GetSignatureSessionSignatoryGuidFromCollection(query);
                // An absent or all-zero signatory id is treated as an unknown link.
                if (!signatoryId.HasValue || signatoryId.Value == Guid.Empty)
                {
                    throw ExternalSigningGrant.Unavailable();
                }
                SignatureSessionSignatory signatory;
                SignatureSession session;
                Document document;
                Load(signatoryId.Value, out signatory, out session, out document);
                // A signatory who fails the pending check stops here, before any grant is issued.
                RegularSignatureSubmissionService.EnsurePending(signatory, session);
                // The entry kind comes from whether the signatory has a user account, their email,
                // when the session was created, and the current time.
                var entry = ExternalSigningPolicy.ResolveEntry(signatory.UserId.HasValue, signatory.Email, session.CreatedUtc, DateTime.UtcNow);
                if (entry == ExternalSigningEntryKind.Authenticated)
                {
                    // Authenticated signatories get no grant. They are sent to the owner signing
                    // page.
                    return new { kind = "authenticated", destination = OwnerDestination(signatoryId.Value) };
                }
                // Any kind other than Authenticated or EmailGrant ends as Unavailable.
                if (entry != ExternalSigningEntryKind.EmailGrant)
                {
                    throw ExternalSigningGrant.Unavailable();
                }
                // The email-session and turn checks both run before Issue, so if either throws, no
                // grant is created.
                ExternalSigningGrant.EnsureEmailSession(signatory, session, DateTime.UtcNow);
                EnsureWorkflow(signatoryId.Value);
                var grant = ExternalSigningGrant.Issue(HttpContext.Current, signatory, session, document);
                // The handle returned here is the {handle} route value for every later call.
                return new { kind = "external", destination = grant.Handle };
            });
        }

        /// <summary>
        /// Read-only, so Authorize skips the CSRF check.
        /// </summary>
        [HttpGet, Route("{handle}/details")]
        public IHttpActionResult Details(string handle)
        {
            return Execute(() =>
            {
                SignatureSessionSignatory signatory;
                SignatureSession session;
                Document document;
                var grant = Authorize(handle, false, out signatory, out session, out document);
                // The revision recorded in the grant must still match the current major version's
                // file. A mismatch becomes a SIGNING_DOCUMENT_CHANGED conflict.
                if (!SignatureSourceContent.MatchesRevision(
                    grant.ContentRevision,
                    SignatureSourceContent.GetRevision(document.CurrentVersionMajor.GetDocPath())))
                {
                    throw DocumentChanged();
                }
                SignatureSession.ValidateRegularSigningSource(
                    grant.SessionId,
                    grant.DocumentVersionId,
                    grant.ContentRevision);
                // The page count in the response is the length of this file list.
                var files = SignatureHelper.GetRegularSessionPageFiles(session, grant.DocumentVersionId, grant.ContentRevision);
                // Reloads the records and re-runs the grant and turn checks after the page files
                // are resolved. The rebound session is the one used for the signature load and
                // MinimumRequired below.
                Load(grant.SignatoryId, out signatory, out session, out document);
                grant.Authorize(signatory, session, document);
                EnsureWorkflow(grant.SignatoryId);
                var signatures = new SignatureSessionSignatorySignatureCollection();
                signatures.LoadForSignatureSession(session.Id.Value);
                var dtos = new List<SigningSignatureDto>();
                // A single timestamp feeds every date preview, ServerDate and DatePreviews, so
                // they all agree.
                var preparedAtUtc = DateTime.Now;
                foreach (var signature in signatures)
                {
                    string datePreview;
                    // True only for auto-populated date fields that belong to the grant's own
                    // signatory. Other signatories' fields on the same session are still listed,
                    // with IsForThisUser false.
                    var isPreparerDateSignature = signature.SignatureSessionSignatoryId == grant.SignatoryId
                        && signature.SignatureType == (int)SignatureSessionSignatorySignature.SignatureTypeType.DateAutoPopulated;
                    if (!SignatureSubmissionPolicy.TryGetDatePreview(
                        isPreparerDateSignature,
                        preparedAtUtc,
                        signature.DateFormat,
                        signature.Value,
                        out datePreview))
                    {
                        // One bad saved date format fails the whole details response with a 400.
                        throw new RegularSignatureSubmissionException(
                            "INVALID_SIGNATURE",
                            "A saved signature date format is invalid.",
                            HttpStatusCode.BadRequest);
                    }
                    // Null values get defaults: a null page becomes -1; null font size and
                    // position become 0; a null lock flag counts as locked; a null type becomes
                    // -1. Auto-populated dates show the preview text; every other type shows the
                    // saved value.
                    dtos.Add(new SigningSignatureDto
                    {
                        Id = signature.Id.Value.ToString(),
                        PageIndex = signature.Page ?? -1,
                        FontFamily = signature.FontName,
                        FontSize = signature.FontSize ?? 0,
                        Text = signature.SignatureType == (int)SignatureSessionSignatorySignature.SignatureTypeType.DateAutoPopulated ? datePreview : signature.Value,
                        LocationX = signature.Left ?? 0,
                        LocationY = signature.Top ?? 0,
                        LocationIsLocked = signature.LocationIsLocked != false,
                        SignatureType = signature.SignatureType ?? -1,
                        DateFormat = signature.DateFormat,
                        Name = signature.Name,
                        DependsOnSignatureId = signature.DependsOnSignatureId?.ToString(),
                        IsForThisUser = signature.SignatureSessionSignatoryId == grant.SignatoryId,
                    });
                }
                // The CSRF token is sent back so the client can pass it to Submit and Close, which
                // call Authorize with mutation set.
                return new
                {
                    data = new SigningDetailsDto
                    {
                        SignatoryId = grant.SignatoryId.ToString(),
                        DocumentId = document.Id.Value.ToString(),
                        DocumentVersionId = grant.DocumentVersionId.ToString(),
                        ContentRevision = grant.ContentRevision,
                        DocumentName = document.CurrentVersionMajor.DocumentVersionFile.BaseName,
                        PageCount = files.Length,
                        CanSign = true,
                        MinimumRequired = session.MinimumRequiredSignaturesPerSignatory,
                        ServerDate = preparedAtUtc.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture),
                        DatePreviews = SignatureSubmissionPolicy.GetDatePreviews(preparedAtUtc),
                        Signatures = dtos.ToArray()
                    },
                    csrfToken = grant.CsrfToken,
                    expiresUtc = grant.ExpiresUtc
                };
            });
        }

        /// <summary>
        /// Has its own try/catch because it returns raw image bytes instead of an ApiResponse
        /// envelope, but it maps errors the same way Execute does.
        /// </summary>
        [HttpGet, Route("{handle}/pages/{pageIndex:int}")]
        public HttpResponseMessage Page(string handle, int pageIndex, string documentVersionId = null, string contentRevision = null)
        {
            try
            {
                SignatureSessionSignatory signatory;
                SignatureSession session;
                Document document;
                var grant = Authorize(handle, false, out signatory, out session, out document);
                Guid requestedVersionId;
                // The caller must send the grant's exact version id and revision. A missing or
                // unparseable version id counts as a changed document, not a bad request.
                if (!Guid.TryParse(documentVersionId, out requestedVersionId)
                    || requestedVersionId != grant.DocumentVersionId
                    || contentRevision != grant.ContentRevision)
                {
                    throw DocumentChanged();
                }
                var files = SignatureHelper.GetRegularSessionPageFiles(session, requestedVersionId, contentRevision);
                // Indexes run from 0 to files.Length - 1. With three page files, index 3 or -1
                // returns a private 404.
                if (pageIndex < 0 || pageIndex >= files.Length)
                {
                    return ExternalSigningRequestFilter.PrivateResponse(
                        new HttpResponseMessage(HttpStatusCode.NotFound));
                }
                // The bytes are read before re-authorization, and they are returned only if the
                // checks below still pass.
                var bytes = System.IO.File.ReadAllBytes(files[pageIndex]);
                Load(grant.SignatoryId, out signatory, out session, out document);
                grant.Authorize(signatory, session, document);
                EnsureWorkflow(grant.SignatoryId);
                var response = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(bytes) };
                response.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/png");
                return ExternalSigningRequestFilter.PrivateResponse(response);
            }
            catch (RegularSignatureSubmissionException ex)
            {
                return Failure(ex.Code, ex.Message, ex.Status);
            }
            catch (Exception ex)
            {
                Log(ex);
                return Failure("SIGNING_UNAVAILABLE", "The signing page could not be loaded. Retry the request.", HttpStatusCode.ServiceUnavailable);
            }
        }

        /// <summary>
        /// A mutation, so Authorize requires the CSRF token.
        /// </summary>
        [HttpPost, Route("{handle}/submit")]
        public IHttpActionResult Submit(string handle, [FromBody] SignRequest request)
        {
            return Execute(() =>
            {
                if (!ModelState.IsValid)
                {
                    throw new RegularSignatureSubmissionException(
                        "INVALID_SIGNATURE",
                        "The submitted signatures could not be read.",
                        HttpStatusCode.BadRequest);
                }
                SignatureSessionSignatory signatory;
                SignatureSession session;
                Document document;
                var grant = Authorize(handle, true, out signatory, out session, out document);
                Guid requestedVersionId;
                // When request is null, TryParse gets null and fails. The short-circuit then stops
                // request.ContentRevision from being dereferenced.
                if (!Guid.TryParse(request?.DocumentVersionId, out requestedVersionId)
                    || requestedVersionId != grant.DocumentVersionId
                    || request.ContentRevision != grant.ContentRevision)
                {
                    throw DocumentChanged();
                }
                // Null entries stay null in the array, and a null Signatures list gives a null
                // changes array. Both are passed to Submit unchanged.
                var changes = request?.Signatures?.Select(signature => signature == null ? null : new SignatureSubmissionPolicy.Change
                {
                    Id = signature.Id,
                    PageIndex = signature.PageIndex,
                    X = signature.LocationX,
                    Y = signature.LocationY,
                    SignatureType = signature.SignatureType,
                    FontSize = signature.FontSize,
                    FontName = signature.FontFamily,
                    Value = signature.Text,
                    Name = signature.Name,
                    DateFormat = signature.DateFormat,
                    DependsOnId = signature.DependsOnSignatureId
                }).ToArray();
                // grant.Authorize is passed as a delegate, so the grant check is available inside
                // the submission service.
                RegularSignatureSubmissionService.Submit(
                    grant.SignatoryId,
                    requestedVersionId,
                    request.ContentRevision,
                    changes,
                    null,
                    grant.Authorize);
                // The grant is cleared only after Submit returns. If Submit throws, the handle
                // stays usable for a retry.
                ExternalSigningGrant.Clear(HttpContext.Current, handle);
                return new { data = true };
            });
        }

        [HttpPost, Route("{handle}/close")]
        public IHttpActionResult Close(string handle)
        {
            return Execute(() =>
            {
                SignatureSessionSignatory signatory; SignatureSession session; Document document;
                // Clearing needs the same CSRF and authorization checks as Submit, so a bad handle
                // or token fails without clearing anything.
                Authorize(handle, true, out signatory, out session, out document);
                ExternalSigningGrant.Clear(HttpContext.Current, handle);
                return new { data = true };
            });
        }

        /// <summary>
        /// The order is: read the grant, check CSRF for mutations, load the records, authorize the
        /// grant against them, then check the signatory's turn. Each step throws to stop the
        /// request.
        /// </summary>
        private ExternalSigningGrant Authorize(
            string handle, bool mutation,
            out SignatureSessionSignatory signatory, out SignatureSession session, out Document document)
        {
            var grant = ExternalSigningGrant.Read(HttpContext.Current, handle);
            if (mutation)
            {
                grant.RequireCsrf(HttpContext.Current);
            }
            Load(grant.SignatoryId, out signatory, out session, out document);
            grant.Authorize(signatory, session, document);
            EnsureWorkflow(grant.SignatoryId);
            return grant;

        }

        /// <summary>
        /// Throws Unavailable if the signatory is not found, if there is no session or current
        /// document, or if the document lacks an Id or DocTypeId.
        /// </summary>
        private static void Load(Guid id, out SignatureSessionSignatory signatory, out SignatureSession session, out Document document)
        {
            signatory = new SignatureSessionSignatory();
            if (!signatory.LoadByPrimaryKey(id))
            {
                throw ExternalSigningGrant.Unavailable();
            }
            session = signatory.UpToSignatureSessionBySignatureSessionId;
            document = session?.LoadCurrentDocumentForSigning();
            if (document == null || document.Id == null || document.DocTypeId == null)
            {
                throw ExternalSigningGrant.Unavailable();
            }
        }

        /// <summary>
        /// Throws only when the load returns false and also reports skipped. A false return with
        /// skipped unset passes. SignatureEntryController also uses this check.
        /// </summary>
        internal static void EnsureWorkflow(Guid id)
        {
            var signatures = new SignatureSessionSignatorySignatureCollection();
            if (!signatures.LoadForSignatoryForSessionsWithOrWithoutWorkflowOrdered(id, out bool skipped) && skipped)
            {
                throw new RegularSignatureSubmissionException(
                    "NOT_CURRENT_SIGNATORY",
                    "It is not your turn to sign this document.",
                    HttpStatusCode.Conflict);
            }
        }

        internal static string OwnerDestination(Guid id)
        {
            // The "D" format gives the hyphenated 8-4-4-4-12 form of the id.
            return "/SignatureQueue/Sign.aspx?id=" + id.ToString("D");
        }

        /// <summary>
        /// Returned rather than thrown, so callers write "throw DocumentChanged()".
        /// </summary>
        private static RegularSignatureSubmissionException DocumentChanged()
        {
            return new RegularSignatureSubmissionException(
                "SIGNING_DOCUMENT_CHANGED",
                "The document changed. Reopen the signing link before signing.",
                HttpStatusCode.Conflict);
        }

        /// <summary>
        /// A successful result is wrapped in ApiResponse. Submission errors keep their own code and
        /// status, a required signature review becomes a 409, and anything else is logged and
        /// returned as a 503.
        /// </summary>
        private IHttpActionResult Execute(Func<object> action)
        {
            try
            {
                return Ok(new ApiResponse<object>(action()));
            }
            catch (RegularSignatureSubmissionException ex)
            {
                return ResponseMessage(Failure(ex.Code, ex.Message, ex.Status));
            }
            catch (SignaturePublicationReviewRequiredException ex)
            {
                return ResponseMessage(Failure(
                    "SIGNATURE_REVIEW_REQUIRED",
                    ex.Message,
                    HttpStatusCode.Conflict));
            }
            catch (Exception ex)
            {
                Log(ex);
                return ResponseMessage(Failure("SIGNING_UNAVAILABLE", "Signing is temporarily unavailable. Retry the request.", HttpStatusCode.ServiceUnavailable));
            }
        }

        private HttpResponseMessage Failure(string code, string message, HttpStatusCode status)
        {
            return ExternalSigningRequestFilter.PrivateResponse(
                Request.CreateResponse(status, new ApiErrorResponse(code, message)));
        }

        private static void Log(Exception ex)
        {
            Dravobex.ContentCentral.WebUI.Base.Utility.Utility.LogException(ex);
        }

        /// <summary>
        /// Carries the signing link's raw query string, with or without the leading '?'.
        /// </summary>
        public sealed class ExchangeRequest { public string Query { get; set; } }
    }
}
