using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Brettle.Web.NeatUpload;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using O2S.Components.PDF4NET;
using System.IO;

namespace Dravobex.ContentCentral.WebUI.Actions
{
    public class CheckInOutDocumentMulti : ActionsBasePage
    {
        #region Private Members

        /// <summary>
        /// Loaded in OnInit and read by OnLoad, MakePage and every handler. OnLoad and the handlers
        /// read currentUser.Id.Value with no null check, so every request needs a resolvable user
        /// with an Id.
        /// </summary>
        private User currentUser;

        /// <summary>
        /// The index of each entry is the row number embedded in control IDs, so on the postback
        /// that fires a handler this list must resolve to the same entries, in the same order, as
        /// on the request that rendered the page. Entries are read as DocIdDocInfo, and the
        /// handlers test only the first entry for VersionsDocInfo.
        /// </summary>
        private List<DocInfo> docInfoList;


        /// <summary>
        /// Created with the page object rather than in MakePage. MakePage places this same instance
        /// in the checked-out section, and btnSendCheckInRequest_Click later sets its text in the
        /// same request.
        /// </summary>
        private Label lblRequest = new Label();

		/// <summary>
		/// AddCheckInItem fills these three collections in step, one entry per check-in row, so the
		/// entries at the same position describe the same document: its checkbox client ID, its
		/// shown name and its file input client ID.
		/// </summary>
		StringCollection jsUploadCheckBoxClientIds = new StringCollection();
		StringCollection jsUploadOriginalDocNames = new StringCollection();
		StringCollection jsUploadFileControlClientIds = new StringCollection();

		/// <summary>
		/// Outer section containers. Each stays null until the first document of its kind is added,
		/// and MakePage treats null as meaning the section has no rows and must not be rendered at
		/// all.
		/// </summary>
		private HtmlGenericControl divCheckOut;
		private HtmlGenericControl divCheckIn;
		private HtmlGenericControl divCheckedOut;
		private HtmlGenericControl divOnApprovalProcess;
		private HtmlGenericControl divLimitReached;
		private HtmlGenericControl divNoPermission;

		/// <summary>
		/// Row containers filled by the Add*Item methods. MakePage nests each one inside its outer
		/// div and appends the section's buttons after the rows. The click handlers search these
		/// containers for their checkboxes.
		/// </summary>
		private HtmlGenericControl divCheckOutContent;
		private HtmlGenericControl divCheckInContent;
		private HtmlGenericControl divCheckedOutContent;
		private HtmlGenericControl divOnApprovalProcessContent;
		private HtmlGenericControl divLimitReachedContent;
		private HtmlGenericControl divNoPermissionContent;

		/// <summary>
		/// Each prefix is followed by the document's index in docInfoList, e.g. chkboxCheckIn_3 for
		/// the fourth entry. Handlers recover the index with TrimStart on the prefix's characters,
		/// which strips any leading character that appears anywhere in the prefix. A prefix must
		/// therefore contain no digits, or part of the index would be stripped as well.
		/// </summary>
		private readonly string chkboxCheckOutPrefix = "chkboxCheckOut_";
		private readonly string chkboxCheckInPrefix = "chkboxCheckIn_";
		private readonly string fileupInputPrefix = "fileupInput_";
		private readonly string chkboxRequestUserPrefix = "chkboxRequestUser_";
		private readonly string chkboxRequestAdminPrefix = "chkboxRequestAdmin_";
		private readonly string chkboxForceCheckInPrefix = "chkboxForceCheckIn_";

        /// <summary>
        /// Set inside the MakePage loop as soon as any document's unified permissions grant doc
        /// type admin. It is read after the loop to decide whether the checked-out section gets a
        /// Force Check In button.
        /// </summary>
        private bool isDocTypeAdminForAnyDocType = false;

		#endregion Private Members

		#region Protected Members

		protected System.Web.UI.HtmlControls.HtmlHead Head1;

		/// <summary>
		/// Receives the theme's sidebar settings in OnLoad.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlGenericControl body;

		/// <summary>
		/// MakePage appends every section and section break here. Its current control count decides
		/// whether a spacer is put in front of a section.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		#endregion Protected Members

        #region Protected Event Handlers

        /// <summary>
        /// Builds the dynamic controls during init, so they exist before ASP.NET applies the posted
        /// values and raises button click events. If they were built later, the posted checkbox
        /// ticks and the clicks on generated buttons would not reach these controls.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

			currentUser = myUtil.GetCurrentUser(this);
			docInfoList = myUtil.GetDocInfoListByQueryStringId(this);

            // With a null or empty list nothing is generated and only the markup is shown. OnLoad
            // still runs and applies the theme.
            if (docInfoList == null || docInfoList.Count < 1)
                return;

			MakePage();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

			// The identifier returned by the sidebar setup selects the stylesheet link that is
			// added to the page head.
			Guid newestId = UITheme.SetSideBarProperties(HttpContext.Current, body, null, currentUser.Id.Value);
			this.Header.Controls.Add(UITheme.CreateCssLink(newestId));
        }

        #endregion // Protected Event Handlers

        #region Private Implementation


