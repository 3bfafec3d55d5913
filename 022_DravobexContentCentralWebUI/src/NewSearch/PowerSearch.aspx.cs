/*
 * Builds the power search page. On load it sets the content container layout, the toolbar title
 * and the guided tour script, then creates a PowerSearchPresenter from the query string and stores
 * it in the base view. The view methods let the presenter add catalog check boxes and hidden
 * catalog names, and fill the document type, index field and startup script containers with
 * prepared HTML. For Ajax calls, a separate page instance is paired with a presenter fed from the
 * posted form data.
 */
using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using static Dravobex.ASPNET.Controls.MaterialDesign.Components.ContentContainer;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;

using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Tour;

namespace Dravobex.ContentCentral.WebUI.NewSearch {

	public class PowerSearch : ViewBase, PowerSearchView_I {

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			this.ContentContainer_ForcedContentMode = ContentModeType.evenpadding;
			this.ContentContainer_RefreshContentOnBrowserBackButton = true;

			base.Toolbar_Title = Properties.Resources.md_ToolBar_Title_PowerSearch;
			base.AddPostScript(TourFactory.GetPowerSearchTourScriptContent(), null);
			((Master) base.Master).ShowTourStarter();

			base._presenter = new PowerSearchPresenter(this, base.Request.QueryString);
		}

		/// <summary>
		/// Creates a new page instance with event validation switched off, rather than using this
		/// one, and gives the presenter the posted form data in place of a query string.
		/// </summary>
		public override MaterialDesignPresenter Ajax_GetPresenter(System.Collections.Specialized.NameValueCollection formData) {
			var ps = new PowerSearch();
			ps.EnableEventValidation = false;
			return new PowerSearchPresenter(ps, formData, isAjax: true);
		}

		public void AddCatalogCheckBox(string id, string catalogName, bool isSelected) {
			var ctrl = (CheckBox) MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<CheckBox>(
				this.Page,
				"~/MaterialDesign/UserControlWrappers/CheckBoxWrapper.ascx"
			);
			ctrl.ID = id;
			ctrl.Checked = isSelected;
			// When changed, each check box calls the client-side handler with itself as the
			// argument.
			ctrl.ClientEvents_OnChange = "powersearch_CatalogCheckBoxChanged(this);";
			ctrl.LabelText = catalogName;
			this.container_catalogs.Controls.Add(ctrl);
		}

		public void AddCatalogNameHidden(string id, string catalogName) {
			var hidden = new HtmlInputHidden();
			hidden.ID = id;
			hidden.Value = catalogName;
			this.container_catalogs.Controls.Add(hidden);
		}

		public void AddInitialDocTypeContent(string content) {
			// Null or empty content leaves the container's declared markup as it is.
			if(!String.IsNullOrEmpty(content)) {
				this.container_docTypes.InnerHtml = content;
			}
		}

		public void AddInitialIndexFieldContent(string content) {
			if(!String.IsNullOrEmpty(content)) {
				this.container_indexFields.InnerHtml = content;
				// The display style is removed only when content exists, so empty content keeps
				// the index field group styled as declared.
				this.group_indexFields.Style.Remove("display");
			}
		}

		public void AddInitialScriptContent(string content) {
			if(!String.IsNullOrEmpty(content)) {
				this.initialScriptContent.InnerHtml = content;
			}
		}

		public string FullText {
			// Reads the value through the helper from the stored form data, the text box and its
			// field name.
			get { return ComponentHelper.GetTextBoxValue(_formData, _fts, "_fts"); }
			set {
				this._fts.ValueAsString = value;
			}
		}

		#region Declarations

		protected System.Web.UI.HtmlControls.HtmlGenericControl container_fulltext;
		protected Dravobex.ASPNET.Controls.MaterialDesign.Components.ASCX.TextBox _fts;

		protected System.Web.UI.HtmlControls.HtmlGenericControl container_catalogs;

		protected System.Web.UI.HtmlControls.HtmlGenericControl container_docTypes;

		protected System.Web.UI.HtmlControls.HtmlGenericControl group_indexFields;
		protected System.Web.UI.HtmlControls.HtmlImage img_indexFieldsSortInfo;
		protected System.Web.UI.HtmlControls.HtmlGenericControl container_indexFields;

		protected System.Web.UI.HtmlControls.HtmlGenericControl initialScriptContent;

		#endregion Declarations
	}
}
