/*
 * Shows a workflow action read-only and creates a copy of it when the user confirms. OnInit loads
 * the action from the "id" query string and redirects to the actions list when the id is missing
 * or matches nothing. OnLoad fills the labels from the action, its catalog and its doc type.
 * Unlike the delete page, OnLoad runs no checks, and nothing in this code makes panelError or the
 * back button visible. The confirm handler runs after OnLoad on a postback, passes the loaded
 * Action to WorkflowAction.CreateNewFromExisting, and then returns to the list.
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
    public class AdminDuplicateWorkflowAction : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
    {
        protected HtmlForm form1;
        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label3;
        protected Label labelActionName;
        protected HtmlTableRow trActionDescription;
        protected Label Label7;
        protected Label labelActionDescription;
        protected Label Label1;
        protected Label labelActionType;
        protected Label Label6;
        protected Label labelCatalogName;
        protected Label Label2;
        protected Label labelDocType;
        protected Label Label5;
        protected Label labelActionDetails;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        /// <summary>
        /// A fresh instance is made per request and loaded in OnInit before OnLoad and the handlers
        /// use it.
        /// </summary>
        private WorkflowAction Action = new WorkflowAction();

        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit so the value is in place when the base init runs.
            PagePermissionType = AdminPermission.PermissionType.Workflow;

            base.OnInit(e);

            String strActionId = Request.QueryString["id"];

            // A null id redirects without parsing. A malformed id makes new Guid throw
            // FormatException instead.
            if (strActionId == null ||
                !Action.LoadByPrimaryKey(new Guid(strActionId)))
            {
                RemoveSessionParms();

                // Redirect with one argument ends the response, so OnLoad is never reached with an
                // unloaded action.
                Response.Redirect("~/Classic/Admin/Workflow/AdminWorkflowActions.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.labelActionType.Text = this.Action.Type;
            this.labelActionName.Text = this.Action.Name;
            if (!String.IsNullOrEmpty(this.Action.Description))
            {
                this.labelActionDescription.Text = this.Action.Description;
            }
            else
            {
                this.trActionDescription.Visible = false;
            }

            // The catalog label uses CatalogId first, then the doc type's owning catalog, then
            // SR_NA. For example, an action with only a DocTypeId shows its doc type's parent
            // catalog.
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

            // The HTML details are put into Label.Text unencoded. A null or empty result shows
            // SR_NA.
            if (String.IsNullOrEmpty(this.Action.ActiveActionType.GetHtmlBasedDetails()))
            {
                this.labelActionDetails.Text = GetLocalResourceObject("SR_NA").ToString();

            }
            else
            {
                this.labelActionDetails.Text = this.Action.ActiveActionType.GetHtmlBasedDetails();
            }
        }

        /*
        *   Event Handlers
        */
        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            // A new, empty Guid-to-Guid map is passed by ref to the copy call, and the page does
            // not read it afterwards.
            Dictionary<Guid, Guid> clonedOldNewLookupTable = new Dictionary<Guid, Guid>();

            // Create a duplicate of the action
            WorkflowAction.CreateNewFromExisting(Action,
                this.Action.CatalogId,
                this.Action.DocTypeId,
                ref clonedOldNewLookupTable, true, false);

            // Go back to the main search page
            RemoveSessionParms();

            // The list is reached whether or not the copy call changed anything, since any
            // exception it throws would stop the handler before this point.
            string backUrl = "~/Classic/Admin/Workflow/AdminWorkflowActions.aspx";

            Response.Redirect(backUrl);
        }

        /// <summary>
        /// Cancel and back create nothing and just return to the actions list.
        /// </summary>
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();

            string backUrl = "~/Classic/Admin/Workflow/AdminWorkflowActions.aspx";

            Response.Redirect(backUrl);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();

            string backUrl = "~/Classic/Admin/Workflow/AdminWorkflowActions.aspx";

            Response.Redirect(backUrl);
        }

        /// <summary>
        /// An empty override, so the RemoveSessionParms calls in this page clear nothing.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
    }
}
