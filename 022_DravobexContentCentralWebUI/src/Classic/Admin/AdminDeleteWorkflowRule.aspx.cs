/*
 * Shows a confirmation page for deleting one workflow rule, and deletes it when the user confirms.
 * OnInit loads the rule from the "id" query string and redirects to the rules list when the id is
 * absent or unknown. OnLoad shows the rule's name, description and doc type. It blocks the delete
 * only when the rule is flagged DisableUIEdit. The confirm, cancel and back handlers run after
 * OnLoad on a postback, use the same loaded Rule, and all return to the rules list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class AdminDeleteWorkflowRule : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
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
        /// A fresh instance is made per request and filled by LoadByPrimaryKey in OnInit before
        /// anything else reads it.
        /// </summary>
        private WorkflowRule Rule = new WorkflowRule();

        protected override void OnInit(EventArgs e)
        {
            // Assigned before base.OnInit so it is already set when the base page initialises.
            PagePermissionType = AdminPermission.PermissionType.Workflow;

            base.OnInit(e);

            String strRuleId = Request.QueryString["id"];

            // A missing id redirects. A malformed id makes new Guid throw FormatException instead
            // of redirecting.
            if (strRuleId == null ||
                !Rule.LoadByPrimaryKey(new Guid(strRuleId)))
            {
                RemoveSessionParms();

                // A single-argument Redirect ends the response, so OnLoad never runs for a rule
                // that failed to load.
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

            // Rules carry only a doc type here, so the catalog is always reached through that doc
            // type. A rule with no DocTypeId shows SR_NA for both catalog and doc type.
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

            // Perform any validation required based on the rule to be deleted
            if (this.Rule.DisableUIEdit.Value)
            {
                // Unlike the action and trigger pages, no rule-link check precedes this one.
                // DisableUIEdit is read with .Value, so a null flag throws instead of counting as
                // false.
                this.labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteRule").ToString();
                this.labelError.Text = GetLocalResourceObject("SR_RuleIsSystem").ToString();
                this.panelError.Visible = true;
                // With the main buttons hidden, confirm is not rendered, so only the back button
                // remains.
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
            }
        }

        /*
        *   Event Handlers
        */
        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            // Perform the delete
            this.Rule.MarkAsDeleted();
            // Save issues the delete that MarkAsDeleted only flagged, so the order of the two
            // calls matters.
            this.Rule.Save();

            // Go back to the main workflow rule search page
            RemoveSessionParms();

            string backUrl = "~/Classic/Admin/Workflow/AdminWorkflowRules.aspx";

            Response.Redirect(backUrl);
        }

        /// <summary>
        /// Cancel and back change nothing and return to the rules list.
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
        /// An empty override, so the calls above clear nothing on this page.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
    }
}
