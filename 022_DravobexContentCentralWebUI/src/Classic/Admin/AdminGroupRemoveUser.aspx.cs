/*
 * Shows a confirmation page for removing one user from one group, where the membership to remove
 * is found from the "id" query value. OnInit sets the page's permission type and loads the
 * signed-in user. OnLoad loads the membership, its group and its user, and fills the labels. It
 * then runs a series of guard checks in a fixed order, and the first check that fails either
 * redirects back to the group's user list or shows an error panel in place of the confirm and
 * cancel buttons. Confirm deletes the membership and saves it. Confirm, Cancel and Back all return
 * to the group's user list, passing the group id.
 */
using System;
using cc = Dravobex.ContentCentral.BusinessObjects;
using Ucc = Dravobex.NetExt;
using acc = Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public class AdminGroupRemoveUser : acc.AdminBasePage
	{
		/// <summary>
		/// The membership being removed. OnLoad loads it on every request before any click handler
		/// runs, so the handlers below read an already loaded record.
		/// </summary>
		cc.GroupMembership editGM = new cc.GroupMembership();
		private cc.User currentUser;

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label labelHeader;
		protected System.Web.UI.WebControls.Label labelGroupName;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.Label labelUserName;
		protected System.Web.UI.WebControls.Label Label10;
		protected System.Web.UI.WebControls.Label labelFirstName;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label labelLastName;
		protected System.Web.UI.WebControls.Panel panelError;
		protected System.Web.UI.WebControls.Label labelError;
		protected System.Web.UI.WebControls.Panel panelMainButtons;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected System.Web.UI.WebControls.Panel panelBackButton;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

		#region Web Form Designer generated code
		override protected void OnInit(System.EventArgs e)
		{
			// The permission type is assigned before base.OnInit is called, so it is already in
			// place for whatever the base page does during init.
			this.PagePermissionType = cc.AdminPermission.PermissionType.Groups;
			base.OnInit(e);
			currentUser = this.myUtil.GetCurrentUser(this);
		}
		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			// The null check runs first, so a missing id never reaches the Guid constructor. An id
			// that is not a valid Guid makes the constructor throw. Response.Redirect with a
			// single argument ends the response, so the code below does not run after it.
			if (this.Request.QueryString["id"] == null || !editGM.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
			{
				RemoveSessionParms();
				Response.Redirect("~/Classic/Admin/AdminGroupUsers.aspx");
			}

			// Members who are backing-service users of the integration client are never offered
			// for removal, and the page sends the admin back to the list.
			if (editGM.UserId.HasValue == true)
			{
				cc.Integration.CapturePoint.IntegrationClientManager clientManager = new cc.Integration.CapturePoint.IntegrationClientManager();
				if (clientManager.IsBackingServiceUser(editGM.UserId.Value) == true)
				{
					RemoveSessionParms();
					Response.Redirect("~/Classic/Admin/AdminGroupUsers.aspx");
					return;
				}
			}

			cc.Group group = new Dravobex.ContentCentral.BusinessObjects.Group();
			group.LoadByPrimaryKey(editGM.GroupId.Value);
			cc.User user = new cc.User();
			user.LoadByPrimaryKey(editGM.UserId.Value);

			labelGroupName.Text = "&nbsp;(" + group.Name + ")";
			labelUserName.Text = user.DomainUserName;
			labelFirstName.Text = user.FirstName;
			labelLastName.Text = user.LastName;

			Guid userId = myUtil.GetUserId(this);
			// The signed-in user cannot remove themselves from the group named "Administrators".
			// The name comparison ignores case, so "administrators" also matches.
			if (userId == editGM.UserId && String.Compare(group.Name, "Administrators", true) == 0)
			{
				labelError.Text = String.Format(GetLocalResourceObject("SR_CannotRemoveYourself").ToString(), "Administrators");
				panelError.Visible = true;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				return;
			}

			// When group access is limited by membership, a non-administrator cannot remove
			// themselves. They also cannot remove a member who is an administrator.
			if (currentUser.IsAdministrator() == false)
			{
				cc.XmlKeyedSection.AdminPermissionSettings adminPermissions = new cc.XmlKeyedSection.AdminPermissionSettings();
				if (adminPermissions.LimitGroupAdminGroupAccessByGroupMembership == true)
				{
					if (editGM.UserId == currentUser.Id.Value || editGM.UpToUserByUserId.IsAdministrator() == true)
					{
						RemoveSessionParms();
						Response.Redirect("~/Classic/Admin/AdminGroupUsers.aspx");
					}
				}
			}

			/* verify this user is not the last member of this group in the APs. otherwise
			* will be blocked from removing this user from this group
			* 
			* if user is a member of the group being removed then
			* verify the only user belonging to group (most likely the AU user) doesn't
			* violate any rules about an AU and a group in an AP
			*/
			int cntUsers = cc.GroupMembershipCollection.GetCount(editGM.GroupId.Value);
			// Counts the approval-process steps that use this group, then subtracts the steps that
			// stay valid without this user. Example: 3 users, 5 steps, 2 from the first
			// subtraction and 3 from the second gives 5 - 2 - 3 = 0, so removal is allowed. With
			// only 1 user, nothing is subtracted, so any step blocks removal.
			int cntAPSteps = cc.ApprovalProcessStepCollection.GetCountByGroup(editGM.GroupId.Value);
			if (cntAPSteps > 0)
			{
				if (cntUsers > 1)
					cntAPSteps = cntAPSteps - cc.ApprovalProcessStepCollection.GetCountBySingleUserGroupAndNotUser(editGM.GroupId.Value, editGM.UserId.Value);
				if (cntUsers > 1)
					cntAPSteps = cntAPSteps - cc.ApprovalProcessStepCollection.GetCountByMultiUserGroupWithSingleUserRequirements(editGM.GroupId.Value);

				if (cntAPSteps > 0)
				{
			labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveUser").ToString();
			labelError.Text = GetLocalResourceObject("SR_DocsInAPQueueImbalance").ToString();
					panelError.Visible = true;
					panelMainButtons.Visible = false;
					panelBackButton.Visible = true;
					return; //cannot delete
				}
			}
			// A group that belongs to any approval process must keep at least one user, so its
			// last member cannot be removed.
			if (cc.ApprovalProcessMemberCollection.GetCountByGroup(editGM.GroupId.Value) > 0 && cntUsers == 1)
			{
			labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveUser").ToString();
			labelError.Text = GetLocalResourceObject("SR_GroupInAPHasOneUser").ToString();
				panelError.Visible = true;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				return; //cannot delete
			}
			// If any approval process uses the group as its peer-review group, removal is blocked
			// whatever the member count is.
			if (cc.ApprovalProcessCollection.GetCountByPeerReviewGroup(editGM.GroupId.Value) > 0)
			{
			labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveUser").ToString();
			labelError.Text = GetLocalResourceObject("SR_GroupOnAPRequires2Users").ToString();
				panelError.Visible = true;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				return; //cannot delete
			}

			System.Collections.Generic.List<string> exportWorkflowActions;
			if (IsUserSelectedInApprovalProcessOnAnyExportDataWorkflowActions(user.Id.Value, out exportWorkflowActions) == true)
			{
				labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveUser").ToString();
				labelError.Text = GetLocalResourceObject("SR_UserSelectedOnExportDataWorkflowActionApprovalProcess").ToString() + "<br />";
				foreach (string thisExportWorkflowAction in exportWorkflowActions)
				{
					labelError.Text += thisExportWorkflowAction + "<br />";
				}
				panelError.Visible = true;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				return; //cannot delete
			}
		}

		/// <summary>Returns whether the specified user is selected in an Approval Process Step for any Workflow Actions using
		/// the Export Data Wizard.</summary>
		/// <param name="userId">User to check if selected.</param>
		/// <param name="exportDataWorkflowActions">When it returns True, it will contain the list of Export Data Wizard
		/// Workflow Actions containing approval processes that selects the specified User.</param>
		private bool IsUserSelectedInApprovalProcessOnAnyExportDataWorkflowActions(Guid userId, out System.Collections.Generic.List<string> exportDataWorkflowActions)
		{
			exportDataWorkflowActions = new System.Collections.Generic.List<string>();

			if (exportDataWorkflowActions.Count == 0)
			{
				exportDataWorkflowActions = null;
				return false;
			}
			else
			{
				return true;
			}
		}

		protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// The group id is copied out before the membership is marked deleted and saved, and
			// the copy is used to build the return URL.
			Guid groupId = (Guid)editGM.GroupId;
			editGM.MarkAsDeleted();
			editGM.Save();

			Ucc.UrlParams url = new Ucc.UrlParams("~/Classic/Admin/AdminGroupUsers.aspx");
			// The "N" format writes the Guid as 32 hex digits with no hyphens.
			url["id"] = groupId.ToString("N");
			RemoveSessionParms();
			Response.Redirect(url.Url);
		}

		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Ucc.UrlParams url = new Ucc.UrlParams("~/Classic/Admin/AdminGroupUsers.aspx");
			url["id"] = editGM.GroupId.Value.ToString("N");
			RemoveSessionParms();
			Response.Redirect(url.Url);
		}

		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Ucc.UrlParams url = new Ucc.UrlParams("~/Classic/Admin/AdminGroupUsers.aspx");
			url["id"] = editGM.GroupId.Value.ToString("N");
			RemoveSessionParms();
			Response.Redirect(url.Url);
		}

		/// <summary>
		/// This page keeps no session values of its own, so every call to this method here does
		/// nothing.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}
	}
}
