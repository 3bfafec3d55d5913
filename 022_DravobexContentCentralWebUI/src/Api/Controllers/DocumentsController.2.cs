/*
 * These document endpoints return a single document after layered access checks, turn legacy
 * document-detail query strings into a resolved context, and run a reason-for-access flow. Every
 * action first requires a current user, then validates its input, loads the documents and applies
 * the read-boundary or limiting-field access policy before doing any work. The reason-for-access
 * actions report whether any selected document needs a reason, then record the reason by creating
 * a minor version through ProvideReasonForAccessHelper. The pass-through variant also returns a
 * URL to the document detail page. Exceptions are logged and returned as coded error responses
 * instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using System.Collections.Specialized;
using Dravobex.ContentCentral.WebUI.Action;
using System.Net;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class DocumentsController : ReactApiController
    {
        /// <summary>
        /// Checks run in a fixed order: user, id format, existence, read boundary, then doc-type
        /// permission or approval. A caller learns that a document exists only after supplying a
        /// valid GUID.
        /// </summary>
        [HttpGet]
        [Route("{id}")]
        public IHttpActionResult GetDocument(string id)
        {
            // Any exception inside, including one from the permission lookup, is reported as
            // DOCUMENT_LOAD_ERROR.
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                Guid documentId;
                // A malformed id is rejected here, before the database is queried.
                if (!Guid.TryParse(id, out documentId))
                {
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID");
                }

                Document document = new Document();
                if (!document.LoadByPrimaryKey(documentId))
                {
                    return NotFoundError("Document not found");
                }

                // The read boundary is checked first and nothing later can override it. The
                // approval fallback below only relaxes the doc-type permission check.
                bool hasEffectiveDocumentView = PassesDocumentReadBoundary(currentUser, document);
                if (!hasEffectiveDocumentView)
                {
                    return ForbiddenError("You do not have permission to view this document");
                }

                // Check permission to view document using shared helper
                DocTypePermission docTypePermission = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId.Value,
                    currentUser.Id.Value,
                    documentId);

                // Comparing with != true denies access whenever the flag is anything other than
                // true. A user without doc-type view rights can still view the document if they
                // have an approval for it.
                if (docTypePermission.AllowDocView != true
                    && !ApprovalViewAccess.HasApprovalForDocument(currentUser, documentId))
                {
                    return ForbiddenError("You do not have permission to view this document");
                }

                // The view is logged only after both permission checks pass, so denied requests
                // never count as views.
                LogDocumentView(currentUser, documentId);

                DocumentDto dto = DocumentMapper.MapToDto(document, currentUser.Id.Value);

                return Success(dto);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DOCUMENT_LOAD_ERROR", "Failed to load document");
            }
        }

        [HttpGet]
        [Route("resolve-document-detail")]
        public IHttpActionResult ResolveDocumentDetail()
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // If Request or its URI is null, an empty string is parsed, which gives an empty
                // collection instead of an exception.
                NameValueCollection queryParameters =
                    HttpUtility.ParseQueryString(Request?.RequestUri?.Query ?? string.Empty);

                // The resolver receives the normalized collection, so normalization has to happen
                // first.
                NameValueCollection normalizedResult =
                    DocumentDetailLegacyResolver.NormalizeLegacyDocumentDetailQuery(queryParameters);

                ResolveDocumentDetailResponse response =
                    DocumentDetailLegacyResolver.ResolveLegacyDocumentDetailContext(normalizedResult);

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DOCUMENT_DETAIL_RESOLVE_ERROR", "Failed to resolve document detail link");
            }
        }

        /// <summary>
        /// This action returns false without any access check in three cases: the request has no
        /// ids, no doc type requires a reason, or none of the ids parse. Ids that fail to parse are
        /// silently dropped. For example, ["abc", validGuid] checks only validGuid.
        /// </summary>
        [HttpPost]
        [Route("check-reason-for-access")]
        public IHttpActionResult CheckReasonForAccessRequired([FromBody] CheckReasonForAccessRequest request)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (request == null || request.DocumentIds == null || request.DocumentIds.Length == 0)
                {
                    return Success(new { requiresReasonForAccess = false });
                }

                if (DocType.GetTotalDocTypesRequiringReasonForAccess() == 0)
                {
                    return Success(new { requiresReasonForAccess = false });
                }

                List<Guid> parsedIds = new List<Guid>();

                foreach (string idString in request.DocumentIds)
                {
                    Guid parsed;
                    if (Guid.TryParse(idString, out parsed))
                    {
                        parsedIds.Add(parsed);
                    }
                }

                if (parsedIds.Count == 0)
                {
                    return Success(new { requiresReasonForAccess = false });
                }

                Dictionary<Guid, Document> documentLookup = LoadDocumentsByIds(parsedIds);

                // The comparison uses the distinct id count, so repeated ids do not cause a
                // failure. For example, three ids with one repeated give 2, and the lookup must
                // also hold 2. Any id with no loaded document, or any document without a doc type,
                // makes the whole request forbidden.
                if (documentLookup.Count != parsedIds.Distinct().Count()
                    || documentLookup.Values.Any(document => !document.DocTypeId.HasValue))
                {
                    return ForbiddenError("Unable to verify access to one or more documents");
                }

                // The policy returns the subset of ids the user may access. Every loaded document
                // must be in that subset, otherwise the whole check fails.
                HashSet<Guid> reasonAllowedIds = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(
                    currentUser,
                    documentLookup.Values.Select(document => new DocumentLimitingFieldAccessPolicy.DocumentTarget(
                        document.Id.Value,
                        document.DocTypeId.Value)));

                if (documentLookup.Values.Any(document => !reasonAllowedIds.Contains(document.Id.Value)))
                {
                    return ForbiddenError("You do not have permission to view one or more documents");
                }

                // The count covers all parsed ids, so a reason is required as soon as one selected
                // document needs it.
                int reasonRequiredCount = DocType.GetRequireReasonForAccessInSearchAndFolderBrowserCountByDocumentIds(
                    parsedIds);

                return Success(new { requiresReasonForAccess = reasonRequiredCount > 0 });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Unlike the other error paths in this action, this one sets HTTP 500 explicitly.
                return Error(
                    "REASON_ACCESS_CHECK_ERROR",
                    "Unable to verify access to the selected documents",
                    HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// This action handles a single document and checks only the read boundary, not the
        /// limiting-field policy the other reason-for-access actions apply.
        /// </summary>
        [HttpPost]
        [Route("submit-reason-for-access")]
        public IHttpActionResult SubmitReasonForAccess([FromBody] SubmitReasonForAccessRequest request)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (request == null || string.IsNullOrWhiteSpace(request.DocumentId))
                {
                    return Error("INVALID_REQUEST", "Document ID is required");
                }

                if (string.IsNullOrWhiteSpace(request.Reason))
                {
                    return Error("INVALID_REQUEST", "Reason is required");
                }

                Guid documentId;
                if (!Guid.TryParse(request.DocumentId, out documentId))
                {
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID");
                }

                Document document = new Document();
                if (!document.LoadByPrimaryKey(documentId))
                {
                    return NotFoundError("Document not found");
                }

                if (!PassesDocumentReadBoundary(currentUser, document))
                {
                    return ForbiddenError("You do not have permission to view this document");
                }

                // "\r\n" is replaced before "\n", so a CRLF becomes one space rather than two. For
                // example, "a\r\nb" becomes "a b". A lone "\r" is left as is.
                string sanitizedReason = request.Reason.Replace("\r\n", " ").Replace("\n", " ");

                List<Guid> documentIds = new List<Guid>() { documentId };

                NameValueCollection postedFormData = new NameValueCollection();
                // The form data is built by hand in the shape the helper reads. It contains only
                // the router document-id key, with the GUID in "N" format (32 hex digits, no
                // hyphens).
                postedFormData.Add("__actionRouterDocumentIds", documentId.ToString("N"));

                ProvideReasonForAccessHelper.CreateReasonForAccessMinorVersion(
                    postedFormData,
                    documentIds,
                    currentUser.DomainUserName,
                    sanitizedReason);

                var responseObject = new
                {
                    success = true,
                    documentId = documentId.ToString()
                };

                return Success(responseObject);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("REASON_FOR_ACCESS_ERROR", "Failed to submit reason for access");
            }
        }

        /// <summary>
        /// This action rebuilds form data passed through from the query string, accepts only the
        /// document detail action, collects document ids and checks access to all of them. It then
        /// records the reason and returns a redirect URL for the first document.
        /// </summary>
        [HttpPost]
        [Route("reason-for-access")]
        public IHttpActionResult ProvideReasonForAccess([FromBody] ProvideReasonForAccessRequest request)
        {
            try
            {
                User currentUser = GetCurrentUser();
                if (currentUser == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                if (request == null || string.IsNullOrWhiteSpace(request.PassThruFormData))
                {
                    return Error("INVALID_REQUEST", "Pass-through data is required");
                }

                if (string.IsNullOrWhiteSpace(request.Reason))
                {
                    return Error("INVALID_REQUEST", "Reason is required");
                }

                // Reconstitute pass-through form data as typed by the legacy flow.
                string reconstitutedFormData = request.PassThruFormData.Trim();
                // Stripping a leading "?" means both "?a=1" and "a=1" are parsed the same way.
                if (reconstitutedFormData.StartsWith("?", StringComparison.Ordinal))
                {
                    reconstitutedFormData = reconstitutedFormData.Substring(1);
                }

                NameValueCollection postedFormData = System.Web.HttpUtility.ParseQueryString(reconstitutedFormData);

                // Determine action and underlying document IDs using legacy helpers
                ActionRouterHelper.ActionRouterAction action;
                // Any failure to work out the action is reported as INVALID_ACTION, not as the
                // general reason-for-access error.
                try
                {
                    action = ActionRouterHelper.GetActionFromFormData(postedFormData);
                }
                catch
                {
                    return Error("INVALID_ACTION", "Unable to determine requested action");
                }

                // Only document detail supports reason-for-access in this flow
                if (action != ActionRouterHelper.ActionRouterAction.documentdetail)
                {
                    return Error("UNSUPPORTED_ACTION", "Only document detail is supported");
                }

                // A null result becomes an empty list, so the Count checks below cannot throw.
                List<Guid> documentIds =
                    ActionRouterHelper.GetDocumentIdsFromFormData(postedFormData)
                    ?? new List<Guid>();

                // If no document IDs are present, try to infer them from content item IDs
                if (documentIds.Count == 0)
                {
                    List<Guid> contentItemIds =
                        ContentItemHelper.GetContentItemIdsFromFormData(postedFormData);

                    // Each content item is mapped to its document id. The Contains check skips
                    // duplicates and keeps the order of first appearance, and that order decides
                    // which id is used for the redirect.
                    foreach (Guid contentItemId in contentItemIds)
                    {
                        Guid? docIdFromCc =
                            ContentItemHelper.GetDocumentIdFromContentCardByContentItemId(
                                contentItemId,
                                postedFormData);

                        if (docIdFromCc.HasValue && !documentIds.Contains(docIdFromCc.Value))
                        {
                            documentIds.Add(docIdFromCc.Value);
                        }
                    }
                }

                // This is checked again after the fallback, because content items may not map to
                // any document.
                if (documentIds.Count == 0)
                {
                    return Error("INVALID_DOCUMENT_ID", "No document IDs found in pass-through data");
                }

                Dictionary<Guid, Document> documentLookup = LoadDocumentsByIds(documentIds);

                // This uses the same all-or-nothing verification as the check endpoint: distinct
                // ids must all load and every document must have a doc type.
                if (documentLookup.Count != documentIds.Distinct().Count()
                    || documentLookup.Values.Any(document => !document.DocTypeId.HasValue))
                {
                    return ForbiddenError("Unable to verify access to one or more documents");
                }

                HashSet<Guid> reasonAllowedIds = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(
                    currentUser,
                    documentLookup.Values.Select(document => new DocumentLimitingFieldAccessPolicy.DocumentTarget(
                        document.Id.Value,
                        document.DocTypeId.Value)));

                // A single disallowed document rejects the whole request before any minor version
                // is created.
                if (documentLookup.Values.Any(document => !reasonAllowedIds.Contains(document.Id.Value)))
                {
                    return ForbiddenError("You do not have permission to view one or more documents");
                }

                string sanitizedReason = request.Reason.Replace("\r\n", " ").Replace("\n", " ");

                // Create minor version for the requested reason
                ProvideReasonForAccessHelper.CreateReasonForAccessMinorVersion(
                    postedFormData,
                    documentIds,
                    currentUser.DomainUserName,
                    sanitizedReason);

                // Build the redirect URL to the document detail editor using the first document ID
                Guid primaryDocumentId = documentIds[0];
                // Only documentIds[0] is used for the redirect. Other documents still get the
                // minor version but no redirect. The id uses the default hyphenated GUID format.
                string editorUrl = VirtualPathUtility.ToAbsolute("~/DocumentDetail/DocumentDetail.aspx");
                string redirectUrl = editorUrl + "?docid=" + primaryDocumentId.ToString();

                ProvideReasonForAccessResponse response = new ProvideReasonForAccessResponse
                {
                    DocumentId = primaryDocumentId.ToString(),
                    RedirectUrl = redirectUrl
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                // The error code matches the submit action's code, but the message is different.
                LogException(ex);
                return Error("REASON_FOR_ACCESS_ERROR", "Failed to apply reason for access");
            }
        }
    }
}
