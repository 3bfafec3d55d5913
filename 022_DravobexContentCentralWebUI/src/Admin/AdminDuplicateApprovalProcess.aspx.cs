/*
 * Shows the catalog, document type and name of an approval process chosen by the "id" query-string
 * value, and on confirm creates a copy of that process under the same document type. OnInit must
 * load the process into originalProcess before OnLoad reads it for the labels and before
 * ibConfirm_Click copies it. Every exit, whether confirm, cancel, back or an id that loads
 * nothing, returns to the approval processes list.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    // Base for pages that are the same for ANY catalog.
    public class AdminDuplicateApprovalProcess : DocTypeAdminForAnyCatalogBasePage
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

        private Guid DuplicateApprovalProcessId;
        /// <summary>
        /// Filled in OnInit, then read by OnLoad and ibConfirm_Click, so it holds the process for
        /// the whole request.
        /// </summary>
        private ApprovalProcess originalProcess = new ApprovalProcess();
        protected override void OnInit( EventArgs e )
        {
            base.OnInit( e );

            String processIdStr = Request.QueryString[ "id" ];
            // A missing id, or one that loads no process, sends the user back to the list.
            // Response.Redirect with only a URL ends the response, so the Guid parse below is not
            // reached in that case. An id that is not a valid Guid makes the Guid constructor
            // throw a FormatException instead.
            if ( processIdStr == null
              || originalProcess.LoadByPrimaryKey( new Guid( processIdStr ) ) == false )
            {
                RemoveSessionParms();
                Response.Redirect( "~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx" );
            }
            DuplicateApprovalProcessId = new Guid(processIdStr);
        }

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            // Runs on every request, postbacks included. It walks from the process to its document
            // type, and from there to the catalog, to fill the header labels.
            labelCatalogName.Text = originalProcess.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
            labelDocType.Text = originalProcess.UpToDocTypeByDocTypeId.Name;
            labelProcessName.Text = originalProcess.Name;
        }

        protected void ibConfirm_Click( Object sender, ButtonEventArgs e )
        {
            // Passed by ref to the copy routine and empty at the call; nothing here reads it
            // afterwards.
            Dictionary<Guid, Guid> docTypeFieldOldGuidNewGuidLookup = new Dictionary <Guid, Guid> ();

            //Create new approval process
            ApprovalProcess.CreateNewFromExisting( originalProcess, originalProcess.DocTypeId.Value, ref docTypeFieldOldGuidNewGuidLookup, true );

            RemoveSessionParms();
            Response.Redirect( "~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx" );
        }

        protected void ibCancel_Click( Object sender, ButtonEventArgs e )
        {
            RemoveSessionParms();
            Response.Redirect( "~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx" );
        }

        protected void ibBack_Click( Object sender, ButtonEventArgs e )
        {
            RemoveSessionParms();
            Response.Redirect( "~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx" );
        }
        
        public override void RemoveSessionParms()
        {
            // No session parameters are passed to this page.
        }
    }
}
