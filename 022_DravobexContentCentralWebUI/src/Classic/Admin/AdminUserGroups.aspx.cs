/*
 * Shows an admin the groups that one user belongs to in a paged grid, with buttons to add groups
 * or to remove a membership. OnLoad reads the user from the "id" query string and sends the
 * browser back to the user list when the id is missing, matches no user, or belongs to the backing
 * service user. On the first request BuildUserGroups fills the shared UserGroups collection and
 * BindData builds the grid from it. Row binding gives each remove button its group id, hides it in
 * some Administrators cases, and shows creation times in local time.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EntitySpaces.Core;
using Dravobex.NetExt;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminUserGroups : AdminBasePage
{
    #region Private Fields
    private User currentUser;
    private User editUser = new User();
    /// <summary>
    /// Filled by BuildUserGroups and read by BindData and gvGroups_RowDataBound, so it must be
    /// loaded before either runs.
    /// </summary>
    private GroupCollection UserGroups = new GroupCollection();
    /// <summary>
    /// Session key under which the grid's page index is kept between requests.
    /// </summary>
    private const string sessionUserGroupsPageNo = "sessionUserGroupsPageNo";
    private string _createdHeaderText = "";
    #endregion

#region Overridden Methods
protected override void OnInit(EventArgs e)
{
    PagePermissionType = AdminPermission.PermissionType.Users;
    base.OnInit(e);
    currentUser = myUtil.GetCurrentUser(this);
}
//---------------------------------------------------------------------------------------------
protected override void OnLoad(EventArgs e)
{
    base.OnLoad(e);

    // Get the id...
    if ((Request.QueryString["id"] == null) || (editUser.LoadByPrimaryKey(new Guid(Request.QueryString["id"])) == false))
    {
        RemoveSessionParms();
        // Response.Redirect with only a URL ends the response, so none of the code below runs for
        // a missing or unknown user.
        Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
    }

    // The Api Key user cannot be edited so redirect to user list if that user is selected.
    if (editUser.Id.HasValue && (new IntegrationClientManager().IsBackingServiceUser(editUser.Id.Value)))
    {
        RemoveSessionParms();
        Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
    }

    // Kept in a field because BindData uses it as the column header and RowDataBound finds the
    // column by that same text.
    _createdHeaderText = GetLocalResourceObject("SR_DateCreated").ToString();
    if (IsPostBack == false)
    {
        BuildUserGroups();
        BindData();
    }
    // A non-administrator loses the add button when the setting limits group access by membership
    // and the edited user already belongs to a group.
    if ((currentUser.IsAdministrator() == false) && ((new AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership) && (editUser.IsMemberOfAnyGroup == true)))
    {
        ibAddGroup.Visible = false;
    }
}
#endregion

#region Events
protected void gvGroups_RowCommand(object sender, GridViewCommandEventArgs e)
{
    string cmd = e.CommandName;

    switch (cmd)
    {
        case "Remove":
            UrlParams parms = new UrlParams("~/Classic/Admin/AdminUserRemoveGroup.aspx");
            GroupMembership membership = new GroupMembership();
            // The command argument is the group id set in RowDataBound; with the edited user's id
            // it finds the single membership to remove.
            membership.LoadCustom(new Guid(e.CommandArgument as string), (Guid)editUser.Id);
            // "N" formats the Guid as 32 hex digits with no hyphens.
            parms["id"] = membership.Id.Value.ToString("N");
            Response.Redirect(parms.Url);
            break;
    }
}
//---------------------------------------------------------------------------------------------
protected void gvGroups_RowDataBound(object sender, GridViewRowEventArgs e)
{
    if (e.Row.RowType != DataControlRowType.DataRow) return;
    string groupName = DataBinder.Eval(e.Row.DataItem, UserGroups.Query.Name.PropertyName).ToString();
    ImageButton ibSense = e.Row.FindControl("ibRemove") as ImageButton;

    ibSense.CommandArgument = DataBinder.Eval(e.Row.DataItem, UserGroups.Query.Id.PropertyName).ToString();

    // if this is my user, disable me from removing myself as an Administrator
    if ((editUser.Id == currentUser.Id) && (String.Compare(groupName, "Administrators", true) == 0))
    {
        ibSense.Visible = false;
    }

    // Admins that are not fully configured to view all current Admin group members
    // cannot remove the Administrators group.
    if ((currentUser.IsAdministrator() == false) && ((new AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership) && (groupName == "Administrators")))
    {
        ibSense.Visible = false;
    }

    // Returns -1 when no column has this header, and the conversion is then skipped.
    int createdColIndex = gvGroups.GetColumnIndexByHeaderText(_createdHeaderText);
    if (createdColIndex > -1)
    {
        // The cell holds the UTC time as text; it is parsed, marked as UTC and turned into server
        // local time, so 10:00 UTC shows as 12:00 on a server at UTC+2.
        DateTime dt = DateTime.Parse(e.Row.Cells[createdColIndex].Text);
        dt = DateTime.SpecifyKind(dt, DateTimeKind.Utc);
        dt = dt.ToLocalTime();
        e.Row.Cells[createdColIndex].Text = dt.ToString();
    }
}
//---------------------------------------------------------------------------------------------
protected void gvGroups_PageIndexChanging(object sender, GridViewPageEventArgs e)
{
    // Saved first so BindData picks the new page up through SetPageFromSession.
    Session.Add(sessionUserGroupsPageNo, e.NewPageIndex);
    // Data is only loaded on the first request, so a paging postback must reload the collection
    // before binding.
    BuildUserGroups();
    BindData();
}
//---------------------------------------------------------------------------------------------
protected void ibAddGroup_Click(object sender, ButtonEventArgs e)
{
    UrlParams parms = new UrlParams("~/Classic/Admin/AdminUserAddGroups.aspx");
    parms["id"] = ((Guid)editUser.Id).ToString("N");
    Response.Redirect(parms.Url);
}
//---------------------------------------------------------------------------------------------
protected void ibBack_Click(object sender, ButtonEventArgs e)
{
    RemoveSessionParms();
    Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
}
#endregion

#region Base Class Methods
public override void RemoveSessionParms()
{
}
#endregion

#region Private Methods
private void BuildUserGroups()
{
    UserGroups.LoadCustom((Guid)editUser.Id);
}
//---------------------------------------------------------------------------------------------
private void BindData()
{
    // The page taken from session is given the row count, and the value it returns is saved back
    // under the same key.
    Session.Add(sessionUserGroupsPageNo, gvGroups.SetPageFromSession(Session[sessionUserGroupsPageNo], UserGroups.Count));

    // see if the grid already has the fields... this is to prevent the gui from adding them each post back
    if (Array.IndexOf(gvGroups.DataKeyNames, UserGroups.Query.Id.ToString()) == -1)
    {
        // Columns go in this order: the hidden Id, then name, description and creation time.
        BoundField bf = new BoundField();

        bf.DataField = UserGroups.Query.Id.ToString();
        bf.Visible = false;
        gvGroups.Columns.Add(bf);

        bf = new BoundField();
        bf.DataField = UserGroups.Query.Name.ToString();
        bf.HeaderText = GetLocalResourceObject("SR_GroupName").ToString();
        bf.SortExpression = bf.DataField;
        bf.ItemStyle.Font.Bold = true;
        gvGroups.Columns.Add(bf);

        bf = new BoundField();
        bf.DataField = UserGroups.Query.Description.ToString();
        bf.HeaderText = GetLocalResourceObject("SR_Description").ToString();
        bf.SortExpression = bf.DataField;
        gvGroups.Columns.Add(bf);

        bf = new BoundField();
        bf.DataField = UserGroups.Query.CreatedUtc.ToString();
        // Must equal _createdHeaderText so RowDataBound can find this column.
        bf.HeaderText = _createdHeaderText;
        bf.SortExpression = bf.DataField;
        bf.ItemStyle.Wrap = false;// prevent the date from splitting between 2 lines
        gvGroups.Columns.Add(bf);

        // Set after the columns are added; it is the marker the check above looks for, so the
        // columns are added only once.
        gvGroups.DataKeyNames = new string[] { UserGroups.Query.Id.ToString() };
    }

    gvGroups.DataSource = UserGroups;
    // This overload also takes the row count, which the grid gets along with the data.
    gvGroups.DataBind(UserGroups.Count);
}
#endregion
}
}
