/*
 * Confirmation page for deleting one workflow trigger of a document type. OnInit loads the trigger
 * named by the id query value and redirects to the triggers list if the id is missing or not
 * found. OnLoad shows the trigger's names, type, subtype and HTML details. Deletion is blocked
 * first if any rule uses the trigger, and otherwise if it is flagged DisableUIEdit. In either case
 * the Confirm and Cancel buttons give way to an error and a Back button. All three handlers return
 * to the triggers list, and Confirm deletes the trigger first.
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
	public class AdminDeleteDocTypeWorkflowTrigger : DocTypeAdminForAnyCatalogBasePage
	{
		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label labelHeader;
		protected System.Web.UI.WebControls.Label Label4;
		protected System.Web.UI.WebControls.Label labelName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trDescription;
		protected System.Web.UI.WebControls.Label Label8;
		protected System.Web.UI.WebControls.Label labelDescription;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label labelDocType;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label labelTriggerType;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label labelTriggerSubType;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.Label labelTriggerDetails;
		protected System.Web.UI.WebControls.Panel panelError;
		protected System.Web.UI.WebControls.Label labelError;
		protected System.Web.UI.WebControls.Panel panelMainButtons;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected System.Web.UI.WebControls.Panel panelBackButton;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    
		/// <summary>
		/// One entity per request, reloaded in OnInit on every request, so the Confirm postback
		/// deletes the trigger named in the query string.
		/// </summary>
		WorkflowTrigger Trigger = new WorkflowTrigger();

		#region Page Load Event
		protected override void OnInit(EventArgs e)
		{
			// Call the base
			base.OnInit(e);

			// Retrieve the id of the item we are editing
			string id = Request.QueryString["id"];
			// Response.Redirect ends the request, so OnLoad is not reached when loading fails.
			if (id == null || !Trigger.LoadByPrimaryKey(new System.Guid(id)))
			{
				RemoveSessionParms();
				Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			// Call the base
			base.OnLoad(e);

			// Set the name
			labelName.Text = Trigger.Name;

			// Set the description
			if (string.IsNullOrEmpty(Trigger.Description))
			{
				// The description row is hidden rather than shown empty when the text is null or
				// empty.
				trDescription.Visible = false;
			}
			else
			{
				labelDescription.Text = Trigger.Description;
			}

			// Set the catalog/doctype names
			labelCatalogName.Text = Trigger.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
			// Both names are read through the trigger's doc type, with no not-applicable fallback
			// as on the action and rule pages.
			labelDocType.Text = Trigger.UpToDocTypeByDocTypeId.Name;

			// Set the type
			labelTriggerType.Text = Trigger.Type;

			// Set the sub type
			labelTriggerSubType.Text = Trigger.SubType;

			// Set the details
			if (string.IsNullOrEmpty(Trigger.ActiveTriggerType.GetHtmlBasedDetails()))
			{
				// Empty details from the active trigger type are shown as the not-applicable
				// resource text.
				labelTriggerDetails.Text = GetLocalResourceObject("SR_NA").ToString();
			}
			else
			{
				labelTriggerDetails.Text = Trigger.ActiveTriggerType.GetHtmlBasedDetails();
			}
			
			//  Verify this trigger is used in a rule
			if (Trigger.WorkflowRuleTriggerCollectionByWorkflowTriggerId.Count > 0)
			{
				// The rule-association check runs first and returns early. A trigger that is both
				// used by a rule and system-flagged therefore shows the association message.
				labelHeader.Text = GetLocalResourceObject("SR_CannotDelete").ToString();
				labelError.Text = GetLocalResourceObject("SR_AssociatedWithRule").ToString();
				panelError.Visible = true;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				return;
			}
			// Verify the trigger is allowed to be edited/deleted
			if (Trigger.DisableUIEdit.Value)
			{
				// Reached only when no rule uses the trigger, and blocks deletion of triggers that
				// are not editable through the UI.
				labelHeader.Text = GetLocalResourceObject("SR_CannotDelete").ToString();
				labelError.Text = GetLocalResourceObject("SR_IsSystem").ToString();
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
			// Delete the trigger
			Trigger.MarkAsDeleted();
			// MarkAsDeleted only flags the trigger, and Save writes the deletion.
			Trigger.Save();

			// Remove session variables
			RemoveSessionParms();
			
			// Return to previous page
			Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			// Remove session variables
			RemoveSessionParms();
			
			// Return to previous page
			Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			// Remove session variables
			RemoveSessionParms();

			// Return to previous page
			Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
		}
		#endregion

		#region Remove Session Parms
		/// <summary>
		/// Has no body here, so calls to it before each redirect do nothing.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}
		#endregion
	}
}
