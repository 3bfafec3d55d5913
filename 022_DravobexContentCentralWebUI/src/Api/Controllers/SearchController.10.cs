/*
 * Implements the search export and lookup endpoints of the Power Search API: a synchronous file
 * export, a queued export for large result sets, a token-based download of queued files, a task
 * status check, and a list of searchable document types. Both export paths turn request ids and
 * conditions into GUID lists and FieldSearchCondition lists, narrow scope to a folder's catalog
 * when a folder is given, and choose full-text or field-only search the same way before collecting
 * document ids. The async path hands small requests to the synchronous one and otherwise saves a
 * WorkflowServiceTask. DownloadExport and CheckExportStatus later read the token and task records
 * by GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class SearchController : ReactApiController
    {
        /// <summary>
        /// Export search results to CSV, XLSX, or XML.
        /// </summary>
        [HttpPost]
        [Route("export")]
        public IHttpActionResult ExportSearchResults([FromBody] SearchExportRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                if (request == null)
                    return Error("INVALID_REQUEST", "Export request is required");

                // Format is compared in lower case and anything unrecognised falls back to CSV, so
                // "XLSX" exports as xlsx while "pdf" or null export as csv.
                var format = (request.Format ?? "csv").ToLowerInvariant();
                if (format != "csv" && format != "xlsx" && format != "xml") format = "csv";
                var catalogIds = new List<Guid>();
                // The plural list wins over the single legacy CatalogId; the legacy value is read
                // only when the list is null or empty. Unparseable entries are dropped silently
                // and repeats are kept once.
                if (request.CatalogIds != null && request.CatalogIds.Count > 0)
                {
                    foreach (var cidStr in request.CatalogIds)
                    {
                        if (Guid.TryParse(cidStr, out var cid) && !catalogIds.Contains(cid))
                            catalogIds.Add(cid);
                    }
                }
                else if (!string.IsNullOrEmpty(request.CatalogId) && Guid.TryParse(request.CatalogId, out var legacyCatalogId))
                {
                    catalogIds.Add(legacyCatalogId);
                }
                FolderSearchScope selectedFolder = null;
                if (!string.IsNullOrWhiteSpace(request.FolderId))
                {
                    // A folder scope replaces every catalog chosen above with the folder's own
                    // catalog, so the search never spans catalogs outside that folder.
                    if (!FolderSearchScope.TryResolve(user, request.FolderId, out selectedFolder))
                        return Error("INVALID_FOLDER_SCOPE", "The selected folder is unavailable");

                    catalogIds = new List<Guid> { selectedFolder.CatalogId };
                }
                var docTypeIds = new List<Guid>();
                // Same rule as the catalogs: DocTypeIds takes precedence over the legacy
                // DocTypeId, bad GUIDs are skipped and duplicates removed.
                if (request.DocTypeIds != null && request.DocTypeIds.Count > 0)
                {
                    foreach (var dtStr in request.DocTypeIds)
                    {
                        if (Guid.TryParse(dtStr, out var dtId) && !docTypeIds.Contains(dtId))
                            docTypeIds.Add(dtId);
                    }
                }
                else if (!string.IsNullOrEmpty(request.DocTypeId) && Guid.TryParse(request.DocTypeId, out var legacyDocTypeId))
                {
                    docTypeIds.Add(legacyDocTypeId);
                }

                // Conditions stay null, not empty, when the request has none; a list that is built
                // but ends with every entry skipped stays an empty list.
                List<FieldSearchCondition> conditions = null;
                if (request.Conditions != null && request.Conditions.Count > 0)
                {
                    conditions = new List<FieldSearchCondition>();
                    foreach (var c in request.Conditions)
                    {
                        if (string.IsNullOrEmpty(c.FieldId)) continue;
                        // Skip conditions with no value and no unary operator
                        var unaryOps = new[] { "isEmpty", "isNotEmpty" };
                        // The unary operator match is case-sensitive here, so "isEmpty" without a
                        // value is kept but "ISEMPTY" without a value is skipped.
                        if (!unaryOps.Contains(c.Operator) && string.IsNullOrEmpty(c.Value) && string.IsNullOrEmpty(c.Value2))
                            continue;
                        // Two values turn into a range. Value "1" and Value2 "10" produce a
                        // greaterThanOrEqual condition on 1 that still carries Value2 "10", plus a
                        // lessThanOrEqual condition on 10. The requested operator is ignored in
                        // this branch.
                        if (!string.IsNullOrEmpty(c.Value2) && !string.IsNullOrEmpty(c.Value))
                        {
                            conditions.Add(new FieldSearchCondition
                            {
                                FieldId = c.FieldId,
                                Operator = "greaterThanOrEqual",
                                Value = c.Value,
                                Value2 = c.Value2
                            });
                            conditions.Add(new FieldSearchCondition
                            {
                                FieldId = c.FieldId,
                                Operator = "lessThanOrEqual",
                                Value = c.Value2
                            });
                        }
                        else
                        {
                            // A single value keeps the caller's operator, and a null Value becomes
                            // an empty string.
                            conditions.Add(new FieldSearchCondition
                            {
                                FieldId = c.FieldId,
                                Operator = c.Operator,
                                Value = c.Value ?? "",
                                Value2 = c.Value2
                            });
                        }
                    }
                }

                // One page of this size is the most the export will hold; matches beyond it are
                // not fetched.
                int pageSize = 50000;

                var searchSettings = new SearchSettings();
                // Full-text search is used when the settings force it or the user typed a query;
                // otherwise the search runs on fields alone.
                bool useFullTextSearch = searchSettings.AlwaysUseDtSearch ||
                    !string.IsNullOrEmpty(request.Query);
                // The sort is checked before any search runs, because some result orderings only
                // exist for field-only searches and would be rejected by the full-text path.
                if (!FieldResultSortPolicy.IsSupported(request.ResultSort, useFullTextSearch))
                {
                    return Error(
                        "UNSUPPORTED_RESULT_SORT",
                        "This ordering is available only for field-only searches."
                    );
                }
                List<Document> docs;
                int totalRecords;

                if (useFullTextSearch)
                {
                    // An empty query string is passed instead of null when AlwaysUseDtSearch
                    // forces full-text without a query. The retrieval cap is raised to the page
                    // size so the engine can return the full page.
                    docs = ExecuteLiteralAwareFullTextSearch(
                        user,
                        request.Query ?? "",
                        request.ExactPhrase,
                        catalogIds,
                        docTypeIds,
                        conditions,
                        0,
                        pageSize,
                        out totalRecords,
                        maxFilesToRetrieveOverride: pageSize,
                        folderScope: selectedFolder
                    );
                }
                else
                {
                    // Only the field-only search receives the requested ResultSort; the full-text
                    // call takes no sort argument.
                    docs = ExecuteFieldOnlySearch(
                        user,
                        catalogIds,
                        docTypeIds,
                        conditions,
                        0,
                        pageSize,
                        out totalRecords,
                        folderScope: selectedFolder,
                        resultSort: request.ResultSort
                    );
                }

                // Two separate checks: an empty search result, and a result whose documents all
                // lack an Id. Both give the same NO_RESULTS error.
                if (docs.Count == 0)
                    return Error("NO_RESULTS", "No documents found to export");

                // Convert to list of IDs for export
                var docIds = docs.Where(d => d.Id.HasValue).Select(d => d.Id.Value).ToList();
                if (docIds.Count == 0)
                    return Error("NO_RESULTS", "No documents found to export");

                // Generate DataSet from document IDs using the existing export infrastructure
                var dataSet = ExportDataSetGenerator.GenerateFromDocumentIds(
                    docIds,
                    GridColumn.TypeOfGrid.Search,
                    user,
                    request.IncludeLineItems,
                    null // No catalog restriction - already filtered by catalogIds list
                );

                // Only the first table of the generated DataSet is written to the file.
                var dataTable = dataSet.Tables[0];

                // Generate file content
                byte[] fileBytes;
                string mimeType;
                string exportFileName;

                if (format == "xml")
                {
                    // Each writer fills an in-memory stream, and ToArray copies the finished bytes
                    // out before the stream is disposed.
                    using (var ms = new System.IO.MemoryStream())
                    {
                        SimpleXmlWriter.WriteDataTableToXml(dataTable, ms);
                        fileBytes = ms.ToArray();
                    }
                    mimeType = "application/xml";
                    // The file name carries a UTC timestamp in year-month-day_hour-minute-second
                    // form, so exports made in different seconds get different names.
                    exportFileName = string.Format("SearchResults_{0:yyyyMMdd_HHmmss}.xml",
                        DateTime.UtcNow);
                }
                else if (format == "xlsx")
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        SimpleXlsxWriter.WriteDataTableToXlsx(dataTable, ms);
                        fileBytes = ms.ToArray();
                    }
                    mimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    exportFileName = string.Format("SearchResults_{0:yyyyMMdd_HHmmss}.xlsx",
                        DateTime.UtcNow);
                }
                else
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        SimpleCsvWriter.WriteDataTableToCsv(dataTable, ms);
                        fileBytes = ms.ToArray();
                    }
                    mimeType = "text/csv";
                    exportFileName = string.Format("SearchResults_{0:yyyyMMdd_HHmmss}.csv",
                        DateTime.UtcNow);
                }

                // Return file as binary download
                var response = new HttpResponseMessage(HttpStatusCode.OK);
                // The body is sent as an attachment, so browsers download it under exportFileName
                // instead of showing it inline.
                response.Content = new ByteArrayContent(fileBytes);
                response.Content.Headers.ContentType = new MediaTypeHeaderValue(mimeType);
                response.Content.Headers.ContentDisposition =
                    new ContentDispositionHeaderValue("attachment")
                    {
                        FileName = exportFileName
                    };

                return ResponseMessage(response);
            }
            catch (Exception ex)
            {
                // Every failure, including one from the file writers, is logged and returned as
                // the same EXPORT_ERROR message.
                LogException(ex);
                return Error("EXPORT_ERROR", "Failed to export search results");
            }
        }

        /// <summary>
        /// Queue a large search result export. Creates a WorkflowServiceTask and returns
        /// immediately. The export engine will process the task and generate a download link.
        /// </summary>
        [HttpPost]
        [Route("export/async")]
        public IHttpActionResult ExportSearchResultsAsync([FromBody] AsyncSearchExportRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                if (request == null)
                    return Error("INVALID_REQUEST", "Export request is required");

                // Format is normalised here for the queued task. The synchronous path gets the raw
                // request.Format and normalises it again on its own.
                var format = (request.Format ?? "csv").ToLowerInvariant();
                if (format != "csv" && format != "xlsx" && format != "xml") format = "csv";
                var resultCount = request.ResultCount;
                // Under 500 results, as reported by the client, the request is copied field by
                // field into a SearchExportRequest and answered at once with the file instead of a
                // queued task.
                if (resultCount < 500)
                {
                    // Small result set; delegate to synchronous export
                    var exportRequest = new SearchExportRequest
                    {
                        Query = request.Query,
                        Conditions = request.Conditions,
                        CatalogId = request.CatalogId,
                        CatalogIds = request.CatalogIds,
                        FolderId = request.FolderId,
                        DocTypeId = request.DocTypeId,
                        DocTypeIds = request.DocTypeIds,
                        ExactPhrase = request.ExactPhrase,
                        ResultSort = request.ResultSort,
                        Format = request.Format,
                        IncludeLineItems = request.IncludeLineItems
                    };
                    return ExportSearchResults(exportRequest);
                }

                // Large result set: queue an async export
                var catalogIds = ParseGuidList(request.CatalogIds, request.CatalogId);
                var docTypeIds = ParseGuidList(request.DocTypeIds, request.DocTypeId);

                List<FieldSearchCondition> conditions = BuildFieldConditions(request.Conditions);
                FolderSearchScope selectedFolder = null;
                if (!string.IsNullOrWhiteSpace(request.FolderId))
                {
                    // The folder check comes after parsing, as in the synchronous path, and
                    // narrows the catalogs to the folder's catalog.
                    if (!FolderSearchScope.TryResolve(user, request.FolderId, out selectedFolder))
                        return Error("INVALID_FOLDER_SCOPE", "The selected folder is unavailable");

                    catalogIds = new List<Guid> { selectedFolder.CatalogId };
                }

                // Run the search to get the full document ID list (with a high limit)
                int totalRecords;
                int pageSize = 50000;

                var searchSettings = new SearchSettings();
                bool useFullTextSearch = searchSettings.AlwaysUseDtSearch ||
                    !string.IsNullOrEmpty(request.Query);
                // The same sort rule and the same full-text or field-only choice as the
                // synchronous export, so both paths pick the same document set for the same
                // request.
                if (!FieldResultSortPolicy.IsSupported(request.ResultSort, useFullTextSearch))
                {
                    return Error(
                        "UNSUPPORTED_RESULT_SORT",
                        "This ordering is available only for field-only searches."
                    );
                }
                List<Document> docs;

                if (useFullTextSearch)
                {
                    docs = ExecuteLiteralAwareFullTextSearch(
                        user,
                        request.Query ?? "",
                        request.ExactPhrase,
                        catalogIds,
                        docTypeIds,
                        conditions,
                        0,
                        pageSize,
                        out totalRecords,
                        maxFilesToRetrieveOverride: pageSize,
                        folderScope: selectedFolder
                    );
                }
                else
                {
                    docs = ExecuteFieldOnlySearch(
                        user,
                        catalogIds,
                        docTypeIds,
                        conditions,
                        0,
                        pageSize,
                        out totalRecords,
                        folderScope: selectedFolder,
                        resultSort: request.ResultSort
                    );
                }

                // Only the ids are kept. The task stores this id list, not the query, so the
                // export reflects the results at request time.
                var docIds = docs.Where(d => d.Id.HasValue).Select(d => d.Id.Value).ToList();
                if (docIds.Count == 0)
                    return Error("NO_RESULTS", "No documents found to export");

                // Create a WorkflowServiceTask for the scheduler to process
                var exportRequestData = new ExportSearchResultsRequest
                {
                    DocumentIds = docIds,
                    UserId = CurrentUserId.Value,
                    GridType = GridColumn.TypeOfGrid.Search.ToString(),
                    Format = format,
                    IncludeLineItems = request.IncludeLineItems,
                    IsPostScanDocumentExport = false
                };

                // A new GUID becomes the task id. TaskComplete starts false, and CheckExportStatus
                // reports progress from that flag.
                var task = new WorkflowServiceTask();
                task.Id = Guid.NewGuid();
                task.CreatedUtc = DateTime.UtcNow;
                task.TaskEnum = WorkflowServiceTask.TaskType.ExportSearchResults;
                task.TaskComplete = false;
                // The request object is serialised to XML and stored on the task; the processing
                // side reads it back from TaskRequest.
                task.TaskRequest = WorkflowServiceTask.GetObjectAsXml(exportRequestData);
                task.Save();

                // ResultCount is the number of ids actually queued, which can differ from the
                // count the client sent.
                return Success(new AsyncExportResponseDto
                {
                    IsAsync = true,
                    Message = "Your export has been queued. You will receive an internal message (and email, if configured) with a download link when it's ready.",
                    ResultCount = docIds.Count
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXPORT_ERROR", "Failed to export search results");
            }
        }

        /// <summary>
        /// Download a generated export given a download token from WorkflowExport.
        /// </summary>
        [HttpPost]
        [Route("export/download")]
        public IHttpActionResult DownloadExport([FromBody] DownloadExportRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // A missing token and a token that is not a GUID both get INVALID_REQUEST, with
                // different messages.
                if (request == null || string.IsNullOrEmpty(request.Token))
                    return Error("INVALID_REQUEST", "Missing token");

                if (!Guid.TryParse(request.Token, out var tokenGuid))
                    return Error("INVALID_REQUEST", "Invalid token");

                var token = new Dravobex.ContentCentral.BusinessObjects.ExportDownloadToken();
                // A token that cannot be loaded gets a not-found result, the same kind given to an
                // expired token that has already been deleted.
                if (!token.LoadByPrimaryKey(tokenGuid))
                    return NotFoundError("Download link not found or expired");

                // Check expiry
                if (DateTime.UtcNow > token.ExpiresUtc)
                {
                    token.MarkAsDeleted();
                    token.Save();
                    return Error("EXPIRED", "Download link has expired", HttpStatusCode.Gone);
                }

                // Verify the current user owns this token
                if (token.UserId != CurrentUserId.Value)
                    return ForbiddenError();

                // Read file from WorkflowExport folder
                var systemFolders = new SystemFolders();
                var workflowExportFolder = systemFolders.WorkflowExport;
                // The file is looked up by the token's file name inside the WorkflowExport system
                // folder.
                var filePath = System.IO.Path.Combine(workflowExportFolder, token.FileName);

                if (!System.IO.File.Exists(filePath))
                    return NotFoundError("File not found");

                // The content type comes from the file extension. Anything not ending in .csv or
                // .xlsx, matched without regard to case, is served as text/xml.
                string mimeType = "text/xml";
                if (token.FileName.EndsWith(".csv", StringComparison.OrdinalIgnoreCase))
                    mimeType = "text/csv";
                else if (token.FileName.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
                    mimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

                // The whole file is read into memory before it is returned.
                var fileBytes = System.IO.File.ReadAllBytes(filePath);

                var response = new HttpResponseMessage(HttpStatusCode.OK);
                response.Content = new ByteArrayContent(fileBytes);
                response.Content.Headers.ContentType = new MediaTypeHeaderValue(mimeType);
                response.Content.Headers.ContentDisposition =
                    new ContentDispositionHeaderValue("attachment")
                    {
                        FileName = token.FileName
                    };

                // The download name sent to the browser is the stored file name.
                return ResponseMessage(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DOWNLOAD_ERROR", "Failed to download export");
            }
        }

        /// <summary>
        /// Check the status of an async export task.
        /// </summary>
        [HttpGet]
        [Route("export/status")]
        public IHttpActionResult CheckExportStatus(string taskId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                if (string.IsNullOrEmpty(taskId))
                    return Error("INVALID_REQUEST", "Missing taskId");

                if (!Guid.TryParse(taskId, out var taskGuid))
                    return Error("INVALID_REQUEST", "Invalid taskId");

                var task = new WorkflowServiceTask();
                // The task is loaded only by its GUID, and the answer is just complete or still
                // processing.
                if (!task.LoadByPrimaryKey(taskGuid))
                    return NotFoundError("Export task not found");

                // TaskComplete is nullable; a null value counts as not complete.
                if (task.TaskComplete.HasValue && task.TaskComplete.Value)
                {
                    return Success(new ExportStatusResponseDto
                    {
                        IsComplete = true,
                        Message = "Export is ready for download. Check your messages for the download link."
                    });
                }

                return Success(new ExportStatusResponseDto
                {
                    IsComplete = false,
                    Message = "Export is still being processed."
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("STATUS_ERROR", "Failed to check export status");
            }
        }

        /// <summary>
        /// Get document types that the current user has AllowDocSearch permission for.
        /// Used to populate the Document Type filter in Power Search.
        /// </summary>
        [HttpGet]
        [Route("doctypes")]
        public IHttpActionResult GetSearchableDocTypes(string catalogId = null, string catalogIds = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                var catalogList = new List<Guid>();
                // catalogIds is a comma-separated query string, and each piece is trimmed before
                // parsing, so "a, b" works. Unlike ParseGuidList, repeated ids are not removed
                // here.
                if (!string.IsNullOrEmpty(catalogIds))
                {
                    foreach (var cidStr in catalogIds.Split(','))
                    {
                        if (Guid.TryParse(cidStr.Trim(), out var cid))
                            catalogList.Add(cid);
                    }
                }
                else if (!string.IsNullOrEmpty(catalogId) && Guid.TryParse(catalogId, out var legacyCatalogId))
                {
                    catalogList.Add(legacyCatalogId);
                }

                // With catalogs given, doc types are loaded one catalog at a time and appended.
                // With none, one call loads every doc type the user may search.
                var docTypes = new List<DocType>();
                if (catalogList.Count > 0)
                {
                    foreach (var cid in catalogList)
                    {
                        var coll = new DocTypeCollection();
                        // The permission is named by the string "AllowDocSearch", so only doc
                        // types the user may search in that catalog are added.
                        coll.LoadByCatalogAndSpecifiedPermission(cid, user, "AllowDocSearch", false);
                        foreach (var dt in coll) docTypes.Add(dt);
                    }
                }
                else
                {
                    var coll = new DocTypeCollection();
                    coll.LoadBySpecifiedPermission(user, "AllowDocSearch", false);
                    foreach (var dt in coll) docTypes.Add(dt);
                }


                // Catalog names are fetched in one call for all distinct catalog ids, not once per
                // doc type.
                var catalogNamesById = CatalogCollection.GetNamesByIds(
                    docTypes
                        .Where(dt => dt.CatalogId.HasValue)
                        .Select(dt => dt.CatalogId.Value));

                // A catalog missing from the name lookup, or a null name, gives an empty
                // CatalogName instead of an error.
                var result = docTypes.Select(dt => new DocTypeDto
                {
                    Id = dt.Id.Value.ToString(),
                    Name = dt.Name,
                    CatalogId = dt.CatalogId.Value.ToString(),
                    CatalogName = dt.CatalogId.HasValue &&
                        catalogNamesById.TryGetValue(dt.CatalogId.Value, out var catalogName)
                            ? catalogName ?? string.Empty
                            : string.Empty
                }).ToList();

                return Success(result);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DOC_TYPES_ERROR", "Failed to load document types");
            }
        }

        /// <summary>
        /// Parse a list of GUID strings, with fallback to a single GUID string.
        /// </summary>
        private List<Guid> ParseGuidList(List<string> ids, string singleId = null)
        {
            var result = new List<Guid>();
            if (ids != null && ids.Count > 0)
            {
                foreach (var idStr in ids)
                {
                    if (Guid.TryParse(idStr, out var id) && !result.Contains(id))
                        result.Add(id);
                }
            }
            else if (!string.IsNullOrEmpty(singleId) && Guid.TryParse(singleId, out var legacyId))
            {
                result.Add(legacyId);
            }
            return result;
        }

        private List<FieldSearchCondition> BuildFieldConditions(List<PowerSearchCondition> conditions)
        {
            if (conditions == null || conditions.Count == 0) return null;
            var result = new List<FieldSearchCondition>();
            foreach (var c in conditions)
            {
                AppendFieldSearchConditions(result, c);
            }
            return result.Count > 0 ? result : null;
        }

        /// <summary>
        /// Adds zero, one or two search conditions for one UI condition. Nothing is added for a
        /// null destination or condition, or when FieldId is empty.
        /// </summary>
        private static void AppendFieldSearchConditions(
            List<FieldSearchCondition> destination,
            PowerSearchCondition condition)
        {
            if (destination == null || condition == null || string.IsNullOrEmpty(condition.FieldId))
                return;

            // Both values are normalised before they are tested for emptiness, so a value that
            // normalises to empty counts as absent.
            var first = DtSearchQueryPolicy.NormalizeFieldValue(condition.Value);
            var second = DtSearchQueryPolicy.NormalizeFieldValue(condition.Value2);
            bool hasFirst = !string.IsNullOrEmpty(first);
            bool hasSecond = !string.IsNullOrEmpty(second);
            bool isDateRange = false;
            // Only a FieldId that parses as a GUID and loads as a Date field is handled as a
            // range. Other fields, and ids that don't parse or load, take the operator path below.
            if (Guid.TryParse(condition.FieldId, out var fieldId))
            {
                var field = new DocTypeField();
                isDateRange = field.LoadByPrimaryKey(fieldId) &&
                    field.DataTypeEnum == DocTypeFieldDataType.Date;
            }

            if (isDateRange)
            {
                // Date fields ignore the requested operator. From and to give >= from (still
                // carrying Value2) plus <= to. Only from gives >= from, only to gives <= to, and
                // neither gives nothing.
                if (hasFirst && hasSecond)
                {
                    destination.Add(new FieldSearchCondition
                    {
                        FieldId = condition.FieldId,
                        Operator = "greaterThanOrEqual",
                        Value = first,
                        Value2 = second
                    });
                    destination.Add(new FieldSearchCondition
                    {
                        FieldId = condition.FieldId,
                        Operator = "lessThanOrEqual",
                        Value = second
                    });
                }
                else if (hasFirst)
                {
                    destination.Add(new FieldSearchCondition
                    {
                        FieldId = condition.FieldId,
                        Operator = "greaterThanOrEqual",
                        Value = first
                    });
                }
                else if (hasSecond)
                {
                    destination.Add(new FieldSearchCondition
                    {
                        FieldId = condition.FieldId,
                        Operator = "lessThanOrEqual",
                        Value = second
                    });
                }
                // The return stops date conditions from reaching the operator branch below.
                return;
            }

            var unaryOp = condition.Operator;
            // Here the operator match is case-insensitive. A condition is kept when it is isEmpty
            // or isNotEmpty, or when it has at least one value. The operator is passed on
            // unchanged, whatever its case.
            if ((string.Equals(unaryOp, "isEmpty", StringComparison.InvariantCultureIgnoreCase) ||
                 string.Equals(unaryOp, "isNotEmpty", StringComparison.InvariantCultureIgnoreCase)) ||
                 hasFirst || hasSecond)
            {
                destination.Add(new FieldSearchCondition
                {
                    FieldId = condition.FieldId,
                    Operator = unaryOp,
                    Value = first,
                    Value2 = second
                });
            }
        }

        /// <summary>
        /// Map internal field type to UI field type.
        /// </summary>
        private string MapFieldType(string type)
        {
            // The match ignores case, and a null type lands in default. "Currency" maps to
            // "number", "ComboBox" maps to "dropdown", and any unknown type maps to "text".
            switch (type?.ToLower())
            {
                case "integer":
                case "decimal":
                case "currency":
                    return "number";
                case "date":
                    return "date";
                case "datetime":
                    return "datetime";
                case "boolean":
                case "checkbox":
                    return "boolean";
                case "dropdown":
                case "combobox":
                    return "dropdown";
                default:
                    return "text";
            }
        }
    }
}