        /// <summary>
        /// Runs once per request from OnInit. It first works out how many more check-outs this user
        /// may take, then classifies each distinct document into a section. Last, it renders the
        /// sections that exist in a fixed order: check out, check in, checked out by another user,
        /// on approval process, limit reached, no permission.
        /// </summary>
        private void MakePage()
        {
			// Checking to see if the user has Check Outs left
			int? checkoutCountLimit = null;

			// A CheckOutLimit of zero or less leaves checkoutCountLimit null, which the loop below
			// treats as no limit at all.
			XmlKeyedSection.CheckOutSettings csSettings = new XmlKeyedSection.CheckOutSettings();

			if (csSettings.CheckOutLimit > 0)
			{
				DocumentCheckedOutCollection coll = new DocumentCheckedOutCollection();

				// The user's current check-out count is narrowed by the user's permission-limiting
				// field values only when that feature is enabled in the doc props settings;
				// otherwise a null field ID is passed.
				XmlKeyedSection.DocPropsSettings section = new XmlKeyedSection.DocPropsSettings();

				// Get the current count of checked out documents
				int currentCheckOutCount = DocumentCheckedOutCollection.GetCountByUser(
                     currentUser.Id.Value
                    , null
                    ,section.EnableFieldForLimitingPermissions ? section.GlobalDocTypeFieldIdForLimitingPermissions : null
                    , currentUser.UserDocTypePermissionLimitingFieldValueCollectionByUserId.Select(fv => fv.FieldValue).ToArray()
                    , null
                    , null);


				// The remaining allowance is never negative. With a limit of 5 and 3 current
				// check-outs it is 5 - 3 = 2; with 7 current check-outs it is set to 0 rather than
				// -2.
				if (currentCheckOutCount >= csSettings.CheckOutLimit)
				{
					checkoutCountLimit = 0;
				}
				else
				{
					checkoutCountLimit = csSettings.CheckOutLimit - currentCheckOutCount;
				}
			}



			// Records the documents already classified, so a document listed twice gets only one
			// row, placed according to its first occurrence.
			List<Guid> docIds = new List<Guid>();

			// Check out docs counter
			int checkOutDocsCount = 0;

			// The foreach casts every entry to DocIdDocInfo, so each entry in the list must be of
			// that type or derive from it.
			foreach (DocIdDocInfo docInfo in docInfoList)
			{
                Guid docId = docInfo.DocId;

				if (!docIds.Contains(docId))
				{
					docIds.Add(docId);

                    // Reading .Value assumes every listed document has a current major version;
                    // its path supplies the default display name.
                    Guid docCurrentVersionMajor = Document.GetDocCurrentVersionMajorId(docId).Value;
					string docCurrentMajorPath = DocumentVersion.GetDocPathByDocVersionId(docCurrentVersionMajor);
					// This is the row number written into control IDs. The handlers index
					// docInfoList with it to get this entry back.
					int docInfoIndex = docInfoList.IndexOf(docInfo);
					// The file name of the version path is shown by default. When a
					// DocumentVersionFile record exists for the version, its BaseName replaces it.
					string docName = Path.GetFileName(docCurrentMajorPath);


					// Creating a Document Version File object if available
					DocumentVersionFile dvmFile = new DocumentVersionFile();

					if (dvmFile.LoadByPrimaryKey(docCurrentVersionMajor))
						docName = dvmFile.BaseName;

                    Guid docTypeId = docInfo.DocTypeId;

					// Get permissions for this user, doc, docType
                    DocTypePermission dtPermissions = DocTypePermission.GetUnifiedPermissions(
                            docTypeId: docTypeId
                        , userId: currentUser.Id.Value
                        , docId: docId
                        , postScanDocId: null
                        , preloadedCreatorPermission:null
                        , preloadedDocCreatedByUserId:null);

					// One doc type admin grant anywhere in the list is enough to show the Force
					// Check In button for the whole checked-out section, while each row's own
					// checkbox still depends on that document's permissions.
					if (dtPermissions.AllowDocTypeAdmin.Value)
						isDocTypeAdminForAnyDocType = true;

					DocumentCheckedOut coDoc = new DocumentCheckedOut();

					// LoadCustom with only a document ID reports whether a check-out record exists
					// for it, held by any user. coDoc keeps that record for the holder tests
					// below.
					bool isCheckedOut = coDoc.LoadCustom(docId);

					// A free document is offered for check-out only when the user can edit it.
					// Otherwise it falls past the checked-out tests, which all need isCheckedOut,
					// and lands in the no-permission section.
					if (!isCheckedOut)
					{
						// Check Out
						if (dtPermissions.AllowDocEdit.Value)
						{
							// Check to see if there is an approval process, are they supposed to check out
							XmlKeyedSection.ApprovalProcessSettings apSettings = new XmlKeyedSection.ApprovalProcessSettings();

							// When the approval settings forbid check-out, a document with any
							// approval process steps is listed under on approval instead. It does
							// not use up any of the check-out allowance.
							if (!apSettings.AllowCheckOut)
							{
								if (ApprovalProcessStepCollection.GetCountByDocument(docId) > 0)
								{
									AddOnApprovalProcessItem(docName);

									continue;
								}
							}

							// Check to see if they have a limit on the number of Check Outs
							if (checkoutCountLimit.HasValue)
							{
								// Only documents placed in the check-out section on this pass are
								// counted. Example: with an allowance of 2 and four editable free
								// documents, the first two in list order get check-out rows and
								// the other two get limit-reached rows.
								if (checkOutDocsCount >= checkoutCountLimit.Value)
								{
									AddLimitReachedItem(docName);

									continue;
								}
							}


							AddCheckOutItem(docInfoIndex, docName);

							checkOutDocsCount++;

							continue;
						}
					}


					// Check in
					if (isCheckedOut)
					{
						// A check-out held by the current user is offered for check-in only with
						// edit permission. Without edit permission the document falls to the next
						// test and can still be listed as checked out.
						if (coDoc.UserId == currentUser.Id && dtPermissions.AllowDocEdit.Value)
						{
							AddCheckInItem(docInfoIndex, docName);

							continue;
						}
					}


					// Checked out, another user
					if (isCheckedOut
						&& (currentUser.IsAdministrator() || dtPermissions.AllowDocTypeAdmin.Value || dtPermissions.AllowDocEdit.Value))
					{
						// Any remaining check-out seen by an administrator, a doc type admin or an
						// editor lands here. The holder's user record is loaded so the row can
						// show the holder's name.
						User checkoutUser = new User();
						checkoutUser.LoadByPrimaryKey(coDoc.UserId.Value);

                        AddCheckedOutItem(
                             coDoc
                            , docInfoIndex, docName
                            , checkoutUser
                            , dtPermissions.AllowDocTypeAdmin.Value);

						continue;
					}

					// No permission
					AddNoPermissionItem(docName);
				}
			}


			// The check-out section is always rendered first, so it never needs a spacer in front
			// of it.
			if (divCheckOut != null)
			{
				divCheckOut.Controls.Add(divCheckOutContent);

				// The content div is nested into the section div before the buttons are added, so
				// the buttons render below the rows inside the same container.
				this.form1.Controls.Add(divCheckOut);

				// Adding buttons div
				this.AddButtonsBreak(divCheckOutContent);

				// Draw the buttons
				WebImageButton currentButton = new WebImageButton();

				divCheckOutContent.Controls.Add(currentButton);

				currentButton.ToolTip = (string)GetLocalResourceObject("SR_CheckOut");

				// The button basic properties
				currentButton.ID = "btnCheckOut";
				// This server-side click handler can fire on postback only because this same
				// button, with this same ID, is created again on every request.
				currentButton.Click += new ClickHandler(btnCheckOut_Click);

				currentButton.UseBrowserDefaults = false;

				currentButton.Style.Add("display", "inline");

				// Custom rounded-corner rendering draws the button from five state images held in
				// the page's local resources. The pixel size is fixed per button; the other
				// generated buttons follow the same pattern.
				currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

				currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCheckOutDefault");
				currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCheckOutDisabled");
				currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCheckOutFocus");
				currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCheckOutHover");
				currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCheckOutPressed");

				currentButton.Appearance.Style.Height = 27;
				currentButton.Appearance.Style.Width = 92;


				// Separator
				HtmlGenericControl spanSep = new HtmlGenericControl("span");
				spanSep.Attributes.Add("class", "buttonSeparator");
				divCheckOutContent.Controls.Add(spanSep);

				// Draw the buttons
				currentButton = new WebImageButton();

				divCheckOutContent.Controls.Add(currentButton);

				currentButton.ToolTip = (string)GetLocalResourceObject("SR_CheckOutDownload");

				// The button basic properties
				currentButton.ID = "btnCheckOutDownload";
				// This second button checks out the ticked rows just like Check Out, and then
				// starts a download of those same documents.
				currentButton.Click += new ClickHandler(btnCheckOutDownload_Click);

				currentButton.UseBrowserDefaults = false;

				currentButton.Style.Add("display", "inline");

				currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

				currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnDownloadDefault");
				currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnDownloadDisabled");
				currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnDownloadFocus");
				currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnDownloadHover");
				currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnDownloadPressed");

				currentButton.Appearance.Style.Height = 27;
				currentButton.Appearance.Style.Width = 92;


				// Separator
				spanSep = new HtmlGenericControl("span");
				spanSep.Attributes.Add("class", "buttonSeparator");
				divCheckOutContent.Controls.Add(spanSep);

				// Draw the buttons
				currentButton = new WebImageButton();

				divCheckOutContent.Controls.Add(currentButton);

				currentButton.ToolTip = (string)GetLocalResourceObject("SR_CloseWindow");

				// The button basic properties
				currentButton.ID = "btnCloseWindowCheckOut";
				// Closes the window entirely in the browser; no postback happens.
				currentButton.ClientSideEvents.Click = "this.window.close()";

				currentButton.UseBrowserDefaults = false;

				currentButton.Style.Add("display", "inline");

				currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

				currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseDefault");
				currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseDisabled");
				currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseFocus");
				currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseHover");
				currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnClosePressed");

				currentButton.Appearance.Style.Height = 27;
				currentButton.Appearance.Style.Width = 74;
			}


			if (divCheckIn != null)
			{
				// A spacer goes in front of this section only when form1 already holds more than
				// one control, and the same test is applied to each later section.
				if (this.form1.Controls.Count > 1)
				{
					this.AddSectionBreak(this.form1);
				}

				divCheckIn.Controls.Add(divCheckInContent);

				this.form1.Controls.Add(divCheckIn);


				HtmlGenericControl barDiv = new HtmlGenericControl("div");

				// NeatUpload's inline progress bar is placed in the section that holds the file
				// inputs posted by the Check In button.
				Brettle.Web.NeatUpload.ProgressBar prog = new Brettle.Web.NeatUpload.ProgressBar();
				prog.Inline = true;

				barDiv.Controls.Add(prog);

				divCheckInContent.Controls.Add(barDiv);

				// Adding buttons div
				this.AddButtonsBreak(divCheckInContent);

				// Draw the buttons
				WebImageButton currentButton = new WebImageButton();

				divCheckInContent.Controls.Add(currentButton);

				currentButton.ToolTip = (string)GetLocalResourceObject("SR_CheckIn");

				// The button basic properties
				currentButton.ID = "btnUpload";
				// Check In posts the file chosen in each row's InputFile along with the row
				// checkboxes.
				currentButton.Click += new ClickHandler(btnUpload_Click);

				currentButton.UseBrowserDefaults = false;

				currentButton.Style.Add("display", "inline");

				currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

				currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCheckInDefault");
				currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCheckInDisabled");
				currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCheckInFocus");
				currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCheckInHover");
				currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCheckInPressed");

				currentButton.Appearance.Style.Height = 27;
				currentButton.Appearance.Style.Width = 82;


				// Preparing the JavaScript to update the label with file name
				// Creating a string for use with JavaScript file check
				string chkClntIds = "";

				foreach (string checkBoxClntID in jsUploadCheckBoxClientIds)
				{
					chkClntIds += "'" + checkBoxClntID + "',";
				}

				chkClntIds = chkClntIds.TrimEnd(',');

				// Creating a string for use with JavaScript file controls


				string fuClntIds = "";

				foreach (string fileControlClntID in jsUploadFileControlClientIds)
				{
					fuClntIds += "'" + fileControlClntID + "',";
				}

				fuClntIds = fuClntIds.TrimEnd(',');


				string docOrgNames = "";

				foreach (string docOrgName in jsUploadOriginalDocNames)
				{
					docOrgNames += "'" + docOrgName + "',";
				}

				docOrgNames = docOrgNames.TrimEnd(',');


				// Separator
				HtmlGenericControl spanSep = new HtmlGenericControl("span");
				spanSep.Attributes.Add("class", "buttonSeparator");
				divCheckInContent.Controls.Add(spanSep);


				// Draw the buttons
				currentButton = new WebImageButton();

				divCheckInContent.Controls.Add(currentButton);

				currentButton.ToolTip = (string)GetLocalResourceObject("SR_UndoCheckOut");


				// The button basic properties
				currentButton.ID = "btnUndoCheckOut";
				// Undo uses the same row checkboxes as Check In but ignores any chosen files.
				currentButton.Click += new ClickHandler(btnUndoCheckOut_Click);

				currentButton.UseBrowserDefaults = false;

				currentButton.Style.Add("display", "inline");

				currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

				currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnUndoDefault");
				currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnUndoDisabled");
				currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnUndoFocus");
				currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnUndoHover");
				currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnUndoPressed");

				currentButton.Appearance.Style.Height = 27;
				currentButton.Appearance.Style.Width = 74;


				// Separator
				spanSep = new HtmlGenericControl("span");
				spanSep.Attributes.Add("class", "buttonSeparator");
				divCheckInContent.Controls.Add(spanSep);


				// Draw the buttons
				currentButton = new WebImageButton();

				divCheckInContent.Controls.Add(currentButton);

				currentButton.ToolTip = (string)GetLocalResourceObject("SR_Download");


				// The button basic properties
				currentButton.ID = "btnZipDownload";
				// This button downloads the ticked checked-out documents without changing their
				// check-out state.
				currentButton.Click += new ClickHandler(btnZipDownload_Click);

				currentButton.UseBrowserDefaults = false;

				currentButton.Style.Add("display", "inline");

				currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

				currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnDownloadDefault");
				currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnDownloadDisabled");
				currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnDownloadFocus");
				currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnDownloadHover");
				currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnDownloadPressed");

				currentButton.Appearance.Style.Height = 27;
				currentButton.Appearance.Style.Width = 92;


				// Separator
				spanSep = new HtmlGenericControl("span");
				spanSep.Attributes.Add("class", "buttonSeparator");
				divCheckInContent.Controls.Add(spanSep);

				// Draw the buttons
				currentButton = new WebImageButton();

				divCheckInContent.Controls.Add(currentButton);

				currentButton.ToolTip = (string)GetLocalResourceObject("SR_CloseWindow");

				// The button basic properties
				currentButton.ID = "btnCloseWindowCheckIn";
				currentButton.ClientSideEvents.Click = "this.window.close()";

				currentButton.UseBrowserDefaults = false;

				currentButton.Style.Add("display", "inline");

				currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

				currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseDefault");
				currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseDisabled");
				currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseFocus");
				currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseHover");
				currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnClosePressed");

				currentButton.Appearance.Style.Height = 27;
				currentButton.Appearance.Style.Width = 74;
			}


			if (divCheckedOut != null)
			{
				if (this.form1.Controls.Count > 1)
				{
					this.AddSectionBreak(this.form1);
				}

				divCheckedOut.Controls.Add(divCheckedOutContent);

				this.form1.Controls.Add(divCheckedOut);

				// Adding buttons div
				this.AddButtonsBreak(divCheckedOutContent);

				// Draw the buttons
				WebImageButton currentButton = new WebImageButton();

				divCheckedOutContent.Controls.Add(currentButton);

				currentButton.ToolTip = (string)this.GetLocalResourceObject("SR_SendRequest");

				// The button basic properties
				currentButton.ID = "btnSendCheckInRequest";
				currentButton.Click += new ClickHandler(btnSendCheckInRequest_Click);

				currentButton.UseBrowserDefaults = false;

				currentButton.Style.Add("display", "inline");

				currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

				currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnRequestDefault");
				currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnRequestDisabled");
				currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnRequestFocus");
				currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnRequestHover");
				currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnRequestPressed");

				currentButton.Appearance.Style.Height = 27;
				currentButton.Appearance.Style.Width = 82;

				// Separator
				HtmlGenericControl spanSep = new HtmlGenericControl("span");
				spanSep.Attributes.Add("class", "buttonSeparator");

				// Force Check In is shown to administrators and to users holding doc type admin on
				// at least one listed document. Its separator is added only together with the
				// button.
				if (currentUser.IsAdministrator() || this.isDocTypeAdminForAnyDocType)
				{
					divCheckedOutContent.Controls.Add(spanSep);

					// Draw the buttons
					currentButton = new WebImageButton();

					divCheckedOutContent.Controls.Add(currentButton);

					currentButton.ToolTip = (string)this.GetLocalResourceObject("SR_ForceCheckIn");

					// The button basic properties
					currentButton.ID = "btnForceCheckIn";
					currentButton.Click += new ClickHandler(btnForceCheckIn_Click);

					currentButton.UseBrowserDefaults = false;

					currentButton.Style.Add("display", "inline");

					currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

					currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnForceDefault");
					currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnForceDisabled");
					currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnForceFocus");
					currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnForceHover");
					currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnForcePressed");

					currentButton.Appearance.Style.Height = 27;
					currentButton.Appearance.Style.Width = 74;
				}


				spanSep = new HtmlGenericControl("span");
				spanSep.Attributes.Add("class", "buttonSeparator");
				divCheckedOutContent.Controls.Add(spanSep);

				// Draw the buttons
				currentButton = new WebImageButton();

				divCheckedOutContent.Controls.Add(currentButton);

				currentButton.ToolTip = (string)GetLocalResourceObject("SR_CloseWindow");

				// The button basic properties
				currentButton.ID = "btnCloseWindowCheckedOut";
				currentButton.ClientSideEvents.Click = "this.window.close()";

				currentButton.UseBrowserDefaults = false;

				currentButton.Style.Add("display", "inline");

				currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

				currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseDefault");
				currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseDisabled");
				currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseFocus");
				currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseHover");
				currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnClosePressed");

				currentButton.Appearance.Style.Height = 27;
				currentButton.Appearance.Style.Width = 74;


				// Stays empty until btnSendCheckInRequest_Click reports what was sent. The float
				// and clear styles put it on its own line below the buttons.
				this.lblRequest.ID = "lblRequest";
				this.lblRequest.CssClass = "labelError";
				this.lblRequest.Style.Add("float", "left");
				this.lblRequest.Style.Add("clear", "left");

				this.lblRequest.Text = "";

				divCheckedOutContent.Controls.Add(this.lblRequest);
			}

			// The on-approval, limit-reached and no-permission sections only list names; their
			// single button closes the window.
			if (divOnApprovalProcess != null)
			{
				if (this.form1.Controls.Count > 1)
				{
					this.AddSectionBreak(this.form1);
				}

				divOnApprovalProcess.Controls.Add(divOnApprovalProcessContent);

				this.form1.Controls.Add(divOnApprovalProcess);

				this.AddButtonsBreak(divOnApprovalProcessContent);

				// Draw the buttons
				WebImageButton currentButton = new WebImageButton();

				divOnApprovalProcessContent.Controls.Add(currentButton);

				currentButton.ToolTip = (string)this.GetLocalResourceObject("SR_CloseWindow");

				// The button basic properties
				currentButton.ID = "btnCloseWindowOnAP";
				currentButton.ClientSideEvents.Click = "this.window.close()";

				currentButton.UseBrowserDefaults = false;

				currentButton.Style.Add("display", "inline");

				currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

				currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseDefault");
				currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseDisabled");
				currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseFocus");
				currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseHover");
				currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnClosePressed");

				currentButton.Appearance.Style.Height = 27;
				currentButton.Appearance.Style.Width = 74;
			}


			if (divLimitReached != null)
			{
				if (this.form1.Controls.Count > 1)
				{
					this.AddSectionBreak(this.form1);
				}

				divLimitReached.Controls.Add(divLimitReachedContent);

				this.form1.Controls.Add(divLimitReached);

				this.AddButtonsBreak(divLimitReachedContent);

				// Draw the buttons
				WebImageButton currentButton = new WebImageButton();

				divLimitReachedContent.Controls.Add(currentButton);

				currentButton.ToolTip = (string)this.GetLocalResourceObject("SR_CloseWindow");

				// The button basic properties
				currentButton.ID = "btnCloseWindowLimitReached";
				currentButton.ClientSideEvents.Click = "this.window.close()";

				currentButton.UseBrowserDefaults = false;

				currentButton.Style.Add("display", "inline");

				currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

				currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseDefault");
				currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseDisabled");
				currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseFocus");
				currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseHover");
				currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnClosePressed");

				currentButton.Appearance.Style.Height = 27;
				currentButton.Appearance.Style.Width = 74;
			}


			if (divNoPermission != null)
			{
				if (this.form1.Controls.Count > 1)
				{
					this.AddSectionBreak(this.form1);
				}

				divNoPermission.Controls.Add(divNoPermissionContent);

				this.form1.Controls.Add(divNoPermission);

				this.AddButtonsBreak(divNoPermissionContent);

				// Draw the buttons
				WebImageButton currentButton = new WebImageButton();

				divNoPermissionContent.Controls.Add(currentButton);

				currentButton.ToolTip = (string)this.GetLocalResourceObject("SR_CloseWindow");

				// The button basic properties
				currentButton.ID = "btnCloseWindowNoPerm";
				currentButton.ClientSideEvents.Click = "this.window.close()";

				currentButton.UseBrowserDefaults = false;

				currentButton.Style.Add("display", "inline");

				currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

				currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseDefault");
				currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseDisabled");
				currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseFocus");
				currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnCloseHover");
				currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnClosePressed");

				currentButton.Appearance.Style.Height = 27;
				currentButton.Appearance.Style.Width = 74;
			}
        }

