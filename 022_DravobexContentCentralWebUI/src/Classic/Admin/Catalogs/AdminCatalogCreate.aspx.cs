/*
 * Creates a new catalog from a name, a description and, optionally, an existing catalog used as a
 * template. OnInit sets the page permission type and loads the current user. On the first request,
 * OnLoad fills the catalog drop-down; the import panel is hidden if loading fails. Apply validates
 * the name and creates the catalog. When the settings limit catalog admins by membership, it also
 * records the user's membership and, for non-administrators, a doc type permission. It then stores
 * the new catalog id in session and redirects. Errors replace the main buttons with a back button.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Serialization;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs
{
	public partial class AdminCatalogCreate : AdminBasePage
	{
		#region Fields
		/// <summary>
		/// Loaded in OnInit and used by ibApply_Click as the user for the membership and doc type
		/// permission rows.
		/// </summary>
		private User currentUser = null;
		#endregion

		#region Page Events
		protected override void OnInit(EventArgs e)
		{
			// Assigned before base.OnInit so the value is already in place while the base page
			// initializes.
			PagePermissionType = AdminPermission.PermissionType.Catalogs;
			base.OnInit(e);
			this.currentUser = myUtil.GetCurrentUser(this);			
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// Set focus on name text box
			this.uxName.Focus();

			if (!this.IsPostBack)
			{
                // Starts disabled; cbImportCatalog_CheckedChanged enables it only while the import
                // checkbox is checked.
                dlCatalogs.Enabled = false;
                var catalogs = new CatalogCollection();
                // A false result from LoadAll hides the whole import option, so there is no
                // template to choose from.
                if (!catalogs.LoadAll())
                {
                    panelImport.Visible = false;
                }
                else
                {
                    foreach (var c in catalogs)
                    {
                        // The value is the catalog GUID in "N" form (32 hex digits, no hyphens),
                        // which new Guid(string) in ibApply_Click parses back.
                        dlCatalogs.Items.Add(new ListItem(c.Name, c.Id.Value.ToString("N")));
                    }
                }
			}

			// Registered on every request, postback or not: a hidden form field named
			// __EVENTTARGET whose value is the Apply button's ID.
			this.ClientScript.RegisterHiddenField("__EVENTTARGET", this.ibApply.ID);
		}
		#endregion

		#region Click Events
		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			
			// Validate from values
			if(this.uxName.Text.Trim().Length == 0)
			{
				// A blank or whitespace-only name shows the localized message and returns before
				// anything is created.
				this.labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString();
				this.panelError.Visible = true;
                return;
			}

			try
			{
                //Catalog Template Creation Logic
                Guid? catalogTemplateId = null;
			    if (cbImportCatalog.Checked)
			    {
			        // The catalog id is only read when the box is checked; otherwise
			        // catalogTemplateId stays null.
			        catalogTemplateId = new Guid(dlCatalogs.SelectedValue);
			    }

                // Create new Catalog
                Catalog newCatalog = Catalog.CreateNewCatalogQuick(uxName.Text.Trim(), uxDescription.Text.Trim(), catalogTemplateId);

                // The settings object is built fresh on each click; when the flag is off, no
                // membership or permission rows are written.
                if (new XmlKeyedSection.AdminPermissionSettings().LimitCatalogAdminCatalogAccessByCatalogMembership)
                {
                    // Record catalog admin membership
                    CatalogAdminMembership cam = new CatalogAdminMembership();
                    cam.AddNew();
                    cam.UserId = this.currentUser.Id.Value;
                    cam.CatalogId = newCatalog.Id.Value;
                    cam.Save();

                    // Grant the Catalog Admin access to the default DocType of the new Catalog
                    if (!currentUser.IsAdministrator())
                    {
                        // Administrators are skipped; other users get a user-type permission on
                        // the new catalog's default doc type.
                        DocTypePermission vPermission = new DocTypePermission();
                        vPermission.UserId = currentUser.Id.Value;
                        vPermission.DocTypeId = newCatalog.DefaultDocTypeId.Value;
                        vPermission.TypeEnum = GuidType.User;

                        CatalogAdminPermission catPermission = new CatalogAdminPermission();
                        catPermission.Load();

                        // Each UI permission name is prefixed to form a column name. The new
                        // permission's column receives the value held by the same column of the
                        // loaded catalog admin permission.
                        foreach (string permission in DocTypePermission.PermissionTypesForUI)
                        {
                            string permissionColumnName = DocTypePermission.PermissionObjectPrefix + permission;
                            vPermission.SetProperty(permissionColumnName,
                            catPermission.GetPermissionByColumnName(permissionColumnName));
                        }

                        vPermission.Save();
                    }
                }

				// Set the selected catalog value
				Session.Add("parmAdminCatalogs_CatalogId_string", newCatalog.Id.Value.ToString("N"));

				// Reached only after the catalog and any membership and permission rows are saved.
				// The new id stays in session under parmAdminCatalogs_CatalogId_string.
				Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");

			}
			catch(Exception ex)
			{
				string sError = ex.Message;

				// "\r\n" is replaced first. Replacing "\n" first would leave a stray "\r" before
				// each <br>.
				sError = sError.Replace("\r\n", "<br>");
				sError = sError.Replace("\n", "<br>");

				this.labelError.Text = sError;
				this.panelError.Visible = true;
				// After an error only the back button is offered; it leads to the same doc types
				// page as cancel.
				this.panelMainButtons.Visible = false;
				this.panelBackButton.Visible = true;
			}
		}

		protected void ibCancel_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}

		protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}

        protected void cbImportCatalog_CheckedChanged(object sender, EventArgs e)
        {
            dlCatalogs.Enabled = cbImportCatalog.Checked;
        }
		#endregion

		/// <summary>
		/// Left empty, so this page clears no session values.
		/// </summary>
		public override void RemoveSessionParms()
		{}
	}
}
