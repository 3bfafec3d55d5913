/*
 * Confirms and performs the deletion of one group, whose Guid arrives in the "id" query string.
 * OnLoad loads the group and fills the detail labels. It then runs blocking checks in order: the
 * built-in Administrators group, the group-membership access setting, the group's own
 * approval-process membership, and members whose approval-process doc types grant this group a
 * permission. A blocking check shows panelError and the back button and hides the confirm/cancel
 * panel. ibConfirm_Click reads that panel state, which OnLoad sets earlier in the same postback,
 * before it deletes the group, logs the action and returns to the group list.
 */
namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteGroup : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
    {
        /// <summary>
        /// Filled by LoadByPrimaryKey in OnLoad on every request, including the postback that fires
        /// ibConfirm_Click, so the click handler deletes the record loaded from the current query
        /// string.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.Group deleteGroup = new Dravobex.ContentCentral.BusinessObjects.Group();
        /// <summary>
        /// Set in OnInit after the base call; it is used as the actor in the deletion log entry and
        /// for the administrator check.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.User currentUser;

        protected wucAdminTop WucAdminTop2;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label labelGroupName;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label labelSmall;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label labelCreated;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

        protected override void OnInit(System.EventArgs e)
        {
            // Assigned before base.OnInit so the permission type is already Groups when the base
            // initialization runs.
            this.PagePermissionType = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.Groups;
            base.OnInit(e);
            this.currentUser = this.myUtil.GetCurrentUser(this);
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad (e);

            // A missing id, or a Guid that loads no group, sends the user back to the list;
            // Response.Redirect with one argument ends the response, so the code below only runs
            // with a loaded group.
            if (this.Request.QueryString["id"] == null ||
                !deleteGroup.LoadByPrimaryKey(new System.Guid(this.Request.QueryString["id"])))
            {
                this.Response.Redirect("~/Admin/AdminGroups.aspx");
            }

            this.labelGroupName.Text = deleteGroup.Name;
            this.labelSmall.Text = deleteGroup.Description;
            // Stored in UTC and shown in the server's local time.
            this.labelCreated.Text = deleteGroup.CreatedUtc.Value.ToLocalTime().ToString();

            // The comparison ignores case, so "administrators" or "ADMINISTRATORS" is also
            // protected; the group name is inserted into the localized format string.
            if (string.Compare(deleteGroup.Name, "Administrators", true) == 0)
            {
                this.labelError.Text = string.Format(GetLocalResourceObject("SR_CannotDeleteNamedGroup").ToString(), "Administrators");

                this.panelError.Visible = true;
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
                return;
            }

            // When the group-membership access limit is on, only administrators may continue;
            // everyone else is redirected to the list.
            if (!currentUser.IsAdministrator() && new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership)
            {
                this.Response.Redirect("~/Admin/AdminGroups.aspx");
            }

            #region Make sure the group isn't used as an approval process member
            
            // Any approval process member row that references this group blocks deletion.
            if (this.deleteGroup.ApprovalProcessMemberCollectionByGroupId.Count > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteGroup").ToString();
                labelError.Text = GetLocalResourceObject("SR_GroupOnAP").ToString();

                this.panelError.Visible = true;
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
                return;
            }

            #endregion

            #region Prevent deletion if there's any groups or users with Approval Proccess Permission
            
            // Domain user names of members who block deletion; the Contains check keeps each name
            // in the list at most once.
            System.Collections.Generic.List<string> memberUsers = new System.Collections.Generic.List<string>();

            foreach (Dravobex.ContentCentral.BusinessObjects.GroupMembership groupMember in this.deleteGroup.GroupMembershipCollectionByGroupId)
            {
                if (groupMember.UpToUserByUserId.ApprovalProcessMemberCollectionByUserId.Count > 0)
                {
                    // For a member who sits on approval processes, each process's doc type is
                    // checked for a DocTypePermission granted to this group; the first match
                    // records the user and breaks, so that user's remaining processes are skipped.
                    foreach (Dravobex.ContentCentral.BusinessObjects.ApprovalProcessMember apMember in groupMember.UpToUserByUserId.ApprovalProcessMemberCollectionByUserId)
                    {
                        Dravobex.ContentCentral.BusinessObjects.DocTypePermission docTypePermission = new Dravobex.ContentCentral.BusinessObjects.DocTypePermission();
                        if (docTypePermission.LoadByDocTypeAndGuid(apMember.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value,
                                                                   this.deleteGroup.Id.Value,
                                                                   Dravobex.ContentCentral.BusinessObjects.GuidType.Group) &&
                            !memberUsers.Contains(groupMember.UpToUserByUserId.DomainUserName))
                        {
                            memberUsers.Add(groupMember.UpToUserByUserId.DomainUserName);
                            break;
                        }
                    }
                }
            }

            if (memberUsers.Count > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteGroup").ToString();

                // Singular or plural resources follow the count. For users "a" and "b",
                // memberUsersStr becomes "a, b" and SR_Members and SR_Exist are used; for one user
                // no comma is added and the singular strings are used.
                string usersStr = (memberUsers.Count > 1 ? GetLocalResourceObject("SR_Members").ToString() : GetLocalResourceObject("SR_Member").ToString());
                string memberUsersStr = "";
                int pos = 0;
                foreach (string s in memberUsers)
                {
                    if (pos > 0)
                        memberUsersStr += ", ";
                    memberUsersStr += s;
                    pos++;
                }
                string existsStr = (memberUsers.Count > 1 ? GetLocalResourceObject("SR_Exist").ToString() : GetLocalResourceObject("SR_Exists").ToString());

                labelError.Text = string.Format(GetLocalResourceObject("SR_MembersOnAP").ToString(), usersStr, memberUsersStr, existsStr);
                
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }

            #endregion
        }

        /// <summary>
        /// Left empty, so calling it clears nothing.
        /// </summary>
        public override void RemoveSessionParms()
        {
            // do nothing
        }

        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // OnLoad runs before postback events, so on this request it has already re-run every
            // check; a visible error panel or hidden button panel means deletion is blocked.
            if (this.panelError.Visible || !this.panelMainButtons.Visible)
            {
                return;
            }

            // Captured before MarkAsDeleted and Save so the log message still has the name.
            string groupName = this.deleteGroup.Name;

            this.deleteGroup.MarkAsDeleted();
            this.deleteGroup.Save();

            Dravobex.ContentCentral.BusinessObjects.LogEntry.WriteUserAdminEvent(Dravobex.ContentCentral.BusinessObjects.LogEntry.ActionType.UserAdministration, this.currentUser, this.Request.UserHostAddress, string.Format("Deleted group: {0}", groupName));

            this.Response.Redirect("~/Admin/AdminGroups.aspx");
        }

        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            this.Response.Redirect("~/Admin/AdminGroups.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            this.Response.Redirect("~/Admin/AdminGroups.aspx");
        }
    }
}
