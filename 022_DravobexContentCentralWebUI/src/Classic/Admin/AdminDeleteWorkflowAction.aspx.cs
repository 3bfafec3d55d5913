/*
 * Shows a confirmation page for deleting one workflow action, and deletes it when the user
 * confirms. OnInit loads the action named by the "id" query string into the Action field. If the
 * id is missing or matches no row, it redirects to the actions list. OnLoad fills the labels from
 * that entity and its related catalog and doc type. When the action is linked to rules or flagged
 * DisableUIEdit, OnLoad shows an error and a back button instead of confirm and cancel. On a
 * postback the click handlers run after OnLoad, reuse the same loaded entity, and all end by
 * redirecting to the list.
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
    public class AdminDeleteWorkflowAction : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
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
        /// A new instance is created with each page object, so every request loads it again in
        /// OnInit before OnLoad or a click handler reads it.
        /// </summary>
        private WorkflowAction Action = new WorkflowAction();

        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit so the value is already in place when the base page's init
            // logic runs.
            PagePermissionType = AdminPermission.PermissionType.Workflow;

            base.OnInit(e);

            String strActionId = Request.QueryString["id"];

            // A null id short-circuits straight to the redirect. A non-null value that is not a
            // valid Guid makes the Guid constructor throw FormatException rather than redirect.
            if (strActionId == null ||
                !Action.LoadByPrimaryKey(new Guid(strActionId)))
            {
                RemoveSessionParms();

                // Response.Redirect with only a URL ends the response, so OnLoad and the handlers
                // never run against an unloaded action.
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

            // The catalog label takes the first source that is set: the action's own CatalogId,
            // then the catalog owning its doc type, then the SR_NA text. For example, an action
            // with only a DocTypeId shows that doc type's parent catalog here and the doc type's
            // name in the next block.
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

            // The details come back as HTML and are placed in Label.Text, which renders them
            // unencoded. A null or empty result shows SR_NA instead.
            if (String.IsNullOrEmpty(this.Action.ActiveActionType.GetHtmlBasedDetails()))
            {
                this.labelActionDetails.Text = GetLocalResourceObject("SR_NA").ToString();
            }
            else
            {
                this.labelActionDetails.Text = this.Action.ActiveActionType.GetHtmlBasedDetails();
            }

            // Perform any validation required based on the action to be deleted
            if (this.Action.WorkflowRuleActionCollectionByWorkflowActionId.Count > 0)
            {
                // Any entry in the related rule-action collection blocks the delete. This branch
                // is tested first, so an action that is both linked and UI-locked reports the rule
                // link.
                this.labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteAction").ToString();
                this.labelError.Text = GetLocalResourceObject("SR_ActionAssociatedWithRule").ToString();
                this.panelError.Visible = true;
                // Hiding panelMainButtons stops the confirm button from being rendered, which
                // leaves only the back button.
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
            }
            else if (this.Action.DisableUIEdit.Value)
            {
                // Reached only when there are no rule links. DisableUIEdit is read through .Value,
                // so a null flag throws InvalidOperationException instead of counting as false.
                this.labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteAction").ToString();
                this.labelError.Text = GetLocalResourceObject("SR_ActionIsSystem").ToString();
                this.panelError.Visible = true;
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
            this.Action.MarkAsDeleted();
            // MarkAsDeleted only flags the entity, and the row is removed when Save runs, so both
            // calls are needed and in this order.
            this.Action.Save();

            // Go back to the main search page
            RemoveSessionParms();

            string backUrl = "~/Classic/Admin/Workflow/AdminWorkflowActions.aspx";

            Response.Redirect(backUrl);
        }

        /// <summary>
        /// Cancel and back leave the action untouched and only return to the actions list.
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
        /// An empty override, so every RemoveSessionParms call on this page does nothing.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
    }
}
