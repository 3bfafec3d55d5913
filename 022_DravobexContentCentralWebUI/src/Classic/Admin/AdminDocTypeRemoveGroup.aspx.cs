/*
 * Confirms and performs removal of one group's permission on a document type, refusing when the
 * removal would break an approval process or take away the current user's own admin rights. OnInit
 * loads the permission named by the id query string. It sends the user back to the membership page
 * if the permission is missing or the user may not edit catalog membership. OnLoad fills the
 * labels on every request and runs the checks in order. The first check that fails replaces the
 * confirm and cancel buttons with a back button and an error message. ibConfirm_Click deletes the
 * permission.
 */
using System;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public class AdminDocTypeRemoveGroup : DocTypeAdminForAnyCatalogBasePage
	{
		protected HtmlForm form1;
		protected wucAdminTop WucAdminTop1;
		protected Label labelHeader;
		protected Label Label2;
		protected Label labelCatalogName;
		protected Label Label5;
		protected Label labelDocType;
		protected Label Label8;
		protected Label labelGroupName;
		protected HtmlTableRow trGroupDescription;
		protected Label Label10;
		protected Label labelGroupDescription;
		protected Panel panelError;
		protected Label labelError;
		protected Panel panelMainButtons;
		protected WebImageButton ibConfirm;
		protected WebImageButton ibCancel;
		protected Panel panelBackButton;
		protected WebImageButton ibBack;

		/// <summary>
		/// Loaded from the id query string in OnInit on every request, so the confirm postback acts
		/// on the same permission that was displayed.
		/// </summary>
		DocTypePermission editDP = new DocTypePermission();
		User currentUser;
		
		#region Base Page Event Handlers
		
		protected override void OnInit(EventArgs e)
		{
            base.OnInit (e);

			currentUser = myUtil.GetCurrentUser(this);
			// The null test runs first so new Guid never receives null; a value that is not a Guid
			// makes the constructor throw rather than redirect.
			if ((Request.QueryString["id"] == null)
				|| (!editDP.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
				|| (!currentUser.CanEditCatalogMembership))
			{
				RemoveSessionParms();
				Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeMembership.aspx");
			}
		}

		protected override void OnLoad(EventArgs e)
		{
            base.OnLoad (e);
			Group group = new Group();
			group.LoadByPrimaryKey(editDP.GroupId.Value);

			labelCatalogName.Text = editDP.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
			labelDocType.Text = editDP.UpToDocTypeByDocTypeId.Name;
			labelGroupName.Text = group.Name;

			if (!(String.IsNullOrEmpty(group.Description)))
			{
				labelGroupDescription.Text = group.Description;
			}
			else
			{
				trGroupDescription.Visible = false;
			}

			// Some various admin checks
            if ( currentUser.IsDocTypeAdminByDocTypeAdminOnly( editDP.UpToDocTypeByDocTypeId.CatalogId.Value, editDP.DocTypeId.Value ) )
            {
				// Only when IsDocTypeAdminByDocTypeAdminOnly holds does the page check whether
				// removal would strip the current user's own admin rights. Those rights may come
				// from a direct user permission, from another group, or from the group being
				// removed.
				bool adminByUser = false;
				bool adminByGroup = false;
				bool adminBySelf = false;

				DocTypePermission temp = new DocTypePermission();
				if (temp.LoadByDocTypeAndGuid(editDP.DocTypeId.Value, currentUser.Id.Value, GuidType.User))
				{
					if (temp.AllowDocTypeAdmin.Value)
						adminByUser = true;
				}

				GroupCollection myGroups = new GroupCollection();
				if (myGroups.LoadCustom(currentUser.Id.Value))
				{
					foreach (Group group2 in myGroups)
					{
						// The group being removed is skipped, so only admin grants that survive
						// the removal count.
						if (group2.Id.Value != group.Id.Value)
						{
							temp = new DocTypePermission();
							if (temp.LoadByDocTypeAndGuid(editDP.DocTypeId.Value, group2.Id.Value, GuidType.Group))
							{
								if (temp.AllowDocTypeAdmin.Value)
									adminByGroup = true;
							}
						}
					}
				}

				// adminBySelf means this group grants admin on the type and the current user is
				// one of its members.
				if (editDP.AllowDocTypeAdmin.Value)
				{
					GroupMembership gm = new GroupMembership();
					if (gm.LoadCustom(group.Id.Value, currentUser.Id.Value))
					{
						adminBySelf = true;
					}
				}

				// Example: the user is admin only through this group, so adminBySelf is true and
				// the other two flags are false, and the removal is refused. A direct permission
				// with AllowDocTypeAdmin would set adminByUser and let the removal through.
				if (adminBySelf && !adminByGroup && !adminByUser)
				{
					labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveGroup").ToString();
					labelError.Text = GetLocalResourceObject("SR_RemovingGroupDisableAdmin").ToString();
					
					panelError.Visible = true;
					panelMainButtons.Visible = false;
					panelBackButton.Visible = true;
					return;
				}
			}

            // Check to make sure Group is not on an Approval Process
            if (group.ApprovalProcessMemberCollectionByGroupId.Count > 0)
            {
                // Any approval process on this document type that lists the group itself blocks
                // the removal; processes on other types are ignored.
                foreach (ApprovalProcessMember pm in group.ApprovalProcessMemberCollectionByGroupId)
                {
                    if (pm.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value == editDP.DocTypeId.Value)
                    {
                        labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveGroup").ToString();
                        labelError.Text = GetLocalResourceObject("SR_GroupOnAP").ToString();

                        panelError.Visible = true;
                        panelMainButtons.Visible = false;
                        panelBackButton.Visible = true;
                        return;
                    }
                }
            }

			// Check if any users are on Approval Process
			List<string> cannotRemove = new List<string>();
			// Collects, by domain user name, members who sit on an approval process for this type
			// and would depend on the group for access.
			GroupMembershipCollection gmc = group.GroupMembershipCollectionByGroupId;
			foreach (GroupMembership user in gmc)
			{
				if (user.UpToUserByUserId.ApprovalProcessMemberCollectionByUserId.Count > 0)
				{
					DocTypePermission temp = new DocTypePermission();
					// Only a direct user permission on the type exempts a member, since that
					// member keeps access after the group is removed.
					if( temp.LoadByDocTypeAndGuid(editDP.DocTypeId.Value, user.UserId.Value, GuidType.User) )
						continue;

					foreach (ApprovalProcessMember uap
						in user.UpToUserByUserId.ApprovalProcessMemberCollectionByUserId)
					{
						if (uap.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value
							== editDP.DocTypeId.Value)
						{
							// A member on several matching processes is listed once.
							if (!cannotRemove.Contains(user.UpToUserByUserId.DomainUserName))
								cannotRemove.Add(user.UpToUserByUserId.DomainUserName);
						}
					}
				}
			}
			if (cannotRemove.Count > 0)
			{
				labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveGroup").ToString();

				// Example: names a and b give userList "a, b" with the plural SR_Users and
				// SR_Exist; a single name uses SR_User and SR_Exists.
				string users = cannotRemove.Count > 1
					? GetLocalResourceObject("SR_Users").ToString()
					: GetLocalResourceObject("SR_User").ToString();
				string userList = "";
				int count = 0;
				foreach (string name in cannotRemove)
				{
					if (count > 0)
						userList += ", ";
					userList += name;
					count++;
				}
				string exists = cannotRemove.Count > 1
					? GetLocalResourceObject("SR_Exist").ToString()
					: GetLocalResourceObject("SR_Exists").ToString();

				// SR_MembersOnAP receives the noun, the name list and the verb as format
				// placeholders 0, 1 and 2.
				labelError.Text = String.Format(
					GetLocalResourceObject("SR_MembersOnAP").ToString(),
					users, userList, exists);

				panelError.Visible = true;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				return;
			}
		}
		
		#endregion

		#region WebControl Event Handlers

		// Give the go ahead to remove the DocType Permission
		protected void ibConfirm_Click(Object sender, ButtonEventArgs e)
		{
			// editDP is the permission reloaded in OnInit for this postback; it is marked deleted
			// and then saved.
			editDP.MarkAsDeleted();
			editDP.Save();

			RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeMembership.aspx");
		}

		// Cancel the operation and return to the AdminDocTypeMembership.aspx page
		protected void ibCancel_Click(Object sender, ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeMembership.aspx");
		}

		// Go back because you can't delete the item
		protected void ibBack_Click(Object sender, ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeMembership.aspx");
		}

		#endregion

		public override void RemoveSessionParms()
		{

		}
	}
}
