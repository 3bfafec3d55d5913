/*
 * Shows a confirmation page for deleting one external data source chosen by the id query
 * parameter, and redirects to the data source list when the id is missing or matches no record.
 * OnLoad loads the record on every request. In a postback the confirm handler runs after OnLoad,
 * so it deletes the instance loaded in that same request. If any workflow action uses a lookup of
 * this source, the confirm and cancel buttons give way to a back button, and the blocking actions
 * are listed under an error message.
 */
using System;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteExternalDataSource : AdminBasePage
    {
		// == CONTROLS ============================================================================

        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label uxName;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label uxDescription;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected WebImageButton uxConfirm;
        protected WebImageButton uxCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected WebImageButton uxBack;

        /// <summary>
        /// A new instance is created for each request; it holds data only after LoadByPrimaryKey
        /// succeeds in OnLoad.
        /// </summary>
        ExternalDataSource _deleteItem = new ExternalDataSource();

		// == EVENTS ==============================================================================

        protected override void OnInit(EventArgs e)
        {
            PagePermissionType = AdminPermission.PermissionType.ExternalDataSources;
            base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (Request.QueryString["id"] == null ||
                _deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"])) == false)
            {
                // Response.Redirect ends the request here, so the label code below only runs with
                // a loaded record.
                Response.Redirect("~/Admin/AdminExternalDataSources.aspx");
            }

            uxName.Text = _deleteItem.Name;
            uxDescription.Text = _deleteItem.Description;

			// Collects every blocking action name, each prefixed by a line break: actions A and B
			// give "<br />A<br />B", so each name sits on its own line under the localized
			// message.
			string workflowActionNames = string.Empty;

            // the data source cannot be deleted while workflow actions use one of its lookups
            foreach (var fieldLookup in _deleteItem.DocTypeFieldExternalLookupCollectionByExternalDataSourceId)
            {
                if (fieldLookup.WorkflowActionCollectionByDocTypeFieldExternalLookupId.HasData)
                {
                    foreach (var workflowAction in fieldLookup.WorkflowActionCollectionByDocTypeFieldExternalLookupId)
                    {
                        workflowActionNames += "<br />" + workflowAction.Name;
                    }
                }
            }

            if (!string.IsNullOrEmpty(workflowActionNames))
            {
                // Hiding the main buttons removes the confirm button, so the delete can't be
                // started from this page while any action still uses the source.
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;
                this.panelError.Visible = true;
                this.labelError.Text = GetLocalResourceObject("SR_OneOrMoreWorkflowActionsUseThisDataSource").ToString() + workflowActionNames;
            }
        }
        

		/// <summary>
		/// This page keeps nothing in session, so the override has nothing to clear.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}

		// == CONTROL EVENTS AND ASSOCIATED METHODS =======================================

		protected void uxConfirm_Click(object sender, ButtonEventArgs e)
		{
            _deleteItem.MarkAsDeleted();
            _deleteItem.Save();
            Response.Redirect("~/Admin/AdminExternalDataSources.aspx");
		}

        protected void uxCancel_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminExternalDataSources.aspx");
        }
        
        protected void uxBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/AdminExternalDataSources.aspx");
        }
    }
}
