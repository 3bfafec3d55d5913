/*
 * Picks a grid-specific content-card data source from the view's content location and offers it to
 * filter and sort panels. The constructor stores the location, builds the data source, and then
 * calls the virtual Initialize hook. On non-Ajax requests it also resolves the apply-redirect URL
 * from form data and calls the virtual LoadExistingValues hook. Both hooks run inside this base
 * constructor, so a subclass's own constructor body has not run yet when they execute. The
 * protected helpers turn the data source's columns into drop-down rows with per-column data types
 * and input masks, and return null when the source opts out of filtering or sorting through a
 * marker interface.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Web;
using System.Web.UI;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.BusinessObjects.Web;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.PacketList;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    public class FilterSortBasePresenter : LocalUserControlMaterialDesignPresenter
    {
        #region Types

        /// <summary>
        /// Flag values; only Filtering and Sorting get their own column predicate in
        /// GetFilterOrSortItemDataSource, so Both, or any other value, falls to the default branch
        /// and accepts every column.
        /// </summary>
        [Flags]
        protected enum IntendedUse
        {
            Filtering = 0x1,
            Sorting = 0x2,
            Both = Filtering | Sorting,
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Precondition: view must be non-null and carry a content location, because
        /// SetupDataSource reads _contentLocation.Value and casts _view, and the non-Ajax branch
        /// writes to view.
        /// </summary>
        public FilterSortBasePresenter(FilterSortBaseView_I view, NameValueCollection formData = null, bool isAjax = false)
            : base(view, formData, isAjax)
        {
            if (view != null)
            {
                // Copied before SetupDataSource, which switches on this field.
                _contentLocation = view.ContentLocation;
            }

            // Runs before Initialize so that overrides can already use _dataSource.
            SetupDataSource();

            Initialize();
            #region Ajax
            // Ajax Session Bypass; dont wait for callback before
            // loading existing values...just go ahead and do it
            if (!isAjax)
            {
                // A posted app-relative path such as "~/Search.aspx" becomes an absolute path
                // under the application root, for example "/app/Search.aspx".
                if (_formData["_FAS_OnApplyRedirectUrl"] != null)
                {
                    view.OnApplyRedirectUrl = VirtualPathUtility.ToAbsolute(_formData["_FAS_OnApplyRedirectUrl"]);
                }
                // Skipped for Ajax requests, so the Ajax presenter instance never loads saved
                // values.
                LoadExistingValues();
            }
            #endregion
        }

        #endregion

        #region Methods

        /// <summary>
        /// Meant to be overridden.  This is invoked from the constructor.
        /// </summary>
        protected virtual void Initialize()
        {
            // do nothing
        }

        /// <summary>
        /// Meant to be overridden.  This is invoked from the constructor.
        /// </summary>
        protected virtual void LoadExistingValues()
        {
            // do nothing
        }

        /// <summary>
        /// Maps each TypeOfGrid to one concrete data source class. Most are built from the page,
        /// the current user, null and the session. Messages and EventViewer take no null argument.
        /// Search uses the view's session state and the form data. DocumentHistory, BrowseCatalog
        /// and PacketSearch first pull an item id, a parent-folder value or a packet out of the
        /// form data. Unknown grid types throw NotImplementedException.
        /// </summary>
        private void SetupDataSource()
        {
            // The view must be the concrete FilterSortBase control, or this cast throws
            // InvalidCastException.
            Page page = ((FilterSortBase)_view).Page;
            LocalContentCardCollectionDataSource dataSource;
            TypeOfGrid gridType = _contentLocation.Value;
            switch (gridType)
            {
                case TypeOfGrid.ApprovalQueue:
                    dataSource = new ContentCardCollectionApprovalQueueDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.AdminApprovalQueue:
                    dataSource = new ContentCardCollectionAdminApprovalQueueDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.ReviewApprovalQueue:
                    dataSource = new ContentCardCollectionReviewApprovalQueueDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.HistoryApprovalQueue:
                    dataSource = new ContentCardCollectionHistoryApprovalQueueDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.WorkQueue:
                    dataSource = new ContentCardCollectionWorkQueueDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.AdminWorkQueue:
                    dataSource = new ContentCardCollectionAdminWorkQueueDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.Retention:
                    dataSource = new ContentCardCollectionRetentionPoliciesDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.CodingQueue:
                    dataSource = new ContentCardCollectionCodingQueueDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.AdminCodingQueue:
                    dataSource = new ContentCardCollectionAdminCodingQueueDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.Messages:
                    dataSource = new ContentCardCollectionMessagesDataSource(page, _currentUser, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.CheckedOut:
                    dataSource = new ContentCardCollectionCheckedOutDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.Favorites:
                    dataSource = new ContentCardCollectionFavoritesDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.Search:
                    dataSource = new ContentCardCollectionSearchDataSource(page, _currentUser, null, ((FilterSortBase)_view).GetSessionState(), _formData);
                    break;
                case TypeOfGrid.EventViewer:
                    dataSource = new ContentCardCollectionEventViewerDataSource(page, _currentUser, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.DocumentHistory:
                    // Nullable; the data source receives null when the form data holds no content
                    // item id.
                    Guid? contentItemId = _formData.GetContentItemGuidFromCollection();
                    dataSource = new ContentCardCollectionDocumentHistoryDataSource(page, _currentUser, contentItemId, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.BrowseCatalog:
                    String encryptedContentItemIdForFolder = _formData.GetEncryptedParentFolderInfoFromCollection();
                    dataSource = new ContentCardCollectionFolderBrowserDataSource(page, _currentUser, null, encryptedContentItemIdForFolder, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.FieldOnlySearch:
                    dataSource = new ContentCardCollectionFieldOnlySearchDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.SignatureQueue:
                    dataSource = new ContentCardCollectionSignatureQueueDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                    dataSource = new ContentCardCollectionSignatureQueueDocsAwaitingSignaturesDataSource(page, _currentUser, null, HttpContext.Current.Session);
                    break;
                case TypeOfGrid.PacketSearch:
                    bool isModified;
                    int scanCount;
                    // The isModified flag read from the form data is passed on to the packet data
                    // source.
                    Packet packetObj = _formData.GetPacketFromFormData(out scanCount, out isModified);
                    dataSource = new ContentCardCollectionPacketDataSource(page, _currentUser, packetObj, HttpContext.Current.Session, isModified, false);
                    break;
                default:
                    throw new NotImplementedException();
            }
            // A source that implements neither capability interface is rejected, so _dataSource
            // always supports at least one of filtering or sorting.
            if ((dataSource is IFilterableDataSource) == false && (dataSource is ISortableDataSource) == false)
            {
                throw new NotImplementedException("Data source must implement either IFilterableDataSource or ISortableDataSource interfaces.");
            }
            // Assigned only after the check passes; when any branch throws, the field stays unset.
            _dataSource = dataSource;
        }

        /// <summary>
        /// Returns the choices for what to filter by
        /// </summary>
        public ColumnFilters2 GetItemSelectionDataSource()
        {
            // Returns null when the source opted out through IDontFilterOverride or is not
            // filterable, and also when the view has no content location.
            IFilterableDataSource dataSource = GetDataSourceAsFilterable();
            if (dataSource == null)
            {
                return null;
            }
            if (_view.ContentLocation != null)
            {
                // With zero filters, the panel gets one blank ColumnFilter2, which gives the UI a
                // single empty row to show instead of nothing.
                if (dataSource.Filters.Count == 0)
                {
                    // make a single empty ColumnFilter2 rather than have an empty ColumnFilters2
                    return new ColumnFilters2(new[] { new ColumnFilter2() });
                }
                else
                {
                    return dataSource.Filters;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// DataTable.Columns.Add() with no arguments creates one column with a default name such as
        /// "Column1".
        /// </summary>
        protected static DataTable GetEmpty1dDataTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add();
            return dt;
        }

        /// <summary>
        /// Will return null if there are no filters of this type.
        /// </summary>
        /// <param name="filterSortDs">The data source</param>
        /// <param name="intendedUse">Whether the drop down items are for filtering or sorting</param>
        /// <returns></returns>
        protected static DataTable GetFilterOrSortItemDataSource(IFilterableOrSortableDataSourceBase filterSortDs, IntendedUse intendedUse, out Dictionary<string, TypeOfData> itemDataTypes, out Dictionary<string, string> fieldMasks)
        {
            // Builds a name/value table of column headers and keys, plus two dictionaries keyed by
            // column key. A null source yields an empty table and empty dictionaries. Both out
            // parameters are assigned on every path, as C# requires.
            DataTable dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
            if (filterSortDs == null)
            {
                // on 1st time load this can be empty
                fieldMasks = new Dictionary<string, string>();
                itemDataTypes = new Dictionary<string, TypeOfData>();
                return dt;
            }
            ColumnInfoCollection columnCollection = filterSortDs.FieldsForFilteringOrSorting;
            // Half the column count is only an initial capacity; the dictionaries grow as needed.
            itemDataTypes = new Dictionary<string, TypeOfData>(columnCollection.Items.Count / 2);
            fieldMasks = new Dictionary<string, string>(columnCollection.Items.Count / 2);

            Func<ColumnInfo, bool> whereClause;
            // Filtering keeps IsFilterable columns, Sorting keeps IsSQLSortable columns, and
            // anything else keeps all columns.
            switch (intendedUse)
            {
                case IntendedUse.Filtering:
                    whereClause = x => x.IsFilterable;
                    break;
                case IntendedUse.Sorting:
                    whereClause = x => x.IsSQLSortable;
                    break;
                default:
                    whereClause = x => true;
                    break;
            }
            // Rows are sorted by the displayed localized header, not by key, so the drop-down
            // reads alphabetically in the user's language.
            var columnsOrdered = columnCollection.Items.Where(whereClause).OrderBy(x => x.LocalizedHeader);
            foreach (ColumnInfo column in columnsOrdered)
            {
                // Each row holds the header as the display name and the key as the value.
                dt.Rows.Add(column.LocalizedHeader, column.Key);
                // Dictionary.Add throws ArgumentException if two selected columns share a key.
                itemDataTypes.Add(column.Key, column.DataType);

                String mask = String.Empty;
                switch (column.DataType)
                {
                    case TypeOfData.Numeric:
                        // DecimalLength defaults to 0 when unset, so a numeric column without a
                        // length gets the integer mask.
                        mask = Dravobex.ASPNET.Controls.MaterialDesign.Components.TextBox.GetNumericMask(column.DecimalLength ?? 0);
                        break;
                    case TypeOfData.Date:
                        // The column's own format string wins. When it is empty, the current UI
                        // culture's short date pattern is used, for example "M/d/yyyy" under
                        // en-US.
                        mask = column.DataFormatString;

                        // if they did not specify a format string, use their culture's formatting
                        if (String.IsNullOrEmpty(mask))
                        {
                            var cultureInfo = Thread.CurrentThread.CurrentUICulture;
                            mask = cultureInfo.DateTimeFormat.ShortDatePattern;
                        }
                        break;
                    default:
                        break;
                }
                // Every selected column gets a mask entry, and it is String.Empty for types other
                // than Numeric and Date.
                fieldMasks.Add(column.Key, mask);
            }
            return dt;
        }

        /// <summary>
        /// Each call creates a new serializer for a map from string to a list of string arrays.
        /// </summary>
        protected DataContractJsonSerializer GetJsonSerializerForDictionary_String_ListString()
        {
            // UseSimpleDictionaryFormat = true, otherwise the object would look like this:
            // { "foo":[{"Key" : "red",  "Value" : "foo"}, {"Key" : "green",   "Value" : "baz"}]}
            // With "UseSimpleDictionaryFormat = true", it would look like this:
            // { "foo":[{"red" : "foo"}, {"green" : "baz"}]}
            return new DataContractJsonSerializer(typeof(Dictionary<String, List<String[]>>), new DataContractJsonSerializerSettings() { UseSimpleDictionaryFormat = true });
        }

        /// <summary>
        /// Serializes a List of string arrays as a JSON array of arrays, for example
        /// [["a","b"],["c"]].
        /// </summary>
        protected DataContractJsonSerializer GetJsonSerializerForListString()
        {
            return new DataContractJsonSerializer(typeof(List<String[]>));
        }

        /// <summary>
        /// Sometimes the data source implements IFilterableOrSortableDataSourceBase, yet for one reason or another, 
        /// the filtering portion (defined in IFilterableDataSource) should be disabled for a specific use.  
        /// In this situation, the data soruce should also implement IDontFilterOverride, and the data
        /// source that the user will see when they double click on the "Filtering" item will not
        /// make itself available for filtering (i.e. it will appear empty).
        /// </summary>
        /// <returns>Returns null if IDontFilterOverride is enabled, otherwise it returns the data source.</returns>
        protected IFilterableDataSource GetDataSourceAsFilterable()
        {
            // The marker check comes before the cast, so opting out wins even when the source also
            // implements IFilterableDataSource.
            if (_dataSource is IDontFilterOverride)
            {
                return null;
            }
            else
            {
                // The as cast yields null when the source is not filterable.
                return _dataSource as IFilterableDataSource;
            }
        }

        /// <summary>
        /// Same concept as GetDataSourceAsFilterable(), but with sorting/IDontSortOverride instead.
        /// </summary>
        /// <returns>Returns null if IDontSortOverride is enabled, otherwise it returns the data source.</returns>
        protected ISortableDataSource GetDataSourceAsSortable()
        {
            // The opt-out marker is checked first, exactly as in GetDataSourceAsFilterable.
            if (_dataSource is IDontSortOverride)
            {
                return null;
            }
            else
            {
                // Null when the source does not implement ISortableDataSource.
                return _dataSource as ISortableDataSource;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Stays null when the constructor received a null view.
        /// </summary>
        private Nullable<TypeOfGrid> _contentLocation;

        /// <summary>
        /// The filter or sort panel this presenter serves.
        /// </summary>
        protected new FilterSortBaseView_I _view => (FilterSortBaseView_I)base._view;
        /// <summary>
        /// Set once by SetupDataSource during construction.
        /// </summary>
        protected LocalContentCardCollectionDataSource _dataSource;

        #endregion
    }

}
