using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.Base.Utility;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System;
using System.Collections.Specialized;
using System.Web.UI;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    /// <summary>
    /// Defines the behavior for sorting a set of API data and the corresponding view (typically a user control;
    /// see <see cref="Sort"/> for the standard MaterialDesign sort view).
    /// </summary>
    /// <remarks>
    /// API data does not have to be retrieved from REST/XML web services.
    /// </remarks>
    public class Sort : FilterSortBase, SortView_I
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public Sort() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public Sort(NameValueCollection formData_optional) : base(formData_optional)
        {
        }

        #endregion

        #region Methods | ASPX Page Events

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The presenter is built from the query string, not the posted form. It must exist
            // before the combo boxes ask it for data sources.
            _presenter = new SortPresenter(this, Request.QueryString);

            ConfigureComboBoxes();
        }

        #endregion

        #region Methods | ASPX Control


        void ConfigureComboBoxes()
        {
            // combo box data source is based on the ID passed into the call to GetOnDemandComboBoxDataSource.
            OnDemandComboBox sortColumnComboBox = (OnDemandComboBox)FindControl("sortColumn");
            // The combo box ID doubles as the data source key, so "sortColumn" and "sortDirection"
            // must match the cases in SortPresenter. Any other ID gets an empty source.
            sortColumnComboBox.DataSource = _presenter.GetOnDemandComboBoxDataSource(sortColumnComboBox.ID);
            sortColumnComboBox.DataBind();

            // combo box data source is based on the ID passed into the call to GetOnDemandComboBoxDataSource.
            OnDemandComboBox sortDirectionComboBox = (OnDemandComboBox)FindControl("sortDirection");
            sortDirectionComboBox.DataSource = _presenter.GetOnDemandComboBoxDataSource(sortDirectionComboBox.ID);
            sortDirectionComboBox.DataBind();
        }

        #endregion

        #region Implementation of SortView_I


        public bool SetCatalogSortVisible
        {
            set
            {
                // FindControl returns null when the control is absent, and setting Visible on null
                // throws.
                Control ctrl = FindControl("applyCatalogSort");
                ctrl.Visible = value;
            }
        }

        /// <summary>
        /// Sets the currently selected sort column, if sorting is supported.
        /// </summary>
        public OnDemandComboBoxValue SelectedSortColumn
        {
            set
            {
                OnDemandComboBox ocb = (OnDemandComboBox)FindControl("sortColumn");
                ocb.SetSelectedValue(value);
            }
        }

        /// <summary>
        /// Sets the currently selected sort direction, if sorting is supported.
        /// </summary>
        public OnDemandComboBoxValue SelectedSortDirection
        {
            set
            {
                OnDemandComboBox ocb = (OnDemandComboBox)FindControl("sortDirection");
                ocb.SetSelectedValue(value);
            }
        }

        /// <summary>
        /// Where to redirect after successfully applying sort.
        /// Note that you can control this behavior with sort JavaScript.
        /// </summary>
        public string OnApplyRedirectUrl
        {
            set
            {
                Button btn = (Button)Dravobex.ContentCentral.WebUI.Base.Utility.Utility.FindControlRecursive(this, "__actionbox_button_go");
                btn.ClientEvents_OnClick = "sort_applySort('" + value + "');";
            }
        }
        #endregion

        #region AJAX Request Handling

        /// <summary>
        /// Returns null when _FAS_Type is missing. Otherwise it returns the result of
        /// Ajax_ApplySort, which is always null. Any exception while building or applying the sort
        /// is caught and "" is returned, so only "" signals a failure. A new Sort instance serves
        /// as the presenter's view.
        /// </summary>
        public override string Ajax_GetContent(NameValueCollection formData, string targetTypeOptional, Action<Exception> exceptionLoggingAction, string loginPageRelativeLocation)
        {
            var ctLocation = KeyValueUtility.GetContentLocationFromCollection(formData);
            bool isCatalogGrid = ctLocation.HasValue && ctLocation.Value.ToString() == "CatalogSearchGrid";

            if (formData["_FAS_Type"] == null)
            {
                return null;
            }

            try
            {
                SortPresenter p = new SortPresenter(new Sort(), formData, true);
                return p.Ajax_ApplySort();
            }
            catch { }

            return "";
        }

        #endregion
    }
}
