/*
 * Asks for confirmation before deleting a single custom menu item. OnLoad runs on every request,
 * postbacks included. It loads the item named by the "id" query value and sends the user back to
 * the list if the value is missing or no record matches. Confirm deletes the item already loaded
 * in OnLoad, while Cancel and Back just return to the list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.WebUI.Base;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteCustomMenuItemv7 : AdminBasePage
    {
        /// <summary>
        /// Filled by OnLoad on every request, including the postback that deletes it.
        /// </summary>
        private CustomMenuItemv7 _deleteItem = new CustomMenuItemv7();

        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label3;
        protected Label uxTitle;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;
        protected Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxBack;

        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = PermissionType.CustomMenuItems;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A value that is not a valid Guid makes the Guid constructor throw instead of taking
            // the redirect.
            if (Request.QueryString["id"] == null || 
                !_deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                // This Redirect overload ends the response, so the title assignment below runs
                // only for a loaded item.
                Response.Redirect("~/Admin/AdminCustomMenuItemsv7.aspx");
            }

            uxTitle.Text = _deleteItem.Title;
        }

        public override void RemoveSessionParms()
        {
            // do nothing
        }

        protected void uxConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // This relies on OnLoad having already loaded the record on this postback, because
            // click handlers run after OnLoad.
            _deleteItem.MarkAsDeleted();
            _deleteItem.Save();
            
            Response.Redirect("~/Admin/AdminCustomMenuItemsv7.aspx");
        }

        protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminCustomMenuItemsv7.aspx");
        }

        protected void uxBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminCustomMenuItemsv7.aspx");
        }

        
    }
}
