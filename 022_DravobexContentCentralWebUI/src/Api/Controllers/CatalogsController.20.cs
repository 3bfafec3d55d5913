/*
 * Serves the HTTP endpoints that read and change a document type's default admin search fields and
 * results fields, and that build the URL of the signature definition editor. Every endpoint runs
 * the same gate first: a signed-in user, then administrator or Catalogs permission, then catalog
 * admin access to the document type. Update endpoints turn the posted string IDs into Guids and
 * hand the whole list to the matching static UpdateFields. The add endpoints merge the current
 * field set with a second set through a HashSet before saving. The editor URL depends on
 * FindAuthorizedSignatureBackdrop, which pages through documents newest first to find a layout
 * sample the caller may use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.BusinessObjects.Web;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.WebUI.Signatures;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        // ==================== Results Fields Configuration ====================

        /// <summary>
        /// Update results fields configuration for a document type
        /// </summary>
        [HttpPut]
        [Route("doctypes/{docTypeId:guid}/results-fields")]
        public IHttpActionResult UpdateResultsFields(Guid docTypeId, [FromBody] UpdateFieldConfigRequest request)
        {
            // Any exception, including one thrown by a permission lookup, is logged and returned
            // as a generic error, so no exception details reach the client.
            try
            {
                var user = GetCurrentUser();
                // Checked before anything else because user.Id.Value is read in the permission
                // lookup below.
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdmin = user.IsAdministrator();
                // Because of the short-circuit OR, administrators never reach the Catalogs
                // permission lookup.
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value,
                    AdminPermission.PermissionType.Catalogs);
                if (!hasPermission)
                    return ForbiddenError("You do not have permission to manage field configuration");

                // A second, per-document-type check, so the general Catalogs permission alone is
                // not enough.
                if (!HasCatalogAdminAccessToDocType(user, docTypeId))
                    return ForbiddenError("You do not have permission to manage field configuration");

                // A null body or a null list is rejected, but an empty list passes and reaches
                // UpdateFields with zero IDs.
                if (request?.FieldIds == null)
                    return Error("VALIDATION_ERROR", "Field list is required");

                var fieldIds = new List<Guid>();
                foreach (var fieldIdValue in request.FieldIds)
                {
                    Guid fieldId;
                    // One bad entry rejects the whole request before anything is saved; for
                    // ["abc", <valid guid>] nothing is written.
                    if (!Guid.TryParse(fieldIdValue, out fieldId))
                        return Error("VALIDATION_ERROR", "Invalid field id");

                    // Duplicates and the posted order are kept as sent, since a plain List is used
                    // here.
                    fieldIds.Add(fieldId);
                }

                // Reached only after every posted ID has parsed.
                DocTypeDefaultAdminSearchResultFieldCollection.UpdateFields(docTypeId, fieldIds);

                return Success(new { message = "Results fields updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                // The client sees only the code and its generic message; the exception itself goes
                // to the log.
                return Error("RESULTS_FIELDS_UPDATE_ERROR", ErrorCodes.GenericMessageFor("RESULTS_FIELDS_UPDATE_ERROR"));
            }
        }

        // ==================== Search Fields Configuration ====================

        /// <summary>
        /// Add fields from search to results configuration
        /// </summary>
        [HttpPost]
        [Route("doctypes/{docTypeId:guid}/results-fields/add-search-fields")]
        public IHttpActionResult AddSearchFieldsToResults(Guid docTypeId)
        {
            // Uses the same gate as the update endpoint, but takes no body: its input is the
            // current configuration.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdmin = user.IsAdministrator();
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value,
                    AdminPermission.PermissionType.Catalogs);
                if (!hasPermission)
                    return ForbiddenError("You do not have permission to manage field configuration");

                if (!HasCatalogAdminAccessToDocType(user, docTypeId))
                    return ForbiddenError("You do not have permission to manage field configuration");

                // The set drops IDs found in both sources. For example, results {A,B} and search
                // {B,C} give {A,B,C}. The order of the resulting list is HashSet enumeration
                // order.
                var fieldIds = new System.Collections.Generic.HashSet<Guid>();

                // Get existing results field IDs
                var existingResults = new DocTypeDefaultAdminSearchResultFieldCollection();
                existingResults.LoadCustom(docTypeId);
                foreach (var field in existingResults)
                {
                    // Result rows without a field ID add nothing.
                    if (field.DocTypeFieldId.HasValue)
                        fieldIds.Add(field.DocTypeFieldId.Value);
                }

                // Add search field IDs
                var searchFields = new DocTypeDefaultAdminSearchFieldCollection();
                searchFields.LoadCustom(docTypeId);
                foreach (var searchField in searchFields)
                {
                    // Search rows without a field ID are skipped in the same way.
                    if (searchField.DocTypeFieldId.HasValue)
                        fieldIds.Add(searchField.DocTypeFieldId.Value);
                }

                // Saves the union, so existing results fields stay and search fields are only
                // added.
                DocTypeDefaultAdminSearchResultFieldCollection.UpdateFields(docTypeId, fieldIds.ToList());

                return Success(new { message = "Search fields added to results fields" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("RESULTS_FIELDS_ADD_SEARCH_ERROR", ErrorCodes.GenericMessageFor("RESULTS_FIELDS_ADD_SEARCH_ERROR"));
            }
        }

        /// <summary>
        /// Get search fields configuration for a document type
        /// </summary>
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/search-fields")]
        public IHttpActionResult GetSearchFields(Guid docTypeId)
        {
            // Unlike the update endpoints, this one loads the DocType first so that an unknown ID
            // gives 404 instead of a permission error.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdmin = user.IsAdministrator();
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value,
                    AdminPermission.PermissionType.Catalogs);
                if (!hasPermission)
                    return ForbiddenError("You do not have permission to manage field configuration");

                var docType = new DocType();
                // Not found is reported before the per-document-type access check, which then uses
                // the overload taking the loaded object.
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                if (!HasCatalogAdminAccessToDocType(user, docType))
                    return ForbiddenError("You do not have permission to manage field configuration");

                // Selected fields keep the order the search-field rows were loaded in, and the set
                // records their IDs so they can be left out of the available list.
                var selectedFields = new List<FieldConfigItemResponse>();
                var selectedFieldIds = new System.Collections.Generic.HashSet<Guid>();

                var existingSearchFields = new DocTypeDefaultAdminSearchFieldCollection();
                existingSearchFields.LoadCustom(docTypeId);
                foreach (var existing in existingSearchFields)
                {
                    // Rows that have no field ID, or whose related field does not resolve to one
                    // with an ID, are silently left out of the response.
                    if (!existing.DocTypeFieldId.HasValue)
                        continue;
                    var fieldObj = existing.UpToDocTypeFieldByDocTypeFieldId;
                    if (fieldObj == null || !fieldObj.Id.HasValue)
                        continue;

                    selectedFields.Add(new FieldConfigItemResponse
                    {
                        Id = fieldObj.Id.Value.ToString(),
                        Name = fieldObj.Name
                    });
                    selectedFieldIds.Add(fieldObj.Id.Value);
                }

                var availableFields = new List<FieldConfigItemResponse>();
                var fields = new ContentCentral.BusinessObjects.DocTypeFieldCollection();
                // Loads every field of the document type, covering all field types and both
                // line-item kinds, as the pool that available fields come from.
                fields.LoadByDocTypeIdAndFieldType(
                    docTypeId,
                    DocTypeFieldType.All, DocTypeFieldLineItemType.Both);
                foreach (var field in fields)
                {
                    if (!field.Id.HasValue)
                        continue;

                    // Available fields are all fields minus the selected ones. With fields A, B, C
                    // and B selected, A and C are available.
                    if (!selectedFieldIds.Contains(field.Id.Value))
                    {
                        availableFields.Add(new FieldConfigItemResponse
                        {
                            Id = field.Id.Value.ToString(),
                            Name = field.Name
                        });
                    }
                }

                // docType.Id.Value is present because the type was loaded by key above.
                // CatalogName falls back to an empty string when no catalog is related.
                var response = new FieldConfigResponse
                {
                    DocTypeId = docType.Id.Value.ToString(),
                    DocTypeName = docType.Name,
                    CatalogName = docType.UpToCatalogByCatalogId?.Name ?? "",
                    AvailableFields = availableFields,
                    SelectedFields = selectedFields
                };

                return Success(response);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SEARCH_FIELDS_LOAD_ERROR", ErrorCodes.GenericMessageFor("SEARCH_FIELDS_LOAD_ERROR"));
            }
        }

        /// <summary>
        /// Update search fields configuration
        /// </summary>
        [HttpPut]
        [Route("doctypes/{docTypeId:guid}/search-fields")]
        public IHttpActionResult UpdateSearchFields(Guid docTypeId, [FromBody] UpdateFieldConfigRequest request)
        {
            // Same flow as UpdateResultsFields, but it saves into the search-field collection.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdmin = user.IsAdministrator();
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value,
                    AdminPermission.PermissionType.Catalogs);
                if (!hasPermission)
                    return ForbiddenError("You do not have permission to manage field configuration");

                if (!HasCatalogAdminAccessToDocType(user, docTypeId))
                    return ForbiddenError("You do not have permission to manage field configuration");

                if (request?.FieldIds == null)
                    return Error("VALIDATION_ERROR", "Field list is required");

                var fieldIds = new List<Guid>();
                foreach (var fieldIdValue in request.FieldIds)
                {
                    Guid fieldId;
                    // As with results fields, one invalid ID rejects the whole list before
                    // anything is saved.
                    if (!Guid.TryParse(fieldIdValue, out fieldId))
                        return Error("VALIDATION_ERROR", "Invalid field id");

                    fieldIds.Add(fieldId);
                }

                // Reached only when the list parsed fully; an empty list is passed on unchanged.
                DocTypeDefaultAdminSearchFieldCollection.UpdateFields(docTypeId, fieldIds);

                return Success(new { message = "Search fields updated successfully" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SEARCH_FIELDS_UPDATE_ERROR", ErrorCodes.GenericMessageFor("SEARCH_FIELDS_UPDATE_ERROR"));
            }
        }

        /// <summary>
        /// Add all template fields to search fields
        /// </summary>
        [HttpPost]
        [Route("doctypes/{docTypeId:guid}/search-fields/add-template-fields")]
        public IHttpActionResult AddTemplateFieldsToSearch(Guid docTypeId)
        {
            // Merges rather than replaces, so search fields that are already configured stay in
            // place.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdmin = user.IsAdministrator();
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value,
                    AdminPermission.PermissionType.Catalogs);
                if (!hasPermission)
                    return ForbiddenError("You do not have permission to manage field configuration");

                if (!HasCatalogAdminAccessToDocType(user, docTypeId))
                    return ForbiddenError("You do not have permission to manage field configuration");

                // The set removes capture fields that are already search fields, so each ID is
                // saved once whatever order the sources give.
                var fieldIds = new System.Collections.Generic.HashSet<Guid>();

                // Get existing search field IDs
                var existingSearch = new DocTypeDefaultAdminSearchFieldCollection();
                existingSearch.LoadCustom(docTypeId);
                foreach (var field in existingSearch)
                {
                    if (field.DocTypeFieldId.HasValue)
                        fieldIds.Add(field.DocTypeFieldId.Value);
                }

                // Add capture fields
                var captureFields = new ContentCentral.BusinessObjects.DocTypeFieldCollection();
                // Capture fields are the second source; those without an ID are skipped below.
                captureFields.LoadCaptureFieldsInOrder(docTypeId);
                foreach (var field in captureFields)
                {
                    if (field.Id.HasValue)
                        fieldIds.Add(field.Id.Value);
                }

                // Saves existing search fields plus all capture fields as one list.
                DocTypeDefaultAdminSearchFieldCollection.UpdateFields(docTypeId, fieldIds.ToList());

                return Success(new { message = "Template fields added to search fields" });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SEARCH_FIELDS_ADD_TEMPLATE_ERROR", ErrorCodes.GenericMessageFor("SEARCH_FIELDS_ADD_TEMPLATE_ERROR"));
            }
        }

        /// <summary>
        /// Build the URL of the signature definition editor for a document type, anchored to a
        /// document of that type which the caller is allowed to use as a layout sample.
        /// An optional signature definition identifier is validated against the document type
        /// and the caller's authority to edit it.
        /// </summary>
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/signature-definition-url")]
        public IHttpActionResult GetSignatureDefinitionEditorUrl(
            Guid docTypeId,
            string signatureDefinitionId = null,
            string returnUrl = null)
        {
            // Configuration exceptions get their own catch below and keep their code and message;
            // all other exceptions become a generic error.
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                bool isAdmin = user.IsAdministrator();
                bool hasPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    user.Id.Value,
                    AdminPermission.PermissionType.Catalogs);
                if (!hasPermission)
                    return ForbiddenError("You do not have permission to manage signature definitions");

                var docType = new DocType();
                // An unknown document type gives 404 before the per-document-type access check.
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                if (!HasCatalogAdminAccessToDocType(user, docType))
                    return ForbiddenError("You do not have permission to manage signature definitions");

                // Can throw ApprovalSignatureConfigurationException with code FORBIDDEN when the
                // caller may not view any document of this type; the catch below turns that into
                // 403.
                var candidateResult = FindAuthorizedSignatureBackdrop(user, docTypeId);
                Guid? documentId = candidateResult.Document?.Id;
                // Checked first because LimitReached can be true while no document was found;
                // otherwise the caller would be told to add a document that may already exist.
                if (candidateResult.LimitReached)
                    return Error("SIGNATURE_EDITOR_SAMPLE_SEARCH_LIMIT",
                        "No accessible layout sample was found within the newest 1,024 candidate documents. Capture a sample you can view, or ask a document-type administrator to make a recent sample available.");
                // Candidates existed but none passed the access checks, so the response is 403
                // rather than a request to add a document.
                if (!documentId.HasValue && candidateResult.HasCandidates)
                    return ForbiddenError("No accessible signature layout sample was found. Ask a document-type administrator to make a sample available.");
                // Reached only when no document of this type was found at all within the scan.
                if (!documentId.HasValue)
                    return Error("SIGNATURE_EDITOR_NEEDS_DOCUMENT",
                        "Add at least one document of this type before defining signature locations. The editor places signatures over an existing page.");

                Guid parsedDefinitionId = Guid.Empty;
                // True only for a non-empty value that parses and is not Guid.Empty. Null or an
                // empty string means a new definition.
                var hasDefinitionId = !string.IsNullOrEmpty(signatureDefinitionId)
                    && Guid.TryParse(signatureDefinitionId, out parsedDefinitionId)
                    && parsedDefinitionId != Guid.Empty;
                // A value that was supplied but is unusable, such as text that is not a Guid or
                // the all-zero Guid, is rejected instead of being treated as a new definition.
                if (!string.IsNullOrEmpty(signatureDefinitionId) && !hasDefinitionId)
                    return Error("INVALID_ID", "The signature definition identifier is invalid.");
                if (hasDefinitionId)
                {
                    var definition = new SignatureDefinition();
                    // The definition must exist and belong to this document type. A definition
                    // from another type gets the same error as a missing one.
                    if (!definition.LoadByPrimaryKey(parsedDefinitionId)
                        || definition.DocTypeId != docTypeId)
                        return Error("SIGNATURE_DEFINITION_INVALID",
                            "Select a signature definition for this document type.");
                    // Confirm the caller may edit this definition before handing out an editor URL.
                    ApprovalProcessSignatureConfiguration.EnsureDefinitionEditAuthority(user, parsedDefinitionId);
                }

                // IDs use the "D" format (hyphenated) so the editor page gets a consistent,
                // parseable form.
                var url = System.Web.VirtualPathUtility.ToAbsolute("~/SignatureDefinition.aspx")
                    + "?docTypeId=" + docTypeId.ToString("D")
                    + "&documentId=" + documentId.Value.ToString("D");
                if (hasDefinitionId)
                    url += "&definitionId=" + parsedDefinitionId.ToString("D");
                // The return URL is added only if normalization gives a non-null value. It is
                // URL-encoded so its own ? and & do not split the editor's query string.
                var safeReturnUrl = KeyValueUtility.NormalizeSafeReturnUrl(returnUrl);
                if (safeReturnUrl != null)
                    url += "&returnUrl=" + System.Web.HttpUtility.UrlEncode(safeReturnUrl);

                // isNewDefinition lets the client tell editing apart from creating, and documentId
                // names the sample page the editor uses.
                return Success(new
                {
                    url,
                    isNewDefinition = !hasDefinitionId,
                    documentId = documentId.Value.ToString(),
                    documentType = docType.Name ?? string.Empty
                });
            }
            catch (ApprovalSignatureConfigurationException ex)
            {
                // Not logged. FORBIDDEN maps to 403 and every other code to 400. C# requires this
                // catch to come before the general Exception catch.
                return Error(
                    ex.Code,
                    ex.Message,
                    ex.Code == "FORBIDDEN" ? HttpStatusCode.Forbidden : HttpStatusCode.BadRequest);
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SIGNATURE_EDITOR_URL_ERROR", ErrorCodes.GenericMessageFor("SIGNATURE_EDITOR_URL_ERROR"));
            }
        }

        // Sample selection, newest first, capped at 1,024 candidates (16 batches of 64) per request.
        // Each candidate must pass the limiting-field access policy and the signature backdrop check
        // before it is returned as a layout sample.
        private static SignatureBackdropResult FindAuthorizedSignatureBackdrop(User actor, Guid docTypeId)
        {
            // Starts with no document and both flags false. The caller reads these to pick its
            // error.
            var result = new SignatureBackdropResult();
            // The actor's combined permissions on the document type. The nulls leave the other
            // scope arguments unset.
            var catalogPermission = DocTypePermission.GetUnifiedPermissions(
                docTypeId,
                actor.Id.Value,
                null,
                null,
                null,
                null);
            // Comparing with true treats a null permission as no access.
            bool actorCanViewDocuments = catalogPermission.AllowDocView == true;
            var datatypeCreatorPermission = new DocTypePermission();
            // The creator-permission record must both load and allow viewing; if it fails to load,
            // viewing counts as not allowed.
            bool datatypeCreatorCanViewDocuments = datatypeCreatorPermission.LoadForCreatorByDocType(docTypeId)
                && datatypeCreatorPermission.AllowDocView == true;
            // The substitute set is built only when creator permission allows viewing; otherwise
            // it stays empty.
            var viaSubstitution = datatypeCreatorCanViewDocuments
                ? new HashSet<Guid>(UserSubstitute.GetUserIdsForWhichUserIsSubstitute(actor.Id.Value))
                : new HashSet<Guid>();
            // An actor without view rights needs creator view permission and at least one user
            // they substitute for; otherwise FORBIDDEN is thrown before any query runs.
            if (!actorCanViewDocuments)
            {
                if (!datatypeCreatorCanViewDocuments || viaSubstitution.Count == 0)
                    throw new ApprovalSignatureConfigurationException(
                        "FORBIDDEN",
                        "You need permission to view a document of this type before using it as a signature layout sample.");
            }

            // Keyset cursor taken from the last row of the previous batch. Both values are null on
            // the first pass.
            DateTime? cursorCreatedUtc = null;
            Guid? cursorDocumentId = null;
            const int batchSize = 64;
            const int maximumCandidateDocuments = 1024;
            // 1024 / 64 gives 16 batches at most per call.
            for (var scannedBatches = 0;
                scannedBatches < maximumCandidateDocuments / batchSize;
                scannedBatches++)
            {
                // A new collection and query on every pass, so filters from the previous batch are
                // not carried over.
                var documents = new DocumentCollection();
                var query = documents.Query;
                query.es.Top = batchSize;
                query.Where(query.DocTypeId == docTypeId);
                // Without their own view rights, actors only see documents created by users they
                // substitute for. The IDs are passed as strings.
                if (!actorCanViewDocuments)
                    query.Where(query.CreatedByUserId.In(viaSubstitution.Select(id => id.ToString()).ToArray()));
                // Matches the descending sort on (CreatedUtc, Id). For a last row (10:00, X), the
                // next batch takes rows before 10:00 or rows at 10:00 with Id below X, so ties on
                // time are neither repeated nor skipped.
                if (cursorCreatedUtc.HasValue)
                    query.Where(query.Or(
                        query.CreatedUtc.LessThan(cursorCreatedUtc.Value),
                        query.And(
                            query.CreatedUtc == cursorCreatedUtc.Value,
                            query.Id.LessThan(cursorDocumentId.Value))));
                query.OrderBy(query.CreatedUtc.Descending, query.Id.Descending);
                // An empty batch ends the search. If the first batch is empty, HasCandidates stays
                // false and the caller reports that a document is needed.
                if (!query.Load() || documents.Count == 0)
                    return result;
                // Set once any document of the type is seen, even if none of them passes the
                // checks later.
                result.HasCandidates = true;

                // The limiting-field policy runs once per batch. Only documents with both an Id
                // and a DocTypeId are offered to it.
                var allowedDocumentIds = DocumentLimitingFieldAccessPolicy.GetAllowedDocumentIds(
                    actor,
                    documents
                        .Where(d => d.Id.HasValue && d.DocTypeId.HasValue)
                        .Select(d => new DocumentLimitingFieldAccessPolicy.DocumentTarget(d.Id.Value, d.DocTypeId.Value)));
                // The first document in newest-first order that passes both the policy and the
                // backdrop check is returned.
                foreach (var document in documents)
                {
                    if (document.Id.HasValue
                        && allowedDocumentIds.Contains(document.Id.Value)
                        && SignaturesPresenter.CanUseSignatureBackdrop(actor, document, docTypeId))
                    {
                        result.Document = document;
                        return result;
                    }
                }
                // A batch shorter than 64 means there are no older rows, so the search ends
                // without setting LimitReached.
                if (documents.Count < batchSize)
                    return result;

                var lastDocument = documents[documents.Count - 1];
                // Without these values no cursor can be built, so the search stops and reports the
                // limit as reached.
                if (!lastDocument.CreatedUtc.HasValue || !lastDocument.Id.HasValue)
                {
                    result.LimitReached = true;
                    return result;
                }
                // The last row is the oldest in the batch, so it becomes the bound for the next
                // query.
                cursorCreatedUtc = lastDocument.CreatedUtc;
                cursorDocumentId = lastDocument.Id;
            }
            // All 16 full batches, 1,024 documents, were scanned without a usable sample.
            result.LimitReached = true;
            return result;
        }
    }
}
