/*
 * Popup for renaming a single document, which is either a stored document version or a post-scan
 * document. OnLoad resolves the target from the query string and checks meta-edit permission for
 * anything that is not a post-scan document. On the first request it shows the current name as the
 * default new name. uxApply_Click cleans the new name, keeps the original extension, and renames
 * through Document.Move or PostScanDocument.Update. For stored documents it also writes an audit
 * entry, then closes the popup and reloads the main results window. ShowError reports problems and
 * can hide the editing controls.
 */
using System;
using System.Collections.Generic;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.IO;

namespace Dravobex.ContentCentral.WebUI.Actions
{
	public partial class RenameDocument : ActionsBasePage
	{
		#region Private variables

		private User _currentUser;
		/// <summary>
		/// The first DocInfo from the query string, set on every request including postbacks,
		/// because the click handler depends on it.
		/// </summary>
		private DocInfo _docInfo;

		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			_currentUser = myUtil.GetCurrentUser(this);

			Guid uiThemeId = UITheme.SetSideBarProperties(System.Web.HttpContext.Current, body, null, _currentUser.Id.Value);
			Header.Controls.Add(UITheme.CreateCssLink(uiThemeId));

			// Error text and control visibility are reset on every request so that an earlier
			// ShowError does not persist.
			uxErrorLabel.Text = "";
			uxErrorLabel.Visible = false;
			uxControlsPanel.Visible = true;
			uxApply.Visible = true;
			uxButtonSeparator.Visible = true;

			List<DocInfo> docInfos = myUtil.GetDocInfoListByQueryStringId(this);
			// A null or empty list shows an error, hides the controls and stops loading.
			if (docInfos == null || docInfos.Count < 1)
			{
				ShowError(GetLocalResourceObject("SR_UnknownError").ToString(), true);
				return;
			}
			_docInfo = docInfos[0]; //just use the first one, since we can't rename more than once at a time
			// Post-scan documents skip this check; every other DocInfo is cast to DocIdDocInfo to
			// get its DocId.
			if (!(_docInfo is PostScanDocInfo))
			{   //check permissions on any docs that didn't come from a red bar code
				Guid currentUserId = _currentUser.Id.Value;
				Guid? docVersionId = (_docInfo as DocIdDocInfo).DocId;
				DocTypePermission securityPermissions = DocTypePermission.GetUnifiedPermissions(_docInfo.DocTypeId, currentUserId, 
					docVersionId);
				// This check runs on postbacks as well as on the first request.
				if (!securityPermissions.AllowDocMetaEdit.Value)
				{
					ShowError(GetLocalResourceObject("SR_NoPermission").ToString(), true);
					return;
				}
			}

			// The name fields are filled only on first load, so the new name the user typed
			// survives the postback.
			if (!IsPostBack)
			{
				if (_docInfo is DocIdDocInfo)
				{
					Document doc = new Document();
					DocumentVersion docVersion = new DocumentVersion();
					docVersion.LoadByPrimaryKey(((DocIdDocInfo)_docInfo).DocVersionId);
					DocumentVersionFile majorVersionFile = new DocumentVersionFile();
					majorVersionFile.LoadByPrimaryKey((Guid)docVersion.GetVersionMajorId());
					doc.LoadByDocPath(docVersion.GetDocPath());
					// Shows the base name of the current major version file, which the new-name
					// box starts from.
					uxDocName.Text = doc.CurrentVersionMajor.DocumentVersionFile.BaseName;
					uxNewName.Text = uxDocName.Text;
				}
				else if (_docInfo is PostScanDocInfo)
				{
					PostScanDocument pSDoc = new PostScanDocument();
					pSDoc.LoadCustom(_docInfo.DocPath);
					// Post-scan documents show only the file-name part of their stored path.
					uxDocName.Text = System.IO.Path.GetFileName(pSDoc.DocumentPath);
					uxNewName.Text = uxDocName.Text;
				}
				uxNewName.Focus();
			}

			//needed to prevent the browser from generating the "Are you sure you want to leave this page?" prompt
			ClientScript.RegisterHiddenField("__EVENTTARGET", uxApply.ID);
		}