		// Adding a page section break
		private void AddSectionBreak(Control c)
		{
			// Appends an empty span styled 15px high to act as the gap between two sections.
			HtmlGenericControl div = new HtmlGenericControl("span");

			div.Attributes.Add("style", "height: 15px");

			c.Controls.Add(div);
		}

		// Adding a buttons break
		private void AddButtonsBreak(Control c)
		{
			// A horizontal rule with the separator class divides a section's rows from its
			// buttons.
			HtmlGenericControl div = new HtmlGenericControl("hr");

			div.Attributes.Add("class", "separator");

			c.Controls.Add(div);
		}

		// Adding Check Out item
		private void AddCheckOutItem(int docInfoIndex, string docName)
		{
			// Check if div has been created
			if (divCheckOut == null)
			{
				// On first use this builds the section: the outer div with a fixed ID, the header
				// with its help button, and a content div. MakePage attaches the content div to
				// the section later.
				divCheckOut = new HtmlGenericControl("div");

				// Giving it an ID
				divCheckOut.ID = "divCheckOut";

				// Adding the header
				HtmlGenericControl divHeader = new HtmlGenericControl("div");
				divHeader.Attributes.Add("class", "actionHeader");
				divHeader.Controls.Add(this.makeHeader("checkout", "checkout", (string)this.GetLocalResourceObject("SR_CheckOutDocuments")));

				divCheckOut.Controls.Add(divHeader);

				// Making the doc content div
				divCheckOutContent = new HtmlGenericControl("div");
				divCheckOutContent.Attributes.Add("class", "contentContainer");
			}

			HtmlGenericControl innerContainer = new HtmlGenericControl("span");
			innerContainer.Attributes.Add("style", "margin-bottom: 3px; display: inline-block");

			// Create the check box
			CheckBox chkBox = new CheckBox();
			// The index suffix is what btnCheckOut_Click and btnCheckOutDownload_Click parse back
			// to find the document.
			chkBox.ID = this.chkboxCheckOutPrefix + docInfoIndex.ToString();

			// Rows start ticked only on the first render. On postback the posted value decides, so
			// a box the user unticked is not ticked again.
			if (!Page.IsPostBack)
				chkBox.Checked = true;

			innerContainer.Controls.Add(chkBox);


			Label lblDocName = new Label();
			lblDocName.Text = docName;
			lblDocName.CssClass = "labelMedium";
			lblDocName.Attributes.Add("style", "margin-bottom: 0px");

			innerContainer.Controls.Add(lblDocName);

			// Each row is an inline-block span of checkbox and name followed by a line break.
			divCheckOutContent.Controls.Add(innerContainer);

			// Line break after the row
			divCheckOutContent.Controls.Add(new LiteralControl("<br />"));
		}

