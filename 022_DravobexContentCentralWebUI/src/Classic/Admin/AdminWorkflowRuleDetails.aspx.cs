/*
 * Sets up the workflow rule edit page. OnLoad creates a new rule and flags the details control as
 * new when there is no id query value; otherwise it loads the rule with that id. It then passes
 * the rule and the return location to the control. An id that matches no rule redirects to the
 * rule list.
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
    public partial class AdminWorkflowRuleDetails : AdminBasePage
    {
        private WorkflowRule Rule = new WorkflowRule();
        private string RedirectLocation = "~/Classic/Admin/Workflow/AdminWorkflowRules.aspx";

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = PermissionType.Workflow;

            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // If no ID passed in, this is a new rule, otherwise populate with values from table
            if (Request.QueryString["id"] == null)
            {
                Rule.AddNew();
                // Only the new-record path sets isNew; a loaded rule leaves the flag at whatever
                // the control holds by default.
                wucWorkflowRuleDetails1.isNew = true;
            }
            else
            {
                // A non-null id that is not a GUID throws from the Guid constructor rather than
                // redirecting.
                if (!Rule.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
                {
                    this.RemoveSessionParms();
                    Response.Redirect(RedirectLocation);
                }
            }

            // The control receives the rule only after the load-or-create step, so it never sees
            // an unloaded record from a valid id.
            wucWorkflowRuleDetails1.IsDocType = false;
            wucWorkflowRuleDetails1.Rule = Rule;
            wucWorkflowRuleDetails1.RedirectLocation = RedirectLocation;
        }

        public override void RemoveSessionParms()
        {
            // Nothing to do
        }
    }
}
