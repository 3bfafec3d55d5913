using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Xml;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
    /// <summary>
    /// Combo box data source over a two-column table: column 0 is the display name and column 1 is
    /// the value.
    /// </summary>
    public class OnDemandComboBox2dDataTableDataSource : IOnDemandComboBoxDataSource
    {
        #region DataSource Prep
        private DataTable _dataSource = new DataTable(); //array of string containing the data we're displaying in combobox
        public OnDemandComboBox2dDataTableDataSource(DataTable data)
        {
            _dataSource = data;
        }
        /// <summary>
        /// Creates an empty table with Name and Value string columns in the order this class reads
        /// them.
        /// </summary>
        public static DataTable CreateNewNameValueDataTable()
        {
            return new DataTable { Columns = { { "Name", typeof(string) }, { "Value", typeof(string) } } };
        }
        #endregion
        #region Data Retrieval Methods
        /// <summary>
        /// Same paging and filtering rules as the one-dimensional table source. Each item is sent
        /// as a name and value pair.
        /// </summary>
        public String GetNextRowsAsJavascriptStringArray(Int32 pageNumber, Int32 pageSize, Boolean isOnDemand, Boolean isMultiSelect, OnDemandComboBoxValue filter, OnDemandComboBox._ODCB_FilterStyle filterStyle = OnDemandComboBox._ODCB_FilterStyle.StartsWith)
        {
            Int32 pageStart = pageSize * pageNumber;

            var initialDataSource = _dataSource;
            DataTable localDataSource;

            //filter the total results
            //Set the numbers we care about on the datasource
            if (isOnDemand)
            { //if this is not an on demand combo then we just dump in all the data we already have
                if ((!isMultiSelect) && (filter != null) && (!String.IsNullOrEmpty(filter.DisplayText)))
                { //multi select boxes cannot filter, so we ignore them
                    localDataSource = OnDemandComboBoxUtility.GetFilteredDataTableFromDisplayText(initialDataSource, filter.DisplayText, filterStyle);
                }
                else
                {
                    localDataSource = initialDataSource;
                }

            }
            else
            { //in this case we're displaying everything, so we ignore the paging bit
                localDataSource = initialDataSource;

                //add one more parameter since we want all of the results, just set page size to overkill number
                pageSize = localDataSource.Rows.Count;
            }

            //Build the array of javascript objects
            string jsResult = OnDemandComboBoxUtility.GetNewJavascriptArrayForListItems();
            foreach (DataRow r in localDataSource.AsEnumerable().Skip(pageStart).Take(pageSize))
            {
                OnDemandComboBoxUtility.AddJavascriptArray2dListItem(ref jsResult, new OnDemandComboBoxValue(r.Field<String>(0), r.Field<String>(1)));
            }
            return jsResult;
        }
        /// <summary>
        /// Returns one page as XML name and value pairs. For a multi-select box, an empty filter
        /// result falls back to the whole table.
        /// </summary>
        public XmlDocument GenerateAndReturnXmlFromData(System.Collections.Specialized.NameValueCollection formData, Int32 pageNumber, Int32 pageSize, Boolean isMultiSelect, String filterDisplay, OnDemandComboBox._ODCB_FilterStyle filterStyle = OnDemandComboBox._ODCB_FilterStyle.StartsWith)
        {
            Int32 pageStart = pageSize * pageNumber;

            //Set the numbers we care about on the datasource
            DataTable totalFilteredResults;
            if (!String.IsNullOrEmpty(filterDisplay))
            {
                totalFilteredResults = OnDemandComboBoxUtility.GetFilteredDataTableFromDisplayText(_dataSource, filterDisplay, filterStyle);
            }
            else
            {
                totalFilteredResults = _dataSource;
            }

            if ((isMultiSelect) && (!String.IsNullOrEmpty(filterDisplay)))
            {//Not filtering multi-selects, but need to handle 0 results because we are no longer filtering by default
                if (totalFilteredResults.Rows.Count == 0)
                {
                    totalFilteredResults = _dataSource;
                }
            }

            //Build the xml list items
            XmlNode itemsNode;
            XmlDocument xmlResult = OnDemandComboBoxUtility.GetNewXmlDocumentForListItems(formData, out itemsNode);
            foreach (DataRow r in totalFilteredResults.AsEnumerable().Skip(pageStart).Take(pageSize))
            {
                OnDemandComboBoxUtility.AddXmlDocument2dListItem(ref xmlResult, ref itemsNode, new OnDemandComboBoxValue(r.Field<String>(0), r.Field<String>(1)));
            }
            return xmlResult;
        }
        /// <summary>
        /// Maps a value to its display name. The prefix lookup can return several rows, for example
        /// 1, 10 and 11 for "1". An exact value match is preferred, and otherwise the first prefix
        /// match is used. It returns null when no row matches.
        /// </summary>
        public String GetDisplayTextFromValue(String value)
        {
            //NOTE: because the Value is variable length, we are going to use StartsWith (10 === 1) is evaluated to true
            DataTable t = OnDemandComboBoxUtility.GetFilteredDataTableFromValue(_dataSource, value, OnDemandComboBox._ODCB_FilterStyle.StartsWith);
            DataRowCollection rows = t.Rows;
            Int32 count = rows.Count;
            if (count > 0)
            {
                if (count > 1)
                { //we have multiple items starting with the same values
                    // This is an ordinal, case-sensitive comparison of column 1 against the value.
                    var exact = rows.Cast<DataRow>().FirstOrDefault(x => (String)x[1] == value);
                    if (exact != null)
                    {
                        return (String)exact[0];
                    }
                }
                return (String)t.Rows[0][0];
            }
            else
            {
                return null; //this is how we tell the caller that we can't filter b/c this key doesn't exist
            }
        }
        /// <summary>
        /// Matches column 1, the value, case-insensitively and returns its 1-based position, or -1
        /// when there is no match.
        /// </summary>
        public Int32 GetSelectedItemPosition(OnDemandComboBoxValue selectedValue)
        {
            //the position is the Index plus 1, b/c we want to show 1 2 3 .., not 0 1 2 3 ..
            Int32 x = -1;
            if ((selectedValue != null) && (!String.IsNullOrEmpty(selectedValue.Value)))
            {            
                var found = _dataSource.AsEnumerable().FirstOrDefault(d => d.Field<string>(1).ToLower().Equals(selectedValue.Value.ToLower()));
                if (found != null)
                {
                    x = 1 + _dataSource.Rows.IndexOf(found);
                }
            }
            return x;
        }
        public void DataBind()
        {

        }
        public Boolean IsTwoDimensional
        {
            get
            {
                return true;
            }
        }
        #endregion
    }
}
