/*
 * A confirmation page for deleting one doc type capture form. The record's id comes from the "id"
 * query string, and the doc type comes from _editDocTypeId, which the base page holds. OnInit
 * sends the user back to the capture forms list when there is no doc type. OnLoad does the same
 * when the id is missing or finds no record, and otherwise shows the catalog, doc type, name and
 * description. A record with DisableDelete set shows an error and only a back button. The confirm
 * handler marks the record loaded in OnLoad as deleted and saves it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using EntitySpaces.Interfaces;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
	public class AdminDeleteDocTypeCaptureForm : DocTypeAdminForAnyCatalogBasePage
	{
        /// <summary>
        /// Filled by OnLoad on every request, postbacks included. uxConfirm_Click therefore deletes
        /// the record loaded earlier in that same request.
        /// </summary>
        private Dravobex.ContentCentral.BusinessObjects.DocTypeCaptureForm _deleteItem = new Dravobex.ContentCentral.BusinessObjects.DocTypeCaptureForm();

        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label labelHeader;
        protected System.Web.UI.WebControls.Label Label6;
        protected System.Web.UI.WebControls.Label uxCatalogName;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label uxDocType;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.Label uxName;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label uxDescription;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxConfirm;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton uxBack;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

            // ensure the page was just not navigated to
            if (_editDocTypeId == Guid.Empty)
            {
                // Clears session values through RemoveSessionParms (empty on this page) and leaves
                // when no doc type is in play.
                RemoveSessionParms();
                Response.Redirect("~/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
            }
        }
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            // The || short-circuits, so LoadByPrimaryKey runs only when "id" is present. A false
            // result, meaning no record has that key, also redirects.
            if ((Request.QueryString["id"] == null) || !(_deleteItem.LoadByPrimaryKey(new Guid(Request.QueryString["id"]))))
            {
                this.Response.Redirect("~/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
            }

            // Load the DocType and Catalog
            // since this could have been accessed by URL tampering.
            DocType myDocType = new DocType();
            // The catalog and doc type shown come from _editDocTypeId, not from the capture form
            // being deleted.
            myDocType.LoadByPrimaryKey(_editDocTypeId);
            uxCatalogName.Text = myDocType.UpToCatalogByCatalogId.Name;
            uxDocType.Text = myDocType.Name;

            uxName.Text = _deleteItem.Name;
            uxDescription.Text = _deleteItem.Description;

            // When this flag is set the confirm button's panel is hidden, so the record cannot be
            // deleted from this page.
            if (_deleteItem.DisableDelete.Value)
            {
                labelError.Text = GetLocalResourceObject("SR_CannotDelete").ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
        }

        #region Abstract methods - Not implemented
        /// <summary>
        /// Empty, because this page keeps nothing of its own in session.
        /// </summary>
        public override void RemoveSessionParms()
		{
		}
		#endregion

		protected void uxConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            // MarkAsDeleted only flags the record; the delete is written when Save runs.
            _deleteItem.MarkAsDeleted();
			_deleteItem.Save();
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
		}

		protected void uxCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
		}

		protected void uxBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// Take the user back to the DocTypes page
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeCaptureForms.aspx");
		}
	}
}
