/*
 * Drives the sort view in three steps: it fills the column and direction combo boxes, copies the
 * data source's current sort order into the view, and turns posted form fields into a sort applied
 * to the data source. The column list starts with a placeholder row whose value is a marker id.
 * Ajax_ApplySort treats that marker as "no column chosen" and then applies an empty list of
 * orders. All three steps work on the _dataSource, _view and _formData held by the base presenter.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    /// <summary>
    /// Defines business logic for the legacy, combined "FilterSort" view (the view is a UserControl).
    /// </summary>
    public class SortPresenter : FilterSortBasePresenter
    {
        #region Variables
        /// <summary>
        /// The placeholder row in the column combo and the check in Ajax_ApplySort both use this
        /// marker, so they must keep the same value. If only one changed, the placeholder would be
        /// applied as a real column key.
        /// </summary>
        private const string SortColumnDefaultItemId = "{46CC8C67-6B87-4EDA-AE85-DCC0CD53A5E1}";
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public SortPresenter(SortView_I view
            , NameValueCollection formData = null
            , bool isAjax = false
        ) : base(view, formData, isAjax)
        {
        }

        #endregion

        #region Overrides of GenericPresenter

        protected override void LoadExistingValues()
        {
            SortView_I sortView = (SortView_I)_view;

            ISortableDataSource ds = GetDataSourceAsSortable();
            // The column and direction are selected only when the source already has a sort
            // column; with an empty key both combos keep their defaults. The catalog checkbox
            // visibility is set in either case.
            if (!string.IsNullOrEmpty(ds.SortOrder.ColumnInfoKey))
            {
                sortView.SelectedSortColumn = new OnDemandComboBoxValue(ds.SortOrder.ColumnInfoKey);

                // The Descending flag becomes an enum name, for example true gives "Descending",
                // and that name is the value the direction combo selects.
                SortDirection2 sortDirection = ds.SortOrder.Descending ? SortDirection2.Descending : SortDirection2.Ascending;
                sortView.SelectedSortDirection = new OnDemandComboBoxValue(sortDirection.ToString());
            }

            // allow/disallow checkbox for capability to sort catalog
            sortView.SetCatalogSortVisible = ds.AllowCatalogLevelSort;
        }
        #endregion

        #region Instance Methods

        public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
        {
            IOnDemandComboBoxDataSource ds;

            // NOTE: ID of the combo box determines which DataSource object to return
            switch (id)
            {
                case "sortColumn":
                    DataTable dt = GetFilterOrSortItemDataSource(_dataSource as IFilterableOrSortableDataSourceBase, IntendedUse.Sorting
                        , out Dictionary<string, TypeOfData> typeDictionary
                        , out Dictionary<string, string> formatStringDictionary
                    );
                    // Column 0 holds the visible label and column 1 the value. Inserting at index
                    // 0 puts the placeholder ahead of every real column.
                    DataRow sortLabelRow = dt.NewRow();
                    sortLabelRow[0] = Properties.Resources.controls_sort_DefaultSortColumn;
                    sortLabelRow[1] = SortColumnDefaultItemId;
                    dt.Rows.InsertAt(sortLabelRow, 0);

                    // Dictionary.Add throws if the data source's type map already contains an
                    // empty key.
                    typeDictionary.Add("", TypeOfData.Text);

                    ds = new SingleFilterOnDemandComboBox2dDataTableDataSource(dt
                        , typeDictionary
                        , null
                    );
                    break;

                case "sortDirection":
                    ds = new OnDemandComboBoxEnumDataSource<SortDirection2>(new SortDirection2[] { SortDirection2.None });
                    break;

                case "empty":
                default:
                    // defaults to empty for any id not handled, including "empty" id
                    ds = new OnDemandComboBox1dDataTableDataSource(GetEmpty1dDataTable());
                    break;
            }

            return ds;
        }

        /// <summary>
        /// Note: implementation may handle different control IDs and change ways of handling the data
        /// as patterns for API communication evolve.
        /// </summary>
        public string Ajax_ApplySort()
        {
            List<DataOrder> dataOrders = new List<DataOrder>();

            // optional value that will tell us if this is a catalog sort
            bool isCatalog = false;
            // An HTML checkbox without a value attribute posts "on" when it is checked and nothing
            // when it is not. A missing field therefore leaves isCatalog false.
            if(_formData["applyCatalogSort"] != null)
            {
                isCatalog = _formData["applyCatalogSort"].Equals("on");
            }


            if (_formData.AllKeys.Contains("_FAS_SelectedSortColumn"))
            {
                string sortColumn = _formData["_FAS_SelectedSortColumn"];
                // The placeholder marker, a missing direction field or an empty value all leave
                // dataOrders empty. ApplySort below still runs with that empty list.
                if (sortColumn != SortColumnDefaultItemId && _formData.AllKeys.Contains("_FAS_SelectedSortDirection"))
                {
                    string sortDirectionString = _formData["_FAS_SelectedSortDirection"];
                    if (!string.IsNullOrEmpty(sortColumn) && !string.IsNullOrEmpty(sortDirectionString))
                    {
                        // Enum.Parse throws on an unknown name. In Sort.Ajax_GetContent the
                        // exception is caught and "" is returned instead of null.
                        SortDirection2 sortDirection = (SortDirection2)System.Enum.Parse(
                            typeof(SortDirection2), sortDirectionString);

                        // For example, column "Title" with direction "Descending" gives
                        // ColumnInfoKey "Title" and Descending true. "Ascending" or "None" gives
                        // false.
                        dataOrders.Add(new DataOrder
                        {
                            ColumnInfoKey = sortColumn,
                            Descending = sortDirection == SortDirection2.Descending
                        });
                    }
                }
            }

            // ui can add catalog back and allow/disable sort criteria always applying
            if (_dataSource is ISortableDataSource sortable)
            {
                // Sources that are not ISortableDataSource are left unchanged, and null is
                // returned either way.
                sortable.ApplySort(dataOrders, isCatalog);
            }

            return null;
        }

        #endregion

        #region Nested Types


        [System.Serializable]
        public class DataOrder
        {
            /// <summary>
            /// A new DataOrder starts with an empty column key and ascending order.
            /// </summary>
            public string ColumnInfoKey = "";
            public bool Descending = false;
        }
        #endregion
    }
}
