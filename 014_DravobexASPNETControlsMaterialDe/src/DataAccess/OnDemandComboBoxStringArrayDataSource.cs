using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
    /// <summary>
    /// Combo box data source over a string array. Each entry is both the display text and the
    /// value.
    /// </summary>
    public class OnDemandComboBoxStringArrayDataSource : IOnDemandComboBoxDataSource
    {
        #region DataSource Prep
        private string[] _dataSource = new string[] { }; //array of string containing the data we're displaying in combobox
        public OnDemandComboBoxStringArrayDataSource(string[] data)
        {
            _dataSource = data;
        }
        #endregion
        #region Data Retrieval Methods
        /// <summary>
        /// Filtering applies only to on-demand, single-select boxes. Non-on-demand boxes return
        /// everything from pageStart onward.
        /// </summary>
        public String GetNextRowsAsJavascriptStringArray(Int32 pageNumber, Int32 pageSize, Boolean isOnDemand, Boolean isMultiSelect, OnDemandComboBoxValue filter, OnDemandComboBox._ODCB_FilterStyle filterStyle = OnDemandComboBox._ODCB_FilterStyle.StartsWith)
        {
            Int32 pageStart = pageSize * pageNumber;
            Int32 pageEnd = pageStart; //arbitrarily set to avoid an error

            var initialDataSource = _dataSource;
            string[] localDataSource;

            //filter the total results
            //Set the numbers we care about on the datasource
            if (isOnDemand)
            { //if this is not an on demand combo then we just dump in all the data we already have
                if ((!isMultiSelect) && (filter != null) && (!String.IsNullOrEmpty(filter.DisplayText)))
                { //multi select boxes cannot filter, so we ignore them
                    localDataSource = GetFilteredStringArray(initialDataSource, filter.DisplayText, filterStyle);
                }
                else
                {
                    localDataSource = initialDataSource;
                }
            }
            else
            { //in this case we're displaying everything, so we ignore the paging bit
                localDataSource = initialDataSource;                
            }

            //Set the paging vars
            pageEnd = isOnDemand ? Math.Min(pageStart + pageSize, localDataSource.Length) : localDataSource.Length;

            //Build the array of javascript objects
            string jsResult = OnDemandComboBoxUtility.GetNewJavascriptArrayForListItems();
            for (int i = pageStart; i < pageEnd; i++)
            {
                OnDemandComboBoxUtility.AddJavascriptArray1dListItem(ref jsResult, localDataSource[i]);
            }
            return jsResult;
        }
        /// <summary>
        /// Returns one page as XML, and multi-select boxes are filtered too.
        /// </summary>
        public XmlDocument GenerateAndReturnXmlFromData(System.Collections.Specialized.NameValueCollection formData, Int32 pageNumber, Int32 pageSize, Boolean isMultiSelect, String filterDisplay, OnDemandComboBox._ODCB_FilterStyle filterStyle = OnDemandComboBox._ODCB_FilterStyle.StartsWith)
        {
            Int32 pageStart = pageSize * pageNumber;
            Int32 pageEnd = pageStart; //arbitrarily set to avoid an error

            //Set the numbers we care about on the datasource
            string[] totalFilteredResults;
            if (!String.IsNullOrEmpty(filterDisplay))
            {
                totalFilteredResults = GetFilteredStringArray(_dataSource, filterDisplay, filterStyle);
            }
            else
            {
                totalFilteredResults = _dataSource;
            }

            // For a multi-select box, an empty filter result falls back to the full array.
            if ((isMultiSelect) && (!String.IsNullOrEmpty(filterDisplay)))
            {//Not filtering multi-selects, but need to handle 0 results because we are no longer filtering by default
                if (totalFilteredResults.Length == 0)
                {
                    totalFilteredResults = _dataSource;
                }
            }

            Int32 dataSourceCount = totalFilteredResults.Length;
            pageEnd = Math.Min(pageStart + pageSize, dataSourceCount);

            //Build the xml list items
            XmlNode itemsNode;
            XmlDocument xmlResult = OnDemandComboBoxUtility.GetNewXmlDocumentForListItems(formData, out itemsNode);
            for (int i = pageStart; i < pageEnd; i++)
            {
                OnDemandComboBoxUtility.AddXmlDocument1dListItem(ref xmlResult, ref itemsNode, totalFilteredResults[i]);
            }
            return xmlResult;
        }
        public String GetDisplayTextFromValue(String value)
        {
            return value;
        }
        /// <summary>
        /// Exact, case-sensitive match that returns the 1-based position, or -1 when the value is
        /// null, empty or missing.
        /// </summary>
        public Int32 GetSelectedItemPosition(OnDemandComboBoxValue selectedValue)
        {
            //the position is the Index plus 1, b/c we want to show 1 2 3 .., not 0 1 2 3 ..
            Int32 x = -1;
            if ((selectedValue != null) && (!String.IsNullOrEmpty(selectedValue.Value)))
            {
                Int32 z = System.Array.FindIndex(_dataSource, (sa) => { return sa == selectedValue.Value; });
                if (z > -1)
                {
                    x = 1 + z;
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

        #region Excess
        /// <summary>
        /// Case-insensitive filter that keeps the array order. Any style other than Contains is
        /// treated as StartsWith. A null element throws.
        /// </summary>
        public string[] GetFilteredStringArray(string[] source, String filterDisplay, OnDemandComboBox._ODCB_FilterStyle filterStyle)
        {
            if (filterStyle == OnDemandComboBox._ODCB_FilterStyle.StartsWith)
            {
                return source.Where(f => f.ToLower().StartsWith(filterDisplay.ToLower())).ToArray();
            }
            else if (filterStyle == OnDemandComboBox._ODCB_FilterStyle.Contains)
            {
                return source.Where(f => f.ToLower().Contains(filterDisplay.ToLower())).ToArray();
            }
            else
            {
                return source.Where(f => f.ToLower().StartsWith(filterDisplay.ToLower())).ToArray();
            }
        }
        #endregion
    }
}
