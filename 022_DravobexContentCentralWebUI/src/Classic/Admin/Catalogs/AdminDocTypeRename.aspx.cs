/*
 * Renames a doc type and replaces its description, taking the doc type id from the session. OnLoad
 * runs on every request, including the postback that raises ibApply_Click, so editDocTypeId is
 * filled before the click handler uses it. Apply rejects empty names and names equal to a doc type
 * name in the same catalog, and saves under a filing configuration lock. Any save error is shown
 * in place of the form.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Dravobex.ContentCentral.WebUI.Admin;
using Infragistics.WebUI.WebDataInput;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs
{
    public partial class AdminDocTypeRename : AdminBasePage
    {
        #region = Private member variables

        // parameters
        private Guid editDocTypeId = Guid.Empty;

        #endregion //() { } Private member variables

        #region Schedule Event Hanlders

        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = AdminPermission.PermissionType.Catalogs;
            base.OnInit(e); // must do this for authentication to work.
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            uxName.Focus();

            // get out args
            if (Session["parmAdminCatalogs_DocTypeId_string"] != null)
            {
                // The session holds the id as a string, parsed here into a Guid; when it is absent
                // the else branch returns before any label is filled, and editDocTypeId stays
                // empty.
                editDocTypeId = new Guid((string)Session["parmAdminCatalogs_DocTypeId_string"]);
            }
            else
            {
                // ABORT (somebody is snooping!)
                return;
            }


            // get the DocType, Catalog and Language data.
            DocType doc = new DocType();
            doc.LoadByPrimaryKey(editDocTypeId);

            labelCatalogName.Text = doc.UpToCatalogByCatalogId.Name;
            if (!string.IsNullOrEmpty(doc.UpToCatalogByCatalogId.Description))
            {
                labelCatalogDescription.Text = doc.UpToCatalogByCatalogId.Description;
            }
            else
            {
                trCatalogDescription.Visible = false;
            }

            labelDocType.Text = doc.Name;
            if (!string.IsNullOrEmpty(doc.Description))
            {
                labelDocTypeDescription.Text = doc.Description;
            }
            else
            {
                trDocTypeDescription.Visible = false;
            }

            // set the default button
            ClientScript.RegisterHiddenField("__EVENTTARGET", ibApply.ID);
        }

        #endregion //() { } Schedule Event Hanlders

        #region = Asp.Net Control Events

        protected void ibApply_Click(object sender, ButtonEventArgs e)
        {
            // The name is trimmed first, so a name of only spaces counts as empty.
            if (uxName.Text.Trim().Length == 0)
            {
                labelError.Text = (string)GetLocalResourceObject("SR_ProvideName");
                panelError.Visible = true;
                return;
            }

            // make sure that we do not have a name conflict with another DocType in our catalog
            DocType docType = new DocType();
            docType.LoadByPrimaryKey(editDocTypeId);

            // The check uses == on strings and is therefore case-sensitive: "Invoice" does not
            // clash with "invoice".
            foreach (DocType dt in docType.UpToCatalogByCatalogId.DocTypeCollectionByCatalogId)
            {
                if (uxName.Text.Trim() == dt.Name)
                {
                    labelError.Text = (string)GetLocalResourceObject("SR_NameExists");
                    panelError.Visible = true;
                    return;
                }
            }

            // make sure that we got a valid name (some invalid namesare filtered in the BO)
            try
            {
                docType.Name = uxName.Text.Trim();
                docType.Description = uxDescription.Text.Trim();
                // The using block releases the lock once Save finishes or throws.
                using (FilingConfigurationLock.Acquire(editDocTypeId))
                {
                    docType.Save();
                }
            }
            catch (Exception ex)
            {
                // "\r\n" is replaced before "\n" so a Windows line break becomes one <br> rather
                // than two. The name table and main buttons are then hidden, leaving only Back.
                string errorString = ex.Message;
                errorString = errorString.Replace("\r\n", "<br>");
                errorString = errorString.Replace("\n", "<br>");
                labelError.Text = errorString;
                panelError.Visible = true;
                tableNameDesc.Visible = false;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }

            // go back to the admin home page
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            // go back to the admin home page
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            // go back to the admin home page
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        #endregion //() { } Asp.Net Control Events

        #region = Private Methods

        public override void RemoveSessionParms()
        {
 	        // nothing to do
        }

        #endregion //() { } Private Methods
    }
}
