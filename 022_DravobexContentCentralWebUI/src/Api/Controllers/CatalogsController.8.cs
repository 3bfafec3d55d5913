/*
 * Serves a read-only endpoint that gathers everything a client needs to edit how one document type
 * builds folder paths and file names. The handler first checks the caller and their rights. It
 * then loads the document type and its catalog, reads the type's fields, and reads its folder and
 * file build items in sorted order, filling in field names from a lookup built beforehand. It also
 * lists the enum values offered as item types, dropping field-based types when no selectable
 * fields exist, and returns everything as one response object.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class CatalogsController : ReactApiController
    {
        // ---------------------------------------------------------------
        // GET /api/react/catalogs/doctypes/{docTypeId}/folder-file-building
        // ---------------------------------------------------------------
        [HttpGet]
        [Route("doctypes/{docTypeId:guid}/folder-file-building")]
        public IHttpActionResult GetFolderFileBuilding(Guid docTypeId)
        {
            // The whole body sits in one try, so a failure in any of the loads below ends in the
            // same logged error response instead of escaping the action.
            try
            {
                // 1. Authenticate
                var user = GetCurrentUser();
                // Authentication is checked before any lookup, so an anonymous caller gets a 401
                // and never reaches the 404 branches below.
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // 2. Permission check: MANAGE_FOLDER_FILE_BUILD
                if (!user.IsAdministrator() &&
                    !AdminPermission.UserHasSpecifiedPermissions(
                        user.Id.Value,
                        AdminPermission.PermissionType.Catalogs))
                    return ForbiddenError("You do not have permission to view folder/file building settings");

                // 3. Load doc type
                var docType = new DocType();
                // The catalog is loaded after the document type because the response carries the
                // catalog's id, name and capture base path.
                if (!docType.LoadByPrimaryKey(docTypeId))
                    return NotFoundError("Document type not found");

                // 4. Validate doc type has a catalog
                if (!docType.CatalogId.HasValue)
                    return NotFoundError("Document type has no associated catalog");

                // 5. Load catalog
                var catalog = new Catalog();
                // The two 404 messages tell apart a type with no catalog id from one whose catalog
                // id matches no stored catalog.
                if (!catalog.LoadByPrimaryKey(docType.CatalogId.Value))
                    return NotFoundError("Associated catalog not found");

                // 6. Catalog admin access check
                if (!HasCatalogAdminAccessToDocType(user, docType))
                    return ForbiddenError("You do not have permission to view folder/file building settings");

                // 7. Load field collections
                var freeformFields = new DocTypeFieldCollection();
                // Fields of every line-item kind (Both) are loaded here, so the name lookup below
                // also resolves build items that point at line-item fields.
                freeformFields.LoadByDocTypeIdAndFieldType(
                    docTypeId,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.Both);

                // Maps each field id to its name, skipping fields without an id. A build item
                // whose field id is not in this map gets a null FieldName.
                var fieldNameMap = new Dictionary<Guid, string>();
                foreach (DocTypeField f in freeformFields)
                    if (f.Id.HasValue)
                        fieldNameMap[f.Id.Value] = f.Name;

                // This second query is limited to non-line-item fields, and only these are offered
                // to the client as selectable fields.
                var allFields = new DocTypeFieldCollection();
                allFields.LoadByDocTypeIdAndFieldType(
                    docTypeId,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.NonLineItem);

                // DataType falls back to an empty string, so the client never receives null there.
                var availableFields = new List<AvailableFieldResponse>();
                foreach (DocTypeField f in allFields)
                    if (f.Id.HasValue)
                        availableFields.Add(new AvailableFieldResponse
                        {
                            Id = f.Id.Value.ToString(),
                            Name = f.Name,
                            DataType = f.DataType ?? ""
                        });

                // Controls whether the Field item type is offered. For example, a type whose only
                // fields are line items yields an empty list here, so no Field option appears,
                // even though the name map is not empty.
                bool hasFields = availableFields.Count > 0;

                // 8. Load build items
                var folderBuildItems = new DocTypeFolderBuildItemCollection();
                // Items come back in storage order and are sorted by ItemOrder below.
                folderBuildItems.LoadCustom(docTypeId);

                var folderItems = new List<FolderBuildItemResponse>();
                // A null ItemOrder counts as 0, so unnumbered items sort first. OrderBy is stable,
                // so ties keep their loaded order. For example, orders null, 2, 1 come out as the
                // items numbered 0, 1, 2.
                foreach (DocTypeFolderBuildItem item in
                    System.Linq.Enumerable.OrderBy(
                        System.Linq.Enumerable.Cast<DocTypeFolderBuildItem>(folderBuildItems),
                        i => i.ItemOrder ?? 0))
                {
                    // ItemType carries the enum name and ItemTypeEnum its numeric value, so the
                    // client gets both forms. NumFieldSubfolderChars is passed through unchanged
                    // and exists only on folder items.
                    folderItems.Add(new FolderBuildItemResponse
                    {
                        Id = item.Id?.ToString(),
                        ItemType = item.ItemTypeEnum.ToString(),
                        ItemTypeEnum = (int)item.ItemTypeEnum,
                        DocTypeFieldId = item.DocTypeFieldId?.ToString(),
                        FieldName = item.DocTypeFieldId.HasValue &&
                                    fieldNameMap.ContainsKey(item.DocTypeFieldId.Value)
                                    ? fieldNameMap[item.DocTypeFieldId.Value]
                                    : null,
                        ItemText = item.ItemText ?? "",
                        ItemOrder = item.ItemOrder ?? 0,
                        NumFieldSubfolderChars = item.NumFieldSubfolderChars
                    });
                }

                // File build items go through the same load, sort and mapping as folder items,
                // without the subfolder character count.
                var fileBuildItems = new DocTypeFileBuildItemCollection();
                fileBuildItems.LoadCustom(docTypeId);

                var fileItems = new List<FileBuildItemResponse>();
                foreach (DocTypeFileBuildItem item in
                    System.Linq.Enumerable.OrderBy(
                        System.Linq.Enumerable.Cast<DocTypeFileBuildItem>(fileBuildItems),
                        i => i.ItemOrder ?? 0))
                {
                    fileItems.Add(new FileBuildItemResponse
                    {
                        Id = item.Id?.ToString(),
                        ItemType = item.ItemTypeEnum.ToString(),
                        ItemTypeEnum = (int)item.ItemTypeEnum,
                        DocTypeFieldId = item.DocTypeFieldId?.ToString(),
                        FieldName = item.DocTypeFieldId.HasValue &&
                                    fieldNameMap.ContainsKey(item.DocTypeFieldId.Value)
                                    ? fieldNameMap[item.DocTypeFieldId.Value]
                                    : null,
                        ItemText = item.ItemText ?? "",
                        ItemOrder = item.ItemOrder ?? 0
                    });
                }

                // 9. Available item types for dropdowns
                var folderItemTypes = new List<ItemTypeOptionResponse>();
                // Enum.GetValues yields values sorted by their underlying number, which sets the
                // dropdown order. Each label uses the localized text and falls back to the enum
                // name when that is null.
                foreach (DocTypeFolderBuildItemType t in Enum.GetValues(typeof(DocTypeFolderBuildItemType)))
                {
                    if (t == DocTypeFolderBuildItemType.Field) continue;
                    if (t == DocTypeFolderBuildItemType.Field && !hasFields) continue;
                    folderItemTypes.Add(new ItemTypeOptionResponse
                    {
                        Value = t.ToString(),
                        Label = t.ToLocalizedString<DocTypeFolderBuildItemType>() ?? t.ToString()
                    });
                }

                var fileItemTypes = new List<ItemTypeOptionResponse>();
                // File item types are listed the same way, and the Field type is offered only when
                // at least one non-line-item field exists.
                foreach (DocTypeFileBuildItemType t in Enum.GetValues(typeof(DocTypeFileBuildItemType)))
                {
                    if (t == DocTypeFileBuildItemType.Field && !hasFields) continue;
                    fileItemTypes.Add(new ItemTypeOptionResponse
                    {
                        Value = t.ToString(),
                        Label = t.ToLocalizedString<DocTypeFileBuildItemType>() ?? t.ToString()
                    });
                }

                // 10. Build and return response
                var response = new FolderFileBuildingResponse
                {
                    DocTypeId = docType.Id.Value.ToString(),
                    DocTypeName = docType.Name,
                    CatalogId = catalog.Id.Value.ToString(),
                    CatalogName = catalog.Name,
                    CaptureBasePath = catalog.CaptureBaseDestinationPath ?? "",
                    FolderBuildingEnabled = docType.FolderBuildingEnabled ?? false,
                    FileBuildingEnabled = docType.FileBuildingEnabled ?? false,
                    AllowUserToBypassFolderFileBuilding = docType.AllowUserToBypassFolderFileBuilding ?? false,
                    AllowUserToBypassForClipboardCut = docType.AllowUserToBypassFolderFileBuildingForClipboardCut ?? false,
                    FolderFileBuilderInvalidChar = docType.FolderFileBuilderInvalidChar ?? "_",
                    FolderEmptyFieldText = docType.FolderEmptyFieldText ?? "",
                    FolderBuildItems = folderItems,
                    FileBuildItems = fileItems,
                    AvailableFields = availableFields,
                    FolderItemTypes = folderItemTypes,
                    FileItemTypes = fileItemTypes
                };

                // In the response built above, unset flags default to false, the invalid-character
                // replacement defaults to "_", and texts and paths default to empty strings, so
                // none of these reach the client as null.
                return Success(response);
            }
            catch (Exception ex)
            {
                // The exception is logged in full, while the client gets only a fixed code, a
                // generic message and a 400 status.
                LogException(ex);
                return Error(
                    "FOLDER_FILE_BUILDING_LOAD_ERROR",
                    ErrorCodes.GenericMessageFor("FOLDER_FILE_BUILDING_LOAD_ERROR"),
                    HttpStatusCode.BadRequest,
                    null);
            }
        }
    }
}
