/*
 * Shows a confirmation page for deleting one catalog-admin membership record, whose key arrives as
 * the id query value. OnInit sets the Users permission before the base page runs. OnLoad then
 * loads the record into editCAM, turns away missing records and backing service users, and fills
 * the labels with the user's domain name and the catalog's name and description. The button
 * handlers run on a later postback, after OnLoad has loaded editCAM again; Confirm deletes the
 * record, and every button returns to the catalog list of the membership's user.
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
using Dravobex.NetExt;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	/// <summary><para>
	/// Allows a user to remove a catalog from a user's administration responsibilities.</para><para>
	/// </para></summary>
	public class AdminUserRemoveCatalog : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
	{
		#region Declarations

		private User currentUser;
		/// <summary>
		/// Created with the page and filled by LoadByPrimaryKey in OnLoad on each request,
		/// including the postback that raises a button click.
		/// </summary>
		private CatalogAdminMembership editCAM = new CatalogAdminMembership();

		protected System.Web.UI.HtmlControls.HtmlForm Form2;
		protected wucAdminTop WucAdminTop2;
		protected System.Web.UI.WebControls.Label labelHeader;
		protected System.Web.UI.WebControls.Label labelUserName;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.Label labelCatalogName;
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
		/// The permission type is set before base.OnInit so that the base page checks Users.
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

			// The id value is the key of a catalog-admin membership, not of a user.
			// Response.Redirect with only a URL ends the request, so the code below runs only when
			// the record has loaded.
			if(this.Request.QueryString["id"] == null || !editCAM.LoadByPrimaryKey(new Guid(this.Request.QueryString["id"])))
			{
				this.RemoveSessionParms();
				this.Response.Redirect("~/Classic/Admin/AdminUserCatalogs.aspx");
			}

			// A user for whom IsBackingServiceUser holds is sent to the user list, so this page
			// does not show or remove that user's catalog memberships.
			if (this.editCAM.UserId.HasValue == true)
			{
				IntegrationClientManager manager = new IntegrationClientManager();
				if (manager.IsBackingServiceUser(this.editCAM.UserId.Value) == true)
				{
					this.RemoveSessionParms();
					this.Response.Redirect("~/Classic/Admin/AdminUsers.aspx");
					return;
				}
			}

			Catalog catServerName = new Catalog();
			catServerName.LoadByPrimaryKey(this.editCAM.CatalogId.Value);
			
			User user = new BusinessObjects.User();
			user.LoadByPrimaryKey(this.editCAM.UserId.Value);
			
			// Label text is written without HTML encoding, so the non-breaking space entity
			// renders as a space before the parenthesised name.
			this.labelUserName.Text = "&nbsp;(" + user.DomainUserName + ")"; 
			this.labelCatalogName.Text = catServerName.Name;
			this.labelSmall.Text = catServerName.Description;
		}
	
		protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// The user id is copied before the delete so the return link can still name that
			// user's catalog list; Guid format N gives 32 hex digits with no hyphens.
			Guid userId = this.editCAM.UserId.Value;
			editCAM.MarkAsDeleted();
			editCAM.Save();

			UrlParams uParams = new UrlParams( "~/Classic/Admin/AdminUserCatalogs.aspx" );
			uParams["id"] = userId.ToString( "N" );

			this.RemoveSessionParms();
			this.Response.Redirect(uParams.Url);
		}

		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			UrlParams uParams = new UrlParams( "~/Classic/Admin/AdminUserCatalogs.aspx" );
			uParams["id"] = this.editCAM.UserId.Value.ToString( "N" );

			this.RemoveSessionParms();
			this.Response.Redirect(uParams.Url);
		}

		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			UrlParams uParams = new UrlParams( "~/Classic/Admin/AdminUserCatalogs.aspx" );
			uParams["id"] = this.editCAM.UserId.Value.ToString( "N" );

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
