/*
 * Makes the doc type whose id is stored in the session the default doc type of its catalog. OnInit
 * reads the id from the session and loads the doc type, redirecting to the doc type list if the
 * load fails. OnLoad shows the catalog and doc type, and replaces the confirm buttons with a back
 * button when it is already the default. Confirming loads the catalog, sets its DefaultDocTypeId
 * and saves it. It then clears the session key and redirects.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminSetDefaultDocType : Dravobex.ContentCentral.WebUI.Admin.AdminBasePage
	{
		#region Private Variables

		/// <summary>
		/// Loaded in OnInit and read by OnLoad and the confirm handler.
		/// </summary>
		DocType editDocType = new DocType();
		Guid editDocTypeId = Guid.Empty;

		#endregion

        protected override void OnInit(EventArgs e)
        {
            // The permission type is set before base.OnInit runs.
            PagePermissionType = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.Catalogs;
            base.OnInit(e);

            // Without the session key, OnInit returns without loading a doc type or redirecting.
            if (Session["parmAdminCatalogs_DocTypeId_string"] != null)
                editDocTypeId = new Guid((string)Session["parmAdminCatalogs_DocTypeId_string"]);
            else
                return;

            // An unknown id clears the session key before redirecting, so the stale id is not
            // reused.
            if (!editDocType.LoadByPrimaryKey(editDocTypeId))
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }
        }

		#region Page Events

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            labelCatalogName.Text = editDocType.UpToCatalogByCatalogId.Name;

			// Add the catalog description (if any)
            if (!string.IsNullOrEmpty(editDocType.UpToCatalogByCatalogId.Description))
                labelCatalogDescription.Text = editDocType.UpToCatalogByCatalogId.Description;
			else
				trCatalogDescription.Visible = false;

            labelDocType.Text = editDocType.Name;

            // Add the doc type description (if any)
            if (!string.IsNullOrEmpty(editDocType.Description))
                labelDocTypeDescription.Text = editDocType.Description;
            else
                trDocTypeDescription.Visible = false;

            // Compares this doc type's id with the catalog's current default; when they are equal,
            // setting it again is blocked.
            if (editDocType.Id.Value == editDocType.UpToCatalogByCatalogId.DefaultDocTypeId.Value)
            {
                // Already default
                labelError.Text = GetLocalResourceObject("SR_AlreadyDefault").ToString();
                panelError.Visible = true;

                // Enable the back button, and disable the confirmation buttons
                panelMainButtons.Visible = false;
                panelBackButton.Visible = true;
            }
		}
		#endregion

		#region UI Events
		protected void ibConfirm_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            Catalog c = new Catalog();
            // A separate Catalog instance is loaded by CatalogId, then changed and saved.
            c.LoadByPrimaryKey(editDocType.CatalogId.Value);
            c.DefaultDocTypeId = editDocType.Id.Value;
            c.Save();

			RemoveSessionParms();
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}

		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// Unlike confirm, cancel and back leave the session key in place.
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }
		#endregion		

		#region Utility Methods
		/// <summary>
		/// Removes all the viewstate sessions so that when the page appears it's a new process
		/// </summary>
		public override void RemoveSessionParms()
		{
			// Clears the only session value this page reads, so the next visit needs a new doc
			// type id.
			Session.Remove("parmAdminCatalogs_DocTypeId_string");
		}
		#endregion
	}
}
