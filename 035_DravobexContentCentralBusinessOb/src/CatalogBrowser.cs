/*
 * Decides whether a catalog folder is shown to a user by combining a check for visible files
 * beneath the folder with the view permissions of the folder's document type. Callers listing many
 * folders can precompute two path-keyed maps with BuildFolderAccessMap and
 * BuildFolderCreatorAccessMap. ShouldShowFolder uses those maps and falls back to per-folder
 * queries for any path missing from them. Folder entities and permissions are memoized in
 * caller-owned collections passed by ref, so reusing them across calls for one user avoids
 * repeated loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public class CatalogBrowser
	{
		/// <summary>
		/// Returns false when the visible-files check fails, or when the folder's document type
		/// hides it and neither creator nor doc-type view permission applies; every other path
		/// returns true. Both cache dictionaries must be non-null. Example: with TestFilesCreatedBy
		/// on, creator view allowed but no file created by the user under the path, the method
		/// falls through to the doc-type permission and hides the folder only if that denies view.
		/// </summary>
		public static bool ShouldShowFolder(string folderPath,
			ref DocumentFolderCollection subFoldersAndAllParentFolders,
			ref Dictionary<Guid, DocTypePermission> creatorPermissionCache,
			ref Dictionary<Guid, DocTypePermission> docTypePermissionCache,
			User currentUser,
			XmlKeyedSection.DocPropsSettings docPropSettings = null,
			XmlKeyedSection.FolderSettings folderSettings = null,
			bool? currentUserIsAdministrator = null,
			Dictionary<string, bool> folderAccessByPath = null,
			Dictionary<string, bool> folderCreatorAccessByPath = null,
			DocumentFolder currentFolderProperties = null)
		{
			Guid currentUserId = currentUser.Id.Value;

			if (docPropSettings == null)
				docPropSettings = new XmlKeyedSection.DocPropsSettings();

			if (docPropSettings.HideFolderWhenNoVisibleFilesWithin)
			{
				bool folderHasVisibleFiles;

				if (folderAccessByPath != null && folderAccessByPath.TryGetValue(folderPath, out folderHasVisibleFiles))
				{
					if (!folderHasVisibleFiles)
						return false;
				}
				else
				{
					// The limiting field id is used only when the feature is enabled; with no id,
					// isAdmin stays false and the short-circuit means IsAdministrator is never
					// called.
					Guid? globalFieldId = docPropSettings.EnableFieldForLimitingPermissions ? docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null;
					bool isAdmin = globalFieldId != null && (currentUserIsAdministrator ?? currentUser.IsAdministrator());

					if (!DocumentVersionFileCBCollection.UserCanAccessFolderWithGlobalLimitingIds(isAdmin, currentUser.Id, folderPath, globalFieldId, currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray()))
						return false;
				}
			}

			DocumentFolder folder = null;

			if (currentFolderProperties != null)
				folder = currentFolderProperties;
			else
				folder = GetFoldersFromCache(ref subFoldersAndAllParentFolders, folderPath, false, null, null).GetFolderEntityFromTree(folderPath);

			// Only folders tied to a document type and flagged to hide without view permission get
			// the permission checks; all others are shown.
			if (folder != null && folder.DocTypeId != null && folder.HideIfNoViewPermission.Value == true)
			{
				DocTypePermission creatorPermissions = GetCreatorPermissionFromCache(ref creatorPermissionCache, folder.DocTypeId.Value);

				if (folderSettings == null)
					folderSettings = new XmlKeyedSection.FolderSettings();

				// With TestFilesCreatedBy on, creator view permission counts only if the user
				// created a file somewhere under this folder, read from the precomputed map when
				// it has the path, otherwise queried recursively.
				if (folderSettings.TestFilesCreatedBy)
				{
					if (creatorPermissions.AllowDocView.Value)
					{
						bool foundCreatedUserId;

						if (folderCreatorAccessByPath != null && folderCreatorAccessByPath.TryGetValue(folderPath, out foundCreatedUserId))
						{
							if (foundCreatedUserId)
								return true;
						}
						else if (DocumentPathCollection.IsFileCreatorInDocumentsRecursive(folderPath, currentUserId))
						{
							return true;
						}
					}
				}
				else
				{
					if (creatorPermissions.AllowDocView.Value)
						return true;
				}

				// Reached only when creator permission did not grant view; the user's own doc-type
				// permission then decides.
				DocTypePermission docTypePermissions = GetDocTypePermissionFromCache(ref docTypePermissionCache, folder.DocTypeId.Value, currentUserId);
				if (docTypePermissions.AllowDocView.Value == false)
					return false;
			}

			return true;
		}

		public static Dictionary<string, bool> BuildFolderAccessMap(IList<string> folderPaths, User currentUser, XmlKeyedSection.DocPropsSettings docPropSettings = null, bool? currentUserIsAdministrator = null)
		{
			if (docPropSettings == null)
				docPropSettings = new XmlKeyedSection.DocPropsSettings();

			// Returns null when the hide-empty-folders setting is off, since ShouldShowFolder
			// skips that check entirely in that case.
			if (!docPropSettings.HideFolderWhenNoVisibleFilesWithin)
				return null;

			Guid? globalFieldId = docPropSettings.EnableFieldForLimitingPermissions ? docPropSettings.GlobalDocTypeFieldIdForLimitingPermissions : null;
			bool isAdmin = globalFieldId != null && (currentUserIsAdministrator ?? currentUser.IsAdministrator());

			return DocumentVersionFileCBCollection.UserCanAccessFoldersWithGlobalLimitingIds(isAdmin, currentUser.Id, folderPaths, globalFieldId, currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray());
		}

		public static Dictionary<string, bool> BuildFolderCreatorAccessMap(IList<string> folderPaths, User currentUser, XmlKeyedSection.FolderSettings folderSettings = null)
		{
			if (folderSettings == null)
				folderSettings = new XmlKeyedSection.FolderSettings();

			if (!folderSettings.TestFilesCreatedBy)
				return null;

			return DocumentPathCollection.AreFileCreatorsInFoldersRecursive(folderPaths, currentUser.Id.Value);
		}

		/// <summary>
		/// Loads the folder collection only when the ref is null and stores it back through the
		/// ref; later calls return it unchanged whatever path is passed, so path and paging matter
		/// only for that first load. Unlimited depth drops paging.
		/// </summary>
		public static DocumentFolderCollection GetFoldersFromCache(ref DocumentFolderCollection subFoldersAndAllParentFolders, string folderToUseIfLoadIsNeeded, bool unlimitedDepth, int? pageNumber, int? pageSize)
		{
			if (subFoldersAndAllParentFolders == null)
			{
				if (unlimitedDepth)
				{
					pageNumber = null;
					pageSize = null;
				}

				subFoldersAndAllParentFolders = DocumentFolderCollection.GetSubFolderAndAllParentFolderEntities(folderToUseIfLoadIsNeeded, unlimitedDepth, pageNumber, pageSize);
			}

			return subFoldersAndAllParentFolders;
		}

		/// <summary>
		/// Entries are keyed by document type alone, so one dictionary must serve only a single
		/// user id.
		/// </summary>
		public static DocTypePermission GetDocTypePermissionFromCache(ref Dictionary<Guid, DocTypePermission> docTypePermissionCache, Guid docTypeId, Guid currentUserId)
		{
			if (docTypePermissionCache.ContainsKey(docTypeId))
				return docTypePermissionCache[docTypeId];

			DocTypePermission docTypePermissions = DocTypePermission.GetUnifiedPermissions(docTypeId, currentUserId);

			docTypePermissionCache.Add(docTypeId, docTypePermissions);

			return docTypePermissions;
		}

		public static DocTypePermission GetCreatorPermissionFromCache(ref Dictionary<Guid, DocTypePermission> creatorPermissionCache, Guid docTypeId)
		{
			if (creatorPermissionCache.ContainsKey(docTypeId))
				return creatorPermissionCache[docTypeId];

			DocTypePermission docTypePermissions = new DocTypePermission();
			// If loading creator permissions fails, all permissions are cleared so creator view is
			// denied; that result is cached too and not retried.
			if (!docTypePermissions.LoadForCreatorByDocType(docTypeId))
				docTypePermissions.ClearAllPermissions();

			creatorPermissionCache.Add(docTypeId, docTypePermissions);

			return docTypePermissions;
		}
	}

}
