/*
 * Handles a request to have internal users sign a document by checking the caller, the document,
 * the share permission and the recipient list, then checking them all again under a per-document
 * signing lock. An ordered-workflow session only lets the request be resent to its current pending
 * recipient. Otherwise signatories are added to a regular session inside a database transaction.
 * Messages are collected as deferred actions during the transaction and run only after it
 * completes. Small helpers decide whether filing rules apply and load documents and fields for
 * property updates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.Signatures;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class DocumentsController : ReactApiController
    {
        /// <summary>
        /// Returns success with signaturesCreated, or an error code with a status. Any unexpected
        /// exception ends as SIGNATURE_ERROR with 400.
        /// </summary>
        [HttpPost]
        [Route("{documentId}/request-signatures")]
        public IHttpActionResult RequestSignatures(string documentId, [FromBody] RequestSignaturesRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                Guid docId;
                if (!Guid.TryParse(documentId, out docId))
                    return Error("INVALID_REQUEST", "Invalid document ID", HttpStatusCode.BadRequest);

                var document = new Document();
                // A missing document is reported with BadRequest, not NotFound.
                if (!document.LoadByPrimaryKey(docId))
                    return Error("NOT_FOUND", "Document not found", HttpStatusCode.BadRequest);
                // These checks before the lock let bad requests fail without waiting on the lock.
                // They are repeated inside the lock because the document or permissions may change
                // meanwhile.
                if (!PassesDocumentReadBoundary(user, document))
                    return ForbiddenError("You do not have permission to request signatures on this document");

                var documentPermissions = DocTypePermission.GetUnifiedPermissions(document.DocTypeId.Value, user.Id.Value, document.Id.Value);
                if (documentPermissions.AllowDocShare != true)
                    return ForbiddenError("You do not have permission to request signatures on this document");

                // A null body and an empty UserIds array both give the same validation error.
                if (request?.UserIds == null || request.UserIds.Length == 0)
                    return Error("INVALID_REQUEST", "At least one recipient is required", HttpStatusCode.BadRequest);

                // The set removes duplicates, so ["A","A","B"] yields two recipients. The later
                // user-count comparison depends on this.
                var recipients = new HashSet<Guid>();
                foreach (var userIdText in request.UserIds)
                {
                    Guid recipientId;
                    // One malformed id or Guid.Empty rejects the whole request before anything is
                    // stored.
                    if (!Guid.TryParse(userIdText, out recipientId) || recipientId == Guid.Empty)
                        return Error("INVALID_REQUEST", "Every recipient must be a valid Content Central user.", HttpStatusCode.BadRequest);
                    recipients.Add(recipientId);
                }

                // Everything up to the response runs while the per-document lock is held, so
                // concurrent requests for one document cannot interleave session creation.
                using (SignatureSession.AcquireDocumentSigningLock(docId))
                {
                    // Reloaded under the lock so later checks see the document's current state
                    // rather than the pre-lock copy.
                    document = new Document();
                    if (!document.LoadByPrimaryKey(docId))
                        return Error("NOT_FOUND", "Document not found", HttpStatusCode.BadRequest);
                    if (!PassesDocumentReadBoundary(user, document))
                        return ForbiddenError("You do not have permission to request signatures on this document");

                    documentPermissions = DocTypePermission.GetUnifiedPermissions(
                        document.DocTypeId.Value,
                        user.Id.Value,
                        document.Id.Value
                    );
                    if (documentPermissions.AllowDocShare != true)
                        return ForbiddenError("You do not have permission to request signatures on this document");

                    if (!CurrentDocumentSupportsSignatures(document))
                        return Error(
                            "UNSUPPORTED_SIGNATURE_FORMAT",
                            "The document's current file format does not support signing. Reload the document before requesting signatures.",
                            HttpStatusCode.BadRequest
                        );

                    var existingSession = new SignatureSession();
                    // Only the newest regular-purpose session is considered. If it has a workflow,
                    // no signatories are added and the request becomes a resend.
                    if (existingSession.LoadNewestByDocument(docId, true, SignatureSession.SessionPurposeType.Regular))
                    {
                        if (existingSession.SessionHasWorkflowById(existingSession.Id.Value))
                            return ResendOrderedSignatureRequest(existingSession, recipients, user);
                    }

                    var validUsers = new UserCollection();
                    // Ids are matched as strings. If three distinct recipients are requested but
                    // only two users load, the counts differ and the request fails with Conflict.
                    validUsers.Query.Where(validUsers.Query.Id.In(recipients.Select(id => id.ToString()).ToArray()));
                    validUsers.Query.Load();
                    if (validUsers.Count != recipients.Count)
                        return Error(
                            "INVALID_SIGNATURE_RECIPIENT",
                            "One or more recipients are no longer available. Reload the recipient selection before retrying.",
                            HttpStatusCode.Conflict
                        );

                    // Collected inside the transaction but invoked only after it completes, so no
                    // message goes out for work that was not committed.
                    var notifications = new List<System.Action>();
                    var count = 0;
                    bool isNew;
                    using (var transaction = new DatabaseTransactionScope())
                    {
                        var sendType = SignatureSession.SessionPurposeType.Regular;
                        // Reuses or creates the regular session for this document. A missing
                        // minimum defaults to 0 and a missing subject or body to an empty string.
                        // isNew records whether the session was created.
                        var masterSignatureSession = SignatureSession.LoadOrCreateSignatureSession(
                            sendType, docId, user.Id.Value,
                            request.MinimumSignaturesPerSignatory ?? 0,
                            false,
                            PredefinedSignatureLocationsSourceType.None,
                            null,
                            request.CustomEmailSubject ?? "",
                            request.CustomEmailBody ?? "",
                            null,
                            Utility.ServerUrl,
                            out isNew);

                        var notify = new SignatureSessionNotification();
                        // The requester's notification row is reused if present, otherwise keyed
                        // to this session and user. Completion notification is switched on in both
                        // cases.
                        if (!notify.LoadBySignatureSessionAndUser(masterSignatureSession.Id.Value, user.Id.Value))
                        {
                            notify.SignatureSessionId = masterSignatureSession.Id.Value;
                            notify.UserId = user.Id.Value;
                        }

                        notify.NotifyOnCompletion = true;
                        notify.Save();

                        var signatureCommonSettings = new XmlKeyedSection.SignatureSettings();
                        var signatureCommunication = SignatureSession.SignatureCommunication.FromSignatureSession(masterSignatureSession);
                        // count grows for every requested recipient, including users who were
                        // already signatories, so signaturesCreated counts recipients rather than
                        // new rows. With three recipients, one already present, count is 3 while
                        // only two are added and messaged.
                        foreach (var forUserId in recipients)
                        {
                            var signatory = new SignatureSessionSignatory();
                            var userAlreadySignatory = signatory.LoadBySignatureSessionAndUserId(
                                masterSignatureSession.Id.Value, forUserId);
                            if (!userAlreadySignatory)
                            {
                                signatory = new SignatureSessionSignatory();
                                signatory.AddNew();
                                signatory.SignatureSessionId = masterSignatureSession.Id.Value;
                                signatory.UserId = forUserId;
                                signatory.Save();

                                var toNotify = new[] { signatory };
                                SignatureSession.DistributeInternalMessage(
                                    toNotify, forUserId, signatureCommonSettings, signatureCommunication, user, notifications);
                            }

                            count++;
                        }

                        // Marks the scope complete. The deferred messages below run only once this
                        // point has been reached.
                        transaction.Complete();
                    }

                    foreach (var notification in notifications)
                        notification();
                    // Cleanup is attempted only when a session was newly created. A scheduling
                    // failure is logged as a warning, and a logging failure is ignored, so the
                    // saved request still returns success.
                    if (isNew)
                    {
                        try
                        {
                            SignatureHelper.CleanUpSignatureSessionsAsync();
                        }
                        catch
                        {
                            try
                            {
                                LogHelper.Log(
                                    new InvalidOperationException("Signature cleanup could not be scheduled. The signing request was saved."),
                                    System.Diagnostics.TraceEventType.Warning,
                                    "Workflow"
                                );
                            }
                            catch
                            {
                            }
                        }
                    }
                    return Success(new
                    {
                        success = true,
                        signaturesCreated = count
                    });
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SIGNATURE_ERROR", "Failed to request signatures", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Returns the first signatory, in the session's stored order, that has a user id, has not
        /// submitted, and whose submission load reports true. Returns null if none qualifies.
        /// existingUserIds always receives every signatory user id, including users who have
        /// already submitted.
        /// </summary>
        private static SignatureSessionSignatory GetCurrentInternalWorkflowRecipient(
            SignatureSession session,
            out HashSet<Guid> existingUserIds)
        {
            var signatories = new SignatureSessionSignatoryCollection();
            signatories.LoadForSignatureSessionOrdered(session.Id.Value);
            existingUserIds = new HashSet<Guid>(signatories
                .Where(item => item.UserId.HasValue)
                .Select(item => item.UserId.Value));

            foreach (var signatory in signatories.Where(item => item.UserId.HasValue && item.Submitted == false))
            {
                var submissions = new SignatureSessionSignatorySignatureCollection();
                bool anySubmissionsSoFar;
                if (submissions.LoadForSignatoryForSessionsWithOrWithoutWorkflowOrdered(signatory.Id.Value, out anySubmissionsSoFar))
                    return signatory;
            }

            return null;
        }

        /// <summary>
        /// False when there is no current major version or it has no id. A missing file name is
        /// passed as an empty string. An ArgumentException from the format check also counts as
        /// unsupported rather than surfacing as an error.
        /// </summary>
        private static bool CurrentDocumentSupportsSignatures(Document document)
        {
            var currentVersion = document?.CurrentVersionMajor;
            if (currentVersion?.Id == null)
                return false;

            try
            {
                return SignatureSession.IsDocumentSupportedForSignatures(currentVersion.DocumentVersionFile?.DocName ?? "");
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Only a resend to the current pending recipient is accepted. The checks run in order: any
        /// id that is not an existing signatory fails first as a recipient change. Then every id
        /// must equal the current recipient. With signatories A (current) and B, {A} is resent,
        /// {A,C} fails the first check and {A,B} fails the second.
        /// </summary>
        private IHttpActionResult ResendOrderedSignatureRequest(
            SignatureSession session,
            ISet<Guid> requestedUserIds,
            User user)
        {
            HashSet<Guid> existingUserIds;
            var currentRecipient = GetCurrentInternalWorkflowRecipient(session, out existingUserIds);
            if (requestedUserIds.Any(id => !existingUserIds.Contains(id)))
                return Error(
                    "SIGNATURE_WORKFLOW_RECIPIENT_CHANGE",
                    "Recipients cannot be added to an ordered signing request. Resend to the current recipient, or ask an administrator to review the signing workflow.",
                    HttpStatusCode.Conflict
                );

            if (currentRecipient == null || requestedUserIds.Any(id => id != currentRecipient.UserId.Value))
                return Error(
                    "SIGNATURE_RECIPIENT_NOT_CURRENT",
                    "Only the current pending recipient can receive another request. Reload the recipient selection before retrying.",
                    HttpStatusCode.Conflict
                );

            var notifications = new List<System.Action>();
            using (var transaction = new DatabaseTransactionScope())
            {
                // Only the current recipient is messaged. Its deferred notifications run after the
                // transaction completes, and the response always reports 1.
                SignatureSession.DistributeInternalMessage(
                    new[] { currentRecipient },
                    currentRecipient.UserId.Value,
                    new XmlKeyedSection.SignatureSettings(),
                    SignatureSession.SignatureCommunication.FromSignatureSession(session),
                    user,
                    notifications
                );
                transaction.Complete();
            }

            foreach (var notification in notifications)
                notification();

            return Success(new
            {
                success = true,
                signaturesCreated = 1
            });
        }

        /// <summary>
        /// The checkbox shows only when folder or file building is enabled and bypass is allowed.
        /// Unset flags count as false, so a null doc type or unset flags hide it.
        /// </summary>
        private static bool IsUseFilingRulesCheckBoxVisible(DocType docType)
        {
            if (docType == null) return false;
            if (docType.FolderBuildingEnabled.GetValueOrDefault() || docType.FileBuildingEnabled.GetValueOrDefault())
                return docType.AllowUserToBypassFolderFileBuilding.GetValueOrDefault();
            return false;
        }

        /// <summary>
        /// When the checkbox is hidden, filing rules always apply, whatever was requested. When it
        /// is visible, the request decides and null means true: visible with false gives false,
        /// hidden with false gives true.
        /// </summary>
        private static bool ResolveUseFilingRules(DocType docType, bool? useFilingRulesRequest)
        {
            if (!IsUseFilingRulesCheckBoxVisible(docType)) return true;
            return useFilingRulesRequest.GetValueOrDefault(true);
        }

        private static bool LoadDocumentForPropertyUpdate(Document document, Guid documentId)
        {
            return document.LoadForPropertyUpdate(documentId);
        }

        /// <summary>
        /// Loads fields of every field type but only non-line-item ones, for the given doc type.
        /// </summary>
        private static DocTypeFieldCollection LoadDocumentPropertyNonLineFields(Guid docTypeId)
        {
            var fields = new DocTypeFieldCollection();
            fields.LoadByDocTypeIdAndFieldType(
                docTypeId,
                DocTypeFieldType.All,
                DocTypeFieldLineItemType.NonLineItem
            );
            return fields;
        }

    }
}
