/*
 * Lists the workflow triggers of the document type being edited by configuring the embedded
 * triggers control. OnInit returns to the workflow page when no document type id is set. Otherwise
 * it gives the control that id, the document-type flag and the addresses of the details, duplicate
 * and delete pages its rows link to.
 */
using System;
using System.Web.UI;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeWorkflowTriggers : DocTypeAdminForAnyCatalogBasePage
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

            // These values are set during the page's init, which comes before the control's load
            // stage, where it can use them.
            this.wucWorkflowTriggers1._editDocTypeId = this._editDocTypeId;
            this.wucWorkflowTriggers1.IsDocType = true;
            this.wucWorkflowTriggers1.RedirectLocation = this.RedirectLocation;
            this.wucWorkflowTriggers1.DetailsLocation = "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggerDetails.aspx";
            this.wucWorkflowTriggers1.DuplicateLocation = "~/Admin/Catalogs/Workflow/AdminDuplicateDocTypeWorkflowTrigger.aspx";
            this.wucWorkflowTriggers1.DeleteLocation = "~/Admin/Catalogs/Workflow/AdminDeleteDocTypeWorkflowTrigger.aspx";
        }

        #endregion

        #region AdminBasePage Overrides

        public override void RemoveSessionParms()
        {

        }

        #endregion
    }
}
