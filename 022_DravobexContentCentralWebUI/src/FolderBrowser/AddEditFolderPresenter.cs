/*
 * Validates and carries out folder creation and folder renaming for the folder browser. The
 * constructor decrypts the parent folder from the form data; an encrypted child folder in the same
 * data means rename mode. On the initial render it sets the title, pre-fills the current name and
 * checks permissions; on AJAX it only keeps the parent for Ajax_GetContent, which creates or
 * renames and returns script that hides the action box and reloads the page. A constructor
 * exception becomes script that hides the box and shows the message, and the view emits that
 * instead of its markup.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.NetExt.IO;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
	public class AddEditFolderPresenter : Dravobex.ContentCentral.WebUI.MaterialDesign.Base.LocalUserControlMaterialDesignPresenter
	{
		/// <summary>
		/// Decrypted parent folder, set in the constructor and used by AddNewItem as the location
		/// of the new folder.
		/// </summary>
		private FolderInfo _parentFolderInfo;

		private AddEditFolderView_I _localView
		{
			get;
			set;
		}

		public AddEditFolderPresenter(AddEditFolderView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;

			try
			{
				string encryptedIncomingCurrentFolderData = KeyValueUtility.GetEncryptedChildFolderInfoFromCollection(formData);
				// A non-empty encrypted child folder marks a rename of that folder; without it a
				// new child of the parent is created.
				bool isEditing = !string.IsNullOrEmpty(encryptedIncomingCurrentFolderData);

				string encryptedIncomingParentFolderData = KeyValueUtility.GetEncryptedParentFolderInfoFromCollection(_formData);
				// Both modes need the parent folder, so its absence fails with the message for the
				// current mode.
				if (string.IsNullOrEmpty(encryptedIncomingParentFolderData))
				{
					throw new Exception(isEditing
						? Properties.Resources.folderbrowser_addedit_RenameFolderFailedInvalidData
						: Properties.Resources.folderbrowser_addedit_CreateFolderFailedInvalidData);
				}

				_parentFolderInfo = FolderInfo.CreateFromEncrypted(encryptedIncomingParentFolderData);

				if (!isAjax)
				{
					_localView.IsEditing = isEditing;

					if (isEditing)
					{
						// This value ends up inside the submit button's client click call built in
						// the view's OnLoad.
						_localView.AdditionalFormDataOnConfirmButtonClick = KeyValueUtility.GetFormDataForFolderEdit(encryptedIncomingCurrentFolderData, _localView.ContentItemId.Value);
						ManageCurrentItem(encryptedIncomingCurrentFolderData);
					}
					else
					{
						// Checking in create mode up front shows a user without rights the error
						// instead of the form; AddNewItem checks again on save.
						FolderBrowserHelper.EnsureCreateFolderPermission(_parentFolderInfo, _currentUser);
					}
				}
			}
			catch (Exception ex)
			{
				// Constructor errors are not rethrown; the view writes this script in place of its
				// markup.
				_localView.EmitScriptInsteadOfRendering = HtmlHelper.GetScriptElementAsString(Core.Ajax_GetHideActionBoxString()
					+ Core.Ajax_GetShowExceptionMessageBoxScriptContent(ex.Message, ""));
			}
		}

		private void ManageCurrentItem(string folderDataPath)
		{
			FolderInfo currentFolderInfo;
			try
			{
				// Any decryption failure is replaced by the generic cannot-load message;
				// permission check and name prefill happen only after a successful decrypt.
				currentFolderInfo = FolderInfo.CreateFromEncrypted(folderDataPath);
			}
			catch
			{
				throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.exception_CannotLoadFolder);
			}
			FolderBrowserHelper.EnsureUpdateFolderPermission(currentFolderInfo, _currentUser);
			_localView.FolderName = currentFolderInfo.LastFolder;
		}

		private void AddNewItem()
		{
			string folderName = _localView.FolderName.Trim();

			FolderBrowserHelper.EnsureCreateFolderPermission(_parentFolderInfo, _currentUser);

			// This is the catalog-level condition FolderBrowserPresenter uses; no folder can be
			// created there.
			if (_parentFolderInfo.IsCatalogRoot && !_parentFolderInfo.IsFolderRoot)
			{
				throw new Exception(Properties.Resources.folderbrowser_addedit_CreateFolderFailedMultipleRoots);
			}

			if (folderName.Length < 1)
			{
				throw new Exception(Properties.Resources.folderbrowser_addedit_CreateFolderFailedNameEmpty);
			}

			// Invalid file-name characters become underscores, e.g. "a/b" becomes "a_b" on
			// Windows.
			folderName = ToFolderSegment(folderName);
			// Names made only of dots, such as "." or "..", are rejected because they would refer
			// to the current or parent directory.
			if (folderName.Trim('.').Length < 1)
			{
				throw new Exception(Properties.Resources.folderbrowser_addedit_CreateFolderFailedInvalidData);
			}

			// FullPath always ends with a backslash, so Combine appends the segment directly:
			// C:\Docs\ with New gives C:\Docs\New.
			string fullFolderPath = Path.Combine(_parentFolderInfo.FullPath, folderName);
			DocumentFolder documentFolder = new DocumentFolder();
			// The duplicate check runs against the database record before anything is written.
			if (documentFolder.LoadByFolder(fullFolderPath))
			{
				throw new Exception(Properties.Resources.folderbrowser_addedit_FolderAlreadyExists);
			}

			// Rows for the folder and any missing parents are written inside the scope; if
			// CreateDirectory throws, Complete is never called.
			using (DatabaseTransactionScope ts = new DatabaseTransactionScope())
			{
				DocumentFolder.AddFolderAndParents(fullFolderPath, null);
				if (!Directory.Exists(fullFolderPath))
				{
					Directory.CreateDirectory(fullFolderPath);
				}
				ts.Complete();
			}
		}

		private void UpdateExistingItem(string folderDataPath)
		{
			// A null name becomes empty and is then rejected as an empty name.
			string folderName = _localView.FolderName ?? "";

			if (string.IsNullOrEmpty(folderDataPath))
			{
				throw new Exception(Properties.Resources.folderbrowser_addedit_RenameFolderFailedInvalidData);
			}

			FolderInfo currentFolderInfo = FolderInfo.CreateFromEncrypted(folderDataPath);
			FolderBrowserHelper.EnsureUpdateFolderPermission(currentFolderInfo, _currentUser);

			// Catalog roots and folder roots cannot be renamed; each case has its own message.
			if (currentFolderInfo.IsCatalogRoot)
			{
				throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.folderbrowser_addedit_RenameFolderFailedIsCatalog);
			}
			if (currentFolderInfo.IsFolderRoot)
			{
				throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.folderbrowser_addedit_RenameFolderFailedMultipleRoots);
			}

			folderName = folderName.Trim();

			if (folderName.Length < 1)
			{
				throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.folderbrowser_addedit_RenameFolderFailedNameEmpty);
			}

			folderName = ToFolderSegment(folderName);
			if (folderName.Trim('.').Length < 1)
			{
				throw new Exception(Properties.Resources.folderbrowser_addedit_RenameFolderFailedInvalidData);
			}

			// Only the last segment is replaced: the trailing separator is trimmed, the parent
			// directory from FilePath.GetDirectory is joined with the new name, and the trimmed
			// path itself is used if that returns null.
			string currentName = currentFolderInfo.FullPath.TrimEnd(new char[] { '\\', '/' });
			string newName = Path.Combine((FilePath.GetDirectory(currentName) ?? currentName), folderName);

			DocumentFolder dfNewName = new BusinessObjects.DocumentFolder();
			// A rename that only changes case skips the existence check, so renaming Docs to DOCS
			// does not find itself as a duplicate.
			if ((currentFolderInfo.LastFolder.ToLowerInvariant() != folderName.ToLowerInvariant())
				&& dfNewName.LoadByFolder(newName))
			{
				throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.folderbrowser_addedit_FolderAlreadyExists);
			}

			DocumentFolderCollection.RenameFolder(currentFolderInfo.FullPath, newName);
		}

		/// <summary>
		/// Replaces every character reported by Path.GetInvalidFileNameChars for the current
		/// platform with '_'.
		/// </summary>
		private static string ToFolderSegment(string folderName)
		{
			foreach (char c in Path.GetInvalidFileNameChars())
			{
				folderName = folderName.Replace(c, '_');
			}
			return folderName;
		}

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			// The mode is decided again from the posted data; exceptions from either branch are
			// not caught here and reach the AJAX caller.
			string encryptedIncomingCurrentFolderData = KeyValueUtility.GetEncryptedChildFolderInfoFromCollection(_formData);
			if (string.IsNullOrEmpty(encryptedIncomingCurrentFolderData))
			{
				AddNewItem();
			}
			else
			{
				UpdateExistingItem(encryptedIncomingCurrentFolderData);
			}
			// On success the action box closes and the page reloads so the listing shows the
			// change.
			return Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetHideActionBoxScript()
				+ Dravobex.ASPNET.Controls.MaterialDesign.Components.Core.Ajax_GetReloadCurrentPageScript();
		}
	}
}
