/*
 * Confirms deletion of one external data source given by the id query string, and blocks it while
 * workflow actions still use the source. On every request the source is loaded, its name and
 * description shown, and each external lookup field tied to it is checked for workflow actions. If
 * any are found, their names are listed in the error panel and the confirm and cancel buttons are
 * hidden. Confirm marks the loaded source deleted and saves it, and every exit returns to the data
 * source list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminDeleteExternalDataSource : AdminBasePage
    {
        private ExternalDataSource _deleteItem = new ExternalDataSource();

        #region event handlers

        #region page init/load

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.ExternalDataSources;
            base.OnInit(e);
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // make sure this page is trying to delete a valid datasource
            if ((Request.QueryString["id"] == null) ||
              (!_deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"]))))
            {
                // Response.Redirect ends the response, so nothing below runs for a missing or
                // unknown id.
                Response.Redirect("~/Classic/Admin/AdminExternalDataSources.aspx");
            }

            uxName.Text = _deleteItem.Name;
            uxDescription.Text = _deleteItem.Description;

            // Stays empty when no workflow action is found, and the IsNullOrEmpty check below
            // depends on that.
            string sWorkflowActions = string.Empty;

            // collect the workflow actions that use this data source
            // for external lookup
            foreach (DocTypeFieldExternalLookup docFeildExternalLookup in _deleteItem.DocTypeFieldExternalLookupCollectionByExternalDataSourceId)
            {
                if (docFeildExternalLookup.WorkflowActionCollectionByDocTypeFieldExternalLookupId.HasData)
                {
                    // Each name gets a leading line break, so actions A and B give "<br />A<br
                    // />B", and each name starts its own line after the resource message.
                    foreach (WorkflowAction action in docFeildExternalLookup.WorkflowActionCollectionByDocTypeFieldExternalLookupId)
                    {
                        // error message string
                        sWorkflowActions = sWorkflowActions + "<br />" + action.Name;
                    }
                }
            }

            if (!String.IsNullOrEmpty(sWorkflowActions))
            {
                // hide the main panel, show the error panel
                panelMainButtons.Visible = false;
                // With the main buttons hidden, back is the only button left on the page.
                panelBackButton.Visible = true;
                panelError.Visible = true;
                labelError.Text = GetLocalResourceObject("SR_OneOrMoreWorkflowActionsUseThisDataSource").ToString() + sWorkflowActions;
            }
           
        }
        public override void RemoveSessionParms()
        {
        }
        #endregion


        #region confirm button clicked
        protected void uxConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // The source was loaded by OnLoad earlier in this same postback.
            _deleteItem.MarkAsDeleted();
            _deleteItem.Save();

            Response.Redirect("~/Classic/Admin/AdminExternalDataSources.aspx");
        }
        #endregion

        #region cancel button clicked
        protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminExternalDataSources.aspx");
        }
        #endregion

        #region back button clicked
        protected void uxBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/AdminExternalDataSources.aspx");
        }
        #endregion

        #endregion
    }
}
