/*
 * Opens one workflow rule for editing under the document type in _editDocTypeId and hands it to
 * the embedded wucWorkflowRuleDetails control. OnInit first redirects to the document type
 * workflow page when _editDocTypeId is empty, so OnLoad only runs with a document type set. OnLoad
 * then starts a new rule when the query string has no id. Otherwise it loads the stored rule and
 * returns to the rules list if none is found.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.Admin;
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;

    public class AdminDocTypeWorkflowRuleDetails : DocTypeAdminForAnyCatalogBasePage
    {
        protected HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected wucWorkflowRuleDetails wucWorkflowRuleDetails1;

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (base._editDocTypeId == Guid.Empty)
            {
                this.RemoveSessionParms();
                base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (base.Request.QueryString["id"] == null)
            {
                this.Rule.AddNew();
                this.Rule.DocTypeId = new Guid?(_editDocTypeId);
                // Only set for a new rule; for a loaded rule the control's isNew is left as it is.
                this.wucWorkflowRuleDetails1.isNew = true;
            }
            else if (!this.Rule.LoadByPrimaryKey(new Guid(base.Request.QueryString["id"])))
            {
                this.RemoveSessionParms();
                base.Response.Redirect(this.RedirectLocation);
            }
            this.wucWorkflowRuleDetails1.IsDocType = true;
            this.wucWorkflowRuleDetails1._editDocTypeId = base._editDocTypeId;
            this.wucWorkflowRuleDetails1.Rule = this.Rule;
            this.wucWorkflowRuleDetails1.RedirectLocation = this.RedirectLocation;
        }

        public override void RemoveSessionParms()
        {
        }

        private WorkflowRule Rule = new WorkflowRule();
        private string RedirectLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx";
    }
}
