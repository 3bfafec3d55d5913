/*
 * Shows the name, description, catalog and doc type of one workflow rule, chosen by the id in the
 * query string, and on confirm saves a copy under the same doc type. The rule is loaded in OnInit,
 * so OnLoad and the postback click handlers that run after it use the same record. Each button
 * calls the empty RemoveSessionParms and redirects to the doc type workflow rules list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDuplicateDocTypeWorkflowRule : DocTypeAdminForAnyCatalogBasePage
    {
        private BusinessObjects.WorkflowRule Rule = new BusinessObjects.WorkflowRule();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // If there is no "Id" in the querystring, or the id found does not bring back anything
            // from the workflow rule table, then send back to the default page
            var ruleId = Request.QueryString["id"];
            // The id must be text the Guid constructor accepts. A missing id, or a key with no
            // matching row, redirects to the rules list, and Redirect ends the response there.
            if (ruleId == null ||
                !Rule.LoadByPrimaryKey(new Guid(ruleId)))
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
            }

            // We're Good!
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelRuleName.Text = Rule.Name;
            if (!string.IsNullOrEmpty(Rule.Description))
                labelRuleDescription.Text = Rule.Description;
            else
                trRuleDescription.Visible = false;
            // Both the catalog and the doc type are reached through the rule's doc type, so a rule
            // with no DocTypeId shows SR_NA in both labels.
            if (Rule.DocTypeId != null)
            {
                labelCatalogName.Text = Rule.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                labelDocType.Text = Rule.UpToDocTypeByDocTypeId.Name;
            }
            else
            {
                labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
                labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
            }
        }

        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            var replaceGuids = new Dictionary<Guid, Guid>();
            BusinessObjects.WorkflowRule.CreateNewFromExisting(Rule, Rule.DocTypeId, ref replaceGuids, true);
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
