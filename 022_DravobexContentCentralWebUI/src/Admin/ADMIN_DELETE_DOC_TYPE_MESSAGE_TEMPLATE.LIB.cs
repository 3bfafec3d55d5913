/*
 * Confirmation page for deleting a message template, identified by the id query-string value.
 * OnInit builds the return URL, keeping workflow=1 when the caller passed it. It redirects there
 * when the template can't be loaded or the inherited doc type id is empty. OnLoad shows the
 * template and catalog details and blocks deletion when the template is used by a workflow action,
 * is marked not UI-editable or has global scope, is linked to an approval process, or is a
 * signature session's request email template. Confirm marks the template deleted, saves it and
 * returns to the same list URL.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteDocTypeMessageTemplate : DocTypeAdminForAnyCatalogBasePage
    {
        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label3;
        protected Label labelTemplateName;
        protected HtmlTableRow trDescription;
        protected Label Label7;
        protected Label labelTemplateDescription;
        protected Label Label1;
        protected Label labelTemplateType;
        protected Label Label6;
        protected Label labelCatalogName;
        protected Label Label2;
        protected Label labelDocType;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        private MessageTemplate Template = new MessageTemplate();
        /// <summary>
        /// Return URL for every exit; OnInit may append the workflow flag so it is carried back to
        /// the list.
        /// </summary>
        public string RedirectLocation = "~/Admin/Catalogs/AdminDocTypeMessageTemplates.aspx";

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Only the exact value "1" adds the flag, giving
            // ".../AdminDocTypeMessageTemplates.aspx?workflow=1".
            if ((Request.QueryString["workflow"] != null) && (Request.QueryString["workflow"] == "1"))
            {
                RedirectLocation += "?workflow=1";
            }
            // Verify parms are present (if not back to list and quit)
            string id = Request.QueryString["id"];
            if (id == null || Template.LoadByPrimaryKey(new Guid(id)) == false)
            {
                RemoveSessionParms();
                Response.Redirect(RedirectLocation);
            }
            // _editDocTypeId is inherited and not set in this class; an empty value sends the user
            // back even when the template loaded.
            if (_editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                Response.Redirect(RedirectLocation);
            }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Show Template, Template Description and Template Type
            labelTemplateType.Text = Template.Type;
            labelTemplateName.Text = Template.Name;
            if (String.IsNullOrEmpty(Template.Description))
            {
                trDescription.Visible = false;
            }
            else
            {
                labelTemplateDescription.Text = Template.Description;
            }
            // Catalog and DocType
            if (Template.DocTypeId.HasValue)
            {
                labelCatalogName.Text = Template.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                labelDocType.Text = Template.UpToDocTypeByDocTypeId.Name;
            }
            else
            {
                labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
                labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
            }
            // Every check runs, and each failing one replaces labelError.Text, so the reason shown
            // is the last failing check in this order.
            bool bError = false;
            // See if it is tied to an action
            if (Template.WorkflowActionCollectionByMessageTemplateId.Count > 0)
			{
				labelError.Text = GetLocalResourceObject("SR_AssociatedWithAction").ToString();
                bError = true;
            }
            // Scope is compared as text with the name of the Global enum member.
            if (Template.DisableUIEdit.Value == true || Template.Scope == MessageTemplate.ScopeType.Global.ToString())
			{
				labelError.Text = GetLocalResourceObject("SR_IsSystemTemplate").ToString();
                bError = true;
            }
			// A link through either the arrival message or the deadline message of an approval
			// process counts.
			if ((Template.ApprovalProcessCollectionByCustomArrivalMessageTemplateId.Count > 0) || (Template.ApprovalProcessCollectionByCustomDeadlineMessageTemplateId.Count > 0))
			{
				labelError.Text = GetLocalResourceObject("SR_AssociatedWithApprovalProcess").ToString();
                bError = true;
            }
            //see if associated with signature session request submission
            if (Template.SignatureSessionCollectionByRequestEmailMessageTemplateId.Count > 0)
            {
                labelError.Text = GetLocalResourceObject("SR_TemplateAssociatedWithSignatureSession").ToString();
                bError = true;
            }
            // Any error also changes the page header and swaps Confirm/Cancel for Back.
            if (bError == true)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDelete").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
        }
        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Delete Template
            Template.MarkAsDeleted();
            Template.Save();
            // Clear session, return to list
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Clear session, return to list
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }
        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Clear session, return to list
            RemoveSessionParms();
            Response.Redirect(RedirectLocation);
        }

        /// <summary>
        /// Nothing to clear, since the id and the workflow flag both come from the query string.
        /// </summary>
        public override void RemoveSessionParms()
        {
            // none
        }
    }
}
