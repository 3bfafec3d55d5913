/*
 * Shows the editor for one workflow trigger that belongs to the document type being edited.
 * Without a document type id it returns to the workflow page. Otherwise it builds a new trigger or
 * loads an existing one, then hands it to the embedded details control together with the id and
 * the return address.
 */
using System;
using System.Web.UI;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeWorkflowTriggerDetails : DocTypeAdminForAnyCatalogBasePage
    {
        private WorkflowTrigger Trigger = new WorkflowTrigger();
        private string RedirectLocation = "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx";

        #region Events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Response.Redirect ends the response, so OnLoad never sees an empty document type id.
            if (this._editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A missing id means a new trigger: AddNew starts an unsaved row that is stamped with
            // the document type id, and the details control is not told that it is new. A
            // malformed id throws from the Guid constructor, and an unknown id redirects to the
            // trigger list.
            if (Request.QueryString["id"] == null)
            {
                this.Trigger.AddNew();
                this.Trigger.DocTypeId = this._editDocTypeId;
            }
            else if (!this.Trigger.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                RemoveSessionParms();
                Response.Redirect(this.RedirectLocation);
            }

            this.wucWorkflowTriggerDetails1.IsDocType = true;
            this.wucWorkflowTriggerDetails1._editDocTypeId = this._editDocTypeId;
            this.wucWorkflowTriggerDetails1.Trigger = this.Trigger;
            this.wucWorkflowTriggerDetails1.RedirectLocation = this.RedirectLocation;
        }

        #endregion

        #region AdminBasePage Overrides

        public override void RemoveSessionParms()
        {

        }

        #endregion
    }
}
