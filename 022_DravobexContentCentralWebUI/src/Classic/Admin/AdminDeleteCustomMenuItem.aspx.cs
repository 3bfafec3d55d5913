/*
 * Shows the title of the custom menu item named by the id query string and deletes it once the
 * admin confirms; confirm, cancel and back all return to the menu item list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeleteCustomMenuItem : AdminBasePage
    {
        #region vars

        /// <summary>
        /// Loaded in OnLoad on every request, including the confirm postback, so uxConfirm_Click
        /// works on an item already read from the database.
        /// </summary>
        CustomMenuItem _deleteItem = new CustomMenuItem();

        #endregion

        #region event handlers

        #region page init/load

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.CustomMenuItems;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // make sure this page is trying to delete a valid menu item
            if ((Request.QueryString["id"] == null) ||
                (!_deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"]))))
            {
                // Reached when id is missing or no row has that key; Response.Redirect ends the
                // response, so the title line below does not run. An id that is not valid Guid
                // text makes the Guid constructor throw before this point.
                Response.Redirect("~/Classic/Admin/AdminCustomMenuItems.aspx");
            }

            // set the menu item title
            uxTitle.Text = _deleteItem.Title;


        }

        #endregion

        #region back button event

        public override void RemoveSessionParms()
        {
        }
        #endregion

        #region confirm button clicked
        protected void uxConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {

            // Marking and then saving deletes the item that OnLoad loaded earlier in this same
            // postback.
            _deleteItem.MarkAsDeleted();
            _deleteItem.Save();

            Response.Redirect("~/Classic/Admin/AdminCustomMenuItems.aspx");
        }
        #endregion

        #region cancel button clicked
        protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminCustomMenuItems.aspx");
        }
        #endregion

        #region back button clicked
        protected void uxBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminCustomMenuItems.aspx");
        }
        #endregion

        #endregion

    }
}
