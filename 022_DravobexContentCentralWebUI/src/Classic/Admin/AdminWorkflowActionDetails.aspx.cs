/*
 * Sets up the workflow action edit page. OnLoad creates a new action when there is no id query
 * value, or otherwise loads the action with that id. It then hands the action to the embedded
 * details control, along with the list page to return to. An id that matches no action sends the
 * user back to the action list.
 */
using System;
using System.Linq;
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
    public partial class AdminWorkflowActionDetails : AdminBasePage
    {
        private WorkflowAction Action = new WorkflowAction();
        /// <summary>
        /// Used for this page's own redirect and also given to the details control, so both return
        /// to the same list.
        /// </summary>
        private string RedirectLocation = "~/Classic/Admin/Workflow/AdminWorkflowActions.aspx";

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = PermissionType.Workflow;

            base.OnInit(e);
        }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// If no ID passed in, this is a new action, otherwise populate with values from table
            if (Request.QueryString["id"] == null)
            {
                // OnLoad runs on every request, postbacks included, so each request without an id
                // starts from a fresh blank action.
                Action.AddNew();
            }
            else
            {
                // A non-null id that is not a GUID throws from the Guid constructor rather than
                // redirecting.
                if (!Action.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
                {
                    this.RemoveSessionParms();
                    Response.Redirect(RedirectLocation);
                }
            }

            wucWorkflowActionDetails1.IsDocType = false;
            wucWorkflowActionDetails1.Action = this.Action;
            wucWorkflowActionDetails1.RedirectLocation = RedirectLocation;
        }

        public override void RemoveSessionParms()
        {
            // Nothing to do
        }
    }
}
