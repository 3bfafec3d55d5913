/*
 * Handles bulk move and copy of documents into a catalog folder, reading transfer job receipts,
 * and listing doc type options for a document. Both the check and start endpoints validate the
 * target folder through ResolveTransferTarget and share the same document count limit.
 * CheckBulkTransfer is a dry run: it loads the documents, decides each one with
 * DocumentTransferRules, attaches move or copy review tokens to accepted documents, and then
 * refuses accepted documents whose unique field values clash with each other. StartTransferJob
 * hands the request to DocumentTransferJobs under the client-supplied id, and the GET endpoints
 * read receipts back for the calling user only.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Text;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// REST API controller for document operations.
    /// Endpoints: api/react/documents
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        #region Bulk Transfer

        /// <summary>
        /// Starts a durable server-side document transfer after server validation.
        /// </summary>
        [HttpPost]
        [Route("bulk/transfer-jobs")]
        public IHttpActionResult StartTransferJob([FromBody] StartDocumentTransferJobRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                // Disabled accounts get the same Unauthorized result as missing ones.
                if (user == null || user.Disabled == true) return UnauthorizedError("Unauthorized");
                // Operation must be exactly lowercase "move" or "copy" here, while the check
                // endpoint accepts any casing; between 1 and MaxTransferCheckDocuments items are
                // allowed, and a non-empty Id is required because it becomes the job id returned
                // to the client.
                if (request == null || request.Id == Guid.Empty || request.Items == null ||
                    request.Items.Count < 1 || request.Items.Count > MaxTransferCheckDocuments ||
                    (request.Operation != "move" && request.Operation != "copy"))
                {
                    return Error("INVALID_REQUEST", "Invalid document transfer request.", HttpStatusCode.BadRequest);
                }
                Guid catalogId;
                string targetPath;
                // A non-null result is the error response to return; on null, catalogId and
                // targetPath hold the parsed target, with the path ending in a backslash.
                var targetError = ResolveTransferTarget(
                    request.TargetFolderId, out catalogId, out targetPath);
                if (targetError != null) return targetError;

                // The job is keyed by the client's request Id and the current user's id, and the
                // copy flag is true only for "copy"; any submission result other than Conflict or
                // Busy is treated as accepted.
                var submission = DocumentTransferJobs.Enqueue(
                    request.Id, user.Id.Value, catalogId, targetPath,
                    request.Operation == "copy", request.Items);
                // Conflict and Busy both map to HTTP 409 but carry distinct codes, so the client
                // can tell a request id that could not be reused apart from a busy document or a
                // full queue.
                if (submission == DocumentTransferJobs.Submission.Conflict)
                {
                    return Error("INVALID_TRANSFER_REQUEST_CONFLICT",
                        "This transfer request could not be reused.", HttpStatusCode.Conflict);
                }
                if (submission == DocumentTransferJobs.Submission.Busy)
                {
                    return Error("INVALID_TRANSFER_QUEUE_BUSY",
                        "A selected document is already transferring, or the queue is full. Check Transfers and try again later.",
                        HttpStatusCode.Conflict);
                }
                // Only the request id is returned; progress is read later through the
                // transfer-jobs GET endpoints.
                return Success(new { id = request.Id });
            }
            catch (ArgumentException)
            {
                // An ArgumentException thrown anywhere in the try block, including from Enqueue,
                // is reported as a bad request rather than a server fault.
                return Error("INVALID_REQUEST", "Invalid document transfer request.", HttpStatusCode.BadRequest);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Any other failure returns 503, and the message tells the caller to look at
                // Transfers before submitting again instead of resubmitting blindly.
                return Error("TRANSFER_SUBMISSION_UNCONFIRMED",
                    "The transfer could not be confirmed. Check Transfers before trying again.",
                    HttpStatusCode.ServiceUnavailable);
            }
        }

        /// <summary>
        /// Gets the caller's recent durable transfer receipts.
        /// </summary>
        [HttpGet]
        [Route("bulk/transfer-jobs")]
        public IHttpActionResult RecentTransferJobs()
        {
            var user = GetCurrentUser();
            if (user == null || user.Disabled == true) return UnauthorizedError("Unauthorized");
            // Receipts are looked up by the caller's user id, so only that user's jobs are listed.
            try { return Success(DocumentTransferJobs.Recent(user.Id.Value)); }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("TRANSFER_STATUS_UNAVAILABLE",
                    "Transfers could not be loaded.", HttpStatusCode.ServiceUnavailable);
            }
        }

        /// <summary>Gets one caller-owned durable transfer receipt.</summary>
        [HttpGet]
        [Route("bulk/transfer-jobs/{jobId:guid}")]
        public IHttpActionResult GetTransferJob(Guid jobId, bool includeItems = true)
        {
            var user = GetCurrentUser();
            if (user == null || user.Disabled == true) return UnauthorizedError("Unauthorized");
            try
            {
                // The lookup takes the caller's user id alongside the job id, and any null result
                // becomes a 404.
                var job = DocumentTransferJobs.Get(user.Id.Value, jobId, includeItems);
                // The cast gives both branches of the conditional a common type.
                return job == null
                    ? Error("TRANSFER_NOT_FOUND", "Transfer not found.", HttpStatusCode.NotFound)
                    : (IHttpActionResult)Success(job);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("TRANSFER_STATUS_UNAVAILABLE",
                    "Transfer progress could not be loaded.", HttpStatusCode.ServiceUnavailable);
            }
        }

        /// <summary>
        /// Checks whether each document can transfer to the target folder.
        /// </summary>
        [HttpPost]
        [Route("bulk/check")]
        public IHttpActionResult CheckBulkTransfer([FromBody] BulkTransferCheckRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError("Unauthorized");

                if (request == null || request.DocumentIds == null || request.DocumentIds.Length == 0)
                    return Error("INVALID_REQUEST", "Document IDs are required", HttpStatusCode.BadRequest);

                // Uses the same upper limit as StartTransferJob.
                if (request.DocumentIds.Length > MaxTransferCheckDocuments)
                    return Error("INVALID_REQUEST",
                        $"Check at most {MaxTransferCheckDocuments} documents at a time", HttpStatusCode.BadRequest);

                bool copy;
                if (string.Equals(request.Operation, "copy", StringComparison.OrdinalIgnoreCase)) copy = true;
                else if (string.Equals(request.Operation, "move", StringComparison.OrdinalIgnoreCase)) copy = false;
                else return Error("INVALID_REQUEST", "Operation must be move or copy", HttpStatusCode.BadRequest);

                if (string.IsNullOrWhiteSpace(request.TargetFolderId))
                    return Error("INVALID_REQUEST", "Target folder ID is required", HttpStatusCode.BadRequest);
                Guid targetCatalogId; string targetFolderPath;
                var targetError = ResolveTransferTarget(request.TargetFolderId, out targetCatalogId, out targetFolderPath);
                if (targetError != null) return targetError;

                // ParseDocumentIds yields Guids; parsing them lets duplicates in different
                // spellings be caught, e.g. two identical IDs give a count of 2 but 1 distinct
                // value and the request is rejected.
                var documentIds = ParseDocumentIds(request.DocumentIds);
                if (documentIds.Distinct().Count() != documentIds.Count)
                    return Error("INVALID_REQUEST",
                        "Each document must be selected only once", HttpStatusCode.BadRequest);
                // Documents that fail to load are absent from this dictionary and are reported as
                // "Not found" in the loop below.
                var documentsById = LoadDocumentsByIds(documentIds);
                var rules = new DocumentTransferRules(user, targetCatalogId, documentIds, true);
                rules.UseReadBoundary(documentsById.Values);
                // This subset only decides which documents get versions and fields batch-loaded:
                // viewable documents for a copy, and documents whose type belongs to another
                // catalog for a move; the loop still decides every loaded document.
                var documentsToCheck = documentsById.Values
                    .Where(document => rules.PassesReadBoundary(document) &&
                        (copy
                            ? rules.CanView(document)
                            : rules.TypeOf(document)?.CatalogId != targetCatalogId))
                    .ToList();
                // Copies also need each document's current major version id.
                if (copy) PreloadTransferVersions(documentsToCheck);
                DocumentMapperBatch.PreloadDocumentFields(documentsToCheck,
                    documentsToCheck.Select(document => document.Id.Value).ToList());
                FieldSelectionStore.Preload(documentsToCheck.SelectMany(
                    document => document.DocumentFieldCollectionByDocumentId.Cast<DocumentField>()));

                var results = new List<BulkOperationResult>();
                var previewUniqueValues = new List<CrossCatalogTransfer.PreviewUniqueValue>();
                // Iterating the raw request strings keeps results in the caller's order with the
                // caller's IDs, including IDs that do not parse.
                foreach (var documentIdString in request.DocumentIds)
                {
                    Guid documentId;
                    if (!Guid.TryParse(documentIdString, out documentId))
                    {
                        results.Add(new BulkOperationResult { Id = documentIdString, Success = false, Error = "Invalid ID" });
                        continue;
                    }

                    Document doc;
                    if (!documentsById.TryGetValue(documentId, out doc))
                    {
                        results.Add(new BulkOperationResult { Id = documentIdString, Success = false, Error = "Not found" });
                        continue;
                    }

                    try
                    {
                        Guid sourceCatalogId = Guid.Empty;
                        CrossCatalogTransfer.ResolvedType structure = null;
                        CrossCatalogTransfer.FieldRisk fieldRisk = null;
                        // DecideCopy and DecideMove fill sourceCatalogId, structure and fieldRisk
                        // as out values; a non-null return is the refusal result for this document.
                        var refusal = copy
                            ? rules.DecideCopy(documentIdString, doc, out sourceCatalogId, out structure, out fieldRisk)
                            : rules.DecideMove(documentIdString, doc, out sourceCatalogId, out structure);
                        if (refusal != null) { results.Add(refusal); continue; }

                        // The success result carries the resolved structure and field risk so the
                        // client can see what the transfer would change.
                        var transferResult = DocumentTransferRules.TransferSuccessResult(
                            documentIdString, structure, fieldRisk);
                        // A copy token is built from the document, its type, the resolved
                        // structure and the target path; a move token from the document, target
                        // catalog and target path.
                        if (copy)
                        {
                            transferResult.CopyReviewToken = rules.Planner.CopyReviewToken(
                                doc, rules.TypeOf(doc), structure, targetFolderPath);
                        }
                        else
                        {
                            transferResult.MoveReviewToken = DocumentTransferRules.MoveReviewToken(
                                doc, targetCatalogId, targetFolderPath);
                        }
                        // Unique values are gathered only when a structure was resolved, for the
                        // cross-document check after the loop.
                        if (structure != null)
                        {
                            previewUniqueValues.AddRange(rules.Planner.PreviewUniqueValues(
                                doc, rules.TypeOf(doc), structure));
                        }
                        results.Add(transferResult);
                    }
                    catch (Exception ex)
                    {
                        // A failure on one document is logged and reported as CHECK_ERROR for that
                        // document alone; the remaining documents are still checked.
                        LogException(ex);
                        results.Add(new BulkOperationResult { Id = documentIdString, Success = false, Error = ErrorCodes.GenericMessageFor("CHECK_ERROR"), Code = "CHECK_ERROR" });
                    }
                }
                // A clash between documents needs at least two collected values. Only results
                // still marked successful can be turned into refusals, matched by parsing the
                // result Id and looking it up in the refusal map.
                if (previewUniqueValues.Count > 1)
                {
                    var refusals = rules.Planner.CheckIncomingUniqueValues(previewUniqueValues);
                    for (var i = 0; i < results.Count; i++)
                    {
                        Guid resultDocumentId;
                        CrossCatalogTransfer.Refusal refusal;
                        if (results[i].Success && Guid.TryParse(results[i].Id, out resultDocumentId) &&
                            refusals.TryGetValue(resultDocumentId, out refusal))
                        {
                            results[i] = BulkOperationResult.Refused(results[i].Id, refusal);
                        }
                    }
                }

                return Success(results);
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Failures outside the per-document loop fail the whole check with 400.
                return Error("BULK_CHECK_ERROR", "Failed to check documents", HttpStatusCode.BadRequest);
            }
        }


        /// <summary>
        /// Returns the token whose key parses to documentId. Keys in different spellings can parse
        /// to the same Guid, e.g. one upper-case and one lower-case key, so a second match makes
        /// the result ambiguous and null is returned; an empty matched value or a null dictionary
        /// also gives null.
        /// </summary>
        static string ReviewedCopyToken(IDictionary<string, string> tokens, Guid documentId)
        {
            if (tokens == null) return null;
            string token = null;
            foreach (var candidate in tokens)
            {
                Guid candidateId;
                if (!Guid.TryParse(candidate.Key, out candidateId) || candidateId != documentId) continue;
                if (token != null || string.IsNullOrEmpty(candidate.Value)) return null;
                token = candidate.Value;
            }
            return token;
        }

        /// <summary>
        /// Writes each document's version id into CurrentVersionMajor.Id, taking the row with the
        /// highest VersionMajor whose VersionMinor is 0. IDs are sent in batches of 500 parameters,
        /// so 1200 documents run three queries of 500, 500 and 200. The dictionary keys must be
        /// distinct, which CheckBulkTransfer guarantees before calling this. If no row matches a
        /// document, for example because its highest major version has no minor 0 row, that
        /// document keeps its existing value.
        /// </summary>
        static void PreloadTransferVersions(IList<Document> documents)
        {
            for (var offset = 0; offset < documents.Count; offset += 500)
            {
                var selected = documents.Skip(offset).Take(500).ToDictionary(
                    document => document.Id.Value);
                var query = new StringBuilder();
                var parameters = new esParameters();
                // The table name comes from the DocumentVersion entity's source; the document IDs
                // are bound as parameters @p0, @p1 and so on, restarting at @p0 in every batch.
                query.AppendFormat(
                    "SELECT v.DocumentId,v.Id FROM [{0}] v INNER JOIN " +
                    "(SELECT DocumentId,MAX(VersionMajor) AS VersionMajor FROM [{0}] WHERE DocumentId IN (",
                    new DocumentVersion().es.Source);
                var index = 0;
                foreach (var id in selected.Keys)
                {
                    if (index > 0) query.Append(",");
                    query.Append("@p" + index);
                    parameters.Add("p" + index, id);
                    index++;
                }
                query.Append(") GROUP BY DocumentId) latest ON latest.DocumentId=v.DocumentId " +
                    "AND latest.VersionMajor=v.VersionMajor WHERE v.VersionMinor=0");
                // Every returned DocumentId comes from the IN list, so the indexer finds a
                // document from the current batch.
                using (var reader = new esUtility().ExecuteReader(esQueryType.Text, query.ToString(), parameters))
                {
                    while (reader.Read()) selected[reader.GetGuid(0)].CurrentVersionMajor.Id = reader.GetGuid(1);
                }
            }
        }

        /// <summary>
        /// Returns null on success, or a 400 result when the folder ID does not parse or its
        /// catalog does not own the path. On success a trailing backslash is added, so "Finance\Q1"
        /// becomes "Finance\Q1\", which matches the path form the review tokens are built with.
        /// </summary>
        private IHttpActionResult ResolveTransferTarget(string targetFolderId, out Guid targetCatalogId, out string targetFolderPath)
        {
            if (!DocumentMapper.ParseFolderId(targetFolderId, out targetCatalogId, out targetFolderPath) ||
                !DocumentMapper.CatalogOwnsPath(targetCatalogId, targetFolderPath))
            {
                return Error("INVALID_TARGET_FOLDER", "Invalid target folder ID", HttpStatusCode.BadRequest);
            }

            if (!targetFolderPath.EndsWith("\\")) targetFolderPath += "\\";
            return null;
        }

        #endregion

        #region DocType Options

        /// <summary>
        /// Returns DocTypes available for assignment on the document's backing catalog.
        /// </summary>
        [HttpGet]
        [Route("{id:guid}/doctype-options")]
        public IHttpActionResult GetDocumentDocTypeOptions(Guid id, Guid? catalogId = null)
        {
            // The checks run in order: the document must exist and have a doc type (a missing type
            // is also reported as document not found), pass the read boundary, and grant view
            // permission or approval access; then its doc type must load and have a catalog. An
            // optional catalogId query value overrides that catalog, and the options are computed
            // for the resolved catalog with the document's current DocTypeId. Any exception is
            // logged and returned as a 400.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                var doc = new Document();
                if (!doc.LoadByPrimaryKey(id))
                    return NotFoundError("Document not found");

                if (!doc.DocTypeId.HasValue)
                    return NotFoundError("Document not found");

                if (!PassesDocumentReadBoundary(user, doc))
                    return ForbiddenError("You do not have permission to view this document");

                var perms = DocTypePermission.GetUnifiedPermissions(
                    doc.DocTypeId.Value,
                    user.Id.Value,
                    id);
                if (perms.AllowDocView != true &&
                    !ApprovalViewAccess.HasApprovalForDocument(user, id))
                    return ForbiddenError("You do not have permission to view this document");

                var docType = new DocType();
                if (!docType.LoadByPrimaryKey(doc.DocTypeId.Value) || !docType.CatalogId.HasValue)
                    return NotFoundError("Document type not found");

                var resolvedCatalogId = catalogId ?? docType.CatalogId.Value;
                var options = DocTypeAssignmentOptions.ForCatalog(
                    user,
                    resolvedCatalogId,
                    doc.DocTypeId.Value);

                return Success(new DocumentDocTypeOptionsResponse
                {
                    DocumentId = id,
                    CatalogId = resolvedCatalogId,
                    DocTypes = options.Select(o => new DocumentDocTypeOptionDto
                    {
                        Id = o.Id,
                        Name = o.Name
                    }).ToArray()
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DOCTYPE_OPTIONS_ERROR", ErrorCodes.GenericMessageFor("DOCTYPE_OPTIONS_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        #endregion
    }
}
