/*
 * Shares a document and renames a document through two HTTP POST endpoints on the documents API
 * controller. Both endpoints first resolve the signed-in user, parse the route id as a Guid, load
 * the document and check unified document-type permissions before they change anything. Sharing
 * works out one expiration window, which the work-queue settings may cap, and then creates or
 * refreshes work-queue entries for users and groups, or sends email with a short link. Renaming
 * moves the current version to its own folder under a cleaned name that keeps the old extension,
 * then writes a log entry and returns a freshly reloaded DTO. Any exception is logged and turned
 * into a generic error code.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using PathUtility = Dravobex.NetExt.IO.PathUtility;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// API controller for Document operations (get, list, download, checkout, checkin, share).
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        #region Share Endpoint

        /// <summary>
        /// Share a document with users, groups, emails, or via short link
        /// </summary>
        [HttpPost, Route("{id}/share")]
        public IHttpActionResult ShareDocument(string id, [FromBody] ShareDocumentRequest request)
        {
            // Every failure below this point, including ones thrown by the business objects, is
            // caught at the end, logged, and returned as SHARE_ERROR, so the caller never receives
            // exception details.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                Guid docId;
                // A malformed id is rejected before any database access is made.
                if (!Guid.TryParse(id, out docId))
                    return Error("INVALID_ID", "Invalid document ID");

                var document = new Document();
                if (!document.LoadByPrimaryKey(docId))
                    return NotFoundError();
                // The read boundary is checked before the share permission, so a caller must pass
                // both checks to go on.
                if (!PassesDocumentReadBoundary(user, document))
                    return ForbiddenError();

                // Check share permission
                var permission = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId.GetValueOrDefault(),
                    user.Id.GetValueOrDefault(),
                    docId,
                    null,
                    null);

                // A null AllowDocShare counts as false through GetValueOrDefault, so an unset
                // permission denies sharing.
                if (!permission.AllowDocShare.GetValueOrDefault())
                    return ForbiddenError();

                // The body is validated only after the permission checks, so a caller without
                // rights gets Forbidden instead of INVALID_REQUEST.
                if (request == null)
                    return Error("INVALID_REQUEST", "Request body is required");

                // Parse expiration settings
                WorkQueueIntervalType? expirationInterval = null;
                // Both values stay null when NeverExpires is set, unless the system limit below
                // replaces them with the maximum.
                int? expirationMultiplier = null;

                if (!request.NeverExpires)
                {
                    // A blank interval leaves the interval null while the multiplier is still
                    // copied from the request.
                    if (!string.IsNullOrWhiteSpace(request.ExpirationInterval))
                    {
                        WorkQueueIntervalType parsed;
                        // Parsing ignores case, and an unknown interval name rejects the whole
                        // request before any share is made.
                        if (!Enum.TryParse(request.ExpirationInterval, true, out parsed))
                            return Error("INVALID_INTERVAL", "Invalid expiration interval");
                        expirationInterval = parsed;
                    }
                    expirationMultiplier = request.ExpirationMultiplier;
                }

                // Check system expiration limits
                var wqSettings = new WorkQueueSettings();
                // With the limit turned on, a never-expiring share is forced to the maximum
                // window, and a longer request is shortened to it.
                if (wqSettings.LimitExpiration)
                {
                    if (request.NeverExpires)
                    {
                        expirationMultiplier = wqSettings.MaxExpirationMultiplier;
                        expirationInterval = wqSettings.MaxExpirationInterval;
                    }
                    else if (expirationMultiplier.HasValue && expirationInterval.HasValue)
                    {
                        // For example, a request of 3 units of an interval mapped to 1440 minutes
                        // gives 4320; against a maximum of 2 such units, or 2880, it is replaced
                        // by the maximum pair.
                        var requestedMinutes = expirationMultiplier.Value * WorkQueueDocument.WorkQueueIntervalTypeInMinutes[expirationInterval.Value];
                        var maxMinutes = wqSettings.MaxExpirationMultiplier * WorkQueueDocument.WorkQueueIntervalTypeInMinutes[wqSettings.MaxExpirationInterval];
                        // A request equal to the maximum is kept, and the cap is skipped when
                        // either requested value is null.
                        if (requestedMinutes > maxMinutes)
                        {
                            expirationMultiplier = wqSettings.MaxExpirationMultiplier;
                            expirationInterval = wqSettings.MaxExpirationInterval;
                        }
                    }
                }

                // Load current version for file name
                document.CurrentVersionMajor.LoadCurrentMajor(docId);

                // Resolve short link capability from the target document class.
                var classShortLinkPermission = new DocTypeShortLinkSharePermission();
                // The && stops early, so AllowShortLinkSharing is read only when a row was loaded
                // for the document type; otherwise short links are off.
                var blnAllowShortLinkSharing = classShortLinkPermission.LoadByDocTypeId(document.DocTypeId.GetValueOrDefault())
                    && classShortLinkPermission.AllowShortLinkSharing.Value;

                // Generate short link ID and file name from document
                string strShortLinkId = DocumentShortLink.GetShortLinkId(document.Id.GetValueOrDefault());
                // The version file's base name is used when present, and the document Guid string
                // is used otherwise.
                var strFileName = document.CurrentVersionMajor?.DocumentVersionFile?.BaseName
                    ?? document.Id.GetValueOrDefault().ToString();

                // Determine server URL
                var notificationSettings = new NotificationSettings();
                // The override URL is used only when it is turned on and not empty, and the
                // application's server URL is used in every other case.
                var strServerUrl = (notificationSettings.OverrideServerURL && !string.IsNullOrEmpty(notificationSettings.ServerURL))
                    ? notificationSettings.ServerURL
                    : Utility.ServerUrl;
                // A trailing slash is guaranteed so that appending "c/" and the short link id
                // builds a valid path.
                if (!strServerUrl.EndsWith("/")) strServerUrl += "/";

                // The meaning of the count depends on the branch: sent emails, newly created user
                // entries, group entries touched, or email recipients processed.
                int sharedCount = 0;

                // Short link only - email recipients directly
                if (request.ShortLinkOnly && request.EmailAddresses != null && request.EmailAddresses.Length > 0)
                {
                    var strShortLinkUrl = strServerUrl + "c/";

                    foreach (var email in request.EmailAddresses)
                    {
                        // Addresses are trimmed and lowercased, and null or whitespace-only
                        // entries are skipped; the same address listed twice is still processed
                        // twice.
                        var normalizedEmail = email?.Trim().ToLowerInvariant();
                        if (string.IsNullOrEmpty(normalizedEmail))
                            continue;

                        var strFileNameAndShortLink = strFileName + "<br /><a href=\"" + strShortLinkUrl + strShortLinkId + "\">" + strShortLinkUrl + strShortLinkId + "</a><br />";
                        // The HTML body uses encoded copies of the URL and file name, while the
                        // plain-text body builds its line from the raw values.
                        var strEncodedShortLink = System.Net.WebUtility.HtmlEncode(strShortLinkUrl + strShortLinkId);
                        var htmlFileNameAndShortLink = System.Net.WebUtility.HtmlEncode(strFileName) + "<br /><a href=\"" + strEncodedShortLink + "\">" + strEncodedShortLink + "</a><br />";
                        // The sender is labelled by email when one is set, and by user name
                        // otherwise.
                        var strUserName = !string.IsNullOrEmpty(user.Email) ? user.Email : user.UserName;
                        var subject = string.Format(Resources.wq_assign_ShareEmailSubject, strUserName);
                        var plainTextBody = normalizedEmail + ":\n\n" + Resources.wq_assign_ShareEmailBodySingle + "\n\n" + strFileNameAndShortLink + "\n\n" + Resources.wq_assign_ShareEmailBodyFooter + "\n\n--Content Central";
                        var htmlBody = "<!DOCTYPE html><html><body><p>" + System.Net.WebUtility.HtmlEncode(normalizedEmail) + ":</p><p>" + Resources.wq_assign_ShareEmailBodySingle + "</p><p><strong>" + htmlFileNameAndShortLink + "</strong></p><p>" + Resources.wq_assign_ShareEmailBodyFooter + "</p><p>--Content Central</p></body></html>";

                        // The address book is updated after this block whether or not the send
                        // succeeded.
                        try
                        {
                            var msg = Messaging.CreateEmail(normalizedEmail, Guid.Empty, null, subject, htmlBody, plainTextBody);
                            Messaging.SendEmailAsync(msg);
                            // The share is logged with the request's client address, which is null
                            // outside an HTTP context.
                            WorkQueueDocument.LogShareEmailDistribution(user, document, System.Web.HttpContext.Current?.Request?.UserHostAddress, normalizedEmail, subject, plainTextBody, null);
                            // Only recipients whose create, send and log calls all finish without
                            // an exception are counted.
                            sharedCount++;
                        }
                        catch (Exception)
                        {
                            // Continue with other recipients
                        }

                        // Add to address book
                        UserAddressBookItem.AddEmailAddressToAddressBookIfNotExists(user, normalizedEmail);
                    }

                    // This returns early, so in short-link mode any UserIds and GroupIds in the
                    // request are ignored.
                    return Success(new { success = true, sharedCount });
                }

                // Share to users
                if (request.UserIds != null)
                {
                    foreach (var userId in request.UserIds)
                    {
                        Guid targetUserId;
                        // Ids that are not valid Guids are skipped without reporting an error.
                        if (!Guid.TryParse(userId, out targetUserId))
                            continue;

                        var wqDoc = new WorkQueueDocument();
                        // A user who already has a work-queue entry for this document is left
                        // unchanged and is not counted.
                        if (!wqDoc.LoadByDocumentAndUser(docId, targetUserId))
                        {
                            WorkQueueDocument.CreateNew(docId, null, targetUserId, WorkQueueDocument.MemberType.User,
                                expirationInterval, expirationMultiplier, user, false, true, false);
                            sharedCount++;
                        }
                    }
                }

                // Share to groups
                if (request.GroupIds != null)
                {
                    foreach (var groupId in request.GroupIds)
                    {
                        Guid targetGroupId;
                        if (!Guid.TryParse(groupId, out targetGroupId))
                            continue;

                        var wqDoc = new WorkQueueDocument();
                        // An existing group entry is reopened: its completions are cleared and a
                        // new arrival event is raised, instead of creating a duplicate.
                        if (wqDoc.LoadByDocumentAndGroup(docId, targetGroupId))
                        {
                            // Reset completions
                            wqDoc.WorkQueueDocumentCompletionCollectionByWorkQueueDocumentId.MarkAllAsDeleted();
                            // Saving after MarkAllAsDeleted writes the deletions before the
                            // arrival event is created.
                            wqDoc.Save();
                            wqDoc.CreateArrivalWorkflowEvent(user.Id.GetValueOrDefault());
                        }
                        else
                        {
                            WorkQueueDocument.CreateNew(docId, null, targetGroupId, WorkQueueDocument.MemberType.Group,
                                expirationInterval, expirationMultiplier, user, false, true, false);
                        }
                        // Group shares are counted whether the entry was reopened or newly
                        // created.
                        sharedCount++;
                    }
                }

                // Share via email recipients (with user lookup)
                if (request.EmailAddresses != null && request.EmailAddresses.Length > 0)
                {
                    var documentsToShare = new List<WorkQueueDocument.DocumentToShare>();
                    // A single-item list describes this document, its short-link setting, its id
                    // and its file name for the recipient helper.
                    documentsToShare.Add(new WorkQueueDocument.DocumentToShare(true, blnAllowShortLinkSharing, strShortLinkId, document.Id.GetValueOrDefault(), document.DocTypeId.GetValueOrDefault(), strFileName));

                    foreach (var email in request.EmailAddresses)
                    {
                        var normalizedEmail = email?.Trim().ToLowerInvariant();
                        if (string.IsNullOrEmpty(normalizedEmail))
                            continue;

                        var recipient = new WorkQueueDocument.Recipient(normalizedEmail);

                        // Look up existing user by email
                        var userCol = new UserCollection();
                        // When several users match the address, only the first one returned is
                        // linked to the recipient.
                        if (userCol.LoadByEmailAddressSearch(normalizedEmail))
                        {
                            foreach (User existingUser in userCol)
                            {
                                recipient.ExistingUserId = existingUser.Id.GetValueOrDefault();
                                recipient.ExistingUserName = existingUser.UserName;
                                break;
                            }
                        }

                        WorkQueueDocument.ShareDocumentToRecipient(documentsToShare, recipient,
                            expirationInterval, expirationMultiplier,
                            user, System.Web.HttpContext.Current?.Request?.UserHostAddress,
                            strServerUrl, null, true);

                        // Each non-empty address is counted even if the helper found no matching
                        // user.
                        sharedCount++;
                    }
                }

                // Counts from the user, group and email branches are added together, so one person
                // reached in several ways is counted more than once.
                return Success(new { success = true, sharedCount });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SHARE_ERROR", "Failed to share document");
            }
        }

        #endregion

        #region Rename Endpoint

        /// <summary>
        /// Renames the current major version of a document by moving it to its own folder under a
        /// new, cleaned file name.
        /// </summary>
        [HttpPost, Route("{id}/rename")]
        public IHttpActionResult RenameDocument(string id, [FromBody] RenameDocumentRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // Validate request
                if (request == null || string.IsNullOrWhiteSpace(request.NewName))
                    return Error("INVALID_REQUEST", "New name is required");

                Guid docId;
                // The body is validated before the id, so a missing name is reported ahead of a
                // bad id.
                if (!Guid.TryParse(id, out docId))
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID");

                // Load document
                var doc = new Document();
                if (!doc.LoadByPrimaryKey(docId))
                    return NotFoundError("Document not found");

                // Load current version
                doc.CurrentVersionMajor = new DocumentVersion();
                // The current major version is loaded into a new DocumentVersion so that the file
                // name and path below refer to it.
                doc.CurrentVersionMajor.LoadCurrentMajor(docId);

                // Check edit permission
                var permissions = DocTypePermission.GetUnifiedPermissions(
                    doc.DocTypeId.GetValueOrDefault(),
                    user.Id.GetValueOrDefault(),
                    doc.Id.GetValueOrDefault(),
                    null,
                    null);
                // Renaming requires metadata-edit permission; any document with a checkout record
                // is then refused.
                if (!permissions.AllowDocMetaEdit.Value)
                    return Error("PERMISSION_DENIED", "You do not have permission to rename this document");

                // Check for existing checkout
                if (doc.DocumentCheckedOutCollectionByDocumentId.Count > 0)
                    return Error("CHECKED_OUT", "Cannot rename a checked-out document");

                // Sanitize the new filename
                var fileName = PathUtility.SubstituteInvalidFileNameChars(request.NewName.Trim(), "_");
                // An empty result after character substitution is rejected.
                if (string.IsNullOrEmpty(fileName))
                    return Error("INVALID_REQUEST", "Please enter a valid name");

                // Preserve original extension
                var strExtension = System.IO.Path.GetExtension(doc.CurrentVersionMajor.DocumentVersionFile.BaseName);
                // The old extension always wins; for example, with base name "Report.docx", both
                // "Final" and "Final.pdf" become "Final.docx".
                if (!string.IsNullOrEmpty(strExtension))
                    fileName = System.IO.Path.ChangeExtension(fileName, strExtension);

                // Rename = move to same folder with new name
                var strOldDocPath = doc.CurrentVersionMajor.GetDocPath();
                var strOldFolderPath = System.IO.Path.GetDirectoryName(strOldDocPath);
                // The source and target document type are the same and the folder is unchanged, so
                // only the file name differs.
                doc.Move(doc.DocTypeId.GetValueOrDefault(), doc.DocTypeId.GetValueOrDefault(), strOldFolderPath, fileName,
                         user.Id.GetValueOrDefault(), new Dictionary<Guid, string>(), user.DomainUserName, null, true, true, true, false);

                // Log the rename action
                var logEntry = new LogEntry();
                // AddNew must come before the fields are set so that the values go into a new row.
                logEntry.AddNew();
                logEntry.Action = LogEntry.ActionType.Rename.ToString();
                // The path is read after Move, so the log records whatever path the version object
                // reports at that point.
                logEntry.DocumentPath = doc.CurrentVersionMajor.GetDocPath();
                logEntry.DomainUserName = user.DomainUserName;
                logEntry.IPAddress = System.Web.HttpContext.Current.Request.UserHostAddress;
                logEntry.UserId = user.Id;
                // A failure while saving the log does not undo the rename or fail the request.
                try { logEntry.Save(); } catch { /* Ignore logging errors */ }

                // Reload document to return updated DTO
                doc = new Document();
                // A fresh load makes sure the returned DTO reflects the saved state after the
                // move.
                doc.LoadByPrimaryKey(docId);

                // Return updated document
                return Success(DocumentMapper.MapToDto(doc, user.Id.GetValueOrDefault()));
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client gets only the generic message for RENAME_ERROR; the details go only
                // to the exception log.
                return Error("RENAME_ERROR", Dravobex.ContentCentral.BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("RENAME_ERROR"));
            }
        }
        #endregion
    }
}
