/*
 * Shows the catalog, document type and name of the approval process group named by the id query
 * value, and deletes that group when the user confirms. OnInit loads the group into
 * editProcessGroup. If the id is absent or matches no record, it sends the browser back to the
 * approval processes list. OnLoad fills the labels from the loaded group. Each button handler
 * returns to the same list, and Confirm deletes the group first.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Net.Mail;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Infragistics.WebUI.WebDataInput;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Licensing;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	/// <summary>
	/// Summary description for AdminApprovalProcessGroupDelete.
	/// </summary>
    public class AdminDeleteApprovalProcessGroup : Dravobex.ContentCentral.WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
    {
		protected System.Web.UI.HtmlControls.HtmlForm form1;

		protected wucAdminTop WucAdminTop1;
    
        private Guid ApprovalProcessGroupId;
    	/// <summary>
    	/// Filled by LoadByPrimaryKey in OnInit, then read by OnLoad and ibConfirm_Click, so it
    	/// must be loaded before either of them runs.
    	/// </summary>
    	private ApprovalProcessGroup editProcessGroup = new ApprovalProcessGroup();
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label labelCatalogName;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label labelDocType;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label labelGroupName;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;
 
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);  

            string idString = Request.QueryString["id"];
            // The null test comes first, so a request without an id never reaches the Guid parse.
            // An id that loads no record also leads to the redirect.
            if (idString == null || !this.editProcessGroup.LoadByPrimaryKey(new Guid(idString)))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
            }
	        // Response.Redirect with only a URL ends the request, so this line is reached only
	        // when the group loaded.
	        ApprovalProcessGroupId = new Guid(idString);
        }

	    protected override void OnLoad(EventArgs e)
        {  
            base.OnLoad(e);   

            // Walks from the group to its document type and then to that type's catalog, all
            // through the record loaded in OnInit.
            labelCatalogName.Text = this.editProcessGroup.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            labelDocType.Text = this.editProcessGroup.UpToDocTypeByDocTypeId.Name;
            labelGroupName.Text = this.editProcessGroup.Name;
        }

        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            // and then delete the process group
            this.editProcessGroup.MarkAsDeleted();
            // MarkAsDeleted only flags the entity; this Save is what removes the row.
            this.editProcessGroup.Save();
            // RemoveSessionParms is empty on this page, so only the redirect that follows has an
            // effect.
            RemoveSessionParms();
            this.Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            this.Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }
        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
		}

        /// <summary>
        /// Since this is not a Modal Dialog we don't need to remove any session vars.
        /// </summary>
        public override void RemoveSessionParms()
        {
            // Intentionally left blank.
        }
	}
}
