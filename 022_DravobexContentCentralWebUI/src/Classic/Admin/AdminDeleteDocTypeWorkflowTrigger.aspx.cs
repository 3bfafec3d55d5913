/*
 * Shows a confirmation page for deleting the workflow trigger named by the "id" query string.
 * OnInit loads the trigger into the Trigger field, or redirects to the trigger list. OnLoad shows
 * the trigger's name, description, catalog, doc type, type, subtype and HTML details. It blocks
 * deletion when the trigger is linked to a rule, or otherwise when DisableUIEdit is set.
 * Confirming deletes and saves the trigger, then returns to the trigger list.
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
    public partial class AdminDeleteDocTypeWorkflowTrigger : Dravobex.ContentCentral.WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
	{
		#region Private Variables

		/// <summary>
		/// Shared by OnInit, OnLoad and the confirm handler; OnInit's redirect guarantees it is
		/// loaded before the others read it.
		/// </summary>
		WorkflowTrigger Trigger = new WorkflowTrigger();

		#endregion		

		#region Page Events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            string passedTriggerId = Request.QueryString["id"];

            if (passedTriggerId == null || !Trigger.LoadByPrimaryKey(new Guid(passedTriggerId)))
            {
                RemoveSessionParms();
                // Ends the response, so no later page events run for a missing or unknown trigger.
                Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelName.Text = Trigger.Name;

            // The description row is hidden rather than left blank when there is no description.
            if (string.IsNullOrEmpty(Trigger.Description))
                trDescription.Visible = false;
            else
                labelDescription.Text = Trigger.Description;

            // Unlike the action and rule pages, the catalog and doc type are always read through
            // the trigger's doc type, with no "SR_NA" fallback.
            labelCatalogName.Text = Trigger.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;

            labelDocType.Text = Trigger.UpToDocTypeByDocTypeId.Name;

            labelTriggerType.Text = Trigger.Type;

            labelTriggerSubType.Text = Trigger.SubType;

            // GetHtmlBasedDetails returns markup, which the Label renders as HTML; an empty result
            // shows the localized "SR_NA" text instead.
            string details = Trigger.ActiveTriggerType.GetHtmlBasedDetails();

            if (string.IsNullOrEmpty(details))
                labelTriggerDetails.Text = GetLocalResourceObject("SR_NA").ToString();
            else
                labelTriggerDetails.Text = Trigger.ActiveTriggerType.GetHtmlBasedDetails();

            // The else-if means only the first matching reason is shown. A rule association wins
            // over the system flag, so a linked system trigger shows SR_AssociatedWithRule.
            if (Trigger.WorkflowRuleTriggerCollectionByWorkflowTriggerId.Count > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDelete").ToString();
                labelError.Text = GetLocalResourceObject("SR_AssociatedWithRule").ToString();
                panelError.Visible = true;

                // Enable the back button, and disable the confirmation buttons
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
            }
            else if (Trigger.DisableUIEdit.Value)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDelete").ToString();
                labelError.Text = GetLocalResourceObject("SR_IsSystem").ToString();
                panelError.Visible = true;

                // Enable the back button, and disable the confirmation buttons
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
            }
        }
		#endregion
		
        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // The trigger is flagged for deletion and then removed from storage by Save.
            Trigger.MarkAsDeleted();
            Trigger.Save();
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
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
            // Cancel and back both return to the trigger list without changing anything.
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowTriggers.aspx");
        }
    }
}
