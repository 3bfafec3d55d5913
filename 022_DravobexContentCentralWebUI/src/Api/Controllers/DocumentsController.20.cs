/*
 * Three Web API actions of a partial documents controller: changing or removing a document's own
 * retention policy, listing the retention overrides a user may see, and building the data for the
 * sharing dialog. Each action resolves the session user, parses and loads the document or
 * settings, checks edition or permissions, and only then reads or writes. Any exception is logged
 * and turned into a fixed error code, so callers never see exception text. A retention change
 * saves the policy row and also adds a minor document version that records the action. The listing
 * reads the same policy fields back to work out the time left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class DocumentsController : ReactApiController
    {
        // ====================================================================
        // POST /api/react/documents/{id}/retention
        // Sets/removes retention policy on a document
        // ====================================================================
        [HttpPost, Route("{id}/retention")]
        public IHttpActionResult SetDocumentRetentionPolicy(string id, SetRetentionPolicyRequest request)
        {
            try
            {
                // Step 1: Authentication
                var sessionUser = GetCurrentUser();
                // A missing session ends the request with 401 before the id is parsed or anything
                // is loaded.
                if (sessionUser == null)
                    return UnauthorizedError();

                // Step 2: Validate document ID
                Guid documentId;
                if (!Guid.TryParse(id, out documentId))
                    return Error("INVALID_ID", "Invalid document ID");

                var document = new Document();
                // LoadByPrimaryKey returns false when no row matches the parsed id, which becomes
                // a 404.
                if (!document.LoadByPrimaryKey(documentId))
                    return NotFoundError();

                // Step 3: Retention policy must be enabled on the document's type
                if (document.UpToDocTypeByDocTypeId.DocTypeRetentionPolicy.Enabled.HasValue)
                {
                    // An unset Enabled flag on the type's retention policy does not block the
                    // request; only an explicit false does.
                    if (!document.UpToDocTypeByDocTypeId.DocTypeRetentionPolicy.Enabled.Value)
                        return Error("RETENTION_DISABLED", "Retention policy is not enabled for this document type");
                }

                // Step 4: Checkout check
                if (document.DocumentCheckedOutCollectionByDocumentId.Count > 0)
                {
                    // Only the first checkout record is compared, so the user who holds the
                    // checkout may still change retention.
                    if (document.DocumentCheckedOutCollectionByDocumentId[0].UserId.Value != sessionUser.Id.Value)
                        return Error("DOCUMENT_CHECKED_OUT", "Document is checked out by another user", HttpStatusCode.Conflict);
                }

                // Step 5: Permission check
                var userPermissions = DocTypePermission.GetUnifiedPermissions(document.DocTypeId.Value, sessionUser.Id.Value, documentId);
                // Comparing with true makes a null permission count as denied, the same as false.
                if (userPermissions.AllowRetentionOverride != true)
                    return ForbiddenError();

                // Step 6: Validate request body
                if (request == null)
                    return Error("INVALID_REQUEST", "Request body is required");

                var retPolicy = new DocumentRetentionPolicy();
                // The policy is keyed by document id, so there is at most one per document, and
                // hasRetPolicy chooses between updating that row and creating a new one below.
                var hasRetPolicy = retPolicy.LoadByPrimaryKey(documentId);

                // The string switch matches exactly and is case-sensitive, so "Remove" or "PERIOD"
                // falls through to INVALID_ACTION.
                switch (request.Action)
                {
                    case "remove":
                    {
                        if (!hasRetPolicy)
                            return Error("NO_POLICY", "No retention policy exists to remove");

                        // The removal version is added through the policy's document reference
                        // while the policy row still exists, and unlike add or update it carries
                        // no XML details.
                        retPolicy.UpToDocument.AddVersionMinor(
                            sessionUser.DomainUserName,
                            DocumentVersion.ActionEnum.RetentionPolicyRemove,
                            false);
                        retPolicy.UpToDocument.Save();

                        retPolicy.MarkAsDeleted();
                        retPolicy.Save();
                        break;
                    }

                    case "indefinite":
                    {
                        // Reusing the loaded row when one exists means repeated calls update one
                        // policy instead of adding duplicates.
                        if (!hasRetPolicy)
                            retPolicy.AddNew();

                        retPolicy.DocumentId = documentId;
                        retPolicy.DomainUserName = sessionUser.DomainUserName;
                        // Disabled set to true is how an indefinite policy is stored, and
                        // GetRetentionOverrides reports such rows as "Never expires" whatever the
                        // period fields hold.
                        retPolicy.Disabled = true;
                        retPolicy.PeriodBase = 0;
                        retPolicy.PeriodMultiplier = 0;
                        retPolicy.PeriodDescription = DocumentRetentionPolicy.DisabledText;
                        // The policy is saved first, and the version's detail XML is then built
                        // from the description just set.
                        retPolicy.Save();

                        var indefVersion = retPolicy.UpToDocument.AddVersionMinor(
                            sessionUser.DomainUserName,
                            DocumentVersion.ActionEnum.RetentionPolicyAddUpdate,
                            false);
                        indefVersion.XmlKeyValuePairs = DocumentRetentionPolicy.DetailsToXml(retPolicy.PeriodDescription);
                        // The version is saved before its document, so the new minor version
                        // exists when the document is persisted.
                        indefVersion.Save();
                        retPolicy.UpToDocument.Save();
                        break;
                    }

                    case "period":
                    {
                        if (string.IsNullOrEmpty(request.PeriodType))
                            return Error("INVALID_PERIOD_TYPE", "Period type is required");

                        var periodTypes = DocTypeRetentionPolicy.PeriodTypes;
                        // The request's period type must be a key of PeriodTypes, because its
                        // mapped value becomes PeriodBase below.
                        if (!periodTypes.ContainsKey(request.PeriodType))
                            return Error("INVALID_PERIOD_TYPE", "Invalid period type");

                        // A missing multiplier defaults to 1, and the range check then rejects 0,
                        // negatives and anything above 999.
                        var multiplier = request.PeriodMultiplier ?? 1;
                        if (multiplier < 1 || multiplier > 999)
                            return Error("INVALID_MULTIPLIER", "Period multiplier must be between 1 and 999");

                        if (!hasRetPolicy)
                            retPolicy.AddNew();

                        retPolicy.DocumentId = documentId;
                        retPolicy.DomainUserName = sessionUser.DomainUserName;
                        retPolicy.Disabled = false;
                        // PeriodBase times PeriodMultiplier is read back as a day count in the
                        // overrides listing; for example a base of 7 with a multiplier of 4
                        // expires 28 days after creation.
                        retPolicy.PeriodBase = periodTypes[request.PeriodType];
                        retPolicy.PeriodMultiplier = multiplier;
                        retPolicy.PeriodDescription = DocTypeRetentionPolicy.GetPeriodDescription(request.PeriodType, multiplier);
                        retPolicy.Save();

                        var periodVersion = retPolicy.UpToDocument.AddVersionMinor(
                            sessionUser.DomainUserName,
                            DocumentVersion.ActionEnum.RetentionPolicyAddUpdate,
                            false);
                        periodVersion.XmlKeyValuePairs = DocumentRetentionPolicy.DetailsToXml(retPolicy.PeriodDescription);
                        periodVersion.Save();
                        retPolicy.UpToDocument.Save();
                        break;
                    }

                    default:
                        return Error("INVALID_ACTION", "Action must be 'period', 'indefinite', or 'remove'");
                }

                // Success carries no policy data, only a flag, so a client must reload to see the
                // stored description.
                return Success(new { success = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Failures after a partial save, such as a saved policy whose version failed,
                // still report this one generic code.
                return Error("RETENTION_SAVE_ERROR", "Failed to save retention policy");
            }
        }

        // ====================================================================
        // GET /api/react/documents/retention-overrides
        // Returns all documents with retention overrides visible to the user
        // ====================================================================
        [HttpGet, Route("retention-overrides")]
        public IHttpActionResult GetRetentionOverrides()
        {
            try
            {
                // Step 1: Authentication
                var sessionUser = GetCurrentUser();
                if (sessionUser == null)
                    return UnauthorizedError();

                // Step 2: Edition check
                var license = new UserLicense();
                // Workgroup edition is rejected with 403 before any permission or policy data is
                // read.
                if (license.Edition == ContentCentralEdition.Workgroup)
                    return Error("EDITION_NOT_SUPPORTED", "Retention policies are not available in Workgroup edition", HttpStatusCode.Forbidden);

                // Step 3: Permission check
                var folderSettings = new FolderSettings();
                bool overrideFlag = folderSettings.CheckCreatedByWhenLoadingCatalogList;
                // The user passes if they hold AllowRetentionOverride on any document type; the
                // folder setting is handed through as the second argument.
                bool hasPermission = sessionUser.HasSpecifiedPermissionForAnyDocType("AllowRetentionOverride", overrideFlag);
                if (!hasPermission)
                    return Error("ACCESS_DENIED", "You do not have permission to view retention overrides", HttpStatusCode.Forbidden);

                // Step 4: Get field restriction settings
                var docPropsSettings = new DocPropsSettings();
                // Field limiting applies only when enabled, otherwise a null field id is passed;
                // the user's allowed field values are collected either way.
                Guid? restrictToField = docPropsSettings.EnableFieldForLimitingPermissions
                    ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions
                    : (Guid?)null;

                var fieldValues = sessionUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId;
                var allowedFieldValues = fieldValues.Select(fv => fv.FieldValue).ToArray();

                // Step 5: Load retention policies
                var policies = new DocumentRetentionPolicyCollection();
                // The filtering by user, field and values happens inside LoadAllByUser, and this
                // method takes its result as the visible set.
                policies.LoadAllByUser(sessionUser.Id.Value, restrictToField, allowedFieldValues);

                // Step 6: Batch load documents
                var docIds = new List<Guid>();
                foreach (var policy in policies)
                {
                    // Policies without a document id are skipped and repeated ids are added once,
                    // keeping first-seen order for the batch load.
                    if (policy.DocumentId != null && !docIds.Contains(policy.DocumentId.Value))
                        docIds.Add(policy.DocumentId.Value);
                }
                // The result is looked up by id below, so a policy whose document did not load is
                // left out of the response.
                var docs = ReactApiController.LoadDocumentsByIds(docIds);
                // The batch is built once for all documents so that each MapToDto call below can
                // use the data it already holds.
                var docMapperBatch = DocumentMapperBatch.Build(docs.Values, sessionUser.Id.Value, includeFieldValues: true);

                // Step 7: Build DTOs
                var results = new List<RetentionOverrideDto>();
                foreach (var policy in policies)
                {
                    if (policy.DocumentId == null)
                        continue;

                    Document doc;
                    if (!docs.TryGetValue(policy.DocumentId.Value, out doc))
                        continue;

                    var baseDto = DocumentMapper.MapToDto(doc, sessionUser.Id.Value,
                        legacyContentLocation: GridColumn.TypeOfGrid.Retention,
                        legacyContentItemId: policy.DocumentId,
                        batch: docMapperBatch);

                    string timeRemaining;
                    // Only an explicit true counts as never expiring; a null Disabled is treated
                    // as an active period.
                    if (policy.Disabled == true)
                    {
                        timeRemaining = "Never expires";
                    }
                    else
                    {
                        // The created time is converted to local time to match DateTime.Now; with
                        // no created time the period counts from now.
                        var createdDate = doc.CreatedUtc.HasValue ? doc.CreatedUtc.Value.ToLocalTime() : DateTime.Now;
                        // A missing base or multiplier is treated as 1, so a policy with neither
                        // set expires one day after creation.
                        var periodDays = (double)((policy.PeriodBase ?? 1m) * (policy.PeriodMultiplier ?? 1));
                        var expirationDate = createdDate.AddDays(periodDays);
                        var timeSpan = expirationDate - DateTime.Now;

                        // TimeSpan.Days drops the partial day, so 23 hours left or any past date
                        // gives "Pending Removal" and 1 day 20 hours gives "1 Day".
                        if (timeSpan.Days < 1)
                            timeRemaining = "Pending Removal";
                        else if (timeSpan.Days == 1)
                            timeRemaining = "1 Day";
                        else
                            timeRemaining = timeSpan.Days.ToString("N0") + " Days";
                    }

                    // The override row copies the mapped document fields and adds the retention
                    // fields, with a null description or user name sent as an empty string.
                    results.Add(new RetentionOverrideDto
                    {
                        Id = baseDto.Id,
                        FolderId = baseDto.FolderId,
                        CatalogId = baseDto.CatalogId,
                        Name = baseDto.Name,
                        Extension = baseDto.Extension,
                        MimeType = baseDto.MimeType,
                        Size = baseDto.Size,
                        PageCount = baseDto.PageCount,
                        CreatedDate = baseDto.CreatedDate,
                        ModifiedDate = baseDto.ModifiedDate,
                        CreatedBy = baseDto.CreatedBy,
                        ModifiedBy = baseDto.ModifiedBy,
                        IsCheckedOut = baseDto.IsCheckedOut,
                        CheckedOutBy = baseDto.CheckedOutBy,
                        CheckedOutDate = baseDto.CheckedOutDate,
                        IsFavorite = baseDto.IsFavorite,
                        DocTypeId = baseDto.DocTypeId,
                        DocTypeName = baseDto.DocTypeName,
                        CatalogName = baseDto.CatalogName,
                        ThumbnailUrl = baseDto.ThumbnailUrl,
                        LegacyDocumentDetailUrl = baseDto.LegacyDocumentDetailUrl,
                        FieldValues = baseDto.FieldValues,
                        RetentionPolicy = policy.PeriodDescription ?? "",
                        TimeRemaining = timeRemaining,
                        OverridingUser = policy.DomainUserName ?? "",
                        NeverExpires = policy.Disabled == true
                    });
                }

                return Success(results);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // As with saving, the exception is only logged and the client gets a fixed code
                // and message.
                return Error("RETENTION_OVERRIDES_LOAD_ERROR", "Failed to load retention overrides");
            }
        }

        // ====================================================================
        // GET /api/react/documents/{id}/share-config
        // Returns sharing configuration for the modal
        // ====================================================================
        [HttpGet, Route("{id}/share-config")]
        public IHttpActionResult GetShareConfig(string id)
        {
            try
            {
                // Step 1: Authentication
                var sessionUser = GetCurrentUser();
                if (sessionUser == null)
                    return UnauthorizedError();

                // Step 2: Validate document ID
                Guid documentId;
                if (!Guid.TryParse(id, out documentId))
                    return Error("INVALID_ID", "Invalid document ID");

                var document = new Document();
                if (!document.LoadByPrimaryKey(documentId))
                    return NotFoundError();

                // Step 3: Access gate - verify user can view this document
                if (!PassesDocumentReadBoundary(sessionUser, document))
                    return ForbiddenError();

                // Step 4: Check share permissions
                var userPermissions = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId.Value,
                    sessionUser.Id.Value,
                    documentId);

                // A null share permission is reported as false.
                bool canShare = userPermissions.AllowDocShare == true;

                // Check short link permission for the document type
                bool canShortLink = false;
                var shortLinkPermission = new DocTypeShortLinkSharePermission();
                // With no short-link row for the document type, short links stay disabled.
                if (shortLinkPermission.LoadByPrimaryKey(document.DocTypeId.Value))
                {
                    canShortLink = shortLinkPermission.AllowShortLinkSharing == true;
                }

                // Build short link URL
                string shortLinkUrl = null;
                if (canShortLink)
                {
                    var shortLinkId = DocumentShortLink.GetShortLinkId(documentId);
                    // The URL is a relative path, so the client resolves it against its own host.
                    shortLinkUrl = "/c/" + shortLinkId;
                }

                // Step 5: Load users (limited fields for performance)
                var userCollection = new UserCollection();
                // Only these columns are loaded, so other properties of the loaded users are not
                // filled in and must not be read here.
                userCollection.Query.Select(
                    userCollection.Query.Id,
                    userCollection.Query.DomainUserName,
                    userCollection.Query.FirstName,
                    userCollection.Query.LastName,
                    userCollection.Query.Email
                );
                userCollection.Query.Load();

                // Load groups (limited fields for performance)
                var groupCollection = new GroupCollection();
                groupCollection.Query.Select(
                    groupCollection.Query.Id,
                    groupCollection.Query.Name
                );
                groupCollection.Query.Load();

                // Name joins the login with the trimmed full name, for example "user1" with an
                // empty first name and last name "Smith" gives "user1 Smith", and with both names
                // empty just "user1".
                var users = userCollection.Select(u => new ShareRecipientOption
                {
                    Id = u.Id.Value.ToString(),
                    Name = (u.DomainUserName + " " + (u.FirstName + " " + u.LastName).Trim()).TrimEnd(),
                    Email = u.Email
                }).OrderBy(u => u.Name).ToList();

                // Groups use the same option shape with Email always null, and both lists are
                // sorted by display name.
                var groups = groupCollection.Select(g => new ShareRecipientOption
                {
                    Id = g.Id.Value.ToString(),
                    Name = g.Name,
                    Email = null
                }).OrderBy(g => g.Name).ToList();

                // Step 6: Get mail settings and expiration config
                var mailSettings = new MailSettings();
                var workQueueSettings = new WorkQueueSettings();

                // Step 7: Load address book for the current user (if email server is defined)
                var addressBook = new List<AddressBookEntry>();
                // The address book is loaded only when an email server is set up, so without one
                // the list is empty, not null.
                if (mailSettings.EmailServerIsDefined)
                {
                    var addressBookItems = new UserAddressBookItemCollection();
                    if (addressBookItems.LoadByUserForEmail(sessionUser.Id.Value))
                    {
                        foreach (var item in addressBookItems)
                        {
                            // Entries without an email address are skipped, and a missing contact
                            // or company name is sent as an empty string.
                            if (!string.IsNullOrEmpty(item.Email))
                            {
                                addressBook.Add(new AddressBookEntry
                                {
                                    Email = item.Email,
                                    ContactName = item.ContactName ?? "",
                                    CompanyName = item.CompanyName ?? ""
                                });
                            }
                        }
                    }
                }

                // Step 8: Return response
                return Success(new ShareConfigResponse
                {
                    DocumentId = documentId.ToString(),
                    DocumentName = document.CurrentVersionMajor != null
                        ? document.CurrentVersionMajor.DocumentVersionFile.BaseName
                        : documentId.ToString(),
                    CanShare = canShare,
                    CanShortLink = canShortLink,
                    ShortLinkUrl = shortLinkUrl,
                    Users = users,
                    Groups = groups,
                    HasEmailServer = mailSettings.EmailServerIsDefined,
                    LimitExpiration = workQueueSettings.LimitExpiration,
                    MaxExpirationMultiplier = workQueueSettings.LimitExpiration
                        ? (int?)workQueueSettings.MaxExpirationMultiplier
                        : null,
                    MaxExpirationInterval = workQueueSettings.LimitExpiration
                        ? workQueueSettings.MaxExpirationInterval.ToString()
                        : null,
                    AddressBook = addressBook
                });
            }
            catch (Exception ex)
            {
                // Errors here map to a single code, and the user and group lists are not returned
                // in part.
                LogException(ex);
                return Error("SHARE_CONFIG_ERROR", "Failed to load share configuration");
            }
        }
    }
}
