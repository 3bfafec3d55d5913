/*
 * Opens one workflow action for editing under the document type in the base page's _editDocTypeId
 * and passes it to the embedded wucWorkflowActionDetails control. With no id in the query string a
 * new action is started. With an id, the stored action is loaded, and a failed load redirects to
 * the actions list.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.ContentCentral.WebUI.Admin;
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class AdminDocTypeWorkflowActionDetails : DocTypeAdminForAnyCatalogBasePage
    {
        protected HtmlForm form1;
        protected Infragistics.Web.UI.WebScriptManager WebScriptManager1;
        protected wucAdminTop WucAdminTop1;
        protected wucWorkflowActionDetails wucWorkflowActionDetails1;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (base.Request.QueryString["id"] == null)
            {
                this.Action.AddNew();
            }
            else if (!this.Action.LoadByPrimaryKey(new Guid(base.Request.QueryString["id"])))
            {
                this.RemoveSessionParms();
                base.Response.Redirect(this.RedirectLocation);
            }
            // Runs for new and loaded actions alike, so a loaded action stored without a document
            // type is also tied to _editDocTypeId.
            if (!this.Action.DocTypeId.HasValue)
            {
                this.Action.DocTypeId = new Guid?(_editDocTypeId);
            }
            // These are set in the page's OnLoad, which runs before the child control's own Load,
            // so the control already sees these values there.
            this.wucWorkflowActionDetails1.IsDocType = true;
            this.wucWorkflowActionDetails1._editDocTypeId = _editDocTypeId;
            this.wucWorkflowActionDetails1.Action = this.Action;
            this.wucWorkflowActionDetails1.RedirectLocation = this.RedirectLocation;
        }

        public override void RemoveSessionParms()
        {
        }

        private WorkflowAction Action = new WorkflowAction();
        private string RedirectLocation = "~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx";
    }
}
