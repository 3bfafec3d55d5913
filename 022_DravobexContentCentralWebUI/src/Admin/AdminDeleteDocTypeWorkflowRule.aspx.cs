/*
 * Confirmation page for deleting one workflow rule of a document type. OnInit loads the rule named
 * by the id query value and redirects to the rules list when the id is missing or matches no
 * record. OnLoad shows the rule's name, description, catalog and doc type. A rule flagged
 * DisableUIEdit cannot be deleted, so its Confirm and Cancel buttons are replaced by an error and
 * a Back button. Every button handler goes back to the rules list, and Confirm deletes the rule
 * first.
 */
using System;
using System.Data;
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
	public class AdminDeleteDocTypeWorkflowRule : DocTypeAdminForAnyCatalogBasePage
	{
		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label labelHeader;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.Label labelRuleName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trRuleDescription;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label labelRuleDescription;
		protected System.Web.UI.WebControls.Label Label6;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label labelDocType;
		protected System.Web.UI.WebControls.Panel panelError;
		protected System.Web.UI.WebControls.Label labelError;
        
		protected System.Web.UI.WebControls.Panel panelMainButtons;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
		protected System.Web.UI.WebControls.Panel panelBackButton;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
    
		/// <summary>
		/// Reloaded from the query id on every request, including the Confirm postback, so the
		/// click handler deletes the rule that was displayed.
		/// </summary>
		WorkflowRule Rule = new WorkflowRule();

		#region Page Load Event
		protected override void OnInit(EventArgs e)
		{
			// Call the base
			base.OnInit(e);

			// Retrieve the id of the item we are editing
			string id = Request.QueryString["id"];
			// Response.Redirect ends the request here, so OnLoad never reads an unloaded rule.
			if (id == null || !Rule.LoadByPrimaryKey(new System.Guid(id)))
			{
				RemoveSessionParms();
				Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			// Call the base
			base.OnLoad(e);

			// Set the rule name
			labelRuleName.Text = Rule.Name;
			
			// Set the rule description
			if (!string.IsNullOrEmpty(Rule.Description))
			{
				labelRuleDescription.Text = Rule.Description;
			}
			else
			{
				// An empty or null description hides the whole table row instead of leaving a
				// blank label.
				trRuleDescription.Visible = false;
			}

			// Set the catalog name/doctype name
			if (Rule.DocTypeId != null)
			{
				// Both names are reached through the rule's doc type. Without a doc type, both
				// fall back to the not-applicable resource text.
				labelCatalogName.Text = Rule.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
				labelDocType.Text = Rule.UpToDocTypeByDocTypeId.Name;
			}
			else
			{
				labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
				labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
			}
			
			// Verify the rule is allowed to be edited/deleted
			if (Rule.DisableUIEdit.Value)
			{
				// Switching panels removes the Confirm button from the rendered page and leaves
				// only Back, with the system-item message shown.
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
			// Delete the rule
			Rule.MarkAsDeleted();
			// MarkAsDeleted flags the entity, and Save performs the delete before the redirect.
			Rule.Save();

			// Remove session variables
			RemoveSessionParms();
			
			// Return to previous page
			Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
		}

		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			// Remove session variables
			RemoveSessionParms();
			
			// Return to previous page
			Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
		}

		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			// Remove session variables
			RemoveSessionParms();
			
			// Return to previous page
			Response.Redirect("~/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
		}
		#endregion

		#region Remove Session Parms
		/// <summary>
		/// Has no body here, so the calls before each redirect do nothing.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}
		#endregion
	}
}
