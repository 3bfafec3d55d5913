/*
 * Confirms and deletes a catalog whose id arrives in the session value
 * parmAdminCatalogs_CatalogId_string. OnInit sets the Catalogs permission and loads the catalog,
 * or redirects to the document-type list when the session value is absent. OnLoad shows the name
 * and description and blocks deletion if any document type in the catalog has documents. Otherwise
 * it warns about the packet templates whose primary document type belongs to the catalog. Confirm
 * deletes via MarkAsDeleted and Save; every button then clears session parameters and returns to
 * the document-type list.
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
	public class AdminDeleteCatalog : AdminBasePage
	{
        protected wucAdminTop WucAdminTop1;
        protected Label labelHeader;
        protected Label Label2;
        protected Label labelCatalogName;
        protected HtmlTableRow trCatalogDescription;
        protected Label Label7;
        protected Label labelCatalogDescription;
        protected Panel panelWarningPacketTemplates;
        protected Label labelWarningPacketTemplates;
        protected Panel panelError;
        protected Label labelError;
        protected Panel panelMainButtons;
        protected WebImageButton ibConfirm;
        protected WebImageButton ibCancel;
        protected Panel panelBackButton;
        protected WebImageButton ibBack;

        Catalog editCatalog = new Catalog();
        #region General Stuff (Page Load)

        protected override void OnInit(EventArgs e)
        {
            // Assigned before base.OnInit so it is already in place while the base page
            // initializes.
            this.PagePermissionType = AdminPermission.PermissionType.Catalogs;
            base.OnInit(e);

            // Getting values passed from another page.
            object id = Session["parmAdminCatalogs_CatalogId_string"];

            if (id != null)
            {
                // The session value must be a string holding a GUID: any other type fails the
                // cast, and a badly formed string throws from new Guid.
                Guid catalogId = new Guid((string) id);
                editCatalog.LoadByPrimaryKey(catalogId);
            }
            else
            {
                Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            labelCatalogName.Text = System.Web.HttpUtility.HtmlEncode(editCatalog.Name);
            // A null or empty description hides the whole description row rather than showing a
            // blank one.
            if (!string.IsNullOrEmpty(editCatalog.Description))
                labelCatalogDescription.Text = System.Web.HttpUtility.HtmlEncode(editCatalog.Description);
            else
                trCatalogDescription.Visible = false;

            // Cannot delete a catalog that has documents.
            foreach (DocType docType in editCatalog.DocTypeCollectionByCatalogId)
            {
                // The first document type that has a document stops the scan. The return also
                // skips the packet-template warning, because deletion is not offered.
                if (docType.GetDocumentCountForDocType() > 0)
                {
                    labelError.Text = GetLocalResourceObject("SR_HasDocs").ToString();
                    panelError.Visible = true;
                    panelMainButtons.Visible = false;
                    panelBackButton.Visible = true;
					
					return;
                }
            }

			// Add a warning about packet templates that will be lost if this catalog is deleted.

	        var addedPacketTemplates = new List<string>();

            // Names are gathered across all document types in collection order, and duplicates are
            // kept.
            foreach (DocType docType in editCatalog.DocTypeCollectionByCatalogId)
            {
            	foreach (PacketTemplate packetTemplate in docType.PacketTemplateCollectionByPrimaryDocTypeId)
				{
					addedPacketTemplates.Add(packetTemplate.Name);
				}
            }

			if (addedPacketTemplates.Count > 0)
			{
				panelWarningPacketTemplates.Visible = true;
				
				foreach (string packetTemplateName in addedPacketTemplates)
				{
					// Joins the names with commas: for templates A and B the label reads A, B.
					if (!string.IsNullOrEmpty(labelWarningPacketTemplates.Text)) labelWarningPacketTemplates.Text += ", ";
					labelWarningPacketTemplates.Text += System.Web.HttpUtility.HtmlEncode(packetTemplateName);
				}
				
			}
        	// The resource text and a line break go in front of the joined names. When no template
        	// was found, this code does not make the warning panel visible.
        	labelWarningPacketTemplates.Text = GetLocalResourceObject("SR_PacketsWillBeRemoved").ToString() + "<br />" + labelWarningPacketTemplates.Text;
        }

        protected void ibConfirm_Click(object sender, ButtonEventArgs e)
        {
            // MarkAsDeleted only flags the catalog; the Save call writes the delete.
            editCatalog.MarkAsDeleted();
            editCatalog.Save();

            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }
        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }


        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }

        /// <summary>
        /// Runs before each redirect back to the document-type list.
        /// </summary>
        public override void RemoveSessionParms()
        {
            Session.Remove("parmAdminCatalogs_DocTypeId_string");
        }
        #endregion		
    }
}
