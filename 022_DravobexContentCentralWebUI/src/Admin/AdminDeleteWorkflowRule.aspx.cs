/*
 * Shows a workflow rule chosen by the id query value and lets an administrator confirm its
 * deletion. OnInit loads the rule into the Rule field or redirects to the rule list. OnLoad fills
 * the labels from that same loaded record, and the confirm handler deletes it; every button clears
 * session values and returns to the rule list.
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
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.AdminPermission;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public partial class AdminDeleteWorkflowRule : AdminBasePage
	{
		/// <summary>
		/// Filled by OnInit; OnLoad and the button handlers read this same instance within one
		/// request.
		/// </summary>
		private WorkflowRule Rule = new WorkflowRule();

		protected override void OnInit(EventArgs e)
		{
			// Assigned before base.OnInit so it is already set for anything the base
			// initialization reads.
			this.PagePermissionType =
				AdminPermission.PermissionType.Workflow;

			base.OnInit(e);

			string id = this.Request.QueryString[ "id" ];
			// A missing id, or one with no matching record, sends the user back to the list;
			// Response.Redirect ends the request here, so OnLoad never runs with an unloaded rule.
			// A value that is not a Guid string makes the Guid constructor throw instead.
			if( id == null || ! this.Rule.LoadByPrimaryKey( new Guid( id ) ) )
			{
				this.RemoveSessionParms();
				this.Response.Redirect( "~/Admin/Workflow/AdminWorkflowRules.aspx" );
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad( e );

			this.labelRuleName.Text = this.Rule.Name;

			// A null or empty description hides the whole table row rather than showing a blank
			// label.
			if( ! string.IsNullOrEmpty( this.Rule.Description ) )
			{
				this.labelRuleDescription.Text = this.Rule.Description;
			}
			else
			{
				this.trRuleDescription.Visible = false;
			}

			// Catalog and document type both come from the rule's document type; a rule without
			// one shows the localized not-applicable text in both labels.
			if( this.Rule.DocTypeId != null )
			{
				this.labelCatalogName.Text = this.Rule.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
				this.labelDocType.Text = this.Rule.UpToDocTypeByDocTypeId.Name;
			}
			else
			{
				this.labelCatalogName.Text = this.GetLocalResourceObject( "SR_NA" ).ToString();
				this.labelDocType.Text = this.GetLocalResourceObject( "SR_NA" ).ToString();
			}

			// A system rule swaps the confirm and cancel buttons for the back button, so the page
			// offers no way to reach the delete handler.
			if( this.Rule.DisableUIEdit.Value == true )
			{
				this.labelHeader.Text = this.GetLocalResourceObject( "SR_CannotDeleteRule" ).ToString();

				this.labelError.Text = this.GetLocalResourceObject( "SR_RuleIsSystem" ).ToString();

				this.panelError.Visible = true;
				this.panelMainButtons.Visible = false;
				this.panelBackButton.Visible = true;

				return;
			}
		}

		//*********************************************
		// Confirm Button
		//*********************************************
		protected void ibConfirm_Click(object sender, ButtonEventArgs e)
		{
			// MarkAsDeleted only flags the record; Save then writes the deletion.
			this.Rule.MarkAsDeleted();
			this.Rule.Save();

			this.RemoveSessionParms();

			this.Response.Redirect( "~/Admin/Workflow/AdminWorkflowRules.aspx" );
		}

		//*********************************************
		// Cancel Button
		//*********************************************
		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			this.RemoveSessionParms();

			this.Response.Redirect( "~/Admin/Workflow/AdminWorkflowRules.aspx" );
		}

		//*********************************************
		// Back Button
		//*********************************************
		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			this.RemoveSessionParms();

			this.Response.Redirect( "~/Admin/Workflow/AdminWorkflowRules.aspx" );
		}

		public override void RemoveSessionParms()
		{

		}
	}
}
