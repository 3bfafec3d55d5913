/*
 * Builds and handles a pop-up page where a user uploads new revisions of one or more documents
 * named by the query string. During OnInit, MakePage sorts each document into one of three
 * sections: uploadable, checked out, or no edit permission. It then adds each section that has
 * entries to the form, each with a close button. Uploadable entries get a checkbox and a
 * NeatUpload file input whose IDs end in the document's list index. btnUpload_Click uses those
 * suffixes to map posted files back to documents, stores each file as a new major version, and
 * runs the follow-up capture, indexing, workflow and logging steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;

using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

using Infragistics.WebUI.WebDataInput;

using Brettle.Web.NeatUpload;

using O2S.Components.PDF4NET;

using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Actions
{
	/// <summary>
	/// Page that builds its controls in code at init time, so the same controls and IDs exist again
	/// on postback for the upload click and posted files to bind to.
	/// </summary>
	public class UploadRevision : ActionsBasePage
	{
		protected HtmlHead Head1;
		protected HtmlGenericControl body;
		protected HtmlForm form1;

		/// <summary>
		/// Set in OnInit and later read by OnLoad and the upload handler through Id and
		/// DomainUserName.
		/// </summary>
		User currentUser;
		/// <summary>
		/// Documents taken from the query string. The position of each entry is the numeric suffix
		/// of its checkbox and file input IDs, so the list must come back in the same order on
		/// postback.
		/// </summary>
		List<DocInfo> docInfoList = null;

		/// <summary>
		/// Filled with one entry per uploadable document as AddUploadItem runs.
		/// </summary>
		StringCollection jsUploadCheckBoxClientIds = new StringCollection();
		StringCollection jsUploadOriginalDocNames = new StringCollection();
		StringCollection jsUploadFileControlClientIds = new StringCollection();

		/// <summary>
		/// Each section wrapper stays null until its first item is added. MakePage uses null to
		/// mean the section has no entries and is not rendered.
		/// </summary>
		HtmlGenericControl divUpload = null;
		HtmlGenericControl divNoPermission = null;
		HtmlGenericControl divCheckedOut = null;

		/// <summary>
		/// Inner containers that hold the item rows and the buttons of each section.
		/// </summary>
		HtmlGenericControl divUploadContent = null;
		HtmlGenericControl divCheckedOutContent = null;
		HtmlGenericControl divNoPermissionContent = null;

		/// <summary>
		/// ID prefixes shared by AddUploadItem, which builds the IDs, and btnUpload_Click, which
		/// parses the index back out of them.
		/// </summary>
		readonly string fileupInputPrefix = "fileupInput_";
		readonly string chkboxUploadPrefix = "chkboxUpload_";
		
		/// <summary>
		/// Controls are created here, before postback data is loaded and events are raised, so
		/// checkbox states, posted files and the upload button's Click handler attach to them.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// Fetched before the empty-list check, so it is set even when no page content is
			// built.
			currentUser = myUtil.GetCurrentUser(this);
			docInfoList = myUtil.GetDocInfoListByQueryStringId(this);

			// With no documents, MakePage is skipped and the form gets no sections.
			if (docInfoList == null || docInfoList.Count < 1)
				return;

			MakePage();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Applies theme settings for the current user to the body element; the returned id
			// selects the stylesheet link added to the head.
			Guid whitelabelId = UITheme.SetSideBarProperties(HttpContext.Current, body, null, currentUser.Id.Value);
			this.Header.Controls.Add(UITheme.CreateCssLink(whitelabelId));
		}

		/// <summary>
		/// Puts each document into exactly one section, then adds the filled sections in fixed
		/// order: upload, checked out, no permission. The upload section also gets a progress bar,
		/// an Upload button wired to btnUpload_Click, and a close button.
		/// </summary>
		private void MakePage()
		{
			foreach (DocIdDocInfo docInfo in docInfoList)
			{
				// IndexOf returns the first position of an equal entry, which becomes the ID
				// suffix used to find this document again on postback.
				int iDocInfoIndex = docInfoList.IndexOf(docInfo);

				Document doc = new Document();
				string sDocName = System.IO.Path.GetFileName(docInfo.DocPath);
				// The name shown to the user is taken from the loaded document's current major
				// version file.
				doc.LoadByPrimaryKey(docInfo.DocId);
				sDocName = doc.CurrentVersionMajor.DocumentVersionFile.BaseName;
				// Merges the document type's permissions for this user and document. Only
				// AllowDocEdit decides whether a revision may be uploaded.
				DocTypePermission unifiedPerms = DocTypePermission.GetUnifiedPermissions(
					doc.DocTypeId.Value,
					currentUser.Id.Value,
					docInfo.DocId,
					null,
					null,
					null);

				// Edit permission is checked first. A document that is checked out but not
				// editable is listed under no permission, not under checked out.
				if (unifiedPerms.AllowDocEdit.Value == true)
				{
					// Any checked-out record blocks upload, whoever holds it.
					if (doc.DocumentCheckedOutCollectionByDocumentId.Count > 0)
						AddCheckedOutItem(sDocName);
					else
						AddUploadItem(iDocInfoIndex, sDocName);
				}
				else
				{
					AddNoPermissionItem(sDocName);
				}
			}

			//here we add the divs to eventually add to the page
			if (divUpload != null)
			{
				// Add a break to separate tables when they both are showing
				if (form1.Controls.Count > 1)
					AddSectionBreak(form1);

				// The content container is added to the section only here, after all items are in
				// place.
				divUpload.Controls.Add(divUploadContent);
				form1.Controls.Add(divUpload);

				// The progress bar sits inside the upload content next to the buttons, as the
				// inline note below requires.
				HtmlGenericControl progressBarDiv = new HtmlGenericControl("div");
				ProgressBar progBar = new ProgressBar(); // NeatUpload progress bar has a special place on your page. Contrained to a sibling of Submit button under <form>
				progBar.Inline = true;
				progressBarDiv.Controls.Add(progBar);

				divUploadContent.Controls.Add(progressBarDiv);

				AddButtonsBreak(divUploadContent);

				// The only button here that posts back. Its Click handler is attached at init time
				// on every request, so the server event fires on postback.
				WebImageButton btnUpload = new WebImageButton();
				divUploadContent.Controls.Add(btnUpload);
				btnUpload.ToolTip = GetLocalResourceObject("SR_Upload").ToString();
				btnUpload.ID = "btnUpload";
				btnUpload.Click += new ClickHandler(btnUpload_Click);
				btnUpload.UseBrowserDefaults = false;
				btnUpload.Style.Add("display", "inline");
				btnUpload.RoundedCorners.RenderingType = ButtonRoundedCornersType.ImageMethod;
				btnUpload.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnUploadDefault").ToString();
				btnUpload.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnUploadDisabled").ToString();
				btnUpload.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnUploadFocus").ToString();
				btnUpload.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnUploadHover").ToString();
				btnUpload.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnUploadPressed").ToString();
				btnUpload.Appearance.Style.Height = 27;
				btnUpload.Appearance.Style.Width = 74;

				string jsUploadCheckBoxClientIdsStr = "";
				foreach (string clientId in jsUploadCheckBoxClientIds)
				{
					jsUploadCheckBoxClientIdsStr += "\'" + clientId + "\',";
				}
				jsUploadCheckBoxClientIdsStr = jsUploadCheckBoxClientIdsStr.TrimEnd(',');

				string jsUploadFileControlClientIdsStr = "";
				foreach (string clientId in jsUploadFileControlClientIds)
				{
					jsUploadFileControlClientIdsStr += "\'" + clientId + "\',";
				}
				jsUploadFileControlClientIdsStr = jsUploadFileControlClientIdsStr.TrimEnd(',');

				string jsUploadOriginalDocNamesStr = "";
				foreach (string docName in jsUploadOriginalDocNames)
				{
					jsUploadOriginalDocNamesStr += "\'" + docName + "\',";
				}
				jsUploadOriginalDocNamesStr = jsUploadOriginalDocNamesStr.TrimEnd(',');

				// Spacer span between the Upload and close buttons.
				HtmlGenericControl separatorSpan = new HtmlGenericControl("span");
				separatorSpan.Attributes.Add("class", "buttonSeparator");
				divUploadContent.Controls.Add(separatorSpan);

				// close window button
				btnUpload = new WebImageButton();
				divUploadContent.Controls.Add(btnUpload);
				btnUpload.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
				btnUpload.ID = "btnCloseWindowUpload";
				btnUpload.ClientSideEvents.Click = "this.window.close()";
				btnUpload.UseBrowserDefaults = false;
				btnUpload.Style.Add("display", "inline");
				btnUpload.RoundedCorners.RenderingType = ButtonRoundedCornersType.ImageMethod;
				btnUpload.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
				btnUpload.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
				btnUpload.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
				btnUpload.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
				btnUpload.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
				btnUpload.Appearance.Style.Height = 27;
				btnUpload.Appearance.Style.Width = 74;
			}
			// Checked-out section: names only, plus a close button.
			if (divCheckedOut != null)
			{
				// Add a break to separate tables when they both are showing
				if (form1.Controls.Count > 1)
					AddSectionBreak(form1);

				// Added after the upload section, so it renders below it when both exist.
				divCheckedOut.Controls.Add(divCheckedOutContent);
				form1.Controls.Add(divCheckedOut);

				AddButtonsBreak(divCheckedOutContent);

				WebImageButton btnCloseWindowCheckedOut = new WebImageButton();
				divCheckedOutContent.Controls.Add(btnCloseWindowCheckedOut);
				btnCloseWindowCheckedOut.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
				btnCloseWindowCheckedOut.ID = "btnCloseWindowCheckedOut";
				btnCloseWindowCheckedOut.ClientSideEvents.Click = "this.window.close()";
				btnCloseWindowCheckedOut.UseBrowserDefaults = false;
				btnCloseWindowCheckedOut.Style.Add("display", "inline");
				btnCloseWindowCheckedOut.RoundedCorners.RenderingType = ButtonRoundedCornersType.ImageMethod;
				btnCloseWindowCheckedOut.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
				btnCloseWindowCheckedOut.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
				btnCloseWindowCheckedOut.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
				btnCloseWindowCheckedOut.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
				btnCloseWindowCheckedOut.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
				btnCloseWindowCheckedOut.Appearance.Style.Height = 27;
				btnCloseWindowCheckedOut.Appearance.Style.Width = 74;
			}
			// No-permission section: names each followed by a line break, plus a close button.
			if (divNoPermission != null)
			{
				// Add a break to separate tables when they both are showing
				if (form1.Controls.Count > 1)
					AddSectionBreak(form1);

				divNoPermission.Controls.Add(divNoPermissionContent);
				form1.Controls.Add(divNoPermission);

				AddButtonsBreak(divNoPermissionContent);

				WebImageButton btnCloseWindowNoPermission = new WebImageButton();
				divNoPermissionContent.Controls.Add(btnCloseWindowNoPermission);
				btnCloseWindowNoPermission.ToolTip = GetLocalResourceObject("SR_CloseWindow").ToString();
				btnCloseWindowNoPermission.ID = "btnCloseWindowNoPermission";
				btnCloseWindowNoPermission.ClientSideEvents.Click = "this.window.close()";
				btnCloseWindowNoPermission.UseBrowserDefaults = false;
				btnCloseWindowNoPermission.Style.Add("display", "inline");
				btnCloseWindowNoPermission.RoundedCorners.RenderingType = ButtonRoundedCornersType.ImageMethod;
				btnCloseWindowNoPermission.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDefault").ToString();
				btnCloseWindowNoPermission.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseDisabled").ToString();
				btnCloseWindowNoPermission.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseFocus").ToString();
				btnCloseWindowNoPermission.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCloseHover").ToString();
				btnCloseWindowNoPermission.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClosePressed").ToString();
				btnCloseWindowNoPermission.Appearance.Style.Height = 27;
				btnCloseWindowNoPermission.Appearance.Style.Width = 74;
			}
		}

		/// <summary>
		/// Adds a 15px-high span used as vertical spacing between sections.
		/// </summary>
		private void AddSectionBreak(Control c)
		{
			HtmlGenericControl separatorSpan = new HtmlGenericControl("span");
			separatorSpan.Attributes.Add("style", "height: 15px");
			c.Controls.Add(separatorSpan);
		}

		/// <summary>
		/// Adds a horizontal rule that separates a section's items from its buttons.
		/// </summary>
		private void AddButtonsBreak(Control c)
		{
			HtmlGenericControl separatorHr = new HtmlGenericControl("hr");
			separatorHr.Attributes.Add("class", "separator");
			c.Controls.Add(separatorHr);
		}

		/// <summary>
		/// On the first call, also creates the upload section wrapper, header and content
		/// container. Each call appends a checked checkbox with the document name and a file input.
		/// Both IDs carry docInfoIndex, e.g. index 2 gives "chkboxUpload_2" and "fileupInput_2".
		/// </summary>
		private void AddUploadItem(int docInfoIndex, string docName)
		{
			if (divUpload == null)
			{
				divUpload = new HtmlGenericControl("div");
				divUpload.ID = "divUpload";

				HtmlGenericControl actionHeader = new HtmlGenericControl("div");
				actionHeader.Attributes.Add("class", "actionHeader");
				actionHeader.Controls.Add(makeHeader("uploading",
					GetLocalResourceObject("SR_UploadRevisedDocs").ToString()));
				divUpload.Controls.Add(actionHeader);

				divUploadContent = new HtmlGenericControl("div");
				divUploadContent.Attributes.Add("class", "contentContainer");
			}

			HtmlGenericControl span = new HtmlGenericControl("span");
			span.Attributes.Add("style", "margin-bottom: 2px; display: inline-block");

			CheckBox cb = new CheckBox();
			cb.ID = chkboxUploadPrefix + docInfoIndex.ToString();
			// Checked by default on the first render; on postback the user's posted choice is used
			// instead.
			if (!IsPostBack)
				cb.Checked = true;

			// ClientID is read before the checkbox is placed in the page tree, so it reflects only
			// the ID set above.
			jsUploadCheckBoxClientIds.Add(cb.ClientID);

			span.Controls.Add(cb);

			Label label = new Label();
			label.Text = docName;
			jsUploadOriginalDocNames.Add(docName);
			label.CssClass = "labelMedium";
			label.Attributes.Add("style", "margin-bottom: 0px");
			span.Controls.Add(label);

			divUploadContent.Controls.Add(span);

			HtmlGenericControl fileUploadDiv = new HtmlGenericControl("div");
			fileUploadDiv.Attributes.Add("style", "margin-bottom: 5px; padding: 0px; white-space: nowrap");

			label = new Label();
			label.Text = GetLocalResourceObject("SR_UpdatedFile").ToString();
			label.CssClass = "labelSmall";
			label.Attributes.Add("style", "margin-right: 5px");

			// NeatUpload file input. Its ID suffix must match the checkbox's for btnUpload_Click
			// to pair them.
			InputFile fileUpload = new InputFile();
			fileUpload.ID = fileupInputPrefix + docInfoIndex.ToString();
			jsUploadFileControlClientIds.Add(fileUpload.ClientID);
			fileUpload.Width = Unit.Percentage(90);
			fileUpload.CssClass = "fileUpload";

			fileUploadDiv.Controls.Add(fileUpload);
			divUploadContent.Controls.Add(fileUploadDiv);
		}

		/// <summary>
		/// Lazily creates the checked-out section, then lists the document name as a label.
		/// </summary>
		private void AddCheckedOutItem(string docName)
		{
			if (divCheckedOut == null)
			{
				divCheckedOut = new HtmlGenericControl("div");
				divCheckedOut.ID = "divCheckedOut";

				HtmlGenericControl actionHeader = new HtmlGenericControl("div");
				actionHeader.Attributes.Add("class", "actionHeader");
				actionHeader.Controls.Add(makeHeader("checkedout",
					GetLocalResourceObject("SR_DocsCheckedOut").ToString()));
				divCheckedOut.Controls.Add(actionHeader);

				divCheckedOutContent = new HtmlGenericControl("div");
				divCheckedOutContent.Attributes.Add("class", "contentContainer");
			}

			Label label = new Label();
			label.Text = docName;
			label.CssClass = "labelMedium";
			divCheckedOutContent.Controls.Add(label);
		}

		/// <summary>
		/// Lazily creates the no-permission section, then lists the name followed by a line break.
		/// </summary>
		private void AddNoPermissionItem(string docName)
		{
			if (divNoPermission == null)
			{
				divNoPermission = new HtmlGenericControl("div");
				divNoPermission.ID = "divNoPermission";

				HtmlGenericControl actionHeader = new HtmlGenericControl("div");
				actionHeader.Attributes.Add("class", "actionHeader");
				actionHeader.Controls.Add(makeHeader("nopermission",
					GetLocalResourceObject("SR_NoPermission").ToString()));
				divNoPermission.Controls.Add(actionHeader);

				divNoPermissionContent = new HtmlGenericControl("div");
				divNoPermissionContent.Attributes.Add("class", "contentContainer");
			}

			Label label = new Label();
			label.Text = docName;
			label.CssClass = "labelMedium";
			divNoPermissionContent.Controls.Add(label);

			divNoPermissionContent.Controls.Add(new LiteralControl("<br />"));
		}

		/// <summary>
		/// Builds a full-width, three-cell header row of 30%, 40% and 30%. The title is centred in
		/// the middle cell and a help button is on the right. sId becomes the help button's ID, so
		/// each section passes a different value to keep IDs unique.
		/// </summary>
		private Control makeHeader(string sId, string sTitle)
		{
			Table t = new Table();
			t.BorderWidth = 0;
			t.CellPadding = 0;
			t.CellSpacing = 0;
			t.Width = Unit.Percentage(100);

			TableRow tr = new TableRow();
			TableCell tc = new TableCell();
			tc.Width = Unit.Percentage(30);
			tr.Controls.Add(tc);

			tc = new TableCell();
			tc.Width = Unit.Percentage(40);
			tc.Style.Add("text-align", "center");
			tc.Style.Add("font-weight", "bold");
			tc.Style.Add("white-space", "nowrap");

			Label l = new Label();
			l.Text = sTitle;
			tc.Controls.Add(l);

			tr.Controls.Add(tc);

			tc = new TableCell();
			tc.Width = Unit.Percentage(30);
			tc.Style.Add("text-align", "right");

			HtmlGenericControl helpSpan = new HtmlGenericControl("span");
			helpSpan.Style.Add("float", "right");

			WebImageButton btnHelp = new WebImageButton();
			helpSpan.Controls.Add(btnHelp);
			btnHelp.ToolTip = GetLocalResourceObject("SR_Help").ToString();
			btnHelp.ID = sId;
			// Runs a client-side loadHelp function and does not post back.
			btnHelp.ClientSideEvents.Click = "loadHelp();";
			btnHelp.UseBrowserDefaults = false;
			btnHelp.Style.Add("display", "inline");
			btnHelp.RoundedCorners.RenderingType = ButtonRoundedCornersType.ImageMethod;
			btnHelp.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpDefault").ToString();
			btnHelp.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpDisabled").ToString();
			btnHelp.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpFocus").ToString();
			btnHelp.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpHover").ToString();
			btnHelp.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnHelpPressed").ToString();
			btnHelp.Appearance.Style.Height = 27;
			btnHelp.Appearance.Style.Width = 74;

			tc.Controls.Add(helpSpan);

			tr.Controls.Add(tc);

			t.Controls.Add(tr);

			return t;
		}

		/// <summary>
		/// For each checked checkbox whose paired file input holds a file, the handler adds a new
		/// major version and moves the file onto its path. It then records page count, form data,
		/// file size, thumbnail, search-index command, optional workflow trigger, log entry and
		/// secondary copy. After the loop it always registers scripts that reload the opener's
		/// upper frame and close this window.
		/// </summary>
		void btnUpload_Click(object sender, ButtonEventArgs e)
		{
			// loop through checkboxes that should be clicked
			List<Control> ControlsThatStartWith = new List<Control>();
			// Searches only divUploadContent, which exists only when at least one document was
			// uploadable.
			GetControlsThatStartWith(chkboxUploadPrefix, divUploadContent, true, ref ControlsThatStartWith);
			foreach (Control c in ControlsThatStartWith)
			{
				int iDocInfoIndex;
				// TrimStart removes leading characters that appear anywhere in the prefix, and
				// stops at the digits. For example, "chkboxUpload_3" becomes "3", which gives
				// index 3 into docInfoList.
				if (((CheckBox)c).Checked && int.TryParse(c.ID.TrimStart(chkboxUploadPrefix.ToCharArray()), out iDocInfoIndex))
				{
					InputFile fileup =
						divUploadContent.FindControl(fileupInputPrefix + iDocInfoIndex.ToString()) as InputFile;

					// A checked row with no chosen file is skipped without a message.
					if (fileup != null && fileup.HasFile)
					{
						Guid docId = ((DocIdDocInfo)docInfoList[iDocInfoIndex]).DocId;
						Document doc = new Document();
						if (doc.LoadByPrimaryKey(docId))
						{
							// The new major version is added before the path is read, so docPath
							// points at the new version's file.
							doc.AddVersionMajor(currentUser.DomainUserName, DocumentVersion.ActionEnum.UploadNew);
							string docPath = doc.CurrentVersionMajor.GetDocPath();

							// Handle changing extensions
							string newExtension = System.IO.Path.GetExtension(fileup.FileName);
							// If the extension changes, e.g. ".doc" to ".docx", the version's path
							// is switched to the uploaded file's extension before the move.
							if (System.IO.Path.GetExtension(docPath) != newExtension)
								docPath = doc.CurrentVersionMajor.ChangeExtension(newExtension);

							try
							{
								// Overwrite replaces any file already at docPath. A failed move is
								// ignored and processing continues.
								fileup.MoveTo(docPath, MoveToOptions.Overwrite);
							}
							catch
							{
							}

							// Defaults to 1 page. Only a path ending exactly in ".pdf" is opened
							// to count pages, since the comparison is case-sensitive, and a failed
							// read keeps 1.
							int pageCount = 1;
							if (System.IO.Path.GetExtension(docPath) == ".pdf")
							{
								try
								{
									PDFDocument pdfDoc = new PDFDocument(docPath);
									pageCount = pdfDoc.Pages.Count;
									pdfDoc.Dispose();
								}
								catch { }
							}
							// Saved before form capture, so the page count is stored even if
							// capture fails.
							doc.CurrentVersionMajor.PagesCaptured = (int?)pageCount;
							doc.CurrentVersionMajor.Save();

							// Capture forms have their PDF field values read, filtered by
							// RejectUnsafeFormFieldValues, and merged into the document's captured
							// columns. Any exception skips the rest of the capture without
							// stopping the upload.
							if (doc.CurrentVersionMajor.IsCaptureForm.Value == true)
							{
								// process uploaded file
								try
								{
									using (PDFDocument pdfDoc = new PDFDocument(docPath))
									{
										pdfDoc.SerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";

										Dictionary<string, string> fieldValHash =
											DocTypeCaptureForm.GetFormFields(pdfDoc,
											doc.DocTypeId.Value,
											doc.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);

										//capture signature count
										int signatureCount = DocTypeCaptureForm.GetSignatureCount(pdfDoc);
										// The signature count is set on the form record, which is
										// saved along with the field XML below.
										doc.CurrentVersionMajor.DocumentVersionForm.SignatureCount = (int?)signatureCount;

										//deal with invalid fields
										DocTypeCaptureForm.RejectUnsafeFormFieldValues(fieldValHash);

										//insert form field data into captured columns
										DocTypeFieldCollection docTypeFieldCol = new DocTypeFieldCollection();
										docTypeFieldCol.LoadByDocTypeIdAndFieldType(doc.DocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);

										// get the normal (not Serial #) captured column values first
										System.Collections.Generic.Dictionary<Guid, string> currentCapturedValues =
											doc.GetFieldsAndValues(DocTypeFieldLineItemType.NonLineItem);

										// now take the form fields, and if they match a captured column $name,
										// translate the values into captured column $id => $value pairs and save them
										foreach (System.Collections.Generic.KeyValuePair<string, string> kvp in fieldValHash)
										{
											// Form fields are matched to non-line-item document
											// type fields by name, ignoring case. Fields with no
											// match are left out of the captured columns but still
											// kept in FormFieldsXml.
											DocTypeField docTypeField = docTypeFieldCol.FirstOrDefault(x => String.Compare(x.Name, kvp.Key, System.StringComparison.InvariantCultureIgnoreCase) == 0);
											if (docTypeField != null)
											{
												// Overwrites existing values for matched fields;
												// columns with no matching form field keep their
												// current values.
												currentCapturedValues[docTypeField.Id.Value] = kvp.Value;
											}
										}

										doc.SetFieldsAndValues(currentCapturedValues);
										doc.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(fieldValHash);
										doc.CurrentVersionMajor.DocumentVersionForm.Save();
									}
								}
								catch
								{
								}
							}

							// Create thumbnail...

							try
							{
								// The timestamp is saved first. The file size is then read from
								// the moved file, so a missing file throws and skips the size,
								// thumbnail and indexing steps.
								doc.ModifiedUtc = DateTime.UtcNow;
								doc.Save();

								System.IO.FileInfo fi = new System.IO.FileInfo(docPath);

								doc.CurrentVersionMajor.DocumentVersionFile.FileSize = fi.Length;
								doc.CurrentVersionMajor.DocumentVersionFile.Save();

								// Built from the stored file at docPath.
								doc.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(docPath, false);

								// Create search index et. al.

								try
								{
									// Queues a service command to add or update this version in
									// the catalog's search index. It is wrapped separately, so a
									// failure here does not undo the saves above.
									ServiceCommand sc = new ServiceCommand();
									sc.AddNew();

									List<Guid> docVerIds = new List<Guid>();
									docVerIds.Add(doc.CurrentVersionMajor.Id.Value);
									sc.SetCatalogCommandAddAndUpdateListedAtomic(doc.UpToDocTypeByDocTypeId.CatalogId.Value, docVerIds);

									sc.Save();
								}
								catch { }
							}
							catch { }

							// The workflow trigger is queued only in these two editions. The
							// catalog, doc type and user ids are passed as 32-digit hex strings
							// without hyphens ("N" format).
							if (_edition == ContentCentralEdition.Enterprise || 
								_edition == ContentCentralEdition.Hosting)
							{
								//queue content revision update workflow
								WorkflowTrigger.ContentRevisionUpload.DocType contentRevisionUploadTrigger =
									new WorkflowTrigger.ContentRevisionUpload.DocType(null, false);
								Dictionary<string, string> triggerParams = new Dictionary<string, string>();
								triggerParams.Add("CatalogId",
									doc.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N"));
								triggerParams.Add("DocTypeId",
									doc.DocTypeId.Value.ToString("N"));
								triggerParams.Add("UserId",
									currentUser.Id.Value.ToString("N"));
								contentRevisionUploadTrigger.CreateServiceCommand(doc.Id.Value, true, false, triggerParams);
							}

							// Create Log entry...
							LogEntry logEntry = new LogEntry();
							logEntry.AddNew();
							// Records the client's host address along with the user and the stored
							// file path. A failed save is ignored.
							logEntry.IPAddress = System.Web.HttpContext.Current.Request.UserHostAddress.ToString();
							logEntry.UserId = currentUser.Id.Value;
							logEntry.DomainUserName = currentUser.DomainUserName;
							logEntry.Action = LogEntry.ActionType.UploadRevision.ToString();
							logEntry.DocumentPath = docPath;
							try
							{
								logEntry.Save();
							}
							catch (Exception)
							{ }

							// Make backup copy of the document
							Document.CopyToDocumentSecondary(
								docPath,
								doc.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
								doc.CurrentVersionMajor.DocumentVersionFile.BaseName,
								doc.Id.Value);
						}
					}
				}
			}

			//requery and close
			string sScript = "var reloadResults = window.open('','ContentCentral',''); reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";
			Page.ClientScript.RegisterStartupScript(GetType(), "reloadResults", sScript, true);
			string sScript2 = "window.close();";
			Page.ClientScript.RegisterStartupScript(GetType(), "close", sScript2, true);
		}

		/// <summary>
		/// Walks Parent's controls depth-first and adds any control whose ID starts with StartsWith
		/// (ordinal, case-sensitive). Descendants are added before the control that contains them.
		/// A null list is replaced with a new one, which the caller sees through ref.
		/// </summary>
		private void GetControlsThatStartWith(string StartsWith, Control Parent, bool Recursive, ref List<Control> ControlsFound)
		{
			if (ControlsFound == null)
				ControlsFound = new List<Control>();

			foreach (Control c in Parent.Controls)
			{
				if (Recursive == true && c.HasControls())
					GetControlsThatStartWith(StartsWith, c, Recursive, ref ControlsFound);

				if (c != null && c.ID != null && c.ID.StartsWith(StartsWith))
					ControlsFound.Add(c);
			}
		}
	}
}
