/*
 * Confirms removal of one group's permission on a document type, where the permission is chosen by
 * the "id" query value. OnInit loads the permission and sends away callers who lack catalog
 * membership rights. OnLoad shows the catalog, document type and group. It then runs three checks
 * in order, and the first that fails shows an error with only a Back button. The checks are: the
 * removal must not take away the current user's last admin right on the type; the group must not
 * belong to an approval process of the type; and no member may rely on the group alone while
 * sitting on such a process. Confirm deletes the permission.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminDocTypeRemoveGroup : DocTypeAdminForAnyCatalogBasePage
	{
		#region Data Members
        /// <summary>
        /// The group permission being removed, loaded in OnInit from the query string and used by
        /// every later step.
        /// </summary>
        DocTypePermission editDP = new DocTypePermission();
		/// <summary>
		/// Set in OnInit before the permission checks that use it.
		/// </summary>
		User currentUser;
		#endregion

		#region Web Form Designer Generated Code
        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label labelCatalogName;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.Label labelDocType;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label labelGroupName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trGroupDescription;
        protected System.Web.UI.WebControls.Label Label10;
        protected System.Web.UI.WebControls.Label labelGroupDescription;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

		protected override void OnInit(EventArgs e)
		{
            base.OnInit(e);

			//	security checks
			this.currentUser = this.myUtil.GetCurrentUser(this);
			// The null test comes first, so the Guid is never built from a missing value; any
			// failed condition redirects before OnLoad runs.
			if (this.Request.QueryString["id"] == null ||
				!this.editDP.LoadByPrimaryKey(new Guid(this.Request.QueryString["id"])) || !this.currentUser.CanEditCatalogMembership)
			{
				RemoveSessionParms();
				Response.Redirect("~/Admin/Catalogs/AdminDocTypeMembership.aspx");
			}
		}

		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Loaded on every request, postbacks included, so the checks below run again before
			// Confirm's handler.
			Group group = new Group();
			group.LoadByPrimaryKey(this.editDP.GroupId.Value);

			labelCatalogName.Text = this.editDP.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
			labelDocType.Text = this.editDP.UpToDocTypeByDocTypeId.Name;
			labelGroupName.Text = group.Name;
			if (!string.IsNullOrEmpty(group.Description))
			{
				labelGroupDescription.Text = group.Description;
			}
			else { trGroupDescription.Visible = false; }

			//	check if user is trying to remove himself
			if (this.currentUser.IsDocTypeAdminByDocTypeAdminOnly(this.editDP.UpToDocTypeByDocTypeId.CatalogId.Value, this.editDP.DocTypeId.Value))
			{
				// userAllow is set by a direct user grant of admin, groupAllow by another group's
				// admin grant, and amGroupMember only when the removed permission itself grants
				// admin and the user belongs to this group.
				bool userAllow = false;
				bool groupAllow = false;
				bool amGroupMember = false;

				DocTypePermission dp = new DocTypePermission();
				if (dp.LoadByDocTypeAndGuid(this.editDP.DocTypeId.Value, this.currentUser.Id.Value, GuidType.User))
				{
					if (dp.AllowDocTypeAdmin.Value)
					{ userAllow = true; }
				}
				GroupCollection gc = new GroupCollection();

				// Each group LoadCustom returns for the current user's id is checked, except the
				// group being removed, because that group's grant is about to go.
				if (gc.LoadCustom(this.currentUser.Id.Value))
				{
					foreach (Group g in gc)
					{
						if (g.Id.Value != group.Id.Value)
						{
							dp = new DocTypePermission();
							if (dp.LoadByDocTypeAndGuid(this.editDP.DocTypeId.Value, g.Id.Value, GuidType.Group))
							{
								if (dp.AllowDocTypeAdmin.Value)
								{ groupAllow = true; }
							}
						}
					}
				}
				if (this.editDP.AllowDocTypeAdmin.Value)
				{
					GroupMembership gm = new GroupMembership();
					if (gm.LoadCustom(group.Id.Value, this.currentUser.Id.Value))
					{
						amGroupMember = true;
					}
				}

				// Example: the user holds admin only through this group, so amGroupMember is true
				// and both allows are false; the removal is blocked.
				if (amGroupMember && !groupAllow && !userAllow)
				{
					this.labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveGroup").ToString();
					this.labelError.Text = GetLocalResourceObject("SR_RemovingGroupDisableAdmin").ToString();
					this.panelError.Visible = true;
					this.panelMainButtons.Visible = false;
					this.panelBackButton.Visible = true;
					return;
				}
			}

			//	check Workflows
			if (group.ApprovalProcessMemberCollectionByGroupId.Count > 0)
			{
				// Blocks removal if any approval process that holds this group belongs to the same
				// document type.
				foreach (ApprovalProcessMember apm in group.ApprovalProcessMemberCollectionByGroupId)
				{
					if (apm.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value == this.editDP.DocTypeId.Value)
					{
						this.labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveGroup").ToString();
						this.labelError.Text = GetLocalResourceObject("SR_GroupOnAP").ToString();
						this.panelError.Visible = true;
						this.panelMainButtons.Visible = false;
						this.panelBackButton.Visible = true;
						return;
					}
				}
			}

			//	check individual approvers
			List<string> users = new List<string>();
			// Finds members who would lose their standing on an approval process of this document
			// type if the group were removed.
			GroupMembershipCollection gms = group.GroupMembershipCollectionByGroupId;
			foreach (GroupMembership gm in gms)
			{
				if (gm.UpToUserByUserId.ApprovalProcessMemberCollectionByUserId.Count > 0)
				{
					DocTypePermission dtp = new DocTypePermission();
					// A member with their own user permission on this type keeps access, so only
					// members without one are checked.
					if (!dtp.LoadByDocTypeAndGuid(
						this.editDP.DocTypeId.Value, gm.UserId.Value,
						Dravobex.ContentCentral.BusinessObjects.GuidType.User))
					{
						foreach (ApprovalProcessMember apm in gm.UpToUserByUserId.ApprovalProcessMemberCollectionByUserId)
						{
							if (apm.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value == this.editDP.DocTypeId.Value)
							{
								// A member on several matching processes is listed only once.
								if (!users.Contains(gm.UpToUserByUserId.DomainUserName))
								{
									users.Add(gm.UpToUserByUserId.DomainUserName);
								}
							}
						}
					}
				}
			}
			if (users.Count > 0)
			{
				this.labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveGroup").ToString();
				// The resource strings pick singular or plural wording from the count.
				string usersLocalized = (users.Count > 1) ?
					GetLocalResourceObject("SR_Users").ToString() :
					GetLocalResourceObject("SR_User").ToString();
				string userNames = "";
				int userCount = 0;
				// Joins the names with ", ", e.g. ["amy", "ben"] becomes "amy, ben".
				foreach (string userName in users)
				{
					if (userCount > 0)
					{ userNames += ", "; }
					userNames += userName;
					userCount = userCount + 1;
				}
				string existsLocalized = (users.Count > 1) ?
					GetLocalResourceObject("SR_Exist").ToString() :
					GetLocalResourceObject("SR_Exists").ToString();
				// The format resource takes, in order, the user word, the names and the verb form.
				this.labelError.Text = string.Format(GetLocalResourceObject("SR_MembersOnAP").ToString(), usersLocalized, userNames, existsLocalized);
				this.panelError.Visible = true;
				this.panelMainButtons.Visible = false;
				this.panelBackButton.Visible = true;
			}
		}

		#region UI Event Handlers

		protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// Marking the row as deleted before Save is what makes Save delete it instead of
			// updating it.
			this.editDP.MarkAsDeleted();
			this.editDP.Save();

			RemoveSessionParms();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeMembership.aspx");
		}

		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeMembership.aspx");
		}

		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			RemoveSessionParms();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeMembership.aspx");
		}

		#endregion

		#region Public Methods

		public override void RemoveSessionParms()
		{
		}

		#endregion
	}
}
