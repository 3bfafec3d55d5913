/*
 * Admin page listing workflow triggers. It requires the Workflow permission type. During OnInit it
 * configures the wucWorkflowTriggers control for use outside document-type scope and gives it URLs
 * for going back and for trigger details, duplicate and delete pages.
 */
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminWorkflowTriggers : Admin.AdminBasePage
    {
        protected wucAdminTop WucAdminTop1;
        protected wucWorkflowTriggers wucWorkflowTriggers1;

        public string RedirectLocation = "~/Admin/Workflow/AdminWorkflow.aspx";

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.Workflow;
            // PagePermissionType is set before base.OnInit; the control settings follow, so they
            // are in place before the control loads.
            base.OnInit(e);
            this.wucWorkflowTriggers1.IsDocType = false;
            this.wucWorkflowTriggers1.RedirectLocation = this.RedirectLocation;
            this.wucWorkflowTriggers1.DetailsLocation = "~/Admin/Workflow/AdminWorkflowTriggerDetails.aspx";
            this.wucWorkflowTriggers1.DuplicateLocation = "~/Admin/Workflow/AdminDuplicateWorkflowTrigger.aspx";
            this.wucWorkflowTriggers1.DeleteLocation = "~/Admin/Workflow/AdminDeleteWorkflowTrigger.aspx";
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
