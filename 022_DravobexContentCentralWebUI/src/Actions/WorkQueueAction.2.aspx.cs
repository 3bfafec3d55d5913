/*
 * Builds, in code, the panel where documents are assigned to work queues, grouped by document
 * type. On the first request the populate methods fill per-key lists of candidate users and
 * groups, keyed by document type id or by Guid.Empty for everyone. BeginAssignmentItemGroup must
 * run first: it creates the shared outer container, main content div and user and group views,
 * which AddAssignmentItem and EndAssignmentItemGroup then write into. EndAssignmentItemGroup
 * finishes one document type with its assignee grid, add buttons, personal-queue checkbox,
 * expiration block and hidden selection panels. Control IDs join a prefix with the document type
 * id, so each type gets distinct IDs that match across postbacks.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Controls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using CC = Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Actions
{
	public partial class WorkQueueAction : ActionsBasePage
	{
		/// <summary>
		/// Returns an empty string unless the page is showing an admin queue. Otherwise it returns
		/// an HTML fragment naming the document type and the member type, followed by the member's
		/// name.
		/// </summary>
		string GetAssigneeName(WorkQueueDocument wqd)
		{
			string result = "";
			if (isAdminQueue)
			{
				// The labels come from local resources. For a user member, the text reads bold
				// type label, the type name, a semicolon, then the bold localized member type and
				// a colon, ready for the name appended below.
				result = String.Format("<strong>{0}</strong>: {1}; <strong>{2}</strong>: ", GetLocalResourceObject("SR_DocumentType").ToString(), ((esDocType)wqd.UpToDocumentByDocumentId.UpToDocTypeByDocTypeId).Name, EnumExtensions.ToLocalizedString<WorkQueueDocument.MemberType>(wqd.TypeEnum));
				// Only User and Group append a name; any other member type leaves the fragment
				// ending at the colon.
				switch (wqd.TypeEnum)
				{
					case WorkQueueDocument.MemberType.User: 
						result += ((esUser)wqd.UpToUserByUserId).DomainUserName;
						break;
					case WorkQueueDocument.MemberType.Group: 
						result += ((esGroup)wqd.UpToGroupByGroupId).Name;
						break;
				}
			}
			return result;
		}
		/// <summary>
		/// An empty div 10 pixels tall that adds vertical space inside the given container.
		/// </summary>
		void AddSectionBreak(System.Web.UI.Control c)
		{
			HtmlGenericControl ctrlBreak = new HtmlGenericControl("div");
			ctrlBreak.Attributes.Add("style", "height:10px");
            c.Controls.Add(ctrlBreak);
		}
		/// <summary>
		/// The rule clears floats, so it sits below the floated checkbox and button div that come
		/// before it.
		/// </summary>
		void AddButtonsBreak(System.Web.UI.Control c)
		{
			HtmlGenericControl ctrlBreak = new HtmlGenericControl("hr");
			ctrlBreak.Attributes.Add("class", "separator");
			ctrlBreak.Attributes.Add("style", "clear:both");
            c.Controls.Add(ctrlBreak);
		}
		/// <summary>
		/// Runs only on the first request; on a postback it changes nothing, and the collections
		/// keep whatever they already hold. For the document type it records an empty assignee
		/// list, the users and the groups allowed for that type.
		/// </summary>
		void PopulateAssigneeCollectionByDocType(Guid docTypeId)
		{
			if (!IsPostBack)
			{
				AssigneeCollection.Add(docTypeId, new List<Assignee>());
				UserCollection uc = new UserCollection();
				uc.LoadByDocType(docTypeId);
				List<Assignee> users = new List<Assignee>();
				foreach (User u in uc)
				{
					// The display text is first name, a space, then last name, so a user with
					// neither name gets a single space.
					users.Add(new Assignee((Guid)u.Id, WorkQueueDocument.MemberType.User, u.DomainUserName, u.FirstName + " " + u.LastName) { EmailAddress = u.Email });
				}
				UsersAvailableCollection.Add(docTypeId, users);

				CC.GroupCollection gc = new CC.GroupCollection();
				gc.LoadByDocType(docTypeId);
				List<Assignee> groups = new List<Assignee>();
				foreach (CC.Group g in gc)
				{
					groups.Add(new Assignee((Guid)g.Id, WorkQueueDocument.MemberType.Group, g.Name, g.Description));
				}
				GroupsAvailableCollection.Add(docTypeId, groups);
			}
		}
		/// <summary>
		/// Same as the per-type version, but it loads every user and group and files them under
		/// Guid.Empty rather than a document type id.
		/// </summary>
		void PopulateAssigneeCollectionWithAllUsersAndGroups()
		{
			if (!IsPostBack)
			{
				AssigneeCollection.Add(Guid.Empty, new List<Assignee>());
				UserCollection uc = new UserCollection();
				uc.LoadAll();

				List<Assignee> users = new List<Assignee>();
				foreach (User u in uc)
				{
					users.Add(new Assignee((Guid)u.Id, WorkQueueDocument.MemberType.User, u.DomainUserName, u.FirstName + " " + u.LastName) { EmailAddress = u.Email });
				}
				UsersAvailableCollection.Add(Guid.Empty, users);

				CC.GroupCollection gc = new CC.GroupCollection();
				gc.LoadAll();
				List<Assignee> groups = new List<Assignee>();
				foreach (CC.Group g in gc)
				{
					groups.Add(new Assignee((Guid)g.Id, WorkQueueDocument.MemberType.Group, g.Name, g.Description));
				}
				GroupsAvailableCollection.Add(Guid.Empty, groups);
			}
		}
		/// <summary>
		/// Only the first call builds the outer div. That call's label and document type header are
		/// therefore the only ones used; later calls just reuse the existing container.
		/// </summary>
		void BeginAssignmentItemGroup(Guid docTypeId, string catalogName, string docTypeName, string label)
		{
			// Format "N" gives 32 hex digits with no hyphens or braces, which this code appends to
			// ID prefixes to form control IDs.
			string docTypeIdString = docTypeId.ToString("N");
			if (divAssignment == null)
			{
				divAssignment = new HtmlGenericControl("div");
				divAssignment.ID = "divAssignment";

				HtmlGenericControl ctrlHeader = new HtmlGenericControl("div");
				ctrlHeader.Attributes.Add("class", "actionHeader");
				ctrlHeader.Controls.Add(makeHeader("assignmentMainHeader", "assignment", label + " " + GetLocalResourceObject("SR_DocsToWorkQueues").ToString()));
                divAssignment.Controls.Add(ctrlHeader);

				divAssignmentMainContent = new HtmlGenericControl("div");
				divAssignmentMainContent.Attributes.Add("class", "contentContainer");
                divAssignment.Controls.Add(divAssignmentMainContent);

				// The header for the first document type goes in here. Headers for later types are
				// added at the end of the previous group, in EndAssignmentItemGroup.
				AddAssignmentDocTypeHeader(catalogName, docTypeName);
			}
			// Both views are created once. Their header IDs carry the id of whichever document
			// type is passed on that first call.
			AddUserViewIfNotExists(docTypeIdString);
			AddGroupViewIfNotExists(docTypeIdString);
		}
		/// <summary>
		/// Builds the user-selection View only if none exists yet. Its content div becomes the
		/// parent of each document type's hidden user panel, added later by
		/// AddUserSelectionControls.
		/// </summary>
		void AddUserViewIfNotExists(string docTypeIdString)
		{
			if (vAddUser == null)
			{
				vAddUser = new View();
				vAddUser.ID = "vAssignmentAddUser";

				HtmlGenericControl divUserHeader = new HtmlGenericControl("div");
				divUserHeader.Attributes.Add("class", "actionHeader");
				divUserHeader.Controls.Add(makeHeader("assignmentAddUserHeader" + docTypeIdString, "assignment", GetLocalResourceObject("SR_SelectUsersToAssign").ToString()));
                vAddUser.Controls.Add(divUserHeader);

				divAddUserContent = new HtmlGenericControl("div");
				divAddUserContent.Attributes.Add("class", "contentContainer");
                vAddUser.Controls.Add(divAddUserContent);

				Label userLabel = new Label();
				userLabel.Text = GetLocalResourceObject("SR_Users").ToString();
				userLabel.CssClass = "labelMedium";
				userLabel.Attributes.Add("style", "margin-bottom:0px");
				divAddUserContent.Controls.Add(userLabel);

			}
		}
		/// <summary>
		/// The group counterpart of AddUserViewIfNotExists. It builds the group View once and keeps
		/// its content div for later group panels.
		/// </summary>
		void AddGroupViewIfNotExists(string docTypeIdString)
		{
			if (vAddGroup == null)
			{
				vAddGroup = new View();
				vAddGroup.ID = "vAssignmentAddGroup";

				HtmlGenericControl divGroupHeader = new HtmlGenericControl("div");
				divGroupHeader.Attributes.Add("class", "actionHeader");
				divGroupHeader.Controls.Add(makeHeader("assignmentAddGroupHeader" + docTypeIdString, "assignment", GetLocalResourceObject("SR_SelectGroupsToAssign").ToString()));
                vAddGroup.Controls.Add(divGroupHeader);

				divAddGroupContent = new HtmlGenericControl("div");
				divAddGroupContent.Attributes.Add("class", "contentContainer");
                vAddGroup.Controls.Add(divAddGroupContent);

				Label groupLabel = new Label();
				groupLabel.Text = GetLocalResourceObject("SR_Groups").ToString();
				groupLabel.CssClass = "labelMedium";
				groupLabel.Attributes.Add("style", "margin-bottom:0px");
				divAddGroupContent.Controls.Add(groupLabel);
			}
		}

		/// <summary>
		/// Adds one document name as its own row. It depends on BeginAssignmentItemGroup having set
		/// divAssignmentMainContent.
		/// </summary>
		void AddAssignmentItem(string docName)
		{
			HtmlGenericControl div = new HtmlGenericControl("div");
			// nowrap keeps a long document name on one line, and clear:both starts each row below
			// any floated content.
			div.Attributes.Add("style", "margin:0px;clear:both;white-space:nowrap");

			Label l = new Label();
			l.Text = docName;
			l.CssClass = "labelMedium";
			l.Attributes.Add("style", "margin-bottom:0px");
			div.Controls.Add(l);

            divAssignmentMainContent.Controls.Add(div);
		}
		
		/// <summary>
		/// Closes the current document type's group. A group's items come before its controls, and
		/// this method also adds the header for the next group.
		/// </summary>
		void EndAssignmentItemGroup(Guid docTypeId, string catalogName, string docTypeName, bool hasAssignPermission)
		{
			string docTypeIdString = docTypeId.ToString("N");

			AddSectionBreak(divAssignmentMainContent);

			// Without assign permission, no assignee grid and no add-user or add-group buttons are
			// shown for this type.
			if (hasAssignPermission) AddAssigneeGridAndButtons(divAssignmentMainContent, docTypeIdString);

			// The checkbox ID includes the document type, so each group has its own checkbox.
			// AutoPostBack posts back as soon as it is toggled, which raises
			// cbSendToMyQueue_CheckedChanged.
			CheckBox cbSendToMyQueue = new CheckBox();
			cbSendToMyQueue.ID = idCheckboxSendToPersonalPrefix + docTypeIdString;
			cbSendToMyQueue.CssClass = "labelSmall";
			cbSendToMyQueue.Attributes.Add("style", "float:left");
			cbSendToMyQueue.Text = GetLocalResourceObject("SR_SendMyQueue").ToString();
			cbSendToMyQueue.CheckedChanged += cbSendToMyQueue_CheckedChanged;
			cbSendToMyQueue.AutoPostBack = true;
			// The default applies on the first request only. On postbacks the checked state comes
			// from the posted form. Users without assign permission start with it ticked, since no
			// other assignees can be added for them.
			if (!IsPostBack && !hasAssignPermission) cbSendToMyQueue.Checked = true;
            divAssignmentMainContent.Controls.Add(cbSendToMyQueue);

			// add the expiration controls here
			AddExpirationBlock(divAssignmentMainContent, docTypeIdString, null, null, false, true);

			// Separator below this group's controls, ending the group visually.
			AddButtonsBreak(divAssignmentMainContent);

			// Passing an empty catalog or type name skips this header. The header is emitted here
			// so it sits directly above the next group's document rows.
			if (!String.IsNullOrEmpty(docTypeName) && !String.IsNullOrEmpty(catalogName))  AddAssignmentDocTypeHeader(catalogName, docTypeName);

			// The selection panels are built for every type, even without assign permission. They
			// start hidden.
			AddUserSelectionControls(docTypeIdString);
			AddGroupSelectionControls(docTypeIdString);
				
		}

		/// <summary>
		/// Adds the assignee grid, then a floated div holding the Add User and Add Group buttons.
		/// The grid's setup is done in CreateAssigneesGrid.
		/// </summary>
		void AddAssigneeGridAndButtons(HtmlGenericControl parentContainer, string docTypeIdString)
		{
            GridViewWithPageInfo gvAssignees = new GridViewWithPageInfo();
			CreateAssigneesGrid(gvAssignees, docTypeIdString);
            parentContainer.Controls.Add(gvAssignees);

			// The field is overwritten on each call, so after several groups it refers to the last
			// type's button div.
			divAssignmentButtons = new HtmlGenericControl("div");
			divAssignmentButtons.ID = idDivAssignmentButtonsPrefix + docTypeIdString;
			divAssignmentButtons.Attributes.Add("style", "float:left");
            parentContainer.Controls.Add(divAssignmentButtons);

			WebImageButton btnAddUser = new WebImageButton();
			// The button is placed in the div first; its ID, handler and look are set after that.
			divAssignmentButtons.Controls.Add(btnAddUser);
			btnAddUser.ToolTip = GetLocalResourceObject("SR_AddUser").ToString();
			btnAddUser.ID = idButtonAddUserPrefix + docTypeIdString;
			// The handler is attached on every build, so the click is wired each time the page
			// rebuilds the button.
			btnAddUser.Click += new ClickHandler(btnAddUser_Click);
			btnAddUser.UseBrowserDefaults = false;
			btnAddUser.Style.Add("display", "inline");
			// Custom rendering draws the button from resource images, one for each state: default,
			// disabled, focus, hover and pressed.
			btnAddUser.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;
			btnAddUser.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnAddUserDefault").ToString();
			btnAddUser.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnAddUserDisabled").ToString();
			btnAddUser.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnAddUserFocus").ToString();
			btnAddUser.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnAddUserHover").ToString();
			btnAddUser.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnAddUserPressed").ToString();
			// Fixed 92 by 27 pixel size, matching the button images.
			btnAddUser.Appearance.Style.Height = Unit.Pixel(27);
			btnAddUser.Appearance.Style.Width = Unit.Pixel(92);


			HtmlGenericControl span = new HtmlGenericControl("span");
			span.Attributes.Add("class", "buttonSeparator");
            divAssignmentButtons.Controls.Add(span);

			WebImageButton btnAddGroup = new WebImageButton();
			divAssignmentButtons.Controls.Add(btnAddGroup);
			btnAddGroup.ToolTip = GetLocalResourceObject("SR_AddGroup").ToString();
			btnAddGroup.ID = idButtonAddGroupPrefix + docTypeIdString;
			btnAddGroup.Click += new ClickHandler(btnAddGroup_Click);
			btnAddGroup.UseBrowserDefaults = false;
			btnAddGroup.Style.Add("display", "inline");
			btnAddGroup.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;
			btnAddGroup.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnAddGroupDefault").ToString();
			btnAddGroup.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnAddGroupDisabled").ToString();
			btnAddGroup.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnAddGroupFocus").ToString();
			btnAddGroup.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnAddGroupHover").ToString();
			btnAddGroup.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnAddGroupPressed").ToString();
			btnAddGroup.Appearance.Style.Height = Unit.Pixel(27);
			btnAddGroup.Appearance.Style.Width = Unit.Pixel(92);

			
			span = new HtmlGenericControl("span");
			span.Attributes.Add("class", "buttonSeparator");
			divAssignmentButtons.Controls.Add(span);

		}

		/// <summary>
		/// Builds one hidden panel per document type inside the shared user view. It holds the
		/// available-users grid, a filter row with a text box and Filter and Clear buttons, and
		/// then Apply and Cancel buttons.
		/// </summary>
		void AddUserSelectionControls(string docTypeIdString)
		{
			HtmlGenericControl divAddUser = new HtmlGenericControl("div");
			divAddUser.ID = idDivAddUserPrefix + docTypeIdString;
			// The panel is not rendered until something sets Visible to true.
			divAddUser.Visible = false;
            divAddUserContent.Controls.Add(divAddUser);

            GridViewWithPageInfo gvAddUsers = new GridViewWithPageInfo(); 
			// CreateUsersAvailableGrid sets up the grid for this type; its ID handling is done
			// there.
			CreateUsersAvailableGrid(gvAddUsers, docTypeIdString);
            divAddUser.Controls.Add(gvAddUsers);

			HtmlGenericControl divUserFilter = new HtmlGenericControl("div");
			divUserFilter.ID = idDivUserFilterPrefix + docTypeIdString;
			divUserFilter.Attributes.Add("style", "margin-bottom:10px");
            divAddUser.Controls.Add(divUserFilter);

			// The filter text box ID includes the type id, so each type's filter text is kept
			// separately.
			TextBox textUserFilter = new TextBox();
			textUserFilter.ID = idTextBoxUserFilterPrefix + docTypeIdString;
			textUserFilter.CssClass = "textBoxNoMargin";
			textUserFilter.Attributes.Add("style", "float:left;margin-top:1px");
            divUserFilter.Controls.Add(textUserFilter);

			WebImageButton btnUserFilter = new WebImageButton();
            divUserFilter.Controls.Add(btnUserFilter);
			btnUserFilter.ToolTip = GetLocalResourceObject("SR_Filter").ToString();
			btnUserFilter.ID = idButtonUserFilterPrefix + docTypeIdString;
			btnUserFilter.Click += new ClickHandler(btnFilterUser_Click);
			btnUserFilter.UseBrowserDefaults = false;
			btnUserFilter.Attributes.Add("style", "margin-left:5px");
			btnUserFilter.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;
			btnUserFilter.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnFilterMiniDefault").ToString();
			btnUserFilter.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnFilterMiniDisabled").ToString();
			btnUserFilter.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnFilterMiniFocus").ToString();
			btnUserFilter.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnFilterMiniHover").ToString();
			btnUserFilter.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnFilterMiniPressed").ToString();
			btnUserFilter.Appearance.Style.Height = Unit.Pixel(21);
			btnUserFilter.Appearance.Style.Width = Unit.Pixel(36);

			// The same variable is reused for each new button. Each button still gets its own ID
			// and click handler, so earlier buttons are left unchanged.
			btnUserFilter = new WebImageButton();
			divUserFilter.Controls.Add(btnUserFilter);
			btnUserFilter.ToolTip = GetLocalResourceObject("SR_Clear").ToString();
			btnUserFilter.ID = idButtonUserClearPrefix + docTypeIdString;
			btnUserFilter.Click += new ClickHandler(btnClearUser_Click);
			btnUserFilter.UseBrowserDefaults = false;
			btnUserFilter.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;
			btnUserFilter.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnClearMiniDefault").ToString();
			btnUserFilter.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnClearMiniDisabled").ToString();
			btnUserFilter.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnClearMiniFocus").ToString();
			btnUserFilter.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnClearMiniHover").ToString();
			btnUserFilter.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnClearMiniPressed").ToString();
			btnUserFilter.Appearance.Style.Height = Unit.Pixel(21);
			btnUserFilter.Appearance.Style.Width = Unit.Pixel(36);


			// Apply is added to the panel rather than to the filter div, so it appears below the
			// filter row.
			btnUserFilter = new WebImageButton();
			divAddUser.Controls.Add(btnUserFilter);
			btnUserFilter.ToolTip = GetLocalResourceObject("SR_Apply").ToString();
			btnUserFilter.ID = idButtonAddUserApplyPrefix + docTypeIdString;
			btnUserFilter.Click += new ClickHandler(btnAddUserApply_Click);
			btnUserFilter.UseBrowserDefaults = false;
			btnUserFilter.Style.Add("display", "inline");
			btnUserFilter.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;
			btnUserFilter.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyDefault").ToString();
			btnUserFilter.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyDisabled").ToString();
			btnUserFilter.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyFocus").ToString();
			btnUserFilter.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyHover").ToString();
			btnUserFilter.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnSmallApplyPressed").ToString();
			// The action buttons are 74 by 27 pixels, larger than the 36 by 21 pixel filter
			// buttons.
			btnUserFilter.Appearance.Style.Height = Unit.Pixel(27);
			btnUserFilter.Appearance.Style.Width = Unit.Pixel(74);



			HtmlGenericControl span = new HtmlGenericControl("span");
			span.Attributes.Add("class", "buttonSeparator");
			divAddUser.Controls.Add(span);

			// Cancel follows a separator span and raises btnAddUserCancel_Click.
			btnUserFilter = new WebImageButton();
			divAddUser.Controls.Add(btnUserFilter);
			btnUserFilter.ToolTip = GetLocalResourceObject("SR_Cancel").ToString();
			btnUserFilter.ID = idButtonAddUserCancelPrefix + docTypeIdString;
			btnUserFilter.Click += new ClickHandler(btnAddUserCancel_Click);
			btnUserFilter.UseBrowserDefaults = false;
			btnUserFilter.Style.Add("display", "inline");
			btnUserFilter.RoundedCorners.RenderingType = ButtonRoundedCornersType.Custom;
			btnUserFilter.RoundedCorners.ImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallDefault").ToString();
			btnUserFilter.RoundedCorners.DisabledImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallDisabled").ToString();
			btnUserFilter.RoundedCorners.FocusImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallFocus").ToString();
			btnUserFilter.RoundedCorners.HoverImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallHover").ToString();
			btnUserFilter.RoundedCorners.PressedImageUrl = GetLocalResourceObject("SR_IMG_BtnCancelSmallPressed").ToString();
			btnUserFilter.Appearance.Style.Height = Unit.Pixel(27);
			btnUserFilter.Appearance.Style.Width = Unit.Pixel(74);

		}
	}
}
