/*
 * Shows the groups the current user may see in a paged grid, with an optional text filter, and
 * sends each row's buttons to the matching group page. OnInit works out the user's permission
 * flags once per request, and the row-binding handler reads them to hide buttons. BindData loads
 * the groups. Which load it uses depends on whether the user is an administrator and on the
 * group-membership limit setting. Non-administrators never see the Administrators group. The
 * filter text and page number are kept in session, so they are restored when the user comes back
 * to the page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminGroups : AdminBasePage
	{
		// Fields
		#region Fields
		User currentUser;
		/// <summary>
		/// Whether the user holds the Users admin permission; when false, each row's Users button
		/// is hidden.
		/// </summary>
		bool hasUserAdminPermission;
		/// <summary>
		/// True only for non-administrators when the group-membership limit setting is on; it hides
		/// each row's Delete and Details buttons.
		/// </summary>
		bool hasGroupAccessRestriction;
		bool hasCatalogAdminPermission;
		bool limitCatalogAdminMemberAccessByGroupMembership;
		bool canEditDocTypePermissionsForAllGroups;
		/// <summary>
		/// Session keys holding the saved page index and the saved filter text.
		/// </summary>
		private const string sessionGroupsPageNo = "sessionGroupsPageNo";
		private const string sessionGroupsFilter = "sessionGroupsFilter";

		protected wucAdminTop WucAdminTop1;
		protected Label Label8;
		protected HtmlGenericControl divClear;
		protected WebImageButton ibClear;
		protected WebImageButton ibFilter;
		protected TextBox textFilter;
		protected HtmlGenericControl divNoGroups;
		protected Label labelNoGroups;
		protected DataGridWithPageInfo dgGroups;
		protected WebImageButton ibNewGroup;
		protected WebImageButton ibBack;

		/* Save the column indexes the first time we set it up so we
		 * don't have to keep getting it.
		 */
		private int colIdIndex = -1;
		/// <summary>
		/// Index of the created-date column; while it is -1, the row handler skips the UTC-to-local
		/// conversion.
		/// </summary>
		private int createdIndex = -1;
		#endregion

		// Inherited Methods
		#region Inherited Methods

		protected override void OnInit(EventArgs e)
		{
			this.PagePermissionType = AdminPermission.PermissionType.Groups;

			base.OnInit(e);

			this.currentUser = myUtil.GetCurrentUser(this);

			var userIsAdmin = this.currentUser.IsAdministrator();
			this.hasUserAdminPermission = AdminPermission.UserHasSpecifiedPermissions(this.currentUser.Id.Value, AdminPermission.PermissionType.Users);
			this.hasGroupAccessRestriction = !userIsAdmin && new AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership;
			this.hasCatalogAdminPermission = AdminPermission.UserHasSpecifiedPermissions(this.currentUser.Id.Value, AdminPermission.PermissionType.Catalogs);
			this.limitCatalogAdminMemberAccessByGroupMembership = new AdminPermissionSettings().LimitCatalogAdminMemberAccessByGroupMembership;
			// Administrators, or any user when the catalog limit setting is off, may edit
			// permissions for every group without a per-group membership check.
			this.canEditDocTypePermissionsForAllGroups = userIsAdmin || !this.limitCatalogAdminMemberAccessByGroupMembership;
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Registers a hidden __EVENTTARGET field whose value is the filter button's ID, so a
			// postback that sets no other event target names the filter button.
			ClientScript.RegisterHiddenField("__EVENTTARGET", ibFilter.ID);

			// On postbacks the grid is rebound only by the event handlers, not here.
			if (!IsPostBack)
			{
				if (Session[sessionGroupsFilter] != null)
				{
					string filter = (string)Session[sessionGroupsFilter];
					if (!string.IsNullOrEmpty(filter))
					{
						textFilter.Text = filter;
					}
				}

				BindData();
			}

			// OnLoad runs before click handlers, so ibClear_Click hides divClear itself after
			// clearing the text.
			divClear.Visible = !string.IsNullOrEmpty(textFilter.Text.Trim());
			ibNewGroup.Visible = !new AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership || this.currentUser.IsAdministrator();
		}

		#endregion

		// Fill Methods
		#region Private Methods

		private void BindData()
		{
			var groups = new GroupCollection();
			var hasGroupMembershipLimit = new AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership;

			// An empty filter loads every group. Any other text is trimmed before filtering, so
			// text of only spaces takes the LoadByFilter branch with an empty string.
			if (this.currentUser.IsAdministrator() || !hasGroupMembershipLimit)
			{
				if (string.IsNullOrEmpty(textFilter.Text))
				{
					groups.LoadAll();
				}
				else
				{
					groups.LoadByFilter(textFilter.Text.Trim());
				}
			}
			else if (hasGroupMembershipLimit)
			{
				// Limited non-administrators get only groups reached through their own membership,
				// narrowed by the trimmed filter.
				groups.LoadByGroupMembershipAndOptionalFilter(this.currentUser.Id.Value, textFilter.Text.Trim());
			}

			// The Administrators group is looked up by name and removed from the loaded collection
			// for non-administrators, whichever load was used.
			if (!this.currentUser.IsAdministrator())
			{
				var adminGroup = new Group();
				adminGroup.LoadCustom("Administrators");

				var foundAdminGroup = groups.FindByPrimaryKey(adminGroup.Id.Value);
				if (foundAdminGroup != null)
				{
					groups.DetachEntity(foundAdminGroup);
				}
			}

			// Put data into datagrid for display
			Session.Add(sessionGroupsPageNo, dgGroups.SetPageFromSession(Session[sessionGroupsPageNo], groups.Count));

			// The first column is hidden and holds the group Id. Setting DataKeyField to Id lets
			// ItemCommand read each row's key as a Guid.
			if (colIdIndex == -1)
			{
				BoundColumn priceColumn = new BoundColumn();
				priceColumn.DataField = groups.Query.Id.ToString();
				priceColumn.Visible = false;
				dgGroups.Columns.Add(priceColumn);

				priceColumn = new BoundColumn();
				priceColumn.DataField = groups.Query.Name;
				priceColumn.HeaderText = GetLocalResourceObject("SR_GroupName").ToString();
				priceColumn.SortExpression = priceColumn.DataField;
				priceColumn.ItemStyle.Font.Bold = true;
				dgGroups.Columns.Add(priceColumn);

				priceColumn = new BoundColumn();
				priceColumn.DataField = groups.Query.Description.ToString();
				priceColumn.HeaderText = GetLocalResourceObject("SR_Description").ToString();
				priceColumn.SortExpression = priceColumn.DataField;
				dgGroups.Columns.Add(priceColumn);

				priceColumn = new BoundColumn();
				priceColumn.DataField = groups.Query.CreatedUtc.ToString();
				priceColumn.HeaderText = GetLocalResourceObject("SR_DateCreated").ToString();
				priceColumn.SortExpression = priceColumn.DataField;
				priceColumn.ItemStyle.Wrap = false;
				dgGroups.Columns.Add(priceColumn);

				// Records the created column's position for the local-time conversion in
				// dgGroups_ItemDataBound.
				createdIndex = dgGroups.Columns.IndexOf(priceColumn);

				dgGroups.DataKeyField = groups.Query.Id.ToString();
			}

			dgGroups.DataSource = groups;
			// With no groups, the grid is hidden and the no-groups message is shown instead.
			if (groups.Count > 0)
			{
				dgGroups.Visible = true;
				this.dgGroups.DataBind(groups.Count);
				divNoGroups.Visible = false;
			}
			else
			{
				dgGroups.Visible = false;
				divNoGroups.Visible = true;
			}
		}

		#endregion

		// Event Handlers
		#region Event Handlers

		protected void dgGroups_ItemDataBound(object sender, DataGridItemEventArgs e)
		{
			// This collection is used only to get the Name column's field name for
			// DataBinder.Eval.
			GroupCollection groupCollection = new GroupCollection();

			if (e.Item.ItemType == ListItemType.Item ||
				e.Item.ItemType == ListItemType.AlternatingItem ||
				e.Item.ItemType == ListItemType.SelectedItem)
			{
				var entityGroup = e.Item.DataItem as Group;
				string groupName = (string)DataBinder.Eval(e.Item.DataItem, groupCollection.Query.Name.ToString());

				/* If the page hasGroupAccessRestriction or group is Administrators, then the delete button
				 * needs to be hidden.
				 */
				if (this.hasGroupAccessRestriction || string.Compare(groupName, "Administrators", ignoreCase: true) == 0)
				{
					ImageButton deleteButton = null;
					deleteButton = (ImageButton)e.Item.FindControl("ibDelete");
					deleteButton.Visible = false;
				}

				/* If if we're limiting by group membership, then the details button needs to be
				 * hidden.
				 */
				if (this.hasGroupAccessRestriction)
				{
					ImageButton detailsButton = (ImageButton)e.Item.FindControl("ibDetails");
					detailsButton.Visible = false;
				}

				/* If users doesn't have catalog admin permission, or
				 * the system has limitCatalogAdminMemberAccessByGroupMembership and
				 * user isn't at least in a group that has access to all
				 * doc types, then they don't see the permissions button.
				 */
				var permissionsButton = (ImageButton)e.Item.FindControl("ibPermissions");
				// Permissions stays visible only with catalog admin permission, and, when the
				// catalog limit applies, only if the user is linked to this row's group through
				// membership.
				if (permissionsButton != null)
				{
					if (!this.hasCatalogAdminPermission)
					{
						permissionsButton.Visible = false;
					}
					else if (!this.canEditDocTypePermissionsForAllGroups)
					{
						/* Doctype groups are in the view of groups that this user can edit the
						 * permissions for. The userHasLinkToGroupByMembership group says this user
						 * has a group in that view. The group they're viewing the users for needs
						 * to be in that view to allow them to edit the permissions.
						 */
						var userHasLinkToGroupByMembership = Dravobex.ContentCentral.BusinessObjects.Group.CurrentUserHasLinkToGroupByGroupMembership(this.currentUser.Id.Value, entityGroup.Id.Value);

						if (!userHasLinkToGroupByMembership)
						{
							permissionsButton.Visible = false;
						}
					}
				}

				/* Only show users button if user has AdminPermission.PermissionType.ManageGroupsAndUsers.
				 */
				if (!hasUserAdminPermission)
				{
					ImageButton detailsButton = (ImageButton)e.Item.FindControl("ibUsers");
					if (detailsButton != null)
					{
						detailsButton.Visible = false;
					}
				}

				// Convert to local times
				if (createdIndex > -1)
				{
					// The cell text is parsed, marked as UTC, then shown in server local time. For
					// example, 12:00 UTC on a server at UTC+2 is shown as 14:00.
					DateTime when = DateTime.Parse(e.Item.Cells[createdIndex].Text);
					when = DateTime.SpecifyKind(when, DateTimeKind.Utc);
					when = when.ToLocalTime();
					e.Item.Cells[createdIndex].Text = when.ToString();
				}
			}
		}

		protected void dgGroups_ItemCommand(object source, DataGridCommandEventArgs e)
		{
			if (e.Item.ItemType == ListItemType.Item ||
				e.Item.ItemType == ListItemType.AlternatingItem ||
				e.Item.ItemType == ListItemType.SelectedItem)
			{
				UrlParams url = null;

				switch (e.CommandName)
				{
					// Any command name not matched below also goes to the details page.
					case "Details":
					default:
						url = new UrlParams("~/Admin/AdminGroupDetails.aspx");
						// The Guid key is written in "N" format, 32 hex digits without hyphens, as
						// the id query value.
						url["id"] = ((Guid)dgGroups.DataKeys[e.Item.ItemIndex]).ToString("N");
						Response.Redirect(url.Url);
						break;

					case "Users":
						url = new UrlParams("~/Admin/AdminGroupUsers.aspx");
						url["id"] = ((Guid)dgGroups.DataKeys[e.Item.ItemIndex]).ToString("N");
						Response.Redirect(url.Url);
						break;

					case "Permissions":
						url = new UrlParams("~/Admin/AdminGroupPermissions.aspx");
						url["id"] = ((Guid)dgGroups.DataKeys[e.Item.ItemIndex]).ToString("N");
						Response.Redirect(url.Url);
						break;

					case "Delete":
						url = new UrlParams("~/Admin/AdminDeleteGroup.aspx");
						url["id"] = ((Guid)dgGroups.DataKeys[e.Item.ItemIndex]).ToString("N");
						Response.Redirect(url.Url);
						break;
				}
			}
		}

		protected void dgGroups_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
		{
			// Saves the new page index so BindData and later visits reopen that page.
			Session.Add(sessionGroupsPageNo, e.NewPageIndex);
			BindData();
		}

		protected void ibFilter_Click(object sender, ButtonEventArgs e)
		{
			// A new filter resets paging to the first page and saves the trimmed text for later
			// visits.
			Session.Add(sessionGroupsPageNo, 0);
			Session.Add(sessionGroupsFilter, textFilter.Text.Trim());
			BindData();
		}

		protected void ibClear_Click(object sender, ButtonEventArgs e)
		{
			// Clearing empties the textbox, saves the empty filter and page 0, then rebinds all
			// allowed groups.
			textFilter.Text = "";
			Session.Add(sessionGroupsPageNo, 0);
			Session.Add(sessionGroupsFilter, textFilter.Text.Trim());
			divClear.Visible = false;
			BindData();
		}

		protected void ibNewGroup_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/AdminNewGroup.aspx");
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/AdminMainMenu.aspx");
		}

		#endregion

		// Session Variables
		#region RemoveSessionParms

		/// <summary>
		/// Not used on this page
		/// </summary>
		public override void RemoveSessionParms()
		{
		}

		#endregion
	}
}
