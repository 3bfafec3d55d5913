/*
 * Shows an existing approval process, chosen by the "id" query-string value, with its catalog and
 * document type, and on confirmation creates a copy of it under the same document type. OnInit
 * loads the process into originalProcess, OnLoad fills the labels from it, and every button ends
 * by redirecting to the approval-process list. An id that is missing or matches no process is sent
 * back to that list before the page body runs.
 */
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using System.Collections.Generic;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin {
    public class AdminDuplicateApprovalProcess : DocTypeAdminForAnyCatalogBasePage {

        /// <summary>
        /// Loaded in OnInit; OnLoad and ibConfirm_Click read it afterwards, so it must be filled
        /// before either of them runs.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.ApprovalProcess originalProcess =
            new Dravobex.ContentCentral.BusinessObjects.ApprovalProcess();
        private Guid DuplicateApprovalProcessId;

        protected HtmlForm form1;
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

        protected override void OnInit(EventArgs e) {
            base.OnInit(e);

            string processId = Request.QueryString["id"];

            // A well-formed id that matches no record makes LoadByPrimaryKey return false and
            // redirects; new Guid throws FormatException for a value that is not a GUID string.
            // Response.Redirect(string) ends the request, so the lines below run only after a
            // successful load.
            if (processId == null || !originalProcess.LoadByPrimaryKey(new Guid(processId))) {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
            }

            DuplicateApprovalProcessId = new Guid(processId);
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // Runs on every request, postbacks included, going from the process to its document
            // type and then to that type's catalog.
            labelCatalogName.Text = originalProcess.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            labelDocType.Text = originalProcess.UpToDocTypeByDocTypeId.Name;
            labelProcessName.Text = originalProcess.Name;
        }

        protected void ibConfirm_Click(object sender, ButtonEventArgs e) {
            Dictionary<Guid, Guid> idRemappings = new Dictionary<Guid, Guid>();

            // The remapping dictionary starts empty for each copy; DocTypeId.Value throws
            // InvalidOperationException if the loaded process has no document type.
            ApprovalProcess.CreateNewFromExisting(originalProcess, originalProcess.DocTypeId.Value,
                ref idRemappings, true);

            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e) {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e) {
            RemoveSessionParms();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
        }

        public override void RemoveSessionParms() {

        }
    }
}
