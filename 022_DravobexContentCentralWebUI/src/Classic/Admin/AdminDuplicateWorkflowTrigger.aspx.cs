/*
 * Shows a read-only summary of one workflow trigger and, on confirmation, creates a copy of it.
 * OnInit loads the trigger named by the id query value into the Trigger field. OnLoad then fills
 * the labels from it, and the confirm handler copies it into the same catalog and document type.
 * Every exit from the page clears session parameters and returns to the trigger list, including
 * confirm, cancel, back, and a missing or unknown id.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.WebUI.Admin;


namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDuplicateWorkflowTrigger : AdminBasePage
    {
        /// <summary>
        /// Filled in OnInit; OnLoad and the confirm handler both rely on it already holding the
        /// loaded trigger.
        /// </summary>
        private WorkflowTrigger Trigger = new WorkflowTrigger();

        protected override void OnInit(EventArgs e)
        {
            // Assigned before base.OnInit so the value is already in place while the base page
            // initializes.
            this.PagePermissionType = PermissionType.Workflow;

            base.OnInit(e);

            string triggerId = Request.QueryString["id"];

            // The null test short-circuits, so no Guid is parsed when there is no id; a non-null
            // id that is not a GUID makes the Guid constructor throw a FormatException instead of
            // redirecting.
            if ((triggerId == null) ||
                !Trigger.LoadByPrimaryKey(new Guid(triggerId)))
            {
                this.RemoveSessionParms();
                // Response.Redirect with one argument ends the request, so OnLoad never runs
                // against an empty Trigger.
                Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowTriggers.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelName.Text = Trigger.Name;

            if (String.IsNullOrEmpty(Trigger.Description))
            {
                trDescription.Visible = false;
            }
            else
            {
                labelDescription.Text = Trigger.Description;
            }

            labelTriggerType.Text = Trigger.Type;
            labelTriggerSubType.Text = Trigger.SubType;

            // The catalog name falls back in order: the trigger's own catalog, then the catalog of
            // its document type, otherwise the localized not-applicable text.
            if (Trigger.CatalogId != null)
            {
                labelCatalogName.Text = Trigger.UpToCatalogByCatalogId.Name;
            }
            else if (Trigger.DocTypeId != null)
            {
                labelCatalogName.Text = Trigger.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            }
            else
            {
                labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
            }

            if (Trigger.DocTypeId != null)
            {
                labelDocType.Text = Trigger.UpToDocTypeByDocTypeId.Name;
            }
            else
            {
                labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
            }

            // A null or empty details string shows the not-applicable text rather than leaving the
            // label blank.
            if (String.IsNullOrEmpty(Trigger.ActiveTriggerType.GetHtmlBasedDetails()))
            {
                labelTriggerDetails.Text = GetLocalResourceObject("SR_NA").ToString();
            }
            else
            {
                labelTriggerDetails.Text = Trigger.ActiveTriggerType.GetHtmlBasedDetails();
            }
        }

        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // The mapping of new file ids is not needed here
            Dictionary<Guid, Guid> newFileGuids = new Dictionary<Guid, Guid>();

            // Copies the trigger into its current catalog and document type; the file id map that
            // the call fills is discarded.
            WorkflowTrigger.CreateNewFromExisting(Trigger, Trigger.CatalogId, Trigger.DocTypeId, ref newFileGuids, true);

            this.RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowTriggers.aspx");
        }

        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            this.RemoveSessionParms();

            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowTriggers.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            this.RemoveSessionParms();

            Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowTriggers.aspx");
        }

        public override void RemoveSessionParms()
        {
            // Nothing to do
        }
    }
}
