/*
 * Confirms and performs removal of one user's direct permission on a document type. OnInit loads
 * the permission from the id query string and returns to the membership page if it is missing or
 * the current user may not edit catalog membership. OnLoad shows the user's names on every
 * request. It refuses removal, replacing the main buttons with a back button and an error, in two
 * cases. One is an admin removing their own only admin grant. The other is a user who has no group
 * permission on the type and is on one of its approval processes. ibConfirm_Click deletes the
 * permission.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public class AdminDocTypeRemoveUser : DocTypeAdminForAnyCatalogBasePage
	{
		protected HtmlForm form1;
		protected wucAdminTop WucAdminTop1;
		protected Label labelHeader;
		protected Label Label2;
		protected Label labelCatalogName;
		protected Label Label1;
		protected Label labelDocType;
		protected Label Label8;
		protected Label labelUserName;
		protected HtmlTableRow trFirstName;
		protected Label Label10;
		protected Label labelFirstName;
		protected HtmlTableRow trLastName;
		protected Label Label3;
		protected Label labelLastName;
		protected Panel panelError;
		protected Label labelError;
		protected Panel panelMainButtons;
		protected WebImageButton ibConfirm;
		protected WebImageButton ibCancel;
		protected Panel panelBackButton;
		protected WebImageButton ibBack;

		DocTypePermission editDP = new DocTypePermission();
		User currentUser;
		
		#region Base Page Event Handlers
		
		protected override void OnInit(EventArgs e)
		{
            base.OnInit (e);

			currentUser = myUtil.GetCurrentUser(this);
			// The null test guards the Guid constructor; a malformed id makes it throw instead of
			// redirecting.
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
			User user = new User();
			user.LoadByPrimaryKey(editDP.UserId.Value);

			labelCatalogName.Text = editDP.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
			labelDocType.Text = editDP.UpToDocTypeByDocTypeId.Name;
			labelUserName.Text = user.DomainUserName;

			// An empty first or last name hides its row.
			if (!(String.IsNullOrEmpty(user.FirstName)))
			{
				labelFirstName.Text = user.FirstName;
			}
			else
			{
				trFirstName.Visible = false;
			}

			if (!(String.IsNullOrEmpty(user.LastName)))
			{
				labelLastName.Text = user.LastName;
			}
			else
			{
				trLastName.Visible = false;
			}

			// Some various Admin checks
			if ( currentUser.IsDocTypeAdminByDocTypeAdminOnly( editDP.UpToDocTypeByDocTypeId.CatalogId.Value, editDP.DocTypeId.Value ) )
            {
				// Check for removing themselves
				if (user.Id.Value == currentUser.Id.Value)
				{
					// Runs only when an admin removes their own permission. adminByUser reflects
					// the permission being removed, and adminByGroup reflects any group of theirs
					// that grants admin on the type.
					bool adminByUser = false;
					bool adminByGroup = false;

					if (editDP.AllowDocTypeAdmin.Value)
						adminByUser = true;

					GroupCollection myGroups = new GroupCollection();
					if (myGroups.LoadCustom(user.Id.Value))
					{
						foreach (Group group in myGroups)
						{
							DocTypePermission temp = new DocTypePermission();
							if (temp.LoadByDocTypeAndGuid(editDP.DocTypeId.Value, group.Id.Value, GuidType.Group))
							{
								if (temp.AllowDocTypeAdmin.Value)
									adminByGroup = true;
							}
						}
					}

					// Example: admin rights come only from this permission, so adminByUser is true
					// and adminByGroup false, and removal is refused. One admin-granting group
					// would allow it.
					if (!(adminByGroup)
						&& (adminByUser))
					{
						labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveUser").ToString();
						// Label text is rendered without encoding, so the <br /> puts the two
						// messages on separate lines.
						labelError.Text = GetLocalResourceObject("SR_NoPermission").ToString() + "<br />"
							+ GetLocalResourceObject("SR_RemovingSelfDisableAdmin").ToString();
						
						panelError.Visible = true;
						panelMainButtons.Visible = false;
						panelBackButton.Visible = true;
						return;
					}
				}
			}

			// Check if member is on an approval process
			if( user.ApprovalProcessMemberCollectionByUserId.Count > 0 )
			{
				// Any group permission on the type, admin or not, counts as keeping access, and
				// then approval roles do not block removal.
				bool hasGroupPermission = false;
				GroupCollection groupsUserIsMemberOf = new GroupCollection();
				if (groupsUserIsMemberOf.LoadCustom(user.Id.Value))
				{
					foreach (Group group in groupsUserIsMemberOf)
					{
						DocTypePermission temp = new DocTypePermission();
						if (temp.LoadByDocTypeAndGuid(editDP.DocTypeId.Value, group.Id.Value, GuidType.Group))
						{
							hasGroupPermission = true;
						}
					}
				}

				if( !hasGroupPermission )
				{
					// Without a group permission, membership in any approval process of this type
					// blocks removal; processes on other types are skipped.
					foreach( ApprovalProcessMember member in user.ApprovalProcessMemberCollectionByUserId )
					{
						if( member.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value
							== editDP.DocTypeId.Value )
						{
							labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveUser").ToString();
							labelError.Text = GetLocalResourceObject("SR_UserOnAP").ToString();

							panelError.Visible = true;
							panelMainButtons.Visible = false;
							panelBackButton.Visible = true;
							return;
						}
					}
				}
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
