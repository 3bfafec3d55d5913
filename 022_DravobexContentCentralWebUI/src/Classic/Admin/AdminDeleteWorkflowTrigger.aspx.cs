/*
 * Shows a confirmation page for deleting one workflow trigger, and deletes it when the user
 * confirms. OnInit loads the trigger from the "id" query string, or redirects to the triggers list
 * when the id is missing or no row matches. OnLoad displays the trigger's name, description, type,
 * subtype, catalog, doc type and HTML details. It refuses the delete when any rule still
 * references the trigger or when DisableUIEdit is set. On a postback the button handlers run after
 * OnLoad against the same loaded Trigger, and each one ends with a redirect back to the list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminDeleteWorkflowTrigger : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
    {
        protected HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label4;
        protected Label labelName;
        protected HtmlTableRow trDescription;
        protected Label Label8;
        protected Label labelDescription;
        protected Label Label1;
        protected Label labelTriggerType;
        protected Label Label3;
        protected Label labelTriggerSubType;
        protected Label Label6;
        protected Label labelCatalogName;
        protected Label Label2;
        protected Label labelDocType;
        protected Label Label5;
        protected Label labelTriggerDetails;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        /// <summary>
        /// A new instance is created per request and loaded in OnInit, which runs before OnLoad and
        /// any click handler.
        /// </summary>
        private WorkflowTrigger Trigger = new WorkflowTrigger();

        protected override void OnInit(EventArgs e)
        {
            // Set ahead of base.OnInit so the base page's init already sees it.
            PagePermissionType = AdminPermission.PermissionType.Workflow;

            base.OnInit(e);

            String strTriggerId = Request.QueryString["id"];

            // A null id skips the lookup and redirects. A non-null id that is not a Guid throws
            // FormatException from the constructor rather than redirecting.
            if (strTriggerId == null ||
                !Trigger.LoadByPrimaryKey(new Guid(strTriggerId)))
            {
                RemoveSessionParms();

                // The one-argument Redirect ends the response, so nothing later runs against an
                // unloaded trigger.
                Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowTriggers.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.labelName.Text = this.Trigger.Name;
            // A null or empty description hides its whole table row instead of showing a blank
            // value.
            if (String.IsNullOrEmpty(this.Trigger.Description))
            {
                this.trDescription.Visible = false;
            }
            else
            {
                this.labelDescription.Text = this.Trigger.Description;
            }

            this.labelTriggerType.Text = this.Trigger.Type;
            this.labelTriggerSubType.Text = this.Trigger.SubType;

            // The catalog comes from the trigger's own CatalogId if set, otherwise from its doc
            // type's catalog, and otherwise it shows SR_NA. For example, a trigger with DocTypeId
            // only shows the catalog that owns that doc type.
            if (this.Trigger.CatalogId.HasValue)
            {
                this.labelCatalogName.Text = this.Trigger.UpToCatalogByCatalogId.Name;
            }
            else if (this.Trigger.DocTypeId.HasValue)
            {
                this.labelCatalogName.Text = this.Trigger.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            }
            else
            {
                this.labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
            }

            if (this.Trigger.DocTypeId.HasValue)
            {
                this.labelDocType.Text = this.Trigger.UpToDocTypeByDocTypeId.Name;
            }
            else
            {
                this.labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
            }

            // The details are HTML placed unencoded into Label.Text. An empty or null string falls
            // back to SR_NA.
            if (String.IsNullOrEmpty(this.Trigger.ActiveTriggerType.GetHtmlBasedDetails()))
            {
                this.labelTriggerDetails.Text = GetLocalResourceObject("SR_NA").ToString();
            }
            else
            {
                this.labelTriggerDetails.Text = this.Trigger.ActiveTriggerType.GetHtmlBasedDetails();
            }

            // Perform any validation required based on the trigger to be deleted
            if (this.Trigger.WorkflowRuleTriggerCollectionByWorkflowTriggerId.Count > 0)
            {
                // Any entry in the related rule-trigger collection blocks deletion. Because this
                // is checked before DisableUIEdit, a trigger that is both linked and locked
                // reports the rule link.
                this.labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteTrigger").ToString();
                this.labelError.Text = GetLocalResourceObject("SR_TriggerAssociatedWithRule").ToString();
                this.panelError.Visible = true;
                // Hiding the main panel removes the confirm button from the rendered page, so the
                // back button is the only way out.
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
            }
            else if (this.Trigger.DisableUIEdit.Value)
            {
                // Evaluated only without rule links. Reading .Value on a null DisableUIEdit throws
                // InvalidOperationException rather than treating it as false.
                this.labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteTrigger").ToString();
                this.labelError.Text = GetLocalResourceObject("SR_TriggerIsSystem").ToString();
                this.panelError.Visible = true;
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
            }
        }

        /*
        *   Event Handlers
        */
        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            // Perform the delete
            this.Trigger.MarkAsDeleted();
            // MarkAsDeleted just flags the entity, and Save performs the delete, so both are
            // required in this sequence.
            this.Trigger.Save();

            // Go back to the main search page
            RemoveSessionParms();

            string backUrl = "~/Classic/Admin/Workflow/AdminWorkflowTriggers.aspx";

            Response.Redirect(backUrl);
        }

        /// <summary>
        /// Cancel and back leave the trigger as it is and go back to the list.
        /// </summary>
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();

            string backUrl = "~/Classic/Admin/Workflow/AdminWorkflowTriggers.aspx";

            Response.Redirect(backUrl);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();

            string backUrl = "~/Classic/Admin/Workflow/AdminWorkflowTriggers.aspx";

            Response.Redirect(backUrl);
        }

        /// <summary>
        /// An empty override, so every call to it on this page has no effect.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
    }
}
