/*
 * Confirms and deletes one approval process named by the "id" query value. OnInit loads the record
 * into editProcess or sends the user back to the approval-process list. OnLoad fills the catalog,
 * document-type and process-name labels, then checks for steps, group members, report templates
 * and export workflow actions. If any check matches, the error panel and Back button replace the
 * Confirm/Cancel buttons, so Confirm cannot be clicked. Confirm deletes through MarkAsDeleted then
 * Save, and every button ends with a redirect to the same list page.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Infragistics.WebUI.WebDataInput;
using EntitySpaces.Core;

using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Label = System.Web.UI.WebControls.Label;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteApprovalProcess : DocTypeAdminForAnyCatalogBasePage
    {
        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label6;
        protected Label labelCatalogName;
        protected Label Label2;
        protected Label labelDocType;
        protected Label Label1;
        protected Label labelProcessName;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        private Guid ApprovalProcessId;
        /// <summary>
        /// Filled by LoadByPrimaryKey in OnInit; OnLoad reads it for display and checks, and
        /// ibConfirm_Click deletes this same instance.
        /// </summary>
        private ApprovalProcess editProcess = new ApprovalProcess();

        #region General Stuff (Page Load)

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Getting values passed from another page.
            string id = Request.QueryString["id"];
            // The null test runs first because new Guid throws FormatException on a value that is
            // not a GUID. A missing id or an id with no matching row redirects, and the
            // one-argument Response.Redirect ends the response, so the assignment below runs only
            // for a loaded record.
            if (id == null || !editProcess.LoadByPrimaryKey(new Guid(id)))
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
            }
            ApprovalProcessId = new Guid(id);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // HtmlEncode keeps names containing characters such as < or & from being read as
            // markup by the Label.
            labelCatalogName.Text = System.Web.HttpUtility.HtmlEncode(editProcess.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name);
            labelDocType.Text = System.Web.HttpUtility.HtmlEncode(editProcess.UpToDocTypeByDocTypeId.Name);
            labelProcessName.Text = System.Web.HttpUtility.HtmlEncode(editProcess.Name);

            // Set to true by any check that blocks deletion; only the panel swap at the end reads
            // it.
            bool passwordProblem = false;

			// Cannot delete an approval process if there are any steps.
            
			if (editProcess.ApprovalProcessStepCollectionByApprovalProcessId.Count > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteAP").ToString();
                labelError.Text = GetLocalResourceObject("SR_CompleteAllAP").ToString();

				passwordProblem = true;
            }
            // Runs even when the step check matched, and its text then replaces the step message,
            // so with both present only the group-member message shows.
            if (editProcess.ApprovalProcessGroupMemberCollectionByApprovalProcessId.Count > 0)
            {
                labelHeader.Text = GetLocalResourceObject("SR_CannotDeleteAP").ToString();
                labelError.Text = GetLocalResourceObject("SR_ExistsOnAPGroups").ToString();

				passwordProblem = true;
            }

            // Cannot delete an approval process if there are any report templates using it.
            var reportTemplates = ApprovalProcessCollection.GetReportTemplatesByApprovalProcess(editProcess.Id.Value);
            // The plain assignment drops any step or group-member message set above and starts a
            // list: the resource text, then each encoded template name on its own line, so
            // templates X and Y give the text, X and Y separated by <br /> tags. labelHeader keeps
            // whatever it held before.
            if (reportTemplates.Count > 0)
            {
                labelError.Text = GetLocalResourceObject("SR_ReportTemplatesUsingProcess").ToString() + "<br />";
                foreach (var value in reportTemplates)
                {
                    labelError.Text += System.Web.HttpUtility.HtmlEncode(value.Value) + "<br />";
                }
                passwordProblem = true;
            }
            // Cannot delete an approval process used by any export data workflow actions
            else
            {
                Dictionary<Guid, string> exportDataWorkflowActions;
                // Checked only when no report template uses the process, so at most one of the two
                // name lists is shown.
                if(AreAnyExportDataWorkflowActionsUsingProcess(out exportDataWorkflowActions))
                {
                    labelError.Text = GetLocalResourceObject("SR_ExportDataWorkflowActionUsingProcess").ToString() + "<br />";
                    foreach (var value in exportDataWorkflowActions)
                    {
                        labelError.Text += System.Web.HttpUtility.HtmlEncode(value.Value) + "<br />";
                    }
                    passwordProblem = true;
                }
            }

            // Hiding Confirm/Cancel and showing the Back button is what stops a blocked delete;
            // ibConfirm_Click repeats none of the checks.
            if (passwordProblem)
            {
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
            }
        }

        private bool AreAnyExportDataWorkflowActionsUsingProcess(out Dictionary<Guid, string> exportDataWorkflowActions)
        {
            exportDataWorkflowActions = new Dictionary<Guid, string>();
            if (exportDataWorkflowActions.Count == 0)
            {
                exportDataWorkflowActions = null;
                return false;
            }
            else
            {
                return true;
            }
        }

        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            // MarkAsDeleted only flags the entity; the Save call that follows writes the delete.
            editProcess.MarkAsDeleted();
            editProcess.Save();

            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }


        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }

        /// <summary>
        /// Empty override: every exit path calls it, but this page clears nothing.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
        #endregion
	}
}
