/*
 * Serves the document endpoints under api/react/documents for the React UI: the current user's
 * checked-out documents (as a list and as a CSV or XLSX export), recently modified documents,
 * field panel settings for one document, and the catalogs where the user may add documents. Every
 * endpoint first resolves the current user and returns an unauthorized error when there is none.
 * The list endpoints load candidate documents, reduce them to the ids the user may read, and then
 * build one DocumentMapperBatch from that readable set, so MapToDto takes its lookups from the
 * batch instead of querying per document. Every endpoint catches any exception, logs it and
 * returns its own error code.
 */
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Web;
    using System.Web.Http;
    using System.Web.UI;
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.Api.Helpers;
    using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
    using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

    /// <summary>
    /// API controller for documents - supports grids and dashboard widgets.
    /// </summary>
    [RoutePrefix("api/react/documents")]
    public partial class DocumentsController : ReactApiController
    {
        internal const int MaxTransferCheckDocuments = 1000;

        /// <summary>
        /// Each condition short-circuits, so a null user or document, or a document without Id or
        /// DocTypeId, is refused before the limiting-field policy is called; the policy therefore
        /// only ever receives non-null ids.
        /// </summary>
        private static bool PassesDocumentReadBoundary(User user, Document document)
        {
            return user != null
                && document != null
                && document.Id.HasValue
                && document.DocTypeId.HasValue
                && DocumentLimitingFieldAccessPolicy.AllowsDocument(user, document.Id.Value, document.DocTypeId.Value);
        }

        /// <summary>
        /// Only an explicit true grants access: a null AllowDocAdd counts as denied. The four
        /// trailing nulls leave the permission scoped to the doc type and user alone, with no
        /// document id, unlike the lookup in GetFieldPanelSettings.
        /// </summary>
        private static bool CanAddToDocType(User user, Guid docTypeId)
        {
            if (user == null || !user.Id.HasValue) return false;
            if (user.IsAdministrator()) return true;

            DocTypePermission permissions = DocTypePermission.GetUnifiedPermissions(
                docTypeId,
                user.Id.Value,
                null,
                null,
                null,
                null);

            return permissions.AllowDocAdd == true;
        }

        /// <summary>
        /// Follows the same user and administrator gates as CanAddToDocType, but it also accepts
        /// metadata-edit rights. A user who may only edit metadata can look up fields without being
        /// allowed to add documents.
        /// </summary>
        private static bool CanLookupDocTypeFields(User user, Guid docTypeId)
        {
            if (user == null || !user.Id.HasValue) return false;
            if (user.IsAdministrator()) return true;

            DocTypePermission permissions = DocTypePermission.GetUnifiedPermissions(
                docTypeId,
                user.Id.Value,
                null,
                null,
                null,
                null);

            return permissions.AllowDocAdd == true || permissions.AllowDocMetaEdit == true;
        }

        /// <summary>
        /// This is the widest of the three doc type checks. Any one of the six view, add, edit or
        /// approval-queue flags that is explicitly true grants access; if all six are null or
        /// false, the user is denied.
        /// </summary>
        private static bool CanReadDocTypeMetadata(User user, Guid docTypeId)
        {
            if (user == null || !user.Id.HasValue) return false;
            if (user.IsAdministrator()) return true;

            DocTypePermission permissions = DocTypePermission.GetUnifiedPermissions(
                docTypeId,
                user.Id.Value,
                null,
                null,
                null,
                null);

            return permissions.AllowDocView == true ||
                permissions.AllowDocAdd == true ||
                permissions.AllowDocMetaEdit == true ||
                permissions.AllowDocViewInApprovalQueue == true ||
                permissions.AllowApprovalProcessReview == true ||
                permissions.AllowFieldEditInApprovalQueue == true;
        }

        // ==================== Checked Out Documents ====================

        /// <summary>
        /// GET /api/react/documents/checked-out
        /// Gets documents checked out by current user.
        /// </summary>
        [HttpGet]
        [Route("checked-out")]
        public IHttpActionResult GetCheckedOutDocuments()
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                var collection = new DocumentCheckedOutCollection();
                // Caps the number of checkout rows read for the user; the readable filter below
                // may still drop some of them.
                collection.Query.es.Top = MaxUnboundedListResults;
                collection.Query.Where(collection.Query.UserId == currentUser.Id.Value);
                collection.Query.Load();

                var documentIds = new List<Guid>();
                foreach (DocumentCheckedOut dco in collection)
                {
                    // Checkout rows without a document id are skipped here and again in the
                    // mapping loop, so they never produce a DTO.
                    if (dco.DocumentId.HasValue)
                        documentIds.Add(dco.DocumentId.Value);
                }

                var documentsById = LoadDocumentsByIds(documentIds);
                var readableIds = GetReadableDocumentIds(currentUser, documentsById.Values);
                // readableIds is the only read filter here. Both the batch and the DTO loop use
                // it, so a document that is checked out but unreadable is left out of the result
                // without any error.
                var documents = documentsById.Where(pair => readableIds.Contains(pair.Key)).Select(pair => pair.Value).ToList();

                // The batch is built from the readable documents only. MapToDto then takes the
                // per-document extras (folder paths, favorites, checkout, doc type and user data)
                // from this batch instead of querying once per document.
                var mapperBatch = DocumentMapperBatch.Build(
                    documents,
                    currentUser.Id.Value,
                    includeFieldValues: false);

                var dtos = new List<DocumentDto>();
                // Iterates the checkout rows rather than the documents so each DTO carries its own
                // checkout row Id as legacyContentItemId. There is one DTO per qualifying row, so
                // a document named by two rows would appear twice.
                foreach (DocumentCheckedOut dco in collection)
                {
                    if (dco.DocumentId.HasValue &&
                        readableIds.Contains(dco.DocumentId.Value) &&
                        documentsById.TryGetValue(dco.DocumentId.Value, out var document))
                    {
                        dtos.Add(Helpers.DocumentMapper.MapToDto(
                            document,
                            currentUser.Id.Value,
                            legacyContentLocation: BusinessObjects.GridColumn.TypeOfGrid.CheckedOut,
                            legacyContentItemId: dco.Id,
                            batch: mapperBatch));
                    }
                }

                return Success(dtos);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CHECKED_OUT_LOAD_ERROR", "Failed to load checked out documents");
            }
        }

        /// <summary>
        /// POST /api/react/documents/checked-out/export
        /// Exports checked out documents as CSV or XLSX.
        /// </summary>
        [HttpPost]
        [Route("checked-out/export")]
        public IHttpActionResult ExportCheckedOutDocuments([FromBody] DocumentListExportRequest request)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                if (request == null)
                    return Error("INVALID_REQUEST", "Export request is required");

                // A null format defaults to csv, and the comparison ignores case: "XLSX" becomes
                // "xlsx". Any other value is rejected before anything is loaded.
                string format = (request.Format ?? "csv").ToLowerInvariant();
                if (format != "csv" && format != "xlsx")
                    return Error("INVALID_FORMAT", "Format must be 'csv' or 'xlsx'");

                var gridType = BusinessObjects.GridColumn.TypeOfGrid.CheckedOut;

                var collection = new DocumentCheckedOutCollection();
                // Loads all of the user's checkout rows; unlike the list endpoint, no Top limit is
                // set on this query.
                collection.Query.Where(collection.Query.UserId == currentUser.Id.Value);
                collection.Query.Load();

                var documentIds = new List<Guid>();
                foreach (DocumentCheckedOut dco in collection)
                {
                    documentIds.Add(dco.DocumentId.Value);
                }

                // The first NO_RESULTS covers a user with no checkouts. The second one, after read
                // filtering, covers the case where every checked-out document is unreadable. Both
                // give the same message.
                if (documentIds.Count == 0)
                    return Error("NO_RESULTS", "No documents found to export");

                var documentsById = LoadDocumentsByIds(documentIds);
                var readableIds = GetReadableDocumentIds(currentUser, documentsById.Values);
                documentIds = documentIds.Where(documentId => readableIds.Contains(documentId)).ToList();

                if (documentIds.Count == 0)
                    return Error("NO_RESULTS", "No documents found to export");

                // For this grid the content item ids are the document ids themselves. The copy is
                // a separate list from documentIds, and both the queued request and the
                // synchronous generator receive it.
                var contentItemIds = new List<Guid>(documentIds);

                // The threshold is applied after read filtering: 499 readable documents produce a
                // file in this response, while 500 or more save a queued task and return only the
                // count with IsAsync set.
                if (documentIds.Count >= 500)
                {
                    var asyncRequest = new ExportSearchResultsRequest
                    {
                        DocumentIds = documentIds,
                        UserId = CurrentUserId.Value,
                        GridType = gridType.ToString(),
                        Format = format,
                        IncludeLineItems = false,
                        IsPostScanDocumentExport = false,
                        ContentItemIds = contentItemIds,
                    };

                    // The request is stored on the task serialized as XML through GetObjectAsXml.
                    // It is saved with TaskComplete false, and the returned message tells the user
                    // a download link will follow.
                    var task = new WorkflowServiceTask
                    {
                        Id = Guid.NewGuid(),
                        CreatedUtc = DateTime.UtcNow,
                        TaskEnum = WorkflowServiceTask.TaskType.ExportSearchResults,
                        TaskComplete = false,
                        TaskRequest = WorkflowServiceTask.GetObjectAsXml(asyncRequest)
                    };
                    task.Save();

                    return Success(new DocumentListExportResponseDto
                    {
                        IsAsync = true,
                        Message = "Your export has been queued. You will receive an internal message (and email, if configured) with a download link when it's ready.",
                        ResultCount = documentIds.Count
                    });
                }

                var dataSet = ExportDataSetGenerator.GenerateFromDocumentIds(
                    documentIds,
                    gridType,
                    currentUser,
                    false,
                    contentItemIds);
                // Only the first table of the generated data set is written to the file.
                var dataTable = dataSet.Tables[0];

                byte[] fileBytes;
                string contentType;
                string fileName;
                // The UTC timestamp makes file names such as CheckedOutExport_yyyyMMdd_HHmmss.csv,
                // to the second.
                string timestamp = DateTime.UtcNow.ToString("yyyyMMdd_HHmmss");

                if (format == "xlsx")
                {
                    // The writer fills an in-memory stream. ToArray copies the bytes out before
                    // the using block disposes the stream, so fileBytes stays valid afterwards.
                    using (var ms = new System.IO.MemoryStream())
                    {
                        SimpleXlsxWriter.WriteDataTableToXlsx(dataTable, ms);
                        fileBytes = ms.ToArray();
                    }
                    contentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    fileName = "CheckedOutExport_" + timestamp + ".xlsx";
                }
                else
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        SimpleCsvWriter.WriteDataTableToCsv(dataTable, ms);
                        fileBytes = ms.ToArray();
                    }
                    contentType = "text/csv";
                    fileName = "CheckedOutExport_" + timestamp + ".csv";
                }

                // Returns a raw HttpResponseMessage instead of going through Success, so the
                // client receives the file bytes themselves. The attachment Content-Disposition
                // makes a browser treat the response as a download named fileName.
                var response = new HttpResponseMessage(HttpStatusCode.OK);
                response.Content = new ByteArrayContent(fileBytes);
                response.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
                response.Content.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment")
                {
                    FileName = fileName
                };

                return ResponseMessage(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("EXPORT_ERROR", "Failed to export checked out documents");
            }
        }

        // ==================== Recent Documents ====================

        /// <summary>
        /// GET /api/react/documents/recent
        /// Gets the most recently modified documents the current user can read.
        /// </summary>
        [HttpGet]
        [Route("recent")]
        public IHttpActionResult GetRecentDocuments(int limit = 50)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Clamps the limit to the range 1 to 100: 0 becomes 1, 250 becomes 100, and 30
                // stays 30.
                limit = Math.Max(1, Math.Min(limit, 100));

                var collection = new DocumentCollection();
                // The top rows by ModifiedUtc are chosen before read filtering, so with limit 50
                // and 10 unreadable documents among those rows, only 40 DTOs come back.
                collection.Query.es.Top = limit;
                collection.Query.OrderBy(collection.Query.ModifiedUtc.Descending);
                collection.Query.Load();

                var readableIds = GetReadableDocumentIds(user, collection.Cast<Document>());
                // Where keeps the query order, so the DTOs stay sorted newest first.
                var documents = collection.Cast<Document>()
                    .Where(document => document.Id.HasValue && readableIds.Contains(document.Id.Value))
                    .ToList();
                var mapperBatch = DocumentMapperBatch.Build(
                    documents,
                    user.Id.Value,
                    includeFieldValues: false);
                // Recent documents have no container row, so the document's own Id serves as
                // legacyContentItemId, and the mapper is given the Search grid as its context.
                var dtos = documents
                    .Select(doc => Helpers.DocumentMapper.MapToDto(
                        doc,
                        user.Id.Value,
                        legacyContentLocation: BusinessObjects.GridColumn.TypeOfGrid.Search,
                        legacyContentItemId: doc.Id,
                        batch: mapperBatch))
                    .ToList();

                return Success(dtos);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("RECENT_LOAD_ERROR", "Failed to load recent documents");
            }
        }

        // ==================== Field Panel Settings ====================

        /// <summary>
        /// GET /api/react/documents/field-panel-settings?documentId={guid}
        /// Gets settings that control field panel editing behavior.
        /// </summary>
        [HttpGet]
        [Route("field-panel-settings")]
        public IHttpActionResult GetFieldPanelSettings(string documentId = null)
        {
            try
            {
                var currentUser = GetCurrentUser();
                if (currentUser == null)
                    return UnauthorizedError("Unauthorized");

                // Get DocPropsSettings from XmlKeyedSections
                var settings = new XmlKeyedSection.DocPropsSettings();
                // Every flag starts false. A missing, empty or unparseable documentId therefore
                // returns all four document flags false, together with the settings values.
                bool allowTransfer = false;
                bool isNewDocument = false;
                bool isUseFilingRulesCheckBoxVisible = false;
                bool isCheckedOut = false;

                // Check document-specific states if documentId provided
                if (!string.IsNullOrEmpty(documentId) && Guid.TryParse(documentId, out var docId))
                {
                    // Load the existing document
                    var doc = new Document();
                    if (doc.LoadByPrimaryKey(docId))
                    {
                        if (doc.DocTypeId.HasValue)
                        {
                            // Unlike the private helpers, this passes docId, so the permission is
                            // resolved for this particular document. Transfer is allowed only when
                            // AllowDocMetaEdit is explicitly true.
                            DocTypePermission permission = DocTypePermission.GetUnifiedPermissions(
                                doc.DocTypeId.Value,
                                currentUser.Id.Value,
                                docId,
                                null,
                                null,
                                null);
                            allowTransfer = permission.AllowDocMetaEdit.HasValue && permission.AllowDocMetaEdit.Value;

                            DocType docType = doc.UpToDocTypeByDocTypeId;
                            if (docType != null)
                            {
                                // The filing-rules checkbox is evaluated only when both the
                                // document and its doc type load; otherwise it stays hidden.
                                isUseFilingRulesCheckBoxVisible = IsUseFilingRulesCheckBoxVisible(docType);
                            }
                        }
                    }

                    // Check if document is in post-scan state
                    var pscDoc = new PostScanDocument();
                    // The post-scan lookup runs after the permission check on purpose: a post-scan
                    // record overrides allowTransfer to true, even when meta-edit was denied or no
                    // Document row exists for the id.
                    if (pscDoc.LoadByPrimaryKey(docId))
                    {
                        isNewDocument = true;
                        allowTransfer = true;
                    }

                    // Check if document is checked out and we prevent editing checked out docs
                    if (!isNewDocument && !settings.AllowUpdateDuringCheckOut)
                    {
                        var checkedOut = new DocumentCheckedOut();
                        if (checkedOut.LoadCustom(docId))
                        {
                            // A true result from LoadCustom for this document id is what marks the
                            // document as checked out.
                            isCheckedOut = true;
                        }
                    }
                }

                // The anonymous object keeps the camelCase property names the client reads.
                // Catalog and doc type change flags, and empty-value permission, come from the
                // settings regardless of documentId.
                return Success(new
                {
                    allowCatalogChangeAfterCapture = settings.AllowCatalogChangeAfterCapture,
                    allowDocTypeChangeAfterCapture = settings.AllowDocTypeChangeAfterCapture,
                    allowTransfer = allowTransfer,
                    isNewDocument = isNewDocument,
                    isUseFilingRulesCheckBoxVisible = isUseFilingRulesCheckBoxVisible,
                    isCheckedOut = isCheckedOut,
                    allowEmptyValues = settings.AllowEmptyValues
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SETTINGS_ERROR", "Failed to load field panel settings");
            }
        }

        // ==================== Accessible Catalogs ====================

        /// <summary>
        /// GET /api/react/documents/accessible-catalogs
        /// Gets catalogs the current user has access to.
        /// </summary>
        [HttpGet]
        [Route("accessible-catalogs")]
        public IHttpActionResult GetAccessibleCatalogs()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // Get catalogs user has DocAdd permission for
                var catalogCollection = new CatalogCollection();
                // This first pass narrows the catalogs by membership and AllowDocAdd. The loop
                // below then keeps a catalog only if the user can also add documents to at least
                // one of its doc types.
                catalogCollection.LoadCatalogsByMembershipAndOptionalPermission(user, "AllowDocAdd", true);

                var accessibleCatalogs = new List<object>();
                foreach (Catalog catalog in catalogCollection)
                {
                    // A catalog without an Id cannot be used in the per-doc-type check or as a
                    // value, so it is skipped.
                    if (!catalog.Id.HasValue)
                        continue;

                    // Check if user has DocAdd permission for any doc type in this catalog
                    if (user.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocAdd", catalog.Id.Value, true))
                    {
                        // Each entry is a value/name pair, with the catalog Guid as a string in
                        // value, so the client can bind it directly to a selection list.
                        accessibleCatalogs.Add(new { value = catalog.Id.Value.ToString(), name = catalog.Name });
                    }
                }

                return Success(accessibleCatalogs);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CATALOGS_ERROR", "Failed to load accessible catalogs");
            }
        }
    }
}
