/*
 * Declares the shapes for reading and updating a DocType's folder and file building configuration.
 * The response returns both the configured build items and the option lists (available fields and
 * item types) an editor needs to change them. The update request sends replacement item lists
 * whose entries carry no Id, order or enum value, unlike the response items. Enable flags in the
 * request are nullable, so an omitted flag binds as null rather than false.
 */
using System.Net.Http;
using System.Web.Http;
using Dravobex.ContentCentral.WebUI.Api.Filters;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Response object for folder/file building configuration details.
    /// </summary>
    public class FolderFileBuildingResponse
    {
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string CaptureBasePath { get; set; }
        /// <summary>
        /// These settings are plain bools, so the response always reports a value for each,
        /// defaulting to false when unset.
        /// </summary>
        public bool FolderBuildingEnabled { get; set; }
        public bool FileBuildingEnabled { get; set; }
        public bool AllowUserToBypassFolderFileBuilding { get; set; }
        public bool AllowUserToBypassForClipboardCut { get; set; }
        /// <summary>
        /// The invalid-character and empty-field settings are free strings; the type sets no length
        /// or content rule.
        /// </summary>
        public string FolderFileBuilderInvalidChar { get; set; }
        public string FolderEmptyFieldText { get; set; }
        /// <summary>
        /// The item and option lists default to null unless the builder assigns them.
        /// </summary>
        public List<FolderBuildItemResponse> FolderBuildItems { get; set; }
        public List<FileBuildItemResponse> FileBuildItems { get; set; }
        public List<AvailableFieldResponse> AvailableFields { get; set; }
        public List<ItemTypeOptionResponse> FolderItemTypes { get; set; }
        public List<ItemTypeOptionResponse> FileItemTypes { get; set; }
    }

    /// <summary>
    /// Response object for a folder build item.
    /// </summary>
    public class FolderBuildItemResponse
    {
        public string Id { get; set; }
        /// <summary>
        /// ItemType as a string and ItemTypeEnum as an int both describe the item's kind; nothing
        /// here checks that they match.
        /// </summary>
        public string ItemType { get; set; }
        public int ItemTypeEnum { get; set; }
        public string DocTypeFieldId { get; set; }
        public string FieldName { get; set; }
        public string ItemText { get; set; }
        public int ItemOrder { get; set; }
        /// <summary>
        /// Only folder items carry NumFieldSubfolderChars, and it is nullable, so null stays
        /// distinct from 0.
        /// </summary>
        public int? NumFieldSubfolderChars { get; set; }
    }

    /// <summary>
    /// Response object for a file build item.
    /// </summary>
    public class FileBuildItemResponse
    {
        public string Id { get; set; }
        public string ItemType { get; set; }
        public int ItemTypeEnum { get; set; }
        public string DocTypeFieldId { get; set; }
        public string FieldName { get; set; }
        public string ItemText { get; set; }
        public int ItemOrder { get; set; }
    }

    /// <summary>
    /// Response object for an available doc type field.
    /// </summary>
    public class AvailableFieldResponse
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DataType { get; set; }
    }

    /// <summary>
    /// Response object for an item type option.
    /// </summary>
    public class ItemTypeOptionResponse
    {
        /// <summary>
        /// This has the same Value/Label shape as FieldLookupOptionItemResponse but is a separate
        /// type, so the two are not interchangeable in C#.
        /// </summary>
        public string Value { get; set; }
        public string Label { get; set; }
    }

    /// <summary>
    /// Request object for updating folder/file building configuration.
    /// </summary>
    public class UpdateFolderFileBuildingRequest
    {
        /// <summary>
        /// Nullable flags bind as null when a request omits them, which keeps "not sent" apart from
        /// false.
        /// </summary>
        public bool? FolderBuildingEnabled { get; set; }
        public bool? FileBuildingEnabled { get; set; }
        public bool? AllowUserToBypassFolderFileBuilding { get; set; }
        public bool? AllowUserToBypassForClipboardCut { get; set; }
        public string FolderFileBuilderInvalidChar { get; set; }
        public string FolderEmptyFieldText { get; set; }
        /// <summary>
        /// Request items have no ItemOrder, so list position is the only ordering the request
        /// conveys; a null list stays distinct from an empty one.
        /// </summary>
        public List<FolderBuildItemRequest> FolderBuildItems { get; set; }
        public List<FileBuildItemRequest> FileBuildItems { get; set; }
    }

    /// <summary>
    /// Request object for a folder build item.
    /// </summary>
    public class FolderBuildItemRequest
    {
        public string ItemType { get; set; }
        public string DocTypeFieldId { get; set; }
        public string ItemText { get; set; }
        /// <summary>
        /// NumFieldSubfolderChars is nullable and exists only on folder items, matching the
        /// response shapes.
        /// </summary>
        public int? NumFieldSubfolderChars { get; set; }
    }

    /// <summary>
    /// Request object for a file build item.
    /// </summary>
    public class FileBuildItemRequest
    {
        public string ItemType { get; set; }
        public string DocTypeFieldId { get; set; }
        public string ItemText { get; set; }
    }
}
