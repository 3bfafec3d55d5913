/*
 * Lets an administrator view and change a folder's document type settings: whether it inherits,
 * which document type it has, and whether it is hidden from users who lack view permission. Each
 * load resolves the current user and applies the theme. It also starts a background purge of old
 * folder-property sessions. Non-administrators, or a missing or unknown "id" query value, get an
 * error message with the controls hidden. The id selects a stored session whose encrypted folder
 * info names the catalog and folder path. On the first request the controls are filled from the
 * folder record, and Apply saves inside a transaction, optionally copying the settings to
 * subfolders.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.Shared;

using Anthem;

using Dravobex.NetExt.IO;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Base.Utility;

namespace Dravobex.ContentCentral.WebUI.Folders
{
	public class FolderProperties : FoldersBasePage
	{
		#region Private Member Variables

		private Catalog _catalog = new Catalog();
		private DocumentFolder _documentFolder = new DocumentFolder();
		/// <summary>
		/// Loaded from the "id" query value; its encrypted folder info is the only source of the
		/// catalog and folder this page edits.
		/// </summary>
		private FolderPropertiesSession _folderPropertiesSession = new FolderPropertiesSession();
		private FoldersInput.FolderInfo _folderInfo;
		private Dravobex.ContentCentral.BusinessObjects.User _currentUser;

		#endregion

		#region Protected Page Elements

		protected System.Web.UI.HtmlControls.HtmlGenericControl body;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divFolderPropertiesHeader;
		protected System.Web.UI.WebControls.Localize Localize1;
		protected Infragistics.WebUI.WebDataInput.WebImageButton igwibFolderPropertiesHelp;
		protected System.Web.UI.WebControls.Panel uxControlsPanel;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.WebControls.Label uxCatalogName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected System.Web.UI.WebControls.Label labelFolder;
		protected System.Web.UI.WebControls.Label uxFolder;
		protected System.Web.UI.WebControls.CheckBox uxInherit;
		protected System.Web.UI.WebControls.Panel uxInheritPanel;
		protected System.Web.UI.WebControls.Label label1;
		protected System.Web.UI.WebControls.DropDownList uxDocTypeList;
		protected System.Web.UI.WebControls.CheckBox uxHideFolder;
		protected System.Web.UI.WebControls.CheckBox uxApplyToAllSubFolders;
		protected System.Web.UI.WebControls.Label uxErrorLabel;
		protected Infragistics.WebUI.WebDataInput.WebImageButton uxApply;
		protected System.Web.UI.HtmlControls.HtmlGenericControl uxButtonSeparator;
		protected Infragistics.WebUI.WebDataInput.WebImageButton uxClose;

		#endregion

		#region Page Events
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			_currentUser = myUtil.GetCurrentUser(this);

			Guid themeId = BusinessObjects.UITheme.SetSideBarProperties(HttpContext.Current, body, null, _currentUser.Id.Value);
			Header.Controls.Add(BusinessObjects.UITheme.CreateCssLink(themeId));

			// The purge runs on its own below-normal-priority thread, so the page load does not
			// wait for the delete.
			System.Threading.ThreadStart start = new System.Threading.ThreadStart(CleanUpFolderProperySessionsInDB);
			System.Threading.Thread thread = new System.Threading.Thread(start);
			thread.Priority = System.Threading.ThreadPriority.BelowNormal;
			thread.Start();

			// Every request starts in the visible, error-free state, and the checks below hide the
			// controls again when they fail.
			uxErrorLabel.Text = "";
			uxErrorLabel.Visible = false;
			uxControlsPanel.Visible = true;
			uxApply.Visible = true;
			uxButtonSeparator.Visible = true;

			if (!_currentUser.IsAdministrator())
			{
				uxErrorLabel.Text = GetLocalResourceObject("SR_AdminsOnly").ToString();
				uxErrorLabel.Visible = true;
				uxControlsPanel.Visible = false;
				uxApply.Visible = false;
				uxButtonSeparator.Visible = false;
				return;
			}

			// A missing id, or an id with no stored session, ends the load with an error and
			// nothing else is loaded.
			if (Request.QueryString["id"] == null || !_folderPropertiesSession.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
			{
				uxErrorLabel.Text = GetLocalResourceObject("SR_ErrorLoadingFolder").ToString();
				uxErrorLabel.Visible = true;
				uxControlsPanel.Visible = false;
				uxApply.Visible = false;
				uxButtonSeparator.Visible = false;
				return;
			}

			// These loads also run on postbacks, so Apply updates the record loaded here rather
			// than a new empty one.
			_folderInfo = FoldersInput.FolderInfo.CreateFromEncrypted(_folderPropertiesSession.FolderInfoEncrypted);
			_catalog.LoadByPrimaryKey(_folderInfo.CatalogId);

			//get the doctypefolder record from the dbase (if it exists)
			_documentFolder.LoadByFolder(_folderInfo.FullPath);

			// Controls are filled only on the first request; on postbacks the posted values keep
			// the user's edits.
			if (!IsPostBack)
			{
				labelFolder.Text = "<strong>" + GetLocalResourceObject("SR_Folder") + "</strong>";
				labelCatalogName.Text = "<strong>" + GetLocalResourceObject("SR_Catalog") + "</strong>";

				FillDocTypesList();

				//only preselect the doctype IF the DocType returned exists 
				//in the uxDocTypeList's list
				if (_documentFolder.DocTypeId.HasValue)
				{
					// Values use the Guid "N" format (32 hex digits, no hyphens), the same format
					// FillDocTypesList writes.
					if (uxDocTypeList.Items.FindByValue(_documentFolder.DocTypeId.Value.ToString("N")) != null)
					{
						uxDocTypeList.SelectedValue = _documentFolder.DocTypeId.Value.ToString("N");
					}
				}

				uxCatalogName.Text = _catalog.Name;

				// For a catalog root the folder label stays empty.
				if (!_folderInfo.IsCatalogRoot)
				{
					uxFolder.Text = PathUtility.GetLastFolderOrFile(_documentFolder.DocFolder, "");
				}

				uxInherit.Checked = _documentFolder.Inherit.Value;

				//enable or disable this panel depending on the state of the inherit checkbox
				uxInheritPanel.Enabled = !uxInherit.Checked;
				uxHideFolder.Checked = _documentFolder.HideIfNoViewPermission.Value;

				//Hide Folder is only enabled when not inheriting and a doctype is selected
				uxHideFolder.Enabled = !uxInherit.Checked && uxDocTypeList.SelectedValue != "";
			}
		}
		#endregion

		#region Overridden Methods

		protected override void SetDefaultFramesetUrl()
		{
			//we don't want a default frameset url because the page will remain within the popup browserwindowform
			_defaultFrameSetUrl = "";
		}

		#endregion

		#region Protected Event Handlers

		/// <summary>
		/// Checking inherit stores the current document type in view state and clears the
		/// selection; unchecking restores it. The document type handler then runs so the hide
		/// checkbox follows the new selection.
		/// </summary>
		protected void uxInherit_CheckedChanged(object sender, System.EventArgs e)
		{
			uxInheritPanel.Enabled = !uxInherit.Checked;
			if (uxInherit.Checked)
			{
				ViewState["lastDocType"] = uxDocTypeList.SelectedValue;
				uxDocTypeList.SelectedValue = "";
			}
			else
			{
				if (ViewState["lastDocType"] != null)
					uxDocTypeList.SelectedValue = ViewState["lastDocType"] as string;
			}
			uxDocTypeList_SelectedIndexChanged(sender, new System.EventArgs());
		}

		protected void uxDocTypeList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// When a document type becomes selected while hide was disabled, hide gets the last
			// saved value, or true if none was saved. While hide is enabled, its value is saved
			// before the enabled state is recomputed. For example, hide is unchecked and the blank
			// item is chosen: "False" is saved and hide is disabled. When a type is picked again,
			// hide comes back unchecked.
			bool ddlEnabled = uxDocTypeList.SelectedValue != "";
			if (ddlEnabled && !uxHideFolder.Enabled)
			{
				if (ViewState["lastHideFolder"] != null)
					uxHideFolder.Checked = bool.Parse(ViewState["lastHideFolder"] as string);
				else
					uxHideFolder.Checked = true;
			}
			if (uxHideFolder.Enabled)
				ViewState["lastHideFolder"] = uxHideFolder.Checked.ToString();
			uxHideFolder.Enabled = ddlEnabled;
			if (!uxHideFolder.Enabled)
				uxHideFolder.Checked = false;
		}


		protected void uxApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// The folder and its subfolders are saved in one transaction. On an exception the
			// method returns before Complete, so the scope is disposed without committing and the
			// HTML-encoded message is shown.
			using (DatabaseTransactionScope trans = new DatabaseTransactionScope())
			{
				try
				{
					_documentFolder.Inherit = uxInherit.Checked;
					// The blank list item maps to no document type.
					_documentFolder.DocTypeId = uxDocTypeList.SelectedValue == "" ? null : new Guid?(new Guid(uxDocTypeList.SelectedValue));
					_documentFolder.HideIfNoViewPermission = uxHideFolder.Checked;
					_documentFolder.Save();

					if (uxApplyToAllSubFolders.Checked)
					{
						// Each record returned for this folder's path and depth receives the same
						// three settings, and the collection is saved in one call.
						DocumentFolderCollection documentFolders =
							DocumentFolderCollection.GetSubFolderEntities(_documentFolder.DocFolder, _documentFolder.FolderDepth.Value, true);

						if (documentFolders.Count > 0)
						{
							foreach (DocumentFolder df in documentFolders)
							{
								df.Inherit = _documentFolder.Inherit;
								df.DocTypeId = _documentFolder.DocTypeId;
								df.HideIfNoViewPermission = _documentFolder.HideIfNoViewPermission;
							}
							documentFolders.Save();
						}
					}
				}
				catch (Exception ex)
				{
					uxErrorLabel.Text = Server.HtmlEncode(ex.Message);
					uxErrorLabel.Visible = true;
					return;
				}
				//all done with the above functionality, tell ContentCentral to reload the results
				trans.Complete();
			}
			// This runs only after a commit. window.open with an empty URL gets the named main
			// window, its upper frame is reloaded in place without a new history entry, and then
			// this popup closes.
			string reloadResultsAndCloseScript = "var reloadResults = window.open('','ContentCentral',''); reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);window.close();";

			this.ClientScript.RegisterStartupScript(GetType(), "reloadResultsAndClose", reloadResultsAndCloseScript, true);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// The blank first item has the value "", which the handlers and Apply treat as no document
		/// type.
		/// </summary>
		private void FillDocTypesList()
		{
			//the first item needs to be blank
			uxDocTypeList.Items.Add("");

			for (int i = 0; i < _catalog.DocTypeCollectionByCatalogId.Count; i++)
			{
				DocType docType = _catalog.DocTypeCollectionByCatalogId[i];

				ListItem item = new ListItem(docType.Name, docType.Id.Value.ToString("N"));
				uxDocTypeList.Items.Add(item);
			}
		}


		/// <summary>
		/// The cutoff is the current UTC time minus 12 hours; at 20:00 UTC, sessions older than
		/// 08:00 that day are removed. Exceptions are logged here because the thread has no caller
		/// to report to.
		/// </summary>
		private void CleanUpFolderProperySessionsInDB()
		{
			try
			{
				DateTime currentDateTime = DateTime.UtcNow;

				//we will keep data if it is only 12 hours old
				currentDateTime = currentDateTime.Subtract(TimeSpan.FromHours(12));

				FolderPropertiesSessionCollection.DeleteOlderThan(currentDateTime);
			}
			catch (Exception ex)
			{
				Base.Utility.Utility.LogException(ex);
			}
		}

		#endregion
	}
}
