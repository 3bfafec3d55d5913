/*
 * Admin page that edits one workflow trigger through the wucWorkflowTriggerDetails control. OnInit
 * sets the Workflow permission type before base initialization. OnLoad creates a new trigger or
 * loads the one whose Guid is in the "id" query value, then passes the trigger and the return URL
 * to the control.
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
    public class AdminWorkflowTriggerDetails : Admin.AdminBasePage
    {
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected wucAdminTop WucAdminTop1;
        protected wucWorkflowTriggerDetails wucWorkflowTriggerDetails1;

        Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger Trigger = new Dravobex.ContentCentral.BusinessObjects.WorkflowTrigger();
        string RedirectLocation = "~/Admin/Workflow/AdminWorkflowTriggers.aspx";

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.Workflow;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Request.QueryString["id"] == null)
            {
                // With no id, a new row is added; unlike the rule details page, no new-item flag
                // is set on the control.
                Trigger.AddNew();
            }
            else
            {
                // A non-Guid id makes the Guid constructor throw; an unknown but well-formed id
                // redirects to the triggers list.
                if (!Trigger.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
                {
                    this.RemoveSessionParms();
                    // Redirect ends the response here, so the control lines below do not run.
                    Response.Redirect(this.RedirectLocation);
                }
            }
            this.wucWorkflowTriggerDetails1.IsDocType = false;
            this.wucWorkflowTriggerDetails1.Trigger = Trigger;
            this.wucWorkflowTriggerDetails1.RedirectLocation = this.RedirectLocation;
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
