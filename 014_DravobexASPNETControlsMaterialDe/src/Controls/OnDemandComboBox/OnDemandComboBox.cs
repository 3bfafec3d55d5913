/*
 * Renders a Web Forms combo box whose list data comes from an IOnDemandComboBoxDataSource, and
 * answers the AJAX page requests that its client script sends back. A page sets the properties,
 * calls DataBind and lets Render emit a div of inputs. Render also emits script elements that
 * store per-control settings in global _ODCB_ maps keyed by the JavaScript-encoded ID, ending with
 * a call to _ODCB_Init. OnPreRender registers the shared stylesheet and script once per page. On a
 * later request, the form-data constructor rebuilds the settings from posted _ODCB_ fields and
 * Ajax_GetContent returns one page of rows as XML. The static readers take the posted selection
 * out of form data using the same id$child naming that Render uses for input names.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Utility;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox
{
    public class OnDemandComboBox : MaterialDesignUserControl
    {
        /// <summary>
        /// Backs SelectedValue; only SetSelectedValue and the SetMultiSelectValues overloads assign
        /// it, and it stays null until one of them runs.
        /// </summary>
        private OnDemandComboBoxValue _selectedValue;

        /// <summary>
        /// Set only by DataBind; CheckIsDataBound reads it so Render and Ajax_GetContent refuse to
        /// run against an unbound DataSource.
        /// </summary>
        private bool _isDataBound;

        /// <summary>
        /// Required for output: Render returns without writing anything when this is null, and
        /// Ajax_GetContent and DataBind call it without a null check.
        /// </summary>
        public IOnDemandComboBoxDataSource DataSource { get; set; }

        /// <summary>
        /// Member names travel as text: Render writes FilterStyle.ToString() into script and
        /// Ajax_GetContent parses _ODCB_FilterStyle back by name, so renaming a member changes what
        /// the client sends and receives.
        /// </summary>
        public enum _ODCB_FilterStyle
        {
            StartsWith,
            Contains
        }

        public string LabelText { get; set; }
        public Unit Width { get; set; }
        public Unit Height { get; set; }
        public System.Drawing.Color BackColor { get; set; }
        public string Style { get; set; }
        /// <summary>
        /// Null omits the tabindex attribute; a value is applied to the visible display input only.
        /// </summary>
        public int? TabIndex { get; set; }

        /// <summary>
        /// Each ClientEvents_ string is raw JavaScript inserted by Render; the change, list-open
        /// and list-close strings become function bodies that can use localEvent, selectedValue,
        /// selectedText and a local event variable, while OnKeyUp is appended after the built-in
        /// key-up call in the input's onkeyup attribute.
        /// </summary>
        public string ClientEvents_OnChange { get; set; }
        public string ClientEvents_OnKeyUp { get; set; }
        public string ClientEvents_OnListOpen { get; set; }
        public string ClientEvents_OnListClose { get; set; }

        /// <summary>
        /// When empty, the client URL ends in Ajax_GetContent; when set, it ends in
        /// Ajax_GetContentByUserControlPath, and the path itself is published to
        /// _ODCB_UserControlPath for this control.
        /// </summary>
        public string UserControl_AppRelativeVirtualPath { get; set; }
        /// <summary>
        /// True skips the stylesheet and script registration in OnPreRender, leaving the page to
        /// supply them.
        /// </summary>
        public bool SkipScriptAndCss { get; set; }

        /// <summary>
        /// These flags and PageSize are written into hidden inputs by Render; IsOnDemand,
        /// IsMultiSelect, AllowNewValues, PageSize and OnDemandRepetitiveRequestDelay can also be
        /// restored from posted _ODCB_ fields by the form-data constructor.
        /// </summary>
        public bool IsOnDemand { get; set; }
        public bool IsMultiSelect { get; set; }
        public _ODCB_FilterStyle FilterStyle { get; set; }
        public bool IsDisabled { get; set; }
        public bool AllowNewValues { get; set; }
        public int PageSize { get; set; }
        /// <summary>
        /// Chooses the AlwaysOpen or Closable class on both the outer div and the list container.
        /// </summary>
        public bool IsListAlwaysOpen { get; set; }
        /// <summary>
        /// ErrorMessage wins over Message when both are set; only one of them is written into the
        /// message div, with a matching visible class.
        /// </summary>
        public string Message { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Filled only from posted _ODCB_Page and _ODCB_FilterDisplay in the form-data constructor.
        /// </summary>
        private int CurrentPage { get; set; }
        private string FilterValue { get; set; }
        /// <summary>
        /// Both go to hidden inputs for the script; AlwaysShowInputLabel also forces the full label
        /// class in Render even with no selection.
        /// </summary>
        public bool ShowSelectionsInDisplayInput { get; set; }
        public bool AlwaysShowInputLabel { get; set; }

        public bool OnDemandRepetitiveRequestDelay { get; set; }

        /// <summary>
        /// No setter; the value changes only through SetSelectedValue or the SetMultiSelectValues
        /// overloads.
        /// </summary>
        public OnDemandComboBoxValue SelectedValue { get { return _selectedValue; } }
        public void SetSelectedValue(OnDemandComboBoxValue selectedValue) { _selectedValue = selectedValue; }

        /// <summary>
        /// Joins the values with the current delimiter into one selection, e.g. {"a","b"} with ','
        /// gives "a,b"; a null or empty array leaves the existing selection untouched.
        /// </summary>
        public void SetMultiSelectValues(string[] values)
        {
            if (values != null && values.Length > 0)
            {
                string selectedValue = string.Join(_multiValueDelimiter.ToString(), values);
                SetSelectedValue(new OnDemandComboBoxValue(selectedValue, true));
            }
        }

        /// <summary>
        /// Item1 is the display text and Item2 the value; both are joined in list order, so
        /// [("Red","r"),("Blue","b")] yields display "Red,Blue" and value "r,b". Null or empty
        /// input changes nothing.
        /// </summary>
        public void SetMultiSelectValues(List<Tuple<string, string>> displayTextAndValues)
        {
            if (displayTextAndValues != null && displayTextAndValues.Count > 0)
            {
                string selectedValue = string.Join(_multiValueDelimiter.ToString(), displayTextAndValues.Select(dv => dv.Item2));
                string selectedDisplayText = string.Join(_multiValueDelimiter.ToString(), displayTextAndValues.Select(dv => dv.Item1));
                SetSelectedValue(new OnDemandComboBoxValue(selectedDisplayText, selectedValue));
            }
        }

        /// <summary>
        /// The NUL character is ignored and keeps the current delimiter. The delimiter is used by
        /// the joins above and by the split in Render, so set it before assigning multi-select
        /// values.
        /// </summary>
        public void SetMultiValueDelimiter(char multiValueDelimiter) { if (multiValueDelimiter > '\0') _multiValueDelimiter = multiValueDelimiter; }

        /// <summary>
        /// Parsed by name or number from posted _ODCB_Type; only GetPage produces content, and None
        /// falls through to an empty reply.
        /// </summary>
        private enum _ODCB_RequestType
        {
            None,
            GetPage
        };

        /// <summary>
        /// Field initializers run before this body, so PageSize takes _defaultPageSize (100) here.
        /// Width defaults to 100 percent; Height and BackColor stay empty, which Render leaves out
        /// of the style.
        /// </summary>
        public OnDemandComboBox()
        {
            SkipScriptAndCss = false;
            IsOnDemand = false;
            IsMultiSelect = false;
            FilterStyle = _ODCB_FilterStyle.StartsWith;
            AllowNewValues = false;
            IsDisabled = false;
            PageSize = _defaultPageSize;
            Width = Unit.Percentage(100);
            IsListAlwaysOpen = false;
            ShowSelectionsInDisplayInput = true;
            AlwaysShowInputLabel = false;
        }

        /// <summary>
        /// Rebuilds the control for an AJAX request: absent keys keep the defaults set by this(),
        /// and present ones must parse, e.g. _ODCB_IsOnDemand "true" or "False" works but "yes"
        /// fails.
        /// </summary>
        public OnDemandComboBox(string labelText, string userControl_appRelativeVirtualPath = null, NameValueCollection formData_optional = null)
            : this()
        {
            this.LabelText = labelText;
            this.UserControl_AppRelativeVirtualPath = userControl_appRelativeVirtualPath;

            // Any parse failure, such as a non-numeric _ODCB_Page, is rethrown as one exception
            // with the original as the inner exception, so construction fails as a whole.
            try
            {
                if (formData_optional != null)
                {
                    // The posted ID replaces the control ID, which GetChildControlId and the
                    // script map keys depend on.
                    if (formData_optional["_ODCB_Id"] != null) this.ID = formData_optional["_ODCB_Id"];
                    if (formData_optional["_ODCB_IsOnDemand"] != null) this.IsOnDemand = bool.Parse(formData_optional["_ODCB_IsOnDemand"]);
                    if (formData_optional["_ODCB_OnDemandRepetitiveRequestDelay"] != null) this.OnDemandRepetitiveRequestDelay = bool.Parse(formData_optional["_ODCB_OnDemandRepetitiveRequestDelay"]);
                    if (formData_optional["_ODCB_IsMultiSelect"] != null) this.IsMultiSelect = bool.Parse(formData_optional["_ODCB_IsMultiSelect"]);
                    if (formData_optional["_ODCB_AllowNewValues"] != null) this.AllowNewValues = bool.Parse(formData_optional["_ODCB_AllowNewValues"]);
                    if (formData_optional["_ODCB_FilterDisplay"] != null) this.FilterValue = formData_optional["_ODCB_FilterDisplay"];
                    if (formData_optional["_ODCB_Page"] != null) this.CurrentPage = int.Parse(formData_optional["_ODCB_Page"]);
                    if (formData_optional["_ODCB_PageSize"] != null) this.PageSize = int.Parse(formData_optional["_ODCB_PageSize"]);
                }
            }
            catch (Exception ex) { throw new Exception("Could not parse formData_optional", ex); }
        }

        /// <summary>
        /// Reads the two named inputs Render emits, e.g. id "combo1" looks up
        /// "combo1$_ODCB_DisplayInput" and "combo1$_ODCB_ValueInput". Returns null for an empty id
        /// or when either field was not posted; an empty posted string still counts as present.
        /// </summary>
        public static OnDemandComboBoxValue GetSelectedValueByFormDataAndId(NameValueCollection formData, string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var displayInput = formData[GetChildControlId(id, "_ODCB_DisplayInput")];
                var valueInput = formData[GetChildControlId(id, "_ODCB_ValueInput")];
                if (displayInput != null && valueInput != null) return new OnDemandComboBoxValue(displayInput, valueInput);
            }
            return null;
        }

        /// <summary>
        /// Falls back to defaultId at each failure point: null form data, no posted selection, or a
        /// value Guid.TryParse rejects, such as an empty string or a delimiter-joined list.
        /// </summary>
        public static Guid? GetSelectedValueAsGuidByFormDataAndId(NameValueCollection formData, string controlId, Guid? defaultId = null)
        {
            if (formData == null) return defaultId;
            OnDemandComboBoxValue odcbValue = GetSelectedValueByFormDataAndId(formData, controlId);
            if (odcbValue == null) return defaultId;
            Guid parsedId;
            if (!Guid.TryParse(odcbValue.Value, out parsedId)) return defaultId;
            return parsedId;
        }

        /// <summary>
        /// Decodes the JSON array posted in the _ODCB_MultiSelectValuesJson field, e.g. ["a","b,c"]
        /// becomes two strings, so values containing the delimiter stay whole. An empty id, a
        /// missing or empty field, or JSON that fails to parse yields an empty array.
        /// </summary>
        public static string[] GetMultiSelectValuesByFormDataAndId(NameValueCollection formData, string id)
        {
            if (!string.IsNullOrEmpty(id))
            {
                var serializedValues = formData[GetChildControlId(id, "_ODCB_MultiSelectValuesJson")];
                if (!string.IsNullOrEmpty(serializedValues))
                {
                    try
                    {
                        var serializer = new DataContractJsonSerializer(typeof(string[]));
                        using (var ms = new MemoryStream(Encoding.ASCII.GetBytes(serializedValues)))
                        {
                            return (string[])serializer.ReadObject(ms);
                        }
                    }
                    catch { return new string[] { }; }
                }
            }
            return new string[] { };
        }

        /// <summary>
        /// Splits and joins multi-select values; it changes only through SetMultiValueDelimiter.
        /// </summary>
        char _multiValueDelimiter = ',';
        /// <summary>
        /// Copied into PageSize by the parameterless constructor, which the other constructor
        /// chains to.
        /// </summary>
        int _defaultPageSize = 100;

        /// <summary>
        /// Adds the shared core.css link and core.js script once per page: each block is keyed by
        /// name and this control's type, and existing registrations are checked first, so several
        /// combo boxes on one page register the files once. A ScriptManager must be on the page, as
        /// GetCurrent's result is used without a check.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            if (!SkipScriptAndCss)
            {
                var regscripts = ScriptManager.GetCurrent(this.Page).GetRegisteredClientScriptBlocks();
                var thisType = this.GetType();
                if (!regscripts.Any(x => x.Key == "OnDemandComboBox_core_css" && x.Type == thisType))
                {
                    // The element is rendered into a throwaway writer so its markup text can be
                    // registered as the script block.
                    using (HtmlTextWriter writer = new HtmlTextWriter(new StringWriter()))
                    {
                        HtmlHelper.RenderStylesheetLinkElement(writer, VirtualPathUtility.ToAbsolute("~/css/md/OnDemandComboBox/core.css"));
                        ScriptManager.RegisterClientScriptBlock(this.Page, thisType, "OnDemandComboBox_core_css", writer.InnerWriter.ToString(), false);
                    }
                }
                if (!regscripts.Any(x => x.Key == "OnDemandComboBox_core_js" && x.Type == thisType))
                {
                    using (HtmlTextWriter writer = new HtmlTextWriter(new StringWriter()))
                    {
                        HtmlHelper.RenderReferenceScriptElement(writer, VirtualPathUtility.ToAbsolute("~/js/md/OnDemandComboBox/core.js?ts=202604091600"));
                        ScriptManager.RegisterClientScriptBlock(this.Page, thisType, "OnDemandComboBox_core_js", writer.InnerWriter.ToString(), false);
                    }
                }
            }
        }

        /// <summary>
        /// Builds all markup in a private writer and writes it at the end so the result can be
        /// trimmed. Order matters: per-control script settings come first, then the control div,
        /// then the _ODCB_Init call. Throws when DataBind has not been called, but writes nothing
        /// when DataSource is null.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (DataSource == null) return;
            CheckIsDataBound();

            using (HtmlTextWriter toreturn = new HtmlTextWriter(new StringWriter()))
            {
                // The encoded ID is the key into every global _ODCB_ map, so each combo box on a
                // page keeps its own settings.
                string jsId = HttpUtility.JavaScriptStringEncode(this.ID);
                var currentUrl = new UriBuilder(HttpContext.Current.Request.Url);
                // Builds the AJAX endpoint from the current URL, e.g. "/Orders.aspx" becomes
                // "/Orders.aspx/Ajax_GetContent" with the query string kept; the EndsWith check
                // keeps the suffix from doubling when the current request already targets that
                // endpoint.
                string ajaxPath = string.IsNullOrEmpty(UserControl_AppRelativeVirtualPath) ? "Ajax_GetContent" : "Ajax_GetContentByUserControlPath";
                if (!currentUrl.Path.EndsWith(ajaxPath))
                    currentUrl.Path = currentUrl.Path + "/" + ajaxPath;
                HtmlHelper.RenderScriptElement(toreturn, string.Format("_ODCB_ServerUrl = \"{0}\"; _ODCB_UserControlPath[\"{1}\"] = \"{2}\";", HttpUtility.JavaScriptStringEncode(currentUrl.ToString()), jsId, HttpUtility.JavaScriptStringEncode(UserControl_AppRelativeVirtualPath)));

                HtmlHelper.RenderScriptElement(toreturn, string.Format("_ODCB_DataIsTwoDimensional[\"{0}\"] = {1};", jsId, DataSource.IsTwoDimensional.ToString().ToLowerInvariant()));

                HtmlHelper.RenderScriptElement(toreturn, string.Format("_ODCB_FilterStyle[\"{0}\"] = \"{1}\";", jsId, FilterStyle.ToString()));

                // The first page, rows from 0 up to PageSize, is embedded in the page as a string
                // array.
                string initialDataStringArray = string.Empty;
                if (IsMultiSelect)
                    initialDataStringArray = DataSource.GetNextRowsAsJavascriptStringArray(0, PageSize, IsOnDemand, IsMultiSelect, SelectedValue, FilterStyle);
                else // If it's not multi-select, we don't want to send selected value
                    initialDataStringArray = DataSource.GetNextRowsAsJavascriptStringArray(0, PageSize, IsOnDemand, IsMultiSelect, null, FilterStyle);
                HtmlHelper.RenderScriptElement(toreturn, string.Format("_ODCB_InitialDataStringArray[\"{0}\"] = '{1}';", jsId, initialDataStringArray));

                // Builds two parallel JavaScript arrays, values and display texts, by hand; both
                // stay "[]" unless this is multi-select with a non-empty value.
                string selectedValues = "[";
                string selectedDisplayValues = "[";
                if (IsMultiSelect && SelectedValue != null && !string.IsNullOrEmpty(SelectedValue.Value))
                {
                    // Pieces are rejoined until the data source recognizes them, which handles
                    // values that contain the delimiter. With "a,b,c" where "a,b" is an item: "a"
                    // gives -1, so i moves to 1, "a,b" is found and emitted, and the for loop then
                    // moves on to "c". If rejoining runs past the last piece, the loop stops and
                    // those pieces are left out.
                    string[] valuesArray = SelectedValue.Value.Split(_multiValueDelimiter);
                    bool isFirstPosition = true;
                    for (int i = 0; i < valuesArray.Count(); ++i)
                    {
                        string value = valuesArray[i];
                        bool didCombo = true;
                        while (DataSource.GetSelectedItemPosition(new OnDemandComboBoxValue(value, true)) == -1)
                        {
                            i++;
                            if (i >= valuesArray.Length)
                            {
                                didCombo = false;
                                break;
                            }
                            value += _multiValueDelimiter + valuesArray[i];
                        }
                        if (!didCombo) break;

                        // A comma goes before every entry but the first, keeping both arrays
                        // aligned by index.
                        if (!isFirstPosition)
                        {
                            selectedValues += ",";
                            selectedDisplayValues += ",";
                        }
                        else isFirstPosition = false;

                        // A null display text ends up as an empty quoted string, since
                        // concatenating null adds nothing.
                        string displayValueForValue = DataSource.GetDisplayTextFromValue(value);
                        if (displayValueForValue != null)
                            displayValueForValue = HttpUtility.JavaScriptStringEncode(displayValueForValue);
                        selectedValues += "\"" + HttpUtility.JavaScriptStringEncode(value) + "\"";
                        selectedDisplayValues += "\"" + displayValueForValue + "\"";
                    }
                }
                selectedValues += "]";
                selectedDisplayValues += "]";
                HtmlHelper.RenderScriptElement(toreturn, string.Format("_ODCB_SelectedValuesStringArray[\"{0}\"] = {1};", jsId, selectedValues));
                HtmlHelper.RenderScriptElement(toreturn, string.Format("_ODCB_SelectedValuesDisplayTextStringArray[\"{0}\"] = {1};", jsId, selectedDisplayValues));

                // Alongside the handler, the current value (JavaScript-encoded, empty when nothing
                // is selected) is stored as this control's value at last invocation.
                if (!string.IsNullOrEmpty(ClientEvents_OnChange))
                {
                    HtmlHelper.RenderScriptElement(toreturn,
                        string.Format(@"_ODCB_ClientEvents_OnChangeArray[""{0}""] = function(localEvent, selectedValue, selectedText) {{ var event = (localEvent) ? localEvent : window.event; {1} }};",
                        jsId, ClientEvents_OnChange));

                    var value = SelectedValue == null ? null : HttpUtility.JavaScriptStringEncode(SelectedValue.Value);
                    HtmlHelper.RenderScriptElement(toreturn,
                        string.Format(@"_ODCB_ClientEvents_OnChangeArray_ValueAtLastInvocation[""{0}""] = '{1}';",
                        jsId, value));
                }
                if (!string.IsNullOrEmpty(ClientEvents_OnListOpen))
                {
                    HtmlHelper.RenderScriptElement(toreturn,
                        string.Format(@"_ODCB_ClientEvents_OnListOpenArray[""{0}""] = function(localEvent, selectedValue, selectedText) {{ var event = (localEvent) ? localEvent : window.event; {1} }};",
                        jsId, ClientEvents_OnListOpen));
                }
                if (!string.IsNullOrEmpty(ClientEvents_OnListClose))
                {
                    HtmlHelper.RenderScriptElement(toreturn,
                        string.Format(@"_ODCB_ClientEvents_OnListCloseArray[""{0}""] = function(localEvent, selectedValue, selectedText) {{ var event = (localEvent) ? localEvent : window.event; {1} }};",
                        jsId, ClientEvents_OnListClose));
                }

                // Outer div: the class picks the list mode, and the inline style is assembled from
                // the size, colour and Style properties.
                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.ID);
                if (IsListAlwaysOpen)
                    toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_Control _ODCB_Control_AlwaysOpen");
                else
                    toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_Control _ODCB_Control_Closable");
                // Empty parts are skipped: with defaults, Width gives "width:100%;", while an
                // empty Height and Color.Empty (ToHtml returns "") add nothing. Style is appended
                // as given after the generated rules.
                string style = "";
                if (!String.IsNullOrEmpty(Width.ToString())) style += "width:" + Width.ToString() + ";";
                if (!String.IsNullOrEmpty(Height.ToString())) style += "height:" + Height.ToString() + ";";
                if (!String.IsNullOrEmpty(System.Drawing.ColorTranslator.ToHtml(BackColor))) style += "background-color:" + System.Drawing.ColorTranslator.ToHtml(BackColor) + ";";
                if (!string.IsNullOrEmpty(Style)) style += Style;
                toreturn.AddAttribute(HtmlTextWriterAttribute.Style, style);
                toreturn.RenderBeginTag(HtmlTextWriterTag.Div);

                // Holds label, display input, value input, opener and message area; it is closed
                // before the list container, which sits beside it inside the outer div.
                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetPrimaryContainerId());
                toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_PrimaryContainer");
                toreturn.RenderBeginTag(HtmlTextWriterTag.Div);

                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_Label"));
                // The label gets the full class when forced or when a value is selected, otherwise
                // the hint class.
                if (this.AlwaysShowInputLabel || (this.SelectedValue != null && !string.IsNullOrEmpty(this.SelectedValue.Value)))
                    toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "__textbox_label");
                else
                    toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "__textbox_label_ashint");
                toreturn.RenderBeginTag(HtmlTextWriterTag.Div);
                if (!string.IsNullOrEmpty(LabelText)) toreturn.Write(LabelText);
                toreturn.RenderEndTag();

                // The visible text input; its name is what GetSelectedValueByFormDataAndId reads
                // back as display text, and its key, focus, blur and click events go to the _ODCB_
                // script handlers.
                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetDisplayInputId_Name());
                toreturn.AddAttribute(HtmlTextWriterAttribute.Name, this.GetDisplayInputId_Name());
                toreturn.AddAttribute(HtmlTextWriterAttribute.AutoComplete, "off");
                if (SelectedValue != null)
                {
                    // Prefer the supplied display text; otherwise look it up in the data source.
                    var value = SelectedValue.DisplayText;
                    if (string.IsNullOrEmpty(value)) value = DataSource.GetDisplayTextFromValue(SelectedValue.Value);

                    toreturn.AddAttribute(HtmlTextWriterAttribute.Value, value);
                }
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                toreturn.AddAttribute("onkeydown", "_ODCB_KeyDown(event, this);");
                string onKeyUp = "_ODCB_KeyUp(event, this);";
                if (!string.IsNullOrEmpty(ClientEvents_OnKeyUp))
                    onKeyUp += ClientEvents_OnKeyUp;
                toreturn.AddAttribute("onkeyup", onKeyUp);
                toreturn.AddAttribute("onfocus", "_ODCB_Focus(this);");
                toreturn.AddAttribute("onblur", "_ODCB_Blur(event, this);");
                toreturn.AddAttribute("onclick", "_ODCB_Click(this);");
                toreturn.AddAttribute(HtmlTextWriterAttribute.AutoComplete, "off");

                // Browsers do not submit disabled fields, so for a disabled control the display
                // text is absent from posted data and GetSelectedValueByFormDataAndId returns
                // null.
                if (IsDisabled)
                {
                    toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_DisplayInput_Disabled");
                    toreturn.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
                }
                else toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_DisplayInput");

                if (TabIndex != null)
                    toreturn.AddAttribute(HtmlTextWriterAttribute.Tabindex, TabIndex.Value.ToString());

                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                // The hidden value input carries the selected value, the delimiter-joined list for
                // multi-select, and is the value half read by GetSelectedValueByFormDataAndId.
                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetValueInputId_Name());
                toreturn.AddAttribute(HtmlTextWriterAttribute.Name, this.GetValueInputId_Name());
                toreturn.AddAttribute(HtmlTextWriterAttribute.AutoComplete, "off");
                if (SelectedValue != null && !string.IsNullOrEmpty(SelectedValue.Value))
                    toreturn.AddAttribute(HtmlTextWriterAttribute.Value, SelectedValue.Value);
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                // Opener div holding the down-arrow image, whose path is resolved from the
                // application root.
                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_Opener"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_Opener");
                toreturn.RenderBeginTag(HtmlTextWriterTag.Div);
                toreturn.AddAttribute(HtmlTextWriterAttribute.Src, VirtualPathUtility.ToAbsolute("~/images/md/OnDemandComboBox/downarrow.png"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Alt, "");
                toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_Opener_Image");
                toreturn.RenderBeginTag(HtmlTextWriterTag.Img); toreturn.RenderEndTag();
                toreturn.RenderEndTag();

                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_InfoContainer"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_InfoContainer");
                toreturn.RenderBeginTag(HtmlTextWriterTag.Div);
                // The message div is always present; its class switches between error, normal and
                // hidden states.
                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_Message"));
                if (!string.IsNullOrEmpty(ErrorMessage)) toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_ErrorMessage_Visible");
                else if (!string.IsNullOrEmpty(Message)) toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_Message_Visible");
                else toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_Message_Hidden");
                toreturn.RenderBeginTag(HtmlTextWriterTag.Div);
                if (!string.IsNullOrEmpty(ErrorMessage)) toreturn.Write(ErrorMessage);
                else if (!string.IsNullOrEmpty(Message)) toreturn.Write(Message);
                toreturn.RenderEndTag();
                toreturn.RenderEndTag();
                toreturn.RenderEndTag(); // _ODCB_PrimaryContainer

                // The list container starts with display:none and no content, and passes mouse-out
                // and scroll events to the script.
                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_ListItemsContainer"));
                if (IsListAlwaysOpen)
                    toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_ListItemsContainer _ODCB_ListItemsContainer_AlwaysOpen");
                else
                    toreturn.AddAttribute(HtmlTextWriterAttribute.Class, "_ODCB_ListItemsContainer _ODCB_ListItemsContainer_Closable");
                string listStyle = "display:none;";
                toreturn.AddAttribute(HtmlTextWriterAttribute.Style, listStyle);
                toreturn.AddAttribute("onmouseout", "_ODCB_ListItemsContainerMouseOut(this);");
                toreturn.AddAttribute("onscroll", "_ODCB_ListItemsContainerScroll(this);");
                toreturn.RenderBeginTag(HtmlTextWriterTag.Div); toreturn.RenderEndTag();

                // This and the following hidden inputs have ids but no names, so they are not
                // posted with the form; they hold state for the client script. Hover position
                // starts at -1 and the page counter at 0.
                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_HoverItemPosition"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                toreturn.AddAttribute(HtmlTextWriterAttribute.Value, "-1");
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_SelectedItemPosition"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                // The position comes from the data source; -1 is the not-found result the
                // multi-select loop above also relies on.
                toreturn.AddAttribute(HtmlTextWriterAttribute.Value, DataSource.GetSelectedItemPosition(SelectedValue).ToString());
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_IsOnDemand"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                toreturn.AddAttribute(HtmlTextWriterAttribute.Value, IsOnDemand.ToString().ToLowerInvariant());
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_OnDemandRepetitiveRequestDelay"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                toreturn.AddAttribute(HtmlTextWriterAttribute.Value, OnDemandRepetitiveRequestDelay.ToString().ToLowerInvariant());
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_PageSize"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                toreturn.AddAttribute(HtmlTextWriterAttribute.Value, PageSize.ToString());
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_AllowNewValues"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                toreturn.AddAttribute(HtmlTextWriterAttribute.Value, AllowNewValues.ToString().ToLowerInvariant());
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_IsMultiSelect"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                toreturn.AddAttribute(HtmlTextWriterAttribute.Value, IsMultiSelect.ToString().ToLowerInvariant());
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_CurrentPage"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                toreturn.AddAttribute(HtmlTextWriterAttribute.Value, "0");
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_CurrentFilterDisplay"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                // The filter field starts with the selected value, or empty when nothing is
                // selected.
                toreturn.AddAttribute(HtmlTextWriterAttribute.Value, ((SelectedValue != null && !string.IsNullOrEmpty(SelectedValue.Value)) ? SelectedValue.Value : ""));
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_ShowSelectionsInDisplayInput"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                toreturn.AddAttribute(HtmlTextWriterAttribute.Value, ShowSelectionsInDisplayInput.ToString().ToLowerInvariant());
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_AlwaysShowInputLabel"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                toreturn.AddAttribute(HtmlTextWriterAttribute.Value, AlwaysShowInputLabel.ToString().ToLowerInvariant());
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                // Named, so it is posted; Render leaves it empty and
                // GetMultiSelectValuesByFormDataAndId decodes whatever JSON arrives in it.
                toreturn.AddAttribute(HtmlTextWriterAttribute.Id, this.GetChildControlId("_ODCB_MultiSelectValuesJson"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Name, this.GetChildControlId("_ODCB_MultiSelectValuesJson"));
                toreturn.AddAttribute(HtmlTextWriterAttribute.Type, "hidden");
                toreturn.RenderBeginTag(HtmlTextWriterTag.Input); toreturn.RenderEndTag();

                toreturn.RenderEndTag(); // _ODCB_Control

                // Emitted after the control's closing tag, so every element and map entry keyed by
                // this ID appears earlier in the document.
                HtmlHelper.RenderScriptElement(toreturn, "_ODCB_Init('" + jsId + "');");

                var rendered = toreturn.InnerWriter.ToString();
                writer.Write(rendered.Trim()); // Trim to avoid a subtle whitespace bug with Firefox's rendering of "display: table" HTML elements
            }
        }

        /// <summary>
        /// Binds the data source and marks the control bound; call it before Render or
        /// Ajax_GetContent, both of which throw otherwise.
        /// </summary>
        public void DataBind()
        {
            DataSource.DataBind();
            _isDataBound = true;
        }

        private void CheckIsDataBound()
        {
            if (!_isDataBound)
                throw new Exception("Must call DataBind()");
        }

        /// <summary>
        /// Returns null when _ODCB_Id, _ODCB_Type or _ODCB_IsOnDemand is missing. A type of
        /// GetPage, or its numeric form "1", returns the data source's XML for the requested page,
        /// size and filter. Any other type, and any exception such as a bad page number, yields an
        /// empty string. The bound check sits outside the try, so an unbound control still throws.
        /// </summary>
        public override string Ajax_GetContent(NameValueCollection formData, string targetTypeOptional, Action<Exception> exceptionLoggingAction, string loginPageRelativeLocation)
        {
            CheckIsDataBound();
            if (formData["_ODCB_Id"] == null || formData["_ODCB_Type"] == null || formData["_ODCB_IsOnDemand"] == null) return null;
            string toreturn = string.Empty;
            try
            {
                switch ((_ODCB_RequestType)Enum.Parse(typeof(_ODCB_RequestType), formData["_ODCB_Type"]))
                {
                    case _ODCB_RequestType.GetPage:
                        if (formData["_ODCB_Page"] == null) throw new Exception("Page number is missing or invalid.");
                        int pageNumber = int.Parse(formData["_ODCB_Page"]);
                        if (formData["_ODCB_PageSize"] == null) throw new Exception("Page size is missing or invalid.");
                        int pageSize = int.Parse(formData["_ODCB_PageSize"]);
                        string filter = null;
                        if (formData["_ODCB_FilterDisplay"] != null) filter = formData["_ODCB_FilterDisplay"];
                        string filterStyle = null;
                        if (formData["_ODCB_FilterStyle"] != null) filterStyle = formData["_ODCB_FilterStyle"];
                        _ODCB_FilterStyle filterStyleAsEnum;
                        // A missing or unrecognized filter style falls back to StartsWith;
                        // "Contains" parses but "contains" does not, as this TryParse overload is
                        // case-sensitive.
                        if (!Enum.TryParse<_ODCB_FilterStyle>(filterStyle, out filterStyleAsEnum)) filterStyleAsEnum = _ODCB_FilterStyle.StartsWith;
                        // Multi-select comes from this instance, not from the request; when built
                        // with the form-data constructor it reflects the posted
                        // _ODCB_IsMultiSelect.
                        return DataSource.GenerateAndReturnXmlFromData(formData, pageNumber, pageSize, this.IsMultiSelect, filter, filterStyleAsEnum).OuterXml;
                }
            }
            catch { }
            return toreturn;
        }

        public override MaterialDesignPresenter Ajax_GetPresenter(NameValueCollection formData)
        {
            return null; // Not used
        }

        /// <summary>
        /// Joins with "$", e.g. "combo1" and "_ODCB_Label" give "combo1$_ODCB_Label"; being static,
        /// it lets the form-data readers build the same keys Render uses for input names.
        /// </summary>
        private static string GetChildControlId(string id, string childSpecificId)
        {
            return id + "$" + childSpecificId;
        }

        private string GetChildControlId(string childSpecificId)
        {
            return GetChildControlId(this.ID, childSpecificId);
        }

        private string GetPrimaryContainerId() { return this.GetChildControlId("_ODCB_PrimaryContainer"); }
        private string GetDisplayInputId_Name() { return this.GetChildControlId("_ODCB_DisplayInput"); }
        private string GetValueInputId_Name() { return this.GetChildControlId("_ODCB_ValueInput"); }
        /// <summary>
        /// Builds the ID, "$_ODCB_ListItem" and the position with no separator before the number,
        /// e.g. "combo1$_ODCB_ListItem3".
        /// </summary>
        private string GetListItemId(int position) { return this.ID + "$_ODCB_ListItem" + position.ToString(); }
    }
}
