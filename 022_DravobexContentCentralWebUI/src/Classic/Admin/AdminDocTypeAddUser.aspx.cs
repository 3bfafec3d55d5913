/*
 * Lets an administrator pick users who have no permission on the doc type being edited and give
 * each picked user a read-only permission on it. On the first request OnLoad builds the candidate
 * list, keeps it in view state and binds it to the grid. Postbacks restore the list from view
 * state and the checkbox choices from session. UpdateUserState copies the visible rows' checkboxes
 * into the session dictionary before each page change and before Apply. gvUsers_RowDataBound puts
 * stored choices back on the rebuilt rows and marks disabled accounts in red bold. Apply and
 * Cancel both redirect to the doc type membership page.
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
    public class AdminDocTypeAddUser : DocTypeAdminForAnyCatalogBasePage {
        private User            currentUser         = null;
        private DocType         currentDocType      = null;
        /// <summary>
        /// Session key for the user-id-to-checked dictionary, so ticks on other grid pages survive
        /// postbacks.
        /// </summary>
        private const string    Session_UserState   = "Session_UserState";
        /// <summary>
        /// View state key for the candidate list; UserMember is serializable so the list can be
        /// stored there.
        /// </summary>
        private const string    VS_UserMembers      = "VS_UserMembers";

        protected HtmlForm              form1;
        protected wucAdminTop           WucAdminTop1;
        protected Label                 label1;
        protected Label                 labelUsers;
        protected GridViewWithPageInfo  gvUsers;
        protected WebImageButton        ibApply;
        protected WebImageButton        ibCancel;

        /// <summary>
        /// The list of these objects is bound directly to the grid, so the property names must
        /// match the DataField strings set in BindData.
        /// </summary>
        [Serializable]
        private class UserMember : System.IComparable<UserMember> {
        #region Member Declarations
            private bool _Disabled;
            private Guid _Id = Guid.Empty;
            private string _DomainUserName = "";
            private string _FirstName = "";
            private string _LastName = "";
            private string _Email = "";
        #endregion
        #region Construction
            public UserMember(Guid Id, string domainUserName, string firstName, string lastName, string email, bool disabled) {
                this.Id = Id;
                this._DomainUserName = domainUserName;
                this.FirstName = firstName;
                this.LastName = lastName;
                this.Email = email;
                this.Disabled = disabled;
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
            public string FirstName {
                get { return _FirstName; }
                set { _FirstName = value; }
            }
            public string LastName {
                get { return _LastName; }
                set { _LastName = value; }
            }
            public string Email {
                get { return _Email; }
                set { _Email = value; }
            }
            public bool Disabled {
                get { return _Disabled; }
                set { _Disabled = value; }
            }
        #endregion
        #region IComparable<UserMember> Members
            /// <summary>
            /// Compares the domain user name followed by its lower-cased copy with the
            /// culture-sensitive string comparison; for example "Ann" becomes "Annann" and is
            /// compared with "bobbob" for "bob".
            /// </summary>
            public int CompareTo(UserMember other) {
                String a = DomainUserName.ToString() + DomainUserName.ToLower();
                String b = other.DomainUserName.ToString() + other.DomainUserName.ToLower();
                return a.CompareTo(b);
            }
        #endregion
        }

        /// <summary>
        /// Candidate users: built on the first request and restored from view state on postbacks.
        /// </summary>
        private List<UserMember>                UserMembers     = new List<UserMember>();
        /// <summary>
        /// Has entries only for rows that have been shown and read from the grid; a user with no
        /// entry counts as unchecked on Apply.
        /// </summary>
        private Dictionary <Guid, bool>       UserState       = new Dictionary<Guid, bool>();
        /// <summary>
        /// Header of the disabled column, also used to find that column again during row binding,
        /// so both must use this same value.
        /// </summary>
        private string _disabledHeaderText      = "";

        #region Event Processing
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            User user = myUtil.GetCurrentUser(this);
            // The one-argument Response.Redirect ends the response, so a request without a doc
            // type id or membership rights goes no further.
            if (_editDocTypeId == Guid.Empty || !user.CanEditCatalogMembership) {
                this.RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeMembership.aspx");
            }
            // Loaded in OnInit so it is set before OnLoad and BindData use it.
            _disabledHeaderText = GetLocalResourceObject("SR_AccountDisabled").ToString();
            currentDocType = new DocType();
            currentDocType.LoadByPrimaryKey(_editDocTypeId);
            currentUser = myUtil.GetCurrentUser(this);
        }
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            if (IsPostBack) {
                if (Session[Session_UserState] != null) {
                    UserState = (Dictionary <Guid, bool>)Session[Session_UserState];
                }
                if (ViewState[VS_UserMembers] != null) {
                    UserMembers = ViewState[VS_UserMembers] as List<UserMember>;
                }
            }
            else {
                // A fresh visit discards choices and lists left from an earlier visit in this
                // session.
                Session.Remove(Session_UserState);
                ViewState.Remove(VS_UserMembers);
                BuildUserMembers();
                BindData();
            }
        }
        #endregion
        #region Data Controls
        private void BuildUserMembers() {
            UserCollection users = new UserCollection();
            // Administrators and admins of this doc type get every user. Others get every user
            // unless the setting limits access, in which case they get only users found through
            // their group membership.
            if (currentUser.IsAdministrator() || currentUser.IsDocTypeAdminByDocTypeAdminOnly(currentDocType.CatalogId.Value, currentDocType.Id.Value)) {
                users.LoadAll();
            }
            else {
                AdminPermissionSettings aps = new AdminPermissionSettings();
                if (aps.LimitCatalogAdminMemberAccessByGroupMembership) {
                    users.LoadByCurrentUserGroupMembership(currentUser.Id.Value, null);
                }
                else {
                    users.LoadAll();
                }
            }
            foreach (User u in users) {
                DocTypePermission perm = new DocTypePermission();
                // A user is offered only if there is no permission record for that user on this
                // doc type.
                if (!perm.LoadByDocTypeAndGuid(_editDocTypeId, u.Id.Value, GuidType.User)) {
                    // Disabled is read with .Value, so the nullable flag must hold a value for
                    // each user loaded.
                    UserMembers.Add(new UserMember(u.Id.Value, u.DomainUserName, u.FirstName, u.LastName, u.Email, u.Disabled.Value));
                }
            }
            ViewState.Add(VS_UserMembers, UserMembers);
        }
        private void BindData() {
            User usr = new User();
            // The columns are added only once. DataKeyNames is set at the end of this block, so
            // later calls, such as the one after a page change, find the Id field and skip the
            // block.
            if (Array.IndexOf(gvUsers.DataKeyNames, usr.Query.Id.ToString()) == -1) {
                // Invisible Id
                BoundField bf = new BoundField();
                bf.DataField = usr.Query.Id.ToString();
                bf.Visible = false;
                this.gvUsers.Columns.Add(bf);
                // Username
                bf = new BoundField();
                bf.DataField = usr.Query.DomainUserName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_Username").ToString();
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.Font.Bold = true;
                this.gvUsers.Columns.Add(bf);
                // Last Name
                bf = new BoundField();
                bf.DataField = usr.Query.LastName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
                bf.SortExpression = bf.DataField;
                this.gvUsers.Columns.Add(bf);
                // First Name
                bf = new BoundField();
                bf.DataField = usr.Query.FirstName.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
                bf.SortExpression = bf.DataField;
                this.gvUsers.Columns.Add(bf);
                // Email
                bf = new BoundField();
                bf.DataField = usr.Query.Email.ToString();
                bf.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
                bf.SortExpression = bf.DataField;
                this.gvUsers.Columns.Add(bf);
                // Disabled
                bf = new BoundField();
                bf.DataField = usr.Query.Disabled.ToString();
                // Uses the stored text instead of a fresh lookup, because gvUsers_RowDataBound
                // finds this column by matching the header.
                bf.HeaderText = _disabledHeaderText;
                bf.SortExpression = bf.DataField;
                bf.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                this.gvUsers.Columns.Add(bf);
                gvUsers.DataKeyNames = new string[] { usr.Query.Id.ToString() }; 
            }

            this.gvUsers.DataSource = UserMembers;
            // Hands the total row count to the grid's own DataBind overload.
            this.gvUsers.DataBind(UserMembers.Count);
        }

        protected void UpdateUserState() {
            // Only the current page's rows exist here, so each call records just that page and
            // keeps earlier entries.
            foreach (GridViewRow row in gvUsers.Rows) {
                if (row.RowType == DataControlRowType.DataRow) {
                    // The single data key is the user id.
                    Guid guid = new Guid(gvUsers.DataKeys[row.RowIndex].Value.ToString());
                    CheckBox Checked = row.FindControl("checkAddUser") as CheckBox;
                    if (Checked != null) {
                        if (!UserState.ContainsKey(guid)) {
                            UserState.Add(guid, Checked.Checked);
                        }
                        else {
                            UserState[guid] = Checked.Checked;
                        }
                    }
                }
            }
            // Written back to session so the next postback restores it in OnLoad.
            Session.Add(Session_UserState, UserState);
        }

        /// <summary>
        /// Empty override, so the calls to it on this page clear nothing; the session entry is
        /// removed on the next first load in OnLoad.
        /// </summary>
        public override void RemoveSessionParms() { }
        #endregion

        #region WebImageButton Events
        protected void ibApply_Click(object sender, ButtonEventArgs e) {
            // Reads the current page's checkboxes first so ticks on the visible page are counted.
            UpdateUserState();
            foreach (UserMember usr in UserMembers) {
                if (UserState.ContainsKey(usr.Id) && UserState[usr.Id]) {
                    DocTypePermission perm = new DocTypePermission();
                    // Checks again for an existing permission, so a user who gained one after the
                    // list was built is not added twice.
                    if (!perm.LoadByDocTypeAndGuid(_editDocTypeId, usr.Id, GuidType.User)) {
                        perm.AddNew();
                        perm.UserId = usr.Id;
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

        #region GridView Events
        protected void gvUsers_RowDataBound(object sender, GridViewRowEventArgs e) {
            if (e.Row.RowType != DataControlRowType.DataRow) { return; }
            // Gets the user id from the row's data key.
            Guid userId = (Guid)gvUsers.DataKeys[e.Row.RowIndex][0];
            Int32 ndx;
            if (UserState.ContainsKey(userId)) {
                CheckBox Checked = e.Row.FindControl("checkAddUser") as CheckBox;
                if (Checked != null) {
                    // Puts a stored choice back on the rebuilt checkbox; rows with no entry keep
                    // the default.
                    Checked.Checked = UserState[userId];
                }
            }
            // Finds the disabled column by its header text; -1 means no column has that header,
            // and the styling is skipped.
            ndx = gvUsers.GetColumnIndexByHeaderText(_disabledHeaderText);
            if (ndx > -1) {
                User usr = new User();
                // DataItem is the bound UserMember during data binding, and Disabled is evaluated
                // by name from it; a true value turns that cell red and bold.
                bool disabled = (bool)DataBinder.Eval(e.Row.DataItem, usr.Query.Disabled.ToString());
                if (disabled) {
                    e.Row.Cells[ndx].ForeColor = Color.Red;
                    e.Row.Cells[ndx].Font.Bold = true;
                }
            }
        }

        protected void gvUsers_PageIndexChanging(object sender, GridViewPageEventArgs e) {
            // Saves the ticks on the page being left before switching pages and rebinding.
            UpdateUserState();
            gvUsers.PageIndex = e.NewPageIndex;
            BindData();
        }
        #endregion
    }
}
