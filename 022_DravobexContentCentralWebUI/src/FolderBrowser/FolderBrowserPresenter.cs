/*
 * Prepares the folder browser page. On a normal load it follows a matching quicklink redirect,
 * decrypts the requested folder, builds a linked breadcrumb title after checking the catalog is
 * visible to the user, chooses the infobar actions, sets up drag-and-drop upload inside folders,
 * and adds the first page of content cards with file and folder totals. Without folder data the
 * page lists catalogs. AJAX instances skip all of this, and Ajax_GetNextPage rebuilds the data
 * source from posted data to return one page of cards. Constructor errors are logged and shown
 * through the view.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Web;
using Dravobex.ASPNET.Controls;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.AppCode.JavaScript;
using Dravobex.ContentCentral.WebUI.FolderBrowser;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.NetExt.IO;

namespace Dravobex.ContentCentral.WebUI.FolderBrowser
{
	public class FolderBrowserPresenter : Dravobex.ContentCentral.WebUI.MaterialDesign.Base.LocalMaterialDesignPresenter
	{
		/// <summary>
		/// Set by BuildDragDropArea; stays null at catalog level or when dropping is not allowed.
		/// </summary>
		private Dravobex.ContentCentral.BusinessObjects.DragDrop _dragDropSession;

		private FolderBrowserView_I _localView
		{
			get;
			set;
		}

		public FolderBrowserPresenter(FolderBrowserView_I view, NameValueCollection formData = null, bool isAjax = false) : base(view, formData, isAjax)
		{
			_localView = view;
			try
			{
				string encryptedFolderData = KeyValueUtility.GetEncryptedParentFolderInfoFromCollection(formData);
				// AJAX instances only need the base state; paging goes through Ajax_GetNextPage.
				if (isAjax)
				{
					return;
				}
				string quicklinkUrl = null;
				if (Quicklinks.EvaluateForCatalogBrowserAndOutputRedirectUrl(this._currentUser, out quicklinkUrl))
				{
					// Redirect with false does not end the response, so CompleteRequest skips the
					// rest of the pipeline and return stops page setup.
					this._localView.GetPage().Response.Redirect(quicklinkUrl, false);
					HttpContext.Current.ApplicationInstance.CompleteRequest();
					return;
				}
				FolderInfo fi = null;
				bool isCatalogLevel;
				// No folder data means the top level listing catalogs, where the add-content
				// button is hidden.
				if (string.IsNullOrEmpty(encryptedFolderData))
				{
					_localView.ContentAddButtonIsVisible = false;
					_localView.Toolbar_Title = Dravobex.ContentCentral.WebUI.Properties.Resources.md_ToolBar_Title_FolderBrowser;
					isCatalogLevel = true;
				}
				else
				{
					fi = FolderInfo.CreateFromEncrypted(encryptedFolderData);
					string toolbarTitle;
					// A folder whose catalog the user cannot see sends them back to the top level;
					// Redirect with true ends the response.
					if (!this.VerifyPermissionsAndOutputToolbarTitleFromDeepestFolderInfo(fi, out toolbarTitle))
					{
						HttpContext.Current.Response.Redirect("~/FolderBrowser/FolderBrowser.aspx", true);
						return;
					}
					_localView.Toolbar_Title = toolbarTitle;
					// A catalog root that is not also a folder root is shown as catalog level.
					isCatalogLevel = fi.IsCatalogRoot && !fi.IsFolderRoot;
				}
				// At catalog level only export is switched on; inside folders copy, cut and paste
				// are switched on and drop upload may be set up. Flags not set here stay as the
				// view has them.
				if (isCatalogLevel)
				{
					_localView.Infobar_EnableFilter = false;
					_localView.Infobar_EnableSort = false;
					_localView.Infobar_EnableSelectAllNone = false;
					_localView.Infobar_EnableExportResults = true;
					_localView.Infobar_EnableDownload = false;
				}
				else
				{
					_localView.Infobar_EnableCopy = true;
					_localView.Infobar_EnableCut = true;
					_localView.Infobar_EnablePaste = true;
					BuildDragDropArea(fi);
				}
				// Totals come from the same data source that builds the first page.
				ContentCardCollectionFolderBrowserDataSource dataSource = GetContentCardCollectionDataSource();
				int totalFiles = dataSource.GetTotalFiles();
				int totalFolders = dataSource.GetTotalFolders();
				IContentCardCollection output = GetContentCardCollection(dataSource, _initialPageNumber);
				_localView.AddContentCardCollectionToContent(output);
				_localView.Infobar_TotalFiles = totalFiles;
				_localView.Infobar_TotalFolders = totalFolders;
			}
			catch (Exception ex)
			{
				_localView.LogAndShowException(ex);
			}
		}

		private void BuildDragDropArea(FolderInfo fi)
		{
			Guid defaultDocTypeId;
			// Returns without a session when drag-and-drop is not allowed for this folder and
			// user; otherwise yields the default document type for uploads.
			if (!DragAndDropHelper.GetDefaultDocTypeIdAndReturnIfIsDragAndDropAllowed(fi, _currentUser.Id.Value, out defaultDocTypeId))
			{
				return;
			}
			_dragDropSession = new DragDrop();
			// The upload URL carries the encrypted folder, URL-encoded so it survives inside a
			// query string.
			_dragDropSession.UploadQueryString = "?fi=" + HttpUtility.UrlEncode(fi.FolderInfoEncrypted);
			// The session is saved before the script is built, and the script builder receives it.
			_dragDropSession.Save();
			// On failure the client calls folderbrowser_uploadFailed with the response text; on
			// success it hides the action box and reloads the page.
			string text = DragAndDropHelper.GetDragAndDropUploadSettingsScript(DragDropUploadType.Full, _dragDropSession, "folderbrowser_DragAndDropFullAttributes", "folderbrowser_DragAndDropFullParameters", "folderbrowser_uploadFailed(jqXHR.responseText);", Core.Ajax_GetHideActionBoxString() + Core.Ajax_GetReloadCurrentPageFunctionString(), _currentUser.Id.Value, defaultDocTypeId);
			_localView.DragAndDropSettingsJavaScript = text;
		}

		/// <summary>
		/// Returns false when the folder's catalog is not among those the helper loads for the
		/// user. Otherwise builds the title as links from the catalog down to the parent, separated
		/// by " &gt; ", followed by the current folder's name as plain text.
		/// </summary>
		private bool VerifyPermissionsAndOutputToolbarTitleFromDeepestFolderInfo(FolderInfo fi, out string toolbarTitle)
		{
			FolderBrowserHelper folderBrowserHelper = new FolderBrowserHelper(_currentUser, 1, int.MaxValue, fi.CatalogId, FolderBrowseContext.ForCurrentRequest(_currentUser));
			if (!folderBrowserHelper.CatalogFolderInfos.ContainsKey(fi.CatalogName))
			{
				toolbarTitle = null;
				return false;
			}
			FolderInfo folderInfo = folderBrowserHelper.CatalogFolderInfos[fi.CatalogName];
			StringComparer oic = StringComparer.InvariantCultureIgnoreCase;
			// Catalog roots are labelled with the catalog name, other folders with their last
			// segment.
			Func<FolderInfo, string> func = (FolderInfo x) => x.IsCatalogRoot ? x.CatalogName : x.LastFolder;
			StringBuilder stringBuilder = new StringBuilder(func(fi));
			if (!fi.IsCatalogRoot)
			{
				CatalogFolderToCatalogCollection catalogFolderToCatalogCollection = folderBrowserHelper.GetFoldersToCatalogFromCache(fi.CatalogId);
				// The first mapping whose folder is a prefix of the current path is taken as the
				// catalog's base folder.
				CatalogFolderToCatalog catalogFolderToCatalog = catalogFolderToCatalogCollection.FirstOrDefault((CatalogFolderToCatalog x) => fi.FullPath.StartsWith(x.Folder, StringComparison.InvariantCultureIgnoreCase));
				if (catalogFolderToCatalog == null)
				{
					throw new Exception(Dravobex.ContentCentral.WebUI.Properties.Resources.exception_CannotLoadCatalog);
				}
				FolderInfo folderInfo2 = fi;
				string fullPath = fi.FullPath;
				string folder = catalogFolderToCatalog.Folder;
				List<FolderInfo> list = new List<FolderInfo>();
				if (!oic.Equals(fullPath, folder))
				{
					do
					{
						// Removes the last segment and its trailing backslash: C:\Docs\A\B\ with
						// LastFolder B becomes C:\Docs\A\.
						string text = fullPath.Substring(0, fullPath.Length - (folderInfo2.LastFolder.Length + 1));
						FolderInfo folderInfo3 = FolderInfo.CreateFromNotEncrypted(fi.CatalogName, fi.CatalogId, false, false, text, DocumentFolder.GetFolderDepth(text));
						// Reaching the base folder ends the walk without adding it; it is added
						// below only when needed.
						if (oic.Equals(text, folder))
						{
							break;
						}
						list.Add(folderInfo3);
						fullPath = text;
						folderInfo2 = folderInfo3;
					}
					while (true);
				}
				// The base folder gets its own link unless the catalog entry or the current folder
				// is itself the folder root.
				if (!folderInfo.IsFolderRoot && !fi.IsFolderRoot)
				{
					FolderInfo item = FolderInfo.CreateFromNotEncrypted(fi.CatalogName, fi.CatalogId, false, true, folder, DocumentFolder.GetFolderDepth(folder));
					list.Add(item);
				}
				// The catalog entry is added last, so it ends up outermost.
				list.Add(folderInfo);
				foreach (FolderInfo item2 in list)
				{
					// Each entry is inserted at the front and the list runs nearest-first, so the
					// result reads catalog > base > … > parent > current.
					stringBuilder.Insert(0, $"<a href=\"{VirtualPathUtility.ToAbsolute("~/FolderBrowser/FolderBrowser.aspx" + KeyValueUtility.GetQueryStringForFolderBrowser(item2.FolderInfoEncrypted))}\">{HttpUtility.HtmlEncode(func(item2))}</a> > ");
				}
			}
			toolbarTitle = stringBuilder.ToString();
			return true;
		}

		private ContentCardCollectionFolderBrowserDataSource GetContentCardCollectionDataSource()
		{
			Guid? filterByCatalogId = null;
			if (_formData["Id"] != null)
			{
				filterByCatalogId = new Guid(_formData["id"]);
			}
			// Both the catalog filter and the encrypted parent folder come from the form data, so
			// AJAX paging rebuilds the same listing.
			string encryptedParentFolderData = KeyValueUtility.GetEncryptedParentFolderInfoFromCollection(_formData);
			return new ContentCardCollectionFolderBrowserDataSource(_localView.GetPage(), _currentUser, filterByCatalogId, encryptedParentFolderData, _localView.GetSessionState());
		}

		public override string Ajax_GetNextPage()
		{
			IContentCardCollection contentCardCollection = GetContentCardCollection(GetContentCardCollectionDataSource(), null);
			// The page comes from the posted page number rather than the initial one.
			contentCardCollection.SetCurrentPage(ContentPager.GetPageNumberFromFormData(_formData));
			return contentCardCollection.GetContentCardHtmlForCurrentPage();
		}

		public override string Ajax_GetContent(string targetTypeOptional)
		{
			// This page serves no content through this call and returns null.
			return null;
		}
	}
}
