/*
 * Serves HTTP endpoints under the coding/{itemId} routes for a single coding queue item, plus a
 * private helper that resolves the coding queue for a submit request. Each endpoint runs the same
 * gate sequence: current user, GUID parse of itemId, load of the PostScanDocument by primary key,
 * a per-item authorization check, then usually the document's doc type. The first failing step
 * returns its error result. Past the gates, endpoints read field definitions, approval process
 * groups, work-queue recipients or line item rows, write line item values back and save, or call
 * the prediction engine and filter its output. Every endpoint catches exceptions, logs them and
 * returns a fixed error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.DocumentDetail;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Queues API controller
    /// </summary>
    public partial class QueuesController : ReactApiController
    {
        /// <summary>
        /// Resolve the coding queue for a submit request before the submit is committed.
        /// </summary>
        private QueueQuery ResolveCodingQueueBeforeCommit(
            User user,
            SubmitCodingRequest request)
        {
            // Any failure, whether TryResolveQueueRequest rejects the request or an exception is
            // thrown, yields null. Callers must read null as no queue, because the error result
            // the resolver produces is discarded here.
            try
            {
                // The admin grid is used only when the request asks for it and LoadByAdminPSDs
                // returns true for this user. Because && short-circuits, user.Id.Value is read
                // only in that case, and a null request falls through to the regular coding queue.
                bool isAdminQueue = request?.IsAdminQueue == true
                    && new DocTypeCollection().LoadByAdminPSDs(user.Id.Value);
                // The chosen grid type is the only thing that separates admin from regular queue
                // resolution in the call below.
                GridColumn.TypeOfGrid typeOfGrid = isAdminQueue
                    ? GridColumn.TypeOfGrid.AdminCodingQueue
                    : GridColumn.TypeOfGrid.CodingQueue;

                QueueQuery queue;
                QueueScopeDto queueScope;
                List<ResultFieldConfigDto> unusedFieldConfigs;
                IHttpActionResult errorResult;

                // Null-conditional reads let a null request still resolve the default queue, with
                // SortDescending treated as false. Only the queue out value is used; scope, field
                // configs and error result are ignored.
                if (!TryResolveQueueRequest(
                    user,
                    typeOfGrid,
                    request?.QueueDocTypeId,
                    request?.SortColumn,
                    request?.SortDescending == true,
                    request?.Filters,
                    out queue,
                    out queueScope,
                    out unusedFieldConfigs,
                    out errorResult,
                    false,
                    null,
                    null))
                {
                    return null;
                }

                return queue;
            }
            catch (Exception ex)
            {
                // The exception is logged but swallowed, so the caller cannot tell a failure apart
                // from a rejected queue request.
                LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Get editable coding fields for a queue item
        /// </summary>
        [HttpGet]
        [Route("coding/{itemId}/fields")]
        public IHttpActionResult GetCodingFields(string itemId)
        {
            try
            {
                // A missing current user is rejected before the item ID is even parsed.
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                // Any string Guid.TryParse accepts is allowed here; anything else returns
                // INVALID_ID before any database load.
                if (!Guid.TryParse(itemId, out var postScanDocumentId))
                    return Error("INVALID_ID", "Invalid item ID format");

                var postScanDoc = new PostScanDocument();
                if (!postScanDoc.LoadByPrimaryKey(postScanDocumentId))
                    return Error("NOT_FOUND", "Coding queue item not found");

                // Authorization for every endpoint in this file goes through
                // UserCanDeleteCodingItem with a null third argument. A false result stops the
                // request with a forbidden error before any document data is read.
                if (!UserCanDeleteCodingItem(user, postScanDoc, null))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                // The doc type comes from the document's own DocTypeId, so these fields reflect
                // the type currently stored on the document.
                var docType = postScanDoc.UpToDocTypeByDocTypeId;
                if (docType == null) return Error("DOCTYPE_NOT_FOUND", "Document type not found");

                // The settings object is created only to read AllowEmptyValues for the response.
                var docPropsSettings = new BusinessObjects.XmlKeyedSection.DocPropsSettings();

                // Get approval processes for this document
                var apGroups = postScanDoc.GetApprovalProcesses(
                    out Dictionary<Guid, Guid> groupIdToProcessId);
                // GetApprovalProcesses fills groupIdToProcessId through its out parameter, and the
                // builder receives that map alongside the groups and the doc type ID.
                var apGroupsResult = BuildApprovalProcessGroups(
                    docType.Id.Value, apGroups, groupIdToProcessId);

                // documentId echoes the parsed GUID, so it is returned in Guid.ToString's standard
                // hyphenated form whatever form the client sent.
                return Success(new
                {
                    documentId = postScanDocumentId.ToString(),
                    documentName = docType.Name,
                    fields = BuildCodingFields(postScanDoc),
                    allowEmptyValues = docPropsSettings.AllowEmptyValues,
                    approvalProcessGroups = apGroupsResult
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client receives only the generic message for the code; the exception details
                // stay in the log.
                return Error("GET_FIELDS_ERROR", ErrorCodes.GenericMessageFor("GET_FIELDS_ERROR"));
            }
        }

        /// <summary>
        /// Get queue-send options for the send-to-work-queue grid icon flow.
        /// Recipients are loaded against the doc type explicitly targeted by the client,
        /// not the document's current doc type.
        /// </summary>
        [HttpGet]
        [Route("coding/{itemId}/work-send-options")]
        public IHttpActionResult GetCodingWorkQueueOptions(
            string itemId,
            string catalogId = null,
            string docTypeId = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                // catalogId and docTypeId are optional query values; only itemId must parse here.
                if (!Guid.TryParse(itemId, out var postScanDocumentId))
                    return Error("INVALID_ID", "Invalid item ID format");

                var postScanDoc = new PostScanDocument();
                if (!postScanDoc.LoadByPrimaryKey(postScanDocumentId))
                    return Error("NOT_FOUND", "Coding queue item not found");

                if (!UserCanDeleteCodingItem(user, postScanDoc, null))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                Guid resolvedCatalogId;
                Guid resolvedDocTypeId;
                string selectionErrorCode;
                string selectionErrorMessage;

                // TryResolveCodingDocTypeSelection turns the client's optional catalog and doc
                // type strings into GUIDs checked against this user and document. On failure its
                // own error code and message go straight to the client.
                if (!TryResolveCodingDocTypeSelection(
                    user,
                    postScanDoc,
                    catalogId,
                    docTypeId,
                    out resolvedCatalogId,
                    out resolvedDocTypeId,
                    out selectionErrorCode,
                    out selectionErrorMessage))
                {
                    return Error(selectionErrorCode, selectionErrorMessage);
                }

                // Permissions are evaluated against the resolved doc type, not the document's
                // stored one, together with the document ID.
                var unifiedPerms = DocTypePermission.GetUnifiedPermissions(
                    resolvedDocTypeId, user.Id.Value, null,
                    postScanDoc.Id.Value, null);

                // Any value other than true returns a success with CanAssign false and empty,
                // non-null arrays rather than an error.
                if (unifiedPerms.AllowWorkQueueAssign != true)
                {
                    return Success(new CodingWorkQueueOptionsDto
                    {
                        CanAssign = false,
                        Users = new SimpleOptionDto[0],
                        Groups = new SimpleOptionDto[0]
                    });
                }

                // Users and groups are loaded for the resolved doc type and the current user only
                // after the assign permission has passed.
                var recipientSnapshot = LoadWorkQueueRecipientSnapshot(resolvedDocTypeId, user);

                return Success(new CodingWorkQueueOptionsDto
                {
                    CanAssign = true,
                    Users = recipientSnapshot.Users,
                    Groups = recipientSnapshot.Groups
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Unlike the other endpoints, this catch returns a fixed message specific to the
                // options flow.
                return Error(
                    "CODING_WORK_QUEUE_OPTIONS_ERROR",
                    "Failed to load work-queue options for the selected document type");
            }
        }

        /// <summary>
        /// Get approval process groups for a coding queue item
        /// </summary>
        [HttpGet]
        [Route("coding/{itemId}/approval-groups")]
        public IHttpActionResult GetCodingApprovalGroups(string itemId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                if (!Guid.TryParse(itemId, out var postScanDocumentId))
                    return Error("INVALID_ID", "Invalid item ID format");

                var postScanDoc = new PostScanDocument();
                if (!postScanDoc.LoadByPrimaryKey(postScanDocumentId))
                    return Error("NOT_FOUND", "Coding queue item not found");

                if (!UserCanDeleteCodingItem(user, postScanDoc, null))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                var docType = postScanDoc.UpToDocTypeByDocTypeId;
                if (docType == null) return Error("DOCTYPE_NOT_FOUND", "Document type not found");

                // Get approval processes for this document
                var apGroups = postScanDoc.GetApprovalProcesses(
                    out Dictionary<Guid, Guid> groupIdToProcessId);
                // The approval groups are built the same way as in GetCodingFields, from the
                // stored doc type's ID and the document's approval processes.
                var result = BuildApprovalProcessGroups(
                    docType.Id.Value, apGroups, groupIdToProcessId);

                // Unlike GetCodingFields, this response also carries the doc type ID the groups
                // were built for.
                return Success(new
                {
                    documentId = postScanDocumentId.ToString(),
                    docTypeId = docType.Id.Value.ToString(),
                    groups = result
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("GET_AP_GROUPS_ERROR", ErrorCodes.GenericMessageFor("GET_AP_GROUPS_ERROR"));
            }
        }

        /// <summary>
        /// Get line items for a coding queue item
        /// </summary>
        [HttpGet]
        [Route("coding/{itemId}/line-items")]
        public IHttpActionResult GetCodingLineItems(string itemId)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                if (!Guid.TryParse(itemId, out var postScanDocumentId))
                    return Error("INVALID_ID", "Invalid item ID format");

                var postScanDoc = new PostScanDocument();
                if (!postScanDoc.LoadByPrimaryKey(postScanDocumentId))
                    return Error("NOT_FOUND", "Coding queue item not found");

                if (!UserCanDeleteCodingItem(user, postScanDoc, null))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                var docType = postScanDoc.UpToDocTypeByDocTypeId;
                if (docType == null) return Error("DOCTYPE_NOT_FOUND", "Document type not found");

                // Check if line items are supported for this doc type
                DocumentPropertiesHelper.IsLineItemsButtonVisible(
                    docType.Id.Value, true, false, false,
                    out bool lineItemsSupportedForDocType);

                // IsLineItemsButtonVisible is used only for its out flag. When line items are
                // unsupported, the response is still a success, with the flag false and empty
                // lists, so clients can test lineItemsSupported instead of handling an error.
                if (!lineItemsSupportedForDocType)
                {
                    return Success(new
                    {
                        lineItemsSupported = false,
                        lineItemFields = new List<LineItemFieldDto>(),
                        lineItemRows = new List<Dictionary<string, string>>()
                    });
                }

                // Get line item fields
                var docTypeFields = new DocTypeFieldCollection();
                // Only fields marked as line item fields are loaded, across all field types.
                docTypeFields.LoadByDocTypeIdAndFieldType(docType.Id.Value,
                    DocTypeFieldType.All, DocTypeFieldLineItemType.LineItem);

                var lineItemFields = new List<LineItemFieldDto>();
                var lineItemFieldIds = new List<Guid>();

                foreach (var field in docTypeFields)
                {
                    // Fields without an ID are skipped entirely, so they get neither a column
                    // definition nor a value in any row.
                    if (field.Id.HasValue)
                    {
                        lineItemFieldIds.Add(field.Id.Value);

                        // Missing metadata falls back to defaults: DisplayName to Name, DataType
                        // to "String", IsRequired to false and MaxLength to 0.
                        var fieldDto = new LineItemFieldDto
                        {
                            Id = field.Id.Value.ToString(),
                            Name = field.Name,
                            DisplayName = field.DisplayName ?? field.Name,
                            DataType = field.DataType ?? "String",
                            IsRequired = field.RequiredEntry ?? false,
                            DefaultValue = field.DefaultEntryValue,
                            MaxLength = field.Length ?? 0,
                            Format = field.Format
                        };

                        // Get choices if available
                        if (field.OffersEntryListChoices && !string.IsNullOrEmpty(field.LocalOrSharedFieldChoices))
                        {
                            // CRLF is listed before the single separators, and RemoveEmptyEntries
                            // drops blank lines. For example, "A\r\nB\n\nC" gives A, B and C.
                            fieldDto.Choices = field.LocalOrSharedFieldChoices.Split(
                                new[] { "\r\n", "\r", "\n" },
                                StringSplitOptions.RemoveEmptyEntries).ToList();
                        }

                        lineItemFields.Add(fieldDto);
                    }
                }

                // Get line item rows
                var rowCount = postScanDoc.GetLineItemCount(null);
                // GetLineItemCount(null) sets the row count; with zero rows the response still
                // reports lineItemsSupported true with an empty row list.
                var lineItemRows = new List<Dictionary<string, string>>();

                // Each row is a dictionary keyed by field GUID string holding one value per line
                // item field, so 2 rows and 3 fields give 2 dictionaries of 3 entries each.
                for (int i = 0; i < rowCount; i++)
                {
                    var row = new Dictionary<string, string>();
                    foreach (var fieldId in lineItemFieldIds)
                    {
                        string value = postScanDoc.GetFieldDataForLineItems(fieldId, i);
                        // Null stored values become empty strings, so every field key is present
                        // in every row.
                        row[fieldId.ToString()] = value ?? string.Empty;
                    }
                    lineItemRows.Add(row);
                }

                return Success(new
                {
                    lineItemsSupported = true,
                    lineItemFields = lineItemFields,
                    lineItemRows = lineItemRows
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("LINEITEMS_LOAD_ERROR", "Failed to load coding queue line items");
            }
        }

        /// <summary>
        /// Update line items for a coding queue item
        /// </summary>
        [HttpPut]
        [Route("coding/{itemId}/line-items")]
        public IHttpActionResult UpdateCodingLineItems(string itemId, [FromBody] UpdateLineItemsRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                // The body is checked before the item ID, so a missing body reports
                // INVALID_REQUEST even when itemId is also malformed.
                if (request == null || request.Rows == null)
                    return Error("INVALID_REQUEST", "Line item rows data is required");

                if (!Guid.TryParse(itemId, out var postScanDocumentId))
                    return Error("INVALID_ID", "Invalid item ID format");

                var postScanDoc = new PostScanDocument();
                if (!postScanDoc.LoadByPrimaryKey(postScanDocumentId))
                    return Error("NOT_FOUND", "Coding queue item not found");

                if (!UserCanDeleteCodingItem(user, postScanDoc, null))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                var docType = postScanDoc.UpToDocTypeByDocTypeId;
                if (docType == null) return Error("DOCTYPE_NOT_FOUND", "Document type not found");

                // Load line item fields for this doc type
                var lineItemFields = new DocTypeFieldCollection();
                lineItemFields.LoadByDocTypeIdAndFieldType(
                    docType.Id.Value,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.LineItem);

                // This set limits which request keys are stored, so only line item fields of the
                // document's own doc type can be written.
                var validFieldIds = new HashSet<Guid>();
                foreach (var field in lineItemFields)
                {
                    if (field.Id.HasValue)
                        validFieldIds.Add(field.Id.Value);
                }

                // All values from all rows are checked before anything is built or stored, and a
                // non-null response from RejectUnsafeFieldValues is returned unchanged, leaving
                // the document untouched.
                var unsafeValueResponse = RejectUnsafeFieldValues(
                    request.Rows.SelectMany(row => row.Values));

                if (unsafeValueResponse != null)
                    return unsafeValueResponse;

                // Build LineItemsFieldValues from the request rows
                var lineItemData =
                    new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues>();

                // The row's position in the request becomes its stored row index, passed to
                // SetValue both as an int and as a string.
                for (int rowIdx = 0; rowIdx < request.Rows.Count; rowIdx++)
                {
                    var row = request.Rows[rowIdx];
                    foreach (var kvp in row)
                    {
                        // Keys that are not GUIDs or are not line item fields of this doc type are
                        // dropped without error.
                        if (Guid.TryParse(kvp.Key, out var fieldId) &&
                            validFieldIds.Contains(fieldId))
                        {
                            // Each field gets one LineItemsFieldValues, created the first time the
                            // field appears in any row. For example, rows [{f1:"a"}, {f1:"b",
                            // x:"c"}] give f1 with row 0 "a" and row 1 "b", and x is dropped.
                            if (!lineItemData.ContainsKey(fieldId))
                                lineItemData[fieldId] = new DocumentPropertiesCommon.LineItemsFieldValues();

                            lineItemData[fieldId].SetValue(rowIdx, rowIdx.ToString(), kvp.Value ?? string.Empty);
                        }
                    }
                }

                // Store line item data
                DocumentPropertiesCommon.StoreLineItemData(
                    postScanDoc, docType.Id.Value, lineItemData);

                // Save runs after StoreLineItemData, so the document is written with the new line
                // item values already applied.
                postScanDoc.Save();

                return Success(new { message = "Line items updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("LINEITEMS_UPDATE_ERROR", "Failed to update coding queue line items");
            }
        }

        /// <summary>
        /// Generate field predictions for the current doc type
        /// </summary>
        [HttpPost]
        [Route("coding/{itemId}/predict")]
        public IHttpActionResult PredictCodingFields(string itemId, [FromBody] PredictCodingFieldsRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null) return UnauthorizedError();

                if (!Guid.TryParse(itemId, out var postScanDocumentId))
                    return Error("INVALID_ID", "Invalid item ID format");

                var postScanDoc = new PostScanDocument();
                if (!postScanDoc.LoadByPrimaryKey(postScanDocumentId))
                    return Error("NOT_FOUND", "Coding queue item not found");

                if (!UserCanDeleteCodingItem(user, postScanDoc, null))
                    return ForbiddenError("You are not authorized to act on this coding queue item");

                var docType = postScanDoc.UpToDocTypeByDocTypeId;
                if (docType == null) return Error("DOCTYPE_NOT_FOUND", "Document type not found");

                // The prediction engine is called with the catalog ID, so a doc type without one
                // is rejected here.
                if (!docType.CatalogId.HasValue)
                    return Error("CATALOG_NOT_FOUND", "Catalog not found for document type");

                // Build the fields dictionary from request (current in-session values)
                var fields = new Dictionary<Guid, string>();
                // Values sent by the client take precedence over stored ones, non-GUID keys are
                // dropped and null values become empty. A non-null but empty FieldValues leaves
                // fields empty and does not fall back to stored values.
                if (request?.FieldValues != null)
                {
                    foreach (var kvp in request.FieldValues)
                    {
                        if (Guid.TryParse(kvp.Key, out var fieldId))
                            fields[fieldId] = kvp.Value ?? string.Empty;
                    }
                }
                else
                {
                    // Fall back to stored values if no current values provided
                    fields = postScanDoc.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);
                }

                var docFieldCollection = new DocTypeFieldCollection();
                // The engine receives the doc type's capture fields in their defined order.
                docFieldCollection.LoadCaptureFieldsInOrder(docType.Id.Value);

                // Load line items if provided (for within-line-item prediction support)
                Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues> lineItemData = null;
                int lineItemRowCount = 0;

                // Line item data is built only when at least one row is sent. Unlike
                // UpdateCodingLineItems, the keys are not checked against the doc type's line item
                // fields here.
                if (request?.LineItemRows != null && request.LineItemRows.Count > 0)
                {
                    lineItemData =
                        new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValues>();

                    for (int rowIdx = 0; rowIdx < request.LineItemRows.Count; rowIdx++)
                    {
                        var row = request.LineItemRows[rowIdx];
                        foreach (var kvp in row)
                        {
                            if (Guid.TryParse(kvp.Key, out var fieldId))
                            {
                                if (!lineItemData.ContainsKey(fieldId))
                                    lineItemData[fieldId] = new DocumentPropertiesCommon.LineItemsFieldValues();

                                lineItemData[fieldId].SetValue(rowIdx, rowIdx.ToString(), kvp.Value ?? string.Empty);
                            }
                        }
                    }
                    // The row count is the number of rows sent, including rows that contributed no
                    // parsable keys.
                    lineItemRowCount = request.LineItemRows.Count;
                }

                // The -1 argument is passed as is, and the line item data, which may be null, is
                // handed to the engine for header-field predictions.
                var predictions = FieldPredictionEngine.GetPredictions(
                    docType.CatalogId.Value,
                    docType.Id.Value,
                    fields,
                    docFieldCollection,
                    -1,
                    lineItemData);

                var result = new Dictionary<string, PredictionResultDto>();

                if (predictions != null)
                {
                    foreach (var kvp in predictions)
                    {
                        var prediction = kvp.Value;
                        // Predictions that are null or have an empty value are skipped.
                        if (prediction != null && !string.IsNullOrEmpty(prediction.Value))
                        {
                            string fieldKey = kvp.Key.ToString();

                            // Never override existing values
                            string existingValue;
                            // A prediction is kept only when the field's current value is missing
                            // or empty. For example, fields {A:"", B:"x"} with predictions for A,
                            // B and C return A and C.
                            if (!fields.TryGetValue(kvp.Key, out existingValue) ||
                                string.IsNullOrEmpty(existingValue))
                            {
                                result[fieldKey] = new PredictionResultDto
                                {
                                    Value = prediction.Value,
                                    Confidence = prediction.Confidence,
                                    FieldName = prediction.TargetFieldName
                                };
                            }
                        }
                    }
                }

                // Batch predict for each line item row when line items exist
                Dictionary<int, Dictionary<string, PredictionResultDto>> lineItemPredictions = null;
                // The batch call runs only when line item rows were sent, using the same header
                // fields plus the line item data.
                if (lineItemData != null && lineItemRowCount > 0)
                {
                    var batchResults = FieldPredictionEngine.GetPredictionsBatch(
                        docType.CatalogId.Value,
                        docType.Id.Value,
                        fields,
                        docFieldCollection,
                        lineItemData,
                        lineItemRowCount);

                    if (batchResults != null && batchResults.Count > 0)
                    {
                        lineItemPredictions =
                            new Dictionary<int, Dictionary<string, PredictionResultDto>>();

                        foreach (var rowKvp in batchResults)
                        {
                            int rowIdx = rowKvp.Key;
                            var rowPreds = new Dictionary<string, PredictionResultDto>();

                            foreach (var fieldKvp in rowKvp.Value)
                            {
                                var pred = fieldKvp.Value;
                                // Row-level predictions are filtered only for empty values; unlike
                                // header fields, they are not checked against values already
                                // present in the row.
                                if (pred != null && !string.IsNullOrEmpty(pred.Value))
                                {
                                    rowPreds[fieldKvp.Key.ToString()] = new PredictionResultDto
                                    {
                                        Value = pred.Value,
                                        Confidence = pred.Confidence,
                                        FieldName = pred.TargetFieldName
                                    };
                                }
                            }

                            // Rows with no usable prediction are left out. If the batch returns
                            // nothing, lineItemPredictions stays null in the response.
                            if (rowPreds.Count > 0)
                                lineItemPredictions[rowIdx] = rowPreds;
                        }
                    }
                }

                // The response always carries a predictions dictionary, which may be empty, while
                // lineItemPredictions may be null.
                return Success(new
                {
                    predictions = result,
                    lineItemPredictions = lineItemPredictions
                });
            }
            catch (Exception ex)
            {
                // Exceptions from the prediction engine or from loading data all end in the same
                // PREDICT_ERROR response.
                LogException(ex);
                return Error("PREDICT_ERROR", "Failed to generate field predictions");
            }
        }
	}
}