		// Adding Check In item
		private void AddCheckInItem(int docInfoIndex, string docName)
		{
			// Check if div has been created
			if (divCheckIn == null)
			{
				divCheckIn = new HtmlGenericControl("div");

				// Giving it an ID
				divCheckIn.ID = "divCheckIn";

				// Adding the header
				HtmlGenericControl divHeader = new HtmlGenericControl("div");
				divHeader.Attributes.Add("class", "actionHeader");
				divHeader.Controls.Add(this.makeHeader("checkin", "checkin", (string)this.GetLocalResourceObject("SR_CheckInDocuments")));

				divCheckIn.Controls.Add(divHeader);

				// Making the doc content div
				divCheckInContent = new HtmlGenericControl("div");
				divCheckInContent.Attributes.Add("class", "contentContainer");
			}

			HtmlGenericControl innerContainer = new HtmlGenericControl("span");
			innerContainer.Attributes.Add("style", "margin-bottom: 2px; display: inline-block");

			// Create the check box
			CheckBox chkBox = new CheckBox();
			chkBox.ID = this.chkboxCheckInPrefix + docInfoIndex.ToString();

			if (!Page.IsPostBack)
				chkBox.Checked = true;


			// Recorded at the same position as the document's name and its file input ID, which
			// keeps the three collections aligned by row.
			this.jsUploadCheckBoxClientIds.Add(chkBox.ClientID);


			innerContainer.Controls.Add(chkBox);

			// Add the document name
			Label lblDocName = new Label();
			lblDocName.Text = docName;

			jsUploadOriginalDocNames.Add(docName);

			lblDocName.CssClass = "labelMedium";
			lblDocName.Attributes.Add("style", "margin-bottom: 0px");

			innerContainer.Controls.Add(lblDocName);

			divCheckInContent.Controls.Add(innerContainer);

			// Create a span
			HtmlGenericControl divFile = new HtmlGenericControl("div");
			divFile.Attributes.Add("style", "margin-bottom: 5px; padding: 0px; white-space: nowrap");

			// Add label 'Updated File'
			lblDocName = new Label();
			lblDocName.Text = (string)GetLocalResourceObject("SR_UpdatedFile");
			lblDocName.CssClass = "labelSmall";
			lblDocName.Attributes.Add("style", "margin-right: 5px");

			// Create the input file control
			InputFile inputFile = new InputFile();
			// The file input shares the row's index with its checkbox. btnUpload_Click looks the
			// file up by this ID after matching a ticked checkbox.
			inputFile.ID = this.fileupInputPrefix + docInfoIndex.ToString();

			this.jsUploadFileControlClientIds.Add(inputFile.ClientID);

			inputFile.Width = Unit.Percentage(90);
			inputFile.CssClass = "fileUpload";

			// Adding all to a div
			divFile.Controls.Add(inputFile);

			// Actual rendering
			divCheckInContent.Controls.Add(divFile);
		}

		// Adding Checked Out document item
        private void AddCheckedOutItem(DocumentCheckedOut dco, int docInfoIndex, string docName, User CheckedOutUser, bool isDocTypeAdmin)
        {
            // Check if div has been created
            if (divCheckedOut == null)
            {
                divCheckedOut = new HtmlGenericControl("div");

                // Giving it an ID
                divCheckedOut.ID = "divCheckedOut";

                // Adding the header
                HtmlGenericControl divHeader = new HtmlGenericControl("div");
                divHeader.Attributes.Add("class", "actionHeader");
                // The header's help button ID is checkedout while the help topic is checkout. Each
                // section passes its own button ID, so the IDs stay distinct on the page.
                divHeader.Controls.Add(this.makeHeader("checkedout", "checkout", (string)this.GetLocalResourceObject("SR_DocsCheckedOutAnotherUser")));

                divCheckedOut.Controls.Add(divHeader);

                // Making the doc content div
                divCheckedOutContent = new HtmlGenericControl("div");
                divCheckedOutContent.Attributes.Add("class", "contentContainer");
            }

            HtmlGenericControl innerContainer = new HtmlGenericControl("div");
            innerContainer.Attributes.Add("style", "margin-bottom: 10px; display: inline-block");

            // Add the user who checked the document out
            Label lblDocName = new Label();
            // The holder's domain user name is shown with a colon and a non-breaking space in
            // front of the document name.
            lblDocName.Text = CheckedOutUser.DomainUserName + ":&nbsp;";

            lblDocName.CssClass = "labelMedium";

            innerContainer.Controls.Add(lblDocName);

            // Add the document name
            lblDocName = new Label();
            lblDocName.Text = docName;

            lblDocName.CssClass = "labelMedium";

            innerContainer.Controls.Add(lblDocName);

            // Line break after the row
            innerContainer.Controls.Add(new LiteralControl("<br />"));

            // Create the check box for CheckIn Request
            CheckBox chkBox = new CheckBox();
            // Ticked by default on first render, so Send Request reaches the holder of every row
            // unless the user unticks it.
            chkBox.ID = this.chkboxRequestUserPrefix + docInfoIndex.ToString();

            chkBox.Text = (string)this.GetLocalResourceObject("SR_SendCheckInRequestToUser");

            chkBox.CssClass = "labelSmall";
            chkBox.Attributes.Add("style", "margin-left: 10px");

            if (!Page.IsPostBack)
                chkBox.Checked = true;

            innerContainer.Controls.Add(chkBox);

            // Line break after the row
            innerContainer.Controls.Add(new LiteralControl("<br />"));

            // Create the check box for Force CheckIn
            chkBox = new CheckBox();

            // Per document, an administrator or doc type admin gets a force check-in box, which
            // btnForceCheckIn_Click reads. Any other user gets a request-to-admin box, which
            // btnSendCheckInRequest_Click reads. Neither box starts ticked, and one section can
            // mix both kinds of row.
            if (currentUser.IsAdministrator() | isDocTypeAdmin )
            {
                chkBox.Text = (string)this.GetLocalResourceObject("SR_ForceCheckIn");

                chkBox.ID = this.chkboxForceCheckInPrefix + docInfoIndex.ToString();
            }
            else
            {
                chkBox.Text = (string)this.GetLocalResourceObject("SR_SendCheckInRequestToAdmin");

                chkBox.ID = this.chkboxRequestAdminPrefix + docInfoIndex.ToString();
            }

            chkBox.CssClass = "labelSmall";
            chkBox.Attributes.Add("style", "margin-left: 10px");

            innerContainer.Controls.Add(chkBox);


            divCheckedOutContent.Controls.Add(innerContainer);
        }

		// Adding an item that is on approval process
		private void AddOnApprovalProcessItem(string docName)
		{
			// Check if div has been created
			if (divOnApprovalProcess == null)
			{
				// These rows carry only a name, with no checkbox and no index, so no handler ever
				// acts on documents listed under on approval.
				divOnApprovalProcess = new HtmlGenericControl("div");

				// Giving it an ID
				divOnApprovalProcess.ID = "divOnApprovalProcessPath";

				// Adding the header
				HtmlGenericControl divHeader = new HtmlGenericControl("div");
				divHeader.Attributes.Add("class", "actionHeader");
				divHeader.Controls.Add(this.makeHeaderLeft("onapprovalProcess", "checkout", (string)this.GetLocalResourceObject("SR_DocsOnAP")));

				divOnApprovalProcess.Controls.Add(divHeader);

				// Making the doc content div
				divOnApprovalProcessContent = new HtmlGenericControl("div");
				divOnApprovalProcessContent.Attributes.Add("class", "contentContainer");
			}

			// Add the document name
			Label lblDocName = new Label();
			lblDocName.Text = docName;

			lblDocName.CssClass = "labelMedium";

			divOnApprovalProcessContent.Controls.Add(lblDocName);

			// Line break after the row
			divOnApprovalProcessContent.Controls.Add(new LiteralControl("<br />"));
        }

