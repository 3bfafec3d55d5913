/*
 * Lets an administrator pick groups that have no permission on the doc type being edited and give
 * each picked group a read-only permission on it. On the first request OnLoad builds the candidate
 * list, keeps it in view state and binds it to the grid. Postbacks restore that list from view
 * state and the checkbox choices from session. UpdateGroupState copies the visible rows'
 * checkboxes into the session dictionary before each page change and before Apply, and
 * gvGroups_RowDataBound puts the stored choices back on the rebuilt rows. Apply and Cancel both
 * redirect to the doc type membership page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin {
    public class AdminDocTypeAddGroup : DocTypeAdminForAnyCatalogBasePage {
        private User            currentUser         = null;
        private DocType         currentDocType      = null;
        /// <summary>
        /// Session key for the group-id-to-checked dictionary, so ticks made on other grid pages
        /// survive postbacks.
        /// </summary>
        private const string    Session_GroupState  = "Session_GroupState";
        /// <summary>
        /// View state key for the candidate list, which must be serializable to be stored there.
        /// </summary>
        private const string    VS_GroupMembers     = "VS_GroupMembers";

        protected HtmlForm              form1;
        protected wucAdminTop           WucAdminTop1;
        protected Label                 Label2;
        protected Label                 labelGroups;
        protected GridViewWithPageInfo  gvGroups;
        protected WebImageButton        ibApply;
        protected WebImageButton        ibCancel;

        /// <summary>
        /// Serializable because the list of these objects travels in view state between requests.
        /// The property names must match the DataField strings set in BindData, since the grid
        /// binds straight to these objects.
        /// </summary>
        [Serializable]
        private class GroupMember : System.IComparable<GroupMember> {
        #region Member Declarations
            private Guid _Id = Guid.Empty;
            private string _DomainUserName = "";
            private string _Name = "";
            private string _Description = "";
        #endregion
        #region Construction
            public GroupMember(Guid Id, string name, string description) {
                this.Id = Id;
                this.Name = name;
                this.Description = description;
            }
        #endregion
        #region Properties
            public Guid Id {
                get { return _Id; }
                set { _Id = value; }
            }
            public string DomainUserName {
                get { return _DomainUserName; }
                set { _DomainUserName = value; }
            }
            public string Name {
                get { return _Name; }
                set { _Name = value; }
            }
            public string Description {
                get { return _Description; }
                set { _Description = value; }
            }
        #endregion
        #region IComparable<GroupMember> Members
            /// <summary>
            /// Compares the name followed by its lower-cased copy, using the culture-sensitive
            /// string comparison; for example "Bob" becomes "Bobbob" and "alice" becomes
            /// "alicealice", and those two strings are compared.
            /// </summary>
            public int CompareTo(GroupMember other) {
                String a = Name.ToString() + Name.ToLower();
                String b = other.Name.ToString() + other.Name.ToLower();
                return a.CompareTo(b);
            }
        #endregion
        }

        /// <summary>
        /// Candidate groups: built on the first request and restored from view state on postbacks.
        /// </summary>
        private List<GroupMember>               GroupMembers    = new List<GroupMember>();
        /// <summary>
        /// Holds entries only for rows that have been shown and read from the grid; a group with no
        /// entry counts as unchecked on Apply.
        /// </summary>
        private Dictionary <Guid, bool>       GroupState      = new Dictionary<Guid, bool>();

        #region Event Processing
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            User user = myUtil.GetCurrentUser(this);
            // A missing doc type id or missing membership rights sends the user back. The
            // one-argument Response.Redirect ends the response, so the loading below does not run
            // then.
            if (_editDocTypeId == Guid.Empty || !user.CanEditCatalogMembership) {
                this.RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeMembership.aspx");
            }
            currentDocType = new DocType();
            currentDocType.LoadByPrimaryKey(_editDocTypeId);
            currentUser = myUtil.GetCurrentUser(this);
        }
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            if (IsPostBack) {
                if (Session[Session_GroupState] != null) {
                    GroupState = (Dictionary <Guid, bool>)Session[Session_GroupState];
                }
                if (ViewState[VS_GroupMembers] != null) {
                    GroupMembers = ViewState[VS_GroupMembers] as List<GroupMember>;
                }
            }
            else {
                // A fresh visit throws away choices and lists left from an earlier visit in this
                // session before building new ones.
                Session.Remove(Session_GroupState);
                ViewState.Remove(VS_GroupMembers);
                BuildGroupMembers();
                BindData();
            }
        }
        #endregion
        #region Data Controls
        private void BuildGroupMembers() {
            GroupCollection groups = new GroupCollection();
            // Administrators and admins of this doc type get every group. Other users get every
            // group unless the setting limits access, in which case they get only the groups they
            // belong to.
            if (currentUser.IsAdministrator() || currentUser.IsDocTypeAdminByDocTypeAdminOnly(currentDocType.CatalogId.Value, currentDocType.Id.Value)) {
                groups.LoadAll();
            }
            else {
                AdminPermissionSettings aps = new AdminPermissionSettings();
                if (aps.LimitCatalogAdminMemberAccessByGroupMembership) {
                    groups.LoadByGroupMembershipAndOptionalFilter(currentUser.Id.Value, null);
                }
                else {
                    groups.LoadAll();
                }
            }
            foreach (Group grp in groups) {
                DocTypePermission perm = new DocTypePermission();
                // A group is offered only if it has no permission record on this doc type yet.
                if (!perm.LoadByDocTypeAndGuid(_editDocTypeId, grp.Id.Value, GuidType.Group)) {
                    GroupMembers.Add(new GroupMember(grp.Id.Value, grp.Name, grp.Description));
                }
            }
            // Stored once here; postbacks read it back in OnLoad instead of querying again.
            ViewState.Add(VS_GroupMembers, GroupMembers);
        }
        private void BindData() {
            Group grp = new Group();
            // The columns are added only once. DataKeyNames is set at the end of this block, so
            // later calls, such as the one after a page change, find the Id field there and skip
            // the block.
            if (Array.IndexOf(gvGroups.DataKeyNames, grp.Query.Id.ToString()) == -1) {
                // Invisible Id
                BoundField bf = new BoundField();
                // Each DataField string must name a GroupMember property for the binding to
                // succeed.
                bf.DataField = grp.Query.Id.ToString();
                bf.Visible = false;
                this.gvGroups.Columns.Add(bf);
                // Group Name
                bf = new BoundField();
                bf.DataField = grp.Query.Name.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_GroupName").ToString();
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Font.Bold = true;
                this.gvGroups.Columns.Add(bf);
                // Description
                bf = new BoundField();
                bf.DataField = grp.Query.Description.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                bf.SortExpression = bf.DataField;
                this.gvGroups.Columns.Add(bf);
                gvGroups.DataKeyNames = new string[] { grp.Query.Id.ToString() }; 
            }

            this.gvGroups.DataSource = GroupMembers;
            // Hands the total row count to the grid's own DataBind overload.
            this.gvGroups.DataBind(GroupMembers.Count);
        }

        protected void UpdateGroupState() {
            // Only the current page's rows exist here, so each call records just that page;
            // entries saved from other pages stay in the dictionary.
            foreach (GridViewRow row in gvGroups.Rows) {
                if (row.RowType == DataControlRowType.DataRow) {
                    Guid guid = new Guid(gvGroups.DataKeys[row.RowIndex].Value.ToString());
                    CheckBox Checked = row.FindControl("checkAddGroup") as CheckBox;
                    if (Checked != null) {
                        if (!GroupState.ContainsKey(guid)) {
                            GroupState.Add(guid, Checked.Checked);
                        }
                        else {
                            GroupState[guid] = Checked.Checked;
                        }
                    }
                }
            }
            // Written back to session so the next postback restores it in OnLoad.
            Session.Add(Session_GroupState, GroupState);
        }

        /// <summary>
        /// Empty override, so the calls to it on this page clear nothing; the session entry is
        /// removed on the next first load in OnLoad.
        /// </summary>
        public override void RemoveSessionParms() { }
        #endregion

        #region WebImageButton Events
        protected void ibApply_Click(object sender, ButtonEventArgs e) {
            // Reads the current page's checkboxes first, otherwise ticks on the page shown at the
            // time of the click would be missed.
            UpdateGroupState();
            foreach (GroupMember grp in GroupMembers) {
                // Only groups in the candidate list whose stored state is true get a permission.
                if (GroupState.ContainsKey(grp.Id) && GroupState[grp.Id]) {
                    DocTypePermission perm = new DocTypePermission();
                    // Checks again for an existing permission, so a group that gained one after
                    // the list was built is not added twice.
                    if (!perm.LoadByDocTypeAndGuid(_editDocTypeId, grp.Id, GuidType.Group)) {
                        perm.AddNew();
                        perm.GroupId = grp.Id;
                        perm.DocTypeId = _editDocTypeId;
                        perm.SetAllPermissionsToReadOnly();
                        perm.Save();
                    }
                }
            }
            this.RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeMembership.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e) {
            this.RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeMembership.aspx");
        }
        #endregion

        protected void gvGroups_RowDataBound(object sender, GridViewRowEventArgs e) {
            if (e.Row.RowType != DataControlRowType.DataRow) { return; }
            // Puts a stored choice back on the rebuilt checkbox; rows with no entry keep the
            // checkbox's default.
            Guid groupId = (Guid)gvGroups.DataKeys[e.Row.RowIndex][0];
            if (GroupState.ContainsKey(groupId)) {
                CheckBox Checked = e.Row.FindControl("checkAddGroup") as CheckBox;
                if (Checked != null) {
                    Checked.Checked = GroupState[groupId];
                }
            }
        }

        protected void gvGroups_PageIndexChanging(object sender, GridViewPageEventArgs e) {
            // Saves the ticks on the page being left before switching pages and rebinding.
            UpdateGroupState();
            gvGroups.PageIndex = e.NewPageIndex;
            BindData();
        }
    }
}
