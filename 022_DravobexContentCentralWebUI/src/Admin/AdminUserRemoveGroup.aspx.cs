/*
 * Confirmation page for taking one user out of one group. OnLoad reads the membership id from the
 * query string and loads the membership with its group and user. It fills the labels, then runs
 * checks in a set order: unknown id, backing service user, self-removal from Administrators, group
 * admin limits, peer review approver group, approval step balance and last member of an approval
 * process group. Each check either redirects away or switches to an error view that shows only the
 * Back button. ibConfirm_Click deletes the membership held in editGM and logs it; every button
 * ends by redirecting to that user's group list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using PermissionType = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType;


namespace Dravobex.ContentCentral.WebUI.Admin
{
    /// <summary>
    ///		Summary description for AdminUserRemoveGroup.
    /// </summary>
    public class AdminUserRemoveGroup : AdminBasePage
    {
        /// <summary>
        /// Signed-in user, set in OnInit before OnLoad uses it for the group admin check and
        /// ibConfirm_Click names it in the log entry.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.User currentUser;

        protected wucAdminTop WucAdminTop2;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label labelUserName;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label labelGroupName;
        protected System.Web.UI.WebControls.Label Label10;
        protected System.Web.UI.WebControls.Label labelSmall;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

        /// <summary>
        /// Membership being removed. OnLoad fills it from the query string id on every request,
        /// postbacks included, so the button handlers can read its UserId and GroupId.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.GroupMembership editGM
            = new Dravobex.ContentCentral.BusinessObjects.GroupMembership();

        protected override void OnInit(EventArgs e)
        {
            // The page's required permission is assigned before base.OnInit runs.
            this.PagePermissionType = PermissionType.Users;

            base.OnInit(e);

            this.currentUser = myUtil.GetCurrentUser(this);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Check Query String
            if (Request.QueryString["id"] == null
                || !editGM.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                // A missing id, or one that matches no membership, sends the user back to the
                // group list. Response.Redirect(string) ends the request, so the checks below do
                // not run.
                this.RemoveSessionParms();
                Response.Redirect("~/Admin/AdminUserGroups.aspx");
            }

            // Don't allow Capture Point (BPO) Communicator users to be removed from groups.  They should be added/removed as needed.
            if (this.editGM.UserId != null)
            {
                Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationClientManager m
                    = new Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationClientManager();
                // Memberships of a backing service user are not removed here; such users go back
                // to the user list instead.
                if (m.IsBackingServiceUser((Guid)this.editGM.UserId))
                {
                    this.RemoveSessionParms();
                    Response.Redirect("~/Admin/AdminUsers.aspx");
                    return;
                }
            }

            Group group = new Group();
            group.LoadByPrimaryKey((Guid)editGM.GroupId);
            User user = new User();
            user.LoadByPrimaryKey((Guid)editGM.UserId);

            // The user name is shown in parentheses after a non-breaking space, e.g.
            // DomainUserName 'DOM\jo' shows as ' (DOM\jo)'.
            labelUserName.Text = "&nbsp;(" + user.DomainUserName + ")";
            labelGroupName.Text = group.Name;
            labelSmall.Text = group.Description;

            // Check not removing themselves from administrator
            Guid currentUserId = myUtil.GetUserId(this);
            // The name comparison ignores case, so a group named 'administrators' also blocks
            // removing yourself. The error view replaces Confirm and Cancel with Back.
            if (currentUserId == (Guid)editGM.UserId
                && string.Compare(group.Name, "Administrators", true) == 0)
            {
                labelError.Text = string.Format(
                    this.GetLocalResourceObject("SR_CannotRemoveYourselfFromGroup").ToString(),
                    "Administrators");
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }

            // Check Group Admin for error
            AdminPermissionSettings permissionSettings = new AdminPermissionSettings();
            // For a non-administrator when group admin access is limited by membership, removing
            // anyone from Administrators, or removing oneself from any group, sends the user back
            // to the group list.
            if (!currentUser.IsAdministrator() && permissionSettings.LimitGroupAdminGroupAccessByGroupMembership
                && ((editGM.UpToGroupByGroupId).Name == "Administrators"
                    || (Guid)editGM.UserId == ((User)currentUser).Id.Value))
            {
                this.RemoveSessionParms();
                Response.Redirect("~/Admin/AdminUserGroups.aspx");
            }

            // Check for Custom Document Type Approval Process with this Group being the Peer Review Approver
            if (ApprovalProcessCollection.GetCountByPeerReviewGroup((Guid)editGM.GroupId) > 0)
            {
                // A group used as peer review approver by any approval process cannot lose a
                // member; the resource text says such a process needs two users.
                labelHeader.Text = this.GetLocalResourceObject("SR_CannotRemoveUserFromGroup").ToString();
                labelError.Text = this.GetLocalResourceObject("SR_APRequires2Users").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }

            // Check Custom Document Type Approval Processes
            int groupMemberCount = GroupMembershipCollection.GetCount((Guid)editGM.GroupId);
            // Starts as the number of approval steps using this group. The steps subtracted below
            // are not counted against the removal.
            int approvalProcessStepsInGroupCount = ApprovalProcessStepCollection.GetCountByGroup((Guid)editGM.GroupId);

            if (approvalProcessStepsInGroupCount > 0)
            {
                if (groupMemberCount > 1)
                {
                    // With more than one member, the steps counted by
                    // GetCountBySingleUserGroupAndNotUser for this group and user are taken off,
                    // e.g. 3 steps with 2 such steps leaves 1.
                    approvalProcessStepsInGroupCount -= ApprovalProcessStepCollection.GetCountBySingleUserGroupAndNotUser(
                        (Guid)editGM.GroupId, (Guid)editGM.UserId);
                }
                if (groupMemberCount > 1)
                {
                    // Also with more than one member, the steps
                    // GetCountByMultiUserGroupWithSingleUserRequirements counts for the group are
                    // taken off.
                    approvalProcessStepsInGroupCount -= ApprovalProcessStepCollection.GetCountByMultiUserGroupWithSingleUserRequirements(
                        (Guid)editGM.GroupId);
                }

                // Any steps left block the removal. E.g. 3 − 2 − 1 leaves 0, so the Confirm button
                // stays available.
                if (approvalProcessStepsInGroupCount > 0)
                {
                    labelHeader.Text = this.GetLocalResourceObject("SR_CannotRemoveGroupFromUser").ToString();
                    labelError.Text = this.GetLocalResourceObject("SR_DocsInAPQueueImbalance").ToString();
                    panelError.Visible = true;
                    panelMainButtons.Visible = false;
                    panelBackButton.Visible = true;
                    return;
                }
            }

            // Check for last user in an approval process member group
            if (ApprovalProcessMemberCollection.GetCountByGroup((Guid)editGM.GroupId) > 0
                && groupMemberCount == 1)
            {
                // A group that is a member of an approval process must keep at least one member,
                // so removing its only member is refused.
                labelHeader.Text = this.GetLocalResourceObject("SR_CannotRemoveGroupFromUser").ToString();
                labelError.Text = this.GetLocalResourceObject("SR_GroupInAPHasOneUser").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
        }

        protected void ibConfirm_Click(
            object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // The names for the log entry fall back to the id strings when the related user or
            // group is not available.
            Guid userId = (Guid)this.editGM.UserId;
            string userName = editGM.UpToUserByUserId != null
                ? ((User)editGM.UpToUserByUserId).DomainUserName
                : userId.ToString();
            string groupName = editGM.UpToGroupByGroupId != null
                ? ((Group)editGM.UpToGroupByGroupId).Name
                : ((Guid)this.editGM.GroupId).ToString();
            // The membership row is deleted first, then a user administration log entry names the
            // user and group.
            editGM.MarkAsDeleted();
            editGM.Save();
            LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, this.currentUser,
                    Request.UserHostAddress, "Revoked: removed user " + userName
                    + " from group " + groupName);
            // Returns to the same user's group list, passing the id as 32 hex digits without
            // hyphens ('N' format).
            UrlParams parms = new UrlParams("~/Admin/AdminUserGroups.aspx");
            parms["id"] = userId.ToString("N");

            this.RemoveSessionParms();
            Response.Redirect(parms.Url);
        }

        protected void ibCancel_Click(
            object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Cancel deletes nothing and goes back to the same user's group list.
            UrlParams parms = new UrlParams("~/Admin/AdminUserGroups.aspx");
            parms["id"] = ((Guid)this.editGM.UserId).ToString("N");

            this.RemoveSessionParms();
            Response.Redirect(parms.Url);
        }

        protected void ibBack_Click(
            object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            UrlParams parms = new UrlParams("~/Admin/AdminUserGroups.aspx");
            parms["id"] = ((Guid)this.editGM.UserId).ToString("N");

            this.RemoveSessionParms();
            Response.Redirect(parms.Url);
        }

        #region Session Parms
        /// <summary>
        /// Clears nothing, so the calls made before each redirect have no effect for this page.
        /// </summary>
        public override void RemoveSessionParms() { }
        #endregion
    }
}
