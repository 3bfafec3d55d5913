using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminGroupRemoveUser : AdminBasePage
	{
		#region Fields

		private User currentUser;
		private GroupMembership editGM = new GroupMembership();

		protected wucAdminTop WucAdminTop1;
		protected Label labelHeader;
		protected Label labelGroupName;
		protected Label Label8;
		protected Label labelUserName;
		protected Label Label10;
		protected Label labelFirstName;
		protected Label Label3;
		protected Label labelLastName;
		protected Panel panelError;
		protected Label labelError;
		protected Panel panelMainButtons;
		protected WebImageButton ibConfirm;
		protected WebImageButton ibCancel;
		protected Panel panelBackButton;
		protected WebImageButton ibBack;

		#endregion

		#region Inherited Methods

		protected override void OnInit(EventArgs e)
		{
			PagePermissionType = AdminPermission.PermissionType.Groups;

			base.OnInit(e);

			currentUser = myUtil.GetCurrentUser(this);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			/* Load the group membership object and display the group and user names.
			 */
			if (Request.QueryString["id"] == null ||
				!editGM.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
			{
				RemoveSessionParms();
				Response.Redirect(this.ResolveUrl("~/Admin/AdminGroupUsers.aspx"));
			}

			if (editGM.UserId != null)
			{
				var integrationClientManager = new Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint.IntegrationClientManager();

				if (integrationClientManager.IsBackingServiceUser(editGM.UserId.Value))
				{
					RemoveSessionParms();
					Response.Redirect(this.ResolveUrl("~/Admin/AdminGroupUsers.aspx"));
					return;
				}
			}

			Group editGroup = new Group();
			editGroup.LoadByPrimaryKey(editGM.GroupId.Value);

			User editUser = new User();
			editUser.LoadByPrimaryKey(editGM.UserId.Value);

			labelGroupName.Text = "&nbsp;(" + editGroup.Name + ")";
			labelUserName.Text = editUser.DomainUserName;
			labelFirstName.Text = editUser.FirstName;
			labelLastName.Text = editUser.LastName;

			// If the user is the Administrator of the group, do not remove.
			if (myUtil.GetUserId(this) == editGM.UserId.GetValueOrDefault() && string.Compare(editGroup.Name, "Administrators", true) == 0)
			{
				labelError.Text = string.Format(GetLocalResourceObject("SR_CannotRemoveYourself").ToString(), "Administrators");
				panelError.Visible = true;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				return;
			}

			if (!currentUser.IsAdministrator())
			{
				if (new AdminPermissionSettings().LimitGroupAdminGroupAccessByGroupMembership)
				{
					if ((editGM.UserId.GetValueOrDefault() == currentUser.Id.Value) || editGM.UpToUserByUserId.IsAdministrator())
					{
						RemoveSessionParms();
						Response.Redirect(this.ResolveUrl("~/Admin/AdminGroupUsers.aspx"));
					}
				}
			}

			int memberCount = GroupMembershipCollection.GetCount(editGM.GroupId.Value);
			int apsCount = ApprovalProcessStepCollection.GetCountByGroup(editGM.GroupId.Value);

			/* If the approval process step group has a single user member and the countdown is greater
			 * than one, then it needs another user; otherwise it could get stuck. */
			if (apsCount > 0)
			{
				if (memberCount > 1)
				{
					apsCount -= ApprovalProcessStepCollection.GetCountBySingleUserGroupAndNotUser(editGM.GroupId.Value, editGM.UserId.Value);
				}

				/* If the approval process step group has more than one user member and the group
				 * has specific user requirements, then it needs another user; otherwise it could
				 * get stuck. */
				if (memberCount > 1)
				{
					apsCount -= ApprovalProcessStepCollection.GetCountByMultiUserGroupWithSingleUserRequirements(editGM.GroupId.Value);
				}

				if (apsCount > 0)
				{
					labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveUser").ToString();
					labelError.Text = GetLocalResourceObject("SR_DocsInAPQueueImbalance").ToString();
					panelError.Visible = true;
					panelMainButtons.Visible = false;
					panelBackButton.Visible = true;
					return;
				}
			}

			/* If the approval process group appears in one or more APs and is the last user in the
			 * group, then don't allow removal; otherwise the group will contain no users. */
			if (ApprovalProcessMemberCollection.GetCountByGroup(editGM.GroupId.Value) > 0 &&
				memberCount == 1)
			{
				labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveUser").ToString();
				labelError.Text = GetLocalResourceObject("SR_GroupInAPHasOneUser").ToString();
				panelError.Visible = true;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				return;
			}

			/* If the group is a peer review group in any AP, then don't allow removal;
			 * (these need two users). */
			if (ApprovalProcessCollection.GetCountByPeerReviewGroup(editGM.GroupId.Value) > 0)
			{
				labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveUser").ToString();
				labelError.Text = GetLocalResourceObject("SR_GroupOnAPRequires2Users").ToString();
				panelError.Visible = true;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				return;
			}

		}

		#endregion

		#region Event Handlers

		protected void ibConfirm_Click(object sender, ButtonEventArgs e)
		{
			// Capture data for log entry before deleting object
			Guid groupIdForNavigation = editGM.GroupId.Value;

			string userName = (editGM.UpToUserByUserId != null) ?
				 editGM.UpToUserByUserId.DomainUserName : editGM.UserId.Value.ToString();
			string groupName = (editGM.UpToGroupByGroupId != null) ?
				 editGM.UpToGroupByGroupId.Name : groupIdForNavigation.ToString();

			editGM.MarkAsDeleted();
			editGM.Save();

			LogEntry.WriteUserAdminEvent(LogEntry.ActionType.UserAdministration, currentUser,
				 Request.UserHostAddress,
				 "Revoked: removed user " + userName + " from group " + groupName);

			UrlParams url = new UrlParams("~/Admin/AdminGroupUsers.aspx");
			url["id"] = groupIdForNavigation.ToString("N");

			RemoveSessionParms();

			Response.Redirect(url.Url);
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			UrlParams url = new UrlParams("~/Admin/AdminGroupUsers.aspx");
			url["id"] = editGM.GroupId.Value.ToString("N");

			RemoveSessionParms();

			Response.Redirect(url.Url);
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			UrlParams url = new UrlParams("~/Admin/AdminGroupUsers.aspx");
			url["id"] = editGM.GroupId.Value.ToString("N");

			RemoveSessionParms();

			Response.Redirect(url.Url);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Not used in this page
		/// </summary>
		public override void RemoveSessionParms()
		{
		}

		#endregion
	}
}
