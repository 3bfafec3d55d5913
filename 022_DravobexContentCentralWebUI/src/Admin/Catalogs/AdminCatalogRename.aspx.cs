/*
 * An admin page that renames a catalog and changes its description. The catalog id is read from
 * session under parmAdminCatalogs_CatalogId_string, the same key the create page fills in "N"
 * form. Each load, postbacks included, reloads the catalog to show its current name and
 * description, and hides the description row when the description is empty. Apply refuses a blank
 * name and any name equal to an existing catalog's name, then reloads the catalog, sets both
 * fields, saves it and returns to the doc types page. A failed save shows the exception message
 * and leaves only a back button.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
    public class AdminCatalogRename : AdminBasePage
    {
        /// <summary>
        /// Filled from session in OnLoad and used by both OnLoad and ibApply_Click to load the
        /// catalog. It stays Guid.Empty only when the session value is missing.
        /// </summary>
        private Guid editCatalogId = Guid.Empty;

        protected wucAdminTop WucAdminTop1;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.Label labelCatalogName;
        protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
        protected System.Web.UI.WebControls.Label Label7;
        protected System.Web.UI.WebControls.Label labelCatalogDescription;
        protected System.Web.UI.HtmlControls.HtmlTable tableNameDesc;
        protected System.Web.UI.WebControls.Label Label3;
        protected System.Web.UI.WebControls.TextBox uxName;
        protected System.Web.UI.WebControls.Label Label5;
        protected System.Web.UI.WebControls.TextBox uxDescription;
        protected System.Web.UI.WebControls.Panel panelError;
        protected System.Web.UI.WebControls.Label labelError;
        protected System.Web.UI.WebControls.Panel panelMainButtons;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibCancel;
        protected System.Web.UI.WebControls.Panel panelBackButton;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

		protected override void OnInit(EventArgs e)
		{
            PagePermissionType = AdminPermission.PermissionType.Catalogs;

			base.OnInit (e);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            uxName.Focus();

			// Get the catalog id.
			object o = null;
			o = Session["parmAdminCatalogs_CatalogId_string"];
			if (o != null)
			{
				// A catalog was selected from the page
				editCatalogId = new Guid((string)o);
			}
			else
			{
				// Response.Redirect with one argument ends the response, so the loading below does
				// not run with Guid.Empty.
				Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
			}

			Catalog myCatalog = new Catalog();
			// Reloaded on every request, so after a postback the labels still show the stored
			// values, not the edited ones.
			myCatalog.LoadByPrimaryKey(editCatalogId);

			// Show the catalog name and description
			labelCatalogName.Text = myCatalog.Name;
			if (!string.IsNullOrEmpty(myCatalog.Description))
			{
				labelCatalogDescription.Text = myCatalog.Description;
			}
			else
			{
				// Hiding the whole row avoids showing a description caption with nothing next to
				// it.
				trCatalogDescription.Visible = false;
			}

			this.ClientScript.RegisterHiddenField("__EVENTTARGET", ibApply.ID);
		}

		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
            if (uxName.Text.Trim().Length == 0)
            {
                labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString();
                panelError.Visible = true;
                return;
            }

			// Check that the name is unique
			CatalogCollection myAllCatalogs = new CatalogCollection();
			// The return value is ignored; if nothing loads, the loop below runs zero times and no
			// name counts as taken.
			myAllCatalogs.LoadAll();

			foreach (Catalog t in myAllCatalogs)
			{
				// The comparison is exact and case-sensitive, against the trimmed input. The
				// catalog being edited is in this list too, so submitting its current name
				// unchanged also returns SR_NameExists.
				if (uxName.Text.Trim() == t.Name)
				{
					labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
					panelError.Visible = true;
					return;
				}										
			}
			
			// Update the Catalog name and description.
			try
			{
				// The catalog is loaded again here, not reused from OnLoad, and only Name and
				// Description are changed before Save.
				Catalog myCatalog = new Catalog();
				myCatalog.LoadByPrimaryKey(editCatalogId);
				myCatalog.Name = uxName.Text.Trim();
				myCatalog.Description = uxDescription.Text.Trim();

				myCatalog.Save();
			}
			catch (Exception exp)
			{
				string errorText = exp.Message;
				errorText = errorText.Replace("\r\n", "<br>");
				errorText = errorText.Replace("\n", "<br>");

				labelError.Text = errorText;
				panelError.Visible = true;
				// The input table is hidden as well, so after an error the page shows only the
				// message and the back button.
				tableNameDesc.Visible = false;
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
				return;
			}
			
			// Reached only after a successful save, because the catch block returns.
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");

		}

		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
		}

		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// Take the user back to the DocTypes page
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
		}

		#region Abstract methods - Not implemented
		public override void RemoveSessionParms()
		{
		}
		#endregion
	}
}
