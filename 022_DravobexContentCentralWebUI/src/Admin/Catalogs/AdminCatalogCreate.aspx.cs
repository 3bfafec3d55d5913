/*
 * An admin page that creates a catalog from a typed name and description, and can copy it from an
 * existing catalog picked in a drop-down. On the first load it fills the drop-down with every
 * catalog, using each catalog's id in "N" form as the item value. The apply handler parses that
 * value back into a Guid and passes it as the copy source. When access is limited by catalog
 * membership, the handler also makes the current user a member of the new catalog, and a user who
 * is not an administrator also gets default doc type permissions. The new catalog's id then goes
 * into session and the browser goes to the doc types page. Any exception shows its message and
 * swaps the main buttons for a back button.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using EntitySpaces.Interfaces;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
	public class AdminCatalogCreate : AdminBasePage
	{
		/// <summary>
		/// Set in OnInit and read only by ibApply_Click, which uses its Id for the membership row
		/// and the doc type permission row.
		/// </summary>
		private User currentUser;

		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox uxName;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.TextBox uxDescription;
		protected System.Web.UI.WebControls.Panel panelImport;
		protected System.Web.UI.WebControls.CheckBox cbImportCatalog;
		protected System.Web.UI.WebControls.DropDownList dlCatalogs;
		protected System.Web.UI.WebControls.Panel panelError;
		protected System.Web.UI.WebControls.Label labelError;
		protected System.Web.UI.WebControls.Panel panelMainButtons;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibApply;
		protected Infragistics.WebUI.WebDataInput.WebImageButton WebImageButton1;
		protected System.Web.UI.WebControls.Panel panelBackButton;
		protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

		protected override void OnInit(EventArgs e)
		{
			// Assigned before base.OnInit is called, so the value is already in place while the
			// base page runs its own init.
			PagePermissionType = AdminPermission.PermissionType.Catalogs;

			base.OnInit(e);

			// Read after base.OnInit, once the base page's init has run.
			currentUser = myUtil.GetCurrentUser(this);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

            uxName.Focus();

			if (!IsPostBack)
			{
				// Stays disabled until cbImportCatalog_CheckedChanged turns it on, so a catalog
				// can only be chosen once the import box is ticked.
				dlCatalogs.Enabled = false;

				CatalogCollection myAllCatalogs = new CatalogCollection();
				// A false result hides the whole import panel, so the user can only create an
				// empty catalog.
				if (!myAllCatalogs.LoadAll())
				{
					panelImport.Visible = false;
				}
				else
				{
					foreach (Catalog myCatalog in myAllCatalogs)
					{
						// The "N" format writes the id as 32 hex digits with no hyphens, and new
						// Guid(string) in ibApply_Click accepts that form.
						dlCatalogs.Items.Add(new ListItem(myCatalog.Name, myCatalog.Id.Value.ToString("N")));
					}
				}
			}

			// Runs on every load, postbacks included, with ibApply's ID as the field's value.
			this.ClientScript.RegisterHiddenField("__EVENTTARGET", ibApply.ID);
		}

		protected void ibApply_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
		{
			// A name of only spaces trims to length zero and is refused here, before any catalog
			// is created.
			if (uxName.Text.Trim().Length == 0)
			{
				labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString();
				panelError.Visible = true;
				return;
			}

			try
			{
				// FYI for references and variable names I've tried to specifically 
				// use the term "fromCatalog" for where we are copying FROM
				// and "toCatalog" for where we are copying TO

				Guid? fromCatalogId = null;
				if (cbImportCatalog.Checked)
				{
					// Parsed only when the box is ticked; otherwise fromCatalogId stays null and
					// CreateNewCatalogQuick receives no source catalog.
					fromCatalogId = new Guid(dlCatalogs.SelectedValue);
				}
				Catalog toCatalog = Catalog.CreateNewCatalogQuick(uxName.Text.Trim(),
					uxDescription.Text.Trim(), fromCatalogId);


                var adminPermissionSettings = new AdminPermissionSettings();
                // The membership row and the extra permissions are written only when this setting
                // is on; otherwise the catalog is created with neither.
                if (adminPermissionSettings.LimitCatalogAdminCatalogAccessByCatalogMembership)
				{
                    CatalogAdminMembership catalogAdminMembership = new CatalogAdminMembership();
                    catalogAdminMembership.AddNew();
                    catalogAdminMembership.UserId = currentUser.Id.Value;
                    catalogAdminMembership.CatalogId = toCatalog.Id.Value;
                    catalogAdminMembership.Save();

					// If the user is NOT an Administrator then we need to grant them permissions right away
					// so that they can access the things they create.  
					// If the user is an administrator we don't need to worry
					// as an administrator has access to everything.
					if (!currentUser.IsAdministrator())
					{
						var defaultDocType = new DocTypePermission();
						defaultDocType.UserId = currentUser.Id.Value;
						// DefaultDocTypeId is read with .Value, so a new catalog without a default
						// doc type throws here and ends in the catch block.
						defaultDocType.DocTypeId = toCatalog.DefaultDocTypeId.Value;
						defaultDocType.TypeEnum = GuidType.User;
						var defaultDocTypePermissions = new CatalogAdminPermission();
						defaultDocTypePermissions.Load();

						// Each field name is the prefix plus a permission type, and its value
						// comes from the column of the same name in the loaded
						// CatalogAdminPermission. The new row therefore copies those defaults one
						// field at a time.
						foreach (string permissionType in DocTypePermission.PermissionTypesForUI)
						{
							string fieldName = DocTypePermission.PermissionObjectPrefix + permissionType;

							defaultDocType.SetProperty(fieldName, defaultDocTypePermissions.GetPermissionByColumnName(fieldName));
						}
						defaultDocType.Save();
					}
				}

				// go directly into the catalog
				Session.Add("parmAdminCatalogs_CatalogId_string", toCatalog.Id.Value.ToString("N"));

				// The target page works on the catalog whose id was just placed in session under
				// parmAdminCatalogs_CatalogId_string.
				Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
			}
			catch (Exception exp)
			{
				string errorText = exp.Message;
				// "\r\n" is replaced first so each Windows line break becomes a single <br>. Done
				// the other way round, a stray "\r" would be left before each <br>.
				errorText = errorText.Replace("\r\n", "<br>");
				errorText = errorText.Replace("\n", "<br>");

				labelError.Text = errorText;
				panelError.Visible = true;
				// After a failure only the back button is left, so the same form cannot be
				// submitted again from this view.
				panelMainButtons.Visible = false;
				panelBackButton.Visible = true;
			}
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

		protected void cbImportCatalog_CheckedChanged(object sender, EventArgs e)
		{
			// Runs on the checkbox's change event and keeps the drop-down's enabled state matched
			// to the checkbox.
			dlCatalogs.Enabled = cbImportCatalog.Checked;
		}

		#region Abstract methods - Not implemented
		/// <summary>
		/// Empty, because this page keeps nothing in session that needs clearing.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}
		#endregion

	}
}
