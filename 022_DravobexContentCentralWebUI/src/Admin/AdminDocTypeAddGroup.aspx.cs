using System;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeAddGroup : DocTypeAdminForAnyCatalogBasePage
    {
        /// <summary>
        /// Candidate groups for this doc type. Built once on first load, then restored from
        /// ViewState on every postback, so the list is fixed at first-load time and is never
        /// re-queried while paging or applying.
        /// </summary>
        private List<GroupMember> GroupMembers = new List<GroupMember>();
        private const string Session_GroupState = "Session_GroupState";
        private const string VS_GroupMembers = "VS_GroupMembers";
        /// <summary>
        /// Checkbox choices keyed by group id, kept in Session so choices on pages not currently
        /// shown survive paging. A group that was never shown on any page has no entry and is
        /// treated as unselected.
        /// </summary>
        private Dictionary<Guid, bool> GroupState = new Dictionary<Guid, bool>();
        private User currentUser;
        private DocType currentDocType;

        #region Events

        protected override void OnInit(EventArgs e)
        {
            // don't do anything if the user doesn't have the rights
            base.OnInit(e);
            User CheckUser = myUtil.GetCurrentUser(this);
            // The redirect ends the request, so nothing below runs for a caller without a doc type
            // id or without the membership-edit right.
            if(_editDocTypeId == Guid.Empty ||
                !CheckUser.CanEditCatalogMembership)
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypeMembership.aspx");
            }

            // LoadByPrimaryKey's result is not checked. BuildGroupMembers later reads
            // CatalogId.Value and Id.Value, so those must hold values for any id that reaches this
            // point.
            currentDocType = new DocType();
            currentDocType.LoadByPrimaryKey(_editDocTypeId);

            currentUser = myUtil.GetCurrentUser(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (IsPostBack)
            {
                // On postback both stores are restored before any event handler runs, because
                // paging and apply read GroupState and GroupMembers. If either store is missing,
                // the empty instances from the field initialisers stay in place.
                if (Session[Session_GroupState] != null)
                {
                    GroupState = (Dictionary<Guid, bool>)Session[Session_GroupState];
                }
                if (ViewState[VS_GroupMembers] != null)
                {
                    GroupMembers = ViewState[VS_GroupMembers] as List<AdminDocTypeAddGroup.GroupMember>;
                }
            }
            else
            {
                // re-initialize the page
                Session.Remove(Session_GroupState);
                // A fresh GET clears choices left in Session by an earlier visit under the same
                // key, so old selections never carry over into a new visit.
                ViewState.Remove(VS_GroupMembers);

                BuildGroupMembers();
                BindData();
            }
        }
        #endregion

        #region Data Management
        // ============================================================================

        /// <summary>
        /// Build a list of Groups who do NOT currently have the specified rights
        /// for the specified doc type
        /// </summary>
        private void BuildGroupMembers()
        {
            // get the collection of all groups      
            GroupCollection groups = new GroupCollection();
            // Administrators and admins of this doc type always see every group. Other callers see
            // only their own groups, but only when the permission setting restricts them;
            // otherwise they also see every group.
            if (currentUser.IsAdministrator() ||
                currentUser.IsDocTypeAdminByDocTypeAdminOnly(currentDocType.CatalogId.Value,
                                                currentDocType.Id.Value))
            {
                groups.LoadAll();
            }
            else
            {
                // check Group membership?
                if (AdminUtil.PermissionSettings().LimitCatalogAdminMemberAccessByGroupMembership)
                {
                    groups.LoadByGroupMembershipAndOptionalFilter(currentUser.Id.Value, null);
                }
                else
                {
                    groups.LoadAll();
                }
            }
            // One permission lookup runs per group, so the cost grows with the total number of
            // groups loaded. A group already holding any permission row for this doc type is left
            // out.
            foreach (Group tmpGroup in groups)
            {
                DocTypePermission perms = new DocTypePermission();
                // if there not rights already for the permission set, then add it
                // to the list being displayed
                if (!perms.LoadByDocTypeAndGuid(_editDocTypeId, tmpGroup.Id.Value,
                    GuidType.Group))
                {
                    GroupMembers.Add(
                        new GroupMember((Guid)tmpGroup.Id, tmpGroup.Name, tmpGroup.Description));
                }
            }
            // GroupMember is marked [Serializable] so that this list can be stored in ViewState.
            ViewState.Add(VS_GroupMembers, GroupMembers);
        }


        /// <summary>
        /// Set up the grid view
        /// </summary>
        private void BindData()
        {
            // This entity is used only for its query column names, so the grid columns and data
            // keys match the entity's Id, Name and Description property names. GroupMember must
            // expose properties with those same names.
            Group g = new Group();
            // only do these things once, since we rebind on page changes
            if (Array.IndexOf(gvGroups.DataKeyNames, g.Query.Id.ToString()) == -1)
            {
                // only put this in once
                BoundField boundField = new BoundField();
                boundField.DataField = g.Query.Id.ToString();
                boundField.Visible = false;
                gvGroups.Columns.Add(boundField);

                boundField = new BoundField();
                boundField.DataField = g.Query.Name.ToString();
                boundField.HeaderText = GetLocalResourceObject("SR_GroupName").ToString();
                boundField.SortExpression = boundField.DataField;
                boundField.ItemStyle.Font.Bold = true;
                gvGroups.Columns.Add(boundField);

                boundField = new BoundField();
                boundField.DataField = g.Query.Description.ToString();
                boundField.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                boundField.SortExpression = boundField.DataField;
                gvGroups.Columns.Add(boundField);

                gvGroups.DataKeyNames = new string[] { g.Query.Id.ToString() };
            }

            gvGroups.DataSource = GroupMembers;
            // The count is passed along with the data source; this grid subclass takes it as an
            // extra argument on its bind call.
            gvGroups.DataBind(GroupMembers.Count);
        }

        /// <summary>
        /// Update Dictionary in Session with current selections (for paging)
        /// </summary>
        protected void UpdateGroupState()
        {
            // Only rows on the current grid page exist here. Choices on other pages are whatever
            // was saved when the user left those pages.
            foreach (GridViewRow gvr in gvGroups.Rows)
            {
                if (gvr.RowType == DataControlRowType.DataRow)
                {
                    // The key is converted through its string form here, while RowDataBound casts
                    // the key straight to Guid. Both forms work for a Guid key.
                    Guid groupId = new Guid(gvGroups.DataKeys[gvr.RowIndex].Value.ToString());
                    CheckBox c = gvr.FindControl("checkAddGroup") as CheckBox;
                    if (c != null)
                    {
                        // if it isn't there, then add it
                        if (!GroupState.ContainsKey(groupId))
                        {
                            GroupState.Add(groupId, c.Checked);
                        }
                        else
                        {
                            // make sure it reflects most current state
                            GroupState[groupId] = c.Checked;
                        }
                    }
                }
            }

            // The same dictionary object is stored again under the same key, so this line also
            // creates the Session entry on the first call.
            Session.Add(Session_GroupState, GroupState);
        }
        #endregion

        #region Handlers
        // ============================================================================

        /// <summary>
        /// Event handler for when rows are bound on the grid
        /// </summary>
        protected void gvGroups_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // we only want to work on data rows
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            // Runs during DataBind, so the data keys for this row already exist. The saved choice
            // replaces the checkbox's default state when the user comes back to a page.
            Guid id = (Guid)gvGroups.DataKeys[e.Row.RowIndex][0];
            // if we're keeping track of it, then use the checkbox state
            if (GroupState.ContainsKey(id))
            {
                CheckBox chk = e.Row.FindControl("checkAddGroup") as CheckBox;
                if (chk != null)
                {
                    chk.Checked = GroupState[id];
                }
            }
        }

        /// <summary>
        /// Event handler for changing pages of the grid
        /// </summary>
        protected void gvGroups_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            // The current page's checkboxes must be saved before the page index changes and the
            // grid rebinds, or this page's choices would be lost.
            UpdateGroupState();

            gvGroups.PageIndex = e.NewPageIndex;
            BindData();
        }

        /// <summary>
        /// This will persist rights for each of the selected
        /// groups.
        /// </summary>
        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // get the current state into the dictionary
            UpdateGroupState();

            // create the new permission sets
            foreach (GroupMember gm in GroupMembers)
            {
                // Selected groups are found by walking GroupMembers, so only groups in the
                // first-load list can be granted.
                if (GroupState.ContainsKey(gm.Id))
                {
                    if (GroupState[gm.Id])
                    {
                        // Permissions are checked again at apply time, so a group given rights
                        // since the list was built is left alone and no duplicate row is written.
                        DocTypePermission perms = new DocTypePermission();
                        // if there not rights already for the permission set, then add it
                        if (!perms.LoadByDocTypeAndGuid(_editDocTypeId, gm.Id, GuidType.Group))
                        {
                            perms.AddNew();
                            perms.GroupId = gm.Id;
                            perms.DocTypeId = _editDocTypeId;
                            // New rows are always read-only. Each Save is separate, so if one
                            // fails, the groups saved before it keep their new rows.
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

        #region Class GroupMember
        /// <summary>
        /// [Serializable] is needed because instances are stored in ViewState.
        /// </summary>
        [Serializable]
        private class GroupMember : IComparable<GroupMember>
        {
            private Guid _Id = Guid.Empty; //the ID of the object, not the user
            /// <summary>
            /// Nothing in this page sets DomainUserName, so it keeps its empty default.
            /// </summary>
            private string _DomainUserName = "";
            private string _Name = "";
            private string _Description = "";

            public GroupMember(Guid Id, string name, string description)
            {
                this.Id = Id;
                Name = name;
                Description = description;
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

            public string Name
            {
                get
                {
                    return _Name;
                }
                set
                {
                    _Name = value;
                }
            }


            public string Description
            {
                get
                {
                    return _Description;
                }
                set
                {
                    _Description = value;
                }
            }

            public int CompareTo(GroupMember other)
            {
                // The key is the name followed by its lower-case form, so groups sort by the exact
                // name first. Example: "Beta" gives "Betabeta". Nothing on this page sorts the
                // list.
                string me = Name.ToString() + Name.ToLower();
                string him = other.Name.ToString() + other.Name.ToLower();
                return me.CompareTo(him);
            }
        }
        #endregion
    }
}
