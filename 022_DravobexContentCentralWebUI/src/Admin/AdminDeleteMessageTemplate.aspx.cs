/*
 * Shows a confirmation page for deleting a message template chosen by the id query parameter.
 * OnInit loads the template and sets where every exit redirects, keeping workflow=1 when the page
 * was opened that way, so OnLoad and the button handlers can rely on both. OnLoad fills in the
 * details, then tests four blocking uses in a fixed order: workflow actions, signature sessions,
 * the DisableUIEdit flag and approval processes. The first match sets the error and replaces the
 * confirm and cancel buttons with a back button.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteMessageTemplate : AdminBasePage
    {
		// == CONTROLS ============================================================================

        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label labelTemplateName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trDescription;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label labelTemplateDescription;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label labelTemplateType;
        protected System.Web.UI.WebControls.Label Label4;
        protected System.Web.UI.WebControls.Label labelVisibility;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label labelCatalogName;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label labelDocType;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected WebImageButton ibBack;

        /// <summary>
        /// Loaded in OnInit; like the page object, it is a fresh instance each request.
        /// </summary>
        MessageTemplate Template = new MessageTemplate();
        /// <summary>
        /// Belongs to the page instance, so the query suffix is appended at most once per request.
        /// </summary>
        public string RedirectLocation = "~/Admin/AdminMessageTemplates.aspx";

		// == EVENTS ==============================================================================

        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = AdminPermission.PermissionType.MessageTemplates;
            base.OnInit(e);

            if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
            {
                // With workflow=1 the target becomes
                // "~/Admin/AdminMessageTemplates.aspx?workflow=1"; any other value, or no value,
                // keeps the plain list page.
                RedirectLocation += "?workflow=1";
            }

            var id = Request.QueryString["id"];
            // Loading here, before OnLoad, means the template is present when the labels and click
            // handlers read it; a missing id, or one matching no row, redirects.
            if (id == null || Template.LoadByPrimaryKey(new Guid(id)) == false)
            {
                RemoveSessionParms();
                Response.Redirect(RedirectLocation);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelTemplateType.Text = Template.Type;
            labelVisibility.Text = Template.Visibility;
            this.labelTemplateName.Text = Template.Name;

            // An empty or null description hides its row rather than showing a blank label.
            if (string.IsNullOrEmpty(Template.Description))
            {
                this.trDescription.Visible = false;
            }
            else
            {
                labelTemplateDescription.Text = Template.Description;
            }

            // A template with no document type shows the localized not-applicable text for both
            // the catalog and the document type.
            if (Template.DocTypeId.HasValue)
            {
                this.labelCatalogName.Text = Template.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                this.labelDocType.Text = Template.UpToDocTypeByDocTypeId.Name;
            }
            else
            {
                this.labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
                this.labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
            }

            // The checks form an else-if chain, so a template with several blocking uses shows
            // only the message of the first one matched.
            if (Template.WorkflowActionCollectionByMessageTemplateId.Count > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteMessageTemplate").ToString();
                labelError.Text = GetLocalResourceObject("SR_TemplateAssociatedWithAction").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
            }
            else if (Template.SignatureSessionCollectionByRequestEmailMessageTemplateId.Count > 0 )
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteMessageTemplate").ToString();
                labelError.Text = GetLocalResourceObject("SR_TemplateAssociatedWithSignatureSession").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
            }
            else if (Template.DisableUIEdit.Value)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteMessageTemplate").ToString();
                labelError.Text = GetLocalResourceObject("SR_TemplateIsSystem").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
            }
            else if (Template.ApprovalProcessCollectionByCustomArrivalMessageTemplateId.Count > 0 ||
                Template.ApprovalProcessCollectionByCustomDeadlineMessageTemplateId.Count > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteMessageTemplate").ToString();
                // Arrival and deadline message templates of approval processes share this one
                // message.
                labelError.Text = GetLocalResourceObject("SR_AssociatedWithApprovalProcess").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
            }
        }

		protected void ibConfirm_Click(object sender, ButtonEventArgs e)
		{
            // Acts on the template that OnInit loaded in this same postback.
            Template.MarkAsDeleted();
            Template.Save();
            
            RemoveSessionParms();

            Response.Redirect(RedirectLocation);
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
            RemoveSessionParms();

            Response.Redirect(RedirectLocation);
		}
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();

            Response.Redirect(RedirectLocation);
        }

        /// <summary>
        /// This page stores nothing in session, so the calls made before each redirect have no
        /// effect.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

    }
}
