/*
 * Shows a read-only summary of one workflow action and, on confirmation, saves a copy of it.
 * OnInit loads the action named by the id query value and returns to the actions list when the id
 * is missing or matches nothing, so OnLoad and the button handlers work on a loaded action. OnLoad
 * fills the labels and falls back to the localized SR_NA text where a value is absent. All three
 * buttons end by redirecting to the actions list; the confirm button first creates the copy.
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

    public class AdminDuplicateDocTypeWorkflowAction : DocTypeAdminForAnyCatalogBasePage
    {
        protected HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label3;
        protected Label labelActionName;
        protected HtmlTableRow trActionDescription;
        protected Label Label7;
        protected Label labelActionDescription;
        protected Label Label6;
        protected Label labelCatalogName;
        protected Label Label2;
        protected Label labelDocType;
        protected Label Label1;
        protected Label labelActionType;
        protected Label Label5;
        protected Label labelActionDetails;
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
            // A null id short-circuits before the Guid constructor runs. A malformed id makes that
            // constructor throw a FormatException, so the redirect is never reached.
            string g = base.Request.QueryString["id"];
            if ((g == null) || !this.Action.LoadByPrimaryKey(new Guid(g)))
            {
                this.RemoveSessionParms();
                base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.labelActionType.Text = this.Action.Type;
            this.labelActionName.Text = this.Action.Name;
            if (!string.IsNullOrEmpty(this.Action.Description))
            {
                this.labelActionDescription.Text = this.Action.Description;
            }
            else
            {
                // Hides the whole description row rather than showing an empty value.
                this.trActionDescription.Visible = false;
            }
            // The catalog name comes from the action's own CatalogId first, then from the catalog
            // of its document type. For example, an action with only DocTypeId set shows the name
            // of that document type's catalog.
            if (this.Action.CatalogId.HasValue)
            {
                this.labelCatalogName.Text = this.Action.UpToCatalogByCatalogId.Name;
            }
            else if (this.Action.DocTypeId.HasValue)
            {
                this.labelCatalogName.Text = this.Action.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            }
            else
            {
                this.labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
            }
            if (this.Action.DocTypeId.HasValue)
            {
                this.labelDocType.Text = this.Action.UpToDocTypeByDocTypeId.Name;
            }
            else
            {
                this.labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
            }
            // Label.Text is rendered without HTML encoding, so the markup returned by
            // GetHtmlBasedDetails is displayed as markup; an empty result shows SR_NA.
            if (!string.IsNullOrEmpty(this.Action.ActiveActionType.GetHtmlBasedDetails()))
            {
                this.labelActionDetails.Text = this.Action.ActiveActionType.GetHtmlBasedDetails();
            }
            else
            {
                this.labelActionDetails.Text = GetLocalResourceObject("SR_NA").ToString();
            }
        }

        /// <summary>
        /// The copy keeps the source's catalog and document type. The map of replaced field ids it
        /// fills is not used here.
        /// </summary>
        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            Dictionary<Guid, Guid> replacedFieldIdDictionary = new Dictionary<Guid, Guid>();
            WorkflowAction.CreateNewFromExisting(this.Action, this.Action.CatalogId, this.Action.DocTypeId, ref replacedFieldIdDictionary, true, false);
            this.RemoveSessionParms();
            base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            this.RemoveSessionParms();
            base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
        }

        /// <summary>
        /// Back does the same as Cancel: it returns to the actions list without creating a copy.
        /// </summary>
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            this.RemoveSessionParms();
            base.Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
        }

        /// <summary>
        /// Empty override, so the calls made before each redirect do no work on this page.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// Filled in OnInit on every request, postbacks included, and then read by OnLoad and
        /// ibConfirm_Click within the same request.
        /// </summary>
        private WorkflowAction Action = new WorkflowAction();
    }
}
