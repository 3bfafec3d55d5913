/*
 * Shows a confirmation page for deleting a report template named by the id query string, and
 * blocks the deletion while any workflow action still uses it. OnLoad loads the record, fills the
 * name and optional description, and on a block shows the error panel and swaps the confirm and
 * cancel buttons for a back button. Because Load runs before click events on postback,
 * uxConfirm_Click deletes the record loaded in the same request.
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

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeleteReportTemplate : AdminBasePage
    {
        private ReportTemplate _deleteItem = new ReportTemplate();

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.ReportTemplates;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Response.Redirect(string) ends the response, so the code below runs only for a
            // loaded template.
            if (Request.QueryString["id"] == null || !this._deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                Response.Redirect("~/Classic/Admin/AdminReportTemplates.aspx");
            }

            this.uxName.Text = this._deleteItem.Name;

            // A null or empty description hides its table row instead of showing a blank label.
            if (!string.IsNullOrEmpty(this._deleteItem.Description))
            {
                this.uxDescription.Text = this._deleteItem.Description;
            }
            else
            {
                this.trDescription.Visible = false;
            }

            // check to see if it is in use with any workflow actions
            if (this._deleteItem.WorkflowActionCollectionByReportTemplateId.Count > 0)
            {
                this.labelError.Text = GetLocalResourceObject("SR_WorkflowActionExists").ToString();
                this.panelError.Visible = true;
                // Hiding the main buttons removes the confirm option; the back button only returns
                // to the template list.
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
                return;
            }
        }

        public override void RemoveSessionParms()
        {
            // No session parms to remove.
        }

        protected void uxConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // The record is marked deleted and then saved, after which the user returns to the
            // list.
            this._deleteItem.MarkAsDeleted();
            this._deleteItem.Save();

            Response.Redirect("~/Classic/Admin/AdminReportTemplates.aspx");
        }
        protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminReportTemplates.aspx");
        }

        protected void uxBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminReportTemplates.aspx");
        }
    }
}
