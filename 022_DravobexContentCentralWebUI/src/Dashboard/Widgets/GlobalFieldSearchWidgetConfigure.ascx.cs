/*
 * Configuration form for the global-field search widget, with a single-select combo box for the
 * global field and a multi-select one for catalogs. OnLoad binds an empty catalog source and then
 * builds the presenter. The presenter fills the lists and the current selection through the
 * write-only properties, and reads the user's choices back from posted form data through
 * GlobalFieldId and CatalogIds.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Dashboard.Widgets.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Dashboard.Widgets
{
	public partial class GlobalFieldSearchWidgetConfigure :
		Widget,
		GlobalFieldSearchWidgetConfigureView_I
	{
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// must have datasource so we can databind...
			odcb_catalogs.DataSource = new OnDemandComboBox2dDataTableDataSource(new DataTable());
			odcb_catalogs.DataBind();

			_presenter = new GlobalFieldSearchWidgetConfigurePresenter(this, Request.QueryString);
		}

		public override MaterialDesignPresenter Ajax_GetPresenter(
			System.Collections.Specialized.NameValueCollection formData)
		{
			return new GlobalFieldSearchWidgetConfigurePresenter(new GlobalFieldSearchWidgetConfigure(), formData, true);
		}

		/// <summary>
		/// Id of the catalog combo box, the same id used to read its selected values from form
		/// data.
		/// </summary>
		public string GetCatalogListId()
		{
			return "odcb_catalogs";
		}

		public OnDemandComboBox2dDataTableDataSource CatalogList {
			set {
				odcb_catalogs.DataSource = value;
				odcb_catalogs.DataBind();
			}
		}

		public OnDemandComboBoxGlobalFieldDataSource GlobalFieldList {
			set {
				odcb_globalFields.DataSource = value;
				odcb_globalFields.DataBind();
			}
		}

		public Guid? GlobalFieldId {
			get {
				OnDemandComboBoxValue odcbValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(
					_formData, "odcb_globalFields");
				if (odcbValue != null) {
					if (String.IsNullOrEmpty(odcbValue.DisplayText)) {
						// if we had a value but it was empty/null displayed text
						// ... this means we probably had user retyped after
						//		choosing something so just let it return null...
						return null;
					}					
				}

				return OnDemandComboBox.GetSelectedValueAsGuidByFormDataAndId(_formData, "odcb_globalFields");
			}
			// A null value leaves any current selection unchanged.
			set {
				if (value.HasValue) {
					odcb_globalFields.SetSelectedValue(new OnDemandComboBoxValue(value.Value.ToString(), false));
				}
			}
		}

		public List<Guid> CatalogIds {
			get {
				string[] vals = OnDemandComboBox.GetMultiSelectValuesByFormDataAndId(_formData, "odcb_catalogs");
				// No selected catalogs gives null rather than an empty list; each value must be a
				// Guid string, or new Guid throws a FormatException.
				if (vals.Length == 0) return null;
                return vals.Select(v => new Guid(v)).ToList();
            }
		}

		public List<UserDashboardItem.Entry_GuidNullable_String> CatalogIdsAndNames {
			set {
                // A null or empty list leaves the catalog selection untouched; each entry becomes
                // a tuple of its Value text, then its Key text.
                if (value != null && value.Count > 0) {
                    odcb_catalogs.SetMultiSelectValues(
                        value.Select(v => new Tuple<string, string>(v.Value.ToString(), v.Key.ToString()))
                        .ToList());
                }
			}
		}
	}
}
