/*
 * Lists the users who have no permission entry yet for the document type being edited, lets an
 * administrator tick them across grid pages, and on Apply creates one permission entry for each
 * ticked user before going back to the membership page. The candidate list is built once on the
 * first request and carried in ViewState. The ticks live in a Guid-to-bool dictionary kept in
 * Session. UpdateUserState copies the visible checkboxes into that dictionary before paging or
 * applying, and gvUsers_RowDataBound copies it back onto the checkboxes when rows are bound again.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeAddUser : DocTypeAdminForAnyCatalogBasePage
    {
        private List<UserMember> UserMembers = new List<UserMember>();
        private const string Session_UserState = "Session_UserState";
        private const string VS_UserMembers = "VS_UserMembers";
        /// <summary>
        /// Keyed by user id; a false value means the row was seen and left unticked, and a missing
        /// key means the row was never on a visited page.
        /// </summary>
        private Dictionary<Guid, bool> UserState = new Dictionary<Guid, bool>();
        /// <summary>
        /// Holds the localized Disabled column header, which is used both to build that column and
        /// to find it again in RowDataBound.
        /// </summary>
        private string _disabledHeaderText = "";
        private User currentUser;
        private DocType currentDocType;

        #region Events

        protected override void OnInit(EventArgs e)
        {
            // don't do anything if the user doesn't have the rights
            base.OnInit(e);
            User CheckUser = myUtil.GetCurrentUser(this);
            // An empty doc type id or a user without CanEditCatalogMembership is sent back to the
            // membership page; with one argument, Response.Redirect ends the response, so the
            // loading below does not run for a refused request.
            if(_editDocTypeId == Guid.Empty ||
                !CheckUser.CanEditCatalogMembership)
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypeMembership.aspx");
            }

            // This is read in OnInit so that it is set before BindData or RowDataBound use it; the
            // header and the lookup must use the same string for the Disabled column to be found.
            _disabledHeaderText = GetLocalResourceObject("SR_AccountDisabled").ToString();

            currentDocType = new DocType();
            currentDocType.LoadByPrimaryKey(_editDocTypeId);

            currentUser = myUtil.GetCurrentUser(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // On a postback the user list and selections are restored instead of rebuilt, so the
            // grid pages over the same set it showed on the first request.
            if (IsPostBack)
            {
                if (Session[Session_UserState] != null)
                {
                    UserState = (Dictionary<Guid, bool>)Session[Session_UserState];
                }
                if (ViewState[VS_UserMembers] != null)
                {
                    UserMembers = ViewState[VS_UserMembers] as List<AdminDocTypeAddUser.UserMember>;
                }
            }
            else
            {
                // re-initialize the page
                Session.Remove(Session_UserState);
                // The first request clears any selections and list left from an earlier visit
                // before building fresh ones.
                ViewState.Remove(VS_UserMembers);

                BuildUserMembers();
                BindData();
            }
        }
        #endregion

        #region Data Management
        // ============================================================================

        /// <summary>
        /// Build a list of users who do NOT currently have the specified rights
        /// for the specified doc type
        /// </summary>
        private void BuildUserMembers()
        {
            // get the collection of all users
            
            UserCollection users = new UserCollection();
            // Administrators and doc type admins of this catalog and doc type always get every
            // user; other callers get every user unless the permission setting limits the list by
            // group membership.
            if (currentUser.IsAdministrator() ||
                currentUser.IsDocTypeAdminByDocTypeAdminOnly(currentDocType.CatalogId.Value,
                                                currentDocType.Id.Value))
            {
                users.LoadAll();
            }
            else
            {
                // check Group membership?
                if (AdminUtil.PermissionSettings().LimitCatalogAdminMemberAccessByGroupMembership)
                {
                    // The second argument is passed as null.
                    users.LoadByCurrentUserGroupMembership(currentUser.Id.Value, null);
                }
                else
                {
                    users.LoadAll();
                }
            }
            foreach (User tmpUser in users)
            {
                // A user is listed only when LoadByDocTypeAndGuid finds no permission row for this
                // doc type and user; with five users of whom two already have rows, the grid shows
                // three.
                DocTypePermission perms = new DocTypePermission();
                // if there are no rights already for the permission set, then add it
                // to the list being displayed
                if (!perms.LoadByDocTypeAndGuid(_editDocTypeId, tmpUser.Id.Value,
                    GuidType.User))
                {
                    UserMembers.Add(
                        new UserMember(tmpUser.Id.Value, tmpUser.DomainUserName,
                            tmpUser.FirstName, tmpUser.LastName, tmpUser.Email,
                            (bool)tmpUser.Disabled));
                }
            }
            // Stored so that postbacks reuse this exact list; ViewState needs UserMember to be
            // serializable.
            ViewState.Add(VS_UserMembers, UserMembers);
        }


        /// <summary>
        /// Set up the grid view
        /// </summary>
        private void BindData()
        {
            // Each BoundField takes its DataField name from the User query columns, so these names
            // must equal the UserMember property names for binding and DataBinder.Eval to resolve.
            User u = new User();
            // only do these things once, since we rebind on page changes
            if (Array.IndexOf(gvUsers.DataKeyNames, u.Query.Id.ToString()) == -1)
            {
                // only put this in once
                BoundField boundField = new BoundField();
                boundField.DataField = u.Query.Id.ToString();
                // The Id column stays hidden; row ids are read from DataKeys instead.
                boundField.Visible = false;
                gvUsers.Columns.Add(boundField);

                boundField = new BoundField();
                boundField.DataField = u.Query.DomainUserName.ToString();
                boundField.HeaderText = GetLocalResourceObject("SR_Username").ToString();
                boundField.SortExpression = boundField.DataField;
                boundField.ItemStyle.Font.Bold = true;
                gvUsers.Columns.Add(boundField);

                boundField = new BoundField();
                boundField.DataField = u.Query.LastName.ToString();
                boundField.HeaderText = GetLocalResourceObject("SR_LastName").ToString();
                boundField.SortExpression = boundField.DataField;
                gvUsers.Columns.Add(boundField);

                boundField = new BoundField();
                boundField.DataField = u.Query.FirstName.ToString();
                boundField.HeaderText = GetLocalResourceObject("SR_FirstName").ToString();
                boundField.SortExpression = boundField.DataField;
                gvUsers.Columns.Add(boundField);

                boundField = new BoundField();
                boundField.DataField = u.Query.Email.ToString();
                boundField.HeaderText = GetLocalResourceObject("SR_EmailAddress").ToString();
                boundField.SortExpression = boundField.DataField;
                gvUsers.Columns.Add(boundField);

                boundField = new BoundField();
                boundField.DataField = u.Query.Disabled.ToString();
                boundField.HeaderText = _disabledHeaderText;
                boundField.SortExpression = boundField.DataField;
                boundField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                gvUsers.Columns.Add(boundField);

                // Making Id the data key lets UpdateUserState and RowDataBound map each row back
                // to its user.
                gvUsers.DataKeyNames = new string[] { u.Query.Id.ToString() };
            }

            gvUsers.DataSource = UserMembers;
            gvUsers.DataBind(UserMembers.Count);
        }

        /// <summary>
        /// Update Dictionary in Session with current selections (for paging)
        /// </summary>
        protected void UpdateUserState()
        {
            foreach (GridViewRow gvr in gvUsers.Rows)
            {
                if (gvr.RowType == DataControlRowType.DataRow)
                {
                    // The key is parsed from its string form, so any value whose ToString is a
                    // Guid string works here.
                    Guid userId = new Guid(gvUsers.DataKeys[gvr.RowIndex].Value.ToString());
                    // Rows without a checkAddUser checkbox leave the dictionary unchanged.
                    CheckBox c = gvr.FindControl("checkAddUser") as CheckBox;
                    if (c != null)
                    {
                        // if it isn't there, then add it
                        if (!UserState.ContainsKey(userId))
                        {
                            UserState.Add(userId, c.Checked);
                        }
                        else
                        {
                            // make sure it reflects most current state
                            UserState[userId] = c.Checked;
                        }
                    }
                }
            }

            // Only rows on the page now shown are read, so ticks on other pages survive only
            // because they were saved here on earlier page changes.
            Session.Add(Session_UserState, UserState);
        }
        #endregion

        #region Handlers
        // ============================================================================

        /// <summary>
        /// Event handler for when rows are bound on the grid
        /// </summary>
        protected void gvUsers_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // we only want to work on data rows
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            // The key is unboxed straight to Guid, which needs Id values of type Guid in the data
            // source.
            Guid id = (Guid)gvUsers.DataKeys[e.Row.RowIndex][0];
            // if we're keeping track of it, then use the checkbox state
            if (UserState.ContainsKey(id))
            {
                CheckBox chk = e.Row.FindControl("checkAddUser") as CheckBox;
                if (chk != null)
                {
                    // Only tracked users are set; untracked rows keep the checkbox's default
                    // state.
                    chk.Checked = UserState[id];
                }
            }

            // The Disabled column is found by its header text; -1 means no such column, and then
            // no styling is applied.
            int disColumn = gvUsers.GetColumnIndexByHeaderText(_disabledHeaderText);
            if (disColumn > -1)
            {
                User usr = new User();
                // The value is read from the bound UserMember by property name; for a disabled
                // account, only that cell is shown bold and red.
                bool IsDisabled = (bool)DataBinder.Eval(e.Row.DataItem,
                    usr.Query.Disabled.ToString());
                if (IsDisabled)
                {
                    e.Row.Cells[disColumn].ForeColor = System.Drawing.Color.Red;
                    e.Row.Cells[disColumn].Font.Bold = true;
                }
            }
        }

        /// <summary>
        /// Event handler for changing pages of the grid
        /// </summary>
        protected void gvUsers_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // Ticks on the current page must be saved before the page index changes, because
            // rebinding replaces those rows and their checkbox values.
            UpdateUserState();

            gvUsers.PageIndex = e.NewPageIndex;
            BindData();
        }

        /// <summary>
        /// This will persist rights for each of the selected
        /// users.
        /// </summary>
        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // get the current state into the dictionary
            UpdateUserState();

            // create the new permission sets
            foreach (UserMember um in UserMembers)
            {
                // Users on pages that were never shown have no entry and are treated as not
                // ticked.
                if (UserState.ContainsKey(um.Id))
                {
                    if (UserState[um.Id])
                    {
                        // The existence check is repeated, so a user who gained a permission row
                        // after the list was built is skipped rather than given a second row.
                        DocTypePermission perms = new DocTypePermission();
                        // if there are no rights already for the permission set, then add it
                        if (!perms.LoadByDocTypeAndGuid(_editDocTypeId, um.Id, GuidType.User))
                        {
                            perms.AddNew();
                            perms.UserId = um.Id;
                            perms.DocTypeId = _editDocTypeId;
                            // Each new row gets the permissions set by
                            // SetAllPermissionsToReadOnly, and Save stores it one user at a time,
                            // so a failure partway leaves earlier users saved.
                            perms.SetAllPermissionsToReadOnly();
                            perms.Save();
                        }
                    }
                }
            }

            // kill these items from Session
            RemoveSessionParms();

            // kick the user away from this page
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeMembership.aspx");
        }


        /// <summary>
        /// This will redirect the user away from this page
        /// </summary>
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // kill these items from Session
            RemoveSessionParms();

            // kick the user away from this page
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeMembership.aspx");
        }
        #endregion

        /// <summary>
        /// kill the used session parms since we're done with this wizard
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

        #region Class UserMember
        /// <summary>
        /// Needed because the list of these objects is stored in ViewState.
        /// </summary>
        [Serializable]
        private class UserMember : IComparable<UserMember>
        {
            private bool _Disabled;
            private Guid _Id = Guid.Empty; //the ID of the object, not the user
            private string _DomainUserName = "";
            private string _FirstName = "";
            private string _LastName = "";
            private string _Email = "";

            public UserMember(Guid Id, string domainUserName, string firstName, string lastName,
                string email, bool disabled)
            {
                this.Id = Id;
                // Assigns the field directly; the other values go through their property setters,
                // which here only store the value.
                _DomainUserName = domainUserName;
                FirstName = firstName;
                LastName = lastName;
                Email = email;
                // Kept so the Disabled column can show the account state and RowDataBound can
                // style it.
                Disabled = disabled;
            }

            public Guid Id
            {
                get
                {
                    return _Id;
                }
                set
                {
                    _Id = value;
                }
            }

            public string DomainUserName
            {
                get
                {
                    return _DomainUserName;
                }
                set
                {
                    _DomainUserName = value;
                }
            }

            public string FirstName
            {
                get
                {
                    return _FirstName;
                }
                set
                {
                    _FirstName = value;
                }
            }


            public string LastName
            {
                get
                {
                    return _LastName;
                }
                set
                {
                    _LastName = value;
                }
            }

            public string Email
            {
                get
                {
                    return _Email;
                }
                set
                {
                    _Email = value;
                }
            }

            public bool Disabled
            {
                get
                {
                    return _Disabled;
                }
                set
                {
                    _Disabled = value;
                }
            }

            /// <summary>
            /// Builds a key of the user name followed by its lowercase copy and compares the keys
            /// with string.CompareTo; "Ann" gives "Annann" and "bob" gives "bobbob". A null
            /// DomainUserName on either side throws.
            /// </summary>
            public int CompareTo(UserMember other)
            {
                string me = DomainUserName.ToString() + DomainUserName.ToLower();
                string him = other.DomainUserName.ToString() + other.DomainUserName.ToLower();
                return me.CompareTo(him);
            }

        }
        #endregion

    }
}
