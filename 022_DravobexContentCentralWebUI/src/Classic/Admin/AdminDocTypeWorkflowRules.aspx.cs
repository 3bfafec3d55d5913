/*
 * Shows the workflow rules of the document type in _editDocTypeId through the embedded
 * wucWorkflowRules control and gives it the pages for rule details, duplication and deletion. An
 * empty _editDocTypeId redirects to the document type workflow page. Because Response.Redirect
 * ends the response by default, the control is then left unconfigured.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    using Dravobex.ContentCentral.WebUI.Admin;
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public class AdminDocTypeWorkflowRules : DocTypeAdminForAnyCatalogBasePage
    {
        protected HtmlForm Form1;
        protected wucAdminTop WucAdminTop1;
        protected wucWorkflowRules wucWorkflowRules1;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (base._editDocTypeId == Guid.Empty)
            {
                this.RemoveSessionParms();
                base.Response.Redirect(this.RedirectLocation);
            }
            this.wucWorkflowRules1._editDocTypeId = base._editDocTypeId;
            this.wucWorkflowRules1.IsDocType = true;
            this.wucWorkflowRules1.RedirectLocation = this.RedirectLocation;
            this.wucWorkflowRules1.DetailsLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRuleDetails.aspx";
            this.wucWorkflowRules1.DuplicateLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDuplicateDocTypeWorkflowRule.aspx";
            this.wucWorkflowRules1.DeleteLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDeleteDocTypeWorkflowRule.aspx";
        }

        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// Used both for the empty-id redirect and as the control's return page.
        /// </summary>
        public string RedirectLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx";
    }
}
