/*
 * Creates a document type in the catalog whose id is kept in session as a string, either as a new
 * empty type or as a copy of an existing one. OnLoad reads that catalog id on every request and
 * returns early when it is absent. On first load it fills the catalog labels and the two import
 * lists, which stay disabled until the import box is checked. ibApply_Click checks the name,
 * rejects one already used in the catalog, creates the type, stores its id in session and
 * redirects to the document type list.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
    public partial class AdminDocTypeCreate : AdminBasePage
    {
        /// <summary>
        /// Set from session in OnLoad on every request; it stays Guid.Empty when the session has no
        /// catalog id.
        /// </summary>
        private Guid editCatalogId = Guid.Empty;

        protected override void OnInit(EventArgs e)
        {
          // Set before base.OnInit so the base page sees it during its own OnInit.
          PagePermissionType = AdminPermission.PermissionType.Catalogs;
          base.OnInit(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.uxName.Focus();
            object o = null;
            o = Session["parmAdminCatalogs_CatalogId_string"];
            if (o != null)
            {
                // new Guid throws FormatException if the stored string is not in a GUID format.
                editCatalogId = new Guid((String)o);
            }
            else
            {
                // Without a catalog, labels and lists stay empty and the hidden field below is not
                // registered.
                return;
            }

            if (Page.IsPostBack == false)
            {
                Catalog cat = new Catalog();
                cat.LoadByPrimaryKey(editCatalogId);

                labelCatalogName.Text = cat.Name;
                if (string.IsNullOrEmpty(cat.Description))
                {
                    this.trCatalogDescription.Visible = false;
                }
                else
                {
                    labelCatalogDescription.Text = cat.Description;
                }

                // No item is selected explicitly, so the first catalog is the selected one and
                // FillDocTypeCombo lists its document types, not necessarily the edited catalog's.
                CatalogCollection catColl = new CatalogCollection();
                catColl.LoadAll();
                foreach (Catalog catalog in catColl)
                {
                    dlCatalogs.Items.Add(new ListItem(catalog.Name,
                        catalog.Id.Value.ToString("N")));
                }
                this.dlCatalogs.Enabled = false;
                this.dlDocTypes.Enabled = false;

                this.FillDocTypeCombo();
            }

            // Adds a hidden __EVENTTARGET field holding ibApply's ID on every request that has a
            // catalog.
            ClientScript.RegisterHiddenField("__EVENTTARGET", ibApply.ID);
        }

        protected void FillDocTypeCombo()
        {
            DocTypeCollection dtColl = new DocTypeCollection();
            dtColl.LoadByCatalogId(new Guid(dlCatalogs.SelectedValue));

            // Cleared first so that switching catalogs does not pile up entries.
            this.dlDocTypes.Items.Clear();
            // Placeholder for the catalog's default document type, which then appears first, for
            // example A (default), B, C listed as A, B, C; with no default it stays with empty
            // text and value.
            this.dlDocTypes.Items.Add(new ListItem(null, null));

            foreach (DocType dt in dtColl)
            {
                if (dt.Id.Value == dt.UpToCatalogByCatalogId.DefaultDocTypeId.Value)
                {
                    this.dlDocTypes.Items[0].Text = dt.Name;
                    this.dlDocTypes.Items[0].Value = dt.Id.Value.ToString("N");
                }
                else
                {
                    this.dlDocTypes.Items.Add(new ListItem(dt.Name,
                        dt.Id.Value.ToString("N")));
                }
            }
        }

        protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // A name that is empty or only whitespace is rejected before any database work.
            if (this.uxName.Text.Trim().Length == 0)
            {
                labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString();
                panelError.Visible = true;
                return;
            }

            //Check for duplicate name
            DocTypeCollection col = new DocTypeCollection();
            col.LoadByCatalogId(this.editCatalogId);
            // The check is an exact, case-sensitive match of the trimmed name, so "Invoice" and
            // "invoice" may coexist.
            foreach (DocType dt in col)
            {
                if (this.uxName.Text.Trim() == dt.Name)
                {
                    labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
                    panelError.Visible = true;
                    return;
                }
            }

            Guid docTypeId = Guid.Empty;
            try
            {
                // An empty selected value makes new Guid throw inside this try, so it ends in the
                // error panel.
                if (this.cbImportDocType.Checked)
                {
                    DocType newDocType = DocType.CreateNewFromExisting(this.editCatalogId,
                        new Guid(this.dlDocTypes.SelectedValue), this.uxName.Text.Trim(),
                        this.uxDescription.Text.Trim());
                    docTypeId = newDocType.Id.Value;
                }
                else
                {
                    DocType doctype = new DocType();
                    // Id is read only after Save, once the new row exists.
                    doctype.AddNew();
                    doctype.CatalogId = this.editCatalogId;
                    doctype.Name = this.uxName.Text.Trim();
                    doctype.Description = this.uxDescription.Text.Trim();
                    doctype.Save();

                    // A new type also gets the special search result fields and full admin group
                    // permissions.
                    DocTypeFieldCollection.AddSpecialSearchResultsFields(doctype.Id.Value);
                    DocTypePermissionCollection.AddAllPermissionsToAdminGroup(doctype.Id.Value);

                    docTypeId = doctype.Id.Value;
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                // "\r\n" is replaced first; replacing "\n" first would leave a stray "\r" before
                // each "<br>".
                err = err.Replace("\r\n", "<br>");
                err = err.Replace("\n", "<br>");

                labelError.Text = err;
                panelError.Visible = true;

                // After a failure only the Back button is offered.
                this.panelMainButtons.Visible = false;
                this.panelBackButton.Visible = true;

                return;
            }

            // Jump directly to the new document type's edit page
            Session.Add("parmAdminCatalogs_DocTypeId_string", docTypeId.ToString("N"));
            // The new id reaches the next page only through the session entry set just above, not
            // the URL.
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }
        protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
        }

        #region Import DocType related EventHandlers

        protected void cbImportDocType_CheckedChanged(object sender, EventArgs e)
        {
            // Both lists follow the checkbox; they start disabled on first load.
            this.dlCatalogs.Enabled = this.cbImportDocType.Checked;
            this.dlDocTypes.Enabled = this.cbImportDocType.Checked;
        }

        protected void dlCatalogs_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads the document types for the newly chosen catalog.
            this.FillDocTypeCombo();
        }

        #endregion

        /// <summary>
        /// Empty, so nothing is removed from session for this page.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

    }
}
