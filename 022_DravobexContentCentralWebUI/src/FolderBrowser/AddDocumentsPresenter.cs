using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.AppCode.JavaScript;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
	/// <summary>
	/// Presenter for the add-documents action box: resolves the target folder, checks add
	/// permission, opens a drag-and-drop upload session and fills the document type list.
	/// </summary>
	public class AddDocumentsPresenter : LocalUserControlMaterialDesignPresenter
	{
		#region Private Members

		private FolderInfo _folderInfo;
		private DragDrop _dragDropSession;

		#endregion
		
		#region Constructor

		public AddDocumentsPresenter(AddDocumentsView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;

			// Any failure during setup is turned into a script that closes the action box and
			// shows the message, so the view renders no partial content.
			try
			{
				Initialize();

				if (!isAjax)
				{
					SetupPage();
				}
			}
			catch (Exception e)
			{
				_localView.EmitScriptInsteadOfRendering = HtmlHelper.GetScriptElementAsString(Core.Ajax_GetHideActionBoxString() + Core.Ajax_GetShowExceptionMessageBoxScriptContent(e.Message, ""));
			}
		}

		#endregion

		#region Initalization

		private void Initialize()
		{
			//  retrieve encrypted parent folder from the formdata collection. if null or empty, error
			string encryptedParentFolderInfo = KeyValueUtility.GetEncryptedParentFolderInfoFromCollection(_formData);
			// The encrypted parent folder is the only way the target folder is identified; without
			// it nothing below can run.
			if (string.IsNullOrEmpty(encryptedParentFolderInfo))
			{
				throw new Exception(Properties.Resources.exception_CannotLoadFolder);
			}

			//  try to reload folder info. if it fails, error
			try
			{
				// Any failure to decode the folder is reported with the same message as a missing
				// value.
				_folderInfo = FolderInfo.CreateFromEncrypted(encryptedParentFolderInfo);
			}
			catch
			{
				throw new Exception(Properties.Resources.exception_CannotLoadFolder);
			}

			//  if user does not have permission, error
			if (!_currentUser.HasSpecifiedPermissionForAnyDocTypeInCatalog("AllowDocAdd", _folderInfo.CatalogId, false))
			{
				throw new Exception(Properties.Resources.folderbrowser_adddocuments_NoPermission);
			}

			// The upload session carries the encrypted folder in its query string so the upload
			// handler can find the target folder; it is saved before the settings script refers to
			// it.
			_dragDropSession = new DragDrop();
			_dragDropSession.UploadQueryString = "?fi=" + HttpUtility.UrlEncode(encryptedParentFolderInfo);
			_dragDropSession.Save();
		}

		private void SetupPage()
		{
			// Rows are name then id as a string; column 1 is parsed back into a Guid further down.
			DataTable docTypeDataTable = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();

			DocumentFolder docFolder = new DocumentFolder();
			docFolder.LoadByFolder(_folderInfo.FullPath);
			DocumentFolder effectiveProperties = docFolder.GetEffectiveFolderProperties();

			Guid selectedId;

			// A folder whose effective properties fix a doc type offers only that type, and the
			// user must still hold add permission for it.
			if (effectiveProperties.DocTypeId != null)
			{
				//  only show the doc type from the effective properties and set it as selected
				DocTypePermission docTypePermission = DocTypePermission.GetUnifiedPermissions(effectiveProperties.DocTypeId.Value, _currentUser.Id.Value);
				if (!docTypePermission.AllowDocAdd.Value)
				{
					throw new Exception(Properties.Resources.folderbrowser_adddocuments_NoPermission);
				}
				docTypeDataTable.Rows.Add(new object[]
				{
					effectiveProperties.UpToDocTypeByDocTypeId.Name,
					effectiveProperties.DocTypeId.Value.ToString()
				});
			}
			else
			{
				//  load all doc types for this catalog that the user has permission to use. sort them alphabetically, then
				//  retrieve the default doc type for this user/catalog combo and move that item to the top of the data table
				DocTypeCollection docTypes = new DocTypeCollection();
				docTypes.LoadByCatalogAndSpecifiedPermission(_folderInfo.CatalogId, _currentUser, "AllowDocAdd", false);

				UserDefaultDocType userDefaultDocType = new UserDefaultDocType();
				// The default only counts when it is also in the permitted list loaded above.
				bool defaultExists = userDefaultDocType.LoadByCatalog(_currentUser.Id.Value, _folderInfo.CatalogId);

				foreach (DocType docType in docTypes)
				{
					// The Rows.Count check means a default met as the very first type is appended
					// normally, which still leaves it at the top. Example: types A, B, C with
					// default C gives C, A, B.
					if (defaultExists && docType.Id.Value == userDefaultDocType.DocTypeId.Value && docTypeDataTable.Rows.Count > 0)
					{
						DataRow newRow = docTypeDataTable.NewRow();
						newRow[0] = docType.Name;
						newRow[1] = docType.Id.Value.ToString();
						docTypeDataTable.Rows.InsertAt(newRow, 0);
					}
					else
					{
						docTypeDataTable.Rows.Add(new object[]
						{
							docType.Name,
							docType.Id.Value.ToString()
						});
					}
				}
			}

			// Row 0 is the fixed type or the user's default if present, otherwise the first
			// permitted type. An empty table (no permitted types) throws here and is reported by
			// the constructor's handler.
			selectedId = new Guid((string) docTypeDataTable.Rows[0][1]);

			_localView.DocTypeDataSource = new OnDemandComboBox2dDataTableDataSource(docTypeDataTable);
			_localView.SelectedDocType = selectedId;
			_localView.DragAndDropSettingsJavaScript = GetDragAndDropUploadSettingsScript(selectedId);
		}

		private string GetDragAndDropUploadSettingsScript(Guid selectedDocTypeId)
		{
			return DragAndDropHelper.GetDragAndDropUploadSettingsScript(DragDropUploadType.Full,
				_dragDropSession,
				"folderbrowser_AddDocuments_DragAndDropFullAttributes",
				"folderbrowser_AddDocuments_DragAndDropFullParameters",
				"folderbrowser_action_adddocuments_uploadFailed(jqXHR.responseText);",
				@Core.Ajax_GetHideActionBoxString() + Core.Ajax_GetReloadCurrentPageFunctionString(),
				_currentUser.Id.Value,
				selectedDocTypeId);
		}

		#endregion

		#region Base Overrides

		/// <summary>
		/// Called after the doc type changes: rebuilds the upload settings for the new type, then
		/// starts the upload.
		/// </summary>
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			//  This function is called after the doc type has been changed. The only reason this function
			//  is here is to simply rewire the drag-and-drop input.

			string script = GetDragAndDropUploadSettingsScript(_localView.SelectedDocType.Value)
				+ HtmlHelper.GetScriptElementAsString("folderbrowser_action_adddocuments_startUpload();");

			return script;
		}

		#endregion
		
		#region View Access

		private AddDocumentsView_I _localView { get; set; }

		#endregion
	}
}
