/*
 * Builds the rows of an admin work queue page and supplies lookup helpers for related records.
 * LoadAdminWorkQueueItems loads one page of work queue entries for the user and gathers the
 * document, group and user ids they reference. It loads each referenced entity once into a
 * dictionary keyed by id, maps every entry whose document was found to a QueueItemDto, and then
 * enriches each row. The helper lookups must be built before the mapping loop, and the doc type
 * lookup and mapper batch are shared by folder resolution, field value loading and enrichment. The
 * approval process, member, signature session and signatory loaders split distinct ids into
 * fixed-size chunks and merge each chunk's results into dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using DocumentMapper = Dravobex.ContentCentral.WebUI.Api.Helpers.DocumentMapper;
using WorkQueueHelper = Dravobex.ContentCentral.WebUI.WorkQueue.WorkQueueHelper;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class QueuesController : ReactApiController
    {
        #region - ADMIN Work Queue -

        /// <summary>
        /// Load admin work queue items with the same filtering/sorting pattern as documents
        /// </summary>
        private List<QueueItemDto> LoadAdminWorkQueueItems(User user, int pageNumber, int pageSize, QueueQuery query = null, bool includeFieldValues = false)
        {
            List<QueueItemDto> queueItems = new List<QueueItemDto>();

            // A null query falls back to the admin work queue default, so the sort and filter
            // properties read below never come from a null object.
            query = query ?? QueueQuery.Default(GridColumn.TypeOfGrid.AdminWorkQueue);

            // Declared outside the try block because the enrichment loop after the try/catch
            // passes both of them to EnrichQueueItem.
            Dictionary<Guid, DocType> docTypesById = null;
            DocumentMapperBatch batch = null;

            try
            {
                WorkQueueDocumentCollection wqDocs = new WorkQueueDocumentCollection();
                // One calculator serves the whole call and is reused for every row's expiration
                // date.
                BusinessHoursCalculation calc = new BusinessHoursCalculation("AdmCCWebsite");

                // Use existing method that accepts grid parameters for filtering/sorting
                wqDocs.LoadByAdminPaged(user.Id.Value,
                    null,
                    null,
                    pageNumber,
                    pageSize,
                    query.OrderDataType,
                    query.OrderTable,
                    query.OrderColumn,
                    query.OrderCustom,
                    query.Descending,
                    query.Filters,
                    query.Columns
                    );

                // The first pass only collects ids, so each related entity can be loaded once per
                // page instead of once per row.
                List<Guid> documentIds = new List<Guid>();
                List<Guid> groupIds = new List<Guid>();
                List<Guid> userIds = new List<Guid>();

                foreach (WorkQueueDocument wqDoc in wqDocs)
                {
                    if (wqDoc.DocumentId != null)
                        documentIds.Add(wqDoc.DocumentId.Value);

                    // Group entries contribute their group id, and any other entry with a user id
                    // contributes that user id. The mapping loop uses the same rule to choose
                    // AssignedTo, so every lookup it makes can be found here.
                    if (wqDoc.TypeEnum == WorkQueueDocument.MemberType.Group && wqDoc.GroupId != null)
                        groupIds.Add(wqDoc.GroupId.Value);
                    else if (wqDoc.UserId != null)
                        userIds.Add(wqDoc.UserId.Value);
                }

                // The returned dictionary drives the second pass. Entries whose document is not in
                // it produce no row.
                var documentsById = LoadDocumentsByIds(documentIds);
                Dictionary<Guid, Catalog> catalogsById;
                BuildDocTypeAndCatalogLookups(documentsById.Values, out docTypesById, out catalogsById);
                var groupsById = LoadGroupsByIds(groupIds);
                var usersById = LoadUsersByIds(userIds);

                // The batch is built from the same loaded documents and is later read by folder
                // resolution, field value loading and enrichment.
                batch = DocumentMapperBatch.Build(documentsById.Values, user.Id.Value, includeFieldValues);

                foreach (WorkQueueDocument wqDoc in wqDocs)
                {
                    // Entries with no document id, or whose document failed to load, are skipped.
                    // The returned list can therefore be shorter than the page size.
                    if (wqDoc.DocumentId != null && documentsById.TryGetValue(wqDoc.DocumentId.Value, out Document orgDoc))
                    {
                        // When the current major version is missing or has no id, it is loaded and
                        // stored on the document. GetFolderIdForDocument then finds it already
                        // present and does not load it again.
                        if (orgDoc.CurrentVersionMajor == null || orgDoc.CurrentVersionMajor.Id == null)
                        {
                            orgDoc.CurrentVersionMajor = new DocumentVersion();
                            orgDoc.CurrentVersionMajor.LoadCurrentMajor(orgDoc.Id.Value);
                        }

                        DocumentVersionFile docVersionFile = orgDoc.CurrentVersionMajor.DocumentVersionFile;
                        string docName = WorkQueueHelper.GetWorkQueueItemName(wqDoc, docVersionFile);

                        // These defaults stay in place when the doc type is missing or not in the
                        // lookup. Guid.Empty is still passed on to build the folder id.
                        string docTypeName       = "Unknown";
                        Guid   catalogId         = Guid.Empty;
                        string catalogName       = "Unknown";

                        if (orgDoc.DocTypeId != null && docTypesById.TryGetValue(orgDoc.DocTypeId.Value, out DocType docType))
                        {
                            docTypeName = docType.Name ?? "Unknown";
                            if (docType.CatalogId != null)
                            {
                                // The catalog id is taken from the doc type even when the catalog
                                // itself is not in the lookup, so a row can carry a real catalog
                                // id with the name "Unknown".
                                catalogId = docType.CatalogId.Value;
                                if (catalogsById.TryGetValue(docType.CatalogId.Value, out Catalog catalog))
                                    catalogName = catalog.Name ?? "Unknown";
                            }
                        }

                        // For a group entry this is the group's name. For any other entry it is
                        // the user's display name. It stays "Unknown" when the id is absent or the
                        // record did not load.
                        string assignedTo = "Unknown";
                        if (wqDoc.TypeEnum == WorkQueueDocument.MemberType.Group && wqDoc.GroupId != null)
                        {
                            if (groupsById.TryGetValue(wqDoc.GroupId.Value, out Group group))
                                assignedTo = group.Name;
                        }
                        else if (wqDoc.UserId != null && usersById.TryGetValue(wqDoc.UserId.Value, out User assignedUser))
                        {
                            assignedTo = GetUserDisplayName(assignedUser);
                        }

                        string folderId = GetFolderIdForDocument(orgDoc, catalogId, batch);

                        int? pagesCaptured = orgDoc.CurrentVersionMajor?.PagesCaptured;

                        // An expiration is computed only when the creation time, interval and
                        // multiplier are all present. SpecifyKind marks the stored value as UTC
                        // without shifting it, and the business hours calculator moves it forward
                        // by multiplier × interval. The result is converted back to a UTC
                        // DateTime.
                        DateTime? expirationDate = null;
                        if (wqDoc.CreatedUtc != null && wqDoc.ExpirationIntervalAsEnum != null && wqDoc.ExpirationMultiplier != null)
                        {
                            DateTimeOffset createdUtc = DateTime.SpecifyKind(wqDoc.CreatedUtc.Value, DateTimeKind.Utc);
                            expirationDate = calc.GetResultingDateFromIntervalInFuture(createdUtc, wqDoc.ExpirationMultiplier.Value, wqDoc.ExpirationIntervalAsEnum.Value).UtcDateTime;
                        }

                        // DueDate and ExpirationDate receive the same computed value. AssignedDate
                        // falls back to the current UTC time when no creation time is stored.
                        // Field values are loaded only when the caller asked for them and the
                        // document has a doc type.
                        queueItems.Add(new QueueItemDto
                        {
                            Id = wqDoc.Id.Value.ToString(),
                            DocumentId = wqDoc.DocumentId.Value.ToString(),
                            DocumentName = docName,
                            CatalogId = catalogId.ToString(),

                            DocTypeId = orgDoc.DocTypeId?.ToString(),
                            FolderId = folderId,

                            DocTypeName = docTypeName,
                            CatalogName = catalogName,

                            AssignedTo = assignedTo,
                            AssignedBy = assignedTo,
                            AssignmentType = wqDoc.Type,
                            AssignedDate = wqDoc.CreatedUtc ?? DateTime.UtcNow,
                            DueDate = expirationDate,
                            ExpirationDate = expirationDate,
                            Priority = 0,
                            Status = "Pending",

                            PagesCaptured = pagesCaptured,
                            FieldValues = (includeFieldValues && orgDoc.DocTypeId != null) ? LoadQueueFieldValues(orgDoc, user, batch) : null
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown unchanged, so the caller sees the original
                // failure and no partial list is returned.
                LogException(ex);
                throw;
            }

            // Enrichment runs after the try block, so exceptions raised here bypass the logging
            // above. Ids are parsed back from the strings just written, and an empty DocTypeId
            // becomes a null Guid.
            foreach (QueueItemDto item in queueItems)
            {
                EnrichQueueItem(
                    item,
                    Guid.Parse(item.DocumentId),
                    string.IsNullOrEmpty(item.DocTypeId) ? (Guid?)null : Guid.Parse(item.DocTypeId),
                    GridColumn.TypeOfGrid.AdminWorkQueue,
                    Guid.Parse(item.Id),
                    docTypesById,
                    batch
                );
            }

            return queueItems;
        }

        /// <summary>
        /// Get user's display name
        /// </summary>
        private string GetUserDisplayName(User user)
        {
            // String concatenation turns a null name part into an empty string. A user with only a
            // first name yields that name after Trim, and a user with neither name falls back to
            // UserName.
            string fullName = (user.FirstName + " " + user.LastName).Trim();
            return !string.IsNullOrEmpty(fullName) ? fullName : user.UserName;
        }

        /// <summary>
        /// Get folder ID from a document, using batch cache when available (no DB per doc).
        /// </summary>
        private string GetFolderIdForDocument(Document document, Guid catalogId, DocumentMapperBatch batch = null)
        {
            // Any exception during resolution is swallowed and control falls through to the
            // empty-path folder id at the end.
            try
            {
                if (document.CurrentVersionMajor == null || document.CurrentVersionMajor.Id == null)
                {
                    document.CurrentVersionMajor = new DocumentVersion();
                    document.CurrentVersionMajor.LoadCurrentMajor(document.Id.Value);
                }

                // The folder id needs both a version file and a folder id on it. Without either,
                // the method returns the catalog-only fallback.
                DocumentVersionFile versionFile = document.CurrentVersionMajor.DocumentVersionFile;

                if (versionFile != null && versionFile.DocumentFolderId != null)
                {
                    // With a batch, only its cached folder paths are consulted and no store query
                    // is made. A miss falls through to the fallback. Without a batch, the folder
                    // is loaded from the store for each document.
                    if (batch != null)
                    {
                        if (batch.FolderPathsById.TryGetValue(versionFile.DocumentFolderId.Value, out string pathFromBatch))
                            return DocumentMapper.CreateFolderIdFromPath(catalogId, pathFromBatch);
                    }
                    else
                    {
                        var folder = new DocumentFolder();
                        if (folder.LoadByPrimaryKey(versionFile.DocumentFolderId.Value))
                            return DocumentMapper.CreateFolderIdFromPath(catalogId, folder.DocFolder);
                    }
                }
            }
            catch { }

            // The fallback builds a folder id from the catalog id and an empty path. This also
            // covers a catalog id of Guid.Empty.
            return DocumentMapper.CreateFolderIdFromPath(catalogId, string.Empty);
        }

        /// <summary>
        /// Batch-load DocTypes and Catalogs so per-item enrichment does not query the DB.
        /// </summary>
        private static void BuildDocTypeAndCatalogLookups(IEnumerable<Document> documents, out Dictionary<Guid, DocType> docTypesById, out Dictionary<Guid, Catalog> catalogsById)
        {
            // Each document is projected to its DocTypeId. A null document becomes a null id,
            // which the overload skips, and a null sequence produces empty lookups.
            BuildDocTypeAndCatalogLookups(documents == null ? null : documents.Select(d => d == null ? (Guid?)null : d.DocTypeId), out docTypesById, out catalogsById);
        }

        /// <summary>
        /// Batch-load DocTypes and Catalogs by DocType IDs (e.g. when using ServerData).
        /// </summary>
        private static void BuildDocTypeAndCatalogLookups(IEnumerable<Guid?> docTypeIds, out Dictionary<Guid, DocType> docTypesById, out Dictionary<Guid, Catalog> catalogsById)
        {
            // Both dictionaries are always created, even for null input, so callers can use
            // TryGetValue without null checks.
            docTypesById = new Dictionary<Guid, DocType>();
            catalogsById = new Dictionary<Guid, Catalog>();
            if (docTypeIds == null)
                return;

            foreach (var docTypeId in docTypeIds)
            {
                if (!docTypeId.HasValue)
                    continue;
                Guid id = docTypeId.Value;
                // A doc type shared by many documents is loaded only once.
                if (docTypesById.ContainsKey(id))
                    continue;

                var docType = new DocType();
                // Ids that fail to load get no entry, so callers fall back to their defaults.
                if (!docType.LoadByPrimaryKey(id))
                    continue;

                docTypesById[id] = docType;
                // Each catalog is loaded once. A catalog that fails to load gets no entry, while
                // its doc type remains in the lookup.
                if (docType.CatalogId != null && !catalogsById.ContainsKey(docType.CatalogId.Value))
                {
                    var catalog = new Catalog();
                    if (catalog.LoadByPrimaryKey(docType.CatalogId.Value))
                        catalogsById[docType.CatalogId.Value] = catalog;
                }
            }
        }

        /// <summary>
        /// Loads each distinct group id once. Ids that fail to load are absent from the result, and
        /// an empty input gives an empty dictionary.
        /// </summary>
        private static Dictionary<Guid, Group> LoadGroupsByIds(IEnumerable<Guid> groupIds)
        {
            Dictionary<Guid, Group> lookup = new Dictionary<Guid, Group>();
            foreach (Guid id in groupIds)
            {
                if (lookup.ContainsKey(id))
                    continue;
                Group grp = new Group();
                if (grp.LoadByPrimaryKey(id))
                    lookup[id] = grp;
            }
            return lookup;
        }

        /// <summary>
        /// Same pattern as the group loader: one load per distinct user id, with failed ids left
        /// out.
        /// </summary>
        private static Dictionary<Guid, User> LoadUsersByIds(IEnumerable<Guid> userIds)
        {
            Dictionary<Guid, User> lookup = new Dictionary<Guid, User>();
            foreach (Guid id in userIds)
            {
                if (lookup.ContainsKey(id))
                    continue;
                User usr = new User();
                if (usr.LoadByPrimaryKey(id))
                    lookup[id] = usr;
            }
            return lookup;
        }

        /// <summary>Load approval process members in batches (1000 per call) to avoid Oracle ORA-01795 (max 1000 expressions in IN clause).</summary>
        private static Dictionary<Guid, Dictionary<int, ApprovalProcessMember>> LoadApprovalProcessMembersByPosition(List<Guid> approvalProcessIds, out Dictionary<Guid, ApprovalProcessMember> membersById)
        {
            // Two outputs are filled from the same load: members nested by process id and then
            // position, and a flat map by member id. Both are non-null even for empty input.
            var membersByProcessAndPosition = new Dictionary<Guid, Dictionary<int, ApprovalProcessMember>>();
            membersById = new Dictionary<Guid, ApprovalProcessMember>();
            if (approvalProcessIds == null || approvalProcessIds.Count == 0)
                return membersByProcessAndPosition;
            // Ids are made distinct before chunking so duplicates do not take up chunk slots. With
            // a chunk size of 1000, 2500 distinct ids are loaded as chunks at offsets 0, 1000 and
            // 2000, holding 1000, 1000 and 500 ids.
            var distinctIds = approvalProcessIds.Distinct().ToList();
            for (int offset = 0; offset < distinctIds.Count; offset += MaxBulkActionRequirementItems)
            {
                var chunk = distinctIds.Skip(offset).Take(MaxBulkActionRequirementItems).ToList();
                var membersList = ApprovalProcessMemberCollection.LoadByApprovalProcessIdsBatch(chunk);
                foreach (ApprovalProcessMember member in membersList)
                {
                    // A member is indexed by id even when it lacks a process id or position. Only
                    // members with both values enter the position map.
                    if (member.Id != null)
                        membersById[member.Id.Value] = member;
                    if (member.ApprovalProcessId == null || member.Position == null)
                        continue;
                    Guid procId = member.ApprovalProcessId.Value;
                    int position = member.Position.Value;
                    if (!membersByProcessAndPosition.TryGetValue(procId, out Dictionary<int, ApprovalProcessMember> byPos))
                    {
                        byPos = new Dictionary<int, ApprovalProcessMember>();
                        membersByProcessAndPosition[procId] = byPos;
                    }
                    // If two members of one process share a position, the one loaded later
                    // replaces the earlier one.
                    byPos[position] = member;
                }
            }
            return membersByProcessAndPosition;
        }

        /// <summary>Load approval processes in batches (1000 per call) to avoid Oracle ORA-01795 (max 1000 expressions in IN clause).</summary>
        private static Dictionary<Guid, ApprovalProcess> LoadApprovalProcessesByIds(List<Guid> approvalProcessIds)
        {
            Dictionary<Guid, ApprovalProcess> lookup = new Dictionary<Guid, ApprovalProcess>();
            if (approvalProcessIds == null || approvalProcessIds.Count == 0)
                return lookup;
            var distinctIds = approvalProcessIds.Distinct().ToList();
            for (int offset = 0; offset < distinctIds.Count; offset += MaxBulkActionRequirementItems)
            {
                var chunk = distinctIds.Skip(offset).Take(MaxBulkActionRequirementItems).ToList();
                var processesList = ApprovalProcessCollection.LoadByIdsBatch(chunk);
                foreach (ApprovalProcess process in processesList)
                {
                    // Processes without an id are skipped, and a repeated id keeps the last
                    // instance loaded.
                    if (process.Id != null)
                        lookup[process.Id.Value] = process;
                }
            }
            return lookup;
        }

        /// <summary>
        /// Get the approval process member at the given position, or null if there is none.
        /// </summary>
        private static ApprovalProcessMember FindMemberAtPosition(Dictionary<Guid, Dictionary<int, ApprovalProcessMember>> membersByProcessAndPosition, Guid approvalProcessId, int position)
        {
            // Returns null both when the process has no members loaded and when no member sits at
            // that position. The outer dictionary itself must not be null.
            if (membersByProcessAndPosition.TryGetValue(approvalProcessId, out Dictionary<int, ApprovalProcessMember> byPos) &&
                byPos.TryGetValue(position, out ApprovalProcessMember member))
                return member;
            return null;
        }

        /// <summary>Load signatories in batches (1000 per call) to avoid Oracle ORA-01795 (max 1000 expressions in IN clause).</summary>
        private static Dictionary<Guid, List<SignatureSessionSignatory>> LoadSignatoriesBySessionIds(List<Guid> sessionIds)
        {
            // Each session id maps to all of its signatories, so a session can have several
            // entries in its list.
            var map = new Dictionary<Guid, List<SignatureSessionSignatory>>();
            if (sessionIds == null || sessionIds.Count == 0)
                return map;

            var distinctIds = sessionIds.Distinct().ToList();
            for (int offset = 0; offset < distinctIds.Count; offset += MaxBulkActionRequirementItems)
            {
                var chunk = distinctIds.Skip(offset).Take(MaxBulkActionRequirementItems).ToList();
                var signatoriesList = SignatureSessionSignatoryCollection.LoadBySignatureSessionIdsBatch(chunk);

                foreach (SignatureSessionSignatory signatory in signatoriesList)
                {
                    // Signatories without a session id are dropped. The others are appended in
                    // load order, and lists grow across chunks.
                    if (signatory.SignatureSessionId == null)
                        continue;

                    Guid sessionId = signatory.SignatureSessionId.Value;
                    if (!map.TryGetValue(sessionId, out List<SignatureSessionSignatory> list))
                    {
                        list = new List<SignatureSessionSignatory>();
                        map[sessionId] = list;
                    }
                    list.Add(signatory);
                }
            }

            return map;
        }

        /// <summary>Load signature sessions in batches (1000 per call) to avoid Oracle ORA-01795 (max 1000 expressions in IN clause).</summary>
        private static Dictionary<Guid, SignatureSession> LoadSessionsByIds(List<Guid> sessionIds)
        {
            // The result is keyed by session id, and an empty or null input returns an empty map
            // without any load.
            var map = new Dictionary<Guid, SignatureSession>();
            if (sessionIds == null || sessionIds.Count == 0)
                return map;

            var distinctIds = sessionIds.Distinct().ToList();
            for (int offset = 0; offset < distinctIds.Count; offset += MaxBulkActionRequirementItems)
            {
                var chunk = distinctIds.Skip(offset).Take(MaxBulkActionRequirementItems).ToList();
                var sessionsList = SignatureSessionCollection.LoadByIdsBatch(chunk);

                foreach (SignatureSession session in sessionsList)
                {
                    if (session.Id != null)
                    {
                        // When a session id is loaded more than once, the first instance is kept.
                        // LoadApprovalProcessesByIds instead lets the last instance overwrite
                        // earlier ones.
                        if (!map.ContainsKey(session.Id.Value))
                        {
                            map[session.Id.Value] = session;
                        }
                    }
                }
            }

            return map;
        }

        #endregion

    }
}
