/*
 * Serves the HTTP endpoints that read, create, update and delete a catalog's document types. Each
 * endpoint runs the same gate in order: resolve the current user (Unauthorized if none), require
 * administrator status or the global Catalogs admin permission, load the entity (NotFound), then
 * call HasCatalogAdminAccessToDocType or IsAdminOrCatalogAdminForCatalog for catalog-scoped
 * access. Only after that does it read or write data. Update and delete carry
 * FilingConfigurationLockFilter, while create takes FilingConfigurationLock itself, and only on
 * the clone path. Unexpected exceptions are logged and answered with an endpoint-specific code and
 * the message from ErrorCodes.GenericMessageFor, never ex.Message.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using System;
using System.Web.Http;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Controller for Catalog-related API endpoints.
    /// </summary>
    public partial class CatalogsController : ReactApiController
    {
        #region Document Type Endpoints

        /// <summary>
        /// Gets a single document type by ID with full configuration details.
        /// Requires Catalog Admin or Global Document Types permission.
        /// </summary>
        [System.Web.Http.HttpGet]
        [System.Web.Http.Route("doctypes/{id:guid}")]
        public IHttpActionResult GetDocType(Guid id)
        {
            // The try covers the permission checks as well, so a failure anywhere, including a
            // lookup, ends as DOCTYPE_ERROR.
            try
            {
                // Checked before any permission call, because the calls below cast user.Id to
                // Guid.
                var user = this.GetCurrentUser();
                if (user == null)
                    return this.UnauthorizedError("Unauthorized");

                // Kept in a variable because it both gates access here and is passed to
                // CanDeleteDocType below.
                bool isAdmin = user.IsAdministrator();
                if (!isAdmin && !AdminPermission.UserHasSpecifiedPermissions(
                        (Guid)user.Id,
                        AdminPermission.PermissionType.Catalogs))
                    return this.ForbiddenError("You do not have permission to view document types");

                var docType = new DocType();
                // LoadByPrimaryKey returns false when no row matches, and that becomes a 404
                // rather than an exception.
                if (!docType.LoadByPrimaryKey(id))
                    return this.NotFoundError("Document type not found");

                // Pre-load catalog for scoped access check and delete check
                if (!docType.CatalogId.HasValue)
                    return this.NotFoundError("Document type has no associated catalog");

                var catalog = new Catalog();
                // The catalog supplies CatalogName and the IsDefault comparison, and
                // CanDeleteDocType also receives it.
                if (!catalog.LoadByPrimaryKey(docType.CatalogId.Value))
                    return this.NotFoundError("Associated catalog not found");

                // The scoped check runs after both loads, so an unknown id returns NotFound before
                // Forbidden.
                if (!this.HasCatalogAdminAccessToDocType(user, docType))
                    return this.ForbiddenError("You do not have permission to view document types");

                // The out parameter carries the reason alongside the flag, so the response can
                // explain why deletion is unavailable.
                bool canDelete = this.CanDeleteDocType(docType, catalog, isAdmin, out string canDeleteReason);

                // Null settings become fixed defaults in the response: booleans become false, text
                // becomes "", and a missing invalid-character setting becomes "_". IsDefault is
                // true only when the catalog has a default and its id equals this one.
                var result = new DocTypeDetailResponse
                {
                    Id = docType.Id.Value,
                    CatalogId = docType.CatalogId.Value,
                    CatalogName = catalog.Name,
                    Name = docType.Name,
                    Description = docType.Description ?? "",
                    IsDefault = catalog.DefaultDocTypeId.HasValue && docType.Id.Value == catalog.DefaultDocTypeId.Value,
                    EnableThumbnails = docType.EnableThumbnails ?? false,
                    FolderBuildingEnabled = docType.FolderBuildingEnabled ?? false,
                    FileBuildingEnabled = docType.FileBuildingEnabled ?? false,
                    FolderEmptyFieldText = docType.FolderEmptyFieldText ?? "",
                    FolderFileBuilderInvalidChar = docType.FolderFileBuilderInvalidChar ?? "_",
                    AllowUserToBypassFolderFileBuilding = docType.AllowUserToBypassFolderFileBuilding ?? false,
                    RequireReasonForAccess = docType.RequireReasonForAccessInSearchAndFolderBrowser ?? false,
                    FieldCount = this.GetFieldCount(docType.Id.Value),
                    CanDelete = canDelete,
                    CanDeleteReason = canDeleteReason
                };

                return this.Success(result);
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                // The specific exception stays in the log; the client gets only the code and a
                // generic message.
                return this.Error("DOCTYPE_ERROR", ErrorCodes.GenericMessageFor("DOCTYPE_ERROR"));
            }
        }

        /// <summary>
        /// Creates a new document type for a catalog.
        /// Requires Catalog Admin permission for the catalog.
        /// If CloneFromDocTypeId is provided, clones the specified document type (fields, indexes, settings).
        /// </summary>
        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("{catalogId:guid}/doctypes")]
        public IHttpActionResult CreateDocType(Guid catalogId, [FromBody] CreateDocTypeRequest request)
        {
            // Every path, including validation, returns a result object; nothing throws to the
            // caller.
            try
            {
                var user = this.GetCurrentUser();
                if (user == null)
                    return this.UnauthorizedError("Unauthorized");

                // Check global permission first
                bool isAdmin = user.IsAdministrator();
                // Global permission is checked before the catalog is loaded, so a user without it
                // cannot tell whether a catalog id exists.
                bool hasGlobalPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    (Guid)user.Id,
                    AdminPermission.PermissionType.Catalogs);

                if (!hasGlobalPermission)
                    return this.ForbiddenError("You do not have permission to create document types");

                // Verify catalog exists
                var catalog = new Catalog();
                // The catalog must exist before the scoped check below, which takes its id.
                if (!catalog.LoadByPrimaryKey(catalogId))
                    return this.NotFoundError("Catalog not found");

                // Check catalog admin access
                if (!user.IsAdminOrCatalogAdminForCatalog(catalogId))
                    return this.ForbiddenError("You do not have permission to create document types");

                // Validate name
                if (string.IsNullOrWhiteSpace(request.Name))
                    return this.Error("VALIDATION_ERROR", "Document type name is required");

                // Length is measured on the untrimmed name, so surrounding spaces count toward
                // DocTypeNameMaxLength.
                if (request.Name.Length > DocTypeNameMaxLength)
                    return this.Error("VALIDATION_ERROR", $"Document type name must be {DocTypeNameMaxLength} characters or less");

                // Check for duplicate name in this catalog
                var existingDocType = new DocType();
                // A match returned by LoadByCatalogAndName within the target catalog blocks
                // creation with DUPLICATE_ERROR.
                if (existingDocType.LoadByCatalogAndName(catalogId, request.Name))
                    return this.Error("DUPLICATE_ERROR", "A document type with this name already exists in this catalog");

                // If CloneFromDocTypeId is provided, use CreateNewFromExisting which copies all settings, fields, indexes, etc.
                if (request.CloneFromDocTypeId.HasValue)
                {
                    var cloneFromDocType = new DocType();
                    // The source may belong to a different catalog than catalogId; only the
                    // caller's admin access to the source's own catalog is checked next.
                    if (!cloneFromDocType.LoadByPrimaryKey(request.CloneFromDocTypeId.Value))
                        return this.NotFoundError("Source document type not found");

                    // Without this check a caller could copy the fields and settings of a document
                    // type they cannot administer into a catalog they can.
                    if (!this.HasCatalogAdminAccessToDocType(user, cloneFromDocType))
                        return this.ForbiddenError("You do not have permission to clone this document type");

                    // The lock is keyed on the source document type and held for the whole copy;
                    // the using block disposes it on return or on an exception.
                    using (var filingConfigLock = FilingConfigurationLock.Acquire(request.CloneFromDocTypeId.Value))
                    {
                        // On this path only Name and Description come from the request, so
                        // EnableThumbnails and the building flags in the request are ignored.
                        var newDocType = DocType.CreateNewFromExisting(catalogId, request.CloneFromDocTypeId.Value, request.Name, request.Description ?? "");
                        return this.Success(new { Id = newDocType.Id.Value, message = "Document type created successfully" });
                    }
                }

                // Create without cloning, using default values
                var newDocType2 = new DocType();
                // AddNew starts a new row on the entity, and the property assignments below fill
                // it in.
                newDocType2.AddNew();
                newDocType2.CatalogId = catalogId;
                newDocType2.Name = request.Name;
                newDocType2.Description = request.Description ?? "";
                // An unspecified value defaults to true here, while GetDocType reports a stored
                // null as false.
                newDocType2.EnableThumbnails = request.EnableThumbnails ?? true;
                newDocType2.FolderBuildingEnabled = request.FolderBuildingEnabled ?? false;
                newDocType2.FileBuildingEnabled = request.FileBuildingEnabled ?? false;
                // Id.Value is read only after Save, in the response below.
                newDocType2.Save();

                return this.Success(new { Id = newDocType2.Id.Value, message = "Document type created successfully" });
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                return this.Error("CREATE_DOCTYPE_ERROR", ErrorCodes.GenericMessageFor("CREATE_DOCTYPE_ERROR"));
            }
        }

        /// <summary>
        /// Updates an existing document type.
        /// Requires Catalog Admin permission for the catalog containing the document type.
        /// </summary>
        [System.Web.Http.HttpPut]
        [System.Web.Http.Route("doctypes/{id:guid}")]
        [FilingConfigurationLockFilter]
        public IHttpActionResult UpdateDocType(Guid id, [FromBody] UpdateDocTypeRequest request)
        {
            // The FilingConfigurationLockFilter attribute on this action wraps it; nothing in the
            // body takes a lock itself.
            try
            {
                var user = this.GetCurrentUser();
                if (user == null)
                    return this.UnauthorizedError("Unauthorized");

                // Check global permission first
                bool isAdmin = user.IsAdministrator();
                // Same global gate as in CreateDocType, so administrators skip the permission
                // lookup.
                bool hasGlobalPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    (Guid)user.Id,
                    AdminPermission.PermissionType.Catalogs);

                if (!hasGlobalPermission)
                    return this.ForbiddenError("You do not have permission to update document types");

                // Verify document type exists
                var docType = new DocType();
                // The loaded row is both the source of CatalogId for the scoped check and the
                // object that Save writes back.
                if (!docType.LoadByPrimaryKey(id))
                    return this.NotFoundError("Document type not found");

                // Check catalog admin access
                if (!this.HasCatalogAdminAccessToDocType(user, docType))
                    return this.ForbiddenError("You do not have permission to update document types");

                // Validate name if provided and different
                if (!string.IsNullOrWhiteSpace(request.Name) && request.Name != docType.Name)
                {
                    // The rename branch runs only for a non-blank name that differs. A null or
                    // blank name leaves the name unchanged instead of failing, and resending the
                    // current name skips the duplicate check, which would otherwise find this same
                    // row.
                    if (request.Name.Length > DocTypeNameMaxLength)
                        return this.Error("VALIDATION_ERROR", $"Document type name must be {DocTypeNameMaxLength} characters or less");

                    // Check for duplicate name in this catalog
                    var existingDocType = new DocType();
                    // CatalogId.Value is used without a HasValue check; a null catalog id throws
                    // here and surfaces as UPDATE_DOCTYPE_ERROR.
                    if (existingDocType.LoadByCatalogAndName(docType.CatalogId.Value, request.Name))
                        return this.Error("DUPLICATE_ERROR", "A document type with this name already exists in this catalog");

                    // The change is only staged on the entity; nothing is written until Save.
                    docType.Name = request.Name;
                }

                // Update other fields if provided
                if (request.Description != null)
                    docType.Description = request.Description;

                // Nullable request fields follow patch semantics: null keeps the stored value, and
                // any supplied value, including false, overwrites it.
                if (request.EnableThumbnails.HasValue)
                    docType.EnableThumbnails = request.EnableThumbnails.Value;

                if (request.FolderBuildingEnabled.HasValue)
                    docType.FolderBuildingEnabled = request.FolderBuildingEnabled.Value;

                if (request.FileBuildingEnabled.HasValue)
                    docType.FileBuildingEnabled = request.FileBuildingEnabled.Value;

                // For strings only null means keep, so an empty string clears the stored text.
                if (request.FolderEmptyFieldText != null)
                    docType.FolderEmptyFieldText = request.FolderEmptyFieldText;

                // The replacement character is stored as given, with no length or content check
                // here.
                if (request.FolderFileBuilderInvalidChar != null)
                    docType.FolderFileBuilderInvalidChar = request.FolderFileBuilderInvalidChar;

                if (request.AllowUserToBypassFolderFileBuilding.HasValue)
                    docType.AllowUserToBypassFolderFileBuilding = request.AllowUserToBypassFolderFileBuilding.Value;

                if (request.RequireReasonForAccess.HasValue)
                    docType.RequireReasonForAccessInSearchAndFolderBrowser = request.RequireReasonForAccess.Value;

                // One Save writes the rename and every other staged change together.
                docType.Save();

                return this.Success(new { message = "Document type updated successfully" });
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                return this.Error("UPDATE_DOCTYPE_ERROR", ErrorCodes.GenericMessageFor("UPDATE_DOCTYPE_ERROR"));
            }
        }

        /// <summary>
        /// Deletes a document type.
        /// Cannot delete the default document type or one with associated documents.
        /// Requires Catalog Admin permission for the catalog containing the document type.
        /// </summary>
        [System.Web.Http.HttpDelete]
        [System.Web.Http.Route("doctypes/{id:guid}")]
        [FilingConfigurationLockFilter]
        public IHttpActionResult DeleteDocType(Guid id)
        {
            // ApprovalSignatureDependencyException is caught separately below; everything else
            // ends as DELETE_DOCTYPE_ERROR.
            try
            {
                var user = this.GetCurrentUser();
                if (user == null)
                    return this.UnauthorizedError("Unauthorized");

                // Check global permission first
                bool isAdmin = user.IsAdministrator();
                bool hasGlobalPermission = isAdmin || AdminPermission.UserHasSpecifiedPermissions(
                    (Guid)user.Id,
                    AdminPermission.PermissionType.Catalogs);

                if (!hasGlobalPermission)
                    return this.ForbiddenError("You do not have permission to delete document types");

                // Verify document type exists
                var docType = new DocType();
                // Loaded first because the scoped check, the default check and the delete all use
                // this row.
                if (!docType.LoadByPrimaryKey(id))
                    return this.NotFoundError("Document type not found");

                // Pre-load catalog for scoped access check and default check
                if (!docType.CatalogId.HasValue)
                    return this.NotFoundError("Document type has no associated catalog");

                var catalog = new Catalog();
                // The catalog is needed only to compare its DefaultDocTypeId with the id being
                // deleted.
                if (!catalog.LoadByPrimaryKey(docType.CatalogId.Value))
                    return this.NotFoundError("Associated catalog not found");

                // Check catalog admin access
                if (!this.HasCatalogAdminAccessToDocType(user, docType))
                    return this.ForbiddenError("You do not have permission to delete document types");

                // Check if this is the default document type
                if (catalog.DefaultDocTypeId.HasValue && catalog.DefaultDocTypeId.Value == id)
                {
                    // This is checked before the document count, so a default type that also has
                    // documents reports only this reason.
                    return this.Error("VALIDATION_ERROR", "Cannot delete the default document type. Please set a different default first.");
                }

                // Check if document type has documents
                int documentCount = this.GetDocTypeDocumentCount(id);
                // Any positive count blocks deletion, and the number is echoed back; for example,
                // 3 documents yields "Cannot delete document type with 3 documents…".
                if (documentCount > 0)
                {
                    return this.Error("VALIDATION_ERROR", $"Cannot delete document type with {documentCount} documents. Please delete or move all documents first.");
                }

                // Delete document type and all related data atomically
                using (var tx = new DatabaseTransactionScope())
                {
                    // Delete catalog-scoped integration records first
                    docType.DeleteAllIntegrationRecordsRelatedToDocType();
                    // MarkAsDeleted only flags the entity; the following Save issues the delete.
                    docType.MarkAsDeleted();
                    docType.Save();

                    // Reached only after the integration cleanup and the Save both succeed; an
                    // exception before it leaves the scope uncompleted when the using block
                    // disposes it.
                    tx.Complete();
                }

                return this.Success(new { message = "Document type deleted successfully" });
            }
            catch (ApprovalSignatureDependencyException ex)
            {
                // The exception's own message goes to the client and is not logged, unlike the
                // generic path. This catch must precede the Exception catch to be reachable.
                return this.Error("APPROVAL_SIGNATURE_DEPENDENCY", ex.Message);
            }
            catch (Exception ex)
            {
                this.LogException(ex);
                // Logged first, then answered with a fixed code and ErrorCodes' generic text.
                return this.Error("DELETE_DOCTYPE_ERROR", ErrorCodes.GenericMessageFor("DELETE_DOCTYPE_ERROR"));
            }
        }

        #endregion
    }
}
