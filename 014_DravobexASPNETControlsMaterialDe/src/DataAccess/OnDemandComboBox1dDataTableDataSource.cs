using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Xml;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
    /// <summary>
    /// Combo box data source over a DataTable whose first column, as a string, is both the display
    /// text and the value.
    /// </summary>
    public class OnDemandComboBox1dDataTableDataSource : IOnDemandComboBoxDataSource
    {
        #region DataSource Prep
        private DataTable _dataSource = new DataTable(); //array of string containing the data we're displaying in combobox
        public OnDemandComboBox1dDataTableDataSource(DataTable data)
        {
            _dataSource = data;
        }
        #endregion
        #region Data Retrieval Methods
        /// <summary>
        /// Same rules as the string collection version, but paging uses Skip and Take, so an
        /// out-of-range page simply yields nothing.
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
                OnDemandComboBoxUtility.AddJavascriptArray1dListItem(ref jsResult, r.Field<String>(0));
            }
            return jsResult;
        }
        /// <summary>
        /// Returns one page as XML, and multi-select boxes are filtered here as well.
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

            // For a multi-select box, an empty filter result falls back to the whole table.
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
                OnDemandComboBoxUtility.AddXmlDocument1dListItem(ref xmlResult, ref itemsNode, r.Field<String>(0));
            }
            return xmlResult;
        }
        public String GetDisplayTextFromValue(String value)
        {
            return value;
        }
        /// <summary>
        /// Unlike the array sources, this match is case-insensitive. A null value in the first
        /// column throws during the search.
        /// </summary>
        public Int32 GetSelectedItemPosition(OnDemandComboBoxValue selectedValue)
        {
            //the position is the Index plus 1, b/c we want to show 1 2 3 .., not 0 1 2 3 ..
            Int32 x = -1;
            if ((selectedValue != null) && (!String.IsNullOrEmpty(selectedValue.Value)))
            {
                // FirstOrDefault returns the first matching row, so with duplicates the earliest
                // row's position is used.
                var found = _dataSource.AsEnumerable().FirstOrDefault(d => d.Field<string>(0).ToLower().Equals(selectedValue.Value.ToLower()));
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
                return false;
            }
        }
        #endregion
    }
}
