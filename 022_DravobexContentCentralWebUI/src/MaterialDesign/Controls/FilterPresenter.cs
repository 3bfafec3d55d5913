using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.Controls
{
    /// <summary>
    /// Defines business logic for a legacy view that combines API data for both
    /// "Filtering" and "Sorting".  Currently, this view is still necessary because
    /// the implementation has not yet been refactored into separate views
    /// for filtering and sorting respectively.
    /// </summary>
    public class FilterPresenter : FilterSortBasePresenter
    {
        /// <summary>
        /// Represents the rules and values allowable for filter criteria.
        /// </summary>
        public class FilterRestrictions
        {
            private NameValueCollection _allowedValues = null;

            #region Properties

            /// <summary>
            /// A list of match types applicable to filter criteria.
            /// </summary>
            /// <remarks>
            /// Valid values are defined in the domain/space-specific DataTypeRule enum.
            /// </remarks>
            public System.Enum[] AllowedMatchTypes { get; set; } = null;

            /// <summary>
            /// A list of values applicable to filter criteria.
            /// </summary>
            public NameValueCollection AllowedValues
            {
                get
                {
                    return _allowedValues;
                }
                set
                {
                    _allowedValues = value;
                }
            }

            #endregion

            #region Methods

            /// <summary>
            /// Returns allowed values as an on-demand combo data source.
            /// </summary>
            public static IOnDemandComboBoxDataSource GetAllowedValuesAsOnDemandComboBoxDataSource(NameValueCollection allowedValues)
            {
                // Enumerating a NameValueCollection yields its keys. If a key was added more than
                // once, the indexer returns all its values joined by commas, so each name gives
                // exactly one row. allowedValues must not be null.
                DataTable dt = OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable();
                foreach (string name in allowedValues)
                {
                    dt.Rows.Add(new object[] { name, allowedValues[name] });
                }

                return new OnDemandComboBox2dDataTableDataSource(dt);
            }

            #endregion
        }

        #region Variables

        /// <summary>
        /// Both maps are keyed by column key and filled only by Initialize. Every restricted column
        /// gets a match type entry, even an empty one. A column gets a match value entry only when
        /// it has at least one allowed value.
        /// </summary>
        private Dictionary<string, List<string[]>> _matchTypeRestrictionValuesDict = new Dictionary<string, List<string[]>>();
        private Dictionary<string, NameValueCollection> _matchValueRestrictionValuesDict = new Dictionary<string, NameValueCollection>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        public FilterPresenter(FilterView_I view
            , NameValueCollection formData = null
            , bool isAjax = false
        ) : base(view, formData, isAjax)
        {
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// <para>
        /// Returns the current filter or sort criteria, or <c>null</c>
        /// if criteria could not be retrieved (<c>null</c> can mean that
        /// the data source does not support getting the selection data).
        /// </para>
        /// </summary>
        public ColumnFilters2 GetItemSelectionDataSource()
        {
            IFilterableDataSource ds = GetDataSourceAsFilterable();
            if (ds == null)
            {
                return null;
            }

            // Selection data is reported only when the view has a content location; otherwise the
            // result is null, the same as for a data source that is not filterable.
            if (_view.ContentLocation != null)
            {
                ColumnFilters2 filters = ds.Filters;
                if (filters.Count == 0)
                {
                    // return empty filter with blank column key to indicate that
                    // get selection is allowed, but there are no values set.
                    return new ColumnFilters2(new ColumnFilter2[] { new ColumnFilter2() });
                }

                return filters;
            }

            return null;
        }

        /// <summary>
        /// The table has one auto-named column and no rows.
        /// </summary>
        private static DataTable GetEmpty1dDataTable()
        {
            DataTable empty1dDataTable = new DataTable();
            empty1dDataTable.Columns.Add();
            return empty1dDataTable;
        }

        /// <summary>
        /// Returns single-quoted JavaScript equivalents for each type of match type list.
        /// </summary>
        public string Build_singlefilter_getMatchTypeDataSourceFromSelectionOrDataType_JavaScriptDeclarations()
        {
            // add filter match type restrictions to script
            List<string[]> defaultMatchTypeDataSource_numbers = new List<string[]>();
            List<string[]> defaultMatchTypeDataSource_dates = new List<string[]>();
            List<string[]> defaultMatchTypeDataSource_text = new List<string[]>();
            // Keys are the TypeOfData names, so client script looks up the list by the data type's
            // name. The lists are filled after they are placed in the dictionary, which works
            // because the dictionary holds the same list instances.
            Dictionary<string, List<string[]>> matchTypesByDataTypeDict = new Dictionary<string, List<string[]>>()
                {
                    { TypeOfData.Numeric.ToString(), defaultMatchTypeDataSource_numbers },
                    { TypeOfData.Date.ToString(), defaultMatchTypeDataSource_dates },
                    { TypeOfData.Text.ToString(), defaultMatchTypeDataSource_text },
                };

            Action<TypeOfData, List<string[]>> populateRestrictionsList = (dataType, arrList) =>
                {
                    SingleFilterPresenter.PopulateNameValueDataSourceByDataType(dataType, (name, value) =>
                        {
                            arrList.Add(new string[] { name, value });
                        });
                };

            populateRestrictionsList(TypeOfData.Numeric, defaultMatchTypeDataSource_numbers);
            populateRestrictionsList(TypeOfData.Date, defaultMatchTypeDataSource_dates);
            populateRestrictionsList(TypeOfData.Text, defaultMatchTypeDataSource_text);

            // add default filter match type list (which is essentially JSON)
            string singleFilterDefaultMatchTypeDataSource_JavaScriptArray;
            DataContractJsonSerializer serializer = GetJsonSerializerForDictionary_String_ListString();
            using (MemoryStream ms = new MemoryStream())
            {
                serializer.WriteObject(ms, matchTypesByDataTypeDict);
                // DataContractJsonSerializer writes UTF-8 by default, so the bytes are decoded as
                // UTF-8.
                singleFilterDefaultMatchTypeDataSource_JavaScriptArray = Encoding.UTF8.GetString(ms.ToArray());
            }

            // add match type and match value restrictions
            Build_singlefilter_getMatchTypeAndValueDataSourceFromSelectionOrDataType_JavaScriptDeclarations(out string filterRestrictionsJson, out string matchValueRestrictionsJson);

            // The two column-key maps are declared as empty objects before the per-column
            // assignment statements are appended. Those statements need the variables to exist
            // when they run. "{{}}" in the interpolated string produces "{}".
            return $"var singlefilter_defaultMatchTypeDataSourceFromDataType = {singleFilterDefaultMatchTypeDataSource_JavaScriptArray};\r\n"
                + $"var singlefilter_matchTypeDataSourceFromColumnKey = {{}};\r\n"
                + $"var singlefilter_matchValueDataSourceFromColumnKey = {{}};{filterRestrictionsJson}{matchValueRestrictionsJson}";
        }

        /// <summary>
        /// This emits one "map['key'] = [...];" statement per column. Keys go inside a
        /// single-quoted script literal, so they are encoded with JavaScriptStringEncode. The JSON
        /// arrays are inserted as written. Empty maps produce empty strings. Results depend on
        /// Initialize having run first.
        /// </summary>
        private void Build_singlefilter_getMatchTypeAndValueDataSourceFromSelectionOrDataType_JavaScriptDeclarations(out string filterRestrictionsJson, out string matchValueRestrictionsJson)
        {
            // match type
            StringBuilder sb = new StringBuilder();
            DataContractJsonSerializer serializer = GetJsonSerializerForListString();
            foreach (KeyValuePair<string, List<string[]>> kvp in _matchTypeRestrictionValuesDict)
            {
                string singleFilterMatchTypeDataSource_JavaScriptArray;
                using (MemoryStream ms = new MemoryStream())
                {
                    serializer.WriteObject(ms, kvp.Value);
                    singleFilterMatchTypeDataSource_JavaScriptArray = Encoding.UTF8.GetString(ms.ToArray());
                }

                sb.AppendFormat("\r\nsinglefilter_matchTypeDataSourceFromColumnKey['{0}'] = {1};"
                    , HttpUtility.JavaScriptStringEncode(kvp.Key)
                    , singleFilterMatchTypeDataSource_JavaScriptArray
                );
            }

            // match value
            StringBuilder sbMatchValues = new StringBuilder();
            foreach (var kvp in _matchValueRestrictionValuesDict)
            {
                // Allowed values are flattened to [name, value] pairs, so the same List<string[]>
                // serializer can be used for both maps.
                List<string[]> valueList = new List<string[]>(kvp.Value.Count);
                foreach (string name in kvp.Value)
                {
                    valueList.Add(new string[] { name, kvp.Value[name] });
                }

                string jsonString;
                using (MemoryStream ms = new MemoryStream())
                {
                    serializer.WriteObject(ms, valueList);
                    jsonString = Encoding.UTF8.GetString(ms.ToArray());
                }

                sbMatchValues.AppendFormat("\r\nsinglefilter_matchValueDataSourceFromColumnKey['{0}'] = {1};"
                    , HttpUtility.JavaScriptStringEncode(kvp.Key)
                    , jsonString
                );
            }

            filterRestrictionsJson = sb.ToString();
            matchValueRestrictionsJson = sbMatchValues.ToString();
        }

        /// <summary>
        /// Builds the per-column restriction maps from the data source's FilterRestrictions. A
        /// column with no allowed match types is removed from FieldsForFilteringOrSorting so it
        /// cannot be offered. Its match type entry is still recorded, as an empty list.
        /// </summary>
        protected override void Initialize()
        {
            IFilterableDataSource ds = GetDataSourceAsFilterable();
            if (ds != null)
            {
                Dictionary<string, FilterRestrictions> allowedFilterRestrictions = ds.FilterRestrictions;
                if (allowedFilterRestrictions != null)
                {
                    ColumnInfoCollection fields = ds.FieldsForFilteringOrSorting;
                    foreach (KeyValuePair<string, FilterRestrictions> kvp in allowedFilterRestrictions)
                    {
                        List<string[]> matchTypeValueList = new List<string[]>();
                        // Dictionary.Add throws on a duplicate key. Keys come from another
                        // dictionary, so they are unique here.
                        _matchTypeRestrictionValuesDict.Add(kvp.Key, matchTypeValueList);

                        // column info key and corresponding DataType
                        FilterRestrictions fr = kvp.Value;

                        // match types
                        System.Enum[] allowedMatchTypes = fr.AllowedMatchTypes;
                        if (allowedMatchTypes != null && allowedMatchTypes.Length >= 1)
                        {
                            TypeOfData dataType = fields.FromKey(kvp.Key).DataType;
                            // Passing allowedMatchTypes limits the generated names to those match
                            // types instead of the full list for the data type.
                            SingleFilterPresenter.PopulateNameValueDataSourceByDataType(dataType, (name, value) =>
                                {
                                    matchTypeValueList.Add(new string[] { name, value });
                                }, allowedMatchTypes);
                        }
                        else
                        {
                            // match types are required
                            fields.Remove(fields.FromKey(kvp.Key));
                        }

                        // match values
                        NameValueCollection allowedValues = fr.AllowedValues;
                        // Columns with no allowed values get no entry, so no restricted value list
                        // is supplied for them.
                        if (allowedValues != null && allowedValues.Count >= 1)
                        {
                            _matchValueRestrictionValuesDict.Add(kvp.Key, allowedValues);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The view is initialized before control IDs and data sources are set on it. An empty
        /// ColumnKey in columnFilter yields a blank row with nothing preselected.
        /// </summary>
        public void SetupNewSingleFilterRow(SingleFilterView_I singleFilterView
            , int controlIndex
            , ColumnFilter2 columnFilter
            , string additionalFirstRunRemoveItemScriptContent = null
            , string matchValueOnChangeScriptContent = null)
        {
            singleFilterView.Initialize();

            // set prefix for the single filter row
            singleFilterView.SetControlIdsWithSuffixRecursive("singleFilterRow", controlIndex.ToString("D2"));

            // show remove button for multiple rows, hide first row remove button
            string firstRunRemoveItemClientEventScript = "filterandsort_removeFilterRow(this);";
            if (!string.IsNullOrEmpty(additionalFirstRunRemoveItemScriptContent))
            {
                // The extra script is placed before the removal call so that it runs first.
                firstRunRemoveItemClientEventScript = additionalFirstRunRemoveItemScriptContent + firstRunRemoveItemClientEventScript;
            }
            singleFilterView.RemoveItem_ClientEvents_OnClick = firstRunRemoveItemClientEventScript;

            //
            // filter combo box config
            //
            SingleFilterOnDemandComboBox2dDataTableDataSource ds = (SingleFilterOnDemandComboBox2dDataTableDataSource)GetOnDemandComboBoxDataSource("filterItem");
            // The cast depends on "filterItem" returning this type. ds.ItemDataTypes is used below
            // to find the column's data type.
            singleFilterView.FilterItemDataSource = ds;

            //
            // match type combo box config
            //
            singleFilterView.MatchTypeDataSource = GetOnDemandComboBoxDataSource("matchType");

            // match value (text/numeric) onchange script override to support dynasearch integration, etc
            if (!string.IsNullOrEmpty(matchValueOnChangeScriptContent))
            {
                singleFilterView.MatchValueOnChangeScriptContent = matchValueOnChangeScriptContent;
            }

            //
            // set existing values
            //
            if (!string.IsNullOrEmpty(columnFilter.ColumnKey))
            {
                singleFilterView.SelectedFilterItem = new OnDemandComboBoxValue(columnFilter.ColumnKey);

                if (columnFilter.Condition != null)
                {
                    singleFilterView.MatchTypeDataSource = SingleFilterPresenter.GetNameValueDataSourceByDataType(ds.ItemDataTypes[columnFilter.ColumnKey]);
                    // The match type is selected by the rule's numeric enum value written as a
                    // string.
                    singleFilterView.SelectedMatchType = new OnDemandComboBoxValue(((int)columnFilter.Condition.Rule).ToString());

                    if (_matchValueRestrictionValuesDict.ContainsKey(columnFilter.ColumnKey))
                    {
                        singleFilterView.RestrictedMatchValuesDataSource = FilterRestrictions.GetAllowedValuesAsOnDemandComboBoxDataSource(_matchValueRestrictionValuesDict[columnFilter.ColumnKey]);
                    }

                    // NOTE: can be null (null values are allowed, unless match type is IS NULL).
                    // Example: _tx_user.userpassword IS NULL
                    string valueAsString = columnFilter.Condition.ValueAsString;
                    singleFilterView.SelectedMatchValue = valueAsString;
                }
            }
        }

        /// <summary>
        /// Note: will lookup data types from the original IFilterableDataSource, so <c>filters</c>
        /// just needs column key and value.
        /// </summary>
        public static ColumnFilters2 GetFiltersFromFormData(IFilterableOrSortableDataSourceBase filterSortDs, NameValueCollection formData)
        {
            // The posted value is a flat comma-separated list of URL-encoded triples: column key,
            // rule name, value. Encoding lets a value contain commas. For example,
            // "Title,Contains,a%2Cb" gives one filter with the value "a,b". A missing key returns
            // an empty collection.
            ColumnFilters2 filters = new ColumnFilters2();
            if (!formData.AllKeys.Contains("_FAS_SelectedFilter"))
            {
                return filters;
            }

            string _FAS_SelectedFilter = formData["_FAS_SelectedFilter"];
            string[] arrFilterInfo = _FAS_SelectedFilter.Split(',');
            // A current HTTP context is required.
            HttpServerUtility server = HttpContext.Current.Server;
            // If the part count is not a multiple of 3, the whole string is rejected: 5 parts give
            // no filters at all, not one filter.
            if (arrFilterInfo.Length % 3 != 0)
            {
                return filters;
            }

            // _FAS_SelectedFilter consists of multiple single filter rows.
            int numberOfSingleFilters = arrFilterInfo.Length / 3;
            List<SingleFilter> singleFilterList = new List<SingleFilter>(numberOfSingleFilters);

            // type dictionary for getting the datatype of each requested column
            FilterSortBasePresenter.GetFilterOrSortItemDataSource(filterSortDs, IntendedUse.Both
                , out Dictionary<string, TypeOfData> typeDict
                , out Dictionary<string, string> formatDict
            );

            for (int info = 0; info < arrFilterInfo.Length; info += 3)
            {
                // each SingleFilter will define data in following order:
                //   single filter item key (column key)
                //   single filter match type (rule)
                //   single filter match value (comparator value)
                string columnKey = server.UrlDecode(arrFilterInfo[info]);
                string ruleName = server.UrlDecode(arrFilterInfo[info + 1]);
                string ruleValue = server.UrlDecode(arrFilterInfo[info + 2]);

                // A triple with any empty part is skipped, and the rest are still read.
                if (string.IsNullOrEmpty(columnKey)
                    || string.IsNullOrEmpty(ruleName)
                    || string.IsNullOrEmpty(ruleValue))
                {
                    continue;
                }

                IFilteringNode2 rule;
                TypeOfData dataType;

                // The column key must be in typeDict; otherwise the indexer throws
                // KeyNotFoundException.
                dataType = typeDict[columnKey];

                switch (dataType)
                {
                    case TypeOfData.Date:
                        string outputFormat;
                        if (!formatDict.TryGetValue(columnKey, out outputFormat))
                        {
                            // This fallback format is used when the data source gives none for the
                            // column. Parsing is exact and culture-invariant against that format.
                            outputFormat = "MM/dd/yyyy";
                        }
                        rule = new RuleDateNode2(outputFormat);
                        // Enum.Parse is case-sensitive and throws ArgumentException for a name
                        // that is not defined.
                        DateTimeFilterRules2 dateRule = (DateTimeFilterRules2)Enum.Parse(typeof(DateTimeFilterRules2), ruleName);
                        rule.Rule = dateRule;
                        // When parsing fails, Value is left unset. The row is kept only for the
                        // rules listed below.
                        if (DateTime.TryParseExact(ruleValue, outputFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime parsedDate))
                        {
                            rule.Value = parsedDate;
                        }
                        else if (dateRule != DateTimeFilterRules2.IsNull && dateRule != DateTimeFilterRules2.IsNotNull
                            && dateRule != DateTimeFilterRules2.Within && dateRule != DateTimeFilterRules2.IsNotNull
                            && dateRule != DateTimeFilterRules2.IsNull)
                        {
                            // null values are only allowed for these rules
                            continue;
                        }

                        break;
                    case TypeOfData.Numeric:
                        rule = new RuleNumberNode2();
                        NumericFilterRules2 numericRule = (NumericFilterRules2)Enum.Parse(typeof(NumericFilterRules2), ruleName);
                        rule.Rule = numericRule;
                        // This decimal.TryParse overload uses the current thread culture, so the
                        // decimal separator follows that culture.
                        if (decimal.TryParse(ruleValue, out decimal numericValue))
                        {
                            rule.Value = numericValue;
                        }
                        else if (numericRule != NumericFilterRules2.IsNull && numericRule != NumericFilterRules2.IsNotNull)
                        {
                            // null values are only allowed for these rules
                            continue;
                        }

                        break;
                    case TypeOfData.Text:
                        rule = new RuleTextNode2();
                        rule.Rule = (TextFilterRules2)Enum.Parse(typeof(TextFilterRules2), ruleName);
                        // A text value is taken as posted, with no parsing.
                        rule.Value = ruleValue;

                        break;
                    default:
                        // don't add to filters if filter rule/datatype combo is unexpected
                        continue;
                }

                // DataType is stored on each filter alongside its condition.
                filters.Add(new ColumnFilter2()
                {
                    ColumnKey = columnKey,
                    Condition = rule,
                    DataType = dataType,
                });
            }

            return filters;
        }

        /// <summary>
        /// The combo box ID selects the data source. SetupNewSingleFilterRow casts the "filterItem"
        /// result, so that case must keep returning
        /// SingleFilterOnDemandComboBox2dDataTableDataSource.
        /// </summary>
        public override IOnDemandComboBoxDataSource GetOnDemandComboBoxDataSource(string id)
        {
            IOnDemandComboBoxDataSource ds;

            // NOTE: ID of the combo box determines which DataSource object to return
            switch (id)
            {
                case "filterItem":
                    DataTable dt = GetFilterOrSortItemDataSource(_dataSource as IFilterableOrSortableDataSourceBase, IntendedUse.Filtering
                        , out Dictionary<string, TypeOfData> typeDictionary
                        , out Dictionary<string, string> formatStringDictionary
                    );

                    ds = new SingleFilterOnDemandComboBox2dDataTableDataSource(dt
                        , typeDictionary
                        , formatStringDictionary);
                    break;

                case "matchType":
                    // An empty name/value table is returned.
                    ds = new OnDemandComboBox2dDataTableDataSource(OnDemandComboBox2dDataTableDataSource.CreateNewNameValueDataTable());
                    break;

                case "empty":
                default:
                    // defaults to empty for any id not handled, including "empty" id
                    ds = new OnDemandComboBox1dDataTableDataSource(GetEmpty1dDataTable());
                    break;
            }

            return ds;
        }

        public string Ajax_GetNewFilterRow(bool includeMatchValueDataSource = false
            , string additionalRemoveItemScriptContent = null
            , string matchValueOnChangeScriptContent = null)
        {
            Func<System.Web.UI.Page, Dravobex.ASPNET.Controls.MaterialDesign.Base.MaterialDesignUserControl> getUserControl = (p) =>
            {
                // _view must be the Filter control, because LoadControl is called through it.
                SingleFilter sf = (SingleFilter)((Filter)_view).LoadControl("~/MaterialDesign/Controls/SingleFilter.ascx");

                // append new unique filter identifier suffix to form elements inside DnD sort row
                int controlIndex = Convert.ToInt32(_formData["_FAS_NewSingleFilterIdSuffix"]);

                // nothing preselected for remote request action, text fields will show 'Select a field...'
                SetupNewSingleFilterRow(sf, controlIndex, new ColumnFilter2(), additionalRemoveItemScriptContent);

                sf.ConfigureOnDemandComboBoxes();

                return sf;
            };

            string newFilterRowHtml = Dravobex.ASPNET.Controls.MaterialDesign.Base.MaterialDesignBaseUtility.Ajax_GetContentByUserControl(getUserControl);
            if (includeMatchValueDataSource)
            {
                // Only the per-column assignment statements are added here, not the variable
                // declarations. The page must already hold the singlefilter_ maps declared by
                // Build_singlefilter_getMatchTypeDataSourceFromSelectionOrDataType_JavaScriptDeclarations.
                Build_singlefilter_getMatchTypeAndValueDataSourceFromSelectionOrDataType_JavaScriptDeclarations(out string filterRestrictionsJson, out string matchValueRestrictionsJson);
                newFilterRowHtml += Dravobex.ASPNET.Controls.MaterialDesign.Utility.HtmlHelper.GetScriptElementAsString(filterRestrictionsJson + matchValueRestrictionsJson);
            }

            return newFilterRowHtml;
        }

        public string Ajax_ApplyFilter()
        {
            // Filters are parsed from the form even when the data source is not filterable. The
            // method always returns null.
            ColumnFilters2 filters = GetFiltersFromFormData(_dataSource as IFilterableOrSortableDataSourceBase, _formData);

            // Note: only data sources defined as IFilterable will be called here.
            if (_dataSource is IFilterableDataSource filterableDS)
            {
                filterableDS.ApplyFilter(filters);
            }
            return null;
        }

        public string Ajax_ApplyFilter(ColumnFilters2 columnFilters)
        {
            // Note: only data sources defined as IFilterable will be called here.
            if (_dataSource is IFilterableDataSource filterableDS)
            {
                filterableDS.ApplyFilter(columnFilters);
            }
            return null;
        }

        #endregion
    }
}
