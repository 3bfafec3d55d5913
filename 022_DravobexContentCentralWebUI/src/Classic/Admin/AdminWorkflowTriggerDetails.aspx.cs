/*
 * Sets up the workflow trigger edit page. OnLoad creates a new trigger when there is no id query
 * value, or otherwise loads the trigger with that id. It then passes the trigger and the trigger
 * list location to the embedded details control. An id that matches no trigger redirects straight
 * back to that list.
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
    public partial class AdminWorkflowTriggerDetails : AdminBasePage
    {
        private WorkflowTrigger Trigger = new WorkflowTrigger();
        /// <summary>
        /// Used for this page's own redirect and also given to the details control, so both return
        /// to the trigger list.
        /// </summary>
        private string RedirectLocation = "~/Classic/Admin/Workflow/AdminWorkflowTriggers.aspx";

		#region [ OnInit ]

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = PermissionType.Workflow;

            base.OnInit(e);
        }

		#endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // If no ID passed in, this is a new trigger, otherwise populate with values from table
            if (Request.QueryString["id"] == null)
            { 
                // OnLoad runs on every request, postbacks included, so each request without an id
                // starts from a fresh blank trigger.
                Trigger.AddNew();
            }
            else
            {
                // A non-null id that is not a GUID throws from the Guid constructor rather than
                // redirecting.
                if (!Trigger.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
                {
                    this.RemoveSessionParms();
                    Response.Redirect(RedirectLocation);
                }
            }

            wucWorkflowTriggerDetails1.IsDocType = false;
            wucWorkflowTriggerDetails1.Trigger = Trigger;
            wucWorkflowTriggerDetails1.RedirectLocation = RedirectLocation;
        }

        public override void RemoveSessionParms()
        {
            // Nothing to do
        }
    }
}
