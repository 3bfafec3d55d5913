/*
 * Lists the workflow rules of the document type being edited by configuring the embedded rules
 * control. OnInit returns to the workflow page when no document type id is set. Otherwise it gives
 * the control that id, the document-type flag and the addresses of the details, duplicate and
 * delete pages its rows link to.
 */
using System;
using System.Web.UI;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeWorkflowRules : DocTypeAdminForAnyCatalogBasePage
    {
        public string RedirectLocation = "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx";

        #region Events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (this._editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                Response.Redirect(this.RedirectLocation);
            }

            // This setup is done in the page's OnInit, so the control already has its id and
            // addresses when its own load stage runs.
            this.wucWorkflowRules1._editDocTypeId = this._editDocTypeId;
            this.wucWorkflowRules1.IsDocType = true;
            this.wucWorkflowRules1.RedirectLocation = this.RedirectLocation;
            this.wucWorkflowRules1.DetailsLocation = "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRuleDetails.aspx";
            this.wucWorkflowRules1.DuplicateLocation = "~/Admin/Catalogs/Workflow/AdminDuplicateDocTypeWorkflowRule.aspx";
            this.wucWorkflowRules1.DeleteLocation = "~/Admin/Catalogs/Workflow/AdminDeleteDocTypeWorkflowRule.aspx";
        }

        #endregion

        #region AdminBasePage Overrides

        public override void RemoveSessionParms()
        {

        }

        #endregion
    }
}
