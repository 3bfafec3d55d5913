/*
 * Confirms and deletes one approval process group named by the "id" query value. OnInit loads the
 * group into editProcessGroup or redirects to the approval-process list. OnLoad shows the group's
 * catalog, document type and name, all HTML-encoded. No checks run before deletion, and nothing
 * here hides the Confirm button. Confirm deletes through MarkAsDeleted and Save before
 * redirecting; Cancel and Back only redirect.
 */
using System;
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
    public class AdminDeleteApprovalProcessGroup : DocTypeAdminForAnyCatalogBasePage
    {
        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label6;
        protected Label labelCatalogName;
        protected Label Label2;
        protected Label labelDocType;
        protected Label Label1;
        protected Label labelGroupName;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        private Guid ApprovalProcessGroupId;
        private ApprovalProcessGroup editProcessGroup = new ApprovalProcessGroup();

        # region General Stuff (Page Load)

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // Getting values passed from another page.
            string id = Request.QueryString["id"];
            // A missing id, or one with no matching row, sends the user back, and the
            // single-argument Redirect ends the response, so the id below is parsed only after a
            // successful load. A value that is not a GUID throws from new Guid instead.
            if (id == null || !editProcessGroup.LoadByPrimaryKey(new Guid(id)))
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypeApprovalProcesses.aspx");
            }
            ApprovalProcessGroupId = new Guid(id);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // UpToDocTypeByDocTypeId and UpToCatalogByCatalogId walk from the group to its
            // document type and catalog for display.
            labelCatalogName.Text = System.Web.HttpUtility.HtmlEncode(editProcessGroup.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name);
            labelDocType.Text = System.Web.HttpUtility.HtmlEncode(editProcessGroup.UpToDocTypeByDocTypeId.Name);
            labelGroupName.Text = System.Web.HttpUtility.HtmlEncode(editProcessGroup.Name);
        }

        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            // The entity is only flagged here; the Save call writes the delete.
            editProcessGroup.MarkAsDeleted();
            editProcessGroup.Save();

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
        /// Empty override: called before each redirect, but this page clears nothing.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }
        #endregion		
	}
}
