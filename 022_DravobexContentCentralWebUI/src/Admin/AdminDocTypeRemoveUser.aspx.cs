/*
 * Confirms removal of one user's direct permission on a document type, where the permission is
 * chosen by the "id" query value. OnInit loads the permission and sends away callers who lack
 * catalog membership rights. OnLoad shows the catalog, document type and user names, hiding empty
 * name rows. It then blocks two cases by showing an error with only a Back button. The first is
 * removing your own permission when it is your only admin right on the type. The second is
 * removing a user who sits on an approval process of the type with no group permission to cover
 * them. Confirm deletes the permission.
 */
#region Usings

using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;

#endregion

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminDocTypeRemoveUser : DocTypeAdminForAnyCatalogBasePage
	{
		#region Data Members
        /// <summary>
        /// The user permission being removed, loaded in OnInit and used by every later step.
        /// </summary>
        DocTypePermission editDP = new DocTypePermission();
		/// <summary>
		/// Set in OnInit, before the permission check that uses it.
		/// </summary>
		User currentUser;
		#endregion

		#region Web Form Designer Generated Code
        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label labelCatalogName;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label labelDocType;
        protected System.Web.UI.WebControls.Label Label8;
        protected System.Web.UI.WebControls.Label labelUserName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trFirstName;
        protected System.Web.UI.WebControls.Label Label10;
        protected System.Web.UI.WebControls.Label labelFirstName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trLastName;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label labelLastName;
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

		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

			User user = new User();
			user.LoadByPrimaryKey(this.editDP.UserId.Value);

			labelCatalogName.Text = this.editDP.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
			labelDocType.Text = this.editDP.UpToDocTypeByDocTypeId.Name;
			labelUserName.Text = user.DomainUserName;
			if (!string.IsNullOrEmpty(user.FirstName))
			{
				labelFirstName.Text = user.FirstName;
			}
			else { trFirstName.Visible = false; }
			if (!string.IsNullOrEmpty(user.LastName))
			{
				labelLastName.Text = user.LastName;
			}
			else { trLastName.Visible = false; }

			//	check if user is trying to remove himself
			if (this.currentUser.IsDocTypeAdminByDocTypeAdminOnly(this.editDP.UpToDocTypeByDocTypeId.CatalogId.Value, this.editDP.DocTypeId.Value))
			{
				// The self-lockout check applies only when the permission being removed belongs to
				// the current user.
				if (user.Id.Value == this.currentUser.Id.Value)
				{
					bool userAllow = false;
					bool groupAllow = false;

					// userAllow means the direct permission being removed grants admin.
					if (this.editDP.AllowDocTypeAdmin.Value)
					{ userAllow = true; }

					GroupCollection gc = new GroupCollection();
					// groupAllow becomes true if any group LoadCustom returns for this user's id
					// grants admin on the document type.
					if (gc.LoadCustom(user.Id.Value))
					{
						foreach (Group g in gc)
						{
							DocTypePermission dp = new DocTypePermission();
							if (dp.LoadByDocTypeAndGuid(this.editDP.DocTypeId.Value, g.Id.Value, GuidType.Group))
							{
								if (dp.AllowDocTypeAdmin.Value)
								{ groupAllow = true; }
							}
						}
					}

					// Example: the direct grant gives admin and no group does, so removing it
					// would end the user's admin right; the removal is blocked.
					if (!groupAllow && userAllow)
					{
						this.labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveUser").ToString();
						this.labelError.Text = GetLocalResourceObject("SR_NoPermission").ToString() + "<br />" + GetLocalResourceObject("SR_RemovingSelfDisableAdmin").ToString();
						this.panelError.Visible = true;
						this.panelMainButtons.Visible = false;
						this.panelBackButton.Visible = true;
						return;
					}
				}
			}

			//	check Workflows
			if (user.ApprovalProcessMemberCollectionByUserId.Count > 0)
			{
				// amInGroup becomes true when any group returned for the user has any permission
				// on this document type, whatever its flags.
				bool amInGroup = false;
				GroupCollection gc = new GroupCollection();

				if (gc.LoadCustom(user.Id.Value))
				{
					foreach (Group g in gc)
					{
						DocTypePermission dp = new DocTypePermission();
						if (dp.LoadByDocTypeAndGuid(this.editDP.DocTypeId.Value, g.Id.Value, GuidType.Group))
						{
							amInGroup = true;
						}
					}
				}

				// With group coverage, the user keeps access to the type, so approval processes
				// are checked only when there is none.
				if( ! amInGroup )
				{
                    foreach (ApprovalProcessMember apm in user.ApprovalProcessMemberCollectionByUserId)
                    {
                        if (apm.UpToApprovalProcessByApprovalProcessId.DocTypeId.Value == this.editDP.DocTypeId.Value)
                        {
                            this.labelHeader.Text = GetLocalResourceObject("SR_CannotRemoveUser").ToString();
                            this.labelError.Text = GetLocalResourceObject("SR_UserOnAP").ToString();
                            this.panelError.Visible = true;
                            this.panelMainButtons.Visible = false;
                            this.panelBackButton.Visible = true;
                            // One matching process is enough to block; no later step runs, so
                            // break ends the work without a return.
                            break;
                        }
                    }
                }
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
