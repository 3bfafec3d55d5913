/*
 * Serves three document API actions: moving a document to another document type in the same
 * catalog, returning dropdown choices for one field, and computing batched choice updates for
 * fields that depend on changed source fields. Each action resolves the current user, parses GUID
 * inputs and checks unified document-type permissions before it reads or changes data. Any
 * exception is logged and returned as a BadRequest error. Both choice endpoints use the same
 * scoping rule: a field must belong to the requested document type, or be a global field that has
 * a form row in that type found through LoadByGlobalField. BuildSourceFieldValuesFromRequest gives
 * the batched endpoint a Guid-keyed value map that also holds each value under its global field
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.Api.Filters;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// API controller for document operations.
    /// </summary>
    public partial class DocumentsController : ReactApiController
    {
        /// <summary>
        /// Reclassifies a document to a different document type.
        /// </summary>
        [HttpPut]
        [Route("{id}/reclassify")]
        public IHttpActionResult ReclassifyDocument(string id, [FromBody] ReclassifyDocumentRequest request)
        {
            // Everything sits inside the try so a business-object exception becomes a
            // RECLASSIFY_ERROR response instead of escaping the controller.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (!Guid.TryParse(id, out var docId))
                    return Error("INVALID_DOCUMENT_ID", "Invalid document ID", HttpStatusCode.BadRequest);

                var document = new Document();
                if (!document.LoadByPrimaryKey(docId))
                    return NotFoundError("Document not found");

                // The target type id is parsed only after the document has loaded, so when both
                // ids are bad the caller sees the document error first.
                if (!Guid.TryParse(request.DocTypeId, out var targetDocTypeId))
                    return Error("INVALID_DOCTYPE_ID", "Invalid document type ID", HttpStatusCode.BadRequest);

                // Edit rights are checked against the document's current type and the document id
                // itself, so the permission lookup can take rights on that document into account.
                var effectivePermissions = DocTypePermission.GetUnifiedPermissions(
                    document.DocTypeId.Value, user.Id.Value, docId, null, null, null);
                if (effectivePermissions.AllowDocMetaEdit != true)
                    return ForbiddenError("You do not have permission to edit this document's metadata");

                var targetDocType = new DocType();
                if (!targetDocType.LoadByPrimaryKey(targetDocTypeId))
                    return NotFoundError("Target document type not found");

                // Reclassification is kept inside one catalog. If the current type cannot be
                // resolved, the right side is null, so the check passes only when the target also
                // has no catalog id.
                if (targetDocType.CatalogId != document.UpToDocTypeByDocTypeId?.CatalogId)
                    return Error("INVALID_CATALOG", "Cannot reclassify to a document type in a different catalog", HttpStatusCode.BadRequest);

                // Moving into a type also needs add rights on the target type. This lookup passes
                // no document id because the document does not belong to that type yet.
                var targetPermissions = DocTypePermission.GetUnifiedPermissions(
                    targetDocTypeId, user.Id.Value, null, null, null, null);
                if (targetPermissions.AllowDocAdd != true)
                    return ForbiddenError("You do not have permission to reclassify to this document type");

                // A request for the type the document already has changes nothing, but it still
                // returns the current DTO. This happens only after both permission checks, so it
                // grants no way around them.
                if (document.DocTypeId.Value == targetDocTypeId)
                    return Success(DocumentMapper.MapToDto(document, user.Id.Value));

                // The current major version supplies the file base name and folder that Move needs
                // to place the file for the new type.
                document.CurrentVersionMajor = new DocumentVersion();
                document.CurrentVersionMajor.LoadCurrentMajor(docId);
                var docFile = document.CurrentVersionMajor.DocumentVersionFile;
                // When the version has no file record, the name "document" is used as the base
                // name.
                var baseName = docFile?.BaseName ?? "document";
                var targetFolder = string.Empty;
                var docFileInner = document.CurrentVersionMajor.DocumentVersionFile;
                // The folder comes from the file's DocumentFolder row. When there is none, or it
                // fails to load, targetFolder stays empty.
                if (docFileInner?.DocumentFolderId != null)
                {
                    var folder = new DocumentFolder();
                    if (folder.LoadByPrimaryKey(docFileInner.DocumentFolderId.Value))
                        targetFolder = folder.DocFolder ?? string.Empty;
                }
                // Move is always given a folder ending in a backslash: "Archive" becomes
                // "Archive\", and an empty folder becomes "\".
                if (!targetFolder.EndsWith("\\"))
                    targetFolder += "\\";

                // Both header and line-item field values are gathered here and passed to Move, so
                // the metadata goes with the document into the target type.
                var fieldValues = document.GetFieldsAndValues(DocTypeFieldLineItemType.Both);

                // After Move this Document instance is stale, which is why it is reloaded below
                // before mapping.
                document.Move(
                    document.DocTypeId.Value,
                    targetDocTypeId,
                    targetFolder,
                    baseName,
                    user.Id,
                    fieldValues,
                    user.DomainUserName,
                    null,
                    true,
                    true,
                    true,
                    false);

                // The audit entry is written only after Move returns. If Move throws, control
                // jumps to the catch and nothing is logged as an edit.
                LogDocumentAction(user, docId, "Edit", $"Reclassified to {targetDocType.Name}");

                // A fresh load makes the returned DTO show the new document type rather than the
                // state before the move.
                document = new Document();
                document.LoadByPrimaryKey(docId);
                return Success(DocumentMapper.MapToDto(document, user.Id.Value));
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client receives only the generic message for the code, while the exception
                // details go to LogException.
                return Error("RECLASSIFY_ERROR", BusinessObjects.Diagnostics.ErrorCodes.GenericMessageFor("RECLASSIFY_ERROR"), HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Returns dropdown choices for a field, optionally filtered by a parent dependency value.
        /// </summary>
        /// <param name="docTypeFieldId">The field ID.</param>
        /// <param name="docTypeId">Required; the document type the field is resolved in and checked for read permission.</param>
        /// <param name="parentValue">Optional parent field value used to filter the choices.</param>
        [HttpGet]
        [Route("field-choices/{docTypeFieldId}")]
        public IHttpActionResult GetFilteredFieldChoices(
            string docTypeFieldId,
            [FromUri] string parentValue = "",
            [FromUri] string docTypeId = null)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // The field is parsed and loaded before docTypeId is checked, so an unknown field
                // returns 404 even when docTypeId is missing.
                if (!Guid.TryParse(docTypeFieldId, out var fieldId))
                    return Error("INVALID_FIELD_ID", "Invalid field ID", HttpStatusCode.BadRequest);

                var field = new DocTypeField();
                if (!field.LoadByPrimaryKey(fieldId))
                    return NotFoundError("Field not found");

                // docTypeId defaults to null, so leaving it off the query string gives a 400 and
                // not a lookup without scope.
                if (string.IsNullOrWhiteSpace(docTypeId) || !Guid.TryParse(docTypeId, out var scopeDocTypeId))
                    return Error("INVALID_DOCTYPE_ID", "A valid document type ID is required", HttpStatusCode.BadRequest);

                if (!CanReadDocTypeMetadata(user, scopeDocTypeId))
                    return ForbiddenError("You do not have permission to load choices for this document type");

                // A field from another document type is accepted only if it is global (no
                // DocTypeId) and the scope type has a form row bound to it. Both field and fieldId
                // then switch to that row. For example, a global G with a row F in type T gives
                // F's choices.
                if (field.DocTypeId != scopeDocTypeId)
                {
                    var dependentFormField = new DocTypeField();
                    if (field.DocTypeId == null &&
                        field.Id != null &&
                        dependentFormField.LoadByGlobalField(scopeDocTypeId, field.Id.Value))
                    {
                        field = dependentFormField;
                        fieldId = field.Id.Value;
                    }
                    else
                        return ForbiddenError("The field is not available in this document type");
                }

                var selectiveChoices = new DocTypeFieldSelectiveFieldChoicesCollection();
                selectiveChoices.LoadByDocTypeField(fieldId);

                var filteredChoices = new List<string>();
                // A row matches when either ParentTriggerValue or TriggerValue equals parentValue,
                // ignoring case. With the default "" only rows whose trigger is an empty string
                // match; a null trigger is never equal to "".
                foreach (DocTypeFieldSelectiveFieldChoices choice in selectiveChoices)
                {
                    if (string.Equals(choice.ParentTriggerValue, parentValue, StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(choice.TriggerValue, parentValue, StringComparison.OrdinalIgnoreCase))
                    {
                        if (!string.IsNullOrEmpty(choice.FieldChoices))
                        {
                            // FieldChoices holds one choice per line. Trimming strips the '\r' of
                            // CRLF endings, and blank lines are dropped, so "Red\r\nBlue\n\n"
                            // yields Red and Blue.
                            filteredChoices.AddRange(
                                choice.FieldChoices.Split('\n')
                                    .Select(c => c.Trim())
                                    .Where(c => !string.IsNullOrEmpty(c)));
                        }
                    }
                }

                // The field's plain options are a fallback only when the field has no selective
                // rows at all. If rows exist but none match parentValue, the response is an empty
                // array.
                if (filteredChoices.Count == 0 && selectiveChoices.Count == 0)
                {
                    filteredChoices.AddRange(GetFieldOptions(field));
                }

                // Distinct compares exactly, so the same choice from several matching rows appears
                // once, while "Red" and "red" both stay.
                var resolvedChoices = filteredChoices.Distinct().ToArray();
                return Success(new ApiResponse<string[]>(resolvedChoices));
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("FIELD_CHOICES_ERROR", "Failed to load field choices", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Batched dependent choices for React chained filter columns.
        /// </summary>
        [HttpPost]
        [Route("dependent-field-choices")]
        public IHttpActionResult GetDependentFieldChoices([FromBody] DependentFieldChoicesRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                if (request == null)
                    return Error("INVALID_REQUEST", "Request body is required", HttpStatusCode.BadRequest);

                // The list form wins. The single ChangedSourceFieldId is read only when the list
                // is null or empty. Entries that fail to parse are skipped and repeats are
                // removed, so ["x", G1, G1] gives [G1].
                var changedFieldIds = new List<Guid>();
                if (request.ChangedSourceFieldIds != null && request.ChangedSourceFieldIds.Count > 0)
                {
                    var seen = new HashSet<Guid>();
                    foreach (var raw in request.ChangedSourceFieldIds)
                    {
                        if (Guid.TryParse(raw, out var gid) && seen.Add(gid))
                            changedFieldIds.Add(gid);
                    }
                }
                else if (!string.IsNullOrEmpty(request.ChangedSourceFieldId) && Guid.TryParse(request.ChangedSourceFieldId, out var singleGid))
                {
                    changedFieldIds.Add(singleGid);
                }

                // A request whose ids all failed to parse ends up here with an empty list.
                if (changedFieldIds.Count == 0)
                    return Error("INVALID_FIELD_ID", "Invalid or empty changedSourceFieldId(s)", HttpStatusCode.BadRequest);

                if (string.IsNullOrWhiteSpace(request.DocTypeId) || !Guid.TryParse(request.DocTypeId, out var scopeDocTypeId))
                    return Error("INVALID_DOCTYPE_ID", "A valid document type ID is required", HttpStatusCode.BadRequest);

                // Any one of the six flags, or administrator status, is enough, because choices
                // are needed for viewing, adding, editing and approval-queue screens alike.
                var permissions = DocTypePermission.GetUnifiedPermissions(
                    scopeDocTypeId, user.Id.Value, null, null, null, null);
                var hasAccess = user.IsAdministrator() ||
                    permissions.AllowDocView == true ||
                    permissions.AllowDocAdd == true ||
                    permissions.AllowDocMetaEdit == true ||
                    permissions.AllowDocViewInApprovalQueue == true ||
                    permissions.AllowApprovalProcessReview == true ||
                    permissions.AllowFieldEditInApprovalQueue == true;
                if (!hasAccess)
                    return ForbiddenError("You do not have permission to load choices for this document type");

                // The keys of SourceFieldValues are also scope-checked because their values feed
                // the choice calculation. Keys that fail to parse are ignored here and are also
                // dropped by BuildSourceFieldValuesFromRequest.
                var fieldIdsForScopeCheck = new HashSet<Guid>(changedFieldIds);
                if (request.SourceFieldValues != null)
                {
                    foreach (var key in request.SourceFieldValues.Keys)
                    {
                        if (Guid.TryParse(key, out var ksk))
                            fieldIdsForScopeCheck.Add(ksk);
                    }
                }

                // One field that fails to load or falls outside the scope type rejects the whole
                // request with 403. A global field passes only when it has a form row in the scope
                // type; that row is used here only for the check.
                foreach (var verifyId in fieldIdsForScopeCheck)
                {
                    var verifyField = new DocTypeField();
                    if (!verifyField.LoadByPrimaryKey(verifyId))
                        return ForbiddenError("A field is not available in this document type");
                    if (verifyField.DocTypeId == null || verifyField.DocTypeId != scopeDocTypeId)
                    {
                        var mapped = new DocTypeField();
                        if (verifyField.DocTypeId == null &&
                            verifyField.Id != null &&
                            mapped.LoadByGlobalField(scopeDocTypeId, verifyField.Id.Value))
                        {
                            continue;
                        }
                        return ForbiddenError("A field is not available in this document type");
                    }
                }

                // The value map is built only after every key has passed the scope check.
                var sourceFieldValuesById = BuildSourceFieldValuesFromRequest(request.SourceFieldValues);

                var updates = new List<DependentFieldChoicesUpdate>();
                // emitted is shared across all changed fields and all three passes, so each
                // dependent field appears at most once per response and the first pass that
                // reaches it supplies its choices.
                var emitted = new HashSet<Guid>();

                foreach (var changedFieldId in changedFieldIds)
                {
                    // Fields are loaded again here; one that now fails to load or has no id is
                    // skipped instead of failing the batch.
                    var field = new DocTypeField();
                    if (!field.LoadByPrimaryKey(changedFieldId))
                        continue;

                    if (field.Id == null)
                        continue;

                    // The value sent for this changed field, or null when the request had none; it
                    // is passed as the source value for the dependents below.
                    string cachedSourceValue = null;
                    if (sourceFieldValuesById != null)
                        sourceFieldValuesById.TryGetValue(changedFieldId, out cachedSourceValue);

                    var sourceFieldId = field.Id.Value;

                    // Fields whose choices depend on the changed field.
                    foreach (DocTypeField dependent in field.DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId)
                    {
                        // Dependents that TryResolveDependentFieldForScope cannot map into the
                        // scope type are skipped.
                        if (!TryResolveDependentFieldForScope(dependent, scopeDocTypeId, out var dependentField))
                            continue;
                        if (dependentField.Id == null || !emitted.Add(dependentField.Id.Value))
                            continue;
                        updates.Add(new DependentFieldChoicesUpdate
                        {
                            DocTypeFieldId = dependentField.Id.Value.ToString(),
                            Choices = (dependentField.GetFieldChoicesAsList(
                                dependentField.GetLocalOrSharedFieldChoices(null, cachedSourceValue, null, false, sourceFieldValuesById)) ?? new List<string>()).ToArray()
                        });
                    }

                    // When the changed field is a form row bound to a global field, dependents
                    // declared against the global field are processed too, so they update
                    // whichever row was edited.
                    if (field.FromGlobalField && field.UpToDocTypeFieldByGlobalDocTypeFieldId != null)
                    {
                        foreach (DocTypeField dependent in field.UpToDocTypeFieldByGlobalDocTypeFieldId.DocTypeFieldCollectionByFieldChoicesDependOnDocTypeFieldId)
                        {
                            if (!TryResolveDependentFieldForScope(dependent, scopeDocTypeId, out var dependentField))
                                continue;
                            if (dependentField.Id == null || !emitted.Add(dependentField.Id.Value))
                                continue;
                            updates.Add(new DependentFieldChoicesUpdate
                            {
                                DocTypeFieldId = dependentField.Id.Value.ToString(),
                                Choices = (dependentField.GetFieldChoicesAsList(
                                    dependentField.GetLocalOrSharedFieldChoices(null, cachedSourceValue, null, false, sourceFieldValuesById)) ?? new List<string>()).ToArray()
                            });
                        }
                    }

                    // Selective / YesNo: union owners that read the global field or any local form row bound to it.
                    var sourceIdsToMatch = new HashSet<Guid> { sourceFieldId };
                    if (field.GlobalDocTypeFieldId.HasValue)
                        sourceIdsToMatch.Add(field.GlobalDocTypeFieldId.Value);

                    // Owners come from the choice-list filter table keyed by source field id.
                    // Merging them into one set removes owners found through both the local id and
                    // the global id.
                    var selectiveOwnerIds = new HashSet<Guid>();
                    foreach (var sourceId in sourceIdsToMatch)
                        selectiveOwnerIds.UnionWith(DocTypeFieldChoiceListFilterCollection.LoadOwnerIdsBySourceDocTypeField(sourceId));

                    foreach (var ownerId in selectiveOwnerIds)
                    {
                        var owner = new DocTypeField();
                        if (!owner.LoadByPrimaryKey(ownerId))
                            continue;

                        Guid finalOwnerId;
                        DocTypeField resolvedOwner;
                        // A local owner must already belong to the scope type. A global owner is
                        // replaced by its form row in the scope type, or skipped when that type
                        // has none.
                        if (owner.DocTypeId != null)
                        {
                            if (owner.DocTypeId.Value != scopeDocTypeId)
                                continue;
                            finalOwnerId = ownerId;
                            resolvedOwner = owner;
                        }
                        else
                        {
                            var formField = new DocTypeField();
                            if (!formField.LoadByGlobalField(scopeDocTypeId, ownerId))
                                continue;
                            if (formField.Id == null)
                                continue;
                            finalOwnerId = formField.Id.Value;
                            resolvedOwner = formField;
                        }

                        // The check uses the resolved id, so an owner already emitted by the
                        // dependent passes above is not added twice.
                        if (!emitted.Add(finalOwnerId))
                            continue;

                        // Unlike the dependent passes, no single cached source value is passed
                        // here; owners get all their inputs from sourceFieldValuesById.
                        updates.Add(new DependentFieldChoicesUpdate
                        {
                            DocTypeFieldId = finalOwnerId.ToString(),
                            Choices = (resolvedOwner.GetFieldChoicesAsList(resolvedOwner.GetLocalOrSharedFieldChoices(null, null, null, false, sourceFieldValuesById)) ?? new List<string>()).ToArray()
                        });
                    }
                }

                // Updates may be empty when nothing depends on the changed fields; that still
                // counts as success.
                return Success(new DependentFieldChoicesResponse { Updates = updates.ToArray() });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("DEPENDENT_FIELD_CHOICES_ERROR", "Failed to load dependent field choices", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Turns the string-keyed request map into Guid keys, dropping empty values and keys that
        /// fail to parse. When two strings parse to the same Guid, for example in different letter
        /// case, the first one seen is kept.
        /// </summary>
        private static Dictionary<Guid, string> BuildSourceFieldValuesFromRequest(Dictionary<string, string> input)
        {
            var result = new Dictionary<Guid, string>();
            if (input == null || input.Count == 0)
                return result;

            var parsedKeys = new List<Guid>();
            foreach (var kvp in input)
            {
                if (!string.IsNullOrEmpty(kvp.Value) && Guid.TryParse(kvp.Key, out var gid) && !result.ContainsKey(gid))
                {
                    result[gid] = kvp.Value;
                    parsedKeys.Add(gid);
                }
            }

            // Also expose each form-field value under its global field id when that key is not already present.
            foreach (var key in parsedKeys)
            {
                // Each form row bound to a global field also gets its value stored under the
                // global id, unless that id was supplied directly. So {F: "US"} with F bound to G
                // becomes {F: "US", G: "US"}. If two rows share one global field, the first one
                // processed wins.
                var srcField = new DocTypeField();
                if (!srcField.LoadByPrimaryKey(key))
                    continue;
                if (srcField.GlobalDocTypeFieldId == null)
                    continue;
                var globalKey = srcField.GlobalDocTypeFieldId.Value;
                if (!result.ContainsKey(globalKey))
                    result[globalKey] = result[key];
            }

            // A null or empty input gives an empty dictionary, never null, so callers can look up
            // keys without a null check.
            return result;
        }
    }
}
