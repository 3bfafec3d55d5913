/*
 * Shows the name and description of one packet template, chosen by the id in the query string, and
 * deletes it when the user confirms. The record is loaded in OnLoad on every request. On a
 * postback, ASP.NET runs the confirm handler after OnLoad, so the handler acts on that loaded
 * record. Every button ends by redirecting to the packet template list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDeletePacketTemplate : AdminBasePage
    {
        private PacketTemplate _deleteItem = new PacketTemplate();
        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit runs, so the permission type is already in place during base
            // initialization.
            this.PagePermissionType = AdminPermission.PermissionType.PacketTemplates;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // If there is no "Id" in the querystring, or the id found does not bring back anything
            // from the packet template table, then send back to the default page
            if (Request.QueryString["id"] == null ||
                !_deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                // Redirect with no second argument ends the response, so the label assignments
                // below run only for a found record.
                Response.Redirect("~/Admin/AdminPacketTemplates.aspx");
            }

            uxName.Text = _deleteItem.Name;
            uxDescription.Text = _deleteItem.Description;
        }

        public override void RemoveSessionParms()
        {
        }

        protected void uxConfirm_Click(object sender, ButtonEventArgs e)
        {
            // The record is flagged before Save is called, so the state that gets saved is the
            // delete.
            _deleteItem.MarkAsDeleted();
            _deleteItem.Save();

            Response.Redirect("~/Admin/AdminPacketTemplates.aspx");
        }

        protected void uxCancel_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminPacketTemplates.aspx");
        }

        protected void uxBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminPacketTemplates.aspx");
        }
    }
}
