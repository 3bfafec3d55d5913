//  ================================================================================================
/// <summary>
///   Admin User Remove Catalogs page
/// </summary>
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dravobex.NetExt;

using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    /// <summary>
    ///   Provides an interface for removing a catalog from a user's catalog admin membership
    /// </summary>
    public partial class AdminUserRemoveCatalog : AdminBasePage
    {
        private User currentUser;
        private CatalogAdminMembership  editCAM = new CatalogAdminMembership();
        
        /// <summary>
        ///  Page initialization
        /// </summary>
        //------------------------------------------------------------------------------------------
        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = AdminPermission.PermissionType.Catalogs;

            base.OnInit(e);

            // refresh the current user
            currentUser = myUtil.GetCurrentUser(this);

        }

        //------------------------------------------------------------------------------------------
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // the id parm is required, if it's missing redirect to the user catalogs page
            if ((Request.QueryString["id"] == null)
             || (editCAM.LoadByPrimaryKey(new Guid(Request.QueryString["id"])) == false))
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/AdminUserCatalogs.aspx");
            }

			// if the user is a capture point backing service user
			if (editCAM.UserId.HasValue)
			{
    			// Backing service users are sent to the users list rather than shown a revoke
    			// screen.
    			if (new BusinessObjects.Integration.CapturePoint.IntegrationClientManager().IsBackingServiceUser(editCAM.UserId.Value))
    			{
    				RemoveSessionParms();
                    Response.Redirect("~/Admin/AdminUsers.aspx");
    				return;
    			}
			}

            // display the user and catalog we're going to revoke access from
            Catalog catalog = new Catalog();
            catalog.LoadByPrimaryKey(editCAM.CatalogId.Value);
            
            User user = new User();
            user.LoadByPrimaryKey(editCAM.UserId.Value);

            // The non-breaking space keeps a gap between the header text and the bracketed name.
            labelUserName.Text = "&nbsp;(" + user.DomainUserName + ")";
            labelCatalogName.Text = catalog.Name;
            labelSmall.Text = catalog.Description;
        }

        //------------------------------------------------------------------------------------------
        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            // The user id is copied before the delete so it can still build the return link
            // afterwards.
            Guid userId = editCAM.UserId.Value;

            // The names are read before the record is deleted; if a related row is gone the raw id
            // is logged instead.
            string originalUserName = editCAM.UpToUserByUserId == null ?
                        userId.ToString() : editCAM.UpToUserByUserId.DomainUserName;
                        
            string originalGroupName = editCAM.UpToCatalogByCatalogId == null ?
                        editCAM.CatalogId.Value.ToString() : editCAM.UpToCatalogByCatalogId.Name;
                        
            // remove the catalog admin membership
            editCAM.MarkAsDeleted();
            // The delete is saved before the log entry, so a failed save leaves no revoke entry.
            editCAM.Save();
            
            // write an admin event log entry
            LogEntry.WriteUserAdminEvent(
                LogEntry.ActionType.UserAdministration,
                currentUser,
                Request.UserHostAddress,
                string.Format(
                    "Revoked: catalog admin access for user {0} from catalog {1}",
                    originalUserName,
                    originalGroupName));
                

            // return to the Admin User Catalogs page
            UrlParams returnParms = new UrlParams("~/Admin/AdminUserCatalogs.aspx");
            returnParms["id"] = userId.ToString("N");
            RemoveSessionParms();
            Response.Redirect(returnParms.Url);
        }

        //------------------------------------------------------------------------------------------
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            // return to the Admin User Catalogs page
            UrlParams returnParms = new UrlParams("~/Admin/AdminUserCatalogs.aspx");
            returnParms["id"] = editCAM.UserId.Value.ToString("N");
            RemoveSessionParms();
            Response.Redirect(returnParms.Url);
        }

        //------------------------------------------------------------------------------------------
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            // return to the Admin User Catalogs page
            UrlParams returnParms = new UrlParams("~/Admin/AdminUserCatalogs.aspx");
            returnParms["id"] = editCAM.UserId.Value.ToString("N");
            RemoveSessionParms();
            Response.Redirect(returnParms.Url);
        }

        /// <summary>
        /// remove the session parms used by this admin page
        /// </summary>
        //------------------------------------------------------------------------------------------
        public override void RemoveSessionParms()
        {
        }

    }
}
