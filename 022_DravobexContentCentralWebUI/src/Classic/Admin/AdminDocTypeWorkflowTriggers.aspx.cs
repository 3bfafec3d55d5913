/*
 * Shows the workflow triggers of the document type in _editDocTypeId through the embedded
 * wucWorkflowTriggers control and gives it the pages for trigger details, duplication and
 * deletion. An empty _editDocTypeId redirects to the document type workflow page.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    using Dravobex.ContentCentral.WebUI.Admin;
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public class AdminDocTypeWorkflowTriggers : DocTypeAdminForAnyCatalogBasePage
    {
        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected wucWorkflowTriggers wucWorkflowTriggers1;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Response.Redirect ends the response by default, so the control setup below runs only
            // when a document type is selected.
            if (base._editDocTypeId == Guid.Empty)
            {
                this.RemoveSessionParms();
                base.Response.Redirect(this.RedirectLocation);
            }
            this.wucWorkflowTriggers1._editDocTypeId = base._editDocTypeId;
            this.wucWorkflowTriggers1.IsDocType = true;
            this.wucWorkflowTriggers1.RedirectLocation = this.RedirectLocation;
            this.wucWorkflowTriggers1.DetailsLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggerDetails.aspx";
            this.wucWorkflowTriggers1.DuplicateLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDuplicateDocTypeWorkflowTrigger.aspx";
            this.wucWorkflowTriggers1.DeleteLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDeleteDocTypeWorkflowTrigger.aspx";
        }

        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// Used for the empty-id redirect and as the control's return page.
        /// </summary>
        public string RedirectLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx";
    }
}
