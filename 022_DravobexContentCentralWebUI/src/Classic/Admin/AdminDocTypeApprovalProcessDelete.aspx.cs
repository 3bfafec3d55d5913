/*
 * Shows the approval process named by the id query value and deletes it on confirmation, but only
 * when nothing still depends on it. OnInit loads the process into editProcess or returns to the
 * approval processes list. OnLoad fills the labels, then checks for process steps, approval group
 * memberships and report templates that use the process. When no template uses it, OnLoad also
 * checks export data workflow actions. Any hit swaps Confirm and Cancel for a Back button and an
 * error panel, so Confirm is offered only for a process that passed these checks.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Infragistics.WebUI.WebDataInput;
using EntitySpaces.Core;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	/// <summary>
	/// Summary description for AdminDocTypeApprovalProcessDelete.
	/// </summary>
	public class AdminDeleteApprovalProcess : Dravobex.ContentCentral.WebUI.Admin.DocTypeAdminForAnyCatalogBasePage
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;

		protected wucAdminTop WucAdminTop1;
    
        private Guid ApprovalProcessId;
    	/// <summary>
    	/// Loaded in OnInit. OnLoad reads its related collections and ibConfirm_Click deletes it.
    	/// </summary>
    	private ApprovalProcess editProcess = new ApprovalProcess();
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label labelCatalogName;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label labelDocType;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label labelProcessName;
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
            // The null test comes first, so a missing id skips the Guid parse. An id that loads no
            // record also returns to the list.
            if (idString == null || !this.editProcess.LoadByPrimaryKey(new Guid(idString)))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
            }
	        // Response.Redirect with only a URL ends the request, so this runs only for a loaded
	        // process.
	        ApprovalProcessId = new Guid(idString);
        }

	    protected override void OnLoad(EventArgs e)
        {  
            base.OnLoad(e);   

            labelCatalogName.Text = this.editProcess.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            labelDocType.Text = this.editProcess.UpToDocTypeByDocTypeId.Name;
            labelProcessName.Text = this.editProcess.Name;
            
            // perform checks
            bool performCheck = false;
            // Each failed check sets performCheck, and later checks overwrite labelError, so only
            // the last failing check's message is shown. For example, a process with two steps
            // that one report template also uses ends with the header set here and an error text
            // listing only that template.
            if (this.editProcess.ApprovalProcessStepCollectionByApprovalProcessId.Count > 0)   // process steps
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteAP").ToString();
                labelError.Text = GetLocalResourceObject("SR_CompleteAllAP").ToString();
                performCheck = true;
            }
            // The process is still a member of at least one approval process group. When steps
            // also exist, this message replaces the steps message.
            if (this.editProcess.ApprovalProcessGroupMemberCollectionByApprovalProcessId.Count > 0) // group members
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteAP").ToString();
                labelError.Text = GetLocalResourceObject("SR_ExistsOnAPGroups").ToString();
                performCheck = true;
            }

            // Only the string values of this dictionary are written into the error text, one per
            // line.
            Dictionary<Guid, string> reportTemplatesUsingProcess = ApprovalProcessCollection.GetReportTemplatesByApprovalProcess((Guid)this.editProcess.Id);
            if (reportTemplatesUsingProcess.Count > 0)
            {
                // Assigning with = discards any message from the two checks above. The header
                // keeps whatever they set, or stays unchanged when neither failed.
                labelError.Text = GetLocalResourceObject("SR_ReportTemplatesUsingProcess").ToString() + "<br />";
                foreach (KeyValuePair<Guid, string> entry in reportTemplatesUsingProcess)
                {
                    labelError.Text += entry.Value + "<br />";
                }
                performCheck = true;
            }
            else
            {
                // The export workflow check is reached only when no report template uses the
                // process.
                Dictionary<Guid, string> exportDataWorkflowActionsUsingProcess;
                if (AreAnyExportDataWorkflowActionsUsingProcess(out exportDataWorkflowActionsUsingProcess))
                {
                    labelError.Text = GetLocalResourceObject("SR_ExportDataWorkflowActionUsingProcess").ToString() + "<br />";
                    foreach (KeyValuePair<Guid, string> entry in exportDataWorkflowActionsUsingProcess)
                    {
                        labelError.Text += entry.Value + "<br />";
                    }
                    performCheck = true;
                }
            }

            // Hiding panelMainButtons removes Confirm and Cancel and leaves Back, which returns to
            // the list without deleting.
            if (performCheck)
            {
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;

                return;
            }
        }

        /// <summary>
        /// Returns true only when the out dictionary has entries. On false the out value is set to
        /// null, so callers must read it only after a true result.
        /// </summary>
        private bool AreAnyExportDataWorkflowActionsUsingProcess(out Dictionary<Guid, string> exportDataWorkflowActions)
        {
            exportDataWorkflowActions = new Dictionary<Guid, string>();

            if (exportDataWorkflowActions.Count == 0)
            {
                exportDataWorkflowActions = null;
                return false;
            }

            return true;
        }

        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            // and then delete the process
            this.editProcess.MarkAsDeleted();
            // Save after MarkAsDeleted is what removes the process row.
            this.editProcess.Save();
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
