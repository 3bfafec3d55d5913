/*
 * Admin page that edits one workflow rule through the wucWorkflowRuleDetails control. OnInit sets
 * the Workflow permission type before the base page initializes. OnLoad either starts a new rule
 * or loads the one whose Guid is in the "id" query value, then hands the rule and the return URL
 * to the control.
 */
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminWorkflowRuleDetails : Admin.AdminBasePage
    {
        protected wucAdminTop WucAdminTop1;
        protected wucWorkflowRuleDetails wucWorkflowRuleDetails1;

        Dravobex.ContentCentral.BusinessObjects.WorkflowRule Rule = new Dravobex.ContentCentral.BusinessObjects.WorkflowRule();
        string RedirectLocation = "~/Admin/Workflow/AdminWorkflowRules.aspx";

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
                // With no id, a new row is added and the control is told the rule is new.
                this.Rule.AddNew();
                this.wucWorkflowRuleDetails1.isNew = true;
            }
            else
            {
                // A value that is not a Guid makes the Guid constructor throw; a well-formed id
                // with no matching rule sends the user back to the rules list.
                if (!this.Rule.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
                {
                    this.RemoveSessionParms();
                    // Response.Redirect with a single argument ends the response, so the control
                    // is not set up in this case.
                    Response.Redirect(this.RedirectLocation);
                }
            }
            this.wucWorkflowRuleDetails1.IsDocType = false;
            this.wucWorkflowRuleDetails1.Rule = this.Rule;
            this.wucWorkflowRuleDetails1.RedirectLocation = this.RedirectLocation;
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
