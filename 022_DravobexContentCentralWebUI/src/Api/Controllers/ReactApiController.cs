using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using System.Threading;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.Security;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    [LicenseGateApiFilter]
    [SessionAuthFilter]
    public abstract partial class ReactApiController : ApiController
    {
        protected const int MaxUnboundedListResults = 5000;

        // Reads the live request's HttpContext on every call, so never cache it in a field.
        // Inside worker threads, capture the needed values into locals first.
        protected HttpContext Context => HttpContext.Current;

        // The user currently logged in on this HttpContext. Reads HttpContext.Current on
        // every call, so copy the value into a local variable if you need a stable value
        // while worker threads run.
        protected Guid? CurrentUserId
        {
            get { return Security.Authentication.GetAuthenticatedUser_Id(Context); }
        }

        // The currently logged-in user as a fully loaded BusinessObjects.User. Reads
        // CurrentUserId on every call, so do not cache the result in a field.
        protected User GetCurrentUser()
        {
            // Reads the id once, so the existence check and the load both use the same value.
            Guid? userId = CurrentUserId;
            if (!userId.HasValue) return null;

            User user = new User();
            // A user id that no longer loads gives null, the same result as not being signed in.
            if (user.LoadByPrimaryKey(userId.Value)) return user;
            return null;
        }

        /// <summary>
        /// Returns None when there is no live request or response, or when the host cannot supply a
        /// disconnect token. Callers get a usable token in every case, but it may never fire.
        /// </summary>
        protected static CancellationToken GetRequestCancellationToken()
        {
            HttpContext context = HttpContext.Current;
            if (context == null || context.Response == null) return CancellationToken.None;

            try
            {
                return context.Response.GetClientDisconnectedToken();
            }
            catch (PlatformNotSupportedException)
            {
                return CancellationToken.None;
            }
        }

        protected IHttpActionResult Success<T>(T data)
        {
            return Ok(new ApiResponse<T>(data));
        }

        protected IHttpActionResult Error(string code, string message, HttpStatusCode statusCode = HttpStatusCode.BadRequest, bool? retryable = null)
        {
            return Content(statusCode, new ApiErrorResponse(code, message, retryable));
        }

        // Rejects a field value that carries markup or scripting. Returns the error to
        // give the caller, or null when every value passes.
        protected IHttpActionResult RejectUnsafeFieldValues(IEnumerable<string> values)
        {
            if (values != null)
            {
                // Stops at the first value that fails and returns one error for the whole set. A
                // null collection passes.
                foreach (string val in values)
                {
                    if (!BusinessObjects.Security.StringIsXssSafe(val))
                    {
                        return Error("FIELD_VALUE_INVALID",
                            "One or more field values contain markup or scripting that is not allowed. Remove any HTML tags and try again.");
                    }
                }
            }
            return null;
        }

        protected IHttpActionResult NotFoundError(string message = "Resource not found")
        {
            return Content(HttpStatusCode.NotFound, ApiErrorResponse.NotFound(message));
        }

        protected IHttpActionResult UnauthorizedError(string message = "Unauthorized")
        {
            return Content(HttpStatusCode.Unauthorized, ApiErrorResponse.Unauthorized(message));
        }

        protected IHttpActionResult ForbiddenError(string message = "Access denied")
        {
            return Content(HttpStatusCode.Forbidden, ApiErrorResponse.Forbidden(message));
        }

        // Records a failure in the same CyvaVo event log the rest of Content Central uses,
        // including the correlation ID so the entry can be tied back to the failed request. The
        // client only ever receives the generic message that goes with the reported error code,
        // so this is the one place the underlying reason is preserved.
        protected void LogException(Exception ex)
        {
            try
            {
                System.Diagnostics.EventLog.WriteEntry(
                    "CyvaVo",
                    CorrelationId.AppendToLogMessage(Utility.ExceptionToEventLogString(ex)),
                    System.Diagnostics.EventLogEntryType.Error);
            }
            catch (Exception logEx)
            {
                // The dedicated log was unwritable; fall back to the Application log rather than
                // leaving the failure with no record at all.
                try
                {
                    System.Diagnostics.EventLog.WriteEntry(
                        "Application",
                        "Content Central could not write to its own event log (" + logEx.Message
                        + "). The error it was trying to record follows." + Environment.NewLine + Environment.NewLine
                        + CorrelationId.AppendToLogMessage(Utility.ExceptionToEventLogString(ex)),
                        System.Diagnostics.EventLogEntryType.Error);
                }
                catch { }
            }
        }

        // Logs the exception, then reports the error code with its generic message, or with
        // genericMessage when one is given.
        protected IHttpActionResult ErrorWithLogging(string code, Exception ex, string genericMessage = null)
        {
            LogException(ex);

            // An explicit genericMessage overrides the code's standard text. Either way the caller
            // sees only this text, and the exception details go only to the log.
            string message = genericMessage ?? ErrorCodes.GenericMessageFor(code);
            return Error(code, message);
        }

        protected internal static Dictionary<Guid, Document> LoadDocumentsByIds(List<Guid> documentIds)
        {
            return LoadDocumentsByIds(documentIds, null);
        }

        protected static Dictionary<Guid, Document> LoadDocumentsByIds(List<Guid> documentIds, SearchWorkBudget workBudget)
        {
            var documentsById = new Dictionary<Guid, Document>();
            if (documentIds == null || documentIds.Count == 0) return documentsById;

            // Each batch holds at most 1000 ids, so 2500 ids take three loads of 1000, 1000 and
            // 500. The budget is checked before each batch, so an expired budget stops the work
            // between batches, never partway through the ids already handed to one.
            const int batchSize = 1000;
            for (int batchStart = 0; batchStart < documentIds.Count; batchStart += batchSize)
            {
                if (workBudget != null) workBudget.ThrowIfExpired();
                var batch = documentIds.Skip(batchStart).Take(batchSize).ToList();
                foreach (var document in DocumentCollection.LoadByIdsBatch(
                    batch,
                    workBudget == null ? null : workBudget.GetTimeoutSeconds(),
                    workBudget == null ? System.Threading.CancellationToken.None : workBudget.Token))
                {
                    // Documents without an Id are skipped. A repeated id in the input keeps
                    // whichever loaded document came last under that key.
                    if (document.Id.HasValue) documentsById[document.Id.Value] = document;
                }
            }

            return documentsById;
        }

        protected internal static HashSet<Guid> GetReadableDocumentIds(User user, IEnumerable<Document> documents)
        {
            var readableDocumentIds = new HashSet<Guid>();
            // An empty set here means nothing is readable. A missing user, a user without an Id,
            // or a null document list never grants access.
            if (user == null || documents == null || !user.Id.HasValue) return readableDocumentIds;

            // Documents with no Id or no DocTypeId are dropped here, because both checks below
            // need those values.
            var candidateDocuments = documents
                .Where(document => document != null && document.Id.HasValue && document.DocTypeId.HasValue)
                .ToList();
            if (candidateDocuments.Count == 0) return readableDocumentIds;

            var allowedDocumentIds = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(
                user,
                candidateDocuments.Select(document => new DocumentLimitingFieldAccessPolicy.DocumentTarget(
                    document.Id.Value,
                    document.DocTypeId.Value)));

            var docTypeViewPermissions = new BulkDocTypePermissionMemo(
                user.Id.Value,
                permission => permission.AllowDocView.GetValueOrDefault());

            // A document is readable only when it passes both checks: the limiting-field policy
            // must list its id, and the user's doc type permission must allow viewing it. The
            // permission check also takes the creator into account.
            foreach (var document in candidateDocuments)
            {
                if (!allowedDocumentIds.Contains(document.Id.Value)) continue;
                if (docTypeViewPermissions.Allows(document.DocTypeId.Value, document.CreatedByUserId)) readableDocumentIds.Add(document.Id.Value);
            }

            return readableDocumentIds;
        }

        public sealed class BulkDocTypePermissionMemo : Dravobex.ContentCentral.BusinessObjects.BulkDocTypePermissionMemo
        {
            public BulkDocTypePermissionMemo(Guid userId, Func<DocTypePermission, bool> flagSelector)
                : base(userId, flagSelector)
            {
            }
        }

        // The allowed options for a field, taken from its own list or the shared one. Empty
        // when the field has no list to offer.
        protected string[] GetFieldOptions(DocTypeField field)
        {
            // Every early exit returns a new empty array, never null, so callers can enumerate the
            // result without a check.
            if (field == null) return new string[0];

            // A field whose type does not accept values from a choice list has no options to
            // offer, even when a choice list happens to be configured against it.
            if (!field.OffersEntryListChoices) return new string[0];

            var fieldChoices = field.LocalOrSharedFieldChoices;
            if (string.IsNullOrEmpty(fieldChoices)) return new string[0];

            var choices = field.GetFieldChoicesAsList(fieldChoices);
            if (choices == null || choices.Count == 0) return new string[0];

            // A multiple-selection field keeps each choice as it stands; any other field has
            // the white space around each choice trimmed. Empty choices are dropped.
            return choices
                .Select(choice => FieldSelectionApi.IsMultiple(field) ? choice : choice.Trim())
                .Where(choice => !string.IsNullOrEmpty(choice))
                .ToArray();
        }

        // Validates the entry list field values in a submitted document against their fields,
        // and returns a 400 listing every value a field would reject. submittedFieldValues is
        // what the caller sent; effectiveFieldValues, when supplied, is the document's full set
        // of values once the submission is applied. Returns null when everything is valid.
        protected IHttpActionResult ValidateEntryListFieldValues(DocTypeFieldCollection fields,
            IDictionary<Guid, string> submittedFieldValues,
            IDictionary<Guid, string> effectiveFieldValues = null)
        {
            // The effective values go along with the submitted ones, so a check can take the
            // document's full state after the update into account.
            var errors = fields.ValidateEntryListValues(submittedFieldValues, effectiveFieldValues);
            // Null means every value is valid, so a caller can return any non-null result
            // directly.
            if (errors.Count == 0) return null;

            return Content(HttpStatusCode.BadRequest, new
            {
                error = new
                {
                    code = "FIELD_VALIDATION_ERROR",
                    message = "One or more field values failed validation",
                    errors = errors
                }
            });
        }

        protected static Dictionary<Guid, string> BuildEffectiveFieldValues(
            IDictionary<Guid, string> existingFieldValues,
            IDictionary<Guid, string> submittedFieldValues)
        {
            // Copies the existing values rather than writing into them, so the caller's dictionary
            // is left as it was.
            var effectiveFieldValues = existingFieldValues == null
                ? new Dictionary<Guid, string>()
                : new Dictionary<Guid, string>(existingFieldValues);

            if (submittedFieldValues != null)
            {
                foreach (var pair in submittedFieldValues)
                    effectiveFieldValues[pair.Key] = pair.Value ?? string.Empty;
            }

            return effectiveFieldValues;
        }
    }
}