		// Adding an item that has reached the limit of documents that need to be check outed
		private void AddLimitReachedItem(string docName)
		{
			// Check if div has been created
			if (divLimitReached == null)
			{
				// Builds the limit-reached section on first use; its rows are names only, with no
				// checkbox and no index.
				divLimitReached = new HtmlGenericControl("div");

				// Giving it an ID
				divLimitReached.ID = "divLimitReachedPath";

				// Adding the header
				HtmlGenericControl divHeader = new HtmlGenericControl("div");
				divHeader.Attributes.Add("class", "actionHeader");
				divHeader.Controls.Add(this.makeHeaderLeft("limitReached", "checkout", (string)this.GetLocalResourceObject("SR_LimitReached")));

				divLimitReached.Controls.Add(divHeader);

				// Making the doc content div
				divLimitReachedContent = new HtmlGenericControl("div");
				divLimitReachedContent.Attributes.Add("class", "contentContainer");
			}

			// Add the document name
			Label lblDocName = new Label();
			lblDocName.Text = docName;

			lblDocName.CssClass = "labelMedium";

			divLimitReachedContent.Controls.Add(lblDocName);

			// Line break after the row
			divLimitReachedContent.Controls.Add(new LiteralControl("<br />"));
		}

		// Adding no permission item
		private void AddNoPermissionItem(string docName)
		{
			// Check if div has been created
			if (divNoPermission == null)
			{
				// Builds the no-permission section on first use; its rows are names only, with no
				// checkbox and no index.
				divNoPermission = new HtmlGenericControl("div");

				// Giving it an ID
				divNoPermission.ID = "divNoPermission";

				// Adding the header
				HtmlGenericControl divHeader = new HtmlGenericControl("div");
				divHeader.Attributes.Add("class", "actionHeader");
				divHeader.Controls.Add(this.makeHeaderLeft("nopermission", "checkout", (string)this.GetLocalResourceObject("SR_NoPermission")));

				divNoPermission.Controls.Add(divHeader);

				// Making the doc content div
				divNoPermissionContent = new HtmlGenericControl("div");
				divNoPermissionContent.Attributes.Add("class", "contentContainer");
			}

			// Add the document name
			Label lblDocName = new Label();
			lblDocName.Text = docName;

			lblDocName.CssClass = "labelMedium";

			divNoPermissionContent.Controls.Add(lblDocName);

			// Line break after the row
			divNoPermissionContent.Controls.Add(new LiteralControl("<br />"));
		}


		// Making a header
		private Control makeHeader(string sId, string sType, string sTitle)
		{
			// A div that contains all
			Table tabHeader = new Table();
			// A three-cell table: an empty 30% cell, the bold centred title in the middle 40%, and
			// the help button floated right in the last 30%. The equal side cells keep the title
			// centred across the full width.
			tabHeader.BorderWidth = 0;
			tabHeader.CellPadding = 0;
			tabHeader.CellSpacing = 0;

			tabHeader.Width = Unit.Percentage(100);

			TableRow tabRow = new TableRow();

			TableCell tabCell = new TableCell();
			tabCell.Width = Unit.Percentage(30);

			// Add the text
			tabRow.Controls.Add(tabCell);

			// Make the new cell for the title
			tabCell = new TableCell();
			tabCell.Width = Unit.Percentage(40);

			// Apply a style
			tabCell.Style.Add("text-align", "center");
			tabCell.Style.Add("font-weight", "bold");
			tabCell.Style.Add("white-space", "nowrap");


			Label lblHeadertitle = new Label();
			lblHeadertitle.Text = sTitle;

			tabCell.Controls.Add(lblHeadertitle);

			// Add the text
			tabRow.Controls.Add(tabCell);


			tabCell = new TableCell();
			tabCell.Width = Unit.Percentage(30);

			tabCell.Style.Add("text-align", "right");

			HtmlGenericControl spanHeader = new HtmlGenericControl("span");
			spanHeader.Style.Add("float", "right");

			// Add the help button
			// Draw the buttons
			WebImageButton currentButton = new WebImageButton();

			spanHeader.Controls.Add(currentButton);

			currentButton.ToolTip = (string)this.GetLocalResourceObject("SR_Help");

			// The button basic properties
			currentButton.ID = sId;
			// sId becomes the button ID, so each section must pass its own. sType is inserted as
			// the topic argument of the client-side loadHelp call.
			currentButton.ClientSideEvents.Click = "loadHelp('" + sType + "');";

			currentButton.UseBrowserDefaults = false;

			currentButton.Style.Add("display", "inline");

			currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

			currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnHelpDefault");
			currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnHelpDisabled"); ;
			currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnHelpFocus");
			currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnHelpHover");
			currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnHelpPressed");

			currentButton.Appearance.Style.Height = 27;
			currentButton.Appearance.Style.Width = 74;


			tabCell.Controls.Add(spanHeader);

			// Add the text
			tabRow.Controls.Add(tabCell);

			tabHeader.Controls.Add(tabRow);

			return tabHeader;
		}

		// Making a header
		private Control makeHeaderLeft(string sId, string sType, string sTitle)
		{
			// A div that contains all
			Table tabHeader = new Table();
			// A two-cell variant: the title cell takes 99% of the width and the help cell 1%. The
			// title is therefore centred over almost the whole row, with the button at its right
			// edge.
			tabHeader.BorderWidth = 0;
			tabHeader.CellPadding = 0;
			tabHeader.CellSpacing = 0;

			tabHeader.Width = Unit.Percentage(100);

			TableRow tabRow = new TableRow();

			TableCell tabCell = new TableCell();

			// Make the new cell for the title
			tabCell.Width = Unit.Percentage(99);
			tabCell.Style.Add("padding-left", "5px");

			// Apply a style
			tabCell.Style.Add("text-align", "center");
			tabCell.Style.Add("font-weight", "bold");
			tabCell.Style.Add("white-space", "nowrap");

			Label lblHeadertitle = new Label();
			lblHeadertitle.Text = sTitle;

			tabCell.Controls.Add(lblHeadertitle);

			// Add the text
			tabRow.Controls.Add(tabCell);


			tabCell = new TableCell();
			tabCell.Width = Unit.Percentage(1);

			tabCell.Style.Add("text-align", "right");

			HtmlGenericControl spanHeader = new HtmlGenericControl("span");
			spanHeader.Style.Add("float", "right");

			// Add the help button
			// Draw the buttons
			WebImageButton currentButton = new WebImageButton();

			spanHeader.Controls.Add(currentButton);

			currentButton.ToolTip = (string)this.GetLocalResourceObject("SR_Help");

			// The button basic properties
			currentButton.ID = sId;
			currentButton.ClientSideEvents.Click = "loadHelp('" + sType + "');";

			currentButton.UseBrowserDefaults = false;

			currentButton.Style.Add("display", "inline");

			currentButton.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;

			currentButton.RoundedCorners.ImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnHelpDefault");
			currentButton.RoundedCorners.DisabledImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnHelpDisabled"); ;
			currentButton.RoundedCorners.FocusImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnHelpFocus");
			currentButton.RoundedCorners.HoverImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnHelpHover");
			currentButton.RoundedCorners.PressedImageUrl = (string)GetLocalResourceObject("SR_IMG_BtnHelpPressed");

			currentButton.Appearance.Style.Height = 27;
			currentButton.Appearance.Style.Width = 74;


			tabCell.Controls.Add(spanHeader);

			// Add the text
			tabRow.Controls.Add(tabCell);

			tabHeader.Controls.Add(tabRow);

			return tabHeader;
		}

		// Event Handlers of the Web Buttons

