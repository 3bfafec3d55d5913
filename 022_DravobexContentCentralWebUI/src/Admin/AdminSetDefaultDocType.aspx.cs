/*
 * Asks an admin to confirm making one document type the default for its catalog. The type's id
 * arrives in the session key parmAdminCatalogs_DocTypeId_string. OnInit loads that type into
 * editDocType, and OnLoad shows the catalog and type details. ibConfirm_Click writes the type's id
 * into the catalog's DefaultDocTypeId and saves it. When the type is already the default, the
 * confirm buttons are swapped for an error message and a Back button. Confirm clears the session
 * key before returning to the document types list; Cancel and Back leave it set.
 */
using System;

using System.Web; 
using System.Web.Security; 
using System.Web.UI; 
using System.Web.UI.HtmlControls; 
using System.Web.UI.WebControls; 
using System.Web.UI.WebControls.WebParts; 

using Infragistics.WebUI.WebDataInput;

using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class AdminSetDefaultDocType : AdminBasePage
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
		protected Panel panelError;
		protected Label labelError;
		protected Panel panelMainButtons;
		protected WebImageButton ibConfirm;
		protected WebImageButton ibCancel;
		protected Panel panelBackButton;
		protected WebImageButton ibBack;

		private DocType editDocType = new DocType();
		private Guid editDocTypeId = Guid.Empty;

		protected override void OnInit( EventArgs e )
        {
            // Set before base.OnInit, so the value is already in place when the base page's
            // initialisation runs.
            PagePermissionType = AdminPermission.PermissionType.Catalogs;
			base.OnInit( e );

			// No DocType given.  Nothing to load.
			if ( Session[ "parmAdminCatalogs_DocTypeId_string" ] != null )
			{
				editDocTypeId = new Guid( (String) Session[ "parmAdminCatalogs_DocTypeId_string" ] );
			}
			else
			{
				// With no session key, editDocType stays an unloaded object, and OnLoad still
				// reads its catalog and fields.
				return;
			}

			// DocType not found.  Just redirect.
			if ( !editDocType.LoadByPrimaryKey( editDocTypeId ) )
			{
				// An id that loads nothing clears the session key so the stale id is not read
				// again, then leaves for the list.
				RemoveSessionParms();
				Response.Redirect( "~/Admin/Catalogs/AdminDocTypes.aspx" );
			}
		}

        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

			labelCatalogName.Text = editDocType.UpToCatalogByCatalogId.Name;
			if ( !String.IsNullOrEmpty( editDocType.UpToCatalogByCatalogId.Description ) )
			{
				labelCatalogDescription.Text = editDocType.UpToCatalogByCatalogId.Description;
			}
			else
			{
				trCatalogDescription.Visible = false;
			}

			labelDocType.Text = editDocType.Name;
			if ( !String.IsNullOrEmpty( editDocType.Description ) )
			{
				labelDocTypeDescription.Text = editDocType.Description;
			}
			else
			{
				trDocTypeDescription.Visible = false;
			}

            // If the type's Id and the catalog's DefaultDocTypeId are the same Guid, the error
            // panel replaces the Confirm/Cancel panel and only Back is shown. Reading .Value on a
            // null DefaultDocTypeId throws InvalidOperationException.
            if ( editDocType.Id.Value == editDocType.UpToCatalogByCatalogId.DefaultDocTypeId.Value )
            {
                labelError.Text = GetLocalResourceObject( "SR_AlreadyDefault" ).ToString();
                panelError.Visible = true;
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
                return;
            }
        }

        protected void ibConfirm_Click( Object sender, ButtonEventArgs e )
        {
			// we need to load this catalog to assign the default doctype id
			Dravobex.ContentCentral.BusinessObjects.Catalog nc = new Dravobex.ContentCentral.BusinessObjects.Catalog();
			// The catalog is loaded by the type's own CatalogId, so the default set here always
			// belongs to the same catalog as the type.
			nc.LoadByPrimaryKey( editDocType.CatalogId.Value );
			nc.DefaultDocTypeId = editDocType.Id.Value;
			nc.Save();

			RemoveSessionParms();
            Response.Redirect( "~/Admin/Catalogs/AdminDocTypes.aspx" );
        }

        protected void ibCancel_Click( Object sender, ButtonEventArgs e )
        {
            Response.Redirect( "~/Admin/Catalogs/AdminDocTypes.aspx" );
        }

        protected void ibBack_Click( Object sender, ButtonEventArgs e )
        {
            Response.Redirect( "~/Admin/Catalogs/AdminDocTypes.aspx" );
        }
        
        public override void RemoveSessionParms()
        {
            // Removes only the one key that OnInit reads.
            Session.Remove( "parmAdminCatalogs_DocTypeId_string" );
        }
    }
}
