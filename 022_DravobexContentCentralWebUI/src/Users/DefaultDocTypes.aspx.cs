/*
 * Lets a user choose a catalog and a default document type for it, and stores that pairing per
 * user and catalog. On page load the presenter checks that the user may add documents of at least
 * one doc type, and both combo boxes are then bound to data sources that the presenter builds.
 * Later Ajax posts go to a fresh presenter that reads the combo selections from the posted form
 * data. A post with changeEvent "catalog" returns a script that refills the doc-type combo for the
 * new catalog and preselects the stored default. Any other post saves the chosen doc type for the
 * catalog.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.Core;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using System;
using System.Collections.Specialized;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.Users
{
	using Dravobex.ContentCentral.WebUI.Properties;
	public class DefaultDocTypes : ViewBase, DefaultDocTypesView_I, IViewBase
	{
		#region PAGE CONTROLS

		protected HtmlGenericControl allOtherControls;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_catalog;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Controls.ASCX.OnDemandComboBox odcb_defaultDocType;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.Button button_submit;
		protected Literal noPermission;

		#endregion

		#region EVENTS AND EVENT HANDLERS

		#region START OF PAGE LIFECYCLE
		protected override void OnLoad(EventArgs e)
		{
			// Call base implementation
			base.OnLoad(e);

            // Configure ContentContainer
            this.ContentContainer_ForcedContentMode = ContentContainer.ContentModeType.minimal;  // Force ClassicContent
            this.Toolbar_Title = Resources.md_ToolBar_Title_DefaultDocTypes;

            // this page uses session state and redirects to itself, so force a full refresh on load if the user goes back to this
            // page via browser shortcuts, to force resetting the selected document types and catalogs
            this.ContentContainer_RefreshContentOnBrowserBackButton = true;

            // invokes presenter to fill the content
            _presenter = new DefaultDocTypesPresenter(this);

			// This runs after _presenter is assigned, because the data sources come from the
			// presenter.
			ConfigureOnDemandComboBoxes();
		}

		protected void ConfigureOnDemandComboBoxes()
		{
			var docPropsSettings = new DocPropsSettings();

			// Only the doc-type combo gets this filter style; the catalog combo keeps whatever
			// style it already has.
			OnDemandComboBox._ODCB_FilterStyle filterStyle = 
				(docPropsSettings.UseContainsFilterStyleInOnDemandComboBox ? OnDemandComboBox._ODCB_FilterStyle.Contains : OnDemandComboBox._ODCB_FilterStyle.StartsWith);

			odcb_catalog.DataSource = _presenter.GetOnDemandComboBoxDataSource(odcb_catalog.ID);
			odcb_catalog.DataBind();

			odcb_defaultDocType.FilterStyle = filterStyle;
			odcb_defaultDocType.DataSource = _presenter.GetOnDemandComboBoxDataSource(odcb_defaultDocType.ID);
			odcb_defaultDocType.DataBind();
		}

		#region AJAX
		// Ajax presenter initializer
		public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
		{
			// Ajax calls get a new, unloaded view instance, so the selections must come from the
			// posted formData passed to the presenter.
			var view = new DefaultDocTypes();
			view.EnableEventValidation = false; // LoadPostData below requires this to be false!

			return new DefaultDocTypesPresenter(view, formData, isAjax: true);
		}
		#endregion

		#endregion

		#endregion

		#region INTERFACE IMPLEMENTATION: DefaultDocTypesView_I
		/// <summary>
		/// Assigning any value, true or false, shows the no-permission literal and hides every
		/// other control. The presenter assigns it only when the permission check fails.
		/// </summary>
		public bool ShowNoPermissionError { set { noPermission.Visible = true; allOtherControls.Visible = false; } }

		public string SelectedCatalog
		{
			get
			{
				// With no form data there is no selection. The null returned here fails
				// Guid.TryParse, so the doc-type data source is built with no catalog.
				if (_formData == null)
					return null;
				var odcbValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_catalog");
				if (odcbValue == null || string.IsNullOrEmpty(odcbValue.Value))
					return null;
				return odcbValue.Value;
			}
		}

		public string SelectedDocType
		{
			get
			{
				// Returns the raw posted combo value; Ajax_GetContent parses it as a GUID.
				var odcbValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, "odcb_defaultDocType");
				return odcbValue.Value;
			}
		}
		#endregion
	}
	#region PRESENTER
	public class DefaultDocTypesPresenter : LocalMaterialDesignPresenter
	{
		#region PROPERTIES

		private DefaultDocTypesView_I _localView { get; set; }

		#endregion

		#region CONSTRUCTORS & INITIALIZER

		/// <summary>
		/// The permission check runs for page loads and Ajax calls alike. Any exception it raises
		/// is logged and shown by the view rather than thrown.
		/// </summary>
		public DefaultDocTypesPresenter(DefaultDocTypesView_I view, NameValueCollection formData = null, bool isAjax = false)
			: base(view, formData, isAjax)
		{
			_localView = view;

			try
			{
				// user must have at least one doc type they have permission to add in order to proceed.
				if (!_currentUser.HasSpecifiedPermissionForAnyDocType("AllowDocAdd", false))
				{
					_localView.ShowNoPermissionError = true;
				}
			}
			catch (Exception ex)
			{
				// Log and show exception
				_localView.LogAndShowException(ex);
			}
		}
		#endregion
		#region FolderSettings

		/// <summary>
		/// A fresh FolderSettings is made for each presenter and read by FillCatalogCombo.
		/// </summary>
		FolderSettings folderSettings = new FolderSettings();

		#endregion

		#region Ajax_GetOnDemandComboBoxDataSource
		public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
		{
			// Loads the user afresh from the view's authenticated id. Nullable .Value throws
			// InvalidOperationException if no id is set.
			User currentUser = new User();
			currentUser.LoadByPrimaryKey(_localView.AuthenticatedUser_Id.Value);
			switch (id)
			{
				case "odcb_defaultDocType":
					Guid? catalogId = null;
					Guid parsedCatalogId;
					// A null or non-GUID selection leaves catalogId null.
					if (Guid.TryParse(_localView.SelectedCatalog, out parsedCatalogId)) // examples: if changeEvent then selectedCatalog='catalog' | if formDataKey='odcb_catalog' then selectedCatalog=Id
						catalogId = parsedCatalogId;

					return new OnDemandComboBoxDocTypeDataSource(currentUser, catalogId, false);
				case "odcb_catalog":
				// Any id that is not the doc-type combo, including unknown ids, gets the catalog
				// list.
				default:
					return new OnDemandComboBox2dDataTableDataSource(FillCatalogCombo(currentUser));
			}
		}
		/// <summary>
		/// Builds name/value rows of catalog name and Id string from the catalogs that
		/// LoadCatalogsByMembershipAndOptionalPermission returns for AllowDocAdd. FolderSettings
		/// decides whether created-by is also checked.
		/// </summary>
		private System.Data.DataTable FillCatalogCombo(User currentUser)
		{
			// get catalogs this user has any sort of permissions to, including parent permissions
			var catalogs = new CatalogCollection();
			catalogs.LoadCatalogsByMembershipAndOptionalPermission(currentUser, "AllowDocAdd", folderSettings.CheckCreatedByWhenLoadingCatalogList);

			var catalogDataTable = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
			foreach (Catalog catalog in catalogs)
				catalogDataTable.Rows.Add(new object[] { catalog.Name, catalog.Id.Value.ToString() });
			return catalogDataTable;
		}
		#endregion

		#region METHODS
		/// <summary>
		/// Returns the stored default doc type only if it is among the doc types the user may add
		/// in that catalog; otherwise it returns null. For example, if the stored default is X but
		/// the user may add only Y and Z there, the result is null.
		/// </summary>
		private string GetDefaultDocTypeForSelectedCatalog(Guid selectedCatalogId)
		{
			// first, determine if the user has permission to the default doc type they have chosen for the selected catalog
			var docTypesCollectionWithPermissions = new DocTypeCollection();
			docTypesCollectionWithPermissions.LoadByCatalogAndSpecifiedPermission(selectedCatalogId, _currentUser, "AllowDocAdd", false);

			var existingDefaultDocType = new UserDefaultDocType();
			existingDefaultDocType.LoadByCatalog(_currentUser.Id.Value, selectedCatalogId);

			foreach (var dt in docTypesCollectionWithPermissions)
				if (dt.Id.Value == existingDefaultDocType.DocTypeId.Value)
				{
					Guid selectedDocType = dt.Id.Value;
					return selectedDocType.ToString();
				}

			return null;
		}
		#endregion

		#region INTERFACE METHODS: Ajax_GetContent
		public override string Ajax_GetContent(string targetTypeOptional)
		{
			// Both paths need a catalog, so a post without one does nothing.
			if (string.IsNullOrEmpty(_localView.SelectedCatalog))
				return null;

			User currentUser = _currentUser;
			UserDefaultDocType udt;

			Guid selectedCatalogId;
			Guid.TryParse(_localView.SelectedCatalog, out selectedCatalogId);

			Guid selectedDocTypeId;
			Guid.TryParse(_localView.SelectedDocType, out selectedDocTypeId);

			// A change event only refreshes the doc-type combo and returns early, so nothing is
			// saved on this path.
			if (_formData["changeEvent"] != null)
			{
				string script = string.Empty;
				IOnDemandComboBoxDataSource comboDataSource;
				switch (_formData["changeEvent"])
				{
					case "catalog":
						comboDataSource = GetOnDemandComboBoxDataSource("odcb_defaultDocType");
						// Produces a call such as
						// _ODCB_Reload('odcb_defaultDocType','<rows>','<id>');. It asks for rows 0
						// to 65535 with a Contains filter. When there is no permitted default,
						// string.Format turns the null into an empty string, giving ''.
						script += string.Format("{0}('{1}','{2}','{3}');",
							"_ODCB_Reload",
							"odcb_defaultDocType",
							comboDataSource.GetNextRowsAsJavascriptStringArray(0, ushort.MaxValue, false, false, null, OnDemandComboBox._ODCB_FilterStyle.Contains),
							GetDefaultDocTypeForSelectedCatalog(selectedCatalogId));
						break;
					default:
						// Only "catalog" is accepted; any other change event throws.
						throw new Exception("Invalid change event.");
				}
				return HtmlHelper.GetScriptElementAsString(script);
			}
			
			// Upsert: the existing row for this user and catalog is updated, or a new row is added
			// with both keys set.
			udt = new UserDefaultDocType();
			if (!udt.LoadByCatalog(currentUser.Id.Value, selectedCatalogId))
			{
				udt.AddNew();
				udt.UserId = currentUser.Id.Value;
				udt.CatalogId = selectedCatalogId;
			}
			// The doc type is set on both the loaded and the new row before the single Save.
			udt.DocTypeId = selectedDocTypeId;
			udt.Save();
			return Core.Ajax_GetShowInfoMessageBoxScript(Resources.md_MessageBox_Title_Success, Resources.user_DefaultDocTypes_SelectionApplied);
		}
		#endregion
	}
	#endregion
}
