/*
 * Shows a read-only summary of one workflow rule and, on confirmation, saves a copy of it. OnInit
 * loads the rule named by the id query value and goes back to the rules list when the id is
 * missing or matches nothing, so later steps work on a loaded rule. OnLoad fills the labels, and
 * every button handler ends by redirecting to the rules list.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.Admin;
    using Infragistics.WebUI.WebDataInput;
    using System;
    using System.Collections.Generic;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class AdminDuplicateDocTypeWorkflowRule : DocTypeAdminForAnyCatalogBasePage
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

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            string g = base.Request.QueryString["id"];
            // A null id short-circuits before the Guid constructor runs. A malformed id throws a
            // FormatException from that constructor instead of redirecting.
            if ((g == null) || !this.Rule.LoadByPrimaryKey(new Guid(g)))
            {
                this.RemoveSessionParms();
                base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.labelRuleName.Text = this.Rule.Name;
            if (!string.IsNullOrEmpty(this.Rule.Description))
            {
                this.labelRuleDescription.Text = this.Rule.Description;
            }
            else
            {
                this.trRuleDescription.Visible = false;
            }
            // Both the catalog and the document type come from the rule's document type; without
            // one, both labels show the localized SR_NA text.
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

        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            // The rule overload takes a document type id but no catalog id. The copy is given the
            // source's DocTypeId, and the filled dictionary is not read afterwards.
            Dictionary<Guid, Guid> replacedFieldIdDictionary = new Dictionary<Guid, Guid>();
            WorkflowRule.CreateNewFromExisting(this.Rule, this.Rule.DocTypeId, ref replacedFieldIdDictionary, true);
            this.RemoveSessionParms();
            base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            this.RemoveSessionParms();
            base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
        }

        /// <summary>
        /// Back does the same as Cancel: it returns to the rules list without copying.
        /// </summary>
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            this.RemoveSessionParms();
            base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
        }

        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// Filled in OnInit on every request, postbacks included, and read by OnLoad and
        /// ibConfirm_Click.
        /// </summary>
        private WorkflowRule Rule = new WorkflowRule();
    }
}
