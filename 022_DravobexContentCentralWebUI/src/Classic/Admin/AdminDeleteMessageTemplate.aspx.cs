/*
 * Shows a confirmation page for deleting a message template named by the id query-string value.
 * Deletion is blocked when a workflow action uses the template, when it is flagged DisableUIEdit,
 * or when it is the custom arrival or deadline template of an approval process. The record is
 * loaded in OnInit, so OnLoad and the click handlers only read the already-loaded instance.
 * Confirm, cancel and back each call RemoveSessionParms and return to RedirectLocation, which
 * keeps the workflow flag when the page was opened with workflow=1.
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
    public partial class AdminDeleteMessageTemplate : AdminBasePage
    {
        /// <summary>
        /// Loaded once in OnInit; OnLoad only reads it and the confirm handler deletes it.
        /// </summary>
        MessageTemplate Template = new MessageTemplate();
        /// <summary>
        /// Target of every redirect on this page, adjusted per request in OnInit.
        /// </summary>
        public string RedirectLocation = "~/Classic/Admin/AdminMessageTemplates.aspx";

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.MessageTemplates;
            base.OnInit(e);

            // Appending before the load check means even the failed-load redirect keeps the flag:
            // workflow=1 gives "~/Classic/Admin/AdminMessageTemplates.aspx?workflow=1", and any
            // other value leaves the plain path.
            if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
            {
                RedirectLocation = RedirectLocation + "?workflow=1";
            }

            string templateId = Request.QueryString["id"];
            // Response.Redirect(string) ends the response, so OnLoad never runs with an unloaded
            // template.
            if (templateId == null || !this.Template.LoadByPrimaryKey(new Guid(templateId)))
            {
                RemoveSessionParms();
                Response.Redirect(RedirectLocation);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.labelTemplateType.Text = this.Template.Type;
            this.labelVisibility.Text = this.Template.Visibility;
            this.labelTemplateName.Text = this.Template.Name;
            // A null or empty description hides the whole table row instead of showing a blank
            // label.
            if (string.IsNullOrEmpty(this.Template.Description))
            {
                this.trDescription.Visible = false;
            }
            else
            {
                this.labelTemplateDescription.Text = this.Template.Description;
            }

            // Catalog and doc type names come from the related doc type only when one is set;
            // otherwise both labels show the SR_NA resource text.
            if (this.Template.DocTypeId.HasValue)
            {
                this.labelCatalogName.Text = this.Template.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                this.labelDocType.Text = this.Template.UpToDocTypeByDocTypeId.Name;
            }
            else
            {
                this.labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
                this.labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
            }

            // The three blocking checks run in this order and each returns after setting its
            // message, so only the first matching reason is shown.
            if (Template.WorkflowActionCollectionByMessageTemplateId.Count > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteMessageTemplate").ToString();
                labelError.Text = GetLocalResourceObject("SR_TemplateAssociatedWithAction").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }

            // Templates flagged DisableUIEdit are treated as system templates and cannot be
            // deleted here.
            if (this.Template.DisableUIEdit.Value)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteMessageTemplate").ToString();
                labelError.Text = GetLocalResourceObject("SR_TemplateIsSystem").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }

            if (this.Template.ApprovalProcessCollectionByCustomArrivalMessageTemplateId.Count > 0 || this.Template.ApprovalProcessCollectionByCustomDeadlineMessageTemplateId.Count > 0 )
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteMessageTemplate").ToString();
                labelError.Text = GetLocalResourceObject("SR_AssociatedWithApprovalProcess").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
        }

        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            this.Template.MarkAsDeleted();
            this.Template.Save();
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }
        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }
        /// <summary>
        /// Called before each redirect on this page.
        /// </summary>
        public override void RemoveSessionParms()
        {
            // No session parms to remove.
        }
    }
}
