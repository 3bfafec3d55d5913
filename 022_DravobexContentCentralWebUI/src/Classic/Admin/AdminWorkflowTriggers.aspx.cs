/*
 * Configures the shared workflow triggers list control with IsDocType false. After base
 * initialization, it gives the control the workflow menu as its return page, along with the pages
 * used to edit, duplicate and delete a trigger.
 */
using System;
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
    public partial class AdminWorkflowTriggers : AdminBasePage
    {
        /// <summary>
        /// Handed to the list control as its return location, which is the workflow menu.
        /// </summary>
        public string RedirectLocation = "~/Classic/Admin/Workflow/AdminWorkflow.aspx";

        protected override void OnInit(EventArgs e)
        {
			this.PagePermissionType = PermissionType.Workflow;

			base.OnInit(e);

            // These are set during page init, before the control's load phase runs.
            wucWorkflowTriggers1.IsDocType = false;
            wucWorkflowTriggers1.RedirectLocation = RedirectLocation;
            wucWorkflowTriggers1.DetailsLocation = "~/Classic/Admin/Workflow/AdminWorkflowTriggerDetails.aspx";
            wucWorkflowTriggers1.DuplicateLocation = "~/Classic/Admin/Workflow/AdminDuplicateWorkflowTrigger.aspx";
            wucWorkflowTriggers1.DeleteLocation = "~/Classic/Admin/Workflow/AdminDeleteWorkflowTrigger.aspx";
        }

        public override void RemoveSessionParms()
        {
            // Nothing to do
        }
    }
}
