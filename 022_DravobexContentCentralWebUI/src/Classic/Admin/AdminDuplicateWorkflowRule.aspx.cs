/*
 * Shows a workflow rule read-only and duplicates it when the user confirms. OnInit loads the rule
 * named by the "id" query string, or redirects to the rules list if the id is absent or matches no
 * row. OnLoad displays the name, description, catalog and doc type, with no validation step. On a
 * postback the confirm handler, which runs after OnLoad, passes the same loaded Rule and its
 * DocTypeId to WorkflowRule.CreateNewFromExisting. It then redirects to the list, as cancel and
 * back also do.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminDuplicateWorkflowRule : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
    {
        protected HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label3;
        protected Label labelRuleName;
        protected HtmlTableRow trRuleDescription;
        protected Label Label7;
        protected Label labelRuleDescription;
        protected Label Label6;
        protected Label labelCatalogName;
        protected Label Label2;
        protected Label labelDocType;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        /// <summary>
        /// A new instance is created for each request and filled in OnInit before any other member
        /// reads it.
        /// </summary>
        private WorkflowRule Rule = new WorkflowRule();

        protected override void OnInit(EventArgs e)
        {
            // Assigned before base.OnInit so the base page's init sees it.
            PagePermissionType = AdminPermission.PermissionType.Workflow;

            base.OnInit(e);

            String strRuleId = Request.QueryString["id"];

            // A missing id redirects. A non-Guid id throws FormatException from the constructor
            // rather than redirecting.
            if (strRuleId == null ||
                !Rule.LoadByPrimaryKey(new Guid(strRuleId)))
            {
                RemoveSessionParms();

                // The single-argument Redirect ends the response, so OnLoad never sees an unloaded
                // rule.
                Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowRules.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.labelRuleName.Text = this.Rule.Name;
            if (!String.IsNullOrEmpty(this.Rule.Description))
            {
                this.labelRuleDescription.Text = this.Rule.Description;
            }
            else
            {
                this.trRuleDescription.Visible = false;
            }

            // The catalog is shown only through the rule's doc type, and a rule with no DocTypeId
            // shows SR_NA for both labels.
            if (this.Rule.DocTypeId.HasValue)
            {
                this.labelCatalogName.Text = this.Rule.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                this.labelDocType.Text = this.Rule.UpToDocTypeByDocTypeId.Name;
            }
            else
            {
                this.labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
                this.labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
            }
        }

        /*
        *   Event Handlers
        */
        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            // A fresh, empty Guid-to-Guid map is handed in by ref, and the page ignores its
            // contents after the call.
            Dictionary<Guid, Guid> clonedOldNewLookupTable = new Dictionary<Guid, Guid>();

            // Create a duplicate of the rule
            WorkflowRule.CreateNewFromExisting(Rule,
                this.Rule.DocTypeId,
                ref clonedOldNewLookupTable, true);

            // Go back to the main search page
            RemoveSessionParms();

            // This is reached only if the copy call returns without throwing.
            string backUrl = "~/Classic/Admin/Workflow/AdminWorkflowRules.aspx";

            Response.Redirect(backUrl);
        }

        /// <summary>
        /// Cancel and back make no copy and return to the rules list.
        /// </summary>
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();

            string backUrl = "~/Classic/Admin/Workflow/AdminWorkflowRules.aspx";

            Response.Redirect(backUrl);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();

            string backUrl = "~/Classic/Admin/Workflow/AdminWorkflowRules.aspx";

            Response.Redirect(backUrl);
        }

        /// <summary>
        /// An empty override, so every call to it here does nothing.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
    }
}
