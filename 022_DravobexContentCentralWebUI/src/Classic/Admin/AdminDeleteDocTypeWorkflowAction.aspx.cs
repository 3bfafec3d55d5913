/*
 * Shows a confirmation page for deleting the workflow action named by the "id" query string.
 * OnInit loads that action into the Action field, or returns to the action list if there is no id
 * or nothing is found. OnLoad fills the labels from the loaded action. If the action is used by a
 * rule, or counts as a system action, OnLoad swaps the confirm and cancel buttons for a back
 * button. Confirming marks the action deleted and saves it. Every button ends with the same
 * redirect to the action list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeleteDocTypeWorkflowAction : Dravobex.ContentCentral.WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
	{
		#region Private Variables

		/// <summary>
		/// The field is filled in OnInit and read by OnLoad and ibConfirm_Click, so OnInit must
		/// succeed before either of them uses it.
		/// </summary>
		WorkflowAction Action = new WorkflowAction();

		#endregion		

		#region Page Events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            string passedActionId = Request.QueryString["id"];
            
            // The || short-circuits, so the Guid is built only when an id is present; a false load
            // result means no action has that key.
            if (passedActionId == null || !Action.LoadByPrimaryKey(new Guid(passedActionId)))
            {
                RemoveSessionParms();
                // Response.Redirect(string) ends the response, so OnLoad never runs with an
                // unloaded action.
                Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelActionType.Text = Action.Type;
            labelActionName.Text = Action.Name;

            // An empty description hides its whole table row instead of showing a blank label.
            if (!string.IsNullOrEmpty(Action.Description))
                labelActionDescription.Text = Action.Description;
            else
                trActionDescription.Visible = false;

            // The catalog name comes from the action's own CatalogId first, then from its doc
            // type's catalog, then the localized "SR_NA" text. For example, an action with only
            // DocTypeId set shows the name of the catalog that owns that doc type.
            if (Action.CatalogId.HasValue)
                labelCatalogName.Text = Action.UpToCatalogByCatalogId.Name;
            else if (Action.DocTypeId.HasValue)
                labelCatalogName.Text = Action.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            else
                labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();

            if (Action.DocTypeId.HasValue)
                labelDocType.Text = Action.UpToDocTypeByDocTypeId.Name;
            else
                labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();

            // The details are HTML, and a Label writes its Text without encoding, so the markup
            // renders as given.
            string details = Action.ActiveActionType.GetHtmlBasedDetails();

            if (string.IsNullOrEmpty(details))
                labelActionDetails.Text = GetLocalResourceObject("SR_NA").ToString();
            else
                labelActionDetails.Text = Action.ActiveActionType.GetHtmlBasedDetails();

            bool involvedInError = false;

            // Any rule that references this action blocks deletion.
            if (Action.WorkflowRuleActionCollectionByWorkflowActionId.Count > 0)
            {
                labelError.Text = GetLocalResourceObject("SR_AssociatedWithRule").ToString();
                involvedInError = true;
            }

            // Deletion is blocked when DisableUIEdit is set. It is also blocked when the action is
            // global or global for catalog doc types and was not created by the doc type being
            // edited. For example, Global true with CreatingDocTypeId equal to _editDocTypeId
            // passes, but the same action seen from another doc type is blocked.
            if (Action.DisableUIEdit.Value 
                || 
                ((Action.Global.Value || Action.GlobalForCatalogDocTypes.Value) 
                 && 
                (!Action.CreatingDocTypeId.HasValue 
                    || (Action.CreatingDocTypeId.HasValue && Action.CreatingDocTypeId.Value != _editDocTypeId))))
            {
                // When both checks match, this message replaces the rule message, so only the
                // system reason is shown.
                labelError.Text = GetLocalResourceObject("SR_IsSystem").ToString();
                involvedInError = true;
            }

            // The header and panels change once, after both checks have had a chance to set
            // involvedInError.
            if (involvedInError)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDelete").ToString();
                panelError.Visible = true;

                // Enable the back button, and disable the confirmation buttons
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
            }
        }
		#endregion
		
        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // MarkAsDeleted only flags the object; the row is removed when Save runs.
            Action.MarkAsDeleted();
            Action.Save();
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
        }			
		#region Utility Methods
		/// <summary>
		/// Removes all the viewstate sessions so that when the page appears it's a new process
		/// </summary>
		public override void RemoveSessionParms()
		{
		}

		#endregion

        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Cancel and back both leave through the same path as an invalid id.
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
        }
    }
}
