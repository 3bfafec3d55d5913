/*
 * Lets an administrator add a chosen user to groups by ticking rows in a paged grid. On first load
 * it reads the user from the "id" query value, builds a list of groups the user can be added to,
 * keeps that list in ViewState and binds the grid. Postbacks restore the list, along with a
 * Session dictionary of checkbox choices that is merged on each page change and re-applied on each
 * bind. A non-administrator under the LimitGroupAdminGroupAccessByGroupMembership setting works in
 * a restricted mode: only groups they belong to are offered, at most one group is added, and a
 * user already in any group is turned away. Apply writes a membership for each chosen group the
 * user lacks, then returns to the user's group list.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminUserAddGroups : AdminBasePage
    {
        /// <summary>
        /// Grid row item; it is serializable because the list is kept in ViewState across
        /// postbacks. The constructor leaves DomainUserName empty.
        /// </summary>
        [Serializable]
        private class UserGroup : IComparable<UserGroup>
        {
            private Guid _Id = Guid.Empty;
            private string _DomainUserName = "";
            private string _Name = "";
            private string _Description = "";

            public UserGroup(Guid Id, string name, string description)
            {
                this.Id = Id;
                this.Name = name;
                this.Description = description;
            }
            public Guid Id
            {
                get { return this._Id; }
                set { this._Id = value; }
            }
            public string DomainUserName
            {
                get { return this._DomainUserName; }
                set { this._DomainUserName = value; }
            }
            public string Name
            {
                get { return this._Name; }
                set { this._Name = value; }
            }
            public string Description
            {
                get { return this._Description; }
                set { this._Description = value; }
            }
            /// <summary>
            /// Orders by the name followed by its lower-case form under the current culture, e.g.
            /// "Staff" compares as "Staffstaff"; a null Name on either side throws.
            /// </summary>
            public int CompareTo(UserGroup other)
            {
                string current = Name.ToString() + Name.ToLower();
                string otherString = other.Name.ToString() + other.Name.ToLower();
                return current.CompareTo(otherString);
            }
        }

        // page level variables
        private User currentUser;
        /// <summary>
        /// Loaded in OnLoad; the handlers use editUser.Id.Value and depend on that load having
        /// succeeded.
        /// </summary>
        private User editUser = new User();
        List<UserGroup> UserGroups = new List<UserGroup>();
        /// <summary>
        /// Checkbox choice per group id, merged across grid pages and kept in Session; groups with
        /// no entry count as unchecked when applying.
        /// </summary>
        Dictionary<Guid, bool> GroupState = new Dictionary<Guid, bool>();
        const string Session_GroupState = "Session_GroupState";
        const string VS_UserGroups = "VS_UserGroups";

        /// <summary>
        /// True only when the current user is not an administrator and the setting is on. It is
        /// computed in OnInit, so OnLoad, BuildUserGroups, paging and Apply all see the same value.
        /// </summary>
        private bool limitGroupAdminGroupAccessByGroupMembership;

        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected Label labelTitle;
        protected Label labelGroups;
        protected GridViewWithPageInfo gvGroups;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.Users;
            base.OnInit(e);
            this.currentUser = this.myUtil.GetCurrentUser(this);
            this.limitGroupAdminGroupAccessByGroupMembership = ((!this.currentUser.IsAdministrator())
                        && new AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership == true);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A missing id, or one that matches no user, returns to the group list; an id that is
            // not a GUID makes new Guid throw instead.
            if (Request.QueryString["id"] == null
                || !(editUser.LoadByPrimaryKey(new Guid(Request.QueryString["id"]))))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminUserGroups.aspx");
            }

            if (editUser.Id.HasValue)
            {
                IntegrationClientManager icm = new IntegrationClientManager();
                // Backing service users of the integration client are sent back to the user list.
                if (icm.IsBackingServiceUser(editUser.Id.Value))
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
                    return;
                }
            }

            // In restricted mode the title asks for a single group, and the client-side flag
            // allowMultipleGroups is set to false. A user who is already in any group cannot be
            // given another one here, so the page leaves for the group list.
            if (this.limitGroupAdminGroupAccessByGroupMembership)
            {
                this.labelTitle.Text = GetLocalResourceObject("SR_Select_One_Group").ToString();
                Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), "allowMultipleGroups", "allowMultipleGroups = false;", true);
                if (editUser.IsMemberOfAnyGroup)
                {
                    RemoveSessionParms();
                    Response.Redirect("~/Classic/Admin/AdminUserGroups.aspx");
                }
            }

            // Postbacks reuse the saved list and choices; a first load clears both, so an earlier
            // visit's choices do not carry over.
            if (IsPostBack)
            {
                if (Session[Session_GroupState] != null)
                {
                    GroupState = (Dictionary<Guid, bool>)Session[Session_GroupState];
                }

                if (ViewState[VS_UserGroups] != null)
                {
                    UserGroups = ViewState[VS_UserGroups] as List<UserGroup>;
                }
            }
            else
            {
                Session.Remove(Session_GroupState);
                ViewState.Remove(VS_UserGroups);
                BuildUserGroups();
                BindData();
            }
        }

        /// <summary>
        /// Starts from the groups the current user belongs to in restricted mode, or from all
        /// groups otherwise. It keeps each group the edited user is not yet in, unless that group
        /// is the peer review group of any approval process, or is named "Administrators" while the
        /// current user is not an administrator. The result is stored in ViewState for postbacks.
        /// </summary>
        private void BuildUserGroups()
        {
            GroupCollection gc = new GroupCollection();
            if (this.limitGroupAdminGroupAccessByGroupMembership)
            {
                gc.LoadByGroupMembershipAndOptionalFilter((Guid)this.currentUser.Id.Value, null);
            }
            else
            {
                gc.LoadAll();
            }

            foreach (Group g in gc)
            {
                if (!editUser.IsMemberOfGroup((Guid)g.Id.Value))
                {
                    bool includeGroup = true;

                    // don't allow adding a user to a Group that is the Peer Review Group in an Approval Process
                    if (ApprovalProcessCollection.GetCountByPeerReviewGroup((Guid)g.Id.Value) > 0)
                    {
                        includeGroup = false;
                    }

                    // Don't allow adding Administrators unless the current user is an Administrator
                    if (g.Name == "Administrators" && !this.currentUser.IsAdministrator())
                    {
                        includeGroup = false;
                    }

                    if (includeGroup)
                    {
                        UserGroups.Add(new UserGroup((Guid)g.Id.Value, g.Name, g.Description));
                    }
                }
            }
            ViewState.Add(VS_UserGroups, UserGroups);
            
        }

        
        
        /// <summary>
        /// Adds the hidden Id column plus the Name and Description columns only while the Id column
        /// name is missing from DataKeyNames. Because that block sets DataKeyNames, later calls
        /// during paging only rebind the list.
        /// </summary>
        private void BindData()
        {
            Group g = new Group();
            if (Array.IndexOf(gvGroups.DataKeyNames, g.Query.Id.ToString()) == -1)
            {
                BoundField bfId = new BoundField();
                bfId.DataField = g.Query.Id.ToString();
                bfId.Visible = false;
                gvGroups.Columns.Add(bfId);

                BoundField bfGroup = new BoundField();
                bfGroup.DataField = g.Query.Name.ToString();
                bfGroup.HeaderText = GetLocalResourceObject("SR_GroupName").ToString();
                bfGroup.SortExpression = bfGroup.DataField;
                bfGroup.ItemStyle.Font.Bold = true;
                gvGroups.Columns.Add(bfGroup);

                BoundField bfDescription = new BoundField();
                bfDescription.DataField = g.Query.Description.ToString();
                bfDescription.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                bfDescription.SortExpression = bfDescription.DataField;
                gvGroups.Columns.Add(bfDescription);

                gvGroups.DataKeyNames = new String[] { g.Query.Id.ToString()};
            }

            this.gvGroups.DataSource = this.UserGroups;
            this.gvGroups.DataBind(UserGroups.Count);
        }

        /// <summary>
        /// Index of a grid cell holding a Created date; while it is -1, the date conversion in
        /// gvGroups_RowDataBound is skipped.
        /// </summary>
        int createdIndex = -1;

        /// <summary>
        /// Copies the checkbox of each visible data row into GroupState under the row's group id,
        /// then writes the dictionary to Session; rows on other pages keep their earlier entries.
        /// </summary>
        protected void UpdateGroupState()
        {
            CheckBox chk;
            foreach (GridViewRow row in gvGroups.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    System.Guid key = (System.Guid)new System.Guid(gvGroups.DataKeys[row.RowIndex].Value.ToString());
                    chk = row.FindControl("checkAddGroup") as CheckBox;
                    if (chk != null)
                    {
                        if (!GroupState.ContainsKey(key))
                        {
                            GroupState.Add(key, chk.Checked);
                        }
                        else
                        {
                            GroupState[key] = chk.Checked;
                        }
                    }
                }
            }
            Session.Add(Session_GroupState, GroupState);
        }

        /// <summary>
        /// Re-checks a row's box from GroupState while the grid binds, so choices made before
        /// paging reappear; rows with no entry keep the template's default.
        /// </summary>
        protected void gvGroups_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            CheckBox chk;
            System.Guid key = (System.Guid)gvGroups.DataKeys[e.Row.RowIndex][0];

            if (GroupState.ContainsKey(key))
            {
                chk = e.Row.FindControl("checkAddGroup") as CheckBox;
                if (chk != null)
                {
                    chk.Checked = GroupState[key];
                }
            }

            // convert Created date to local server date/time
            if (createdIndex > -1)
            {
                // DateTime.Parse reads the cell text with the current culture and throws on text
                // it cannot read. For example, a 14:00 value is shown as 16:00 on a server two
                // hours ahead of UTC.
                DateTime created = DateTime.Parse(e.Row.Cells[createdIndex].Text);
                //     force created date/time to be seen as UTC - must be UTC
                created = DateTime.SpecifyKind(created, DateTimeKind.Utc);
                //     convert created date/time to the current timezone
                created = created.ToLocalTime();
                e.Row.Cells[createdIndex].Text = created.ToString();
            }
        }

        /// <summary>
        /// In restricted mode the dictionary is dropped from Session instead of saved, so ticks
        /// left on other pages are not kept for Apply. Otherwise choices are merged before
        /// PageIndex changes and the grid rebinds.
        /// </summary>
        protected void gvGroups_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            if (this.limitGroupAdminGroupAccessByGroupMembership)
            {
                // Don't save state if only 1 group allowed
                Session.Remove(Session_GroupState);
            }
            else
            {
                UpdateGroupState();
            }

            gvGroups.PageIndex = e.NewPageIndex;

            BindData();
        }

        /// <summary>
        /// Saves the visible page's checkboxes first, then walks the whole group list in its stored
        /// order, so choices from every page are considered.
        /// </summary>
        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            UpdateGroupState();

            // Counts memberships written in this request. In restricted mode only the first
            // checked group in list order is saved, and any later checked group is skipped; for
            // example, ticks on B and D save only B.
            int groupsSaved = 0;
            GroupMembership ugm;
            foreach (UserGroup ug in this.UserGroups)
            {
                // Only checked groups are acted on, and nothing is ever removed.
                if (GroupState.ContainsKey(ug.Id) && GroupState[ug.Id])
                {
                    ugm = new GroupMembership();
                    // When LoadCustom finds an existing membership for this group and user, the
                    // group is skipped, so no duplicate is written.
                    if (!ugm.LoadCustom(ug.Id, (Guid)editUser.Id.Value))
                    {
                        bool includeGroup = true;

                        // Don't allow adding Administrators unless the current user is an Administrator
                        if (ug.Name == "Administrators" && !this.currentUser.IsAdministrator())
                        {
                            includeGroup = false;
                        }

                        // If only 1 group allowed but more than one group is selected, skip adding membership
                        if (this.limitGroupAdminGroupAccessByGroupMembership && groupsSaved > 0)
                        {
                            includeGroup = false;
                        }

                        if (includeGroup)
                        {
                            ugm.AddNew();
                            ugm.GroupId = ug.Id;
                            ugm.UserId = editUser.Id;
                            ugm.Save();
                            groupsSaved++;
                        }
                    }
                }
            }

            UrlParams parms = new UrlParams("~/Classic/Admin/AdminUserGroups.aspx");
            // The "N" format writes the id as 32 hex digits without hyphens.
            parms["id"] = ((Guid)editUser.Id.Value).ToString("N");

            RemoveSessionParms();

            Response.Redirect(parms.Url);
        }

        /// <summary>
        /// Leaves without saving anything and returns to the user's group list.
        /// </summary>
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            UrlParams parms = new UrlParams("~/Classic/Admin/AdminUserGroups.aspx");
            parms["id"] = ((Guid)editUser.Id.Value).ToString("N");

            RemoveSessionParms();

            Response.Redirect(parms.Url);
        }

        /// <summary>
        /// Clears nothing, so the choices stay under Session_GroupState until the next first-time
        /// load of this page removes them.
        /// </summary>
        public override void RemoveSessionParms()
        {

        }

    }
}
