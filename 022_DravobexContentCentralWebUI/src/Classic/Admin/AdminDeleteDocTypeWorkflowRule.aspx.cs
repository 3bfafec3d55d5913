/*
 * Shows a confirmation page for deleting the workflow rule named by the "id" query string. OnInit
 * loads the rule into the Rule field, or redirects to the rule list when the id is missing or
 * matches nothing. OnLoad shows the rule's name, description, catalog and doc type. It hides the
 * confirm and cancel buttons behind a back button when DisableUIEdit is set. Confirming deletes
 * and saves the rule, then returns to the rule list.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeleteDocTypeWorkflowRule : Dravobex.ContentCentral.WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
	{
		#region Private Variables

		/// <summary>
		/// Loaded in OnInit and used by OnLoad and the confirm handler in the same request.
		/// </summary>
		WorkflowRule Rule = new WorkflowRule();

		#endregion
		
		#region Page Events

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            string passedRuleId = Request.QueryString["id"];

            if (passedRuleId == null || !Rule.LoadByPrimaryKey(new Guid(passedRuleId)))
            {
                RemoveSessionParms();
                // The redirect ends the response, so OnLoad only runs once a rule has been loaded.
                Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelRuleName.Text = Rule.Name;

            // With no description, the description row is hidden entirely.
            if (!string.IsNullOrEmpty(Rule.Description))
                labelRuleDescription.Text = Rule.Description;
            else
                trRuleDescription.Visible = false;

            // Catalog and doc type both come from the rule's doc type; a rule without one shows
            // the localized "SR_NA" text in both labels.
            if (Rule.DocTypeId.HasValue)
            {
                labelCatalogName.Text = Rule.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                labelDocType.Text = Rule.UpToDocTypeByDocTypeId.Name;
            }
            else
            {
                labelCatalogName.Text = GetLocalResourceObject("SR_NA").ToString();
                labelDocType.Text = GetLocalResourceObject("SR_NA").ToString();
            }

            // The only blocking check on this page is DisableUIEdit; there is no check for
            // associations with other records here.
            if (Rule.DisableUIEdit.Value)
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
            // Deletion is persisted by Save; MarkAsDeleted alone changes nothing stored.
            Rule.MarkAsDeleted();
            Rule.Save();
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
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
            // Cancel and back only return to the rule list.
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/Workflow/AdminDocTypeWorkflowRules.aspx");
        }
    }
}
