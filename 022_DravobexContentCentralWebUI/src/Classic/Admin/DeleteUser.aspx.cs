/*
 * Confirms and carries out the removal of one user account named by the id query-string value.
 * OnLoad loads that user into deleteUser and redirects to the user list when no user is found, or
 * when a non-administrator targets an administrator. It then fills the detail labels and runs
 * checks that can each swap the confirm buttons for an error message and a back button.
 * ibConfirm_Click runs after OnLoad on the same postback, repeats two of those checks, clears
 * substitute entries and deletes the user.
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
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeleteUser : WebUI.Admin.AdminBasePage
    {
        /// <summary>
        /// Filled by OnLoad on each request, because every request builds a new page instance, so
        /// the click handlers see only what OnLoad loaded on that same postback.
        /// </summary>
        User deleteUser = new User();

        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit, so the permission type is already in place when the base
            // page's initialization runs.
            base.PagePermissionType = AdminPermission.PermissionType.Users;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // load appropriate user
            if (Request.QueryString["id"] == null ||
                !deleteUser.LoadByPrimaryKey(
                    new Guid(Request.QueryString["id"])))
            {
                // Response.Redirect with only a URL ends the response, so nothing below runs for a
                // missing or unknown id.
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
            }

            // if deletedUser is administrator
            if (!myUtil.GetCurrentUser(this).IsAdministrator() &&
                deleteUser.IsAdministrator())
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
                return;
            }

            labelUsername.Text = deleteUser.DomainUserName;
            labelFirstName.Text = deleteUser.FirstName;
            labelLastName.Text = deleteUser.LastName;
            labelEmail.Text = deleteUser.Email;
            // CreatedUtc holds a UTC time, which is converted to the server's local time zone and
            // shown in the default format.
            labelCreated.Text = deleteUser.CreatedUtc.Value.ToLocalTime().ToString();

            // This check comes before the other refusals, so an account that backs an API
            // connection always gets this message rather than any other.
            if (CapturePointConnectionBlocksDeletion())
            {
                ShowCapturePointServiceUserDeletionBlock();
                return;
            }

            // user is a member or a step of an approval process
            if (deleteUser.ApprovalProcessMemberCollectionByUserId.Count > 0 ||
                deleteUser.ApprovalProcessStepCollectionByUserId.Count > 0)
            {
                // Each refusal below sets the header and reason, hides the confirm panel, shows
                // the back button, and returns so later checks cannot overwrite the message; the
                // first check that matches decides what is shown.
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteUser").ToString();
                labelError.Text = GetLocalResourceObject("SR_UserOnAP").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }

            // user belongs to groups that are members of an approval process
            string groupNames = "";
            // Collects the groups the user belongs to that are themselves approval-process
            // members; if groups A and B qualify, groupNames becomes "A, B", because the separator
            // is added only once a name is already present.
            foreach (GroupMembership membership in deleteUser.GroupMembershipCollectionByUserId)
            {
                if (membership.UpToGroupByGroupId.ApprovalProcessMemberCollectionByGroupId.Count > 0)
                {
                    if (!string.IsNullOrEmpty(groupNames))
                    {
                        groupNames += ", ";
                    }
                    groupNames += membership.UpToGroupByGroupId.Name;
                }
            }

            if (!string.IsNullOrEmpty(groupNames))
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteUser").ToString();
                // The localized reason is followed by two line breaks and then the comma-separated
                // group list.
                labelError.Text = GetLocalResourceObject("SR_UserOnAPByGroup").ToString() + "<br /><br />" + groupNames;
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }

            // user has documents in the coding queue
            if (deleteUser.PostScanDocumentCollectionByUserId.Count > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteUser").ToString();
                labelError.Text = GetLocalResourceObject("SR_DocsInCodingQueue").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }

            // user cannot delete himself
            if (deleteUser.Id == myUtil.GetUserId(this))
            {
                // Compares against the signed-in user's id, so an administrator cannot remove the
                // account they are using.
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteUser").ToString();
                labelError.Text = GetLocalResourceObject("SR_CannotDeleteYourself").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
        }

		/// <summary>
		/// The confirm button is the only path here that changes data, so it repeats the rank and
		/// API-connection checks; deleteUser was loaded by OnLoad earlier in this request.
		/// </summary>
		protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            // if deletedUser is administrator
            if (!myUtil.GetCurrentUser(this).IsAdministrator() &&
                deleteUser.IsAdministrator())
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
                return;
            }

            if (CapturePointConnectionBlocksDeletion())
            {
                ShowCapturePointServiceUserDeletionBlock();
                return;
            }

            // Rows naming this user as a substitute are removed and saved first; only then is the
            // user row marked deleted and saved.
            DeleteFromSubstituteUsersWhereUserIsSubstitute(deleteUser);

            deleteUser.MarkAsDeleted();
            deleteUser.Save();

            Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
		}

        private bool CapturePointConnectionBlocksDeletion()
        {
            // A null Id short-circuits to false, so Value is read only when an Id exists;
            // otherwise the integration manager decides.
            return deleteUser.Id.HasValue &&
                new ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationClientManager().IsBackingServiceUser(deleteUser.Id.Value);
        }

        private void ShowCapturePointServiceUserDeletionBlock()
        {
            labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteUser").ToString();
            labelError.Text = "This account belongs to an API connection and cannot be deleted. Revoke the connection instead; its service identity and audit history must be retained.";
            panelError.Visible = true;
            panelMainButtons.Visible = false;
            panelBackButton.Visible = true;
        }

        private static void DeleteFromSubstituteUsersWhereUserIsSubstitute(User deleteUser)
        {
            UserSubstituteCollection substituteCollection = new UserSubstituteCollection();
            UserSubstituteQuery substituteQuery = substituteCollection.Query;
            substituteQuery.Where(substituteQuery.SubstituteUserId == deleteUser.Id);
            // Load returns true only when rows were found, so nothing is saved when the user is no
            // one's substitute.
            if (substituteQuery.Load())
            {
                substituteCollection.MarkAllAsDeleted();
                substituteCollection.Save();
            }
        }

		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// Cancel and back both leave without changing anything.
			Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
		}

		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
		}

        public override void RemoveSessionParms() { }
    }
}
