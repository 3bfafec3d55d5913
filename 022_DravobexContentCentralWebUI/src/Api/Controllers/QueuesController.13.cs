/*
 * Builds one page of work-queue items for a user. It first loads the page of grid rows, already
 * filtered and sorted by the database, and collects the document, group and user ids those rows
 * reference. It then batch-loads those records and maps each row whose document was found to a
 * QueueItemDto, keeping the grid order. Last, it enriches every DTO with the documents-search
 * columns. The doc type map and the DocumentMapperBatch built inside the try block are shared with
 * that later enrichment loop.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.WorkQueue;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers;

public partial class QueuesController : ReactApiController
{
    /// <summary>
    /// Loads paginated, filtered, sorted queue items visible to the given user, enriched with full
    /// Document / DocType / Catalog / Assignee / Field relationships. Uses the same helpers as the
    /// full search path (<see cref="ReactApiController.BuildDocTypeAndCatalogLookups"/>,
    /// <see cref="DocumentMapperBatch"/>, <see cref="ReactApiController.EnrichQueueItem"/>) so the
    /// resulting DTO carries the same columns the documents-search grid does.
    /// </summary>
    private List<QueueItemDto> LoadWorkQueueItems(
        User user,
        int pageNumber,
        int pageSize,
        QueueQuery? query = null,
        bool includeFieldValues = false)
    {
        List<QueueItemDto> queueDtoItems = [];
        // A null query becomes the default work-queue query, so every later read of query members
        // can assume it is set.
        query ??= QueueQuery.Default(GridColumn.TypeOfGrid.WorkQueue);

        // These are declared outside the try so the enrichment loop after it can use them. Any
        // failure inside the try is rethrown, so that loop only runs once both are assigned.
        Dictionary<Guid, DocType>? docTypeMap = null;
        DocumentMapperBatch? mapper = null;

        try
        {
            var gridRows = new WorkQueueDocumentCollection();
            var hoursCalc = new BusinessHoursCalculation("AdmCCWebsite");

            XmlKeyedSection.DocPropsSettings docPropsSettings = new();

            // These field values narrow which documents the user may see. The paged load receives
            // them together with the global limiting field id, and that id is passed only when the
            // setting enables it.
            var docsPermittedByFieldValues = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                .Select(fv => fv.FieldValue).ToArray();

            gridRows.LoadByUserPaged(
                user.Id!.Value,
                null, null, null,
                pageNumber,
                pageSize,
                query.OrderDataType,
                query.OrderTable,
                query.OrderColumn,
                query.OrderCustom,
                query.Descending,
                docPropsSettings.EnableFieldForLimitingPermissions ? docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions : null,
                docsPermittedByFieldValues,
                query.Filters,
                query.Columns);

            var docIds = new List<Guid>();
            var groupIds = new List<Guid>();
            var userIds = new List<Guid>();
            // This first pass only gathers ids, so documents, groups and users are each loaded in
            // one batch. A Group row with a null GroupId falls through to the UserId branch.
            foreach (var gridRow in gridRows)
            {
                if (gridRow.DocumentId is not null) docIds.Add(gridRow.DocumentId.Value);
                if (gridRow.TypeEnum == WorkQueueDocument.MemberType.Group && gridRow.GroupId is not null)
                    groupIds.Add(gridRow.GroupId.Value);
                else if (gridRow.UserId is not null)
                    userIds.Add(gridRow.UserId.Value);
            }

            // Full Document rehydration — one batch query.
            var documentsById = LoadDocumentsByIds(docIds);

            // Doc types + catalogs for every doc on the page.
            BuildDocTypeAndCatalogLookups(documentsById.Values, out docTypeMap, out var catalogsById);

            // Groups + users for the "Assigned to" name column.
            var groupsById = LoadGroupsByIds(groupIds);
            var usersById = LoadUsersByIds(userIds);

            // The mapper is built once for the whole page. It supplies FavoriteDocIds and is
            // passed to folder lookup, field-value loading and enrichment.
            mapper = DocumentMapperBatch.Build(documentsById.Values, user.Id!.Value, includeFieldValues: includeFieldValues);

            // Iterate the grid rows (preserves sort) and materialize queue DTOs for the ones whose
            // Document we could load. Keep a Document handle alongside the DTO for the enrich loop.
            foreach (var gridRow in gridRows)
            {
                // A row is skipped if it has no document id or its document was not returned by
                // the batch load, so the result can hold fewer than pageSize items.
                if (gridRow.DocumentId is null) continue;
                if (!documentsById.TryGetValue(gridRow.DocumentId.Value, out var doc)) continue;

                // If the current major version was not populated, it is loaded by document id so
                // the later reads of DocumentVersionFile and PagesCaptured have an object to read.
                if (doc.CurrentVersionMajor is null || doc.CurrentVersionMajor.Id is null)
                {
                    doc.CurrentVersionMajor = new DocumentVersion();
                    doc.CurrentVersionMajor.LoadCurrentMajor(doc.Id!.Value);
                }

                var file = doc.CurrentVersionMajor.DocumentVersionFile;
                var previewName = WorkQueueHelper.GetWorkQueueItemName(gridRow, file);

                // These defaults stay when the doc type or catalog cannot be resolved. catalogId
                // comes from the doc type even when the catalog is absent from the lookup, so a
                // real CatalogId can pair with the name "Unknown".
                string docTypeName = "Unknown";
                Guid catalogId = Guid.Empty;
                string catalogName = "Unknown";
                if (doc.DocTypeId is not null && docTypeMap.TryGetValue(doc.DocTypeId.Value, out var docType))
                {
                    docTypeName = docType.Name ?? "Unknown";
                    if (docType.CatalogId is not null)
                    {
                        catalogId = docType.CatalogId.Value;
                        if (catalogsById.TryGetValue(docType.CatalogId.Value, out var catalog))
                            catalogName = catalog.Name ?? "Unknown";
                    }
                }

                // "Assigned to" = group name or user display.
                string assignedTo = "Unknown";
                // This uses the same branching as the first pass, so the assignee is looked up in
                // the dictionary that received its id.
                if (gridRow.TypeEnum == WorkQueueDocument.MemberType.Group
                    && gridRow.GroupId is not null)
                {
                    if (groupsById.TryGetValue(gridRow.GroupId.Value, out var grp))
                        assignedTo = grp.Name;
                }
                else if (gridRow.UserId is not null && usersById.TryGetValue(gridRow.UserId.Value, out var u))
                {
                    assignedTo = GetUserDisplayName(u);
                }

                string folderId = GetFolderIdForDocument(doc, catalogId, mapper);

                var pagesCaptured = doc.CurrentVersionMajor.PagesCaptured;

                bool isFavorite = doc.Id is not null && mapper.FavoriteDocIds.Contains(doc.Id.Value);

                DateTime? dueDate = null;
                // A due date is computed only when the creation time, interval and multiplier are
                // all present. The creation time is marked UTC before it is wrapped, so the offset
                // is zero rather than the local one.
                if (gridRow.CreatedUtc is not null &&
                    gridRow.ExpirationIntervalAsEnum is not null &&
                    gridRow.ExpirationMultiplier is not null)
                {
                    var created = new DateTimeOffset(DateTime.SpecifyKind(gridRow.CreatedUtc.Value, DateTimeKind.Utc));
                    dueDate = hoursCalc.GetResultingDateFromIntervalInFuture(
                        created,
                        gridRow.ExpirationMultiplier.Value,
                        gridRow.ExpirationIntervalAsEnum.Value).UtcDateTime;
                }

                // AssignedBy repeats the assignee and ExpirationDate repeats the due date. A
                // missing CreatedUtc makes AssignedDate the current UTC time. Field values are
                // loaded only when requested and the document has a doc type.
                var queueDto = new QueueItemDto
                {
                    Id = gridRow.Id!.Value.ToString(),
                    DocumentId = gridRow.DocumentId!.Value.ToString(),
                    DocumentName = previewName,
                    CatalogId = catalogId.ToString(),
                    DocTypeId = doc.DocTypeId?.ToString(),
                    FolderId = folderId,
                    DocTypeName = docTypeName,
                    CatalogName = catalogName,
                    AssignedTo = assignedTo,
                    AssignedBy = assignedTo,
                    AssignedDate = gridRow.CreatedUtc ?? DateTime.UtcNow,
                    DueDate = dueDate,
                    ExpirationDate = dueDate,
                    Priority = 0,
                    Status = "Pending",
                    Instructions = null,
                    Notes = null,
                    PagesCaptured = pagesCaptured,
                    IsFavorite = isFavorite,
                    FieldValues = includeFieldValues && doc.DocTypeId is not null
                        ? LoadQueueFieldValues(doc, user, mapper)
                        : null
                };

                queueDtoItems.Add(queueDto);
            }
        }
        catch (Exception ex)
        {
            // The exception is logged here, and the bare throw keeps its original stack trace.
            LogException(ex);
            throw;
        }

        // Enrich every DTO with the documents-search-grid column set.
        foreach (var dto in queueDtoItems)
        {
            // The ids are parsed back from the DTO strings. A null or empty DocTypeId is passed as
            // null.
            EnrichQueueItem(
                dto,
                Guid.Parse(dto.DocumentId),
                string.IsNullOrEmpty(dto.DocTypeId) ? null : Guid.Parse(dto.DocTypeId),
                GridColumn.TypeOfGrid.WorkQueue,
                Guid.Parse(dto.Id),
                docTypeMap,
                mapper);
        }

        // Items come back in the order the grid rows were loaded.
        return queueDtoItems;
    }
}
