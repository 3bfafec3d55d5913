/*
 * Shows the editor for one workflow rule that belongs to the document type being edited. OnInit
 * returns to the workflow page when no document type id is set. OnLoad then creates a new rule
 * stamped with that id, or loads the rule named by the id query parameter. It passes the rule, the
 * id and the return address to the embedded details control, which does the editing.
 */
using System;
using System.Web.UI;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDocTypeWorkflowRuleDetails : DocTypeAdminForAnyCatalogBasePage
    {
        private WorkflowRule Rule = new WorkflowRule();
        private string RedirectLocation = "~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx";

        #region Events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Response.Redirect ends the response here, so OnLoad never runs without a document
            // type id.
            if (this._editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflow.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A value that is not a GUID makes the Guid constructor throw, while a well-formed id
            // with no stored rule sends the user back to the rule list.
            if (Request.QueryString["id"] == null)
            {
                this.Rule.AddNew();
                this.Rule.DocTypeId = this._editDocTypeId;
                this.wucWorkflowRuleDetails1.isNew = true;
            }
            else if(!this.Rule.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                RemoveSessionParms();
                Response.Redirect(this.RedirectLocation);
            }

            this.wucWorkflowRuleDetails1.IsDocType = true;
            this.wucWorkflowRuleDetails1._editDocTypeId = this._editDocTypeId;
            this.wucWorkflowRuleDetails1.Rule = this.Rule;
            this.wucWorkflowRuleDetails1.RedirectLocation = this.RedirectLocation;
        }

        #endregion

        #region AdminBasePage Overrides

        public override void RemoveSessionParms()
        {

        }

        #endregion
    }
}
