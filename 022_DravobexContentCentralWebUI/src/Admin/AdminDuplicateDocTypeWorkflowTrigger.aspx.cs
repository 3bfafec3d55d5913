/*
 * Shows one workflow trigger, chosen by the id in the query string, with its type, subtype and
 * details, and on confirm saves a copy under the trigger's catalog and doc type. The trigger is
 * loaded in OnInit after base initialization, so OnLoad and the postback click handlers that run
 * after it share that record. Every button calls the empty RemoveSessionParms and redirects to the
 * doc type workflow triggers list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDuplicateDocTypeWorkflowTrigger : DocTypeAdminForAnyCatalogBasePage
    {
        private BusinessObjects.WorkflowTrigger Trigger = new BusinessObjects.WorkflowTrigger();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // If there is no "Id" in the querystring, or the id found does not bring back anything
            // from the workflow trigger table, then send back to the default page
            var triggerId = Request.QueryString["id"];
            if (triggerId == null ||
                !Trigger.LoadByPrimaryKey(new Guid(triggerId)))
            {
                // Runs before Redirect, which ends the response, so later code in OnInit is
                // skipped for a missing trigger.
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
            }

            // We're Good!
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelName.Text = Trigger.Name;
            // An empty or null description hides the whole table row instead of showing a blank
            // label.
            if (string.IsNullOrEmpty(Trigger.Description))
                trDescription.Visible = false;
            else
                labelDescription.Text = Trigger.Description;
            // Unlike the action and rule pages, these two labels have no SR_NA fallback and always
            // go through the trigger's doc type.
            labelCatalogName.Text = Trigger.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            labelDocType.Text = Trigger.UpToDocTypeByDocTypeId.Name;
            labelTriggerType.Text = Trigger.Type;
            labelTriggerSubType.Text = Trigger.SubType;
            if (string.IsNullOrEmpty(Trigger.ActiveTriggerType.GetHtmlBasedDetails()))
                labelTriggerDetails.Text = GetLocalResourceObject("SR_NA").ToString();
            else
                labelTriggerDetails.Text = Trigger.ActiveTriggerType.GetHtmlBasedDetails();
        }

        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            var replaceGuids = new Dictionary<Guid, Guid>();
            // Both the catalog and doc type ids are passed to the copy call, along with a new,
            // empty map by ref.
            BusinessObjects.WorkflowTrigger.CreateNewFromExisting(Trigger, Trigger.CatalogId, Trigger.DocTypeId, ref replaceGuids, true);
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
        }

        public override void RemoveSessionParms()
        {    
        }
    }
}
