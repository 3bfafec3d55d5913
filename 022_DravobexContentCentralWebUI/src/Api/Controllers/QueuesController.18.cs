/*
 * Turns queue records into the QueueItemDto rows served by the React queues API, for the signature
 * queue, the personal coding queue and the admin coding queue. The signature loader follows
 * signatories to their sessions and then to their documents, loading each level in one batch. The
 * coding loaders read one page of PostScanDocument rows, gather doc type ids (and, for admins,
 * owner user ids), build lookups once and then map each row. Missing links fall back to "Unknown"
 * or Guid.Empty, or the row is skipped. Count and id-at-index helpers pick the admin or the
 * per-user query from the grid type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.CodingQueue;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Builds one row per signatory whose session and document can both be found, in the order
        /// the signatories are supplied. Each loader here logs a failure and rethrows it, so
        /// callers get either a complete list or an exception, never a partial list.
        /// </summary>
        private List<QueueItemDto> LoadSignatureQueueItems(User user, int pageIndex, int pageSize, QueueQuery query, IEnumerable<SignatureSessionSignatory> suppliedSignatories, bool includeFieldValues = false)
        {
            List<QueueItemDto> queueItems = new List<QueueItemDto>();
            // A null query is replaced by the signature-queue default, so later code never has to
            // check it for null.
            query = query ?? QueueQuery.Default(GridColumn.TypeOfGrid.SignatureQueue);
            try
            {
                // Null signatories are treated as an empty sequence, which yields an empty list.
                // The sequence is enumerated twice, once here to gather session ids and once to
                // build rows.
                var signatories = suppliedSignatories ?? Enumerable.Empty<SignatureSessionSignatory>();
                var sessionIds = new List<Guid>();
                foreach (var signatory in signatories)
                {
                    if (signatory.SignatureSessionId != null)
                    {
                        sessionIds.Add(signatory.SignatureSessionId.Value);
                    }
                }

                var sessionsById = LoadSessionsByIds(sessionIds);
                // Distinct ids mean a document shared by several sessions is loaded once: sessions
                // on documents A, A and B give [A, B].
                var docIds = sessionsById.Values
                    .Where(ss => ss.DocumentId != null)
                    .Select(ss => ss.DocumentId.Value)
                    .Distinct()
                    .ToList();
                var documentsById = ReactApiController.LoadDocumentsByIds(docIds);
                // The mapper batch covers every loaded document and is reused below for folder ids
                // and field values, so neither needs a query per row.
                var docMapperBatch = DocumentMapperBatch.Build(documentsById.Values, user.Id.Value, includeFieldValues, false, false);
                // These caches live only for this call and are passed to the cached resolvers, so
                // rows sharing a doc type or catalog can reuse one resolved object.
                var docTypeCache = new Dictionary<Guid, DocType>();
                var catalogCache = new Dictionary<Guid, Catalog>();

                foreach (var signatory in signatories)
                {
                    // Any broken link (no session id, session not loaded, no document id, document
                    // not loaded) drops the row silently rather than failing the page.
                    if (signatory.SignatureSessionId == null) continue;
                    if (!sessionsById.TryGetValue(signatory.SignatureSessionId.Value, out var session)) continue;
                    if (session.DocumentId == null) continue;
                    if (!documentsById.TryGetValue(session.DocumentId.Value, out var document)) continue;

                    string name;
                    // A current major version without an Id counts as not loaded. The else branch
                    // loads it and stores it back on the document, so currentVersion and
                    // PagesCaptured below read the loaded version.
                    if (document.CurrentVersionMajor?.Id != null)
                    {
                        name = document.CurrentVersionMajor.DocumentVersionFile?.BaseName ?? "Unknown";
                    }
                    else
                    {
                        document.CurrentVersionMajor = new DocumentVersion();
                        document.CurrentVersionMajor.LoadCurrentMajor(document.Id.Value);
                        name = document.CurrentVersionMajor.DocumentVersionFile?.BaseName ?? "Unknown";
                    }

                    var currentVersion = document.CurrentVersionMajor;
                    // These defaults survive when the document has no doc type or it cannot be
                    // resolved. catalogId is set from the doc type even if the catalog lookup then
                    // returns null.
                    var docTypes = "Unknown";
                    var catalogNames = "Unknown";
                    var catalogId = Guid.Empty;
                    var catalogName = "Unknown";
                    if (document.DocTypeId != null)
                    {
                        var docType = ResolveDocTypeCached(document.DocTypeId.Value, docTypeCache);
                        if (docType != null)
                        {
                            docTypes = docType.Name;
                            if (docType.CatalogId != null)
                            {
                                catalogId = docType.CatalogId.Value;
                                var catalog = ResolveCatalogCached(docType.CatalogId.Value, catalogCache);
                                if (catalog != null) catalogName = catalog.Name;
                            }
                        }
                    }

                    var folderId = GetFolderIdForDocument(document, catalogId, docMapperBatch);
                    var pagesCaptured = currentVersion.PagesCaptured;

                    // Id is the signatory id and ContentItemId the session id. The assigned date
                    // falls back to the current UTC time when the session has no creation time.
                    queueItems.Add(new QueueItemDto
                    {
                        Id = signatory.Id.Value.ToString(),
                        ContentItemId = session.Id.Value.ToString(),
                        DocumentId = document.Id.Value.ToString(),
                        DocumentName = name,
                        CatalogId = catalogId.ToString(),
                        DocTypeId = document.DocTypeId?.ToString(),
                        FolderId = folderId,
                        DocTypeName = docTypes,
                        CatalogName = catalogName,
                        AssignedTo = user.UserName,
                        AssignedBy = "System",
                        AssignedDate = session.CreatedUtc ?? DateTime.UtcNow,
                        DueDate = null,
                        Priority = 0,
                        Status = "Pending Signature",
                        Instructions = null,
                        Notes = null,
                        PagesCaptured = pagesCaptured,
                        LegacyDocumentDetailUrl = BuildLegacyDocumentDetailUrl(GridColumn.TypeOfGrid.SignatureQueue, signatory.Id.Value, document.Id.Value),
                        FieldValues = includeFieldValues && document.DocTypeId != null ? LoadQueueFieldValues(document, user, docMapperBatch) : null,
                    });
                }
            }
            catch (Exception exception)
            {
                // A bare throw keeps the original stack trace after logging.
                LogException(exception);
                throw;
            }
            return queueItems;
        }

        /// <summary>
        /// Any grid type other than AdminCodingQueue is counted with the per-user query.
        /// </summary>
        private int CountCodingItems(User user, QueueQuery query)
        {
            if (query.GridType == GridColumn.TypeOfGrid.AdminCodingQueue)
            {
                return PostScanDocumentCollection.GetCountByAdmin(user.Id.Value, null, query.Filters, query.Columns);
            }

            return PostScanDocumentCollection.GetCountByUser(user.Id.Value, null, query.Filters, query.Columns);
        }

        /// <summary>
        /// Fetches one page of size 1 whose page number is index + 1, so the page holds exactly the
        /// item at that zero-based position: index 0 asks for page 1, the first item. Past the end
        /// the page is empty and null is returned.
        /// </summary>
        private string LoadCodingItemIdAtIndex(User user, int index, QueueQuery query)
        {
            var idCollection = new PostScanDocumentCollection();
            var isAdminQueue = query.GridType == GridColumn.TypeOfGrid.AdminCodingQueue;
            if (isAdminQueue)
            {
                idCollection.LoadByAdminPaged(user.Id.Value, null, index + 1, 1, query.OrderDataType, query.OrderTable, query.OrderColumn, query.OrderCustom, query.Descending, query.Filters, query.Columns);
            }
            else
            {
                idCollection.LoadByUserPaged(user.Id.Value, null, index + 1, 1, query.OrderDataType, query.OrderTable, query.OrderColumn, query.OrderCustom, query.Descending, query.Filters, query.Columns);
            }
            if (idCollection.Count == 0) return null;

            var item = idCollection[0];
            return item.Id.Value.ToString();
        }

        /// <summary>
        /// Always loads the current user's own items, whatever grid type the query carries.
        /// pageIndex is zero-based and converted here, so pageIndex 2 with pageSize 25 requests
        /// page 3.
        /// </summary>
        private List<QueueItemDto> LoadCodingQueueItems(User user, int pageIndex, int pageSize, QueueQuery query = null, bool includeFieldValues = false)
        {
            List<QueueItemDto> queueItems = new List<QueueItemDto>();
            query = query ?? QueueQuery.Default(GridColumn.TypeOfGrid.CodingQueue);
            try
            {
                var codingQueueItems = new PostScanDocumentCollection();
                codingQueueItems.LoadByUserPaged(user.Id.Value, null, pageIndex + 1, pageSize, query.OrderDataType, query.OrderTable, query.OrderColumn, query.OrderCustom, query.Descending, query.Filters, query.Columns);

                var docTypeIds = new List<Guid?>();
                // Field values for the whole page come from one batch call. Otherwise an empty
                // dictionary keeps the later ContainsKey lookup valid.
                var fieldValuesByItem = includeFieldValues
                    ? LoadCodingQueueFieldValues(codingQueueItems.Cast<PostScanDocument>(), user)
                    : new Dictionary<Guid, List<FieldValueDto>>();
                foreach (PostScanDocument codingItem in codingQueueItems)
                {
                    docTypeIds.Add(codingItem.DocTypeId);
                }

                // Lookups are built once for the page, so the mapping loop only does dictionary
                // reads. An id missing from a lookup leaves docType or catalog null.
                BuildDocTypeAndCatalogLookups(docTypeIds, out var docTypeCache, out var catalogCache);

                foreach (PostScanDocument codingItem in codingQueueItems)
                {
                    DocType docType = null;
                    if (codingItem.DocTypeId != null)
                    {
                        docTypeCache.TryGetValue(codingItem.DocTypeId.Value, out docType);
                    }

                    Catalog catalog = null;
                    if (docType != null && docType.CatalogId != null)
                    {
                        catalogCache.TryGetValue(docType.CatalogId.Value, out catalog);
                    }

                    var catalogName = catalog?.Name ?? "Unknown";
                    // With no doc type, or a doc type without a catalog, the row reports
                    // Guid.Empty as its catalog id.
                    var catalogId = docType?.CatalogId ?? Guid.Empty;
                    var codingQueueItemName = CodingQueueHelper.GetCodingQueueItemName(codingItem);

                    // DocumentId repeats the pending item's own id, and FolderId stays null. The
                    // thumbnail path is app-relative and VirtualPathUtility.ToAbsolute resolves it
                    // against the application root.
                    queueItems.Add(new QueueItemDto
                    {
                        Id = codingItem.Id.Value.ToString(),
                        DocumentId = codingItem.Id.Value.ToString(), // Pending Document ID
                        DocumentName = codingQueueItemName,
                        CatalogId = catalogId.ToString(),
                        DocTypeId = docType?.Id.Value.ToString(),
                        FolderId = null,
                        DocTypeName = docType?.Name ?? "Unknown",
                        CatalogName = catalogName,
                        AssignedTo = user.UserName, // Personal Queue presently
                        AssignedBy = "System",
                        AssignedDate = codingItem.CreatedUtc ?? DateTime.UtcNow,
                        DueDate = null,
                        Priority = 0,
                        Status = "Pending Coding",
                        Instructions = null,
                        Notes = null,
                        PagesCaptured = codingItem.PagesCaptured,
                        ThumbnailUrl = VirtualPathUtility.ToAbsolute($"~/api/react/queues/coding/{codingItem.Id.Value}/thumbnail"),
                        FieldValues = includeFieldValues && fieldValuesByItem.ContainsKey(codingItem.Id.Value)
                            ? fieldValuesByItem[codingItem.Id.Value]
                            : null,
                    });
                }
            }
            catch (Exception exception)
            {
                LogException(exception);
                throw;
            }
            return queueItems;
        }

        /// <summary>
        /// Unlike LoadCodingQueueItems, pageNumber goes to the paged load unchanged, so callers
        /// must already pass a one-based page number. Rows show each item's owner instead of the
        /// caller.
        /// </summary>
        private List<QueueItemDto> LoadAdminCodingQueueItems(User user, int pageNumber, int pageSize, QueueQuery query = null, bool includeFieldValues = false)
        {
            List<QueueItemDto> queueItems = new List<QueueItemDto>();
            query = query ?? QueueQuery.Default(GridColumn.TypeOfGrid.AdminCodingQueue);
            try
            {
                var codingQueueItems = new PostScanDocumentCollection();
                codingQueueItems.LoadByAdminPaged(user.Id.Value, null, pageNumber, pageSize, query.OrderDataType, query.OrderTable, query.OrderColumn, query.OrderCustom, query.Descending, query.Filters, query.Columns);

                var docTypeIds = new List<Guid?>();
                var userIds = new List<Guid>();
                var fieldValuesByItem = includeFieldValues
                    ? LoadCodingQueueFieldValues(codingQueueItems.Cast<PostScanDocument>(), user)
                    : new Dictionary<Guid, List<FieldValueDto>>();
                foreach (PostScanDocument codingItem in codingQueueItems)
                {
                    // Only non-null doc type ids are collected here. The personal loader also
                    // passes nulls to the same lookup builder.
                    if (codingItem.DocTypeId != null)
                    {
                        docTypeIds.Add(codingItem.DocTypeId);
                    }

                    if (codingItem.UserId != null)
                    {
                        // Owner ids are gathered so every owner is loaded in one LoadUsersByIds
                        // call instead of one query per row.
                        userIds.Add(codingItem.UserId.Value);
                    }
                }

                BuildDocTypeAndCatalogLookups(docTypeIds, out var docTypeCache, out var catalogCache);
                var usersById = LoadUsersByIds(userIds);

                foreach (PostScanDocument codingItem in codingQueueItems)
                {
                    DocType docType = null;
                    if (codingItem.DocTypeId != null)
                    {
                        docTypeCache.TryGetValue(codingItem.DocTypeId.Value, out docType);
                    }

                    var catalogId = docType?.CatalogId ?? Guid.Empty;
                    string catalogName = "Unknown";
                    // The name stays "Unknown" when there is no catalog id, when the catalog is
                    // not in the lookup, or when its Name is null.
                    if (docType?.CatalogId != null && catalogCache.TryGetValue(docType.CatalogId.Value, out Catalog c))
                    {
                        catalogName = c.Name ?? "Unknown";
                    }

                    var codingQueueItemName = CodingQueueHelper.GetCodingQueueItemName(codingItem);
                    string username = "Unknown";
                    string domainName = "Unknown";
                    // AssignedTo takes the owner's UserName and AssignedBy the owner's
                    // DomainUserName. Both stay "Unknown" when the item has no owner or the owner
                    // was not loaded.
                    if (codingItem.UserId != null && usersById.TryGetValue(codingItem.UserId.Value, out User codingItemUser))
                    {
                        username = codingItemUser.UserName;
                        domainName = codingItemUser.DomainUserName;
                    }

                    queueItems.Add(new QueueItemDto
                    {
                        Id = codingItem.Id.Value.ToString(),
                        DocumentId = codingItem.Id.Value.ToString(), // Pending Document ID
                        DocumentName = codingQueueItemName,
                        CatalogId = catalogId.ToString(),
                        DocTypeId = docType?.Id.Value.ToString(),
                        FolderId = null,
                        DocTypeName = docType?.Name ?? "Unknown",
                        CatalogName = catalogName,
                        AssignedTo = username,
                        AssignedBy = domainName,
                        AssignedDate = codingItem.CreatedUtc ?? DateTime.UtcNow,
                        DueDate = null,
                        Priority = 0,
                        Status = "Pending Coding",
                        Instructions = null,
                        Notes = null,
                        PagesCaptured = codingItem.PagesCaptured,
                        ThumbnailUrl = VirtualPathUtility.ToAbsolute($"~/api/react/queues/coding/{codingItem.Id.Value}/thumbnail"),
                        FieldValues = includeFieldValues && fieldValuesByItem.ContainsKey(codingItem.Id.Value)
                            ? fieldValuesByItem[codingItem.Id.Value]
                            : null,
                    });
                }
            }
            catch (Exception exception)
            {
                // As in the other loaders, the exception is logged and rethrown unchanged.
                LogException(exception);
                throw;
            }
            return queueItems;
        }
    }
}