		// Clicking on the Check Out button
		private void btnCheckOut_Click(object sender, ButtonEventArgs e)
		{
			// Runs on postback after MakePage has rebuilt the rows, so the checkboxes already hold
			// the posted ticks.
			List<Control> chkboxesCheckOut = new List<Control>();

			this.GetControlsThatStartWith(this.chkboxCheckOutPrefix, divCheckOutContent, true, ref chkboxesCheckOut);

			foreach (Control c in chkboxesCheckOut)
			{
				// Find out what row they checked
				int currentIndex;

				// TrimStart strips every leading character that appears in the prefix, so
				// chkboxCheckOut_12 becomes 12. A box whose ID does not parse is skipped.
				if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart(chkboxCheckOutPrefix.ToCharArray()), out currentIndex))
				{
					// CheckOutDocument returns without changes if someone has checked the document
					// out since the page was drawn.
					this.CheckOutDocument((DocIdDocInfo)docInfoList[currentIndex]);
				}
			}

			// window.open with an empty URL returns the window already named ContentCentral, and
			// its upper frame is reloaded so the results show the new state.
			String sScript = "var reloadResults = window.open('','ContentCentral',''); "; sScript += "reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";

			// Reload document versions window when accessing from document versions
			if (docInfoList[0] is VersionsDocInfo)
			{
				// Only the type of the first list entry decides whether a document versions window
				// is refreshed as well. The script checks that the window reference exists before
				// using it.
				sScript += "var reloadVersions = window.open('','documentversions',''); "; sScript += "if (reloadVersions) { reloadVersions.location.replace(reloadVersions.location.href); }";
			}

			ClientScript.RegisterStartupScript(GetType(), "reloadResults", sScript, true);

			String sScript2 = "window.location.replace(window.location.href);";
			// Reloading this page rebuilds the sections, so newly checked-out documents move from
			// the check-out section to the check-in section. location.replace adds no history
			// entry.
			ClientScript.RegisterStartupScript(GetType(), "replace", sScript2, true);
		}

		// Clicking on the Check Out and Download button
		private void btnCheckOutDownload_Click(object sender, ButtonEventArgs e)
		{
			// Only the ticked rows go into the download list, in the order the control search
			// returns them.
			List<DocInfo> tmpDocInfoList = new List<DocInfo>();

			List<Control> chkboxesCheckOut = new List<Control>();

			this.GetControlsThatStartWith(this.chkboxCheckOutPrefix, divCheckOutContent, true, ref chkboxesCheckOut);

			foreach (Control c in chkboxesCheckOut)
			{
				// Find out what row they checked
				int currentIndex;

				if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart(chkboxCheckOutPrefix.ToCharArray()), out currentIndex))
				{
					tmpDocInfoList.Add(docInfoList[currentIndex]);

					this.CheckOutDocument((DocIdDocInfo)docInfoList[currentIndex]);
				}
			}

			// Once all documents have been check outed, proceed with the downloading
			Guid docInfoId = DocInfo.AddToSessionAndReturnIdForQuerystring(this, tmpDocInfoList);

			String sScript = "var reloadResults = window.open('','ContentCentral',''); reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";

			// Reload document versions window when accessing from document versions
			if (docInfoList[0] is VersionsDocInfo)
			{
				sScript += "var reloadVersions = window.open('','documentversions',''); if (reloadVersions) { reloadVersions.location.replace(reloadVersions.location.href); }";
			}

			ClientScript.RegisterStartupScript(GetType(), "reloadResults", sScript, true);

			// After 1 s the results window's lower frame is pointed at the document viewer.
			// SaveDocument.aspx is then loaded in a hidden iframe with the list ID in N format: 32
			// hex digits, no hyphens.
			String sScript2 = "setTimeout(\"var downloadFile = window.open('','ContentCentral',''); "; sScript2 += "downloadFile.ccLowerFrame.location.replace('../DocumentViewer.htm'); ";
			sScript2 += "iframeHiddenNavToURL('./SaveDocument.aspx?docinfoid=" + docInfoId.ToString("N") + "');\",1000);";


			// Both timers start together when the page loads, so this reload comes about 3 s after
			// the download request.
			sScript2 += "\r\nsetTimeout(\"window.location.replace(window.location.href);\",4000);";
			
			ClientScript.RegisterStartupScript(GetType(), "downloadreplace", sScript2, true);
		}

		// Clicking the Check In button
		private void btnUpload_Click(object sender, ButtonEventArgs e)
		{
			// For each ticked row this moves the uploaded file into a new major version. It then
			// updates the doc type fields from capture forms, copies the file to secondary
			// storage, fires triggers, releases the check-out, and logs the action.
			List<Control> chkboxesCheckIn = new List<Control>();

			this.GetControlsThatStartWith(this.chkboxCheckInPrefix, divCheckInContent, true, ref chkboxesCheckIn);

			foreach (Control c in chkboxesCheckIn)
			{
				// Find out what row they checked
				int currentIndex;

				if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart(this.chkboxCheckInPrefix.ToCharArray()), out currentIndex))
				{
					// Find the Input File control
					InputFile tmpFile = divCheckInContent.FindControl(this.fileupInputPrefix + currentIndex.ToString()) as InputFile;

					// Check if they uploaded a file
					if (tmpFile != null && tmpFile.HasFile)
					{
						// Steps to Check In Document
						Guid docId = ((DocIdDocInfo)docInfoList[currentIndex]).DocId;

						DocumentCheckedOut dco = new DocumentCheckedOut();

						// Loading by document and current user means only the user's own check-out
						// is checked in. A row whose check-out has since been removed, or is held
						// by someone else, is skipped without a message.
						if (dco.LoadCustom(docId, currentUser.Id.Value))
						{
							// The new major version must exist before its file record and path are
							// read in the steps below.
							dco.UpToDocumentByDocumentId.AddVersionMajor(currentUser.DomainUserName, DocumentVersion.ActionEnum.CheckIn);

							// Setting the length
							dco.UpToDocumentByDocumentId.CurrentVersionMajor.NewVersionFile.FileSize = tmpFile.ContentLength;
							dco.UpToDocumentByDocumentId.CurrentVersionMajor.NewVersionFile.Save();

							// The target path of the new version's file; the upload is moved here,
							// not copied.
							string filename = dco.UpToDocumentByDocumentId.CurrentVersionMajor.GetDocPath();

							// Support different extensions - if the extension in the new file is 
							// different than the original, save the .Net upload temporary file 
							// to a location with the new extension
							string ext = Path.GetExtension(tmpFile.FileName);
							// Example: for a document stored as plan.doc and an upload named
							// plan.docx, .docx differs from .doc, so the version path is changed
							// to end in .docx before the move. The comparison is case-sensitive,
							// so .PDF against .pdf also counts as a change.
							if (Path.GetExtension(filename) != ext)
							{
								filename = dco.UpToDocumentByDocumentId.CurrentVersionMajor.ChangeExtension(ext);
							}

							// Added try-catch block
							try
							{
								// Save the file
								tmpFile.MoveTo(filename, MoveToOptions.Overwrite);
							}
							catch
							{
								// It's okay if the server is unable to access the file
							}

							// Retreiving the data for Doc Type Capture Forms
							if (dco.UpToDocumentByDocumentId.CurrentVersionMajor.IsCaptureForm.Value)
							{
								// A capture-form version is read back as a PDF to harvest its
								// field values. Any exception in this block is swallowed, and the
								// check-in carries on without the form data.
								try
								{
									// The using block disposes the PDF document once the form
									// record is saved, before the secondary copy of the same file.
									using (PDFDocument pdfDoc = new PDFDocument(filename))
									{
										// Assigning PDF4Net ID
										pdfDoc.SerialNumber = "PDF4NET-XXXXX-XXXXX-XXXXX-XXXXX-XXXXX";

										// Save form fields
										Dictionary<string, string> formFields = DocTypeCaptureForm.GetFormFields(pdfDoc, dco.UpToDocumentByDocumentId.DocTypeId.Value, dco.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.FormTypeEnum);

										// Reject unsafe user field values from incoming form deposits, since
										// we don't know for 100% certain they are authorized to set those fields
										DocTypeCaptureForm.RejectUnsafeFormFieldValues(formFields);

										// Using the signature field values, update the signature count
										int signatureCount = DocTypeCaptureForm.GetSignatureCount(pdfDoc);

										// The signature count taken from the PDF's signature
										// fields is saved with the form record below.
										dco.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.SignatureCount = signatureCount;

										DocTypeFieldCollection dtfc = new DocTypeFieldCollection();
										// Only the non-line-item fields of the doc type are
										// candidates for a name match.
										dtfc.LoadByDocTypeIdAndFieldType(dco.UpToDocumentByDocumentId.DocTypeId.Value, DocTypeFieldType.All, DocTypeFieldLineItemType.NonLineItem);

										// Get original fields and values
										Dictionary<Guid, string> fieldsandvalues = dco.UpToDocumentByDocumentId.GetFieldsAndValues(DocTypeFieldLineItemType.Both);

										// Form fields are matched to doc type fields by name,
										// ignoring case, and a match overwrites that field's value
										// keyed by field ID. Example: form field INVOICENO matches
										// a doc type field named InvoiceNo. Unmatched form fields
										// change no doc type value but are still kept in the form
										// XML.
										foreach (KeyValuePair<string, string> kvp in formFields)
										{
											// Match the formfield we just retreived with the DocTypeCollection, and see if we have any matching field names
											DocTypeField dtf = (from x in dtfc where string.Compare(x.Name, kvp.Key, StringComparison.InvariantCultureIgnoreCase) == 0 select x).FirstOrDefault();

											if (dtf != null)
											{
												// Updating the DocTypeField collection
												fieldsandvalues[dtf.Id.Value] = kvp.Value;
											}
										}

										// Setting the DocType fields using the updated values
										dco.UpToDocumentByDocumentId.SetFieldsAndValues(fieldsandvalues);

										// Storing forms fields
										dco.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.FormFieldsXml = Document.FieldsByNameToXml(formFields);
										// The form XML holds every harvested field; it is built
										// from formFields after RejectUnsafeFormFieldValues has
										// processed them.
										dco.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionForm.Save();
									}
								}
								catch
								{
									// An error may occur if the user does not have permisison to modify this document
								}
							}

							// Copying to a second storage location if a destination directory is set up
							Document.CopyToDocumentSecondary(filename, 
								dco.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.CaptureBaseDestinationPath,
								dco.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.BaseName,
								dco.DocumentId.Value);

							// Every step from here to the thumbnail queue shares one outer catch.
							// A failure in any step skips all the steps after it and goes straight
							// on to the log entry.
							try
							{
								// Update the Document table to reflect changes made on Check In (last modified, etc.)
								dco.UpToDocumentByDocumentId.ModifiedUtc = DateTime.UtcNow;
								dco.UpToDocumentByDocumentId.Save();

								// Invoke all workflow timer triggers listening for Content CheckIn events (the trigger will automatically
								// check the permissions before adding the service command).

								if ((BusinessObjects.Licensing.ContentCentralEdition.Enterprise == this._edition) || (BusinessObjects.Licensing.ContentCentralEdition.Hosting == this._edition))
								{
									// Workflow check-in triggers run only in the Enterprise and
									// Hosting editions. The parameters carry the catalog, doc type
									// and acting user IDs in N format.
									WorkflowTrigger.ContentCheckIn.DocType wtci = new WorkflowTrigger.ContentCheckIn.DocType(null, false);
									Dictionary<string, string> wtciParms = new Dictionary<string, string>();
									wtciParms.Add("CatalogId", dco.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.CatalogId.Value.ToString("N"));
									wtciParms.Add("DocTypeId", dco.UpToDocumentByDocumentId.DocTypeId.Value.ToString("N"));
									wtciParms.Add("UserId", currentUser.Id.Value.ToString("N"));

									wtci.CreateServiceCommand(dco.DocumentId.Value, true, false, wtciParms);
								}

								// Remove the Document Checked Out item
								dco.MarkAsDeleted();
								// Deleting the check-out record is what frees the document for
								// other users; a later MakePage no longer finds a check-out for
								// it.
								dco.Save();

								// Create thumbnail for the version if it's a PDF
								dco.UpToDocumentByDocumentId.CurrentVersionMajor.DocumentVersionFile.CreateThumbnail(filename, false);

                                // After creating the thumbnail, queue the document so that it can be analyzed and re-thumbnailed
                                // if there is a problem with it, without slowing down the user's participation on check-in.
                                try
                                {
                                    // A failure here must not stop the check-in from completing.
                                    ServiceCommand sc = new ServiceCommand();
                                    // Queues the new major version of its catalog in one service
                                    // command. The inner catch keeps a queue failure from reaching
                                    // the outer catch.
                                    sc.AddNew();
                                    List<Guid> versionIds = new List<Guid>();
                                    versionIds.Add(dco.UpToDocumentByDocumentId.CurrentVersionMajor.Id.Value);
                                    sc.SetCatalogCommandAddAndUpdateListedAtomic(dco.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId.CatalogId.Value, versionIds);
                                    sc.Save();   
                                }
                                catch
                                {

                                }
                            }
							catch
							{
								// It's no fatal if the work flow triggers fail, the document still got checked in
							}

							// The log records the path the upload was moved to, including any
							// changed extension. A failure while saving the log entry is ignored.
							LogEntry le = new LogEntry();
							le.AddNew();
							le.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
							le.UserId = currentUser.Id.Value;
							le.DomainUserName = currentUser.DomainUserName;
							le.Action = LogEntry.CheckInActionType.CheckIn.ToString();
							le.DocumentPath = filename;

							try
							{
								le.Save();
							}
							catch (Exception ex)
							{

							}
						}
					}
				}
			}


			// The flag is set after the loop whether or not any row was actually checked in.
			Session.Add("parmDocumentResults_DataSetChanged", true);

			String sScript = "var reloadResults = window.open('','ContentCentral',''); reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";

			// Reload document versions window when accessing from document versions
			if (docInfoList[0] is VersionsDocInfo)
			{
				sScript += "var reloadVersions = window.open('','documentversions',''); if (reloadVersions) { reloadVersions.location.replace(reloadVersions.location.href); }";
			}

			ClientScript.RegisterStartupScript(GetType(), "reloadResults", sScript, true);

			String sScript2 = "window.location.replace(window.location.href);";
			ClientScript.RegisterStartupScript(GetType(), "replace", sScript2, true);
		}

		// Clicking the Undo Check Out
		private void btnUndoCheckOut_Click(object sender, ButtonEventArgs e)
		{
			// Undo releases the user's own check-outs for the ticked rows without adding any file
			// content.
			List<Control> chkboxesCheckIn = new List<Control>();

			this.GetControlsThatStartWith(this.chkboxCheckInPrefix, divCheckInContent, true, ref chkboxesCheckIn);

			foreach (Control c in chkboxesCheckIn)
			{
				// Find out what row they checked
				int currentIndex;

				if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart(this.chkboxCheckInPrefix.ToCharArray()), out currentIndex))
				{
					// Remove the Document Checked Out item
					Guid docId = ((DocIdDocInfo)docInfoList[currentIndex]).DocId;

                    // The path is read before the check-out record is removed and is used only for
                    // the log entry.
                    Guid docCurrentVersionMajor = Document.GetDocCurrentVersionMajorId(docId).Value;
					string docCurrentMajorPath = DocumentVersion.GetDocPathByDocVersionId(docCurrentVersionMajor);

					DocumentCheckedOut dco = new DocumentCheckedOut();

					// Only the current user's own check-out can be undone here; rows held by
					// others are skipped.
					if (dco.LoadCustom(docId, currentUser.Id.Value))
					{
						try
						{
							// If deleting the record fails, the exception is swallowed, and the
							// undo version and the log entry below are still written.
							dco.MarkAsDeleted();
							dco.Save();
						}
						catch(Exception ex)
						{

						}

						Document doc = new Document();

						if (doc.LoadByPrimaryKey(docId))
						{
							// Records a minor version tagged CheckOutUndo; the stored file is not
							// changed.
							doc.AddVersionMinor(currentUser.DomainUserName, DocumentVersion.ActionEnum.CheckOutUndo, false);
						}


						LogEntry le = new LogEntry();
						le.AddNew();
						le.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
						le.UserId = currentUser.Id.Value;
						le.DomainUserName = currentUser.DomainUserName;
						le.Action = LogEntry.CheckInActionType.CheckInUndo.ToString();
						le.DocumentPath = docCurrentMajorPath;

						try
						{
							le.Save();
						}
						catch (Exception ex)
						{

						}
					}
				}
			}


			Session.Add("parmDocumentResults_DataSetChanged", true);

			String sScript = "var reloadResults = window.open('','ContentCentral',''); reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";

			// Reload document versions window when accessing from document versions
			if (docInfoList[0] is VersionsDocInfo)
			{
				sScript += "var reloadVersions = window.open('','documentversions',''); if (reloadVersions) { reloadVersions.location.replace(reloadVersions.location.href); }";
			}

			ClientScript.RegisterStartupScript(GetType(), "reloadResults", sScript, true);

			// This page reloads after 1 s, whereas Check In reloads at once.
			String sScript2 = "setTimeout(\"window.location.replace(window.location.href);\",1000)";
			ClientScript.RegisterStartupScript(GetType(), "replace", sScript2, true);
		}

		// Clicking the Zip and Download button
		private void btnZipDownload_Click(object sender, ButtonEventArgs e)
		{
			// Collects the ticked check-in rows and starts a download; no check-out state changes.
			List<DocInfo> tmpDocInfoList = new List<DocInfo>();
			
			List<Control> chkboxesCheckIn = new List<Control>();

			this.GetControlsThatStartWith(this.chkboxCheckInPrefix, divCheckInContent, true, ref chkboxesCheckIn);

			foreach (Control c in chkboxesCheckIn)
			{
				// Find out what row they checked
				int currentIndex;

				if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart(this.chkboxCheckInPrefix.ToCharArray()), out currentIndex))
				{
					tmpDocInfoList.Add(docInfoList[currentIndex]);
				}
			}

			// Proceed with the downloading of the selected documents
			Guid docInfoId = DocInfo.AddToSessionAndReturnIdForQuerystring(this, tmpDocInfoList);

			String sScript = "var reloadResults = window.open('','ContentCentral',''); reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";

			// Reload document versions window when accessing from document versions
			if (docInfoList[0] is VersionsDocInfo)
			{
				sScript += "var reloadVersions = window.open('','documentversions',''); if (reloadVersions) { reloadVersions.location.replace(reloadVersions.location.href); }";
			}

			ClientScript.RegisterStartupScript(GetType(), "reloadResults", sScript, true);

			String sScript2 = "setTimeout(\"var downloadFile = window.open('','ContentCentral',''); ";
			sScript2 += "downloadFile.ccLowerFrame.location.replace('../DocumentViewer.htm'); ";
			sScript2 += "iframeHiddenNavToURL('./SaveDocument.aspx?docinfoid=" + docInfoId.ToString("N") + "');\",1000);";

			// Unlike the other handlers, no reload of this page is registered.
			ClientScript.RegisterStartupScript(GetType(), "zipdownload", sScript2, true);
		}

		// Clicking the Send Request button
		private void btnSendCheckInRequest_Click(object sender, EventArgs e)
		{
			// These counters only choose the confirmation message. They count ticked boxes whether
			// or not a check-out record is still found.
			int requestsSentToUsers = 0;
			int requestsSentToAdmins = 0;

			List<Control> chkboxesCheckOut = new List<Control>();
			List<Control> chkboxesRequestAdmin = new List<Control>();

			// Request-to-admin boxes exist only on rows where the user is neither administrator
			// nor doc type admin; the other rows carry force check-in boxes instead.
			this.GetControlsThatStartWith(this.chkboxRequestUserPrefix, divCheckedOutContent, true, ref chkboxesCheckOut);
			this.GetControlsThatStartWith(this.chkboxRequestAdminPrefix, divCheckedOutContent, true, ref chkboxesRequestAdmin);

			foreach (Control c in chkboxesCheckOut)
			{
				// Find out what row they checked
				int currentIndex;

				if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart(this.chkboxRequestUserPrefix.ToCharArray()), out currentIndex))
				{
					requestsSentToUsers++;

					Guid docId = ((DocIdDocInfo)docInfoList[currentIndex]).DocId;

                    Guid docCurrentVersionMajor = Document.GetDocCurrentVersionMajorId(docId).Value;
					string docCurrentMajorPath = DocumentVersion.GetDocPathByDocVersionId(docCurrentVersionMajor);


					DocumentCheckedOut dco = new DocumentCheckedOut();

					// Loads the check-out held by whichever user; a document checked in meanwhile
					// is skipped, although it was still counted.
					if (dco.LoadCustom(docId))
					{
						dco.SendUserCheckInRequest(currentUser.DomainUserName);
					}
				}
			}

			foreach (Control c in chkboxesRequestAdmin)
			{
				// Find out what row they checked
				int currentIndex;

				if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart(this.chkboxRequestAdminPrefix.ToCharArray()), out currentIndex))
				{
					requestsSentToAdmins++;

					// Send a request to the administrator
					DocumentCheckedOut dco = new DocumentCheckedOut();

					Guid docId = ((DocIdDocInfo)docInfoList[currentIndex]).DocId;

					if (dco.LoadCustom(docId))
					{
						dco.SendAdminCheckInRequest(currentUser.DomainUserName);
					}
				}
			}


			// If the user is sending a request to administrator and user
			if (requestsSentToUsers > 0 && requestsSentToAdmins > 0)
			{
				// When nothing is ticked no branch runs and the label stays empty. No reload is
				// registered, so the message stays visible after the postback.
				this.lblRequest.Text = (string)GetLocalResourceObject("SR_RequestSentUsersAdmins");
			}
			else if (requestsSentToUsers > 0)
			{ // Sending the request to users only
				this.lblRequest.Text = (string)GetLocalResourceObject("SR_RequestSentUsers");
			}
			else if (requestsSentToAdmins > 0)
			{ // Sending the request to admins only
				this.lblRequest.Text = (string)GetLocalResourceObject("SR_RequestSentAdmins");
			}
		}

		// Clicking the Force Check In button
		private void btnForceCheckIn_Click(object sender, EventArgs e)
		{
			List<Control> chkboxesCheckOut = new List<Control>();

			// The guard leaves the list empty when the checked-out section was not built on this
			// request.
			if (divCheckedOutContent != null)
				this.GetControlsThatStartWith(chkboxForceCheckInPrefix, divCheckedOutContent, true, ref chkboxesCheckOut);

			foreach (Control c in chkboxesCheckOut)
			{
				// Find out what row they checked
				int currentIndex;

				if ((c as CheckBox).Checked && int.TryParse(c.ID.TrimStart(this.chkboxForceCheckInPrefix.ToCharArray()), out currentIndex))
				{
					// Remove the Document Checked Out item
					Guid docId = ((DocIdDocInfo)docInfoList[currentIndex]).DocId;

                    Guid docCurrentVersionMajor = Document.GetDocCurrentVersionMajorId(docId).Value;
					string docCurrentMajorPath = DocumentVersion.GetDocPathByDocVersionId(docCurrentVersionMajor);

					DocumentCheckedOut dco = new DocumentCheckedOut();

					// Loads the check-out regardless of holder, so this releases another user's
					// check-out.
					if (dco.LoadCustom(docId))
					{
						try
						{
							// The notification is sent only after the record has been deleted and
							// saved. If either step throws, the notification is skipped, yet the
							// version and the log below are still written.
							dco.MarkAsDeleted();
							dco.Save();
							// Sending Force check in notification
							dco.SendForcedCheckInNotification(currentUser.DomainUserName);
						}
						catch (Exception ex)
						{

						}

						Document doc = new Document();

						if (doc.LoadByPrimaryKey(docId))
						{
							// The forced release is recorded as a CheckOutUndo minor version,
							// while the log action marks it as CheckInForce.
							doc.AddVersionMinor(currentUser.DomainUserName, DocumentVersion.ActionEnum.CheckOutUndo, false);
						}


						LogEntry le = new LogEntry();
						le.AddNew();
						le.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
						le.UserId = currentUser.Id.Value;
						le.DomainUserName = currentUser.DomainUserName;
						le.Action = LogEntry.CheckInActionType.CheckInForce.ToString();
						le.DocumentPath = docCurrentMajorPath;

						try
						{
							le.Save();
						}
						catch (Exception ex)
						{

						}
					}
				}
			}


			Session.Add("parmDocumentResults_DataSetChanged", true);

			String sScript = "var reloadResults = window.open('','ContentCentral',''); reloadResults.ccUpperFrame.location.replace(reloadResults.ccUpperFrame.location.href);";

			// Reload document versions window when accessing from document versions
			if (docInfoList[0] is VersionsDocInfo)
			{
				sScript += "var reloadVersions = window.open('','documentversions',''); if (reloadVersions) { reloadVersions.location.replace(reloadVersions.location.href); }";
			}

			ClientScript.RegisterStartupScript(GetType(), "reloadResults", sScript, true);

			String sScript2 = "window.location.replace(window.location.href);";
			ClientScript.RegisterStartupScript(GetType(), "replace", sScript2, true);
		}

		// A method to get all controls of a parent control that begin with a prefix
		private void GetControlsThatStartWith(string StartsWith, System.Web.UI.Control Parent, bool Recursive, ref List<System.Web.UI.Control> ControlsFound)
		{
			// A null list passed by ref is replaced with a new one, so callers may start with
			// null.
			if(ControlsFound == null)
				ControlsFound = new List<Control>();

			// The search is depth-first: a control's descendants are examined and added before the
			// control itself is tested. Controls without an ID are never added.
			foreach (System.Web.UI.Control CurrentControl in Parent.Controls)
			{
				if (Recursive && CurrentControl.HasControls())
					this.GetControlsThatStartWith(StartsWith, CurrentControl, Recursive, ref ControlsFound);

				if (CurrentControl != null && CurrentControl.ID != null && CurrentControl.ID.StartsWith(StartsWith))
					ControlsFound.Add(CurrentControl);
			}
		}

		// Method to check out a given document
		private void CheckOutDocument(DocIdDocInfo docInfo)
		{
			// Get key document information
			Guid docId = docInfo.DocId;
            // The path of the current major version is captured only for the log entry.
            Guid docCurrentVersionMajor = Document.GetDocCurrentVersionMajorId(docId).Value;
			string docCurrentMajorPath = DocumentVersion.GetDocPathByDocVersionId(docCurrentVersionMajor);

			DocType dt = new DocType();
			// The doc type supplies the catalog and doc type IDs passed to the workflow trigger.
			dt.LoadByPrimaryKey(docInfo.DocTypeId);

			DocumentCheckedOut dco = new DocumentCheckedOut();

			// Check if it's not check outed already
			if (dco.LoadCustom(docId))
			{
				// Any existing check-out, by this user or another, leaves the document untouched:
				// no version, trigger or log entry is written.
				return;
			}

			dco.AddNew();

			dco.UserId = currentUser.Id;
			dco.DocumentId = docId;

			try
			{
				// If this save throws, the exception is swallowed, and the minor version, trigger
				// and log below still run.
				dco.Save();
			}
			catch (Exception ex)
			{
				// The save fails if someone else has checked out the document in the meantime
			}

			// Logging the add version minor into Document Version table
			dco.UpToDocumentByDocumentId.AddVersionMinor(currentUser.DomainUserName, DocumentVersion.ActionEnum.CheckOut, false);


			// Workflow check-out triggers run only in the Enterprise and Hosting editions. The catalog and
			// doc type IDs come from the doc type loaded above.
			if ((BusinessObjects.Licensing.ContentCentralEdition.Enterprise == this._edition) || (BusinessObjects.Licensing.ContentCentralEdition.Hosting == this._edition))
			{
				WorkflowTrigger.ContentCheckOut.DocType wtco = new WorkflowTrigger.ContentCheckOut.DocType(null, false);
				Dictionary<string, string> wtcoParms = new Dictionary<string, string>();
				wtcoParms.Add("CatalogId", dt.CatalogId.Value.ToString("N"));
				wtcoParms.Add("DocTypeId", dt.Id.Value.ToString("N"));
				wtcoParms.Add("UserId", currentUser.Id.Value.ToString("N"));

				wtco.CreateServiceCommand(docId, true, false, wtcoParms);
			}


			// This log entry uses the general ActionType enum, whereas the check-in handlers use
			// CheckInActionType.
			LogEntry le = new LogEntry();
			le.AddNew();
            le.UserId = currentUser.Id.Value;
            le.DomainUserName = currentUser.DomainUserName;
			le.IPAddress = HttpContext.Current.Request.UserHostAddress.ToString();
			le.Action = LogEntry.ActionType.CheckOut.ToString();
			le.DocumentPath = docCurrentMajorPath;

			try
			{
				le.Save();
			}
			catch (Exception ex)
			{

			}
		}

		#endregion // Private Implementation
	}
}
