/*
 * Reads, writes and validates one document type field's value through the web control that edits
 * it. WebControlOperations works on an existing control in thisControl. It picks the editor type
 * to cast to from the field's entry-list, free-text-search, data type, mask and multi-line
 * settings, and its Text, Value and Date properties move values in and out of that editor.
 * DocTypeFieldControlOperations builds a Material Design TextBox or OnDemandComboBox in
 * GetControl, keeps it in _control, and reads posted values back from the form data keyed by the
 * control id. SetStyle, SetDisabled and the Value setter need GetControl to have run, while
 * IsValueValid builds the control itself when it is missing.
 */
using System;
using System.Collections.Generic;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;
using System.Data;
using System.Globalization;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ASPNET.Controls.MaterialDesign.Controls.OnDemandComboBox;
using Dravobex.ASPNET.Controls.MaterialDesign.DataAccess;
using Infragistics.Web.UI.EditorControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using System.Collections.Specialized;
using System.Web.UI;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class DocTypeField : esDocTypeField
	{
        public partial class WebControlOperations
        {
            /// <summary>
            /// Validates the value held by the field's editor. Returns true with an empty error at
            /// once in search-entry usage. Otherwise the branch for the field's data type decides
            /// whether the entry is empty and whether it is in range. A required, non-dependent
            /// field that is empty returns false with the required-entry message, even if a range
            /// error was set before. Range errors are only set for non-empty entries, so an empty
            /// optional field always returns true.
            /// </summary>
            public bool IsInputValid(ref string validationError, Nullable<bool> isMultiDocAndWithAllValues = null)
            {
                // The error is cleared first so a true result never carries a message from an
                // earlier call.
                validationError = "";
                if (ControlUsage == IGControlUsage.SearchEntry)
                {
                    return true;
                }
                // Defaults to the live control; entry-list fields replace it below so the type
                // checks never inspect the combo box.
                System.Web.UI.WebControls.WebControl LocalControl = thisControl;
                if (thisField.UseEntryList.Value)
                {
                    // A fresh edit control is built and given the combo box's selected value (read
                    // through Text), so the data-type branches below check that value against an
                    // editor.
                    LocalControl = CreateEditControl(null, null);
                    WebTextEditor editControl = LocalControl as WebTextEditor;
                    editControl.Text = Text;
                }

                bool isEmpty = false;
                bool validRange = true;
                switch (thisField.DataTypeEnum)
                {
                    case DocTypeFieldDataType.Numeric:
                        WebNumericEditor numberControl = LocalControl as WebNumericEditor;
                        // An editor with no text counts as empty; emptiness is decided before any
                        // range test so blanks never get a range error.
                        if (numberControl.Text.Length < 1) isEmpty = true;
                        break;
                    case DocTypeFieldDataType.Date:
                        WebDateTimeEditor dateControl = LocalControl as WebDateTimeEditor;
                        if (dateControl.Text.Length < 1) isEmpty = true;
                        if (!isEmpty)
                        {
                            // Years before 1753 are rejected. For example, a date of 1700-05-01
                            // sets the two-part date message joined by a line break and clears
                            // validRange. Emptiness stays false, so the required check below does
                            // not replace this message.
                            if (dateControl.Date.Year < 1753)
                            {
                                validationError = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_InfragisticsWebControlOperations_IsInputValid_DateBetween + "<br />" + Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_InfragisticsWebControlOperations_IsInputValid_DateRange;
                                validRange = false;
                            }
                        }
                        break;
                    default:
                        // The field's Format is turned into a catalog text format. A custom mask
                        // wins first; otherwise a non-empty TextEnum2Format result selects the
                        // named-format mask branch, and only plain text falls to the final else.
                        CatalogTextFieldFormat format = Format2TextEnum(thisField.Format);
                        if (thisField.UseCustomMask.Value)
                        {
                            WebMaskEditor mask = LocalControl as WebMaskEditor;
                            // RawText is tested rather than Text, so an editor that holds nothing
                            // typed counts as empty.
                            if (mask.RawText.Length < 1) isEmpty = true;
                            // Each '#' in the mask is rewritten as '0' before the fill check. The
                            // change is made on the control itself, which is thisControl unless an
                            // entry-list copy was built above.
                            mask.InputMask = mask.InputMask.Replace('#', '0');
                            if (
                                !isEmpty
                                && !mask.IsRequiredMaskFilled()
                                )
                            {
                                validationError = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_InfragisticsWebControlOperations_EntryMustMatchFormat + " ";
                                // The message ends with the field's own Format string so the user
                                // sees the pattern the entry must follow.
                                validationError += thisField.Format;
                                validRange = false;
                            }
                        }
                        else if (!string.IsNullOrEmpty(TextEnum2Format(format)))
                        {
                            WebMaskEditor mask = LocalControl as WebMaskEditor;
                            if (mask.RawText.Length < 1) isEmpty = true;
                            mask.InputMask = mask.InputMask.Replace('#', '0');
                            if (
                                !isEmpty
                                && !mask.IsRequiredMaskFilled()
                                )
                            {
                                validationError = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_InfragisticsWebControlOperations_EntryMustMatchFormat + " ";
                                // Here the expected pattern comes from the named format, not from
                                // the field's Format text.
                                validationError += TextEnum2Format(format);
                                validRange = false;
                            }
                        }
                        else
                        {
                            string text = "";
                            // Multi-line fields are edited in a plain ASP.NET TextBox, single-line
                            // ones in a WebTextEditor, so the cast must match that setting.
                            if (thisField.MultiLineText.Value)
                            {
                                System.Web.UI.WebControls.TextBox textbox = LocalControl as System.Web.UI.WebControls.TextBox;
                                text = textbox.Text;
                            }
                            else
                            {
                                WebTextEditor mask = LocalControl as WebTextEditor;
                                text = mask.Text;
                            }
                            if (text.Length < 1) isEmpty = true;
                        }
                        break;
                }
                if (isEmpty
                    && isMultiDocAndWithAllValues.HasValue
                    && isMultiDocAndWithAllValues.Value
                    )
                {
                    // With the multi-document flag set to true, a blank value is accepted even for
                    // a required field; a null or false flag leaves emptiness as found.
                    isEmpty = false;//this is valid in ENT because allowing empty docprop values for a single doc in a mulitdoc
                }
                // Fields whose requirement depends on another field are skipped here, so this
                // method never reports them as missing.
                if (
                    thisField.RequiredEntry.Value
                    && !thisField.RequiredEntryDependsOnDocTypeFieldId.HasValue
                    && isEmpty
                )
                {
                    validationError = Dravobex.ContentCentral.BusinessObjects.ResourceFiles.LocalizedResources.SR_InfragisticsWebControlOperations_RequiredEntry;
                    return false;
                }
                return validRange;
            }

            /// <summary>
            /// Gets or sets the field's value as text. The editor type is chosen in this order:
            /// entry list, then free-text search input in search usage, then data type with mask
            /// and multi-line settings. The getter and setter follow the same order, so a value
            /// written through one is read back from the same control.
            /// </summary>
            public string Text
            {
                get
                {
                    string text = "";
                    if (thisField.UseEntryList.Value)
                    {
                        Dravobex.ASPNET.Controls.OnDemandComboBox box = thisControl as Dravobex.ASPNET.Controls.OnDemandComboBox;
                        // A null selection from the combo box is turned into "", so callers never
                        // get null.
                        text = box.SelectedValue;
                        if (text == null) text = "";
                    }
                    else if (thisField.UseFreeTextSearchInput.Value && ControlUsage == IGControlUsage.SearchEntry)
                    {
                        if (thisField.MultiLineText.Value)
                        {
                            System.Web.UI.WebControls.TextBox textbox = thisControl as System.Web.UI.WebControls.TextBox;
                            text = textbox.Text;
                        }
                        else
                        {
                            WebTextEditor textbox = thisControl as WebTextEditor;
                            text = textbox.Text;
                        }
                    }
                    else
                    {
                        switch (thisField.DataTypeEnum)
                        {
                            case DocTypeFieldDataType.Numeric:
                                WebNumericEditor numberControl = thisControl as WebNumericEditor;
                                text = numberControl.Text;
                                break;
                            case DocTypeFieldDataType.Date:
                                WebDateTimeEditor dateControl = thisControl as WebDateTimeEditor;
                                text = dateControl.Text;
                                break;
                            default:
                                CatalogTextFieldFormat format = Format2TextEnum(thisField.Format);
                                if (thisField.UseCustomMask.Value)
                                {
                                    WebMaskEditor mask = thisControl as WebMaskEditor;
                                    // A mask editor with empty RawText yields "" instead of its
                                    // Text. The two masked branches behave the same; they differ
                                    // only in which setting chose them.
                                    if (mask.RawText.Length < 1) text = "";
                                    else text = mask.Text;
                                }
                                else if (!string.IsNullOrEmpty(TextEnum2Format(format)))
                                {
                                    WebMaskEditor mask = thisControl as WebMaskEditor;
                                    if (mask.RawText.Length < 1) text = "";
                                    else text = mask.Text;
                                }
                                else
                                {
                                    
                                    if (thisField.MultiLineText.Value)
                                    {
                                        System.Web.UI.WebControls.TextBox textbox = thisControl as System.Web.UI.WebControls.TextBox;
                                        text = textbox.Text;
                                    }
                                    else
                                    {
                                        WebTextEditor textbox = thisControl as WebTextEditor;
                                        text = textbox.Text;
                                    }
                                }
                                break;
                        }
                    }
                    return text;
                }
                set
                {
                    // The setter mirrors the getter's order of checks. Only the typed branch
                    // guards against a null thisControl; the entry-list and free-text branches use
                    // the control directly.
                    string text = value;
                    if (thisField.UseEntryList.Value)
                    {
                        Dravobex.ASPNET.Controls.OnDemandComboBox box = thisControl as Dravobex.ASPNET.Controls.OnDemandComboBox;
                        // Entry-list fields are set by selected value, not by text, so the string
                        // must match a choice value.
                        box.SetSelectedValue(text);
                    }
                    else if (thisField.UseFreeTextSearchInput.Value && ControlUsage == IGControlUsage.SearchEntry)
                    {
                        if (thisField.MultiLineText.Value)
                        {
                            System.Web.UI.WebControls.TextBox textbox = thisControl as System.Web.UI.WebControls.TextBox;
                            textbox.Text = text;
                        }
                        else
                        {
                            WebTextEditor textbox = thisControl as WebTextEditor;
                            textbox.Text = text;
                        }
                    }
                    else
                    {
                        // Numbers and dates are parsed first with the current thread culture, so
                        // the same string can give different results for users with different
                        // regional settings.
                        CultureInfo cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
                        if (thisControl != null)
                        {
                            switch (thisField.DataTypeEnum)
                            {
                                case DocTypeFieldDataType.Numeric:
                                    WebNumericEditor numberControl = thisControl as WebNumericEditor;
                                    decimal dma;
                                    // A string that parses under NumberStyles.Number is stored as
                                    // a decimal Value. For example, "1,234.5" under en-US becomes
                                    // 1234.5. Anything that does not parse is written to Text
                                    // unchanged.
                                    if (decimal.TryParse(text, NumberStyles.Number, cultureInfo, out dma))
                                    {
                                        numberControl.Value = dma;
                                    }
                                    else
                                    {
                                        numberControl.Text = text;
                                    }
                                    break;
                                case DocTypeFieldDataType.Date:
                                    WebDateTimeEditor dateControl = thisControl as WebDateTimeEditor;
                                    // An empty string clears the date editor and skips all
                                    // parsing.
                                    if (text == "")
                                    {
                                        dateControl.Text = text;
                                        break;
                                    }
                                    DateTime testDate;

                                    // Parsing only tests the string. On success the original text,
                                    // not the parsed DateTime, is handed to the editor.
                                    if (DateTime.TryParse(text, cultureInfo, DateTimeStyles.AssumeLocal, out testDate))
                                    {
                                        dateControl.Text = text;
                                        break;
                                    }
                                    if (DateTime.TryParse(text, System.Globalization.CultureInfo.CreateSpecificCulture(Language.EN_US.ToCultureString()), DateTimeStyles.AssumeLocal, out testDate))
                                    {
                                        //Normal culture info failed.  Try Eng-US as a backup.
                                        dateControl.Text = text;
                                        break;
                                    }

                                    // Each language in the Language enum is tried in declared
                                    // order, and the first culture that parses the text wins. A
                                    // day-first string such as 13/02/2020 fails the en-US attempt
                                    // and is kept only if some listed culture accepts it.
                                    bool tryParseSucceeded = false;
                                    //Try Every culture...
                                    foreach (Language language in Enum.GetValues(typeof(Language)))
                                    {
                                        // Compared by culture string, so any enum member mapping
                                        // to the en-US culture is skipped, not only
                                        // Language.EN_US.
                                        if (language.ToCultureString() == Language.EN_US.ToCultureString()) continue;//skip en-US we tried above
                                        if (DateTime.TryParse(text, System.Globalization.CultureInfo.CreateSpecificCulture(language.ToCultureString()), DateTimeStyles.AssumeLocal, out testDate))
                                        {
                                            // we found that the eng-US culture failed, but that language culture succeeds
                                            // keep a record of the success and break out of the loop
                                            dateControl.Text = text;
                                            tryParseSucceeded = true;
                                            break;
                                        }
                                    }
                                    if (tryParseSucceeded) break;
                                    // When every culture fails, the editor keeps its previous
                                    // value and only a warning is logged.
                                    LogHelper.Log("Unable to convert " + text + " to a valid DateTime", System.Diagnostics.TraceEventType.Warning, "OCR");
                                    break;
                                default:
                                    // Masked and plain text editors receive the raw string; the
                                    // mask editor applies its own mask to it.
                                    CatalogTextFieldFormat format = Format2TextEnum(thisField.Format);
                                    if (thisField.UseCustomMask.Value)
                                    {
                                        WebMaskEditor mask = thisControl as WebMaskEditor;
                                        mask.Text = text;
                                    }
                                    else if (!string.IsNullOrEmpty(TextEnum2Format(format)))
                                    {
                                        WebMaskEditor mask = thisControl as WebMaskEditor;
                                        mask.Text = text;
                                    }
                                    else
                                    {
                                        if (thisField.MultiLineText.Value)
                                        {
                                            System.Web.UI.WebControls.TextBox textbox = thisControl as System.Web.UI.WebControls.TextBox;
                                            textbox.Text = text;
                                        }
                                        else
                                        {
                                            WebTextEditor textbox = thisControl as WebTextEditor;
                                            textbox.Text = text;
                                        }
                                    }
                                    break;
                            }
                        }

                    }
                }
            }

            /// <summary>
            /// Gives numeric fields the editor's decimal value. Any other data type reads as 0 and
            /// ignores writes, so callers must check the data type to tell a real zero from a
            /// non-numeric field.
            /// </summary>
            public decimal Value
            {
                get
                {
                    decimal text = 0;
                    switch (thisField.DataTypeEnum)
                    {
                        case DocTypeFieldDataType.Numeric:
                            WebNumericEditor numberControl = thisControl as WebNumericEditor;
                            text = numberControl.ValueDecimal;
                            break;
                    }
                    return text;
                }
                set
                {
                    switch (thisField.DataTypeEnum)
                    {
                        case DocTypeFieldDataType.Numeric:
                            WebNumericEditor numberControl = thisControl as WebNumericEditor;
                            numberControl.ValueDecimal = value;
                            break;
                    }
                }
            }

            public DateTime Date
            {
                get
                {
                    // Fallback returned for non-date fields. DateTime.Parse uses the current
                    // culture, but 01/01/2000 is the first of January whether the culture reads
                    // month or day first.
                    DateTime text = DateTime.Parse("01/01/2000");
                    switch (thisField.DataTypeEnum)
                    {
                        case DocTypeFieldDataType.Date:
                            WebDateTimeEditor dateControl = thisControl as WebDateTimeEditor;
                            text = dateControl.Date;
                            break;
                    }
                    return text;
                }
                // Writes are ignored unless the field is a date field, just as the getter returns
                // the fallback for other types.
                set
                {
                    switch (thisField.DataTypeEnum)
                    {
                        case DocTypeFieldDataType.Date:
                            WebDateTimeEditor dateControl = thisControl as WebDateTimeEditor;
                            dateControl.Date = value;
                            break;
                    }
                }
            }
        }

        [Serializable]
        public partial class DocTypeFieldControlOperations
        {
            #region Properties

            /// <summary>
            /// The field definition that supplies every setting read here; the constructor stores
            /// it and never checks it for null.
            /// </summary>
            private DocTypeField _dtf;
            /// <summary>
            /// Null until GetControl or IsValueValid builds it. Each GetControl call replaces it
            /// with a new control.
            /// </summary>
            private System.Web.UI.Control _control { get; set; }
            private string _id { get; set; }
            private string _labelText { get; set; }
            private string _message { get; set; }
            private string _errorMessage { get; set; }
            /// <summary>
            /// Posted form values keyed by control id. While null, ValueAsString treats the control
            /// as not yet rendered.
            /// </summary>
            private NameValueCollection _formData { get; set; }

            private bool _controlContextIsCapture = false;
            private bool _controlContextIsSearch = false;
            /// <summary>
            /// Lazily loaded from DocPropsSettings on the first date format call and then cached
            /// for this instance's lifetime.
            /// </summary>
            private bool? _useExactDateFormatRegardlessOfRegion = null;

            #endregion

            #region Constructor

            /// <summary>
            /// Every argument except the field is optional. Context flags left null keep their
            /// false defaults, so a control is neither capture nor search unless told.
            /// </summary>
            public DocTypeFieldControlOperations(
                DocTypeField dtf,
                string id = null,
                string labelText = null,
                bool? controlContextIsCapture = null,
                bool? controlContextIsSearch = null,
                NameValueCollection formData = null
            )
            {
                _dtf = dtf;
                _id = id;
                _labelText = labelText;
                if (controlContextIsCapture.HasValue)
                {
                    _controlContextIsCapture = controlContextIsCapture.Value;
                }
                if (controlContextIsSearch.HasValue)
                {
                    _controlContextIsSearch = controlContextIsSearch.Value;
                }
                _formData = formData;
            }

            #region Helper Methods

            /// <summary>
            /// Formats a date with the field's Format string. With the exact-format setting on, the
            /// invariant culture is used, so a Format of dd/MM/yyyy always gives slashes. With it
            /// off, the current culture applies, and the "/" in the pattern becomes that culture's
            /// date separator, for example "-" in some regions.
            /// </summary>
            private string FormatDateFieldValue(System.DateTime value)
            {
                if (!_useExactDateFormatRegardlessOfRegion.HasValue)
                {
                    _useExactDateFormatRegardlessOfRegion = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.DocPropsSettings().UseExactDateFormatRegardlessOfRegion;
                }

                if (_useExactDateFormatRegardlessOfRegion.Value)
                {
                    return value.ToString(_dtf.Format, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    return value.ToString(_dtf.Format);
                }
            }

            /// <summary>
            /// For controls processed in an async update panel, the control's id and change event needs to be set again
            /// after creating the control so it properly wires the change event.  
            /// NOTE:  The old id cannot be used again or Asp.net will complain of a duplicate id.
            /// </summary>
            /// <param name="id"></param>
            public void SetId(string id)
            {
                // The id is stored even when no control exists yet, so a control built later by
                // GetControl picks it up.
                _id = id;
                if (_control != null)
                {
                    _control.ID = _id;
                }
            }

            /// <summary>
            /// Used whenever the control context cannot be inferred from the _id (such as on capture when replacing empty / reset fields)
            /// </summary>
            /// <param name="controlContextIsCapture"></param>
            public void SetControlContextIsCapture(bool controlContextIsCapture = true)
            {
                // Capture context lets GetControl apply default values when called with isInit
                // true.
                _controlContextIsCapture = controlContextIsCapture;
            }

            /// <summary>
            /// Used whenever the control context cannot be inferred from the _id (such as on capture when replacing empty / reset fields)
            /// </summary>
            /// <param name="controlContextIsSearch"></param>
            public void SetControlContextIsSearch(bool controlContextIsSearch = true)
            {
                // Search context makes IsValueValid return true at once and switches free-text
                // fields to an unmasked text box.
                _controlContextIsSearch = controlContextIsSearch;
            }

            public void SetFormData(NameValueCollection formData)
            {
                // Supplies the posted values that ValueAsString, AllEntryListValues and
                // IsValueValid read; IsValueValid returns false while this is null.
                _formData = formData;
            }

            /// <summary>
            /// Needs GetControl to have run: the cast is chosen by UseEntryList and is applied to
            /// _control without a null check.
            /// </summary>
            public void SetDisabled(bool disabled = true)
            {
                if (_dtf.UseEntryList.Value)
                {
                    ((OnDemandComboBox)_control).IsDisabled = disabled;
                }
                else
                {
                    ((TextBox)_control).IsDisabled = disabled;
                }
            }

            public void SetMessage(string message, bool isError = false)
            {
                // Error and plain messages are stored separately. When a control is built, a
                // stored error message is shown in place of the plain one.
                if (isError)
                {
                    _errorMessage = message;
                }
                else
                {
                    _message = message;
                }
                // Before GetControl the message is only stored and gets applied when the control
                // is built. After it, the live control is updated too.
                if (_control != null)
                {
                    // Handle setting message on control after it has been instantiated through GetControl()
                    if (_control is TextBox)
                    {
                        var textBox = _control as TextBox;
                        if (isError)
                        {
                            textBox.ErrorMessage = message;
                        }
                        else
                        {
                            textBox.Message = message;
                        }
                    }
                    else if (_control is OnDemandComboBox)
                    {
                        var onDemandComboBox = _control as OnDemandComboBox;
                        if (isError)
                        {
                            onDemandComboBox.ErrorMessage = message;
                        }
                        else
                        {
                            onDemandComboBox.Message = message;
                        }
                    }
                }
            }

            /// <summary>
            /// Throws when called before GetControl, since the style is set only on the live
            /// control.
            /// </summary>
            public void SetStyle(string style)
            {
                if (_control == null)
                {
                    throw new Exception("_control has not been created/set");
                }
                if (_dtf.UseEntryList.Value)
                {
                    ((OnDemandComboBox)_control).Style = style;
                }
                else
                {
                    ((TextBox)_control).Style = style;
                }
            }

            #endregion

            #endregion

            #region Control

            /// <param name="isInit">Will set the defaultvalue if isInit is true and context is capture.  Default is to not set default value.</param>
            public System.Web.UI.Control GetControl(Page page = null, bool isInit = false, string parentTriggerValue = null, string triggerValue = null, string changeEventScript = null, string keyUpEventScript = null, string listOpenEventScript = null, string listCloseEventScript = null)
            {
                // Builds a new control on every call and replaces any earlier one, so id, label,
                // messages and style must be set again or kept in the stored fields.
                if (_dtf.UseEntryList.Value)
                {
                    _control = GetListControl(parentTriggerValue, triggerValue, changeEventScript, keyUpEventScript, listOpenEventScript, listCloseEventScript);
                }
                else
                {
                    _control = GetEditControl(page, keyUpEventScript, changeEventScript);
                }
                // Defaults are applied only on capture with isInit true; postbacks that call this
                // without isInit keep the user's value.
                if (_controlContextIsCapture && isInit) // Initialize
                {
                    if (_dtf.DefaultCurrentDate.Value)
                    {
                        // The current-date default is formatted with the invariant culture and the
                        // field Format, then passed through the Value setter to the control just
                        // built. It takes priority over DefaultEntryValue.
                        Value = System.DateTime.Now.ToString(_dtf.Format, CultureInfo.InvariantCulture);
                    }
                    else if (!string.IsNullOrEmpty(_dtf.DefaultEntryValue))
                    {
                        Value = _dtf.DefaultEntryValue;
                    }
                }
                return _control;
            }

            /// <summary>
            /// Builds an on-demand combo box for an entry-list field. It applies the stored id,
            /// label and message, loads the field choices into a DataTable source, and configures
            /// paging, multi-select and filtering from DocPropsSettings.
            /// </summary>
            private System.Web.UI.Control GetListControl(string parentTriggerValue = null, string triggerValue = null, string changeEventScript = null, string keyUpEventScript = null, string listOpenEventScript = null, string listCloseEventScript = null)
            {
                var docPropsSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.DocPropsSettings();
                var onDemandComboBoxList = new OnDemandComboBox();
                if (!string.IsNullOrEmpty(_id))
                {
                    onDemandComboBoxList.ID = _id;
                }
                if (!string.IsNullOrEmpty(_labelText))
                {
                    onDemandComboBoxList.LabelText = _labelText;
                }
                if (!string.IsNullOrEmpty(_errorMessage))
                {
                    onDemandComboBoxList.ErrorMessage = _errorMessage;
                }
                else if (!string.IsNullOrEmpty(_message))
                {
                    onDemandComboBoxList.Message = _message;
                }
                if (!string.IsNullOrEmpty(keyUpEventScript))
                {
                    onDemandComboBoxList.ClientEvents_OnKeyUp = keyUpEventScript;
                }
                if (!string.IsNullOrEmpty(listOpenEventScript))
                {
                    onDemandComboBoxList.ClientEvents_OnListOpen = listOpenEventScript;
                }
                if (!string.IsNullOrEmpty(listCloseEventScript))
                {
                    onDemandComboBoxList.ClientEvents_OnListClose = listCloseEventScript;
                }
                if (_dtf.HideFieldInUI.Value)
                {
                    // Hidden fields are still built and bound; they are only styled out of view,
                    // so their values still post back.
                    onDemandComboBoxList.Style += "display:none;";
                }
                var dt = new DataTable();
                // Choices that depend on another field are filtered by the parent and own trigger
                // values; all other fields load their full local or shared choice list.
                if (_dtf.FieldChoicesDependOnDocTypeFieldId.HasValue)
                {
                    var fieldChoices = _dtf.GetLocalOrSharedFieldChoices(parentTriggerValue, triggerValue);
                    dt = _dtf.GetFieldChoicesAsDataTable(fieldChoices);
                }
                else
                {
                    dt = _dtf.GetFieldChoicesAsDataTable(_dtf.LocalOrSharedFieldChoices);
                }
                onDemandComboBoxList.DataSource = new OnDemandComboBox1dDataTableDataSource(dt);
                onDemandComboBoxList.IsOnDemand = true;
                // Items per page come from the settings, so a large choice list is fetched in
                // pages rather than all at once.
                onDemandComboBoxList.PageSize = docPropsSettings.DropDownChoiceItemsPerPage;
                //Add a repetitive request delay whenever the choice list source is an integration
                if (_dtf.GetFieldChoiceListSource() == DocTypeField.FieldChoiceListSourceType.Integration)
                {
                    onDemandComboBoxList.OnDemandRepetitiveRequestDelay = true;
                }
                // Multi-select needs both the global setting and the field's own flag. With either
                // off the combo box is single-select, even for a field that allows it.
                onDemandComboBoxList.IsMultiSelect = docPropsSettings.AllowMultipleSelectionDropDownLists && _dtf.AllowMultiSelect.Value;
                // Multiple selections are joined with commas, the same delimiter ValueAsString
                // uses when it joins the values for search.
                onDemandComboBoxList.SetMultiValueDelimiter(',');
                onDemandComboBoxList.FilterStyle = docPropsSettings.UseContainsFilterStyleInOnDemandComboBox ? OnDemandComboBox._ODCB_FilterStyle.Contains : OnDemandComboBox._ODCB_FilterStyle.StartsWith;
                if (!string.IsNullOrEmpty(changeEventScript))
                {
                    onDemandComboBoxList.ClientEvents_OnChange = changeEventScript;
                }
                // Binding is done last so paging, multi-select and filter settings are already in
                // place when the data is loaded.
                onDemandComboBoxList.DataBind();
                return onDemandComboBoxList;
            }

            /// <summary>
            /// Builds a Material Design TextBox through its user-control wrapper for the given
            /// page, then sets mask type and mask from the field's data type and format.
            /// </summary>
            private System.Web.UI.Control GetEditControl(Page page, string keyUpEventScript = null, string changeEventScript = null)
            {
                var textBox = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<TextBox>(page, "~/MaterialDesign/UserControlWrappers/TextBoxWrapper.ascx");
                if (!string.IsNullOrEmpty(_id))
                {
                    textBox.ID = _id;
                }
                if (!string.IsNullOrEmpty(_labelText))
                {
                    textBox.LabelText = _labelText;
                }
                if (!string.IsNullOrEmpty(_errorMessage))
                {
                    textBox.ErrorMessage = _errorMessage;
                }
                else if (!string.IsNullOrEmpty(_message))
                {
                    textBox.Message = _message;
                }
                if(!string.IsNullOrEmpty(keyUpEventScript))
                {
                    textBox.ClientEvents_OnKeyUp = keyUpEventScript;
                }
                if (!string.IsNullOrEmpty(changeEventScript))
                {
                    textBox.ClientEvents_OnChange = changeEventScript;
                }
                if (_dtf.HideFieldInUI.Value)
                {
                    textBox.Style += "display:none;";
                }

                // Free-text search fields return here before any mask is applied, so searches can
                // enter partial or unformatted text.
                if (_dtf.UseFreeTextSearchInput.Value && _controlContextIsSearch)
                {
                    if (_dtf.MultiLineText.Value)
                    {
                        textBox.IsMultiLine = true;
                    }
                    return textBox;
                }
                switch (_dtf.DataTypeEnum)
                {
                    case DocTypeFieldDataType.Numeric:
                        if (_dtf.AutoIncrement.Value)
                        {

                            // Auto-increment numbers are locked on capture unless the field allows
                            // overrides; search context always leaves them editable.
                            if (!_dtf.AllowIncrementOverride.Value
                                && !_controlContextIsSearch)
                            {
                                textBox.IsDisabled = true;
                            }
                        }
                        // The numeric mask is built from the field's decimal length, so the number
                        // of decimal places typed matches the places used when the value is
                        // formatted in Value.
                        var mask = TextBox.GetNumericMask(_dtf.DecimalLength.Value);
                        textBox.MaskType = TextBox.MaskTypeType.Numeric;
                        textBox.Mask = mask;
                        // The group separator setting is only written when the field disables it,
                        // so an enabled field keeps the text box's own default.
                        if (!_dtf.UseNumberGroupSeparator.Value)
                        {
                            textBox.AllowNumericGroupSeparator = _dtf.UseNumberGroupSeparator.Value;
                        }
                        break;
                    case DocTypeFieldDataType.Date:
                        textBox.MaskType = TextBox.MaskTypeType.Date;
                        // Date fields use the field Format directly as the mask, the same pattern
                        // FormatDateFieldValue uses for output.
                        textBox.Mask = _dtf.Format;
                        break;
                    default:
                        textBox.MaskType = TextBox.MaskTypeType.Text;
                        CatalogTextFieldFormat format = Format2TextEnum(_dtf.Format);
                        if (_dtf.UseCustomMask.Value) // _dtf.Lenth should never be set if format is custom mask
                        {
                            // Custom masks have each '#' rewritten as '0', as the older editor
                            // path does. Left padding wins when both pad flags are set.
                            textBox.Mask = _dtf.Format.Replace('#', '0');
                            if (_dtf.LeftPad.GetValueOrDefault())
                            {
                                textBox.LeftPadCharacter = _dtf.LeftPadChar;
                            }
                            else if (_dtf.RightPad.GetValueOrDefault())
                            {
                                textBox.RightPadCharacter = _dtf.RightPadChar;
                            }
                        }
                        else if (!string.IsNullOrEmpty(TextEnum2Format(format)))
                        {
                            textBox.Mask = TextEnum2Format(format).Replace('#', '0');
                        }
                        else
                        {
                            // Only plain text fields without a mask can be multi-line.
                            textBox.IsMultiLine = _dtf.MultiLineText.Value;
                        }
                        break;
                }
                return textBox;
            }

            #endregion

            #region Data Types

            /// <summary>
            /// Returns the field value as display text. Entry-list and plain text fields use
            /// ValueAsString, numbers use the field's decimal length, and dates use
            /// FormatDateFieldValue. Missing numbers or dates give an empty string.
            /// </summary>
            public string Value
            {
                get
                {
                    string text;
                    if (_dtf.UseEntryList.Value)
                    {
                        text = ValueAsString;
                    }
                    else
                    {
                        switch (_dtf.DataTypeEnum)
                        {
                            case DocTypeFieldDataType.Numeric:
                                var numericString = string.Empty;
                                if (ValueAsDecimal.HasValue)
                                {
                                    // With DecimalLength 2 and grouping on, the format is "N2", so
                                    // 1234.5 gives "1,234.50" under en-US. With grouping off it is
                                    // "F2", giving "1234.50". A length of 0 gives "N0" or "F0".
                                    var formatString = _dtf.UseNumberGroupSeparator.Value ? "N" : "F";
                                    numericString = ValueAsDecimal.Value.ToString(_dtf.DecimalLength.Value > 0 ? formatString + _dtf.DecimalLength.Value.ToString() : formatString + "0");
                                }
                                text = numericString;
                                break;
                            case DocTypeFieldDataType.Date:
                                if (!ValueAsDate.HasValue)
                                {
                                    text = string.Empty;
                                    break;
                                }
                                text = FormatDateFieldValue(ValueAsDate.Value);
                                
                                break;
                            default:
                                text = ValueAsString;
                                break;
                        }
                    }
                    return text;
                }
                set
                {
                    if (_control == null)
                    {
                        return; // _control should have been created already before setting the value
                    }
                    if (_dtf.UseEntryList.Value)
                    {
                        var onDemandComboBoxList = _control as OnDemandComboBox;
                        // Entry-list fields are set by creating a selection value from the string
                        // instead of writing text.
                        onDemandComboBoxList.SetSelectedValue(new OnDemandComboBoxValue(value, !_dtf.UseEntryList.Value));
                    } 
                    else
                    {
                        var textBox = _control as TextBox;
                        // Writing ValueAsString lets the text box apply its own mask and type
                        // handling to the string.
                        textBox.ValueAsString = value;
                    }
                }
            }

            /// <summary>
            /// Reads the raw selected or entered value, preferring posted form data over the
            /// control. Posted single values are trimmed. A field with no value gives an empty
            /// string, never null.
            /// </summary>
            public string ValueAsString
            {
                get
                {
                    string text;
                    if (_dtf.UseEntryList.Value)
                    {
                        if (_dtf.AllowMultiSelect.Value)
                        {
                            if (_controlContextIsSearch)
                            {
                                // In search, multi-select values are joined with commas.
                                // AllEntryListValues takes its multi-select branch here, so the
                                // two properties do not call each other in a loop.
                                text = string.Join(",", AllEntryListValues);
                            }
                            else // on capture
                            {
                                if (_formData != null)
                                {
                                    // The combo box posts its raw value in a companion input named
                                    // after the control id, which is read first on capture.
                                    var key = _id + "$_ODCB_ValueInput";
                                    string textRaw = _formData[key];
                                    if (textRaw != null)
                                    {
                                        text = textRaw;
                                    }
                                    else
                                    {
                                        text = string.Join(",", AllEntryListValues);
                                    }
                                }
                                else // has not been rendered yet
                                {
                                    // Before a postback there is no form data, so the selection
                                    // set on the control itself (for example a default from
                                    // GetControl) is read.
                                    var onDemandComboBoxDynamicList = _control as OnDemandComboBox;
                                    if (onDemandComboBoxDynamicList != null && onDemandComboBoxDynamicList.SelectedValue != null)
                                    {
                                        text = onDemandComboBoxDynamicList.SelectedValue.Value ?? string.Empty;
                                    }
                                    else
                                    {
                                        text = string.Empty;
                                    }
                                }
                            }
                        } 
                        else
                        {
                            // Single-select values are looked up in the posted form by id, so
                            // without form data this branch relies on that helper alone.
                            var selectedValue = OnDemandComboBox.GetSelectedValueByFormDataAndId(_formData, _id);
                            if (selectedValue != null)
                            {
                                text = selectedValue.Value.Trim();
                            }
                            else
                            {
                                text = string.Empty;
                            }
                        }
                    } 
                    else
                    {
                        // Plain text fields read only from the posted form. Before a postback they
                        // report an empty value even if the control holds a default.
                        if (_formData != null && _formData[_id] != null && !string.IsNullOrEmpty(_formData[_id]))
                        {
                            text = _formData[_id].Trim();
                        }
                        else
                        {
                            text = string.Empty;
                        }
                    }
                    return text;
                }
            }

            /// <summary>
            /// Returns an empty array for non-list fields. Multi-select values come from the posted
            /// form, and single-select gives a one-item array holding ValueAsString, which may be
            /// an empty string.
            /// </summary>
            public string[] AllEntryListValues
            {
                get
                {
                    var values = new string[] { };
                    if (!_dtf.UseEntryList.Value)
                    {
                        return values;
                    }
                    if (_dtf.AllowMultiSelect.Value)
                    {
                        values = OnDemandComboBox.GetMultiSelectValuesByFormDataAndId(_formData, _id);
                    }
                    else
                    {
                        values = new string[]
                        {
                            ValueAsString
                        };
                    }
                    return values;
                }
            }

            #endregion Data Types

            #region Validation
            /// <summary>
            /// Needs the formData in order to retrieve the values from integrated controls posting their data via the form.
            /// NOTE: this also works for non-integrated controls, but will rebind their data sources due to loading it again.
            /// </summary>
            /// <returns></returns>
            public bool IsValueValid(ref string validationError, bool isRequired, Nullable<bool> isMultiDocAndWithAllValues = null, string parentTriggerValue = null, string triggerValue = null)
            {
                // Without form data or an id the method returns false and leaves validationError
                // as the caller passed it.
                if (_formData == null || string.IsNullOrEmpty(_id))
                {
                    return false;
                }
                if (_control == null)
                {
                    // A throwaway Page is used only so the control can be built; the triggers let
                    // dependent entry lists load the right choice group.
                    _control = GetControl(new Page(), triggerValue: triggerValue, parentTriggerValue: parentTriggerValue);// primarily for the entry list field and creating them against their group
                }
                validationError = "";
                if (_controlContextIsSearch)
                {
                    // Search input is never validated, even when isRequired is true.
                    return true;
                }
                if (_dtf.UseEntryList.Value)
                {
                    if (isRequired
                        && string.IsNullOrEmpty(ValueAsString))
                    {
                        // For entry lists only emptiness is checked; any posted selection is
                        // accepted.
                        validationError = Properties.Resources.fieldvalidation_RequiredEntryError;
                        return false;
                    }
                    return true;// controls are always set to a valid over the focus user control pair; default to true
                }
                var isEmpty = false;
                var textBox = _control as TextBox;
                // The posted value is loaded into the text box before its own check runs, so
                // validation reflects what the user sent, not the initial control state.
                textBox.ValueAsString = _formData[_id];
                var validRange = textBox.IsValueValid(_formData, isRequired, out validationError);
                if (_dtf.DataTypeEnum == DocTypeFieldDataType.Date
                    && !isEmpty)
                {
                    if (textBox.ValueAsDate.HasValue)
                    {
                        // Dates before 1753 replace any message from the text box check with the
                        // range error and make the result false.
                        if (textBox.ValueAsDate.Value.Year < 1753)
                        {
                            validationError = Properties.Resources.fieldvalidation_SQLRangeError;
                            validRange = false;
                        }
                    }
                }
                // Emptiness is judged from the formatted Value, which reads the same posted data
                // through ValueAsString, ValueAsDecimal and ValueAsDate.
                isEmpty = string.IsNullOrEmpty(Value);
                if (isEmpty
                    && isMultiDocAndWithAllValues.HasValue
                    && isMultiDocAndWithAllValues.Value
                )
                {
                    isEmpty = false;//this is valid in ENT because allowing empty docprop values for a single doc in a mulitdoc
                }
                // A required empty field returns false with the required-entry message, which
                // replaces any range or format message set above.
                if (
                    isRequired
                    && isEmpty
                )
                {
                    validationError = Properties.Resources.fieldvalidation_RequiredEntryError;
                    return false;
                }
                return validRange;
            }
            #endregion
        }
    }
}
