/*
 * Shows the details of one workflow action, chosen by the id in the query string, and on confirm
 * saves a copy under the same catalog and doc type. OnInit loads the action after base
 * initialization. That makes it ready for OnLoad, which fills the labels on every request, and for
 * the click handlers that run after OnLoad on a postback. All three buttons call
 * RemoveSessionParms, which is empty here, and then redirect to the doc type workflow actions
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminDuplicateDocTypeWorkflowAction : DocTypeAdminForAnyCatalogBasePage
    {
        private BusinessObjects.WorkflowAction Action = new BusinessObjects.WorkflowAction();
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // If there is no "Id" in the querystring, or the id found does not bring back anything
            // from the workflow action table, then send back to the default page
            var actionId = Request.QueryString["id"];
            if (actionId == null ||
                !Action.LoadByPrimaryKey(new Guid(actionId)))
            {
                // Called before Redirect because Redirect ends the response and nothing after it
                // runs.
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
            }

            // We're Good!
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelActionType.Text = Action.Type;
            labelActionName.Text = Action.Name;
            if (!string.IsNullOrEmpty(Action.Description))
                labelActionDescription.Text = Action.Description;
            else
                trActionDescription.Visible = false;
            // The catalog name comes from the action's own catalog when it has one, else from its
            // doc type's catalog, else from the localized SR_NA text. For example, an action with
            // only a DocTypeId shows that doc type's catalog.
            if (Action.CatalogId != null)
                labelCatalogName.Text = Action.UpToCatalogByCatalogId.Name;
            else if (Action.DocTypeId != null)
                labelCatalogName.Text = Action.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            else
                labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
            if (Action.DocTypeId != null)
                labelDocType.Text = Action.UpToDocTypeByDocTypeId.Name;
            else
                labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
            // Null or empty details fall back to SR_NA; otherwise the details are read a second
            // time for display.
            if (string.IsNullOrEmpty(Action.ActiveActionType.GetHtmlBasedDetails()))
                labelActionDetails.Text = GetLocalResourceObject("SR_NA").ToString();
            else
                labelActionDetails.Text = Action.ActiveActionType.GetHtmlBasedDetails();
        }

        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            // A new, empty map is created for each confirm and passed by ref to the copy call.
            var replaceGuids = new Dictionary<Guid, Guid>();
            BusinessObjects.WorkflowAction.CreateNewFromExisting(Action, Action.CatalogId, Action.DocTypeId, ref replaceGuids, true, false);
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
        }

        public override void RemoveSessionParms()
        {
        }
    }
}
