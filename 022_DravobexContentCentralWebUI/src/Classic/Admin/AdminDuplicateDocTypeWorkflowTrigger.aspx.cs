/*
 * Shows a read-only summary of one workflow trigger and, on confirmation, saves a copy of it.
 * OnInit loads the trigger named by the id query value and returns to the triggers list when the
 * id is missing or matches nothing. OnLoad fills the name, description, catalog, document type,
 * type, subtype and HTML details labels. All three buttons end by redirecting to the triggers
 * list; the confirm button first creates the copy under the source's catalog and document type.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.Admin;
    using Infragistics.WebUI.WebDataInput;
    using System;
    using System.Collections.Generic;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class AdminDuplicateDocTypeWorkflowTrigger : DocTypeAdminForAnyCatalogBasePage
    {
        protected HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label4;
        protected Label labelName;
        protected HtmlTableRow trDescription;
        protected Label Label8;
        protected Label labelDescription;
        protected Label Label6;
        protected Label labelCatalogName;
        protected Label Label2;
        protected Label labelDocType;
        protected Label Label1;
        protected Label labelTriggerType;
        protected Label Label3;
        protected Label labelTriggerSubType;
        protected Label Label5;
        protected Label labelTriggerDetails;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            string g = base.Request.QueryString["id"];
            // A null id short-circuits before the Guid constructor runs. A malformed id throws a
            // FormatException from that constructor instead of redirecting.
            if ((g == null) || !this.Trigger.LoadByPrimaryKey(new Guid(g)))
            {
                this.RemoveSessionParms();
                base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.labelName.Text = this.Trigger.Name;
            // An empty or null description hides the whole row rather than showing a blank value.
            if (string.IsNullOrEmpty(this.Trigger.Description))
            {
                this.trDescription.Visible = false;
            }
            else
            {
                this.labelDescription.Text = this.Trigger.Description;
            }
            // The catalog name comes from the catalog of the trigger's document type, not from the
            // trigger's own CatalogId, which ibConfirm_Click passes on to the copy.
            this.labelCatalogName.Text = this.Trigger.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            this.labelDocType.Text = this.Trigger.UpToDocTypeByDocTypeId.Name;
            // Type and SubType are shown as stored, with no SR_NA fallback.
            this.labelTriggerType.Text = this.Trigger.Type;
            this.labelTriggerSubType.Text = this.Trigger.SubType;
            // Label.Text is rendered without HTML encoding, so the markup from GetHtmlBasedDetails
            // is displayed as markup; an empty result shows SR_NA.
            if (string.IsNullOrEmpty(this.Trigger.ActiveTriggerType.GetHtmlBasedDetails()))
            {
                this.labelTriggerDetails.Text = GetLocalResourceObject("SR_NA").ToString();
            }
            else
            {
                this.labelTriggerDetails.Text = this.Trigger.ActiveTriggerType.GetHtmlBasedDetails();
            }
        }

        /// <summary>
        /// The copy keeps the source's catalog and document type. The map of replaced field ids it
        /// fills is not used here.
        /// </summary>
        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            Dictionary<Guid, Guid> replacedFieldIdDictionary = new Dictionary<Guid, Guid>();
            WorkflowTrigger.CreateNewFromExisting(this.Trigger, this.Trigger.CatalogId, this.Trigger.DocTypeId, ref replacedFieldIdDictionary, true);
            this.RemoveSessionParms();
            base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            this.RemoveSessionParms();
            base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
        }

        /// <summary>
        /// Back does the same as Cancel: it returns to the triggers list without creating a copy.
        /// </summary>
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            this.RemoveSessionParms();
            base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
        }

        /// <summary>
        /// Empty override, so each call before a redirect does no work here.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// Loaded in OnInit on every request, postbacks included, then read by OnLoad and
        /// ibConfirm_Click.
        /// </summary>
        private WorkflowTrigger Trigger = new WorkflowTrigger();
    }
}
