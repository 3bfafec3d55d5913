/*
 * Confirmation page for deleting one workflow action that belongs to a document type. OnInit loads
 * the action named by the id query value into the Action field, or redirects to the actions list
 * if the id is absent or matches no record. OnLoad fills read-only labels from that entity and
 * then decides whether deletion is allowed. If the action is linked to any rule, is flagged
 * DisableUIEdit, or is global without having been created by the doc type being edited, the
 * Confirm and Cancel buttons are replaced by an error and a Back button. Every button handler
 * returns to the actions list, and Confirm deletes the record first.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Infragistics.WebUI.WebDataInput;
using Infragistics.WebUI.Shared;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminDeleteDocTypeWorkflowAction : DocTypeAdminForAnyCatalogBasePage
	{
		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label labelHeader;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label labelActionName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trActionDescription;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label labelActionDescription;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label labelDocType;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label labelActionType;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label labelActionDetails;
		protected System.Web.UI.WebControls.Panel panelError;
		protected System.Web.UI.WebControls.Label labelError;
		protected System.Web.UI.WebControls.Panel panelMainButtons;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected System.Web.UI.WebControls.Panel panelBackButton;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    
		/// <summary>
		/// Created fresh for each request and reloaded from the query id in OnInit every time,
		/// including the Confirm postback, so ibConfirm_Click deletes the same record that was
		/// displayed.
		/// </summary>
		WorkflowAction Action = new WorkflowAction();

		#region Page Load Event
		protected override void OnInit(EventArgs e)
		{
			// Call the base
			base.OnInit(e);

			// Retrieve the id of the item we are editing
			string id = Request.QueryString["id"];
			// Response.Redirect ends the request, so OnLoad never runs against an entity that
			// failed to load.
			if (id == null || !Action.LoadByPrimaryKey(new System.Guid(id)))
			{
				RemoveSessionParms();
				Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			// Call the base
			base.OnLoad(e);

			// Set the action type
			labelActionType.Text = Action.Type;

			// Set the action name
			labelActionName.Text = Action.Name;

			// Set the action description
			if (!string.IsNullOrEmpty(Action.Description))
			{
				labelActionDescription.Text = Action.Description;
			}
			else
			{
				trActionDescription.Visible = false;
			}

			// Set the catalog name
			if (Action.CatalogId != null)
			{
				// The catalog comes from the action itself first, then through its doc type, and
				// otherwise shows the not-applicable resource text.
				labelCatalogName.Text = Action.UpToCatalogByCatalogId.Name;
			}
			else if (Action.DocTypeId != null)
			{
				labelCatalogName.Text = Action.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
			}
			else
			{
				labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
			}

			// Set the doctype name
			if (Action.DocTypeId != null)
			{
				labelDocType.Text = Action.UpToDocTypeByDocTypeId.Name;
			}
			else
			{
				labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
			}

			// Set the action details
			if (string.IsNullOrEmpty(Action.ActiveActionType.GetHtmlBasedDetails()))
			{
				// GetHtmlBasedDetails is called once for the test and again for the text, and
				// empty details show the not-applicable text.
				labelActionDetails.Text = GetLocalResourceObject("SR_NA").ToString();
			}
			else
			{
				labelActionDetails.Text = Action.ActiveActionType.GetHtmlBasedDetails();
			}

			// Determine if this action is assigned to any rules
			bool blockDelete = false;
			// A linked rule blocks deletion but does not return. The system check below still
			// runs, and if it also matches, its message replaces this one.
			if (Action.WorkflowRuleActionCollectionByWorkflowActionId.Count > 0)
			{
				labelError.Text = GetLocalResourceObject("SR_AssociatedWithRule").ToString();
				blockDelete = true;
			}
			// Verify the action is allowed to be edited/deleted
			if (Action.DisableUIEdit.Value || 
				(Action.Global.Value || Action.GlobalForCatalogDocTypes.Value) && 
					(!Action.CreatingDocTypeId.HasValue || (Action.CreatingDocTypeId.HasValue && 
					Action.CreatingDocTypeId.Value != _editDocTypeId)))
			{
				// && binds tighter than ||, so the test reads: DisableUIEdit, or (Global or
				// GlobalForCatalogDocTypes) and the action was not created by the doc type being
				// edited. Example: Global true, DisableUIEdit false and CreatingDocTypeId equal to
				// _editDocTypeId gives false, so deletion stays allowed. With CreatingDocTypeId
				// null, the same action is blocked.
				labelError.Text = GetLocalResourceObject("SR_IsSystem").ToString();
				blockDelete = true;
			}

			// See if we need to display the error message because the action cannot be deleted
			if (blockDelete)
			{
				// Panels set invisible are not rendered, so the Confirm button is not offered when
				// either check matched.
				labelHeader.Text = GetLocalResourceObject("SR_CannotDelete").ToString();
				panelError.Visible = true;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				return;
			}
		}
		#endregion

		#region OK/Cancel/Back Button Events
		protected void ibConfirm_Click(object sender, ButtonEventArgs e)
		{
			// Delete the action
			Action.MarkAsDeleted();
			// MarkAsDeleted only flags the entity, and Save then writes the delete.
			Action.Save();

			// Remove session variables
			RemoveSessionParms();
			
			// Return to previous page
			Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			// Remove session variables
			RemoveSessionParms();
			
			// Return to previous page
			Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			// Remove session variables
			RemoveSessionParms();

			// Return to previous page
			Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowActions.aspx");
		}
		#endregion

		#region Remove Session Parms
		/// <summary>
		/// Has no body here, so each call to it in this page does nothing.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}
		#endregion
	}
}
