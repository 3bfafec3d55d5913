/*
 * Opens one workflow trigger for editing under the document type in _editDocTypeId and hands it to
 * the embedded wucWorkflowTriggerDetails control. OnInit redirects to the document type workflow
 * page when _editDocTypeId is empty, so OnLoad runs only with a document type set. OnLoad starts a
 * new trigger when the query string has no id. Otherwise it loads the stored trigger and goes back
 * to the triggers list if none matches.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.Admin;
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public class AdminDocTypeWorkflowTriggerDetails : DocTypeAdminForAnyCatalogBasePage
    {
        protected HtmlForm form1;
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected wucAdminTop WucAdminTop1;
        protected wucWorkflowTriggerDetails wucWorkflowTriggerDetails1;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (base._editDocTypeId == Guid.Empty)
            {
                this.RemoveSessionParms();
                base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (base.Request.QueryString["id"] == null)
            {
                this.Trigger.AddNew();
                // Only new triggers get the document type here; a loaded trigger keeps the
                // DocTypeId it was stored with.
                this.Trigger.DocTypeId = new Guid?(_editDocTypeId);
            }
            else if (!this.Trigger.LoadByPrimaryKey(new Guid(base.Request.QueryString["id"])))
            {
                this.RemoveSessionParms();
                base.Response.Redirect(this.RedirectLocation);
            }
            this.wucWorkflowTriggerDetails1.IsDocType = true;
            this.wucWorkflowTriggerDetails1._editDocTypeId = _editDocTypeId;
            this.wucWorkflowTriggerDetails1.Trigger = this.Trigger;
            this.wucWorkflowTriggerDetails1.RedirectLocation = this.RedirectLocation;
        }

        public override void RemoveSessionParms()
        {
        }

        private WorkflowTrigger Trigger = new WorkflowTrigger();
        private string RedirectLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx";
    }
}
