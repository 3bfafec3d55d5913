/*
 * Builds one page of approval queue rows for a user and counts that user's items in the work,
 * approval, signature and awaiting-signature queues. LoadApprovalQueueItems loads a page of
 * approval steps and batch-loads their documents, doc types, catalogs, process members, processes
 * and creators into dictionaries. A second pass turns each step into a QueueItemDto with a
 * deadline, neighbouring member names and approve/reject labels, and a final loop enriches every
 * item from the lookups built earlier. The count methods pass the same limiting-permission field
 * and user values to their queries, and each method logs any exception caught in its try block and
 * rethrows it.
 */
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using static Dravobex.ContentCentral.BusinessObjects.WorkflowRule;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.ApprovalQueue;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    using Dravobex.ContentCentral.WebUI.Properties;
    /// <summary>
    /// Queues Controller for WorkQueue and ApprovalQueue operations
    /// </summary>
    public partial class QueuesController : ReactApiController
    {
        #region Helper Methods

        /// <summary>
        /// Loads approval queue items for a user with pagination
        /// </summary>
        private List<QueueItemDto> LoadApprovalQueueItems(
            User user,
            int pageIndex,
            int pageSize,
            QueueQuery query = null,
            bool includeFieldValues = false,
            Guid? linkedDocumentId = null)
        {
            // Only steps whose document was found in the batch load become items, so the list can
            // be shorter than pageSize; a null query falls back to the default ApprovalQueue query
            // for sort, filters and columns.
            var items = new List<QueueItemDto>();
            query = query ?? QueueQuery.Default(TypeOfGrid.ApprovalQueue);

            // These are populated inside the try for enrichment use after the main loop
            Dictionary<Guid, DocType> docTypeLookup = null;
            DocumentMapperBatch mapperBatch = null;

            try
            {
                // The limiting field id is passed only when EnableFieldForLimitingPermissions is
                // on, otherwise null, together with every limiting field value stored for the
                // user; the count methods below pass the same pair so totals match the rows.
                var steps = new ApprovalProcessStepCollection();

                var limitingDocPropsConfigSection = new DocPropsSettings();
                var userLimitingPermissionFields = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                    .Select(fv => fv.FieldValue).ToArray();

                // The caller's pageIndex is sent one higher, so pageIndex 0 is requested as page 1
                // with pageSize rows.
                steps.LoadByUserPaged(
                    user.Id.Value,
                    linkedDocumentId,
                    pageIndex + 1,
                    pageSize,
                    query.OrderDataType,
                    query.OrderTable,
                    query.OrderColumn,
                    query.OrderCustom,
                    query.Descending,
                    limitingDocPropsConfigSection.EnableFieldForLimitingPermissions ? limitingDocPropsConfigSection.GlobalDocTypeFieldIdForLimitingPermissions : null,
                    userLimitingPermissionFields,
                    query.Filters,
                    query.Columns);

                // One calculation instance serves every row on the page and is used only for
                // member deadlines.
                var calculation = new BusinessHoursCalculation("AdmCCWebsite");

                // Collect document ids from steps
                var approvalDocumentIds = new List<Guid>();
                // These id lists may contain duplicates when several steps share a document or
                // process; they only feed the batch loads below so the row loop needs no per-row
                // queries.
                var approvalProcessIds = new List<Guid>();
                foreach (ApprovalProcessStep row in steps)
                {
                    // Steps without a DocumentId are still iterated here but are skipped when
                    // items are built.
                    if (row.DocumentId.HasValue)
                        approvalDocumentIds.Add(row.DocumentId.Value);
                    if (row.ApprovalProcessId.HasValue)
                        approvalProcessIds.Add(row.ApprovalProcessId.Value);
                }

                // Batch-load documents
                var approvalDocsByIds = LoadDocumentsByIds(approvalDocumentIds);

                // Collect DocTypeIds and CatalogIds for this page, then resolve names
                BuildDocTypeAndCatalogLookups(
                    approvalDocsByIds.Values, out docTypeLookup, out var approvalCatalogsByIds);

                // The batch is shared by GetFolderIdForDocument, LoadQueueFieldValues and
                // EnrichQueueItem, so it must be built before the row loop and kept for the
                // enrichment loop after the try.
                mapperBatch = DocumentMapperBatch.Build(
                    approvalDocsByIds.Values, user.Id.Value, includeFieldValues);

                // Load approval process members (for current and next members)
                Dictionary<Guid, ApprovalProcessMember> membersById;
                // membersById resolves each step's current member, while membersByPosition is
                // searched by FindMemberAtPosition for the neighbouring positions in the same
                // process.
                var membersByPosition = LoadApprovalProcessMembersByPosition(approvalProcessIds, out membersById);

                // Load approval processes (for member deadlines)
                var approvalProcessById = LoadApprovalProcessesByIds(approvalProcessIds);

                // Batch-load document creators
                var approvalCreatorIds = approvalDocsByIds.Values
                    .Where(d => d.CreatedByUserId != null)
                    .Select(d => d.CreatedByUserId.Value);
                // Creators are needed only when a neighbouring member has the Creator type, whose
                // display name comes from the document's creator.
                var approvalCreatorsByIds = LoadUsersByIds(approvalCreatorIds);

                // Load the approval process settings used for the approve/reject labels. Fall back
                // to null so the labels keep their defaults if the lookup fails.
                ApprovalProcessSettings jsVardApprovalProcessSettings = null;
                try { jsVardApprovalProcessSettings = new ApprovalProcessSettings(); } catch { jsVardApprovalProcessSettings = null; }

                // Second pass over the same steps, now able to read every preloaded dictionary
                // without further loading per step.
                foreach (ApprovalProcessStep row in steps)
                {
                    if (!row.DocumentId.HasValue)
                        continue;

                    if (!approvalDocsByIds.TryGetValue(row.DocumentId.Value, out var doc))
                        continue;

                    // Ensure CurrentVersionMajor is set
                    if (doc.CurrentVersionMajor?.Id == null)
                    {
                        // When the document has no current major version, or that version has no
                        // Id, it is loaded by document id and stored on the cached document, which
                        // the folder, page count and field value steps then read.
                        doc.CurrentVersionMajor = new DocumentVersion();
                        doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id.Value);
                    }

                    var docVersionFile = doc.CurrentVersionMajor.DocumentVersionFile;

                    var docName = ApprovalQueueHelper.GetApprovalQueueItemName(row, docVersionFile);

                    // Defaults cover a doc type missing from the lookup; a found doc type with a
                    // CatalogId whose catalog was not loaded yields that catalogId but still the
                    // name "Unknown".
                    string docTypeName = "Unknown";
                    var catalogId = Guid.Empty;
                    string catalogName = "Unknown";
                    if (doc.DocTypeId != null && docTypeLookup.TryGetValue(doc.DocTypeId.Value, out var docType))
                    {
                        docTypeName = docType.Name ?? "Unknown";
                        if (docType.CatalogId != null)
                        {
                            catalogId = docType.CatalogId.Value;
                            if (approvalCatalogsByIds.TryGetValue(docType.CatalogId.Value, out var catalog))
                                catalogName = catalog.Name ?? "Unknown";
                        }
                    }

                    // If either the process or the current member cannot be resolved, the deadline
                    // and both neighbour names stay null.
                    ApprovalProcess approvalProcess = null;
                    if (row.ApprovalProcessId != null)
                        approvalProcessById.TryGetValue(row.ApprovalProcessId.Value, out approvalProcess);

                    ApprovalProcessMember currentMember = null;
                    if (row.ApprovalProcessMemberId != null)
                        membersById.TryGetValue(row.ApprovalProcessMemberId.Value, out currentMember);

                    // A null ActingUserName becomes an empty string rather than null in
                    // AssignedBy.
                    var assignedBy = string.IsNullOrEmpty(row.ActingUserName) ? string.Empty : row.ActingUserName;

                    // Calculate MemberDeadline from approval process settings
                    DateTime? memberDeadline = null;
                    // A deadline needs deadlines enabled on the process, both interval and
                    // multiplier on the member, and a creation time; missing any one leaves
                    // DueDate and MemberDeadline null.
                    if (approvalProcess != null && currentMember != null
                        && approvalProcess.MemberDeadlinesEnabled)
                    {
                        var deadlineInterval = currentMember.DeadlineIntervalAsEnum;
                        var deadlineMultiplier = currentMember.DeadlineMultiplier;
                        if (deadlineInterval.HasValue && deadlineMultiplier.HasValue
                            && row.CreatedUtc != null)
                        {
                            // The stored time is marked Utc before wrapping, so the DateTimeOffset
                            // has a zero offset; an Unspecified kind would be read with the
                            // server's local offset.
                            var createdOffset = new DateTimeOffset(DateTime.SpecifyKind(row.CreatedUtc.Value, DateTimeKind.Utc));
                            var deadline = calculation.GetResultingDateFromIntervalInFuture(
                                createdOffset, deadlineMultiplier.Value, deadlineInterval.Value);
                            // The same UTC value fills both DueDate and MemberDeadline on the
                            // item.
                            memberDeadline = deadline.UtcDateTime;
                        }
                    }

                    // Determine NextMember and PreviousMember names
                    string previousMember = null;
                    string nextMember = null;

                    // Position.Value is read without a check, so a resolved current member is
                    // expected to have a position.
                    if (approvalProcess != null && currentMember != null)
                    {
                        // Look for the NEXT member (Position + 1)
                        var nextPosition = currentMember.Position.Value + 1;
                        // For a current member at position 3 this looks up position 4 in the same
                        // process; if nothing is there, the current member is treated as last and
                        // a "you are last" or "group is last" resource is shown instead.
                        var nextPositionMember = FindMemberAtPosition(membersByPosition, row.ApprovalProcessId.Value, nextPosition);
                        if (nextPositionMember != null)
                        {
                            // An override name is used only when the process allows overrides and
                            // the override is non-empty, with a group suffix for Group members.
                            if (approvalProcess.AllowMemberNameOverride.Value && !string.IsNullOrEmpty(nextPositionMember.MemberNameOverride))
                            {
                                nextMember = nextPositionMember.MemberNameOverride;
                                if (nextPositionMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
                                    nextMember += $" ({Resources.apq_Group})";
                            }
                            else if (nextPositionMember.TypeEnum == ApprovalProcessMember.MemberType.Creator && doc.CreatedByUserId != null)
                            {
                                // A Creator member is shown as the document creator's
                                // DomainUserName; if that user was not loaded, nextMember stays
                                // null. A Creator member on a document with no CreatedByUserId
                                // falls through to MemberName.
                                if (approvalCreatorsByIds.TryGetValue(doc.CreatedByUserId.Value, out var nextCreator))
                                    nextMember = nextCreator.DomainUserName;
                            }
                            else
                            {
                                nextMember = nextPositionMember.MemberName;
                            }
                        }
                        else
                        {
                            // Next position doesn't exist - this is the last member
                            if (currentMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
                                nextMember = Resources.apq_GroupIsLast;
                            else
                                nextMember = Resources.apq_YouAreLast;
                        }

                        // Look for the PREVIOUS member (Position - 1)
                        var prevPosition = currentMember.Position.Value - 1;
                        // Mirrors the next-member lookup one position lower: for a current member
                        // at position 1 with nothing found at 0, the "you are first" or "group is
                        // first" resource is shown.
                        var prevPositionMember = FindMemberAtPosition(membersByPosition, row.ApprovalProcessId.Value, prevPosition);
                        if (prevPositionMember != null)
                        {
                            // Same precedence as for the next member: override, then creator name,
                            // then MemberName.
                            if (approvalProcess.AllowMemberNameOverride.Value && !string.IsNullOrEmpty(prevPositionMember.MemberNameOverride))
                            {
                                previousMember = prevPositionMember.MemberNameOverride;
                                if (prevPositionMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
                                    previousMember += $" ({Resources.apq_Group})";
                            }
                            else if (prevPositionMember.TypeEnum == ApprovalProcessMember.MemberType.Creator && doc.CreatedByUserId != null)
                            {
                                if (approvalCreatorsByIds.TryGetValue(doc.CreatedByUserId.Value, out var prevCreator))
                                    previousMember = prevCreator.DomainUserName;
                            }
                            else
                            {
                                previousMember = prevPositionMember.MemberName;
                            }
                        }
                        else
                        {
                            // Previous position doesn't exist - this is the first member
                            if (currentMember.TypeEnum == ApprovalProcessMember.MemberType.Group)
                                previousMember = Resources.apq_GroupIsFirst;
                            else
                                previousMember = Resources.apq_YouAreFirst;
                        }
                    }

                    // Get FolderId from preloaded caches
                    var folderId = GetFolderIdForDocument(doc, catalogId, mapperBatch);

                    // Get PagesCaptured from document version
                    int? pagesCaptured = doc.CurrentVersionMajor?.PagesCaptured;

                    // Resolve the approve/reject labels and their modes
                    string approveLabel = null;
                    string rejectLabel = null;
                    // Modes stay "default" and labels stay null unless the settings loaded and
                    // label resolution ran.
                    string approveLabelMode = "default";
                    string rejectLabelMode = "default";
                    // Any exception here is swallowed per row, keeping whatever was assigned
                    // before the throw, so an item can end up with an approve label but a null
                    // reject label.
                    try
                    {
                        if (jsVardApprovalProcessSettings != null)
                        {
                            // A member with a signature definition is flagged so the approve label
                            // can differ; the reject label does not take this flag.
                            var isSignatureMember = currentMember?.ApprovalSignatureDefinitionSignatureId != null;
                            approveLabel = ApprovalLabelHelper.GetApproveLabel(row, jsVardApprovalProcessSettings, isSignatureMember);
                            rejectLabel = ApprovalLabelHelper.GetRejectLabel(row, jsVardApprovalProcessSettings);
                            approveLabelMode = LabelModeToString(jsVardApprovalProcessSettings.ApproveLabelMode);
                            rejectLabelMode = LabelModeToString(jsVardApprovalProcessSettings.RejectLabelMode);
                        }
                    }
                    catch { }

                    // AssignedTo is the requesting user's name, not the process member;
                    // AssignedDate falls back to the current UTC time, Priority to 0 and Status to
                    // "Pending" when Direction is null, while Direction itself is copied unchanged
                    // and Instructions is always null.
                    var item = new QueueItemDto
                    {
                        Id = row.Id.Value.ToString(),
                        DocumentId = row.DocumentId.Value.ToString(),
                        DocumentName = docName,
                        CatalogId = catalogId.ToString(),
                        DocTypeId = doc.DocTypeId?.ToString(),
                        FolderId = folderId,
                        DocTypeName = docTypeName,
                        CatalogName = catalogName,
                        AssignedTo = user.UserName,
                        AssignedBy = assignedBy,
                        AssignedDate = row.CreatedUtc ?? DateTime.UtcNow,
                        DueDate = memberDeadline,
                        Priority = row.Priority ?? 0,
                        Status = row.Direction ?? "Pending",
                        Instructions = null,
                        Notes = row.Note,
                        ApprovalProcessId = row.ApprovalProcessId,
                        ApprovalProcessName = approvalProcess?.Name,
                        PreviousMember = previousMember,
                        NextMember = nextMember,
                        Direction = row.Direction,
                        MemberDeadline = memberDeadline,
                        PagesCaptured = pagesCaptured,
                        ApproveLabel = approveLabel,
                        RejectLabel = rejectLabel,
                        ApproveLabelMode = approveLabelMode,
                        RejectLabelMode = rejectLabelMode
                    };

                    // Field values are loaded only when requested and the document has a doc type;
                    // otherwise FieldValues is set to null explicitly.
                    if (includeFieldValues && doc.DocTypeId != null)
                        item.FieldValues = LoadQueueFieldValues(doc, user, mapperBatch);
                    else item.FieldValues = null;
                    items.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Logged and rethrown, so the caller never receives a partially built page.
                LogException(ex);
                throw;
            }

            // Enrich items before returning
            foreach (var item in items)
            {
                // Enrichment runs outside the try, so its failures are not logged here; ids are
                // parsed back from the DTO strings, and an empty DocTypeId is passed as null.
                EnrichQueueItem(item,
                    Guid.Parse(item.DocumentId),
                    !string.IsNullOrEmpty(item.DocTypeId) ? Guid.Parse(item.DocTypeId) : (Guid?)null,
                    TypeOfGrid.ApprovalQueue,
                    Guid.Parse(item.Id),
                    docTypeLookup,
                    mapperBatch);
            }
            return items;
        }

        /// <summary>
        /// Gets the count of work queue items for a user
        /// </summary>
        private int GetWorkQueueCountForUser(User user, QueueQuery query = null)
        {
            try
            {
                // Unlike the approval count, this query gets no linked document and passes null
                // for three arguments, but applies the same limiting field and the query's filters
                // and columns.
                query = query ?? QueueQuery.Default(TypeOfGrid.WorkQueue);
                var limitingDocPropsConfigSection = new DocPropsSettings();
                var userLimitingPermissionFields = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                    .Select(fv => fv.FieldValue).ToArray();
                // Only filters and columns reach the count; the query's sort settings are not used
                // for counting.
                return WorkQueueDocumentCollection.GetCountByUser(
                    user.Id.Value,
                    null,
                    null,
                    null,
                    limitingDocPropsConfigSection.EnableFieldForLimitingPermissions ? limitingDocPropsConfigSection.GlobalDocTypeFieldIdForLimitingPermissions : null,
                    userLimitingPermissionFields,
                    query.Filters,
                    query.Columns);
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the count of approval queue items for a user
        /// </summary>
        private int GetApprovalQueueCountForUser(User user, QueueQuery query = null, Guid? linkedDocumentId = null)
        {
            try
            {
                query = query ?? QueueQuery.Default(TypeOfGrid.ApprovalQueue);
                var limitingDocPropsConfigSection = new DocPropsSettings();
                var userLimitingPermissionFields = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                    .Select(fv => fv.FieldValue).ToArray();
                // linkedDocumentId is passed the same way as in the paged load, so the count and
                // the loaded rows cover the same set of steps.
                return ApprovalProcessStepCollection.GetCountByUser(
                    user.Id.Value,
                    linkedDocumentId,
                    limitingDocPropsConfigSection.EnableFieldForLimitingPermissions ? limitingDocPropsConfigSection.GlobalDocTypeFieldIdForLimitingPermissions : null,
                    userLimitingPermissionFields,
                    query.Filters,
                    query.Columns);
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the count of signature queue items for a user
        /// </summary>
        private int GetSignatureQueueCountForUser(User user, QueueQuery query = null)
        {
            try
            {
                query = query ?? QueueQuery.Default(TypeOfGrid.SignatureQueue);

                // The count is the number of rows left after the limiting-field filtering, so the
                // rows are loaded and counted in memory rather than counted by the query.
                var allowedRows = LoadLimitingFieldAllowedSignatureQueueRows(user, query, false);

                return allowedRows.Count;
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw;
            }
        }

        /// <summary>
        /// Gets the count of documents awaiting signatures for a user
        /// </summary>
        private int GetDocsAwaitingSignaturesCount(User user, QueueQuery query = null)
        {
            try
            {
                query = query ?? QueueQuery.Default(TypeOfGrid.SignatureQueueDocsAwaitingSignatures);

                // Same approach as the signature queue count: load the allowed awaiting-signature
                // sessions and return how many there are.
                var allowedRows = LoadLimitingFieldAllowedAwaitingSignatureSessions(user, query, false);

                return allowedRows.Count;
            }
            catch (Exception ex)
            {
                LogException(ex);
                throw;
            }
        }

        #endregion
    }
}
