/*
 * Confirmation page for deleting a document type whose id is passed in session. OnInit reads that
 * id and loads the type, and it redirects to the document type list when no row matches. OnLoad
 * shows the catalog and type details and decides whether deletion may go ahead. The catalog's
 * default type, or a type that still has documents, gets an error and only a Back button;
 * otherwise the page lists the packet templates whose primary type is this one. Confirm deletes
 * the type under a filing lock and inside a transaction, and every exit clears the session id
 * before redirecting to the list.
 */
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using System;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class AdminDeleteDocType : AdminBasePage
    {
        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label2;
        protected Label labelCatalogName;
        protected HtmlTableRow trCatalogDescription;
        protected Label Label7;
        protected Label labelCatalogDescription;
        protected Label Label3;
        protected Label labelDocType;
        protected HtmlTableRow trDocTypeDescription;
        protected Label Label5;
        protected Label labelDocTypeDescription;
        protected Panel panelWarningPacketTemplates;
        protected Label labelWarningPacketTemplates;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        /// <summary>
        /// Filled by LoadByPrimaryKey in OnInit and reused by OnLoad and ibConfirm_Click, because
        /// ASP.NET runs OnInit and OnLoad before postback click handlers on every request.
        /// </summary>
        private DocType editDocType = new DocType();
        /// <summary>
        /// Id of the type to delete, read from session; it stays Guid.Empty when the session entry
        /// is absent.
        /// </summary>
        private Guid editDocTypeId = Guid.Empty;

        protected override void OnInit(EventArgs e)
        {
            // Set before calling the base so the required permission is already in place when
            // base.OnInit runs.
            this.PagePermissionType = AdminPermission.PermissionType.Catalogs;
            base.OnInit(e);
            // The session value is stored as a string, and new Guid throws FormatException if it
            // is not a GUID.
            if (Session["parmAdminCatalogs_DocTypeId_string"] != null)
            {
                editDocTypeId = new Guid((string)Session["parmAdminCatalogs_DocTypeId_string"]);
            }
            else
            {
                return;
            }
            // Response.Redirect ends the request, so nothing further runs when no matching row
            // exists.
            if (editDocType.LoadByPrimaryKey(editDocTypeId) == false)
            {
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }
        }
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //Set Catalog, DocType and DocType Description
            labelCatalogName.Text = editDocType.UpToCatalogByCatalogId.Name;
            // Description rows are hidden, not left blank, when the text is null or empty.
            if (String.IsNullOrEmpty(editDocType.UpToCatalogByCatalogId.Description) == false)
            {
                labelCatalogDescription.Text = editDocType.UpToCatalogByCatalogId.Description;
            }
            else
            {
                trCatalogDescription.Visible = false;
            }
            labelDocType.Text = editDocType.Name;
            if (String.IsNullOrEmpty(editDocType.Description) == false)
            {
                labelDocTypeDescription.Text = editDocType.Description;
            }
            else
            {
                trDocTypeDescription.Visible = false;
            }
            // If default doc, set error and quit
            if (editDocType.Id.Value == editDocType.UpToCatalogByCatalogId.DefaultDocTypeId.Value)
            {
                labelError.Text = GetLocalResourceObject("SR_CannotDeleteDefault").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
            // Check for existance of documents
            if (editDocType.GetDocumentCountForDocType() > 0)
			{
				labelError.Text = GetLocalResourceObject("SR_RemoveDocs").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
			}
            //get packet templates to be deleted
            System.Collections.Generic.List<string> packetTemplates = new System.Collections.Generic.List<string>();
            // These names are gathered only to build the warning; the confirm handler itself
            // deletes just the type and its integration records.
            foreach (PacketTemplate pt in editDocType.PacketTemplateCollectionByPrimaryDocTypeId)
            {
                packetTemplates.Add(pt.Name);
            }
            //show templates to be deleted
            if (packetTemplates.Count > 0)
            {
                panelWarningPacketTemplates.Visible = true;
                foreach (string templateName in packetTemplates)
                {
                    // Adds a separator before every name except the first. Example: templates A
                    // and B give "A, B", and the step after the loop prefixes the localized
                    // warning and a line break, giving "warning<br />A, B".
                    if (!string.IsNullOrEmpty(labelWarningPacketTemplates.Text))
                    {
                        labelWarningPacketTemplates.Text += ", ";
                    }
                    labelWarningPacketTemplates.Text += templateName;
                }
                labelWarningPacketTemplates.Text = GetLocalResourceObject("SR_PacketsWillBeRemoved").ToString() + "<br />" + labelWarningPacketTemplates.Text;
            }
        }
        protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Delete DocType
            using (FilingConfigurationLock.Acquire(editDocTypeId))
            {
                using (DatabaseTransactionScope transactionScope = new DatabaseTransactionScope())
                {
                    this.editDocType.DeleteAllIntegrationRecordsRelatedToDocType();

                    this.editDocType.MarkAsDeleted();
                    this.editDocType.Save();

                    transactionScope.Complete();
                }
            }
            // Manage Session, then redirect
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Manage Session, then redirect
            RemoveSessionParms();   
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }
        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Manage Session, then redirect
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }

        /// <summary>
        /// Clears the one session key this page reads, so a later visit can't pick up a stale type
        /// id.
        /// </summary>
        public override void RemoveSessionParms()
        {
            Session.Remove("parmAdminCatalogs_DocTypeId_string");
        }
    }
}
