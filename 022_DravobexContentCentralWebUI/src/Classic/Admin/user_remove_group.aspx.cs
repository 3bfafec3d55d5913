/*
 * Shows a confirmation page for deleting one group membership record, whose key arrives as the id
 * query value. OnInit sets the Users permission before the base page runs. OnLoad loads the record
 * into editGM, fills the user and group labels, and then applies a chain of checks in order,
 * stopping at the first that fails. A failed check either redirects away, or shows panelError,
 * hides panelMainButtons and shows panelBackButton. The button handlers run on a later postback
 * after OnLoad has repeated these checks; Confirm deletes the membership, and every button returns
 * to the group list of the membership's user.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Integration.CapturePoint;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	/// <summary><para>
	/// Allows a user to remove a group from a user's membership.</para><para>
	/// </para></summary>
	public class AdminUserRemoveGroup : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
	{
		#region Declarations

		private User currentUser;
		private GroupMembership editGM = new GroupMembership();

		protected System.Web.UI.HtmlControls.HtmlForm Form2;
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

		#endregion

		#region Events

		/// <summary>
		/// The permission type must be set before base.OnInit so that the base page enforces
		/// Users.
		/// </summary>
		protected override void OnInit( EventArgs e )
		{
			this.PagePermissionType = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.Users;

			base.OnInit( e );

			currentUser = myUtil.GetCurrentUser( this );
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// The id is a group-membership key. Response.Redirect with only a URL ends the
			// request, so nothing below runs when the key is absent or no record loads.
			if(this.Request.QueryString["id"] == null || !editGM.LoadByPrimaryKey(new Guid(this.Request.QueryString["id"])))
			{
				this.RemoveSessionParms();
				this.Response.Redirect("~/Classic/Admin/AdminUserGroups.aspx");
			}

			// Memberships of backing service users go back to the user list before any label is
			// filled.
			if (this.editGM.UserId.HasValue == true)
			{
				IntegrationClientManager manager = new IntegrationClientManager();
				if (manager.IsBackingServiceUser(this.editGM.UserId.Value) == true)
				{
					this.RemoveSessionParms();
					this.Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
					return;
				}
			}

			Group groGroup = new Group();
			groGroup.LoadByPrimaryKey(this.editGM.GroupId.Value);

			User user = new User();
			user.LoadByPrimaryKey(this.editGM.UserId.Value);
			
			this.labelUserName.Text = "&nbsp;(" + user.DomainUserName + ")"; 
			this.labelGroupName.Text = groGroup.Name;
			this.labelSmall.Text = groGroup.Description;

			Guid userId = myUtil.GetUserId( this );

			// Stops the user returned by myUtil.GetUserId from leaving a group named
			// Administrators, compared without regard to case. The nullable UserId equals userId
			// only when it has a value.
			if( this.editGM.UserId == userId &&
				String.Compare( groGroup.Name, "Administrators", true ) == 0 )
			{
				labelError.Text = String.Format( GetLocalResourceObject( "SR_CannotRemoveYourselfFromGroup" ).ToString(), "Administrators" );

				panelError.Visible = true;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				return;
			}

			// This applies only to users who are not administrators, and only when the setting is
			// on. A membership in the group whose name is exactly Administrators, or one belonging
			// to currentUser, is sent back to the group list.
			if ( !this.currentUser.IsAdministrator() )
			{
				AdminPermissionSettings aSettings = new AdminPermissionSettings();
				if ( aSettings.LimitGroupAdminGroupAccessByGroupMembership )
				{
					if ( this.editGM.UpToGroupByGroupId.Name == "Administrators" ||
						this.editGM.UserId == this.currentUser.Id )
					{
						this.RemoveSessionParms();
						this.Response.Redirect( "~/Classic/Admin/AdminUserGroups.aspx" );
						return;
					}
				}
			}

            // Any approval process that uses this group as its peer review group blocks the
            // removal, whatever the member count.
            if (ApprovalProcessCollection.GetCountByPeerReviewGroup(this.editGM.GroupId.Value) > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveUserFromGroup").ToString();
                labelError.Text = GetLocalResourceObject("SR_APRequires2Users").ToString();

                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }

			// groupMemberCount is taken before the removal, so it includes the user being removed;
			// it feeds both the step check and the final check.
			int groupMemberCount = GroupMembershipCollection.GetCount(
				this.editGM.GroupId.Value );

			int apsWithGroupAndAlwaysSingleUserCount = 
				ApprovalProcessStepCollection.GetCountByGroup( this.editGM.GroupId.Value );

			// Starts from all approval process steps that use the group. Only when the group has
			// more than one member does it subtract the counts from
			// GetCountBySingleUserGroupAndNotUser and
			// GetCountByMultiUserGroupWithSingleUserRequirements. Example: 3 steps and 2 members,
			// minus 1 and then 2, leaves 0, so removal is allowed. With 1 member nothing is
			// subtracted, and the 3 steps block it.
			if( apsWithGroupAndAlwaysSingleUserCount > 0 )
			{
				if( groupMemberCount > 1 )
				{
					apsWithGroupAndAlwaysSingleUserCount -=
						ApprovalProcessStepCollection.GetCountBySingleUserGroupAndNotUser(
							this.editGM.GroupId.Value,
							this.editGM.UserId.Value );
				}
				if( groupMemberCount > 1 )
				{
					apsWithGroupAndAlwaysSingleUserCount -=
						ApprovalProcessStepCollection.GetCountByMultiUserGroupWithSingleUserRequirements(
							this.editGM.GroupId.Value );
				}
				if( apsWithGroupAndAlwaysSingleUserCount > 0 )
				{
					labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveGroupFromUser").ToString();
					labelError.Text = GetLocalResourceObject("SR_DocsInAPQueueImbalance").ToString();

					panelError.Visible = true;
					panelMainButtons.Visible = false;
					panelBackButton.Visible = true;
					return;
				}
			}

			// Is the group in Approval Process, and is there only one member in the
			// group.  If there is only one group in member in the Approval Process queue,
			// the last member (which must be the user whose group membership we are
			// removing) can not be removed from the group.

            if (ApprovalProcessMemberCollection.GetCountByGroup(this.editGM.GroupId.Value) > 0 &&
                groupMemberCount == 1)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveGroupFromUser").ToString();
                labelError.Text = GetLocalResourceObject("SR_GroupInAPHasOneUser").ToString();

                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }			
		}
	
		/// <summary>
		/// OnLoad runs before this handler on the postback, so its redirect checks apply again
		/// before MarkAsDeleted and Save remove the membership. The user id is copied first for the
		/// return link.
		/// </summary>
		protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Guid userId = this.editGM.UserId.Value;
			editGM.MarkAsDeleted();
			editGM.Save();

			UrlParams uParams = new UrlParams( "~/Classic/Admin/AdminUserGroups.aspx" );
			uParams["id"] = userId.ToString( "N" );

			this.RemoveSessionParms();
			this.Response.Redirect(uParams.Url);
		}

		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			UrlParams uParams = new UrlParams( "~/Classic/Admin/AdminUserGroups.aspx" );
			// The return link carries the membership's user id in Guid format N, not this page's
			// membership key.
			uParams["id"] = this.editGM.UserId.Value.ToString( "N" );

			this.RemoveSessionParms();
			this.Response.Redirect(uParams.Url);
		}

		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			UrlParams uParams = new UrlParams( "~/Classic/Admin/AdminUserGroups.aspx" );
			uParams["id"] = this.editGM.UserId.Value.ToString( "N" );

			this.RemoveSessionParms();
			this.Response.Redirect(uParams.Url);
		}
        #endregion

        #region Protected helpers

        /// <summary>
        /// Empty on this page, so the calls before each redirect leave session state as it is.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
        #endregion
    }
}
