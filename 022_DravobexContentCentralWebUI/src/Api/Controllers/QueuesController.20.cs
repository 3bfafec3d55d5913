/*
 * Builds one page of admin approval-queue rows. Step records are fetched, or taken from the
 * caller, and their documents, doc types, catalogs, approval processes, members and creator users
 * are batch-loaded into dictionaries. A QueueItemDto is then assembled per step from those
 * lookups. Items are built inside a try that logs and rethrows, then a second loop enriches each
 * finished item using the same doc-type lookup and mapper batch. Steps whose document is not
 * loaded are dropped, so the result can be shorter than the step list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.ApprovalQueue;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// pageIndex is zero-based and is shifted to one-based for the paged loader. When
        /// suppliedSteps is given, paging is bypassed and pageIndex, pageSize and query are not
        /// used for loading. includeFieldValues controls both the mapper batch and whether each
        /// item gets FieldValues.
        /// </summary>
        private List<QueueItemDto> LoadAdminApprovalQueueItems(User user, int pageIndex, int pageSize,
    QueueQuery query = null,
    IEnumerable<ApprovalProcessStep> suppliedSteps = null,
    bool includeFieldValues = false)
{
    var items = new List<QueueItemDto>();
    // A null query becomes the admin-queue default, whose ordering and filters drive the paged
    // step load.
    query = query ?? QueueQuery.Default(GridColumn.TypeOfGrid.AdminApprovalQueue);

    // Pre-defined catalog/doctype lookups — declared before try so they are accessible
    // in Phase 3 (EnrichQueueItem calls), which runs outside the try block.
    Dictionary<Guid, DocType> docTypeLookup = null;
    // These stay null only if the try throws, and because the catch rethrows, the enrichment loop
    // never runs with them unset.
    Dravobex.ContentCentral.WebUI.Api.Helpers.DocumentMapperBatch docMapperBatch = null;

    try
    {
        // ---- Pass 1: fetch ApprovalProcessStep rows ----
        var steps = suppliedSteps
            ?? LoadAdminApprovalStepsPage(user.Id.Value, pageIndex + 1, pageSize, query);

        // Collect DocumentIds and ApprovalProcessIds
        var businessHoursCalc = new BusinessHoursCalculation("AdmCCWebsite");
        var docIds = new List<Guid>();
        var referencedApprovalProcessIds = new List<Guid>();

        // Steps lacking a DocumentId or ApprovalProcessId add nothing here, and the same id is
        // added again when several steps share a document or process.
        foreach (var s in steps)
        {
            if (s.DocumentId.HasValue)
                docIds.Add(s.DocumentId.Value);
            if (s.ApprovalProcessId.HasValue)
                referencedApprovalProcessIds.Add(s.ApprovalProcessId.Value);
        }

        // ---- Pass 2: batch-load documents ----
        var docs = LoadDocumentsByIds(docIds);

        // catalogLookup is scoped to the try block, while docTypeLookup outlives it for
        // enrichment.
        BuildDocTypeAndCatalogLookups(docs.Values, out docTypeLookup, out var catalogLookup);

        // Batch mapper: also used by the Phase 3 calls below
        docMapperBatch = Dravobex.ContentCentral.WebUI.Api.Helpers.DocumentMapperBatch.Build(
            docs.Values, user.Id.Value, includeFieldValues);

        // ---- Pass 3: batch-load approval process members ----
        LoadApprovalProcessMembersByPosition(referencedApprovalProcessIds, out var approvalProcessMemberLookup);

        // ---- Pass 4: batch-load approval processes ----
        var approvalProcessLookup = LoadApprovalProcessesByIds(referencedApprovalProcessIds);

        // ---- Pass 5: batch-load creator users ----
        var creatorUserIds = docs.Values
            .Where(d => d.CreatedByUserId.HasValue)
            .Select(d => d.CreatedByUserId.Value);
        // The creator lookup is consulted only for members of Creator type.
        var creatorLookup = LoadUsersByIds(creatorUserIds);

        // ---- Pass 6: build QueueItemDto for each step ----
        // Load ApprovalProcessSettings once outside the loop
        Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ApprovalProcessSettings approvalProcessSettings = null;
        // A failure constructing the settings is swallowed and leaves them null, which keeps every
        // label null and both label modes "default" below.
        try { approvalProcessSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.ApprovalProcessSettings(); }
        catch { }

        foreach (var step in steps)
        {
            // Skipping here guarantees that step.DocumentId.Value, read later when building the
            // DTO, always has a value.
            if (!step.DocumentId.HasValue || !docs.TryGetValue(step.DocumentId.Value, out var doc))
                continue;

            // Ensure current version is loaded
            if (doc.CurrentVersionMajor?.Id == null)
            {
                // Replaces a missing or id-less version with the current major version, mutating
                // the cached document so PagesCaptured below reads the loaded version.
                doc.CurrentVersionMajor = new DocumentVersion();
                doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id.Value);
            }

            var docVersion = doc.CurrentVersionMajor.DocumentVersionFile;
            var documentName = Dravobex.ContentCentral.WebUI.ApprovalQueue.ApprovalQueueHelper.GetApprovalQueueItemName(step, docVersion);

            // DocType and Catalog
            var docTypeName = "Unknown";
            // These fallbacks stand when the document has no doc type or its doc type is absent
            // from the lookup, and catalogId is also passed to the folder lookup.
            var catalogId = Guid.Empty;
            var catalogName = "Unknown";
            if (doc.DocTypeId.HasValue && docTypeLookup.TryGetValue(doc.DocTypeId.Value, out var docType))
            {
                docTypeName = docType.Name ?? "Unknown";
                if (docType.CatalogId.HasValue)
                {
                    catalogId = docType.CatalogId.Value;
                    // The catalog id is kept even when the catalog is missing from the lookup, so
                    // CatalogId can be set while CatalogName stays "Unknown".
                    if (catalogLookup.TryGetValue(docType.CatalogId.Value, out var catalog))
                        catalogName = catalog.Name ?? "Unknown";
                }
            }

            // Approval process and member
            ApprovalProcess approvalProcess = null;
            // TryGetValue leaves the variable null when the id is not in the lookup.
            if (step.ApprovalProcessId.HasValue)
                approvalProcessLookup.TryGetValue(step.ApprovalProcessId.Value, out approvalProcess);

            ApprovalProcessMember member = null;
            if (step.ApprovalProcessMemberId.HasValue)
                approvalProcessMemberLookup.TryGetValue(step.ApprovalProcessMemberId.Value, out member);

            // AssignedTo display
            var assignedToDisplay = "Unknown";
            if (member != null)
            {
                // A group named Legal shows as "Legal (Group)". A Creator member shows the
                // creator's display name, or "Creator" if that user was not loaded. A Creator
                // member on a document without CreatedByUserId falls to the last branch and shows
                // MemberName.
                if (member.TypeEnum == ApprovalProcessMember.MemberType.Group)
                    assignedToDisplay = member.MemberName + " (Group)";
                else if (member.TypeEnum == ApprovalProcessMember.MemberType.Creator && doc.CreatedByUserId.HasValue)
                    assignedToDisplay = creatorLookup.TryGetValue(doc.CreatedByUserId.Value, out var creatorUser)
                        ? GetUserDisplayName(creatorUser)
                        : "Creator";
                else
                    assignedToDisplay = member.MemberName ?? "Unknown";
            }

            // Due date
            DateTime? dueDate = null;
            // A deadline needs deadlines enabled on the process plus both an interval and a
            // multiplier on the member; otherwise DueDate stays null.
            if (approvalProcess != null && member != null
                && approvalProcess.MemberDeadlinesEnabled
                && member.DeadlineIntervalAsEnum.HasValue
                && member.DeadlineMultiplier.HasValue)
            {
                var stepCreatedUtc = step.CreatedUtc;
                if (stepCreatedUtc.HasValue)
                {
                    // CreatedUtc is read as UTC whatever its Kind, so a value of 09:00 with
                    // Unspecified kind counts as 09:00 UTC. The business-hours result is then
                    // converted back to a UTC DateTime.
                    var stepStart = (DateTimeOffset)DateTime.SpecifyKind(stepCreatedUtc.Value, DateTimeKind.Utc);
                    dueDate = businessHoursCalc.GetResultingDateFromIntervalInFuture(
                        stepStart,
                        member.DeadlineMultiplier.Value,
                        member.DeadlineIntervalAsEnum.Value).UtcDateTime;
                }
            }

            // FolderId
            var folderId = GetFolderIdForDocument(doc, catalogId, docMapperBatch);

            // PagesCaptured
            var pagesCaptured = doc.CurrentVersionMajor?.PagesCaptured;

            // Approve / Reject labels
            string approveLabel = null, rejectLabel = null;
            // If a label call throws partway, the catch can leave approveLabel set but rejectLabel
            // null, with the mode strings still "default".
            string approveLabelModeStr = "default", rejectLabelModeStr = "default";
            try
            {
                if (approvalProcessSettings != null)
                {
                    // A null member counts as having no signature.
                    bool memberHasSignature = member?.ApprovalSignatureDefinitionSignatureId.HasValue == true;
                    approveLabel = Dravobex.ContentCentral.WebUI.ApprovalQueue.ApprovalLabelHelper.GetApproveLabel(step, approvalProcessSettings, memberHasSignature);
                    rejectLabel = Dravobex.ContentCentral.WebUI.ApprovalQueue.ApprovalLabelHelper.GetRejectLabel(step, approvalProcessSettings);
                    approveLabelModeStr = LabelModeToString(approvalProcessSettings.ApproveLabelMode);
                    rejectLabelModeStr = LabelModeToString(approvalProcessSettings.RejectLabelMode);
                }
            }
            catch { }

            // AssignedDate falls back to the current UTC time when the step has no CreatedUtc.
            // Status falls back to "Pending" while Direction keeps the raw, possibly null value.
            // DueDate and MemberDeadline carry the same value.
            items.Add(new QueueItemDto
            {
                Id = step.Id.Value.ToString(),
                DocumentId = step.DocumentId.Value.ToString(),
                DocumentName = documentName,
                CatalogId = catalogId.ToString(),
                DocTypeId = doc.DocTypeId?.ToString(),
                FolderId = folderId,                     // null when not found
                DocTypeName = docTypeName,
                CatalogName = catalogName,
                AssignedTo = assignedToDisplay,
                AssignedBy = step.ActingUserName ?? string.Empty,
                AssignedDate = step.CreatedUtc ?? DateTime.UtcNow,
                DueDate = dueDate,
                Priority = step.Priority ?? 0,
                Status = step.Direction ?? "Pending",
                Notes = step.Note,
                ApprovalProcessId = step.ApprovalProcessId,
                ApprovalProcessName = approvalProcess?.Name,
                StagePosition = member?.Position,
                Direction = step.Direction,
                MemberDeadline = dueDate,
                PagesCaptured = pagesCaptured,
                ApproveLabel = approveLabel,
                RejectLabel = rejectLabel,
                ApproveLabelMode = approveLabelModeStr,
                RejectLabelMode = rejectLabelModeStr,
                FieldValues = includeFieldValues && doc.DocTypeId.HasValue
                    ? LoadQueueFieldValues(doc, user, docMapperBatch)
                    : null
            });
        }
    }
    catch (Exception ex)
    {
        // Rethrowing with throw keeps the original stack, and no partial list is returned.
        LogException(ex);
        throw;
    }

    // ---- Phase 3: enrich each item ----
    foreach (var item in items)
    {
        // The ids are parsed back from the DTO strings, and an empty DocTypeId becomes a null
        // Guid. The same lookup and mapper batch built during loading are reused here.
        EnrichQueueItem(
            item,
            System.Guid.Parse(item.DocumentId),
            string.IsNullOrEmpty(item.DocTypeId) ? (System.Guid?)null : System.Guid.Parse(item.DocTypeId),
            Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid.AdminApprovalQueue,
            System.Guid.Parse(item.Id),
            docTypeLookup,
            docMapperBatch);
    }

    return items;
}

        /// <summary>
        /// One page (pageNumber is one-based) of the steps the administrator oversees.
        /// </summary>
        private static List<ApprovalProcessStep> LoadAdminApprovalStepsPage(Guid userId, int pageNumber, int pageSize, QueueQuery query)
        {
            // pageNumber is one-based here, unlike the caller's pageIndex.
            var page = new ApprovalProcessStepCollection();
            page.LoadByAdminPaged(userId, null, pageNumber, pageSize,
                query.OrderDataType, query.OrderTable, query.OrderColumn,
                query.OrderCustom, query.Descending, query.Filters, query.Columns);
            // Materializing into a List lets the caller enumerate the steps twice, once to collect
            // ids and once to build items.
            return page.Cast<ApprovalProcessStep>().ToList();
        }
    }
}
