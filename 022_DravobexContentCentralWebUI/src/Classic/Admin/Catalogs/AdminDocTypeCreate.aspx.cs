/*
 * Creates a doc type in the catalog whose id is stored in session as a string. The new doc type is
 * either blank or a copy of an existing doc type picked from two dropdowns. OnLoad reads the
 * catalog id, and on the first request fills the catalog labels and the catalog and doc type
 * dropdowns. ibApply_Click checks that the name is present and unique in the catalog, then saves.
 * A blank doc type also gets its special search-result fields and full admin-group permissions. On
 * success the new id goes into session and the user returns to the doc type list. On failure the
 * exception message is shown and a back button replaces the main buttons.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs
{
	using System;

	using BusinessObjects;
	using Permissions = Dravobex.ContentCentral.BusinessObjects.AdminPermission;

	using Dravobex.ContentCentral.BusinessObjects;
	using Dravobex.ContentCentral.WebUI.Admin;
	using Dravobex.ContentCentral.WebUI.Controls;

	using Infragistics.WebUI.WebDataInput;

	public class AdminDocTypeCreate : AdminBasePage
	{
		//=========================================================================
		// Controls
		//=========================================================================

		#region  Controls
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected wucAdminTop WucAdminTop1;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.Label labelCatalogName;
		protected System.Web.UI.HtmlControls.HtmlTableRow trCatalogDescription;
		protected System.Web.UI.WebControls.Label Label7;
		protected System.Web.UI.WebControls.Label labelCatalogDescription;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.TextBox uxName;
		protected System.Web.UI.WebControls.Label Label5;
		protected System.Web.UI.WebControls.TextBox uxDescription;
		protected System.Web.UI.WebControls.Panel panelImport;
		protected System.Web.UI.WebControls.CheckBox cbImportDocType;
		protected System.Web.UI.WebControls.DropDownList dlCatalogs;
		protected System.Web.UI.WebControls.DropDownList dlDocTypes;
		protected System.Web.UI.WebControls.Panel panelError;
		protected System.Web.UI.WebControls.Label labelError;
		protected System.Web.UI.WebControls.Panel panelMainButtons;
		protected WebImageButton ibApply;
		protected WebImageButton WebImageButton1;
		protected System.Web.UI.WebControls.Panel panelBackButton;
		protected WebImageButton ibBack;
		#endregion

		//=========================================================================
		// Methods - Event Handling
		//=========================================================================

		#region  protected override void OnInit(e)
		protected override void OnInit(System.EventArgs e)
		{
			// Set before base.OnInit, so the value is already in place while the base page
			// initializes.
			this.PagePermissionType = Permissions.PermissionType.Catalogs;

			base.OnInit(e);
		}
		#endregion

		#region  protected override void OnLoad(e)
		protected override void OnLoad(System.EventArgs e)
		{
			base.OnLoad(e);

			this.uxName.Focus();

			object objId = null;

			// Without this session value, editCatalogId stays Guid.Empty and the page is not
			// filled. new Guid throws if the string is not a valid Guid.
			objId = Session["parmAdminCatalogs_CatalogId_string"];
			if (objId != null)
			{
				editCatalogId = new Guid((string)objId);
			}
			else
			{
				return;
			}

			if (!this.IsPostBack)
			{
				Dravobex.ContentCentral.BusinessObjects.Catalog catalog = new Catalog();
				catalog.LoadByPrimaryKey(editCatalogId);
				labelCatalogName.Text = catalog.Name;
				if (!string.IsNullOrEmpty(catalog.Description))
				{
					this.labelCatalogDescription.Text = catalog.Description;
				}
				else
				{
					this.trCatalogDescription.Visible = false;
				}

				Dravobex.ContentCentral.BusinessObjects.CatalogCollection catalogs = new CatalogCollection();
				catalogs.LoadAll();
				foreach (Catalog cat in catalogs)
				{
					// Values use the "N" Guid format, which FillDocTypeCombo parses back with new
					// Guid.
					dlCatalogs.Items.Add(new System.Web.UI.WebControls.ListItem(cat.Name, cat.Id.Value.ToString("N")));
				}

				// Both dropdowns stay disabled until the import checkbox is ticked.
				dlCatalogs.Enabled = false;
				dlDocTypes.Enabled = false;
				// With nothing chosen yet, dlCatalogs' first item is the selected one, so its doc
				// types are listed first.
				FillDocTypeCombo();
			}

			// Registers a hidden __EVENTTARGET field holding ibApply's ID on every request,
			// postbacks included.
			ClientScript.RegisterHiddenField("__EVENTTARGET", ibApply.ID);
		}
		#endregion

		#region  protected void FillDocTypeCombo()
		protected void FillDocTypeCombo()
		{
			DocTypeCollection doctypes = new DocTypeCollection();
			doctypes.LoadByCatalogId(new Guid(dlCatalogs.SelectedValue));

			this.dlDocTypes.Items.Clear();
			// A placeholder item that the catalog's default doc type takes over, so the default
			// always comes first. For example, doc types B, A (default), C give the list A, B, C.
			// If no doc type matches the default, the empty item stays.
			this.dlDocTypes.Items.Add(new System.Web.UI.WebControls.ListItem(null, null));
			foreach (DocType d in doctypes)
			{
				if (d.Id.Value == d.UpToCatalogByCatalogId.DefaultDocTypeId.Value)
				{
					this.dlDocTypes.Items[0].Text = d.Name;
					this.dlDocTypes.Items[0].Value = d.Id.Value.ToString("N");
				}
				else
				{
					this.dlDocTypes.Items.Add(new System.Web.UI.WebControls.ListItem(d.Name, d.Id.Value.ToString("N")));
				}
			}
		}
		#endregion

		#region  protected void ibApply_Click(sender, e)
		protected void ibApply_Click(object sender, ButtonEventArgs e)
		{
			// A name that is only whitespace counts as missing.
			if (this.uxName.Text.Trim().Length == 0)
			{
				this.labelError.Text = GetLocalResourceObject("SR_ProvideName").ToString();
				this.panelError.Visible = true;
				return;
			}

			//verify that Name is unique
			DocTypeCollection dts = new DocTypeCollection();
			// Uniqueness is checked only within the target catalog. The comparison is exact and
			// case-sensitive against the trimmed input, so "Invoice" and "invoice" can both exist.
			dts.LoadByCatalogId(editCatalogId);
			foreach (DocType d in dts)
			{
				if (this.uxName.Text.Trim() == d.Name)
				{
					this.labelError.Text = GetLocalResourceObject("SR_NameExists").ToString();
					this.panelError.Visible = true;
					return;
				}
			}

			Guid docTypeId = Guid.Empty;

			//save
			try
			{
				// The import path copies the doc type selected in dlDocTypes under the new name
				// and description.
				if (cbImportDocType.Checked)
				{
					DocType newDt = DocType.CreateNewFromExisting(editCatalogId, new Guid(dlDocTypes.SelectedValue), this.uxName.Text.Trim(), this.uxDescription.Text.Trim());
					docTypeId = newDt.Id.Value;
				}
				else
				{
					// The doc type is saved first because the fields and permissions added next
					// need its new Id.
					DocType newDt = new DocType();
					newDt.AddNew();
					newDt.CatalogId = editCatalogId;
					newDt.Name = this.uxName.Text.Trim();
					newDt.Description = this.uxDescription.Text.Trim();
					newDt.Save();

					// add all the special fields
					DocTypeFieldCollection.AddSpecialSearchResultsFields(newDt.Id.Value);

					// add all the permissions for admin
					DocTypePermissionCollection.AddAllPermissionsToAdminGroup(newDt.Id.Value);

					docTypeId = newDt.Id.Value;
				}
			}
			catch (Exception ex)
			{
				// "\r\n" is replaced before "\n", so "a\r\nb" becomes "a<br>b" rather than keeping
				// a stray "\r".
				string s = ex.Message;
				s = s.Replace("\r\n", "<br>");
				s = s.Replace("\n", "<br>");
				this.labelError.Text = s;
				this.panelError.Visible = true;
				// After a failed save, only the back button is offered.
				this.panelMainButtons.Visible = false;
				this.panelBackButton.Visible = true;
				return;
			}


			// The new id is stored as an "N"-format string before redirecting to the doc type
			// list.
			this.Session.Add("parmAdminCatalogs_DocTypeId_string", docTypeId.ToString("N"));

			//go to next page
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}
		#endregion

		#region  protected void ibCancel_Click(sender, e)
		/// <summary>
		/// Leaves without saving. Nothing is written to session.
		/// </summary>
		protected void ibCancel_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}
		#endregion

		#region  protected void ibBack_Click(sender, e)
		/// <summary>
		/// Used after a failed save, when it is the only button shown.
		/// </summary>
		protected void ibBack_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
		}
		#endregion

		#region  protected void cbImportDocType_CheckedChanged(sender, e)
		protected void cbImportDocType_CheckedChanged(object sender, EventArgs e)
		{
			// The source dropdowns are enabled only while importing is chosen.
			this.dlCatalogs.Enabled = this.cbImportDocType.Checked;
			this.dlDocTypes.Enabled = this.cbImportDocType.Checked;
		}
		#endregion

		#region  protected void dlCatalogs_SelectedIndexChanged(sender, e)
		/// <summary>
		/// Rebuilds the doc type list for the newly selected catalog, putting its default doc type
		/// first again.
		/// </summary>
		protected void dlCatalogs_SelectedIndexChanged(object sender, EventArgs e)
		{
			FillDocTypeCombo();
		}
		#endregion

		//=========================================================================
		// Properties
		//=========================================================================

		#region  private Guid editCatalogId
		private Guid editCatalogId = Guid.Empty;
		#endregion

		//========================================================================
		// Methods - Helpers
		//========================================================================

		#region  public override void RemoveSessionParms()
		public override void RemoveSessionParms()
		{
		}
		#endregion
	}
}
