/*
 * Renders a text-input combo box whose list items come from a bound string array or single-column
 * DataTable, and answers the client script's AJAX requests for further pages of items. DataBind
 * sorts the data source into _dataType and fixes PageSize; both the XML page generator and the
 * JavaScript array generator switch on _dataType, so while it stays None they emit no items. On a
 * normal request Render writes script blocks first: the server URL, the first page of items as a
 * JavaScript array, the selected values and the init calls. Render then writes the input, the
 * opener, the list container and hidden fields that pass settings and state to the script. When
 * the posted form names this control's ID and a request type, OnLoad writes one filtered page as
 * XML and ends the response, so nothing renders.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using System.Drawing;

namespace Dravobex.ASPNET.Controls
{
    /// <summary>
    /// Overrides DataBind and reads DataSource directly; ids of the rendered elements are built
    /// from the raw ID, not ClientID.
    /// </summary>
    public class OnDemandComboBox : DataBoundControl
    {
        /// <summary>
        /// Set in OnLoad from the presence of the request form key; Render reads it to leave out
        /// the script blocks.
        /// </summary>
        bool _isAjaxRequest;
        /// <summary>
        /// Used by DataBind only when IsOnDemand is true and PageSize is below 1.
        /// </summary>
        const int _defaultPageSize = 100;

        /// <summary>
        /// Stays None when DataSource is null or of another type, or is a DataTable with zero
        /// columns.
        /// </summary>
        enum DataType
        {
            None,
            DataTable_SingleColumn,
            DataTable_MultiColumn,
            StringArray
        }

        DataType _dataType;

        /// <summary>
        /// The client names one of these in the type form field and Enum.Parse matches the member
        /// name case-sensitively, so "GetPage" works and an unknown name throws into the catch in
        /// OnLoad.
        /// </summary>
        enum _ODCB_RequestType
        {
            None,
            GetPage
        }

        /// <summary>
        /// Joins the control ID and a child suffix, for example ID "cb1" gives
        /// "cb1$_ODCB_TextInput".
        /// </summary>
        const string _ODCB_IdDivider = "$";

        /// <summary>
        /// Only the presence of this key matters: any post that carries it is treated as a page
        /// request.
        /// </summary>
        const string _ODCB_FormKey_Request = "_ODCB_Request";
        const string _ODCB_FormKey_Type = "_ODCB_Type";
        const string _ODCB_FormKey_Id = "_ODCB_Id";
        const string _ODCB_FormKey_Page = "_ODCB_Page";
        const string _ODCB_FormKey_PageSize = "_ODCB_PageSize";
        const string _ODCB_FormKey_Filter = "_ODCB_Filter";

        /// <summary>
        /// Response shape: an ODCB_Document root holding one ODCB_Id element and one ListItems
        /// element with a ListItem child per item.
        /// </summary>
        const string _ODCB_XmlKey_DocumentElement = "ODCB_Document";
        const string _ODCB_XmlKey_Id = "ODCB_Id";
        const string _ODCB_XmlKey_ListItems = "ListItems";
        const string _ODCB_XmlKey_ListItem = "ListItem";

        /// <summary>
        /// These two strings serve both as CSS class names and as id suffixes.
        /// </summary>
        const string _ODCB_Key_PrimaryContainerId = "_ODCB_PrimaryContainer";
        const string _ODCB_Key_InputId_Name = "_ODCB_TextInput";

        /// <summary>
        /// When false, DataBind sets PageSize to the full item count, so the initial array already
        /// holds every item and OnLoad ignores page requests.
        /// </summary>
        public bool IsOnDemand { get; set; }
        public int PageSize { get; set; }
        
        public bool AllowNewValues { get; set; }
        public bool IsMultiSelect { get; set; }

        /// <summary>
        /// Splits SelectedValue into separate values in multi-select mode; changed through
        /// SetMultiValueDelimiter.
        /// </summary>
        char _multiValueDelimiter = ',';

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            var script = this.Page.ClientScript.GetWebResourceUrl(
                this.GetType(),
                "Dravobex.ASPNET.Controls.OnDemandComboBox.OnDemandComboBox.js"
            );
            // Registered under a fixed key, so several combo boxes on one page share a single
            // script include.
            this.Page.ClientScript.RegisterClientScriptInclude("ODCB_Script", script);

            var css = this.Page.ClientScript.GetWebResourceUrl(
                this.GetType(),
                "Dravobex.ASPNET.Controls.OnDemandComboBox.OnDemandComboBox.css"
            );
            // Needs a server-side head element, because Page.Header is null without one.
            this.Page.Header.Controls.Add(new LiteralControl(
                "<link rel=\"stylesheet\" type=\"text/css\" href=\"" + css + "\" />"
            ));

            _isAjaxRequest = this.Page.Request.Form[_ODCB_FormKey_Request] != null;

            if (_isAjaxRequest)
            {
                // Posts that lack an ID or a type, or that name another control, fall through to
                // the normal page lifecycle, so each combo box answers only its own requests.
                if (this.Page.Request.Form[_ODCB_FormKey_Id] == null) return;
                if (this.Page.Request.Form[_ODCB_FormKey_Type] == null) return;
                if ( this.Page.Request.Form[_ODCB_FormKey_Id] != this.ID)
                    return;

                // Page requests are answered only in on-demand mode; otherwise the page goes on
                // and renders as usual.
                if (IsOnDemand)
                {
                    try
                    {
                        var requestType = (_ODCB_RequestType)Enum.Parse(
                            typeof(_ODCB_RequestType),
                            this.Page.Request.Form[_ODCB_FormKey_Type]
                        );

                        // A type of None parses without error but writes nothing, and the finally
                        // block then ends an empty response.
                        if (requestType == _ODCB_RequestType.GetPage)
                        {
                            this.Page.Response.ContentType = "text/xml";

                            int page;
                            // A missing page number throws here, and int.Parse throws on text that
                            // is not a number; either message reaches the client as plain "Error:
                            // ..." text, not XML.
                            if (this.Page.Request.Form[_ODCB_FormKey_Page] == null)
                                throw new Exception("Page number is missing or invalid.");
                            page = int.Parse(this.Page.Request.Form[_ODCB_FormKey_Page]);

                            int pageSize;
                            if (this.Page.Request.Form[_ODCB_FormKey_PageSize] == null)
                                throw new Exception("Page size is missing or invalid.");
                            pageSize = int.Parse(this.Page.Request.Form[_ODCB_FormKey_PageSize]);

                            string filter = null;
                            if (this.Page.Request.Form[_ODCB_FormKey_Filter] != null)
                                filter = this.Page.Request.Form[_ODCB_FormKey_Filter];

                            // Quote escaping is off because XmlDocument already encodes element
                            // text.
                            var doc = GenerateAndReturnXmlFromData(pageSize, page, filter, false);

                            doc.Save(this.Page.Response.OutputStream);
                        }
                    }
                    catch (Exception ex)
                    {
                        this.Page.Response.Write("Error: " + ex.Message);
                        
                    }
                    finally
                    {
                        // Flushing and ending in finally stops page processing on success and on
                        // error alike, so the XML or the error text is all the client receives.
                        this.Page.Response.Flush();
                        this.Page.Response.End();
                    }
                    return;
                }
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Everything is built in a StringWriter first so the whole output can be trimmed
            // before it goes to the real writer.
            using (HtmlTextWriter final_writer = new HtmlTextWriter(new StringWriter()))
            {
                // An AJAX post that reaches Render (another control's ID, or IsOnDemand off) still
                // gets the markup but not the script blocks.
                if (!_isAjaxRequest)
                {
                    if(IsOnDemand)
                        RenderScriptElement(final_writer, null, "_ODCB_ServerUrl = \"" + HttpUtility.JavaScriptStringEncode(this.Page.Request.RawUrl) + "\";");

                    // The array holds page 0, that is the first PageSize items; with PageSize 100
                    // and 250 items it holds items 0 to 99.
                    RenderScriptElement(final_writer, null, string.Format(
                        "_ODCB_InitialDataStringArray[\"{0}\"] = {1};", this.ID,
                        GenerateAndReturnJavascriptStringArrayFromData(PageSize, 0, true)
                    ));

                    // Example: SelectedValue "a,b" with delimiter ',' becomes ["a","b"], with each
                    // value run through JavaScriptStringEncode.
                    if (IsMultiSelect && SelectedValue != null && SelectedValue.Length > 0)
                    {
                        string[] selectedValueArray = SelectedValue.Split(_multiValueDelimiter);
                        string selectedValueJsonArray = "[";
                        bool isFirst = true;
                        foreach (string s in selectedValueArray)
                        {
                            if (!isFirst)
                                selectedValueJsonArray += ",";
                            else
                                isFirst = false;
                            selectedValueJsonArray += "\"" + HttpUtility.JavaScriptStringEncode(s) + "\"";
                        }
                        selectedValueJsonArray += "]";

                        RenderScriptElement(final_writer, null, string.Format(
                            "_ODCB_SelectedValuesStringArray[\"{0}\"] = {1};", this.ID, selectedValueJsonArray
                        ));
                    }

                    // Init is called once straight away and again on window load.
                    RenderScriptElement(final_writer, null, "_ODCB_Init('" + this.ID + "');");
                    RenderScriptElement(final_writer, null,
                        "window.addEventListener('load', function() { _ODCB_Init('" + this.ID + "'); });");
                }

                final_writer.AddAttribute(HtmlTextWriterAttribute.Id, this.ID);
                final_writer.RenderBeginTag(HtmlTextWriterTag.Div);

                final_writer.AddAttribute(HtmlTextWriterAttribute.Id, GetPrimaryContainerId());
                final_writer.AddAttribute(HtmlTextWriterAttribute.Class, _ODCB_Key_PrimaryContainerId);
                // Unit.ToString gives an empty string for an unset Width or Height, and
                // ColorTranslator.ToHtml gives one for Color.Empty, so unset properties add no
                // style entry.
                string pc_styleValue = "";
                if (!String.IsNullOrEmpty(this.Width.ToString()))
                    pc_styleValue += "width:" + this.Width.ToString() + ";";
                if (!String.IsNullOrEmpty(this.Height.ToString()))
                    pc_styleValue += "height:" + this.Height.ToString() + ";";
                if (!String.IsNullOrEmpty(ColorTranslator.ToHtml(this.BackColor)))
                    pc_styleValue += "background-color:" + ColorTranslator.ToHtml(this.BackColor) + ";";

                final_writer.AddAttribute(HtmlTextWriterAttribute.Style, pc_styleValue);
                final_writer.RenderBeginTag(HtmlTextWriterTag.Div);

                {
                    // Id and name are both "ID$_ODCB_TextInput", which is the form key the
                    // SelectedValue getter reads on postback.
                    final_writer.AddAttribute(HtmlTextWriterAttribute.Id, GetInputId_Name());
                    final_writer.AddAttribute(HtmlTextWriterAttribute.Name, GetInputId_Name());
                    if (!string.IsNullOrEmpty(this.SelectedValue))
                        final_writer.AddAttribute(HtmlTextWriterAttribute.Value, this.SelectedValue);

                    final_writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                    final_writer.AddAttribute(HtmlTextWriterAttribute.Class, _ODCB_Key_InputId_Name);
                    final_writer.AddAttribute("onkeydown", "_ODCB_KeyDown(event, this);");
                    final_writer.AddAttribute("onkeyup", "_ODCB_KeyUp(event, this);");
                    final_writer.AddAttribute(HtmlTextWriterAttribute.AutoComplete, "off");
                    final_writer.RenderBeginTag(HtmlTextWriterTag.Input);
                    final_writer.RenderEndTag();

                    // Opener button: a div holding the arrow image from the embedded resources,
                    // with mouse handlers passed to the script.
                    final_writer.AddAttribute(HtmlTextWriterAttribute.Id, GetChildControlId("_ODCB_Opener"));
                    final_writer.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_Opener");
                    final_writer.AddAttribute("onmousedown", "_ODCB_OpenerMouseDown(this);");
                    final_writer.AddAttribute("onmouseup", "_ODCB_OpenerMouseUp(this);");
                    final_writer.RenderBeginTag(HtmlTextWriterTag.Div);

                    final_writer.AddAttribute(
                        HtmlTextWriterAttribute.Src,
                        this.Page.ClientScript.GetWebResourceUrl(
                            this.GetType(),
                            "Dravobex.ASPNET.Controls.images.downarrow.png"
                        )
                    );
                    final_writer.AddAttribute(
                        HtmlTextWriterAttribute.Alt,
                        ""
                    );
                    final_writer.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_Opener_Image");
                    final_writer.RenderBeginTag(HtmlTextWriterTag.Img);
                    final_writer.RenderEndTag();

                    final_writer.RenderEndTag();
                }

                final_writer.RenderEndTag();

                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Id,
                    GetChildControlId("_ODCB_ListItemsContainer")
                );
                final_writer.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_ListItemsContainer");
                // The list container starts hidden and empty; the script fills it from the initial
                // array or from the XML pages.
                string ilic_styleValue = "display:none;";
                if (!String.IsNullOrEmpty(this.Width.ToString()))
                    ilic_styleValue += "width:" + this.Width.ToString() + ";";
                final_writer.AddAttribute(HtmlTextWriterAttribute.Style, ilic_styleValue);
                final_writer.AddAttribute("onmouseout", "_ODCB_ListItemsContainerMouseOut(this);");
                final_writer.AddAttribute("onscroll", "_ODCB_ListItemsContainerScroll(this);");
                final_writer.RenderBeginTag(HtmlTextWriterTag.Div);
                final_writer.RenderEndTag();

                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Id,
                    GetChildControlId("_ODCB_HoverItemPosition")
                );
                final_writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                // Hover position starts at -1, meaning no item is highlighted.
                final_writer.AddAttribute(HtmlTextWriterAttribute.Value, "-1");
                final_writer.RenderBeginTag(HtmlTextWriterTag.Input);
                final_writer.RenderEndTag();

                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Id,
                    GetChildControlId("_ODCB_SelectedItemPosition")
                );
                final_writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                // One-based position of the selected item, or -1 when there is no selected value
                // or the data is multi-column.
                int selectedPosition = -1;
                if (!string.IsNullOrEmpty(this.SelectedValue))
                {
                    switch (_dataType)
                    {
                        case DataType.DataTable_SingleColumn:
                            {
                                // Matches the first row whose text contains the selected value,
                                // ignoring case, so "an" selects a "Banana" row.
                                var q = (from d in (this.DataSource as DataTable).AsEnumerable()
                                         where d.Field<string>(0).ToLower().Contains(this.SelectedValue.ToLower()) == true
                                         select d).FirstOrDefault();

                                if (q != null)
                                {
                                    // Position comes from the unfiltered table; a row at index 4
                                    // gives 5.
                                    selectedPosition = 1 + ((this.DataSource as DataTable).Rows.IndexOf(q));
                                }
                                break;
                            }
                        case DataType.StringArray:
                            {
                                // Exact match only; FindIndex returns -1 when nothing matches, so
                                // the position becomes 0, and index 2 gives 3.
                                selectedPosition = 1 + Array.FindIndex(this.DataSource as string[], (string sa) => { return sa == this.SelectedValue; });
                                break;
                            }
                    }
                }

                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Value,
                    selectedPosition.ToString()
                );
                final_writer.RenderBeginTag(HtmlTextWriterTag.Input);
                final_writer.RenderEndTag();

                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Id,
                    GetChildControlId("_ODCB_IsOnDemand")
                );
                final_writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                // Booleans are lowercased to "true" or "false" for the script.
                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Value,
                    IsOnDemand.ToString().ToLowerInvariant()
                );
                final_writer.RenderBeginTag(HtmlTextWriterTag.Input);
                final_writer.RenderEndTag();

                // Id uses the page-size form key as its suffix, for example "cb1$_ODCB_PageSize".
                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Id,
                    GetChildControlId(_ODCB_FormKey_PageSize)
                );
                final_writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Value,
                    PageSize.ToString()
                );
                final_writer.RenderBeginTag(HtmlTextWriterTag.Input);
                final_writer.RenderEndTag();

                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Id,
                    GetChildControlId("_ODCB_AllowNewValues")
                );
                final_writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Value,
                    AllowNewValues.ToString().ToLowerInvariant()
                );
                final_writer.RenderBeginTag(HtmlTextWriterTag.Input);
                final_writer.RenderEndTag();

                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Id,
                    GetChildControlId("_ODCB_IsMultiSelect")
                );
                final_writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Value,
                    IsMultiSelect.ToString().ToLowerInvariant()
                );
                final_writer.RenderBeginTag(HtmlTextWriterTag.Input);
                final_writer.RenderEndTag();

                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Id,
                    GetChildControlId("_ODCB_CurrentPage")
                );
                final_writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Value,
                    "0"
                );
                final_writer.RenderBeginTag(HtmlTextWriterTag.Input);
                final_writer.RenderEndTag();

                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Id,
                    GetChildControlId("_ODCB_CurrentFilter")
                );
                final_writer.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                final_writer.AddAttribute(
                    HtmlTextWriterAttribute.Value,
                    !string.IsNullOrEmpty(this.SelectedValue) ? this.SelectedValue : ""
                );
                final_writer.RenderBeginTag(HtmlTextWriterTag.Input);
                final_writer.RenderEndTag();

                final_writer.RenderEndTag();

                {
                    var finalString = final_writer.InnerWriter.ToString();
                    // Trimming removes the leading and trailing whitespace the writer adds around
                    // the tags.
                    writer.Write(finalString.Trim());
                }
            }
        }

        private void RenderStylesheetLinkElement(HtmlTextWriter writer, string href)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text/css");
            writer.AddAttribute(HtmlTextWriterAttribute.Rel, "stylesheet");
            writer.AddAttribute(HtmlTextWriterAttribute.Href, href);
            writer.RenderBeginTag(HtmlTextWriterTag.Link);
            writer.RenderEndTag();
        }

        private void RenderReferenceScriptElement(HtmlTextWriter writer, string src)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Src, src);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text/javascript");
            writer.RenderBeginTag(HtmlTextWriterTag.Script);
            writer.RenderEndTag();
        }

        /// <summary>
        /// Writes an inline script block and adds an id attribute only when one is given; every
        /// call in Render passes null.
        /// </summary>
        private void RenderScriptElement(HtmlTextWriter writer, string id_optional, string script)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text/javascript");
            if (!string.IsNullOrEmpty(id_optional))
                writer.AddAttribute(HtmlTextWriterAttribute.Id, id_optional);
            writer.RenderBeginTag(HtmlTextWriterTag.Script);
            writer.WriteLine(script);
            writer.RenderEndTag();
        }

        /// <summary>
        /// Every child element id is ID + "$" + suffix, which keeps ids unique among several combo
        /// boxes on one page.
        /// </summary>
        private string GetChildControlId(string childSpecificId)
        {
            return this.ID + _ODCB_IdDivider + childSpecificId;
        }

        private string GetPrimaryContainerId()
        {
            return GetChildControlId(_ODCB_Key_PrimaryContainerId);
        }

        private string GetInputId_Name()
        {
            return GetChildControlId(_ODCB_Key_InputId_Name);
        }

        /// <summary>
        /// For example, ID "cb1" and position 3 give "cb1$_ODCB_ListItem3".
        /// </summary>
        private string GetListItemId(int position)
        {
            return this.ID + _ODCB_IdDivider + "_ODCB_ListItem" + position.ToString();
        }

        /// <summary>
        /// pageNumber is zero-based, and i is the index of the first item; pageSize 100 with page 2
        /// starts at item 200.
        /// </summary>
        private XmlDocument GenerateAndReturnXmlFromData(int pageSize, int pageNumber, string filter, bool escapeDoubleQuotes)
        {
            XmlDocument doc = new XmlDocument();
            var documentElement = doc.CreateElement(_ODCB_XmlKey_DocumentElement);
            doc.AppendChild(documentElement);

            {
                XmlElement idElement = doc.CreateElement(_ODCB_XmlKey_Id);
                // OnLoad returns early when the posted ID differs from this.ID, so on that path
                // both branches give the same text.
                if (this.Page.Request.Form[_ODCB_FormKey_Id] != null)
                    idElement.InnerText = this.Page.Request.Form[_ODCB_FormKey_Id];
                else
                    idElement.InnerText = this.ID;
                documentElement.AppendChild(idElement);
            }

            var current_listItems = doc.CreateElement(_ODCB_XmlKey_ListItems);
            documentElement.AppendChild(current_listItems);

            int i = pageSize * pageNumber;
            int pageCount = i;

            switch(_dataType)
            {
                case DataType.DataTable_SingleColumn:
                    {
                        var dataTable = this.DataSource as DataTable;
                        // Filtering keeps rows whose first column starts with the filter, ignoring
                        // case; an empty or null filter keeps the whole table.
                        var filteredDataTable = !String.IsNullOrEmpty(filter) ? GetFilteredDataTable(dataTable, filter) : dataTable;

                        // In multi-select mode a filter that matches nothing falls back to the
                        // full list, so the client still gets items to page through.
                        if (IsMultiSelect && !String.IsNullOrEmpty(filter) && filteredDataTable.Rows.Count == 0)
                            filteredDataTable = dataTable;

                        // Skip past the end of the rows yields an empty ListItems element, not an
                        // error.
                        foreach (var row in filteredDataTable.AsEnumerable().Skip(i).Take(pageSize))
                        {
                            var listItem = doc.CreateElement(_ODCB_XmlKey_ListItem);
                            if (escapeDoubleQuotes)
                                listItem.InnerText = row.Field<string>(0).Replace("\"", "\\\"");
                            else
                                listItem.InnerText = row.Field<string>(0);
                            current_listItems.AppendChild(listItem);
                        }

                        break;
                    }
                case DataType.DataTable_MultiColumn:
                    {
                        break;
                    }
                case DataType.StringArray:
                    {
                        var stringArray = this.DataSource as string[];
                        var filteredStringArray = !String.IsNullOrEmpty(filter) ? GetFilteredStringArray(stringArray, filter) : stringArray;

                        if (IsMultiSelect && !String.IsNullOrEmpty(filter) && filteredStringArray.Length == 0)
                            filteredStringArray = stringArray;

                        // pageCount is the end index, exclusive, capped at the length: i 200,
                        // pageSize 100 and 250 items give 250, so items 200 to 249 are sent; if i
                        // is past the end the loop does not run.
                        pageCount = Math.Min(i + pageSize, filteredStringArray.Length);
                        for (int j = i; j < pageCount; j++)
                        {
                            var listItem = doc.CreateElement(_ODCB_XmlKey_ListItem);
                            if (escapeDoubleQuotes)
                                listItem.InnerText = filteredStringArray[j].Replace("\"", "\\\"");
                            else
                                listItem.InnerText = filteredStringArray[j];
                            current_listItems.AppendChild(listItem);
                        }

                        break;
                    }
            }
            
            return doc;
        }

        /// <summary>
        /// Builds the JavaScript array literal that Render embeds as the initial data; its paging
        /// arithmetic follows the XML generator.
        /// </summary>
        private string GenerateAndReturnJavascriptStringArrayFromData(int pageSize, int pageNumber, bool escapeDoubleQuotes)
        {
            int i = pageSize * pageNumber;
            int pageCount = i;

            var output = "[";
            var isFirst = true;
            
            switch (_dataType)
            {
                case DataType.DataTable_SingleColumn:
                    {
                        var dataTable = this.DataSource as DataTable;
                        // In on-demand single-select mode with a selected value, the first page is
                        // filtered by that value's prefix; in every other case the whole source is
                        // used.
                        var filteredDataTable = this.IsOnDemand ? (
                            (!this.IsMultiSelect && !String.IsNullOrEmpty(this.SelectedValue)) ?
                            GetFilteredDataTable(dataTable, this.SelectedValue) :
                            dataTable
                        ) : dataTable;

                        foreach (var row in filteredDataTable.AsEnumerable().Skip(i).Take(pageSize))
                        {
                            if (isFirst)
                                isFirst = false;
                            else
                                output += ",";

                            // Without escaping, the text is placed raw between the double quotes.
                            if (escapeDoubleQuotes)
                                output += "\"" + HttpUtility.JavaScriptStringEncode(row.Field<string>(0)) + "\"";
                            else
                                output += "\"" + row.Field<string>(0) + "\"";
                        }
                        break;
                    }
                case DataType.DataTable_MultiColumn:
                    {
                        break;
                    }
                case DataType.StringArray:
                    {
                        var stringArray = this.DataSource as string[];
                        var filteredStringArray = this.IsOnDemand ? (
                            (!this.IsMultiSelect && !String.IsNullOrEmpty(this.SelectedValue)) ?
                            GetFilteredStringArray(stringArray, this.SelectedValue) :
                            stringArray
                        ) : stringArray;

                        pageCount = Math.Min(i + pageSize, filteredStringArray.Length);
                        for (int j = i; j < pageCount; j++)
                        {
                            // A comma goes before every item except the one at the page's first
                            // index.
                            if (j > i)
                                output += ",";

                            if (escapeDoubleQuotes)
                                output += "\"" + HttpUtility.JavaScriptStringEncode(filteredStringArray[j]) + "\"";
                            else
                                output += "\"" + filteredStringArray[j] + "\"";
                        }
                        break;
                    }
            }

            return output + "]";
        }

        private string[] GetFilteredStringArray(string[] source, string filter)
        {
            // Case-insensitive prefix match that uses the current culture's lowercasing.
            return source.Where(f => { return f.ToLower().StartsWith(filter.ToLower()); }).ToArray();
        }

        private DataTable GetFilteredDataTable(DataTable source, string filter)
        {
            var items = source.AsEnumerable().Where(row => row.Field<string>(0).ToLower().StartsWith(filter.ToLower()) == true);
            // CopyToDataTable throws on an empty sequence, so a match with no rows returns a new
            // empty DataTable; callers only read its Rows.
            if (items.Count() > 0)
            {
                return items.CopyToDataTable();
            }
            else
            {
                return new DataTable();
            }
        }

        /// <summary>
        /// Must run with DataSource set for the control to show items; a null source returns at
        /// once and leaves _dataType and PageSize as they were.
        /// </summary>
        public override void DataBind()
        {
            if (this.DataSource == null)
                return;

            if (this.DataSource is DataTable)
            {
                var dataTable = this.DataSource as DataTable;
                if (dataTable.Columns.Count == 1)
                    _dataType = DataType.DataTable_SingleColumn;
                else if (dataTable.Columns.Count > 1)
                    _dataType = DataType.DataTable_MultiColumn;
            }
            else if (this.DataSource is string[])
            {
                _dataType = DataType.StringArray;
            }

            // In on-demand mode a PageSize below 1 becomes 100; otherwise PageSize becomes the
            // total count, so 37 rows give 37 and the first page is the whole list.
            if (IsOnDemand)
            {
                if (this.PageSize < 1)
                    this.PageSize = _defaultPageSize;
            }
            else
            {
                // For None the switch matches no case and PageSize stays as it was.
                switch (_dataType)
                {
                    case DataType.DataTable_MultiColumn:
                    case DataType.DataTable_SingleColumn:
                        {
                            var dataTable = this.DataSource as DataTable;
                            PageSize = dataTable.Rows.Count;
                            break;
                        }
                    case DataType.StringArray:
                        {
                            var stringArray = this.DataSource as string[];
                            PageSize = stringArray.Length;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Set only through SetSelectedValue; when it is not null it takes precedence over the
        /// posted value.
        /// </summary>
        string _selectedValue;

        /// <summary>
        /// Read-only: returns the stored value if set, else the posted text input value if it is
        /// not empty, else null.
        /// </summary>
        public string SelectedValue
        {
            get
            {
                if (_selectedValue != null)
                    return _selectedValue;

                if (this.Page != null)
                {
                    // The form key is "ID$_ODCB_TextInput", the name Render gives the text input.
                    if (!string.IsNullOrEmpty(this.Page.Request.Form[GetInputId_Name()]))
                        return this.Page.Request.Form[GetInputId_Name()];
                }
                return null;
            }
        }

        public void SetSelectedValue(string selectedValue)
        {
            this._selectedValue = selectedValue;
        }

        /// <summary>
        /// The delimiter only affects how Render splits SelectedValue in multi-select mode.
        /// </summary>
        public void SetMultiValueDelimiter(char multiValueDelimiter)
        {
            this._multiValueDelimiter = multiValueDelimiter;
        }
    }
}
