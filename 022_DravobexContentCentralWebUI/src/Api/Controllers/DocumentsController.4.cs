/*
 * Handles the document metadata endpoints: a PUT that edits one document's non-line fields, and
 * two routes that hand single or bulk property commits to shared helpers. The PUT checks the user,
 * the request, the document, edit permission, checkout state and an optional expected version.
 * Inside a database transaction it reloads the document and repeats the version, permission and
 * checkout checks. It then validates the fields against the document type's capture fields,
 * applies plain values and selection snapshots, and moves ModifiedUtc forward before saving. It
 * records a minor version with an XML change summary, commits, and logs the edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// React API Controller for Documents
    /// Handles document operations, version management, and field editing
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        #region Document Fields Management

        /// <summary>
        /// Update document fields (PUT /api/react/documents/{id}/fields)
        /// Updates the metadata fields for a document.
        /// </summary>
        [HttpPut]
        [Route("{id}/fields")]
        public IHttpActionResult UpdateDocumentFields(string id, [FromBody] UpdateFieldsRequest request)
        {
            // Every failure is returned as an error result instead of being thrown, except the two
            // field-selection exceptions, which get their own responses.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError("Unauthorized");
                }

                // A request with an empty Fields collection passes this check; only a missing body
                // or a null Fields is rejected.
                if (request == null || request.Fields == null)
                {
                    return Error("INVALID_REQUEST", "Fields data is required");
                }

                // The id is parsed before any database access, so a malformed id never reaches the
                // load.
                if (!Guid.TryParse(id, out var documentId))
                {
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID");
                }

                // Load document
                var document = new Document();
                if (!document.LoadByPrimaryKey(documentId))
                {
                    return NotFoundError("Document not found");
                }

                // Check permission
                var permission = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId.Value, user.Id.Value, documentId);

                // AllowDocMetaEdit is compared with true, so a null permission value counts as a
                // denial.
                if (permission.AllowDocMetaEdit != true)
                {
                    return ForbiddenError("You do not have permission to edit document fields");
                }

                // Check if document is checked out (depends on settings)
                var docPropsSettings = new DocPropsSettings();
                // When the settings allow updates during checkout, checked-out documents can still
                // be edited here.
                if (!docPropsSettings.AllowUpdateDuringCheckOut &&
                    document.DocumentCheckedOutCollectionByDocumentId.Count > 0)
                {
                    return Error("CHECKOUT_BLOCKED", "This document is checked out and cannot be modified.");
                }

                // The version token comes from ModifiedUtc, so every successful save must change
                // that timestamp for this check to catch concurrent edits.
                var currentFieldsVersion = DocumentMapper.FormatFieldsVersion(document.ModifiedUtc);
                // An empty or missing ExpectedVersion skips the conflict check entirely.
                if (!string.IsNullOrEmpty(request.ExpectedVersion) &&
                    !string.Equals(request.ExpectedVersion, currentFieldsVersion, StringComparison.Ordinal))
                {
                    return Error(
                        "FIELD_EDIT_CONFLICT",
                        "This document was changed by someone else. Reload to see the latest, then re-enter your change.",
                        System.Net.HttpStatusCode.Conflict);
                }

                var validatedFields = new Dictionary<Guid, string>();
                foreach (var item in request.Fields)
                {
                    // Any key that is not a Guid fails the whole request before anything is
                    // written.
                    if (!Guid.TryParse(item.Key, out var fieldId))
                    {
                        return Error(
                            "INVALID_FIELD_ID",
                            "A submitted field does not belong to this document type");
                    }

                    // Null values are stored as empty strings. Two keys that parse to the same
                    // Guid, for example differing only in letter case, leave the later value.
                    validatedFields[fieldId] = item.Value ?? string.Empty;
                }

                // When there are no field values and no selections, nothing is written, yet the
                // request still ends in a success response.
                if (validatedFields.Count > 0 ||
                    (request.FieldSelections?.Count ?? 0) > 0)
                {
                    // Like the other validators here, this returns null when the input passes and
                    // an error result otherwise.
                    var unsafeFieldResult = RejectUnsafeFieldValues(validatedFields.Values);
                    if (unsafeFieldResult != null)
                    {
                        return unsafeFieldResult;
                    }

                    using (var scope = new DatabaseTransactionScope())
                    {
                        var lockedDocument = new Document();
                        // The document is read again inside the transaction, so the checks that
                        // follow use state read under the same scope as the write.
                        if (!LoadDocumentForPropertyUpdate(lockedDocument, documentId))
                        {
                            return NotFoundError("Document not found");
                        }

                        var submittedFieldsVersion = DocumentMapper.FormatFieldsVersion(
                            lockedDocument.ModifiedUtc);
                        // The version is checked again because the document may have been saved by
                        // another request after the first check.
                        if (!string.IsNullOrEmpty(request.ExpectedVersion) &&
                            !string.Equals(
                                request.ExpectedVersion,
                                submittedFieldsVersion,
                                StringComparison.Ordinal))
                        {
                            return Error(
                                "FIELD_EDIT_CONFLICT",
                                "This document was changed by someone else. Reload to see the latest, then re-enter your change.",
                                System.Net.HttpStatusCode.Conflict);
                        }

                        // From here on, every read and write uses the copy loaded inside the
                        // transaction. Permission and checkout are re-evaluated against that copy
                        // for the same reason as the version.
                        document = lockedDocument;
                        permission = DocTypePermission.GetUnifiedPermissions(
                            document.DocTypeId.Value,
                            user.Id.Value,
                            documentId);
                        if (permission.AllowDocMetaEdit != true)
                        {
                            return ForbiddenError(
                                "You do not have permission to edit document fields");
                        }

                        if (!docPropsSettings.AllowUpdateDuringCheckOut &&
                            document.DocumentCheckedOutCollectionByDocumentId.Count > 0)
                        {
                            return Error(
                                "CHECKOUT_BLOCKED",
                                "This document is checked out and cannot be modified.");
                        }

                        var savedFields = new DocTypeFieldCollection();
                        // The document type's capture fields, in order, are the set that submitted
                        // field ids are checked against.
                        savedFields.LoadCaptureFieldsInOrder(document.DocTypeId.Value);
                        // The raw request fields and the selection keys are validated together. On
                        // success this yields the final value map and the collection of submitted
                        // field definitions used by every later step.
                        var commitFieldPolicy = DocumentPropertyCommitFieldPolicy.TryValidate(
                            request.Fields,
                            request.FieldSelections?.Keys,
                            savedFields,
                            false,
                            () => LoadDocumentPropertyNonLineFields(document.DocTypeId.Value),
                            out var validatedDocumentFields,
                            out var submittedFields);
                        if (!commitFieldPolicy)
                        {
                            return Error(
                                "INVALID_FIELD_ID",
                                "A submitted field does not belong to this document type");
                        }

                        // The locally parsed map is replaced by the policy's validated map, so
                        // only accepted fields go further.
                        validatedFields = validatedDocumentFields;
                        // These are the before-state values built ahead of any write. Entry-list
                        // validation, the selection plan and the choice update all compare against
                        // them.
                        var originalValues = BuildEffectiveFieldValues(
                            document.GetFieldsAndValues(
                                DocTypeFieldLineItemType.NonLineItem),
                            validatedFields);
                        // Restrictions are checked for both plain value ids and submitted
                        // selection field ids. The definition lookup is keyed by field id, and
                        // only fields that have an id are included.
                        var fieldRestrictionResult = ValidateDocumentPropertyFieldRestrictions(
                            documentId,
                            user.Id.Value,
                            docPropsSettings,
                            validatedFields.Keys.Concat(
                                FieldSelectionApi.SubmittedFieldIds(
                                    submittedFields,
                                    request.FieldSelections)),
                            submittedFields.Cast<DocTypeField>()
                                .Where(field => field.Id.HasValue)
                                .ToDictionary(field => field.Id.Value),
                            true);
                        if (fieldRestrictionResult != null)
                        {
                            return fieldRestrictionResult;
                        }

                        // The plan compares the submitted selections with the document's stored
                        // selection values and the before-state.
                        var selectionPlan = FieldSelectionApi.Prepare(
                            submittedFields,
                            validatedFields,
                            request.FieldSelections,
                            document.GetFieldSelectionValues(),
                            originalValues,
                            false);
                        // Entry-list validation runs only on the values the selection plan hands
                        // over as plain values.
                        var entryListValidationResult = ValidateEntryListFieldValues(
                            submittedFields,
                            selectionPlan.LegacyValuesToValidate(validatedFields),
                            originalValues);
                        if (entryListValidationResult != null)
                        {
                            return entryListValidationResult;
                        }

                        var oldUpdateUtc = document.ModifiedUtc;
                        // Fields that have a selection snapshot are left out here, so only ApplyTo
                        // writes them.
                        document.SetFieldsAndValues(validatedFields
                            .Where(field => !selectionPlan.Snapshots.ContainsKey(field.Key))
                            .ToDictionary(field => field.Key, field => field.Value));
                        selectionPlan.ApplyTo(document, false);
                        // The timestamp is rounded to SQL datetime precision so the saved value
                        // matches what is later read back.
                        var updateUtc = new System.Data.SqlTypes.SqlDateTime(
                            document.ModifiedUtc.Value).Value;
                        // If rounding leaves the new time at or before the old one, 4 ms is added
                        // to the old time. SQL datetime ticks are about 3.33 ms, so an old value
                        // of .003 becomes .007 and the version token still changes.
                        if (oldUpdateUtc.HasValue && updateUtc <= oldUpdateUtc.Value)
                        {
                            updateUtc = new System.Data.SqlTypes.SqlDateTime(
                                oldUpdateUtc.Value.AddMilliseconds(4d)).Value;
                        }

                        document.ModifiedUtc = updateUtc;
                        // Values are saved before UpdateChoices and before the version entry is
                        // written, all within the same scope.
                        document.Save();
                        selectionPlan.UpdateChoices(
                            submittedFields,
                            validatedFields,
                            originalValues);

                        // The values are read again after the save, so the change summary reflects
                        // what was stored.
                        var fieldsByName = 
                            document.GetFieldsAndValues(
                                DocTypeFieldLineItemType.NonLineItem);
                        var indexEvent = document.AddVersionMinor(
                            user.DomainUserName,
                            DocumentVersion.ActionEnum.Properties,
                            false);

                        // The summary is keyed by field name and gets a Document Type entry unless
                        // a field already uses that name.
                        var changeSummary = Document.ConvertFieldsByIdToName(fieldsByName);
                        var docType = document.UpToDocTypeByDocTypeId;
                        if (docType != null && !changeSummary.ContainsKey("Document Type"))
                        {
                            changeSummary.Add("Document Type", docType.Name);
                        }

                        // The stored XML holds the named field values plus the selection values by
                        // name.
                        indexEvent.XmlKeyValuePairs = FieldSelectionXml.AddByName(
                            Document.FieldsByNameToXml(changeSummary),
                            document.GetFieldSelectionValuesByName());
                        indexEvent.Save();
                        // Any return taken earlier inside this block leaves the scope without
                        // reaching Complete.
                        scope.Complete();
                    }

                    // Logging runs only after the scope has closed, and only on the path that
                    // attempted a write.
                    LogDocumentAction(user, documentId, "Edit", "Field edit");
                }

                return SuccessForCommittedWrite(documentId, user.Id.Value);
            }
            catch (FieldSelectionApiException apiException)
            {
                // The exception carries both the status code and the response body.
                return Content(apiException.StatusCode, apiException.Response);
            }
            catch (FieldSelectionConflictException)
            {
                // A selection change detected during the save is reported as HTTP 409, the same
                // status as a field version conflict.
                return Error(
                    "FIELD_SELECTION_CONFLICT",
                    "These selections changed while you were editing. Reload the fields and try again.",
                    HttpStatusCode.Conflict);
            }
            catch (Exception ex)
            {
                // Any other failure is logged and mapped to one generic error, so no exception
                // details reach the caller.
                LogException(ex);
                return Error("FIELDS_UPDATE_ERROR", "Failed to update document fields");
            }
        }

        /// <summary>
        /// Commit one shared list of metadata edits across multiple documents.
        /// </summary>
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("bulk/commit-properties")]
        public System.Threading.Tasks.Task<IHttpActionResult> CommitBulkDocumentProperties(
            [FromBody] BulkCommitDocumentPropertiesRequest request)
        {
            // POST runs the same sequential bulk commit as PUT (BulkCommitDocumentProperties).
            // POST is the verb BulkSaveRequestTiming selects for its stage timings.
            return BulkCommitDocumentProperties(request);
        }

        /// <summary>
        /// Commit document properties (POST /api/react/documents/{id}/commit-properties).
        /// </summary>
        [HttpPost]
        [Route("{id}/commit-properties")]
        public IHttpActionResult CommitDocumentProperties(string id, [FromBody] CommitDocumentPropertiesRequest request)
        {
            // The trailing true returns the reloaded document in the response.
            return CommitDocumentPropertiesCore(id, request, true);
        }

        #endregion
    }
}
