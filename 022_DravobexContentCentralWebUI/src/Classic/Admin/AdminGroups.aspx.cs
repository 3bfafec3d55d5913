/*
 * Lists the groups an administrator may manage in a paged grid with an optional name filter. The
 * filter text and the page number are kept in session, so they carry over between visits. OnInit
 * works out the current user's permission flags once per request. BindData loads the visible
 * groups and removes the Administrators group for non-administrators. It restores the page number
 * from session, adds the bound columns when needed and binds the grid. As each row binds, the row
 * handler uses those flags to hide the delete, details, permissions and users buttons, and turns
 * the stored UTC creation time into local time. Row commands redirect to the matching detail page.
 * The filter and clear buttons reset paging to the first page before binding again.
 */
using System;
using cc = Dravobex.ContentCentral.BusinessObjects;
using acc = Dravobex.ContentCentral.WebUI.Admin;
using Ucc = Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public class AdminGroups : acc.AdminBasePage
	{
		private cc.User currentUser;
		private bool hasUserAdminPermission;
		private bool hasGroupAccessRestriction;
		private bool hasCatalogAdminPermission;
		private bool limitCatalogAdminMemberAccessByGroupMembership;
		private bool canEditDocTypePermissionsForAllGroups;
		private int colIdIndex = -1;
		/// <summary>
		/// The grid column index of the creation-time column. It is set when that column is added.
		/// While it is -1, the row handler leaves the cell text unchanged.
		/// </summary>
		private int createdIndex = -1;

		private const string sessionGroupsPageNo = "sessionGroupsPageNo";
		private const string sessionGroupsFilter = "sessionGroupsFilter";

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divClear;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibClear;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibFilter;
		protected System.Web.UI.WebControls.TextBox textFilter;
		protected System.Web.UI.HtmlControls.HtmlGenericControl divNoGroups;
		protected System.Web.UI.WebControls.Label labelNoGroups;
		protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgGroups;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibNewGroup;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

		#region Web Form Designer generated code
		override protected void OnInit(System.EventArgs e)
		{
			this.PagePermissionType = cc.AdminPermission.PermissionType.Groups;
			base.OnInit(e);
			currentUser = this.myUtil.GetCurrentUser(this);

			bool isAdministrator = currentUser.IsAdministrator();
			hasUserAdminPermission = cc.AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, cc.AdminPermission.PermissionType.Groups);
			// True only for a non-administrator when the setting that limits group admins to their
			// own groups is on. Each row uses this flag to hide its delete and details buttons.
			hasGroupAccessRestriction = (isAdministrator == false && new cc.XmlKeyedSection.AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership == true);
			hasCatalogAdminPermission = cc.AdminPermission.UserHasSpecifiedPermissions(currentUser.Id.Value, cc.AdminPermission.PermissionType.Catalogs);
			limitCatalogAdminMemberAccessByGroupMembership = new cc.XmlKeyedSection.AdminPermissionSettings().LimitCatalogAdminMemberAccessByGroupMembership;
			// Administrators, and everyone when the catalog-admin limit is off, may edit
			// document-type permissions for every group. Anyone else is limited to groups linked
			// by membership.
			canEditDocTypePermissionsForAllGroups = (isAdministrator == true || limitCatalogAdminMemberAccessByGroupMembership == false);
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ClientScript.RegisterHiddenField("__EVENTTARGET", ibFilter.ID);

			if (!IsPostBack)
			{
				// On the first load, the filter text is restored from session. On postbacks, the
				// text box keeps what the user typed.
				if (Session[sessionGroupsFilter] != null)
				{
					String restoreFilter = (String)Session[sessionGroupsFilter];
					if (!String.IsNullOrEmpty(restoreFilter))
					{
						textFilter.Text = restoreFilter;
					}
				}
				BindData();
			}

			// The Clear button shows only while the filter holds text that is not whitespace.
			divClear.Visible = !String.IsNullOrEmpty(textFilter.Text.Trim());

			// The new-group button is hidden only for non-administrators while group access is
			// limited by membership.
			ibNewGroup.Visible = !new cc.XmlKeyedSection.AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership || currentUser.IsAdministrator();
		}

		private void BindData()
		{
			cc.GroupCollection dgBind = new cc.GroupCollection();
			bool limitGroupAdminGroupsAccessByGroupMembership = new cc.XmlKeyedSection.AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership;

			// The emptiness check uses the untrimmed text but the filter is trimmed. So a filter
			// of "   " takes the LoadByFilter branch with an empty string instead of LoadAll.
			if (currentUser.IsAdministrator() || limitGroupAdminGroupsAccessByGroupMembership == false)
			{
				if (string.IsNullOrEmpty(textFilter.Text) == true)
					dgBind.LoadAll();
				else
					dgBind.LoadByFilter(textFilter.Text.Trim());
			}
			else if (limitGroupAdminGroupsAccessByGroupMembership == true)
			{
				// Restricted group admins see only the groups linked to them through group
				// membership, narrowed further by the trimmed filter.
				dgBind.LoadByGroupMembershipAndOptionalFilter(this.currentUser.Id.Value, textFilter.Text.Trim());
			}

			// The Administrators group is looked up by name and detached from the collection, so
			// it never appears in the grid for non-administrators.
			if (!currentUser.IsAdministrator()) //do not display Administrators group to non-admins
			{
				cc.Group admin = new cc.Group();
				admin.LoadCustom("Administrators");
				cc.Group delete = dgBind.FindByPrimaryKey(admin.Id.Value);
				if (delete != null)
					dgBind.DetachEntity(delete);
			}

			// The page number stored in session goes in together with the row count, and the page
			// number that comes back is written to session again.
			Session.Add(sessionGroupsPageNo, dgGroups.SetPageFromSession(Session[sessionGroupsPageNo], dgBind.Count));

			if (colIdIndex == -1)
			{
				// create the data bound columns
				System.Web.UI.WebControls.BoundColumn boundColumn;

				boundColumn = new System.Web.UI.WebControls.BoundColumn();
				// The hidden Id column and DataKeyField both use the Id column name, so DataKeys
				// gives each row's group Guid to the command handler.
				boundColumn.DataField = dgBind.Query.Id.ToString();
				boundColumn.Visible = false;
				dgGroups.Columns.Add(boundColumn);

				boundColumn = new System.Web.UI.WebControls.BoundColumn();
				boundColumn.DataField = (string)dgBind.Query.Name;
				boundColumn.HeaderText = GetLocalResourceObject("SR_GroupName").ToString();
				boundColumn.SortExpression = boundColumn.DataField;
				boundColumn.ItemStyle.Font.Bold = true;
				dgGroups.Columns.Add(boundColumn);

				boundColumn = new System.Web.UI.WebControls.BoundColumn();
				boundColumn.DataField = dgBind.Query.Description.ToString();
				boundColumn.HeaderText = GetLocalResourceObject("SR_Description").ToString();
				boundColumn.SortExpression = boundColumn.DataField;
				dgGroups.Columns.Add(boundColumn);

				boundColumn = new System.Web.UI.WebControls.BoundColumn();
				boundColumn.DataField = dgBind.Query.CreatedUtc.ToString();
				boundColumn.HeaderText = GetLocalResourceObject("SR_DateCreated").ToString();
				boundColumn.SortExpression = boundColumn.DataField;
				boundColumn.ItemStyle.Wrap = false;
				dgGroups.Columns.Add(boundColumn);
				// The position is recorded so the row handler can find the creation-time cell to
				// convert.
				createdIndex = dgGroups.Columns.IndexOf(boundColumn);

				dgGroups.DataKeyField = dgBind.Query.Id.ToString();
			}
			dgGroups.DataSource = dgBind;

			// An empty result hides the grid and shows the "no groups" message instead.
			if (dgBind.Count > 0)
			{
				dgGroups.Visible = true;
				dgGroups.DataBind(dgBind.Count);
				divNoGroups.Visible = false;

			}
			else
			{
				dgGroups.Visible = false;
				divNoGroups.Visible = true;
			}
		}

		protected void dgGroups_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			// The collection is never loaded. It serves only to get the Name column name for
			// DataBinder.Eval.
			cc.GroupCollection filter = new cc.GroupCollection();  // used just to access the list of column names 

			if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item ||
				e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem ||
				e.Item.ItemType == System.Web.UI.WebControls.ListItemType.SelectedItem)
			{
				cc.Group group = e.Item.DataItem as cc.Group;
				string groupName = (string)System.Web.UI.DataBinder.Eval(e.Item.DataItem, filter.Query.Name.ToString());
				// The delete button is hidden on every row for restricted users. It is also hidden
				// on the row of the group named "Administrators", compared without regard to case.
				if (hasGroupAccessRestriction == true || (String.Compare(groupName, "Administrators", true) == 0))
				{
					System.Web.UI.WebControls.ImageButton delete = null;
					delete = (System.Web.UI.WebControls.ImageButton)e.Item.FindControl("ibDelete");
					delete.Visible = false;
				}
				if (hasGroupAccessRestriction == true)
				{
					System.Web.UI.WebControls.ImageButton details = (System.Web.UI.WebControls.ImageButton)e.Item.FindControl("ibDetails");
					details.Visible = false;
				}
				System.Web.UI.WebControls.ImageButton permissions = (System.Web.UI.WebControls.ImageButton)e.Item.FindControl("ibPermissions");
				if (permissions != null)
				{
					// Users without catalog-admin permission never see the permissions button.
					// Users who have it but are limited see it only on groups they are linked to
					// by membership.
					if (this.hasCatalogAdminPermission == false)
					{
						permissions.Visible = false;
					}
					else if (this.canEditDocTypePermissionsForAllGroups == false)
					{
						if (cc.Group.CurrentUserHasLinkToGroupByGroupMembership(currentUser.Id.Value, group.Id.Value) == false)
						{
							permissions.Visible = false;
						}
					}
				}
				// The users button is shown only to those who hold Groups admin permission.
				if (this.hasUserAdminPermission == false)
				{
					System.Web.UI.WebControls.ImageButton users = (System.Web.UI.WebControls.ImageButton)e.Item.FindControl("ibUsers");
					if (users != null)
					{
						users.Visible = false;
					}
				}
				if (createdIndex > -1)
				{
					// The cell text is parsed, marked as UTC and converted to the server's local
					// time. For example, a stored 10:00 shows as 12:00 on a server at UTC+2.
					DateTime created = DateTime.Parse(e.Item.Cells[createdIndex].Text);
					created = DateTime.SpecifyKind(created, DateTimeKind.Utc);
					created = created.ToLocalTime();
					e.Item.Cells[createdIndex].Text = created.ToString();
				}


			}
		}

		protected void dgGroups_ItemCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item ||
				e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem ||
				e.Item.ItemType == System.Web.UI.WebControls.ListItemType.SelectedItem)
			{
				Ucc.UrlParams url = null;

				switch (e.CommandName)
				{
					case "Details":
					// Any unrecognised command name also opens the details page.
					default:
						url = new Ucc.UrlParams("~/Classic/Admin/AdminGroupDetails.aspx");
						url["id"] = ((Guid)dgGroups.DataKeys[e.Item.ItemIndex]).ToString("N");
						Response.Redirect(url.Url);
						break;
					case "Users":
						url = new Ucc.UrlParams("~/Classic/Admin/AdminGroupUsers.aspx");
						url["id"] = ((Guid)dgGroups.DataKeys[e.Item.ItemIndex]).ToString("N");
						Response.Redirect(url.Url);
						break;
					case "Permissions":
						url = new Ucc.UrlParams("~/Classic/Admin/AdminGroupPermissions.aspx");
						url["id"] = ((Guid)dgGroups.DataKeys[e.Item.ItemIndex]).ToString("N");
						Response.Redirect(url.Url);
						break;
					case "Delete":
						url = new Ucc.UrlParams("~/Classic/Admin/AdminDeleteGroup.aspx");
						url["id"] = ((Guid)dgGroups.DataKeys[e.Item.ItemIndex]).ToString("N");
						Response.Redirect(url.Url);
						break;
				}
			}
		}

		protected void dgGroups_PageIndexChanged(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// Set the page index to the new page user just select
			Session.Add(sessionGroupsPageNo, e.NewPageIndex);
			BindData();
		}

		protected void ibFilter_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// A new filter always starts at the first page. The trimmed text is saved so later
			// visits restore it.
			Session.Add(sessionGroupsPageNo, 0);
			Session.Add(sessionGroupsFilter, textFilter.Text.Trim());
			BindData();
		}

		protected void ibClear_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// The empty filter is saved to session, so later first loads show the full list.
			textFilter.Text = "";
			Session.Add(sessionGroupsPageNo, 0);
			Session.Add(sessionGroupsFilter, textFilter.Text.Trim());
			divClear.Visible = false;
			BindData();
		}

		protected void ibNewGroup_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/AdminNewGroup.aspx");
		}

		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/AdminMainMenu.aspx");
		}

		/// <summary>
		/// This page clears none of its session values here, so its page number and filter stay in
		/// place.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}
	}
}
