/*
 * Serves result-grid exports over HTTP. It either streams a CSV or XLSX file built during the
 * request, or queues the export as a background workflow task. ProcessRequest reads the grid type,
 * format and line-item flag from the query string. With queueAsync=true it goes straight to
 * QueueAsyncExport; otherwise DocumentResultsMd.GenerateResults builds a DataSet, or queues the
 * work itself and signals that through HttpContext.Items. QueueAsyncExport gathers the matching
 * document IDs for the grid, by paged search, session search paths or per-grid collection loads,
 * and saves them as a serialized ExportSearchResultsRequest inside a WorkflowServiceTask.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Text;
using System.Linq;
using System.IO;
using System.Web.UI;
using System.Linq.Expressions;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Security;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.CCWebServices;
using EntitySpaces.Interfaces;
using TypeOfGrid = Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid;

namespace Dravobex.ContentCentral.WebUI.Action
{
    /// <summary>
    /// Implements IHttpHandler with read-only session access, which is all it needs because it only
    /// reads the user ID and search state from session. The class has no fields, so every value a
    /// request uses lives in locals or comes from the context.
    /// </summary>
    public class ExportResultsHandler : IHttpHandler, System.Web.SessionState.IReadOnlySessionState, System.Web.SessionState.IRequiresSessionState
    {
        /// <summary>
        /// List of grid types eligible for async (queued) export.
        /// </summary>
        internal static bool IsAsyncEligibleGridType(TypeOfGrid gridType)
        {
            // Fourteen grid types are eligible. QueueAsyncExport handles each of them: the Search
            // and Searchv7 types have their own branches, and the other twelve each have a case in
            // both of its switches. A type added here without matching cases there would collect
            // no IDs and end in the 400 "No document IDs found" response.
            switch (gridType)
            {
                case TypeOfGrid.Search:
                case TypeOfGrid.ApprovalQueue:
                case TypeOfGrid.AdminApprovalQueue:
                case TypeOfGrid.ReviewApprovalQueue:
                case TypeOfGrid.HistoryApprovalQueue:
                case TypeOfGrid.CodingQueue:
                case TypeOfGrid.AdminCodingQueue:
                case TypeOfGrid.WorkQueue:
                case TypeOfGrid.AdminWorkQueue:
                case TypeOfGrid.CheckedOut:
                case TypeOfGrid.Favorites:
                case TypeOfGrid.Searchv7:
                case TypeOfGrid.SignatureQueue:
                case TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returning true lets ASP.NET reuse one instance across requests, including concurrent
        /// ones. That works because the handler keeps no per-request state in fields.
        /// </summary>
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            // Users who still have to finish MFA setup get a bare 403 before any query-string
            // parsing or data access happens.
            if (Authentication.IsMfaSetupRequired(context))
            {
                context.Response.StatusCode = 403;
                context.Response.StatusDescription = "MFA setup required";
                // Response.End ends the request; the return keeps the method from going on should
                // End come back normally.
                context.Response.End();
                return;
            }

            var request = context.Request;
            var response = context.Response;

            // Parse grid type from query string
            TypeOfGrid? gridTypeNullable = KeyValueUtility.GetContentLocationFromCollection(request.QueryString);
            // Without a recognizable grid type the request ends with an empty default response and
            // no file.
            if (!gridTypeNullable.HasValue)
            {
                return;
            }
            TypeOfGrid gridType = gridTypeNullable.Value;

            // Any format other than csv or xlsx, compared case-insensitively, falls back to csv.
            // For example "XLSX" becomes "xlsx" and "pdf" becomes "csv".
            string exportFormat = (request.QueryString["format"] ?? "csv").ToLowerInvariant();
            if (exportFormat != "csv" && exportFormat != "xlsx")
                exportFormat = "csv";

            // A missing flag means true, and "True" also counts as true. Any other value, such as
            // "yes" or "1", turns line items off.
            bool includeLineItems = (request.QueryString["includeLineItems"] ?? "true").ToLowerInvariant() == "true";

            // Check if this request was queued for async processing
            if (request.QueryString["queueAsync"] == "true")
            {
                // 1. Validate authentication
                User currentUser = DocumentResultsMd.GetCurrentUser(context);
                // This branch replies with a JSON error body even though the successful queued
                // reply is empty plain text.
                if (currentUser == null)
                {
                    response.StatusCode = 401;
                    response.Write("{\"error\":\"Not authenticated\"}");
                    return;
                }

                // 2. Queue and return early (no in-memory generation)
                int resultCount = 0;
                // The count passed is always zero here. QueueAsyncExport may itself set a 400 or
                // 401 status and write a JSON error, and the plain-text lines after it leave that
                // status and body in place.
                QueueAsyncExportStatic(context, gridType, resultCount, currentUser, exportFormat, includeLineItems);
                // A successful queue writes nothing to the body, so the client tells success from
                // failure by the status code alone.
                response.ContentType = "text/plain";
                response.Write("");
                return;
            }

            // Check if this grid type is eligible for async export
            bool isAsyncEligible = IsAsyncEligibleGridType(gridType);

            // GenerateResults is told whether the grid may be queued. When it chooses to queue, it
            // returns null and sets context.Items["AsyncExportInfo"] instead of returning data.
            DataSet dsResults = DocumentResultsMd.GenerateResults(gridType, context, isAsyncEligible, includeLineItems);

            // If async response was returned by GenerateResults, exit
            if (dsResults == null && context.Items["AsyncExportInfo"] != null)
            {
                // The queued case answers with a short plain-text message instead of a file, so
                // the client must check the content type or body.
                response.ContentType = "text/plain";
                response.Write("Export queued");
                return;
            }

            // Only the first table of the DataSet is exported; any other tables are ignored.
            DataTable dt = dsResults.Tables[0];

            string extension, contentType;
            // Each of the two formats maps to its file extension and its standard MIME type.
            if (exportFormat == "csv")
            {
                extension = "csv";
                contentType = "text/csv";
            }
            else
            {
                extension = "xlsx";
                contentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
            }

            // The name combines the grid type name, a UTC timestamp and the extension, giving a
            // pattern such as SearchResults_yyyyMMdd_HHmmssUTC.csv for the Search grid.
            string fileName = string.Format("{0}Results_{1:yyyyMMdd_HHmmss}UTC.{2}", gridType, DateTime.UtcNow, extension);
            response.ContentType = contentType;
            // The quoted attachment disposition makes browsers save the response as a file under
            // the generated name instead of showing it.
            response.AppendHeader("Content-Disposition", "attachment;filename=\"" + fileName + "\"");
            // Clearing drops any body content buffered so far, so the file bytes are the only body
            // that is sent.
            response.Clear();

            if (exportFormat == "csv")
            {
                // CSV is written straight into the response stream with no intermediate buffer.
                SimpleCsvWriter.WriteDataTableToCsv(dt, response.OutputStream);
            }
            else
            {
                using (var memStream = new MemoryStream())
                {
                    // The XLSX writer fills a seekable MemoryStream first. The stream is then
                    // rewound to position zero, because CopyTo starts from the current position
                    // and would otherwise copy nothing.
                    SimpleXlsxWriter.WriteDataTableToXlsx(dt, memStream);
                    memStream.Position = 0;
                    memStream.CopyTo(response.OutputStream);
                }
            }

            // Flush sends the buffered file to the client; no Response.End follows.
            response.Flush();
        }

        /// <summary>
        /// Static method to queue an async export. Called from DocumentResultsMd.
        /// </summary>
        public static void QueueAsyncExportStatic(HttpContext context, TypeOfGrid gridType,
            int resultCount, User currentUser, string format = "csv",
            bool includeLineItems = true)
        {
            // QueueAsyncExport is an instance method, so a throwaway instance is created for each
            // call. That is harmless because the class has no state.
            var handler = new ExportResultsHandler();
            handler.QueueAsyncExport(context, gridType, resultCount, currentUser, format, includeLineItems);
        }

        /// <summary>
        /// Queues an export request to the workflow service task table for async processing.
        /// Collects ALL matching document IDs (not limited to 1000) and saves to workflow task table.
        /// </summary>
        private void QueueAsyncExport(HttpContext context, TypeOfGrid gridType, int resultCount, User currentUser,
            string format = "csv", bool includeLineItems = true)
        {
            // The user ID is taken from session rather than from currentUser. It keys every
            // collection load below and is stored as the task's UserId, while currentUser supplies
            // the permission-limiting values and the data-source context.
            Guid? userId = (Guid?)context.Session[WebSessionKeys.WebSession_AuthenticatedUser_Id_Guid_nullable];
            if (!userId.HasValue)
            {
                context.Response.StatusCode = 401;
                context.Response.Write("{\"error\":\"Not authenticated\"}");
                return;
            }

            // documentIds collects what gets exported. contentItemIds stays null for Search,
            // Searchv7, CodingQueue, AdminCodingQueue and Favorites. The other grids fill it with
            // the row's own ID, or another ID, next to each document ID.
            List<Guid> documentIds = new List<Guid>();
            List<Guid> contentItemIds = null;

            if (gridType == TypeOfGrid.Search)
            {
                // Results needs special preparation (catalog/doc type/filter/query) - reuse the grid's data source
                var selectedCatalogIds = context.Session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds] as List<Guid> ?? new List<Guid>();
                var selectedDocTypeIds = context.Session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds] as List<Guid> ?? new List<Guid>();
                var selectedDocTypeFieldNamesAndValues = context.Session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues] as Dictionary<string, object> ?? new Dictionary<string, object>();
                var selectedSecondaryDocTypeFieldNamesAndValues = context.Session[WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues] as Dictionary<string, object> ?? new Dictionary<string, object>();
                var selectedSystemFieldKeysAndValues = context.Session[WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues] as Dictionary<string, string> ?? new Dictionary<string, string>();

                // These settings objects supply the hidden-from-system flags, folder rules, match
                // options and permission-limiting field that the paged search needs.
                var approvalProcessSettings = new ApprovalProcessSettings();
                var documentQueueSettings = new WorkQueueSettings();
                var searchSettings = new SearchSettings();
                var folderSettings = new FolderSettings();
                var docPropsSettings = new DocPropsSettings();

                //########################################################################################
                // Dynamically get the proper filters and fields using the data source classes 
                // instead of hardcoding them here 
                ColumnFilters2 columnFilters = null;
                Dravobex.ContentCentral.BusinessObjects.GridColumn.ColumnInfoCollection columnInfoCollection = null;
                // A throwaway Page hosts the search data source only long enough to read its
                // Filters and Fields. This way the export applies the same column filters and
                // field definitions as the on-screen grid, and the Page is disposed right after.
                using (Page page = new Page())
                {
                    ContentCardCollectionFieldOnlySearchDataSource dataSource =
                        new ContentCardCollectionFieldOnlySearchDataSource(page,
                                                        currentUser,
                                                        null,
                                                        context.Session);

                    columnFilters = dataSource.Filters;
                    columnInfoCollection = dataSource.Fields;
                }
                //########################################################################################

                string sortKeyName = "Document_S";
                string sortKeyValue = "DocumentId";

                int offset = 0;
                bool hasMoreRecords = true;

                // Loads 1000 rows per pass until a pass returns fewer than 1000. Suppose the
                // loader returns a full page while rows remain: 2350 matches then take three calls
                // (1000, 1000, 350) and the loop stops after the third. Exactly 2000 matches take
                // a third call that returns 0.
                while (hasMoreRecords)
                {
                    var documentSCollection = new DocumentSCollection();
                    try
                    {

                        // The pre-increment makes the first value passed 1, and it rises by one on
                        // each pass while the page size stays at 1000.
                        documentSCollection.LoadForFieldOnlySearchByUserPaged(
                                                    userId.Value,
                                                    selectedDocTypeFieldNamesAndValues,
                                                    selectedSecondaryDocTypeFieldNamesAndValues,
                                                    selectedSystemFieldKeysAndValues,
                                                    selectedCatalogIds,
                                                    selectedDocTypeIds,
                                                    ++offset,
                                                    1000,
                                                    DocTypeFieldDataType.Text,
                                                    sortKeyName,
                                                    sortKeyValue,
                                                    null,
                                                    false,
                                                    documentQueueSettings.HideFromSystem,
                                                    approvalProcessSettings.HideFromSystem,
                                                    folderSettings.CheckCreatedByWhenLoadingCatalogList,
                                                    searchSettings.UseExactMatchWithFieldOnlySearch,
                                                    searchSettings.UseWholeWordMatchWithFieldOnlySearch,
                                                    searchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch,
                                                    !docPropsSettings.EnableFieldForLimitingPermissions
                                                                       ? (Guid?)null
                                                                       : docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions,
                                                    currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray(),
                                                    columnFilters,
                                                    columnInfoCollection,
                                                    null,
                                                    documentSCollection.Query.DocumentId);

                        foreach (var document in documentSCollection)
                        {
                            // Rows with no DocumentId are skipped, so the ID list can be shorter
                            // than the number of rows loaded.
                            if (document.DocumentId.HasValue)
                            {
                                documentIds.Add(document.DocumentId.Value);
                            }
                        }

                        // A short page ends the loop. An empty first page also ends it, and the
                        // method then reaches the 400 "No document IDs found" response.
                        hasMoreRecords = documentSCollection.Count == 1000;
                    }
                    catch (Exception)
                    {
                        // Any load failure is rethrown unchanged, so no task is saved and the
                        // request fails with the original exception.
                        throw;
                    }
                }
            }
            else if (gridType == TypeOfGrid.Searchv7)
            {
                // Session-based grid: read the search result IDs directly out of session
                // and attempt to convert them to document IDs we can use for data retrieval.
                List<ContentCardCollectionSearchDataSource.SearchResult> searchResults =
                    context.Session[WebSessionKeys.WebSession_SearchResults]
                        as List<ContentCardCollectionSearchDataSource.SearchResult>;

                // A missing or empty result list gets a 400 with a JSON body, and no task is
                // created.
                if (searchResults == null || searchResults.Count == 0)
                {
                    context.Response.StatusCode = 400;
                    context.Response.Write("{\"error\":\"No search results found\"}");
                    return;
                }

                // BatchingSearch doesn't store document IDs in session, only file paths
                List<string> searchPaths = searchResults
                    .Select(sr => sr.FilePath)
                    .Where(p => !string.IsNullOrEmpty(p))
                    .Distinct()
                    .ToList();

                // Resolve paths to document IDs in batches
                const int pathResolveBatchSize = 250;
                // Paths are resolved 250 per batch. For example, 600 distinct paths make three
                // lookups of 250, 250 and 100. Paths that match no document simply add no ID.
                List<Guid> resolvedIds = DocumentSCollection.ResolveDocumentIdsByPathsBatched(searchPaths, pathResolveBatchSize);
                documentIds.AddRange(resolvedIds);
            }
            else if (IsAsyncEligibleGridType(gridType) && gridType != TypeOfGrid.Search && gridType != TypeOfGrid.Searchv7)
            {
                // For all other eligible grids, use the data sources to get filters/fields
                // and load ALL matching document IDs (no pagination limit)
                var docPropsSettings = new DocPropsSettings();
                // This is computed once for the grids whose loaders take permission limits:
                // ApprovalQueue, WorkQueue, CheckedOut and Favorites. When the limiting field is
                // disabled it is null.
                Guid? globalDocTypeFieldId = !docPropsSettings.EnableFieldForLimitingPermissions
                                                 ? (Guid?)null
                                                 : docPropsSettings.GlobalDocTypeFieldIdForLimitingPermissions;
                string[] limitingFieldValues = currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                                                          .Select(fv => fv.FieldValue).ToArray();

                // Use the appropriate data source to get the same filters/fields the grid uses
                ColumnFilters2 dsFilters = null;
                Dravobex.ContentCentral.BusinessObjects.GridColumn.ColumnInfoCollection dsFields = null;

                // As in the Search branch, a temporary Page hosts the grid's own data source so
                // the export reuses its Filters and Fields. All twelve remaining grid types have a
                // case here.
                using (Page page = new Page())
                {
                    ContentCardCollectionDocumentDataSource dataSource = null;

                    switch (gridType)
                    {
                        case TypeOfGrid.ApprovalQueue:
                            dataSource = new ContentCardCollectionApprovalQueueDataSource(page, currentUser, null, context.Session);
                            break;
                        case TypeOfGrid.AdminApprovalQueue:
                            dataSource = new ContentCardCollectionAdminApprovalQueueDataSource(page, currentUser, null, context.Session);
                            break;
                        case TypeOfGrid.ReviewApprovalQueue:
                            dataSource = new ContentCardCollectionReviewApprovalQueueDataSource(page, currentUser, null, context.Session);
                            break;
                        case TypeOfGrid.HistoryApprovalQueue:
                            dataSource = new ContentCardCollectionHistoryApprovalQueueDataSource(page, currentUser, null, context.Session);
                            break;
                        case TypeOfGrid.CodingQueue:
                            dataSource = new ContentCardCollectionCodingQueueDataSource(page, currentUser, null, context.Session);
                            break;
                        case TypeOfGrid.AdminCodingQueue:
                            dataSource = new ContentCardCollectionAdminCodingQueueDataSource(page, currentUser, null, context.Session);
                            break;
                        case TypeOfGrid.WorkQueue:
                            dataSource = new ContentCardCollectionWorkQueueDataSource(page, currentUser, null, context.Session);
                            break;
                        case TypeOfGrid.AdminWorkQueue:
                            dataSource = new ContentCardCollectionAdminWorkQueueDataSource(page, currentUser, null, context.Session);
                            break;
                        case TypeOfGrid.SignatureQueue:
                            dataSource = new ContentCardCollectionSignatureQueueDataSource(page, currentUser, null, context.Session);
                            break;
                        case TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                            dataSource = new ContentCardCollectionSignatureQueueDocsAwaitingSignaturesDataSource(page, currentUser, null, context.Session);
                            break;
                        case TypeOfGrid.CheckedOut:
                            dataSource = new ContentCardCollectionCheckedOutDataSource(page, currentUser, null, context.Session);
                            break;
                        case TypeOfGrid.Favorites:
                            dataSource = new ContentCardCollectionFavoritesDataSource(page, currentUser, null, context.Session);
                            break;
                    }

                    // If no data source matched, the filters and fields stay null and the loads
                    // below run without column filters.
                    if (dataSource != null)
                    {
                        dsFilters = dataSource.Filters;
                        dsFields = dataSource.Fields;
                    }
                }

                // Every load asks for page 1 with a page size of int.MaxValue, so one call returns
                // all matching rows with no loop. The sort column given to each load differs by
                // grid.
                switch (gridType)
                {
                    // For approval steps each DocumentId is paired with the step's own Id at the
                    // same index. The two lists grow together and stay the same length.
                    case TypeOfGrid.ApprovalQueue:
                        {
                            contentItemIds = new List<Guid>();
                            // Queue approval process step document IDs directly for async export
                            var approvalProcessStepCollection = new ApprovalProcessStepCollection();
                            approvalProcessStepCollection.LoadByUserPaged(
                                userId.Value,
                                null,  // AllUsersTheCurrentUserIsMemberOf
                                1,
                                int.MaxValue,
                                DocTypeFieldDataType.Text,
                                new ApprovalProcessStep().es.Source,
                                "CreatedUtc",
                                null,
                                false,
                                globalDocTypeFieldId,
                                limitingFieldValues,
                                dsFilters,
                                dsFields);

                            foreach (var step in approvalProcessStepCollection)
                            {
                                if (step.DocumentId.HasValue)
                                {
                                    documentIds.Add(step.DocumentId.Value);
                                    // This reads step.Id.Value without checking HasValue, so it
                                    // expects every step that has a DocumentId to have an Id as
                                    // well.
                                    contentItemIds.Add(step.Id.Value);
                                }
                            }
                            break;
                        }
                    case TypeOfGrid.AdminApprovalQueue:
                        {
                            contentItemIds = new List<Guid>();
                            // Queue admin approval process step document IDs for async export
                            var approvalProcessStepCollection = new ApprovalProcessStepCollection();
                            // The admin variant takes no permission-limiting arguments, unlike the
                            // user's own approval queue.
                            approvalProcessStepCollection.LoadByAdminPaged(
                                userId.Value,
                                null,  // AllUsersTheCurrentUserIsMemberOf
                                1,
                                int.MaxValue,
                                DocTypeFieldDataType.Text,
                                new ApprovalProcessStep().es.Source,
                                "CreatedUtc",
                                null,
                                false,
                                dsFilters,
                                dsFields);

                            foreach (var step in approvalProcessStepCollection)
                            {
                                if (step.DocumentId.HasValue)
                                {
                                    documentIds.Add(step.DocumentId.Value);
                                    contentItemIds.Add(step.Id.Value);
                                }
                            }
                            break;
                        }
                    case TypeOfGrid.ReviewApprovalQueue:
                        {
                            contentItemIds = new List<Guid>();
                            // Queue review approval process step document IDs for async export
                            var approvalProcessStepCollection = new ApprovalProcessStepCollection();
                            // Status, state and status-ID filters are passed as null, so every
                            // review step that passes dsFilters is included.
                            approvalProcessStepCollection.LoadByReviewPaged(
                                userId.Value,
                                null,  // selectedApprovalProcessStepStatusId
                                null,  // selectedState
                                null,  // selectedStatus
                                1,
                                int.MaxValue,
                                DocTypeFieldDataType.Text,
                                new ApprovalProcessStep().es.Source,
                                "CreatedUtc",
                                null,
                                false,
                                dsFilters,
                                dsFields);

                            foreach (var step in approvalProcessStepCollection)
                            {
                                if (step.DocumentId.HasValue)
                                {
                                    documentIds.Add(step.DocumentId.Value);
                                    contentItemIds.Add(step.Id.Value);
                                }
                            }
                            break;
                        }
                    case TypeOfGrid.HistoryApprovalQueue:
                        {
                            contentItemIds = new List<Guid>();
                            // Queue history approval process completion document IDs for async export
                            var approvalProcessCompletionCollection = new ApprovalProcessCompletionCollection();
                            // History rows come from approval-process completions, sorted by
                            // EndDateUtc. Each completion's Id is paired with its DocumentId.
                            approvalProcessCompletionCollection.LoadByAdminPaged(
                                userId.Value,
                                null,  // selectedApprovalProcessCompletionIdsToInclude
                                1,
                                int.MaxValue,
                                DocTypeFieldDataType.Text,
                                new ApprovalProcessCompletion().es.Source,
                                "EndDateUtc",
                                null,
                                false,
                                dsFilters,
                                dsFields);

                            foreach (var history in approvalProcessCompletionCollection)
                            {
                                if (history.DocumentId.HasValue)
                                {
                                    documentIds.Add(history.DocumentId.Value);
                                    contentItemIds.Add(history.Id.Value);
                                }
                            }
                            break;
                        }
                    case TypeOfGrid.CodingQueue:
                        {
                            // Queue post-scan document IDs for async export
                            var postScanCollection = new PostScanDocumentCollection();
                            // For the coding queues the export list holds the post-scan document's
                            // own Id, not a DocumentId. The task's IsPostScanDocumentExport flag
                            // marks this, and contentItemIds stays null.
                            postScanCollection.LoadByUserPaged(
                                userId.Value,
                                null,  // AllUsersTheCurrentUserIsMemberOf
                                1,
                                int.MaxValue,
                                DocTypeFieldDataType.Text,
                                new PostScanDocument().es.Source,
                                "CreatedUtc",
                                null,
                                false,
                                dsFilters,
                                dsFields);

                            foreach (var psd in postScanCollection)
                            {
                                if (psd.Id.HasValue)
                                {
                                    documentIds.Add(psd.Id.Value);
                                }
                            }
                            break;
                        }
                    case TypeOfGrid.AdminCodingQueue:
                        {
                            // Queue post-scan document IDs for async export
                            var postScanCollection = new PostScanDocumentCollection();
                            // The admin coding queue differs from the user variant only in the
                            // loader it calls. It stores post-scan Ids in the same way.
                            postScanCollection.LoadByAdminPaged(
                                userId.Value,
                                null,  // AllUsersTheCurrentUserIsMemberOf
                                1,
                                int.MaxValue,
                                DocTypeFieldDataType.Text,
                                new PostScanDocument().es.Source,
                                "CreatedUtc",
                                null,
                                false,
                                dsFilters,
                                dsFields);

                            foreach (var psd in postScanCollection)
                            {
                                if (psd.Id.HasValue)
                                {
                                    documentIds.Add(psd.Id.Value);
                                }
                            }
                            break;
                        }
                    case TypeOfGrid.WorkQueue:
                        {
                            contentItemIds = new List<Guid>();
                            // Queue work queue document IDs for async export
                            var workQueueDocCollection = new WorkQueueDocumentCollection();
                            // Work-queue rows are sorted by BaseName from the
                            // document-version-file source, and each wqDoc.Id is paired with its
                            // DocumentId.
                            workQueueDocCollection.LoadByUserPaged(
                                userId.Value,
                                null,  // selectedDocumentStatusIdSetToInclude
                                null,  // ByUserId
                                null,  // ByApprovalProcessId
                                1,
                                int.MaxValue,
                                DocTypeFieldDataType.Text,
                                new DocumentVersionFile().es.Source,
                                "BaseName",
                                null,
                                false,
                                globalDocTypeFieldId,
                                limitingFieldValues,
                                dsFilters,
                                dsFields);

                            foreach (var wqDoc in workQueueDocCollection)
                            {
                                if (wqDoc.DocumentId.HasValue)
                                {
                                    documentIds.Add(wqDoc.DocumentId.Value);
                                    contentItemIds.Add(wqDoc.Id.Value);
                                }
                            }
                            break;
                        }
                    case TypeOfGrid.AdminWorkQueue:
                        {
                            contentItemIds = new List<Guid>();
                            // Queue admin work queue document IDs for async export
                            var workQueueDocCollection = new WorkQueueDocumentCollection();
                            // The admin work-queue loader omits the approval-process filter and
                            // the permission-limiting arguments that the user variant takes.
                            workQueueDocCollection.LoadByAdminPaged(
                                userId.Value,
                                null,  // selectedDocumentStatusIdSetToInclude
                                null,  // ByUserId
                                1,
                                int.MaxValue,
                                DocTypeFieldDataType.Text,
                                new DocumentVersionFile().es.Source,
                                "BaseName",
                                null,
                                false,
                                dsFilters,
                                dsFields);

                            foreach (var wqDoc in workQueueDocCollection)
                            {
                                if (wqDoc.DocumentId.HasValue)
                                {
                                    documentIds.Add(wqDoc.DocumentId.Value);
                                    contentItemIds.Add(wqDoc.Id.Value);
                                }
                            }
                            break;
                        }
                    case TypeOfGrid.SignatureQueue:
                        {
                            contentItemIds = new List<Guid>();
                            // Queue signature session document IDs for async export
                            // For the signature queue, we need to get session IDs first, then look up document IDs
                            var sessionSigCollection = new SignatureSessionSignatoryCollection();
                            // Signatory rows only give session IDs, so document IDs are fetched in
                            // a second step from the SignatureSession table.
                            sessionSigCollection.LoadForUnsubmittedSessionsByUserPaged(
                                userId.Value,
                                null,  // AllUsersTheCurrentUserIsMemberOf
                                1,
                                int.MaxValue,
                                DocTypeFieldDataType.Text,
                                new SignatureSessionSignatory().es.Source,
                                "Id",
                                null,
                                false,
                                dsFilters,
                                dsFields);

                            // Collect unique session IDs, then batch-load document IDs
                            var sessionIdList = new List<Guid>();
                            // Duplicate session IDs are dropped in first-seen order, because a
                            // user can be a signatory on the same session more than once.
                            foreach (var session in sessionSigCollection)
                            {
                                if (session.SignatureSessionId.HasValue)
                                {
                                    if (!sessionIdList.Contains(session.SignatureSessionId.Value))
                                        sessionIdList.Add(session.SignatureSessionId.Value);
                                }
                            }

                            // Load document IDs for all sessions (batch)
                            for (int i = 0; i < sessionIdList.Count; i += 250)
                            {
                                var batch = sessionIdList.Skip(i).Take(250).ToList();
                                var sb = new System.Text.StringBuilder();
                                // Each ID gets its own named parameter, @p0 up to @p249 at most,
                                // so the IN list is built from parameters and no Guid text is
                                // spliced into the SQL.
                                sb.Append("SELECT [Id], [DocumentId] FROM [SignatureSession] WHERE [Id] IN (");
                                var parms = new EntitySpaces.Interfaces.esParameters();
                                for (int j = 0; j < batch.Count; j++)
                                {
                                    if (j > 0) sb.Append(",");
                                    sb.AppendFormat("@p{0}", j);
                                    parms.Add("p" + j.ToString(), batch[j]);
                                }
                                sb.Append(")");
                                // Rows come back through DocumentSCollection.LoadFromSql, and only
                                // each row's DocumentId is read. Sessions whose row has no
                                // DocumentId add nothing.
                                var sessionColl = DocumentSCollection.LoadFromSql(sb.ToString(), parms);
                                foreach (var session in sessionColl)
                                {
                                    if (session.DocumentId.HasValue)
                                        documentIds.Add(session.DocumentId.Value);
                                }
                            }

                            // For SignatureQueue, the "contentItemIds" are the signature session IDs
                            contentItemIds = sessionIdList;
                            break;
                        }
                    case TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                        {
                            contentItemIds = new List<Guid>();
                            // Queue signature session document IDs for async export (full list, not just current page)
                            var sessionCollection = new SignatureSessionCollection();
                            // This loader takes the whole currentUser object instead of the
                            // session user ID and returns every incomplete session the user may
                            // see, not only one page.
                            sessionCollection.LoadIncompleteSessionsForWhichUserHasDocTypePermissionPaged(
                                currentUser,
                                null,  // AllUsersTheCurrentUserIsMemberOf
                                1,
                                int.MaxValue,
                                DocTypeFieldDataType.Text,
                                new SignatureSession().es.Source,
                                "Id",
                                null,
                                false,
                                dsFilters,
                                dsFields);

                            foreach (var session in sessionCollection)
                            {
                                if (session.DocumentId.HasValue)
                                {
                                    documentIds.Add(session.DocumentId.Value);
                                    contentItemIds.Add(session.Id.Value);
                                }
                            }
                            break;
                        }
                    // Both lists receive the same DocumentId here, so for checked-out items the
                    // content item ID equals the document ID.
                    case TypeOfGrid.CheckedOut:
                        {
                            contentItemIds = new List<Guid>();
                            // Queue checked-out document IDs for async export
                            var checkedOutCollection = new DocumentCheckedOutCollection();
                            checkedOutCollection.LoadByUserPaged(
                                userId.Value,
                                null,  // AllUsersTheCurrentUserIsMemberOf
                                1,
                                int.MaxValue,
                                DocTypeFieldDataType.Text,
                                new DocumentVersionFile().es.Source,
                                "BaseName",
                                null,
                                false,
                                globalDocTypeFieldId,
                                limitingFieldValues,
                                dsFilters,
                                dsFields);

                            foreach (var checkedOut in checkedOutCollection)
                            {
                                if (checkedOut.DocumentId.HasValue)
                                {
                                    documentIds.Add(checkedOut.DocumentId.Value);
                                    contentItemIds.Add(checkedOut.DocumentId.Value);
                                }
                            }
                            break;
                        }
                    case TypeOfGrid.Favorites:
                        {
                            // Queue favorite document IDs for async export
                            var favoriteCollection = new UserDocumentFavoriteCollection();
                            // The null arguments leave the favorites load without a source or sort
                            // column, and contentItemIds stays null for this grid.
                            favoriteCollection.LoadByUserPaged(
                                userId.Value,
                                1,
                                int.MaxValue,
                                DocTypeFieldDataType.Text,
                                null,
                                null,
                                null,
                                false,
                                globalDocTypeFieldId,
                                limitingFieldValues,
                                dsFilters,
                                dsFields);

                            foreach (var fav in favoriteCollection)
                            {
                                if (fav.DocumentId.HasValue)
                                {
                                    documentIds.Add(fav.DocumentId.Value);
                                }
                            }
                            break;
                        }
                }
            }

            // Every branch that found nothing ends here with a 400 and a JSON error, and no task
            // is saved.
            if (documentIds.Count == 0)
            {
                context.Response.StatusCode = 400;
                context.Response.Write("{\"error\":\"No document IDs found\"}");
                return;
            }

            // This flag tells the task consumer that, for the coding queues, the IDs are post-scan
            // document Ids rather than regular document IDs.
            bool isPostScanDocument = (gridType == TypeOfGrid.AdminCodingQueue || gridType == TypeOfGrid.CodingQueue);

            // The request carries everything the background export needs: the ID lists, the user,
            // the grid name as a string, the format, and the line-item flag. A null format falls
            // back to csv.
            var request = new ExportSearchResultsRequest()
            {
                DocumentIds = documentIds,
                UserId = userId.Value,
                GridType = gridType.ToString(),
                Format = format ?? "csv",
                IncludeLineItems = includeLineItems,
                IsPostScanDocumentExport = isPostScanDocument,
                ContentItemIds = contentItemIds
            };

            // Create and save workflow service task with full document list
            WorkflowServiceTask task = new WorkflowServiceTask();
            // Each queued export gets a fresh task ID and a UTC creation time, and starts as not
            // complete.
            task.Id = Guid.NewGuid();
            task.CreatedUtc = DateTime.UtcNow;
            task.TaskEnum = WorkflowServiceTask.TaskType.ExportSearchResults;
            task.TaskComplete = false;
            // The request is stored as XML in the task row. Saving the task is the only output on
            // success, since nothing is written to the response here.
            task.TaskRequest = WorkflowServiceTask.GetObjectAsXml(request);
            task.Save();
        }
    }
}
