/*
 * Request and response shapes of the folder API. They cover catalogs, folders with their
 * permission flags, a page of folder contents and folder properties. They also carry the bodies
 * for creating, deleting, moving, renaming and updating a folder. Every id travels as a string.
 */
using System;
using System.Collections.Generic;

namespace Dravobex.ContentCentral.WebUI.Api.Models.Responses
{
	public class CatalogDto
	{
		public string Description { get; set; }
		public int DocumentCount { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
	}

	public class CreateFolderRequest
	{
		public string Name { get; set; }
		public string ParentId { get; set; }
	}

	public class DeleteFolderRequest
	{
		public string FolderId { get; set; }
	}

	public class DocTypeOptionDto
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}

	public class FolderAncestorDto
	{
		public bool HasChildren { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public string Path { get; set; }
	}

	/// <summary>
	/// One page of a folder: subfolders and documents, with PageIndex, PageSize and TotalCount for
	/// paging.
	/// </summary>
	public class FolderContentsDto
	{
		public DocumentDto[] Documents { get; set; }
		public string FolderId { get; set; }
		public FolderDto[] Folders { get; set; }
		public int PageIndex { get; set; }
		public int PageSize { get; set; }
		public int TotalCount { get; set; }
	}

	public class FolderDto
	{
		public string CatalogId { get; set; }
		public int DocumentCount { get; set; }
		public bool HasChildren { get; set; }
		public string Id { get; set; }
		public string Name { get; set; }
		public string ParentId { get; set; }
		public string Path { get; set; }
		/// <summary>
		/// Four separate flags, so each action can be allowed or denied on its own.
		/// </summary>
		public FolderPermissionsDto Permissions { get; set; }
	}

	public class FolderPermissionsDto
	{
		public bool CanCreate { get; set; }
		public bool CanDelete { get; set; }
		public bool CanRead { get; set; }
		public bool CanWrite { get; set; }
	}

	public class FolderPropertiesDto
	{
		public string AdminOnlyMessage { get; set; }
		public bool CanEdit { get; set; }
		public string CatalogId { get; set; }
		public string CatalogName { get; set; }
		public string DocTypeId { get; set; }
		public string DocTypeName { get; set; }
		/// <summary>
		/// The choices offered for DocTypeId, as id and name pairs.
		/// </summary>
		public List<DocTypeOptionDto> DocTypes { get; set; }
		public string FolderId { get; set; }
		public string FolderName { get; set; }
		public bool HideFolderIfNoViewPermission { get; set; }
		public bool InheritSettings { get; set; }
	}

	/// <summary>
	/// NewParentId names the destination parent as a string id.
	/// </summary>
	public class MoveFolderRequest
	{
		public string FolderId { get; set; }
		public string NewParentId { get; set; }
	}

	public class RenameFolderRequest
	{
		public string FolderId { get; set; }
		public string Name { get; set; }
	}

	public class UpdateFolderPropertiesRequest
	{
		/// <summary>
		/// Sent with the other settings in one body; the flags are plain bools, so an omitted flag
		/// binds as false.
		/// </summary>
		public bool ApplyToAllSubfolders { get; set; }
		public string DocTypeId { get; set; }
		public string FolderId { get; set; }
		public bool HideFolderIfNoViewPermission { get; set; }
		public bool InheritSettings { get; set; }
	}
}
