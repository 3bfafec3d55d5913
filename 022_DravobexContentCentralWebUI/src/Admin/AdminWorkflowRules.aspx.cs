/*
 * Admin page listing workflow rules. It requires the Workflow permission type. In OnInit it sets
 * up the wucWorkflowRules control outside document-type scope, with URLs for going back and for
 * rule details, duplicate and delete pages.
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
    public class AdminWorkflowRules : Admin.AdminBasePage
    {
        protected wucAdminTop WucAdminTop1;
        protected wucWorkflowRules wucWorkflowRules1;

        public string RedirectLocation = "~/Admin/Workflow/AdminWorkflow.aspx";

        protected override void OnInit(EventArgs e)
        {
            // Assigned before base.OnInit, so it is already in place for whatever the base
            // initialization does with it.
            this.PagePermissionType = AdminPermission.PermissionType.Workflow;
            base.OnInit(e);
            // The control properties are set here, after base initialization and before the
            // control's own load stage.
            this.wucWorkflowRules1.IsDocType = false;
            this.wucWorkflowRules1.RedirectLocation = this.RedirectLocation;
            this.wucWorkflowRules1.DetailsLocation = "~/Admin/Workflow/AdminWorkflowRuleDetails.aspx";
            this.wucWorkflowRules1.DuplicateLocation = "~/Admin/Workflow/AdminDuplicateWorkflowRule.aspx";
            this.wucWorkflowRules1.DeleteLocation = "~/Admin/Workflow/AdminDeleteWorkflowRule.aspx";
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
