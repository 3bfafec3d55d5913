using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.Web.UI.ListControls;
using Infragistics.WebUI.WebDataInput;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.WebUI.Pref {
	/// <summary>
	/// Sets the user's default document type for each catalog they may add documents to.
	/// </summary>
	public class PrefDefaultDocTypes : PrefBasePage {
		private User currentUser = new User ();
		private XmlKeyedSection.FolderSettings folderSettings = new XmlKeyedSection.FolderSettings();

		protected HtmlGenericControl body;
		protected HtmlForm Form1;
		protected wucPrefTop WucPrefTop1;
		protected ScriptManager scriptManager1;
		protected Label labelSelectCatalog;
		protected Panel panelDataLists;
		protected Label labelCatalog;
		protected WebDropDown wddCatalogs1;
		protected Label labelDocType;
		protected WebDropDown wddDocTypes1;
		protected Panel panelError;
		protected Label labelError;
		protected WebImageButton ibApply;
		protected WebImageButton ibBack;
		protected Panel panelConfirmation;
		protected Label labelConfirmation;

    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);
			this.currentUser = myUtil.GetCurrentUser (this);

			// Handle UI Theme
			Guid themeId = UITheme.SetSideBarProperties (
				HttpContext.Current, 
				this.body, 
				null, // no need for the logo image on this page
				this.currentUser.Id.Value
				);
			this.Header.Controls.Add (UITheme.CreateCssLink (themeId));
			
			// security check
			if (! this.currentUser.HasSpecifiedPermissionForAnyDocType ("AllowDocAdd", false)) {
				this.labelError.Text = GetLocalResourceObject ("SR_NoPermission").ToString();
				this.panelDataLists.Visible = false;
				this.panelError.Visible = true;
				this.ibApply.Visible = false;
				return;
			} // end if

			if(!IsPostBack) {        
				this.ibApply.Visible=false;
				this.labelSelectCatalog.Visible = true;
				FillCatalogCombo();
        // The first catalog is selected by hand and the change handler called with nulls, which
        // also shows Apply on first load.
        if(wddCatalogs1.Items.Count >= 1)
        {
					wddCatalogs1.SelectedItemIndex = 0;
					this.wddCatalogs1_SelectionChanged(null, null);
				} // end if
				// FillDocTypeCombo returns at once when no catalog is selected.
				FillDocTypeCombo();
			}   // end if()

			this.panelConfirmation.Visible = false;
		} // end OnLoad()

		private void FillCatalogCombo () {
			// Get all of the catalog names for this catalog group
			CatalogCollection catalogCollection = new CatalogCollection();

			// Load only the catalogs I have permission to access for the current user
			catalogCollection.LoadCatalogsByMembershipAndOptionalPermission (this.currentUser, "AllowDocAdd", folderSettings.CheckCreatedByWhenLoadingCatalogList);

			// loop through the collection of Catalogs to bind the wddCatalogs1 items
			this.wddCatalogs1.Items.Clear();
			foreach (Catalog catalog in catalogCollection) {
				this.wddCatalogs1.Items.Add (new DropDownItem (catalog.Name, catalog.Id.Value.ToString ("N")));
			} // end foreach
		} // end FillCatalogCombo()

		private void FillDocTypeCombo () {
			if (-1 == this.wddCatalogs1.SelectedItemIndex) {
				return;
			} // end if

			// get the current catalog ID
			Guid catalogId = new Guid (this.wddCatalogs1.SelectedValue);

			// get all doc types (with Add permissions is user is non-admin - returns all doc types to admin)
			DocTypeCollection documentTypes = new DocTypeCollection();
			documentTypes.LoadByCatalogAndSpecifiedPermission (catalogId, this.currentUser, "AllowDocAdd", false);

			// Get the default doc type for this user and this catalog
			UserDefaultDocType userDefaultDocType = new UserDefaultDocType();
			// Its result is ignored; with no saved default no item matches below and the list
			// keeps its own default choice.
			userDefaultDocType.LoadByCatalog(currentUser.Id.Value, catalogId);

			// loop through the collection of doc types to bind the wddDocTypes1 items
			this.wddDocTypes1.Items.Clear();
			foreach (DocType docType in documentTypes) {
				this.wddDocTypes1.Items.Add (new DropDownItem (docType.Name, docType.Id.Value.ToString ("N")));
				if (docType.Id.Value == userDefaultDocType.DocTypeId) {
					this.wddDocTypes1.SelectedValue = docType.Id.Value.ToString ("N");
				} // end if
			} // end foreach
		} // end FillDocTypeCombo()

		protected void ibApply_Click(object sender, ButtonEventArgs e) {
			if (-1 == this.wddCatalogs1.SelectedItemIndex) {
				return;
			} // end if

      Guid catalogId = new Guid(wddCatalogs1.SelectedValue);
      // An empty doc type selection makes this Guid constructor throw.
      Guid newDefaultDocTypeId = new Guid(wddDocTypes1.SelectedValue);

			UserDefaultDocType defaultDocType = new UserDefaultDocType ();
			// When no row exists for this user and catalog a new one is added; otherwise the
			// stored one is updated in place.
			bool allowInsert = ! defaultDocType.LoadByCatalog (this.currentUser.Id.Value,catalogId);

			if (allowInsert) {
        defaultDocType.AddNew();
        defaultDocType.UserId = this.currentUser.Id.Value;
        defaultDocType.CatalogId = catalogId;
      } // end if
      defaultDocType.DocTypeId = newDefaultDocTypeId;
			defaultDocType.Save();
 
			// Show a confirmation message
			this.panelConfirmation.Visible = true;
		} // end ibApply_Click()

		protected void ibBack_Click (object sender, ButtonEventArgs e) {
			this.RemoveSessionParms();
			this.Response.Redirect ("~/Classic/Pref/PrefMainMenu.aspx");
		} // end ibBack_Click()

		protected void wddCatalogs1_SelectionChanged(object sender, DropDownSelectionChangedEventArgs e) {
			// show the apply button now that the user has made a change in the selection
			this.ibApply.Visible = true;
			this.labelSelectCatalog.Visible = true;

			if (-1 != this.wddCatalogs1.SelectedItemIndex) {
				// refill the combobox with the appropriate list of new DocTypes for the new catalog
				this.FillDocTypeCombo();
			} // end if
		} // end wddCatalogs1_SelectionChanged()

		public override void RemoveSessionParms () {
			// do nothing, the main menu will do it
		} // end RemoveSessionParms()
	} // end class
} // end namespace
