/*
 * Builds the list items that an on-demand combo box sends back, either as an XML document or as a
 * JavaScript array literal held in a string, and filters a two-column DataTable to the rows that
 * match typed text. Callers first create the container with GetNewXmlDocumentForListItems or
 * GetNewJavascriptArrayForListItems. They then append items one at a time with the matching Add
 * method, passing the same document and ListItems node, or the same string, by reference.
 * OnDemandComboBoxValue carries one display/value pair for the two-dimensional variants.
 */
using System;
using System.Linq;
using System.Data;
using System.Xml;
using System.Collections.Specialized;
using System.Web;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox
{
    public class OnDemandComboBoxUtility
    {
        /// <summary>
        /// Produces an ODCB_Document root holding ODCB_Id, copied from the _ODCB_Id form field and
        /// left empty when that field is absent, followed by an empty ListItems element. The out
        /// node is where the Add methods append.
        /// </summary>
        public static XmlDocument GetNewXmlDocumentForListItems(NameValueCollection formData, out XmlNode listItems)
        {
            XmlDocument result = new XmlDocument();

            XmlElement ODCB_Document = result.CreateElement("ODCB_Document");
            result.AppendChild(ODCB_Document);

            XmlElement ODCB_Id = result.CreateElement("ODCB_Id");
            if (formData["_ODCB_Id"] != null)
            {
                ODCB_Id.InnerText = formData["_ODCB_Id"];
            }

            ODCB_Document.AppendChild(ODCB_Id);

            listItems = result.CreateElement("ListItems");
            ODCB_Document.AppendChild(listItems);

            return result;
        }

        public static void AddXmlDocument2dListItem(ref XmlDocument xmlDoc, ref XmlNode listItems, OnDemandComboBoxValue displayAndValue)
        {
            // Skips the pair when either text is null or empty. The JavaScript variant rejects
            // only a null display text, so it accepts an empty display string.
            if(displayAndValue == null || String.IsNullOrEmpty(displayAndValue.DisplayText) || String.IsNullOrEmpty(displayAndValue.Value))
            {
                return;
            }

            XmlElement listItem = xmlDoc.CreateElement("ListItem");
            XmlElement listItemDisplay = xmlDoc.CreateElement("Display");
            XmlElement listItemValue = xmlDoc.CreateElement("Value");

            listItemDisplay.InnerText = displayAndValue.DisplayText;
            listItemValue.InnerText = displayAndValue.Value;

            listItem.AppendChild(listItemDisplay);
            listItem.AppendChild(listItemValue);

            listItems.AppendChild(listItem);
        }

        public static void AddXmlDocument1dListItem(ref XmlDocument xmlDoc, ref XmlNode listItems, string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return;
            }

            XmlElement listItem = xmlDoc.CreateElement("ListItem");

            listItem.InnerText = value;

            listItems.AppendChild(listItem);
        }

        public static string GetNewJavascriptArrayForListItems()
        {
            return @"[]";
        }

        public static void AddJavascriptArray2dListItem(ref string jsArray, OnDemandComboBoxValue displayAndValue)
        {
            if (displayAndValue == null || displayAndValue.DisplayText == null || String.IsNullOrEmpty(displayAndValue.Value))
            {
                return;
            }

            // Every insert lands just before the closing "]", so the string stays a closed array
            // after each call. A comma is added only once the string is longer than "[]", meaning
            // it already holds an item. For example, "[]" plus ("a","1") gives [["a","1"]], and a
            // second pair gives [["a","1"],["b","2"]].
            if (jsArray.Length > GetNewJavascriptArrayForListItems().Length)
            {
                jsArray = jsArray.Insert(jsArray.Length - 1, ",");
            }

            jsArray = jsArray.Insert(jsArray.Length - 1, "[");

            jsArray = jsArray.Insert(jsArray.Length - 1, "\"" + EscapeString(displayAndValue.DisplayText) + "\"");
                
            jsArray = jsArray.Insert(jsArray.Length - 1, ",\"" + EscapeString(displayAndValue.Value) + "\"");

            jsArray = jsArray.Insert(jsArray.Length - 1, "]");
        }

        public static void AddJavascriptArray1dListItem(ref string jsArray, string value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return;
            }

            if (jsArray.Length > GetNewJavascriptArrayForListItems().Length)
            {
                jsArray = jsArray.Insert(jsArray.Length - 1, ",");
            }

            jsArray = jsArray.Insert(jsArray.Length - 1, "\"" + EscapeString(value) + "\"");
        }

        private static string EscapeString(string value)
        {
            // Backslashes and double quotes become HTML numeric character references, and line
            // separators, newlines and tabs become spaces. JavaScriptStringEncode then escapes
            // whatever remains so the text can sit inside the double quotes added by the callers.
            return HttpUtility.JavaScriptStringEncode(value.Replace("\\","&#92;").Replace("\u2028"," ").Replace(Environment.NewLine, " ").Replace('\r',' ').Replace('\n',' ').Replace('\t',' ').Replace("\"", "&#34;"));
        }

        /// <summary>
        /// Matches on column 0 read as a string, ignoring case through ToLower. Contains selects
        /// substring matching, and any other style selects prefix matching.
        /// </summary>
        public static DataTable GetFilteredDataTableFromDisplayText(DataTable source, string displayText, OnDemandComboBox._ODCB_FilterStyle filterStyle)
        {
            EnumerableRowCollection<DataRow> filteredRows = source.AsEnumerable();

            if(filterStyle == OnDemandComboBox._ODCB_FilterStyle.Contains)
            {
                filteredRows = source.AsEnumerable().Where(row => row.Field<string>(0).ToLower().Contains(displayText.ToLower()));
            }
            else
            {
                filteredRows = source.AsEnumerable().Where(row => row.Field<string>(0).ToLower().StartsWith(displayText.ToLower()));
            }

            // CopyToDataTable throws on an empty sequence, so a miss returns a new DataTable that
            // has no columns rather than the source schema.
            if (filteredRows.Count() > 0)
            {
                return filteredRows.CopyToDataTable();
            }

            return new DataTable();
        }

        /// <summary>
        /// Same as the display-text filter, but it matches on column 1.
        /// </summary>
        public static DataTable GetFilteredDataTableFromValue(DataTable source, string value, OnDemandComboBox._ODCB_FilterStyle filterStyle)
        {
            EnumerableRowCollection<DataRow> filteredRows = source.AsEnumerable();

            if (filterStyle == OnDemandComboBox._ODCB_FilterStyle.Contains)
            {
                filteredRows = source.AsEnumerable().Where(row => row.Field<string>(1).ToLower().Contains(value.ToLower()));
            }
            else
            {
                filteredRows = source.AsEnumerable().Where(row => row.Field<string>(1).ToLower().StartsWith(value.ToLower()));
            }

            if (filteredRows.Count() > 0)
            {
                return filteredRows.CopyToDataTable();
            }

            return new DataTable();
        }
    }

    public class OnDemandComboBoxValue
    {
        public string DisplayText { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// When valueIsAlsoDisplayText is false, DisplayText stays null. The two-dimensional Add
        /// methods then skip this value.
        /// </summary>
        public OnDemandComboBoxValue(string value, bool valueIsAlsoDisplayText = true)
        {
            this.Value = value;

            if (valueIsAlsoDisplayText)
            {
                this.DisplayText = value;
            }
        }

        public OnDemandComboBoxValue(string displayText, string value)
        {
            this.DisplayText = displayText;

            this.Value = value;
        }
    }
}
