using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.BusinessObjects;



namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	/// <summary>
	/// The classic version of the doc type manager.
	/// </summary>
	public class Admin : Dravobex.ContentCentral.WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
	{	
        protected string _redirectUrl = "";

        protected override void OnInit(EventArgs e)
                {
                    // The permission must be set before base.OnInit, which uses it to check admin
                    // rights.
                    PagePermissionType = AdminPermission.PermissionType.Catalogs;
                    base.OnInit(e);
            
        }

        protected override void OnLoad(EventArgs e)
		{
			// Expires of -1 keeps browsers from showing a cached copy of this admin page.
			Response.Expires = -1;
            this.myUtil.AddOpenSearchProvider(this);
                       

				if(Request.QueryString["redirect"] != null)
				{
					// Kept only when the parameter is present; otherwise the empty default stays.
					_redirectUrl = Request.QueryString["redirect"];
				}

			// Runs after the redirect URL is read, so the base load can already use it.
			base.OnLoad (e);
		}
		
		public override void RemoveSessionParms()
		{		
		}
		#region Abstract Methods Implementation
        /// <summary>
        /// This functionality will always be avaliable on the classic interface.
        /// </summary>
        /// <returns>A bool which indicates the result.</returns>
        public override bool IsCurrentUserDocTypeAdminForSelectedDocType()
        {
            // Always true here; access is decided only by the Catalogs page permission.
            return true;
        }
		#endregion
	}
}
