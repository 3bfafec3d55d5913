/*
 * Checks that the folder named in the encrypted form data can be removed, then removes it. The
 * constructor runs every check on each construction, for page loads and AJAX calls alike, and any
 * failure escapes as an exception. On a page load the constructor also fills the view with the
 * confirm-button form data and the folder name. Ajax_GetContent uses the state the checks leave
 * behind: it marks the folder record deleted if one was loaded, deletes the directory if present,
 * and returns script that hides the action box and reloads the page.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
	public class RemoveFolderPresenter : LocalUserControlMaterialDesignPresenter
	{
		#region Private Members

		private FolderInfo _folderInfo;
		private DocumentFolder _documentFolder;
		/// <summary>
		/// Set by the LoadByFolder result during checking. It guards both the workflow check, which
		/// reads _documentFolder.Id.Value, and the delete in Ajax_GetContent.
		/// </summary>
		private bool _docFolderLoaded;

		#endregion

		#region Constructor

		public RemoveFolderPresenter(RemoveFolderView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;

			InitializeAndVerifyFolderCanBeRemoved();

			if (!isAjax)
			{
				// ContentItemId.Value throws if the view has no content item id, so a page load
				// needs one.
				_localView.AdditionalFormDataOnConfirmButtonClick = KeyValueUtility.GetFormDataForFolderEdit(_folderInfo.FolderInfoEncrypted, _localView.ContentItemId.Value);
				_localView.ItemName = _folderInfo.LastFolder;
			}
		}

		#endregion
		
		#region Base Overrides

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			// scope.Complete is reached only if the record save and the directory delete both
			// succeed without throwing.
			using (DatabaseTransactionScope scope = new DatabaseTransactionScope())
			{
				if (_docFolderLoaded)
				{
					_documentFolder.MarkAsDeleted();
					_documentFolder.Save();
				}

				// The checks already required the directory to have no entries, so the
				// non-recursive Directory.Delete removes an empty directory. The Exists check
				// covers a record whose directory is already gone.
				if (Directory.Exists(_folderInfo.FullPath))
				{
					Directory.Delete(_folderInfo.FullPath);
				}

				scope.Complete();
			}


			return Core.Ajax_GetHideActionBoxScript()
					+ Core.Ajax_GetReloadCurrentPageScript();
		}

		#endregion
		
		#region Local Methods

		/// <summary>
		/// Initializes and verifies FolderInfo from _formData. Throws any errors encountered.
		/// </summary>
		private void InitializeAndVerifyFolderCanBeRemoved()
		{
			//  Check form data

			string encryptedFolderInfo = KeyValueUtility.GetEncryptedChildFolderInfoFromCollection(_formData);
			if (string.IsNullOrEmpty(encryptedFolderInfo))
			{
				throw new Exception(Properties.Resources.folderbrowser_removefolder_DeleteFolderFailedInvalidData);
			}

			//  Retrieve folder

			_folderInfo = FolderInfo.CreateFromEncrypted(encryptedFolderInfo);

			// The catalog root is rejected before the folder-root check and before any permission
			// or content checks run.
			if (_folderInfo.IsCatalogRoot)
			{
				throw new Exception(Properties.Resources.folderbrowser_removefolder_DeleteFolderFailedIsCatalog);
			}

			if (_folderInfo.IsFolderRoot)
			{
				throw new Exception(Properties.Resources.folderbrowser_removefolder_DeleteFolderFailedMultipleRoots);
			}

			//  Check permission

			if (!_currentUser.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocDelete", _folderInfo.CatalogId, false))
			{
				throw new Exception(Properties.Resources.folderbrowser_removefolder_DeleteFolderFailedNoPermission);
			}

			//  Check
			//   * sub-folders exist
			//   * documents exist

			bool hasSubFolders = false;

			if (DocumentFolderCollection.GetSubFolderCount(_folderInfo.FullPath, _folderInfo.FolderDepth) > 0)
			{
				hasSubFolders = true;
			}

			bool hasDocuments = false;

			_documentFolder = new DocumentFolder();
			// The assignment inside the condition stores whether a folder record was found.
			// Documents are checked only when one was.
			if (_docFolderLoaded = _documentFolder.LoadByFolder(_folderInfo.FullPath))
			{
				hasDocuments = _documentFolder.HasDocuments();
			}

			if (hasSubFolders || hasDocuments)
			{
				throw new Exception(Properties.Resources.folderbrowser_removefolder_DeleteFolderFailedSubItems);
			}

			//  Confirm there are no sub-folders on the server

			if (Directory.Exists(_folderInfo.FullPath) && Directory.GetFileSystemEntries(_folderInfo.FullPath).Length > 0)
			{
				throw new Exception(Properties.Resources.folderbrowser_removefolder_DeleteFolderFailedServerSubItems);
			}

			//  check for linked workflow triggers

			WorkflowActionCollection actionCol = new WorkflowActionCollection();
			// Short-circuiting keeps Id.Value from being read when no folder record was loaded.
			if (_docFolderLoaded && WorkflowActionCollection.GetCountByDocumentFolder(_documentFolder.Id.Value) > 0)
			{
				throw new Exception(Properties.Resources.folderbrowser_removefolder_DeleteFolderFailedWorkflowAction);
			}
		}

		#endregion
		
		#region View Access

		protected RemoveFolderView_I _localView { get; set; }

		#endregion
	}
}
