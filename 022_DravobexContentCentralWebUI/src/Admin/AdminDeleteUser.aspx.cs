/*
 * Confirms and performs the deletion of a user identified by the "id" query string. OnLoad loads
 * the user and redirects non-administrators who target an administrator. It then shows the user's
 * details and stops at the first blocking condition: an API connection service identity, direct
 * approval-process membership or steps, membership in groups used on approval processes, documents
 * in the coding queue, or deleting one's own account. Each block shows panelError and the back
 * button and hides the confirm panel. ibConfirm_Click repeats the administrator and connection
 * checks and honours the panel state; it then removes substitute rows naming the user, deletes the
 * user and logs the action.
 */
namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteUser : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
    {
        /// <summary>
        /// Loaded from the query string on each request, including the confirming postback; that
        /// loaded instance is the one deleted.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.User deleteUser = new Dravobex.ContentCentral.BusinessObjects.User();

        protected wucAdminTop WucAdminTop2;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label labelUsername;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label labelFirstName;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label labelLastName;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label labelEmail;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label labelCreated;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

        #region Screen Events
        protected override void OnInit(System.EventArgs e)
        {
            // Assigned before base.OnInit so the base initialization sees the Users permission
            // type.
            this.PagePermissionType = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.Users;
            base.OnInit(e);
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // A missing or unmatched id returns to the user list; the redirect ends the response,
            // so later code always has a loaded user.
            if (this.Request.QueryString["id"] == null ||
                !deleteUser.LoadByPrimaryKey(new System.Guid(this.Request.QueryString["id"])))
            {
                RemoveSessionParms();
                this.Response.Redirect("~/Admin/AdminUsers.aspx");
            }

            // Only an administrator may delete an administrator; anyone else is sent back to the
            // list before any details are shown.
            if (!myUtil.GetCurrentUser(this).IsAdministrator() && deleteUser.IsAdministrator())
            {
                RemoveSessionParms();
                this.Response.Redirect("~/Admin/AdminUsers.aspx");
                return;
            }

            this.labelUsername.Text = deleteUser.DomainUserName;
            this.labelFirstName.Text = deleteUser.FirstName;
            this.labelLastName.Text = deleteUser.LastName;
            this.labelEmail.Text = deleteUser.Email;
            this.labelCreated.Text = deleteUser.CreatedUtc.Value.ToLocalTime().ToString();

            // Checked after the labels are filled, so the blocked page still shows whose account
            // it is.
            if (CapturePointConnectionBlocksDeletion())
            {
                ShowCapturePointServiceUserDeletionBlock();
                return;
            }

            #region Make sure the user isn't on any approval process - specific or by group
            // A direct approval process member row, or an approval process step assigned to the
            // user, blocks deletion.
            if ((deleteUser.ApprovalProcessMemberCollectionByUserId.Count > 0) || (deleteUser.ApprovalProcessStepCollectionByUserId.Count > 0))
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteUser").ToString();
                labelError.Text = GetLocalResourceObject("SR_UserOnAP").ToString();

                this.panelError.Visible = true;
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
                return;
            }

            // see if user is on any groups used on an approval process
            System.String groupMemberNames = "";
            // Collects the names of the user's groups that appear on any approval process, joined
            // with ", ". With groups "A" and "B" the error ends "<br /><br />A, B"; an empty
            // string means no such group.
            foreach (Dravobex.ContentCentral.BusinessObjects.GroupMembership groupMember in deleteUser.GroupMembershipCollectionByUserId)
            {
                if (groupMember.UpToGroupByGroupId.ApprovalProcessMemberCollectionByGroupId.Count > 0)
                {
                    if (!string.IsNullOrEmpty(groupMemberNames))
                        groupMemberNames += ", ";
                    groupMemberNames += groupMember.UpToGroupByGroupId.Name;
                }
            }
            if (!string.IsNullOrEmpty(groupMemberNames))
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteUser").ToString();
                labelError.Text = GetLocalResourceObject("SR_UserOnAPByGroup").ToString() + "<br /><br />" + groupMemberNames;

                this.panelError.Visible = true;
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
                return;
            }
            #endregion

            #region Make sure the user has nothing in the coding queue
            // Any post-scan document assigned to the user blocks deletion.
            if (deleteUser.PostScanDocumentCollectionByUserId.Count > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteUser").ToString();
                labelError.Text = GetLocalResourceObject("SR_DocsInCodingQueue").ToString();

                this.panelError.Visible = true;
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
                return;
            }
            #endregion

            #region Make sure the user isn't trying to delete their own account
            // Checked last, so a user blocked by an earlier rule sees that message instead of this
            // one.
            if (deleteUser.Id == myUtil.GetUserId(this))
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteUser").ToString();
                labelError.Text = GetLocalResourceObject("SR_CannotDeleteYourself").ToString();

                this.panelError.Visible = true;
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
                return;
            }
            #endregion
        }

        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Repeated here as well as in OnLoad, so the confirming postback enforces the
            // administrator and connection rules right before anything is changed.
            if (!myUtil.GetCurrentUser(this).IsAdministrator() && deleteUser.IsAdministrator())
            {
                RemoveSessionParms();
                this.Response.Redirect("~/Admin/AdminUsers.aspx");
                return;
            }

            if (CapturePointConnectionBlocksDeletion())
            {
                ShowCapturePointServiceUserDeletionBlock();
                return;
            }

            // OnLoad has already run on this postback and set the panels; a visible error or
            // hidden buttons means a block applies.
            if (this.panelError.Visible || !this.panelMainButtons.Visible)
            {
                return;
            }

            // Substitute rows that name this user as the substitute are removed before the user
            // record itself is deleted.
            DeleteFromSubstituteUsersWhereUserIsSubstitute(deleteUser);

            // Read before deletion so the log entry can name the removed account.
            string domainUsername = deleteUser.DomainUserName;
            deleteUser.MarkAsDeleted();
            deleteUser.Save();
            Dravobex.ContentCentral.BusinessObjects.LogEntry.WriteUserAdminEvent(Dravobex.ContentCentral.BusinessObjects.LogEntry.ActionType.UserAdministration, myUtil.GetCurrentUser(this), this.Request.UserHostAddress, string.Format("Deleted user: {0}", domainUsername));

            this.Response.Redirect("~/Admin/AdminUsers.aspx");
        }

        private bool CapturePointConnectionBlocksDeletion()
        {
            // False when the user has no Id; otherwise the integration client manager decides
            // whether the user backs a service connection.
            return deleteUser.Id.HasValue
                && new Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationClientManager()
                    .IsBackingServiceUser(deleteUser.Id.Value);
        }

        /// <summary>
        /// Same panel layout as the other blocks, but with a fixed English message instead of a
        /// localized resource.
        /// </summary>
        private void ShowCapturePointServiceUserDeletionBlock()
        {
            labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteUser").ToString();
            labelError.Text = "This account belongs to an API connection and cannot be deleted. Revoke the connection instead; its service identity and audit history must be retained.";
            panelError.Visible = true;
            panelMainButtons.Visible = false;
            panelBackButton.Visible = true;
        }

        private static void DeleteFromSubstituteUsersWhereUserIsSubstitute(Dravobex.ContentCentral.BusinessObjects.User deleteUser)
        {
            // Queries every UserSubstitute row whose SubstituteUserId equals the user's Id; when
            // Load returns true, all loaded rows are marked deleted and saved together.
            Dravobex.ContentCentral.BusinessObjects.UserSubstituteCollection substitutes = new Dravobex.ContentCentral.BusinessObjects.UserSubstituteCollection();
            Dravobex.ContentCentral.BusinessObjects.UserSubstituteQuery subQuery = substitutes.Query;
            subQuery.Where(subQuery.SubstituteUserId.Equal(deleteUser.Id));
            if (subQuery.Load())
            {
                substitutes.MarkAllAsDeleted();
                substitutes.Save();
            }
        }

        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            this.Response.Redirect("~/Admin/AdminUsers.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            this.Response.Redirect("~/Admin/AdminUsers.aspx");
        }
        #endregion

        #region  Session Variable Methods
        /// <summary>
        /// Empty override, so the calls made before redirects on this page clear nothing.
        /// </summary>
        public override void RemoveSessionParms()
        {
            // do nothing
        }
        #endregion
    }
}
