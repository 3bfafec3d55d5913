/*
 * Shows a workflow trigger chosen by the id query value, with its type, subtype, catalog, document
 * type and details, and lets an administrator confirm its deletion. OnInit loads the trigger or
 * redirects to the trigger list. OnLoad fills the labels and blocks deletion when the trigger is
 * linked to any rule or is a system trigger. The confirm handler deletes it, and every button
 * returns to the trigger list.
 */
using System;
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
	public partial class AdminDeleteWorkflowTrigger : AdminBasePage
	{
		/// <summary>
		/// Loaded once in OnInit and shared by OnLoad and the button handlers for the current
		/// request.
		/// </summary>
		private WorkflowTrigger Trigger = new WorkflowTrigger();

		protected override void OnInit(EventArgs e)
		{
			this.PagePermissionType =
				AdminPermission.PermissionType.Workflow;

			base.OnInit(e);

			string id = this.Request.QueryString[ "id" ];
			// No id, or no matching record, redirects to the trigger list; the redirect ends the
			// request, so OnLoad only runs with a loaded trigger. A non-Guid value makes the Guid
			// constructor throw.
			if( id == null || ! this.Trigger.LoadByPrimaryKey( new Guid( id ) ) )
			{
				this.RemoveSessionParms();
				this.Response.Redirect( "~/Admin/Workflow/AdminWorkflowTriggers.aspx" );
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad( e );

			this.labelName.Text = this.Trigger.Name;

			if( string.IsNullOrEmpty( this.Trigger.Description ) )
			{
				this.trDescription.Visible = false;
			}
			else
			{
				this.labelDescription.Text = this.Trigger.Description;
			}

			this.labelTriggerType.Text = this.Trigger.Type;
			this.labelTriggerSubType.Text = this.Trigger.SubType;

			// The catalog comes from the trigger's own CatalogId first, then from its document
			// type's catalog. For example, a trigger with only DocTypeId set shows that document
			// type's catalog name, and one with neither shows the not-applicable text.
			if( this.Trigger.CatalogId != null )
			{
				this.labelCatalogName.Text = this.Trigger.UpToCatalogByCatalogId.Name;
			}
			else if( this.Trigger.DocTypeId != null )
			{
				this.labelCatalogName.Text = this.Trigger.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
			}
			else
			{
				this.labelCatalogName.Text = this.GetLocalResourceObject( "SR_NA" ).ToString();
			}

			if( this.Trigger.DocTypeId != null )
			{
				this.labelDocType.Text = this.Trigger.UpToDocTypeByDocTypeId.Name;
			}
			else
			{
				this.labelDocType.Text = this.GetLocalResourceObject( "SR_NA" ).ToString();
			}

			// Null or empty details fall back to the localized not-applicable text; otherwise the
			// details method is called a second time to fill the label.
			if( string.IsNullOrEmpty( this.Trigger.ActiveTriggerType.GetHtmlBasedDetails() ) )
			{
				this.labelTriggerDetails.Text = this.GetLocalResourceObject( "SR_NA" ).ToString();
			}
			else
			{
				this.labelTriggerDetails.Text = this.Trigger.ActiveTriggerType.GetHtmlBasedDetails();
			}

			// Checked before the system flag, so a trigger that is both linked to a rule and a
			// system trigger gets the rule-association message. Either block hides the confirm and
			// cancel buttons and leaves only Back.
			if( this.Trigger.WorkflowRuleTriggerCollectionByWorkflowTriggerId.Count > 0 )
			{
				this.labelHeader.Text = this.GetLocalResourceObject( "SR_CannotDeleteTrigger" ).ToString();

				this.labelError.Text = this.GetLocalResourceObject( "SR_TriggerAssociatedWithRule" ).ToString();

				this.panelError.Visible = true;
				this.panelMainButtons.Visible = false;
				this.panelBackButton.Visible = true;

				return;
			}

			if( this.Trigger.DisableUIEdit.Value == true )
			{
				this.labelHeader.Text = this.GetLocalResourceObject( "SR_CannotDeleteTrigger" ).ToString();

				this.labelError.Text = this.GetLocalResourceObject( "SR_TriggerIsSystem" ).ToString();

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
			// MarkAsDeleted only flags the record; Save performs the deletion.
			this.Trigger.MarkAsDeleted();
			this.Trigger.Save();

			this.RemoveSessionParms();

			this.Response.Redirect( "~/Admin/Workflow/AdminWorkflowTriggers.aspx" );
		}

		//*********************************************
		// Cancel Button
		//*********************************************
		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			this.RemoveSessionParms();

			this.Response.Redirect( "~/Admin/Workflow/AdminWorkflowTriggers.aspx" );
		}

		//*********************************************
		// Back Button
		//*********************************************
		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			this.RemoveSessionParms();

			this.Response.Redirect( "~/Admin/Workflow/AdminWorkflowTriggers.aspx" );
		}

		public override void RemoveSessionParms()
		{

		}
	}
}
