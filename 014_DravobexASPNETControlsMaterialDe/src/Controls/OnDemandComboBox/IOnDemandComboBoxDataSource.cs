/*
 * Data source for an on-demand combo box. It returns rows for a page as a JavaScript string array
 * or as XML built from form data, and maps a value to its display text or list position.
 */
using System.Collections.Specialized;
using System.Xml;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox
{
    public interface IOnDemandComboBoxDataSource
    {
        string GetNextRowsAsJavascriptStringArray(int pageNumber, int pageSize, bool isOnDemand, bool isMultiSelect, OnDemandComboBoxValue filter, OnDemandComboBox._ODCB_FilterStyle filterStyle);
        XmlDocument GenerateAndReturnXmlFromData(NameValueCollection formData, int pageNumber, int pageSize, bool isMultiSelect, string filterDisplay, OnDemandComboBox._ODCB_FilterStyle filterStyle);
        string GetDisplayTextFromValue(string value);
        int GetSelectedItemPosition(OnDemandComboBoxValue selectedValue);
        void DataBind();

        /// <summary>
        /// Indicates whether the source holds two-dimensional data.
        /// </summary>
        bool IsTwoDimensional { get; }
    }
}
