/*
 * Configures the shared workflow actions list control with IsDocType false. After base
 * initialization, it gives the control the workflow menu as its return page, along with the pages
 * used to edit, duplicate and delete an action.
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
    public partial class AdminWorkflowActions : AdminBasePage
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
            wucWorkflowActions1.IsDocType = false;
            wucWorkflowActions1.RedirectLocation = RedirectLocation;
            wucWorkflowActions1.DetailsLocation = "~/Classic/Admin/Workflow/AdminWorkflowActionDetails.aspx";
            wucWorkflowActions1.DuplicateLocation = "~/Classic/Admin/Workflow/AdminDuplicateWorkflowAction.aspx";
            wucWorkflowActions1.DeleteLocation = "~/Classic/Admin/Workflow/AdminDeleteWorkflowAction.aspx";
        }

        public override void RemoveSessionParms()
        {
            // Nothing to do
        }

    }
}
