/*
 * Shows a confirmation page for deleting a packet template named by the id query-string value. No
 * rule blocks the deletion: once the template loads, its name and description are shown, and the
 * confirm handler marks it deleted and saves it. Cancel and back only return to the packet
 * template list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.Serialization;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeletePacketTemplate : AdminBasePage
    {
        /// <summary>
        /// Filled in OnLoad; on postback, Load runs before click events, so confirm deletes the
        /// instance loaded in the same request.
        /// </summary>
        PacketTemplate _deleteItem = new PacketTemplate();

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.PacketTemplates;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A missing id or unknown record sends the user to the list; Redirect ends the
            // response, so the labels below are never filled from an empty object.
            if (Request.QueryString["id"] == null || !this._deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                Response.Redirect("~/Classic/Admin/AdminPacketTemplates.aspx");
            }

            this.uxName.Text = this._deleteItem.Name;
            this.uxDescription.Text = this._deleteItem.Description;
        }

        public override void RemoveSessionParms()
        {
            // No session parms to remove.
        }

        protected void uxConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            this._deleteItem.MarkAsDeleted();
            this._deleteItem.Save();

            Response.Redirect("~/Classic/Admin/AdminPacketTemplates.aspx");
        }
        protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminPacketTemplates.aspx");
        }

        protected void uxBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminPacketTemplates.aspx");
        }
    }
}
