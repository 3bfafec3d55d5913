/*
 * Shows the workflow actions of the document type in _editDocTypeId through the embedded
 * wucWorkflowActions control and tells that control which pages to open for details, duplication
 * and deletion. An empty _editDocTypeId sends the user to the document type workflow page instead.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    using Dravobex.ContentCentral.WebUI.Admin;
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public class AdminDocTypeWorkflowActions : DocTypeAdminForAnyCatalogBasePage
    {
        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected wucWorkflowActions wucWorkflowActions1;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Response.Redirect ends the response by default, so the control is not configured
            // when no document type is selected.
            if (base._editDocTypeId == Guid.Empty)
            {
                this.RemoveSessionParms();
                base.Response.Redirect(this.RedirectLocation);
            }
            this.wucWorkflowActions1._editDocTypeId = base._editDocTypeId;
            this.wucWorkflowActions1.IsDocType = true;
            this.wucWorkflowActions1.RedirectLocation = this.RedirectLocation;
            this.wucWorkflowActions1.DetailsLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActionDetails.aspx";
            this.wucWorkflowActions1.DuplicateLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDuplicateDocTypeWorkflowAction.aspx";
            this.wucWorkflowActions1.DeleteLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDeleteDocTypeWorkflowAction.aspx";
        }

        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// Target of the empty-id redirect, also passed to the control as its return page.
        /// </summary>
        public string RedirectLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx";
    }
}
