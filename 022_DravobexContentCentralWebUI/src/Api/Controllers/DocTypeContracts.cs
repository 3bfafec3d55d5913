/*
 * Data contracts for the document type endpoints: a paged list scoped to one catalog, a detail
 * view with folder and file building options and delete eligibility, the create and update bodies,
 * and the post-scan queue view with its one-field update body. The types only carry values; none
 * of them validates or computes anything.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public class DocTypeListResponse
    {
        public List<DocTypeListItemResponse> DocTypes { get; set; }

        public int TotalCount { get; set; }

        public int Page { get; set; }

        public int PageSize { get; set; }

        public int TotalPages { get; set; }

        /// <summary>
        /// The owning catalog's id and name travel with the page, so the list response names its
        /// catalog as well as its rows.
        /// </summary>
        public Guid CatalogId { get; set; }

        public string CatalogName { get; set; }
    }

    public class DocTypeListItemResponse
    {
        public Guid Id { get; set; }

        public Guid CatalogId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsDefault { get; set; }

        public int FieldCount { get; set; }

        public bool EnableThumbnails { get; set; }

        public bool FolderBuildingEnabled { get; set; }

        public bool FileBuildingEnabled { get; set; }
    }

    public class DocTypeDetailResponse
    {
        public Guid Id { get; set; }

        public Guid CatalogId { get; set; }

        public string CatalogName { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsDefault { get; set; }

        public bool EnableThumbnails { get; set; }

        public bool FolderBuildingEnabled { get; set; }

        public bool FileBuildingEnabled { get; set; }

        public string FolderEmptyFieldText { get; set; }

        public string FolderFileBuilderInvalidChar { get; set; }

        public bool AllowUserToBypassFolderFileBuilding { get; set; }

        public bool RequireReasonForAccess { get; set; }

        public int FieldCount { get; set; }

        public bool CanDelete { get; set; }

        public string CanDeleteReason { get; set; }
    }

    public class CreateDocTypeRequest
    {
        public string Name { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// The cloning source and the three flags are nullable, so a create request can omit them;
        /// this type does not say which defaults apply in that case.
        /// </summary>
        public Guid? CloneFromDocTypeId { get; set; }

        public bool? EnableThumbnails { get; set; }

        public bool? FolderBuildingEnabled { get; set; }

        public bool? FileBuildingEnabled { get; set; }
    }

    /// <summary>
    /// The switches are nullable booleans, so a null can mark a switch that was left unset, as
    /// distinct from false.
    /// </summary>
    public class UpdateDocTypeRequest
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public bool? EnableThumbnails { get; set; }

        public bool? FolderBuildingEnabled { get; set; }

        public bool? FileBuildingEnabled { get; set; }

        public string FolderEmptyFieldText { get; set; }

        public string FolderFileBuilderInvalidChar { get; set; }

        public bool? AllowUserToBypassFolderFileBuilding { get; set; }

        public bool? RequireReasonForAccess { get; set; }
    }

    /// <summary>
    /// Unlike the other contracts, this view uses string ids for the doc type, catalog and users,
    /// and nothing here requires SelectedUserId to appear among the Users entries.
    /// </summary>
    public class PostScanQueueResponse
    {
        public string DocTypeId { get; set; }

        public string DocTypeName { get; set; }

        public string DocTypeDescription { get; set; }

        public string CatalogId { get; set; }

        public string CatalogName { get; set; }

        public string CatalogDescription { get; set; }

        public string SelectedUserId { get; set; }

        public List<PostScanQueueUserItemResponse> Users { get; set; }
    }

    public class PostScanQueueUserItemResponse
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Carries only the chosen user's id, as a string, to match the string ids of the queue view.
    /// </summary>
    public class UpdatePostScanQueueRequest
    {
        public string UserId { get; set; }
    }
}