		protected void uxApply_Click(object sender, ButtonEventArgs e)
		{
			// After trimming, invalid file-name characters become underscores. A name that is
			// empty at this point shows an error but keeps the controls visible for another try.
			string newName = PathUtility.SubstituteInvalidFileNameChars(uxNewName.Text.Trim(), "_");
			if (string.IsNullOrEmpty(newName))
			{
				ShowError(GetLocalResourceObject("SR_EnterName").ToString(), false);
				return;
			}

			// The extension comes from the displayed current name, and a non-empty one replaces
			// whatever the user typed: current name "report.pdf" and input "summary.txt" give
			// "summary.pdf".
			string ext = System.IO.Path.GetExtension(uxDocName.Text);
			string closingScript;
			if (_docInfo is DocIdDocInfo)
			{
				DocumentVersion docVersion = new DocumentVersion();
				docVersion.LoadByPrimaryKey(((DocIdDocInfo)_docInfo).DocVersionId);
				DocumentVersionFile majorVersionFile = new DocumentVersionFile();
				majorVersionFile.LoadByPrimaryKey((Guid)docVersion.GetVersionMajorId());
				Document doc = new Document();
				if (doc.LoadByDocPath(docVersion.GetDocPath()))
				{
					Guid docTypeId = _docInfo.DocTypeId;
					// The document keeps its current directory and document type; only the name
					// changes.
					string dir = Dravobex.ContentCentral.BusinessObjects.FilePath.GetDirectory(doc.CurrentVersionMajor.GetDocPath());
					if (!string.IsNullOrEmpty(ext))
					{
						newName = System.IO.Path.ChangeExtension(newName, ext);
					}
					doc.Move(docTypeId, docTypeId, dir, newName, _currentUser.Id.Value, new Dictionary<Guid, string>(), _currentUser.DomainUserName, null, true, true, true, false);

					// The audit entry is filled after Move, so DocumentPath is read from the
					// document after the rename. A failing Save is caught and ignored, and the
					// rename stands.
					LogEntry auditLog = new LogEntry();
					auditLog.AddNew();
					auditLog.Action = LogEntry.ActionType.Rename.ToString();
					auditLog.DocumentPath = doc.CurrentVersionMajor.GetDocPath();
					auditLog.DomainUserName = _currentUser.DomainUserName;
					auditLog.IPAddress = Context.Request.UserHostAddress.ToString();
					auditLog.UserId = _currentUser.Id.Value;
					try
					{
						auditLog.Save();
					}
					catch (Exception)
					{
					}
				}
			}
			else if (_docInfo is PostScanDocInfo)
			{
				PostScanDocument pSDoc = new PostScanDocument();
				if (pSDoc.LoadCustom(_docInfo.DocPath))
				{
					Guid docTypeId = _docInfo.DocTypeId;
					if (!string.IsNullOrEmpty(ext))
					{
						newName = System.IO.Path.ChangeExtension(newName, ext);
					}
					// Despite its name, dir holds the full new path: the old directory combined
					// with the new file name, passed to Update with the same type id in both
					// positions.
					string dir = System.IO.Path.Combine(
						Dravobex.ContentCentral.BusinessObjects.FilePath.GetDirectory(_docInfo.DocPath),
						newName);
					pSDoc.Update(docTypeId, docTypeId, dir);
				}
			}
			// The closing and reload scripts are registered even when the document failed to load
			// above.
			closingScript = "window.close();";
			ClientScript.RegisterStartupScript(GetType(), "close", closingScript, addScriptTags: true);
			// window.open with an empty URL and a window name returns the window already named
			// ContentCentral; its upper frame is then reloaded at its current address so the new
			// name shows.
			string reloadResultsScript = "var reloadResults = window.open('','ContentCentral',''); " +
				"reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";
			// For a VersionsDocInfo, the documentversions window is also closed if it is found.
			if (_docInfo is VersionsDocInfo)
			{
				reloadResultsScript += "var reloadVersions = window.open('','documentversions',''); " +
					"if (reloadVersions) { reloadVersions.window.close(); }";
			}
			ClientScript.RegisterStartupScript(GetType(), "reloadResults", reloadResultsScript, addScriptTags: true);
		}

		private void ShowError(string error, bool hideControls)
		{
			// hideControls is true when the page cannot go on (no document or no permission);
			// false leaves the form up for correction.
			uxErrorLabel.Text = error;
			uxErrorLabel.Visible = true;
			uxControlsPanel.Visible = !hideControls;
			uxApply.Visible = !hideControls;
			uxButtonSeparator.Visible = !hideControls;
		}
	}
}
