using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;

namespace Dravobex.ASPNET.Controls.MaterialDesign.DataAccess
{
    /// <summary>
    /// Combo box data source over a StringCollection. Each string is both the display text and the
    /// value.
    /// </summary>
    public class OnDemandComboBoxStringCollectionDataSource : IOnDemandComboBoxDataSource
    {
        //in charge of fetching, filtering, and ordering information from data source

        #region DataSource Prep
        private StringCollection _dataSource = new StringCollection(); //array of string containing the data we're displaying in combobox
        public OnDemandComboBoxStringCollectionDataSource(StringCollection data)
        {
            _dataSource = data;
        }
        #endregion
        #region Data Retrieval Methods
        /// <summary>
        /// Returns one page of items as a script array. Filtering applies only to on-demand,
        /// single-select boxes with filter text. Non-on-demand boxes return everything from
        /// pageStart onward, so they expect pageNumber 0.
        /// </summary>
        public String GetNextRowsAsJavascriptStringArray(Int32 pageNumber, Int32 pageSize, Boolean isOnDemand, Boolean isMultiSelect, OnDemandComboBoxValue filter, OnDemandComboBox._ODCB_FilterStyle filterStyle = OnDemandComboBox._ODCB_FilterStyle.StartsWith)
        {
            Int32 pageStart = pageSize * pageNumber;
            Int32 pageEnd = pageStart; //arbitrarily set to avoid an error

            var initialDataSource = _dataSource;
            StringCollection localDataSource;

            //filter the total results
            //Set the numbers we care about on the datasource
            if (isOnDemand)
            { //if this is not an on demand combo then we just dump in all the data we already have
                // Multi-select boxes are never filtered here, even when filter text is present.
                if ((!isMultiSelect) && (filter != null) && (!String.IsNullOrEmpty(filter.DisplayText)))
                { //multi select boxes cannot filter, so we ignore them
                    localDataSource = GetFilteredStringCollection(initialDataSource, filter.DisplayText, filterStyle);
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
            pageEnd = isOnDemand ? Math.Min(pageStart + pageSize, localDataSource.Count) : localDataSource.Count;            

            //Build the array of javascript objects
            string jsResult = OnDemandComboBoxUtility.GetNewJavascriptArrayForListItems();
            for (int i = pageStart; i < pageEnd; i++)
            {
                OnDemandComboBoxUtility.AddJavascriptArray1dListItem(ref jsResult, localDataSource[i]);
            }
            return jsResult;
        }
        /// <summary>
        /// Returns one page of items as XML. Here filtering applies to multi-select boxes too,
        /// unlike the script variant.
        /// </summary>
        public XmlDocument GenerateAndReturnXmlFromData(System.Collections.Specialized.NameValueCollection formData, Int32 pageNumber, Int32 pageSize, Boolean isMultiSelect, String filterDisplay, OnDemandComboBox._ODCB_FilterStyle filterStyle = OnDemandComboBox._ODCB_FilterStyle.StartsWith)
        {
            Int32 pageStart = pageSize * pageNumber;
            Int32 pageEnd = pageStart; //arbitrarily set to avoid an error

            //Set the numbers we care about on the datasource
            StringCollection totalFilteredResults;
            if (!String.IsNullOrEmpty(filterDisplay))
            {
                totalFilteredResults = GetFilteredStringCollection(_dataSource, filterDisplay, filterStyle);
            }
            else
            {
                totalFilteredResults = _dataSource;
            }

            // For a multi-select box, a filter that matches nothing falls back to the whole list,
            // so the box is never left empty.
            if ((isMultiSelect) && (!String.IsNullOrEmpty(filterDisplay)))
            {//Not filtering multi-selects, but need to handle 0 results because we are no longer filtering by default
                if (totalFilteredResults.Count == 0)
                {
                    totalFilteredResults = _dataSource;
                }
            }

            Int32 dataSourceCount = totalFilteredResults.Count;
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
        /// Returns the 1-based position of an exact, case-sensitive match on the first occurrence,
        /// or -1 when the value is null, empty or not found.
        /// </summary>
        public Int32 GetSelectedItemPosition(OnDemandComboBoxValue selectedValue)
        {
            //the position is the Index plus 1, b/c we want to show 1 2 3 .., not 0 1 2 3 ..
            Int32 x = -1;
            if ((selectedValue != null) && (!String.IsNullOrEmpty(selectedValue.Value)))
            {
                Int32 z = _dataSource.IndexOf(selectedValue.Value);
                if (z > -1)
                {
                    x = 1 + z;
                }
            }
            return x;
        }
        public Boolean IsTwoDimensional
        {
            get
            {
                return false;
            }
        }
        public void DataBind()
        {

        }
        #endregion

        #region Excess
        /// <summary>
        /// Case-insensitive filter that keeps the source order. Any style other than Contains
        /// behaves as StartsWith. A null entry in the source throws.
        /// </summary>
        public StringCollection GetFilteredStringCollection(StringCollection source, String filterDisplay, OnDemandComboBox._ODCB_FilterStyle filterStyle)
        {
            IEnumerable<string> query;
            if (filterStyle == OnDemandComboBox._ODCB_FilterStyle.StartsWith)
            {
                query = source.Cast<string>().Where(f => f.ToLower().StartsWith(filterDisplay.ToLower()));
            }
            else if (filterStyle == OnDemandComboBox._ODCB_FilterStyle.Contains)
            {
                query = source.Cast<string>().Where(f => f.ToLower().Contains(filterDisplay.ToLower()));
            }
            else
            {
                query = source.Cast<string>().Where(f => f.ToLower().StartsWith(filterDisplay.ToLower()));

            }
            StringCollection result = new StringCollection();
            result.AddRange(query.ToArray());
            return result;
        }
        #endregion
    }
}
