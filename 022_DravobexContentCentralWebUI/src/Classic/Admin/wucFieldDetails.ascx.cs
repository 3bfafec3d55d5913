/*
 * Runs an ASP.NET user control that edits one catalog field definition and writes the edited
 * settings back into EditField. The definition is either a global field (EditDocTypeId null) or a
 * field of one document type. EditField, EditDocTypeId and IsNew must be set before load. On the
 * first load OnLoad fills the lists and copies the field into the controls through
 * SetControlsFromField, and every load rebuilds the format tables and the default-entry control.
 * Postback handlers go through CheckChanged, FromGlobalCheckChanged, UpdateFormat and
 * listFieldType_SelectedIndexChanged, which hide, show, enable and clear dependent options.
 * ValidateAndGatherSettings checks the name and report-template use and, if both pass, has
 * SetFieldFromControls normalise the options and store them through SetNumericAtomic,
 * SetDateAtomic or SetTextAtomic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.NetExt.Collections;
using Dravobex.NetExt.Data.Odbc;
using Resources;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class wucFieldDetails : UserControl
    {
        /// <summary>
        /// Rows for the dependent-fields grid. BindDataDependentFields appends to this list without
        /// clearing it, so it is meant to be filled once per request.
        /// </summary>
        private List<DataViewItem> _dependentFields = new List<DataViewItem>();
        #region DataViewItem
        /// <summary>
        /// Flat row shape for uxFieldGrid. Its property names must match the DataField names of the
        /// BoundField columns added in BindDataDependentFields.
        /// </summary>
        private class DataViewItem
        {
            public Guid DocTypeFieldId { get; set; }
            public string CatalogName { get; set; }
            public string DocTypeName { get; set; }
            public string FieldName { get; set; }
        }
        #endregion
        #region FieldByCatalogDocTypeFieldNameComparer
        /// <summary>
        /// Orders grid rows by catalog name, then document type name, then field name, by comparing
        /// the three names joined into one string.
        /// </summary>
        private class FieldByCatalogDocTypeFieldNameComparer : IComparer<DataViewItem>
        {
            public int Compare(DataViewItem x, DataViewItem y)
            {
                // For catalog "Sales", type "Invoice" and field "Total" the key is
                // "SalesInvoiceTotal". String.CompareTo compares it culture-sensitively.
                string xStr = x.CatalogName + x.DocTypeName + x.FieldName;
                string yStr = y.CatalogName + y.DocTypeName + y.FieldName;
                return xStr.CompareTo(yStr);
            }
        }
        #endregion

        /// <summary>
        /// Format choices for the text and date dropdowns. The Create methods rebuild them on every
        /// load because they are not kept across postbacks, and they are rebound in OnLoad or
        /// OnPreRender.
        /// </summary>
        private DataTable dtTextFormat = new DataTable();
        private DataTable dtDateFormat = new DataTable();

        /// <summary>
        /// Field being edited. It must be non-null before OnLoad even for a new field, because
        /// UpdateDefaultEntry reads its data type, format and default value on every load.
        /// </summary>
        public DocTypeField EditField { get; set; }
        /// <summary>
        /// Null marks a global field. When set, it scopes the name check, the depends-on lists and
        /// the duplicate-limit list to that document type.
        /// </summary>
        public Guid? EditDocTypeId { get; set; }
        /// <summary>
        /// When true, defaults are set and a start value is asked for. When false, stored values
        /// are loaded and the report-template check runs.
        /// </summary>
        public Boolean IsNew { get; set; }

        #region docPropsSettings
        /// <summary>
        /// Only AllowFieldMappingToOutlook is read, to gate the Outlook mapping panel.
        /// </summary>
        private DocPropsSettings docPropsSettings = new DocPropsSettings();
        #endregion

        /// <summary>
        /// True when EditDocTypeId is null. Global fields hide every depends-on and from-global
        /// control.
        /// </summary>
        private Boolean IsGlobalField
        {
            get 
            {
                return (!(EditDocTypeId.HasValue));
            }
        }

        /// <summary>
        /// Global field this field is linked to. It is a plain property, so it only holds a value
        /// set during the current request: on the first load, on a global-list change, or inside
        /// SetFieldFromControls.
        /// </summary>
        private DocTypeField GlobalField { get; set; }
        
        /// <summary>
        /// Every request registers the client scripts once per page and rebuilds the format tables.
        /// Only the first request fills the lists and loads the field. The default-entry control
        /// and the pattern validators are then set up on every request.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            #region registerClientScriptBlock Functions
            // The key check keeps the script from being registered twice when the page holds more
            // than one instance of this control.
            if (!Page.ClientScript.IsClientScriptBlockRegistered(Page.GetType(), "leftPadValue"))
            {
                // Client handler that left-pads a non-blank value with the element's PadChar
                // attribute, up to the length of the untrimmed value. With PadChar "0", "42  "
                // (length 4) trims to "42" and becomes "0042". A value with no surrounding blanks
                // is left as is.
                String leftPadValue_ScriptBlock = @"
					function leftPadValue(sender, e) {
	                    var curValue = sender.get_value().replace(/^\s+|\s+$/g, '');
	                    if (curValue.length > 0) {
	                        var fieldLength = sender.get_value().length;
	                        var PadChar = sender.get_element().getAttribute('PadChar');
	                        if (curValue.length < fieldLength) {
	                            var padding = '';
	                            for (count = 0; count < (fieldLength - curValue.length); count++)
	                                padding += PadChar;
	                            sender.set_value(padding + curValue);
	                        }
	                    }
	                }
				";
                Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), "leftPadValue", leftPadValue_ScriptBlock, true);
            }

            if (!Page.ClientScript.IsClientScriptBlockRegistered(Page.GetType(), "showHelpCustomMask"))
            {
                // The C# string closes a JavaScript string literal around window.ccTop.helpSubDir.
                // The browser therefore joins the help subfolder into the URL when the function
                // runs.
                String helpCustomMask_WindowURL = ((BasePage)Page).myUtil.CCBaseUrl + "/Classic/Help/' + window.ccTop.helpSubDir + 'MiniHelp/" + "catalog_field_custom_mask.html";

                String showHelpCustomMask_ScriptBlock = @"
					function showHelpCustomMask() {" +
                    "window.open('" + helpCustomMask_WindowURL +
                    @"','minihelp','height=500,width=400,directories=no,location=no,menubar=no,resizable=yes,scrollbars=no,status=yes,toolbar=no'); }";
                Page.ClientScript.RegisterClientScriptBlock(Page.GetType(), "showHelpCustomMask", showHelpCustomMask_ScriptBlock, true);
            }
            #endregion
            // The tables are rebuilt before the postback branch because BindTextFormatDropDown and
            // BindDateFormatDropDown bind to them on the first load and again in OnPreRender.
            CreateTextFormatDataTable();
            CreateDateFormatDataTable();
            if (!(IsPostBack))
            {
                BindTextFormatDropDown();
                BindDateFormatDropDown();
                FillDuplicateValueLimitFieldCombo();
                #region fill ExternalDataSourceLists
                // List values are GUIDs in "N" format (32 hex digits, no dashes), which new
                // Guid(...) parses back. The table list starts out filled for the first data
                // source, and the column list for that source's first table.
                ExternalDataSourceCollection extDataSrcCol;
                try
                {
                    extDataSrcCol = new ExternalDataSourceCollection();
                    extDataSrcCol.LoadAllOdbc();
                    foreach (ExternalDataSource externalDataSource in extDataSrcCol)
                    {
                        uxExternalDataSourceList.Items.Add(new ListItem(externalDataSource.Name, ((Guid)externalDataSource.Id).ToString("N")));
                    }
                    if (uxExternalDataSourceList.Items.Count > 0)
                    {
                        CreateTableList(new Guid(uxExternalDataSourceList.Items[0].Value));
                        if (uxExternalTableList.Items.Count > 0)
                        {
                            CreateColumnList(new Guid(uxExternalDataSourceList.Items[0].Value), uxExternalTableList.Items[0].Value);

                        }
                    }
                }
                catch (Exception ee)
                {
                    // Any failure while loading data sources, tables or columns hides the editor
                    // and shows the general data source error. It then returns from OnLoad, so
                    // neither the rest of first-load setup nor the default-entry and validator
                    // steps run on this request.
                    LogHelper.Log(ee);
                    labelError.Text = (string)GetGlobalResourceObject("LocalizedResources", "SR_DataSourceGeneralError");

                    panelFromGlobalField.Visible = false;
                    panelFromGlobalFieldSeparator.Visible = false;
                    panelAllFieldDetails.Visible = false;
                    panelError.Visible = true;
                    return;
                }
                #endregion
                #region fill GlobalFields List
                // The global-field list and the depends-on lists are filled only for a
                // document-type field. For a global field they stay empty.
                if (!(IsGlobalField))
                {
                    DocTypeFieldCollection globalFieldCollection = new DocTypeFieldCollection();
                    globalFieldCollection.LoadGlobalFields(DocTypeFieldLineItemType.Both);
                    foreach (DocTypeField globalField in globalFieldCollection)
                    {
                        listGlobalFields.Items.Add(new ListItem(globalField.Name, ((Guid) globalField.Id).ToString("N")));
                    }

                    DocTypeFieldCollection dtFieldCol = new DocTypeFieldCollection();
                    dtFieldCol.LoadCaptureFieldsInOrder((Guid)EditDocTypeId);
                    foreach (DocTypeField docTypeField in dtFieldCol)
                    {
                        // The edited field is left out of both depends-on lists, so it cannot be
                        // picked as its own dependency. For a new field EditField.Id is compared
                        // the same way.
                        Guid? editFieldId = EditField.Id;
                        if (docTypeField.Id != editFieldId)
                        {
                            listRequiredEntryDependsOnFields.Items.Add(new ListItem(docTypeField.Name, ((Guid)docTypeField.Id).ToString("N")));
                            listFromGlobalRequiredEntryDependsOnFields.Items.Add(new ListItem(docTypeField.Name, ((Guid)docTypeField.Id).ToString("N")));
                        }
                    }
                }
                #endregion
                #region other list fillin
                // Items follow Enum.GetValues order, and other methods turn SelectedIndex + 1 back
                // into the data type. So index 0 must correspond to enum value 1 and the values
                // must run on without gaps. MultiView1's views must use the same order.
                foreach (DocTypeFieldDataType dataType in Enum.GetValues(typeof(DocTypeFieldDataType)))
                {
                    listFieldType.Items.Add(new ListItem(dataType.ToLocalizedString<DocTypeFieldDataType>(), dataType.ToString()));
                }

                // Decimal lengths 0 through 8. SelectedIndex equals the number of decimals, which
                // UpdateDefaultEntry and SetNumericAtomic use directly.
                for (int i = 0; i < 9; i++)
                {
                    listDecimalLength.Items.Add(i.ToString());
                }

				/* Fill Data Dependant Fields */
                BindDataDependentFields();

                foreach (DocTypeField.OutlookFieldType field in Enum.GetValues(typeof(DocTypeField.OutlookFieldType)))
                {
                    listOutlookField.Items.Add(new ListItem(field.ToLocalizedString<DocTypeFieldDataType>(), field.ToString()));
                }
                #endregion
                #region set defaults and/or load up for edit
                // A new field starts as a template field that prints its entry, and the name box
                // gets focus. Nothing is loaded from EditField.
                if (IsNew)
                {
                    checkTemplateField.Checked = true;
                    checkPrintEntry.Checked = true;
                    textFieldName.Focus();
                }
                else
                {
                    // A field built from a global field keeps that global field in GlobalField, so
                    // SetControlsVisibilityAndEnabledStatus can show the
                    // auto-increment-from-global panel.
                    if (EditField.FromGlobalField)
                    {
                        GlobalField = EditField.UpToDocTypeFieldByGlobalDocTypeFieldId;
                    }
                    SetControlsFromField(EditField, false);
                }
                #endregion

                // Runs the change handlers once, so the initial visibility and enabled states
                // match the loaded values.
                SetControlsVisibilityAndEnabledStatus();
            }
            // Name errors are hidden at the start of each request. Only ValidateAndGatherSettings
            // shows them again.
            labelNameError.Visible = false;
            labelGlobalNameError.Visible = false;

            // Rebuilt every request, so the default-entry control exists in divDefaultEntry before
            // SetFieldFromControls reads its value back.
            UpdateDefaultEntry();

            // Pattern shared by the custom mask and both padding boxes. It accepts any run of word
            // characters, whitespace, ? & [ ] - # ( ) { } < > and ., plus the two-character
            // sequences backslash followed by A, a, L, 0, 9 or C.
            String customMaskAndPaddingRegex = @"([\w\s\?\&\[\]\-#(){}<>.]|(\\A)|(\\a)|(\\L)|(\\0)|(\\9)|(\\C))*";

            regexpValidatorCustomMask.ValidationExpression = customMaskAndPaddingRegex;
            // Each validator is given the pattern and run at once on every request, before any
            // postback event handler.
            regexpValidatorCustomMask.Validate();
            regexpValidatorLeftPad.ValidationExpression = customMaskAndPaddingRegex;
            regexpValidatorLeftPad.Validate();
            regexpValidatorRightPad.ValidationExpression = customMaskAndPaddingRegex;
            regexpValidatorRightPad.Validate();
        }
        /// <summary>
        /// On postback the dropdowns are rebound after the event handlers, using the tables rebuilt
        /// in OnLoad. Each bind keeps the posted SelectedItemIndex.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (IsPostBack)
            {
                BindTextFormatDropDown();
                BindDateFormatDropDown();
            }
        }
        /// <summary>
        /// SetControlsVisibilityAndEnabledStatus calls this with a null sender. In that case only
        /// visibility is updated and the selected global field is not reloaded.
        /// </summary>
        protected void checkUseGlobalField_CheckedChanged(Object sender, EventArgs e)
        {
            FromGlobalCheckChanged();
            if (sender != null && checkUseGlobalField.Checked)
            {
                listGlobalFields_SelectedIndexChanged(sender, new EventArgs());
            }
        }
        protected void listGlobalFields_SelectedIndexChanged(Object sender, EventArgs e)
        {
            // When the key loads, the global field's settings replace the control values and it
            // becomes GlobalField. When it does not load, nothing changes.
            DocTypeField newGlobalField = new DocTypeField();
            if (newGlobalField.LoadByPrimaryKey(new Guid(listGlobalFields.SelectedValue)))
            {
                GlobalField = newGlobalField;
                SetControlsFromField(newGlobalField, true);
                SetControlsVisibilityAndEnabledStatus();
            }
        }

        protected void listFieldType_SelectedIndexChanged(Object sender, EventArgs e)
        {
            labelNameError.Visible = false;
            labelGlobalNameError.Visible = false;

            // The view index is the list index, so the views must be in data type order.
            MultiView1.ActiveViewIndex = listFieldType.SelectedIndex;
            panelDefaultCurrentDate.Visible = (MultiView1.GetActiveView() == viewDate);

            DocTypeFieldDataType newDataType = (DocTypeFieldDataType)(listFieldType.SelectedIndex + 1);

            // Date fields drop any custom mask. An auto-captured date hides every choice and
            // option panel.
            if (newDataType == DocTypeFieldDataType.Date)
            {
                igtxtCustomMask.Value = "";
                panelFieldChoices.Visible = !(checkAutoCaptureDate.Checked);
                panelFieldOptions1.Visible = !(checkAutoCaptureDate.Checked);
                panelFieldOptions2.Visible = !(checkAutoCaptureDate.Checked);
                panelFieldOptions3.Visible = !(checkAutoCaptureDate.Checked);
            }
            else
            {
                // Text with any format other than FreeEntry hides the choice list and the first
                // option panel.
                if ((newDataType == DocTypeFieldDataType.Text) && (wddTextFormat.SelectedValue != CatalogTextFieldFormat.FreeEntry.ToString()))
                {
                    panelFieldChoices.Visible = false;
                    panelFieldOptions1.Visible = false;
                }
                else
                {
                    panelFieldChoices.Visible = true;
                    panelFieldOptions1.Visible = true;
                }
                panelFieldOptions2.Visible = true;
                panelFieldOptions3.Visible = true;
            }

            // Multi-line options apply only to text, so switching to another type clears them.
            if (newDataType != DocTypeFieldDataType.Text)
            {
                checkMultiLineText.Checked = false;
                checkMultiLineTextWrap.Checked = false;
            }

            // Outlook mapping needs the setting and either the Text or the Date type.
            panelOutlookFields.Visible = (docPropsSettings.AllowFieldMappingToOutlook) && ((newDataType == DocTypeFieldDataType.Text) || (newDataType == DocTypeFieldDataType.Date));
        }
        /// <summary>
        /// Multi-line text turns off the choice panels and forces the FreeEntry format, which
        /// UpdateFormat then applies to the other panels. It does nothing for non-text types.
        /// </summary>
        protected void checkMultiLineText_CheckedChanged(Object sender, EventArgs e)
        {
            DocTypeFieldDataType newDataType = (DocTypeFieldDataType)(listFieldType.SelectedIndex + 1);

            if (newDataType != DocTypeFieldDataType.Text)
            {
                return;
            }
            checkMultiLineTextWrap.Enabled = checkMultiLineText.Checked;
            ignumMultiLineTextHeight.Enabled = checkMultiLineText.Checked;
            panelFieldChoices.Visible = !(checkMultiLineText.Checked);
            panelFieldOptions1.Visible = !(checkMultiLineText.Checked);

            if (checkMultiLineText.Checked)
            {
                wddTextFormat.SelectedValue = CatalogTextFieldFormat.FreeEntry.ToString();
                UpdateFormat();
            }
        }
        /// <summary>
        /// Auto-capture hides the choice and option panels only when the type is Date.
        /// </summary>
        protected void checkAutoCaptureDate_CheckedChanged(Object sender, EventArgs e)
        {
            DocTypeFieldDataType newDataType = (DocTypeFieldDataType)(listFieldType.SelectedIndex + 1);

            if (newDataType != DocTypeFieldDataType.Date)
            {
                return;
            }

            panelFieldChoices.Visible = !(checkAutoCaptureDate.Checked);
            panelFieldOptions1.Visible = !(checkAutoCaptureDate.Checked);
            panelFieldOptions2.Visible = !(checkAutoCaptureDate.Checked);
            panelFieldOptions3.Visible = !(checkAutoCaptureDate.Checked);
        }
        /// <summary>
        /// These checkbox handlers all rerun CheckChanged, which recomputes every dependent state
        /// from the current boxes rather than only the changed one.
        /// </summary>
        protected void checkUseExternalDataSource_CheckedChanged(Object sender, EventArgs e)
        {
            CheckChanged();
        }
        protected void checkUseEntryList_CheckedChanged(Object sender, EventArgs e)
        {
            CheckChanged();
        }
        protected void checkAllowNewEntry_CheckedChanged(Object sender, EventArgs e)
        {
            CheckChanged();
        }
		protected void checkTemplateField_CheckedChanged(Object sender, EventArgs e)
        {
            CheckChanged();
        }
        protected void checkRequiredEntry_CheckedChanged(Object sender, EventArgs e)
        {
            CheckChanged();
        }
        protected void checkRequiredEntryDependsOn_CheckedChanged(Object sender, EventArgs e)
        {
            CheckChanged();
        }
        protected void checkRequiredEntryDependsOnValue_CheckedChanged(Object sender, EventArgs e)
        {
            CheckChanged();
        }
        /// <summary>
        /// The two from-global depends-on boxes use FromGlobalCheckChanged, which drives the
        /// separate controls shown while a global field is in use.
        /// </summary>
        protected void checkFromGlobalRequiredEntryDependsOn_CheckedChanged(Object sender, EventArgs e)
        {
            FromGlobalCheckChanged();
        }
        protected void checkFromGlobalRequiredEntryDependsOnValue_CheckedChanged(Object sender, EventArgs e)
        {
            FromGlobalCheckChanged();
        }
        protected void checkCheckForDuplicateValue_CheckedChanged(Object sender, EventArgs e)
        {
            CheckChanged();
        }
        protected void checkLimitDuplicateValueByOtherField_CheckedChanged(Object sender, EventArgs e)
        {
            CheckChanged();
        }
        protected void checkZeroFillDecimal_CheckedChanged(Object sender, EventArgs e)
        {
            CheckChanged();
        }
        protected void checkUseNumberGroupSeparator_CheckedChanged(Object sender, EventArgs e)
        {
            CheckChanged();
        }
        protected void checkAutoIncrement_CheckedChanged(Object sender, EventArgs e)
        {
            CheckChanged();
        }
		protected void checkAllowIncrementOverride_CheckedChanged(Object sender, EventArgs e)
		{
			CheckChanged();
		}
		protected void checkMapToOutlookField_CheckedChanged(Object sender, EventArgs e)
		{
			CheckChanged();
		}
        protected void wddTextFormat_SelectionChanged(Object sender, EventArgs e)
        {
            UpdateFormat();
        }
        protected void wddDateFormat_SelectionChanged(Object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Both padding boxes rerun UpdateFormat, which keeps left and right padding exclusive of
        /// each other.
        /// </summary>
        protected void checkLeftPad_CheckedChanged(Object sender, EventArgs e)
        {
            UpdateFormat();
        }
        protected void checkRightPad_CheckedChanged(Object sender, EventArgs e)
        {
            UpdateFormat();
        }
        #region View Events
        /// <summary>
        /// The required validators for padding and mask are switched off for this request before
        /// the choices are sorted.
        /// </summary>
        protected void lbSort_Click(Object sender, EventArgs e)
        {
            requiredFieldValidatorLeftPad.Enabled = false;
            requiredFieldValidatorRightPad.Enabled = false;
            requiredFieldValidatorCustomMask.Enabled = false;
            SortList();
        }
        #endregion
        #region CreateDataSource 

        #region Text - Create
        /// <summary>
        /// Builds one row per CatalogTextFieldFormat: the value, its localized name, and optional
        /// "Format: ...;" and "Example: ..." texts. Column names are localized strings, and
        /// BindTextFormatDropDown looks them up with the same resource keys.
        /// </summary>
        private void CreateTextFormatDataTable()
        {
            dtTextFormat = new DataTable();
            dtTextFormat.Columns.Add(GetLocalResourceObject("SR_Value").ToString());
            dtTextFormat.Columns.Add(GetLocalResourceObject("SR_Type").ToString());
            dtTextFormat.Columns.Add(GetLocalResourceObject("SR_Format").ToString());
            dtTextFormat.Columns.Add(GetLocalResourceObject("SR_Example").ToString());
        
            foreach (CatalogTextFieldFormat format in Enum.GetValues(typeof(CatalogTextFieldFormat)))
            {
                string fmt = DocTypeField.TextEnum2Format((CatalogTextFieldFormat) format);
                // Formats with no pattern or example keep an empty string instead of a bare label.
                if (!string.IsNullOrEmpty(fmt))
                {
                    fmt = string.Format("{0}: {1};", GetLocalResourceObject("SR_Format").ToString(), fmt);
                }
                string example = DocTypeField.TextFormatExample((CatalogTextFieldFormat)format);

                if (!string.IsNullOrEmpty(example))
                {
                    example = string.Format("{0}: {1}", GetLocalResourceObject("SR_Example").ToString(), example);
                }
                // The value column must yield the enum name, since other methods compare
                // SelectedValue with ToString() and pass it to Enum.Parse.
                dtTextFormat.Rows.Add(format, format.ToLocalizedString<CatalogTextFieldFormat>(), fmt, example);
            }
        }
        #endregion
        #region Text - Bind
        /// <summary>
        /// Rebinding resets the selection, so on postback the posted index is saved first and
        /// restored after DataBind. On the first load, or when nothing is selected, index 0 is
        /// used.
        /// </summary>
        private void BindTextFormatDropDown()
        {
            Int32 selectedItem = 0;
            if (IsPostBack)
            {
                if (wddTextFormat.SelectedItemIndex > -1)
                {
                    selectedItem = wddTextFormat.SelectedItemIndex;
                }
            }

            wddTextFormat.DataSource = dtTextFormat;
            wddTextFormat.TextField = GetLocalResourceObject("SR_Type").ToString();
            wddTextFormat.ValueField = GetLocalResourceObject("SR_Value").ToString();
            wddTextFormat.DataBind();
            wddTextFormat.SelectedItemIndex = selectedItem;
        }
        #endregion

        #region Date - Create
        /// <summary>
        /// Same layout as the text table without the type column. The date pattern itself is the
        /// display text.
        /// </summary>
        private void CreateDateFormatDataTable()
        {
            dtDateFormat = new DataTable();
            dtDateFormat.Columns.Add(GetLocalResourceObject("SR_Value").ToString());
            dtDateFormat.Columns.Add(GetLocalResourceObject("SR_Format").ToString());
            dtDateFormat.Columns.Add(GetLocalResourceObject("SR_Example").ToString());
        
            foreach (var other in Enum.GetValues(typeof(CatalogDateFieldFormat)))
            {
                string example = DocTypeField.DateFormatExample((CatalogDateFieldFormat)other);
                if (!string.IsNullOrEmpty(example))
                {
                    example = string.Format("{0}: {1}", GetLocalResourceObject("SR_Example").ToString(), example);
                }

                dtDateFormat.Rows.Add(other, DocTypeField.DateEnum2Format((CatalogDateFieldFormat) other), example);
            }
        }
        /// <summary>
        /// Public lookup of a local resource string by key, the same lookup the table column names
        /// are built with.
        /// </summary>
        public string GetLocalizedColumnName(string name)
        {
            return (string)GetLocalResourceObject(name);
        }

        #endregion
        #region Date - Bind
        /// <summary>
        /// Same save-and-restore of the selected index as BindTextFormatDropDown.
        /// </summary>
        private void BindDateFormatDropDown()
        {
            Int32 selectedItem = 0;
            if (IsPostBack)
            {
                if (wddDateFormat.SelectedItemIndex > -1)
                {
                    selectedItem = wddDateFormat.SelectedItemIndex;
                }
            }
            
            wddDateFormat.DataSource = dtDateFormat;
            wddDateFormat.TextField = GetLocalResourceObject("SR_Format").ToString();
            wddDateFormat.ValueField = GetLocalResourceObject("SR_Value").ToString();
            wddDateFormat.DataBind();
            wddDateFormat.SelectedItemIndex = selectedItem;
        }
        #endregion
        #endregion

        /// <summary>
        /// Offers the fields a duplicate check can be limited by: non-line-item global fields for a
        /// global field, otherwise the document type's non-line-item fields. When editing, a filter
        /// of the form Id &lt;&gt; '&lt;guid&gt;' removes the field itself.
        /// </summary>
        private void FillDuplicateValueLimitFieldCombo()
        {
            DocTypeFieldCollection dtFields = new DocTypeFieldCollection();
            if (IsGlobalField)
            {
                dtFields.LoadGlobalFields(DocTypeFieldLineItemType.NonLineItem);
            }
            else
            {
                dtFields.LoadByDocTypeIdAndFieldType((Guid)EditDocTypeId, DocTypeFieldType.All,
                    DocTypeFieldLineItemType.NonLineItem);
            }

            if (!(IsNew))
            {
                dtFields.Filter = string.Format("{0} <> '{1}'", "Id",
                    EditField.Id.Value);
            }

            listDuplicateValueDependsOnField.DataSource = dtFields;
            listDuplicateValueDependsOnField.DataTextField = "Name";
            listDuplicateValueDependsOnField.DataValueField = "Id";
            listDuplicateValueDependsOnField.DataBind();
        }
        /// <summary>
        /// Recomputes the dependent checkbox and panel states from the current values and clears
        /// options that become unavailable. Order matters: the auto-increment block later overrides
        /// the checkRequiredEntry.Enabled value set by the template block.
        /// </summary>
        private void CheckChanged()
        {
            // An external data source disables the entry-list box, while multi-select stays
            // available.
            if (checkUseExternalDataSource.Checked)
            {
                checkUseEntryList.Enabled = false;
                // set panel external datasource visible true
                panelExternalDataSource.Visible = true;
                checkAllowMultiSelect.Enabled = true;
            }
            else
            {
                // set panel external datasource visible false
                panelExternalDataSource.Visible = false;
                checkUseEntryList.Enabled = true;
                // With the entry list on, new entries may be allowed, and adding them needs
                // allowing them. With it off, all three boxes are cleared and disabled.
                if (checkUseEntryList.Checked)
                {
                    checkAllowMultiSelect.Enabled = true;
                    checkAllowNewEntry.Enabled = true;
                    if (checkAllowNewEntry.Checked)
                    {
                        checkAddNewEntry.Enabled = true;
                    }
                    else
                    {
                        checkAddNewEntry.Checked = false;
                        checkAddNewEntry.Enabled = false;
                    }
                }
                else
                {
                    checkAllowNewEntry.Checked = false;
                    checkAddNewEntry.Checked = false;
                    checkAllowMultiSelect.Enabled = false;
                    checkAllowNewEntry.Enabled = false;
                    checkAddNewEntry.Enabled = false;
                }
            }

			/* Template controls only available to template fields */
			if (checkTemplateField.Checked)
			{
				checkAllowIncrementOverride.Enabled = true;
				checkRequiredEntry.Enabled = true;
				checkPrintEntry.Enabled = true;
			}
			else
			{
				// A non-template field cannot override increments, be required or print its entry,
				// so these boxes are unchecked as well as disabled.
				checkAllowIncrementOverride.Enabled = false;
				checkAllowIncrementOverride.Checked = false;
				checkRequiredEntry.Enabled = false;
				checkRequiredEntry.Checked = false;
				checkPrintEntry.Enabled = false;
				checkPrintEntry.Checked = false;
			}

            // A new field asks for a start value and an existing one shows its current value.
            // Choices, non-increment options, search input and duplicate check are hidden.
            // Uniqueness is enabled only with increment override, and required entry also needs a
            // template field.
            if (checkAutoIncrement.Checked)
            {
                if (IsNew)
                {
                    panelNewIncrementValue.Visible = true;

                    //Had to create new culture and set group sizes separately, because wne sets the group
                    //sizes for the created culture based on the value set for useNumberGroupingSeperator.
                    //This way starting increment value adheres to thousands spec if field has it.
                    var cci = new CultureInfo(CultureInfo.CurrentCulture.LCID);
                    var ni = cci.NumberFormat;
                    if (checkUseNumberGroupSeparator.Checked)
                    {
                        // Group size 3 gives grouping such as 12,345. A single size of 0 means the
                        // digits are not grouped.
                        ni.NumberGroupSizes = new int[] {3};
                    }
                    else
                    {
                        ni.NumberGroupSizes = new int[1];
                    }
                    wneIncrementStartValue.Culture = cci;
                }
                else
                {
                    panelCurrentIncrementValue.Visible = true;
                    if (checkUseNumberGroupSeparator.Checked)
                    {
                        // N0 formats with group separators and no decimals, for example 12345
                        // shown as 12,345 in a culture that uses commas.
                        labelCurrentValue.Text = EditField.CurrentValue.ToString("N0");
                    }
                    else
                    {
                        labelCurrentValue.Text = EditField.CurrentValue.ToString();
                    }
                }
                panelFieldOptions1.Visible = false;
                panelFieldChoices.Visible = false;

				panelRequireUniqueValue.Visible = true;
				checkRequireUniqueValue.Enabled = checkAllowIncrementOverride.Checked;

                panelNonIncrementOptions.Visible = false;

                checkTextSearchInput.Visible = false;
                checkTextSearchInput.Checked = false;
                checkRequiredEntry.Enabled = checkTemplateField.Checked && checkAllowIncrementOverride.Checked;
                spanRequiredEntry.Style.Add(HtmlTextWriterStyle.MarginLeft, "20px");

                panelIncrementOverride.Visible = true;

                panelFieldOptions3.Visible = false;

				panelCheckForDuplicateValue.Visible = false;
            }
            else
            {
                // Without auto-increment the increment panels close and uniqueness and override
                // are cleared, so their old values are not saved.
                panelNewIncrementValue.Visible = false;
                panelCurrentIncrementValue.Visible = false;
                panelFieldOptions1.Visible = true;
                panelFieldChoices.Visible = true;

                panelRequireUniqueValue.Visible = false;
                checkRequireUniqueValue.Checked = false;

                panelNonIncrementOptions.Visible = true;

                panelIncrementOverride.Visible = false;
                checkAllowIncrementOverride.Checked = false;

                checkTextSearchInput.Visible = true;
                checkRequiredEntry.Enabled = checkTemplateField.Checked;
                spanRequiredEntry.Style.Add(HtmlTextWriterStyle.MarginLeft, "10px");

                panelFieldOptions3.Visible = true;

                panelCheckForDuplicateValue.Visible = true;
                // Limiting duplicates by another field shows only when duplicate checking is on.
                // Turning checking off also clears the limit box, which hides the field list.
                panelLimitDuplicateValue.Visible = checkCheckForDuplicateValue.Checked;
                if (!(checkCheckForDuplicateValue.Checked))
                {
                    checkLimitDuplicateValueByOtherField.Checked = false;
                }
                panelDuplicateValueDependsOnField.Visible = checkLimitDuplicateValueByOtherField.Checked;
            }

            // Global fields have no depends-on settings.
            if (IsGlobalField)
            {
                panelCheckRequiredEntryDependsOn.Visible = false;
                panelListRequiredEntryDependsOnFields.Visible = false;
                panelCheckRequiredEntryDependsOnValue.Visible = false;
                panelTextRequiredEntryDependsOnValue.Visible = false;
            }
            else
            {
                // Each depends-on level needs the one above it. Required entry enables depends-on,
                // and depends-on enables the field list and the value box, which enables its text.
                // Unchecking required entry or depends-on clears the box below it.
                if (checkRequiredEntry.Checked)
                {
                    checkRequiredEntryDependsOn.Enabled = true;
                }
                else
                {
                    checkRequiredEntryDependsOn.Enabled = false;
                    checkRequiredEntryDependsOn.Checked = false;
                }

                if (checkRequiredEntryDependsOn.Checked)
                {
                    panelListRequiredEntryDependsOnFields.Enabled = true;
                 }
                else
                {
                    panelListRequiredEntryDependsOnFields.Enabled = false;
                }

                if (checkRequiredEntryDependsOn.Checked)
                {
                    checkRequiredEntryDependsOnValue.Enabled = true;
                }
                else
                {
                    checkRequiredEntryDependsOnValue.Enabled = false;
                    checkRequiredEntryDependsOnValue.Checked = false;
                }

                if (checkRequiredEntryDependsOnValue.Checked)
                {
                    panelTextRequiredEntryDependsOnValue.Enabled = true;
                }
                else
                {
                    panelTextRequiredEntryDependsOnValue.Enabled = false;
                }
            }

            // The Outlook field list shows only while mapping is checked.
            panelOutlookField.Visible = checkMapToOutlookField.Checked;
        }
        /// <summary>
        /// With the global-field box checked, the global list and the from-global depends-on
        /// controls show and panelAllFieldDetails hides. The separator shows only for a
        /// document-type field that has global fields on offer while the box is unchecked.
        /// </summary>
        private void FromGlobalCheckChanged()
        {
            listGlobalFields.Visible = checkUseGlobalField.Checked;
            panelFromGlobalFieldSeparator.Visible = (!(IsGlobalField) && listGlobalFields.Items.Count > 0 && !(checkUseGlobalField.Checked));
            panelFromGlobalCheckRequiredEntryDependsOn.Visible = checkUseGlobalField.Checked;
            panelFromGlobalListRequiredEntryDependsOnFields.Visible = checkUseGlobalField.Checked;
            panelFromGlobalCheckRequiredEntryDependsOnValue.Visible = checkUseGlobalField.Checked;
            panelFromGlobalTextRequiredEntryDependsOnValue.Visible = checkUseGlobalField.Checked;
            panelAllFieldDetails.Visible = !(checkUseGlobalField.Checked);

            //We need to keep the values in the controls below even when they are not visible because
            //they are used when we insert.
            listFromGlobalRequiredEntryDependsOnFields.Enabled = checkFromGlobalRequiredEntryDependsOn.Checked;
            checkFromGlobalRequiredEntryDependsOnValue.Enabled = checkFromGlobalRequiredEntryDependsOn.Checked;
            textFromGlobalRequiredEntryDependsOnValue.Enabled = checkFromGlobalRequiredEntryDependsOnValue.Checked;
            // Unchecking depends-on also clears the value condition, the same rule CheckChanged
            // applies to the normal controls.
            if (!(checkFromGlobalRequiredEntryDependsOn.Checked))
            {
                checkFromGlobalRequiredEntryDependsOnValue.Checked = false;
            }
        }
        /// <summary>
        /// Formats other than FreeEntry hide the multi-line options and the choice panels.
        /// FreeEntry brings the choices back unless multi-line is on. Custom adds the mask, its
        /// help and the padding boxes.
        /// </summary>
        private void UpdateFormat()
        {
            panelMultiLineOptions.Visible = true;

            if (wddTextFormat.SelectedValue != CatalogTextFieldFormat.FreeEntry.ToString())
            {
                panelMultiLineOptions.Visible = false;
                panelFieldChoices.Visible = false;
                panelFieldOptions1.Visible = false;
            }
            else if (!(checkMultiLineText.Checked))
            {
                panelFieldChoices.Visible = true;
                panelFieldOptions1.Visible = true;
            }

            if (wddTextFormat.SelectedValue == CatalogTextFieldFormat.Custom.ToString())
            {
                igtxtCustomMask.Visible = true;
                lblCustomMask.Visible = true;
                helpCustomMask.Visible = true;
                panelPaddingOptions.Visible = true;

                checkLeftPad.Enabled = true;
                igtxtLeftPad.Enabled = true;

                checkRightPad.Enabled = true;
                igtxtRightPad.Enabled = true;

                // With left padding checked the right controls are disabled, and with right
                // checked the left ones. With neither, both stay enabled.
                if (checkLeftPad.Checked)
                {
                    checkRightPad.Enabled = false;
                    igtxtRightPad.Enabled = false;
                }
                else if (checkRightPad.Checked)
                {
                    checkLeftPad.Enabled = false;
                    igtxtLeftPad.Enabled = false;
                }
            }
            else
            {
                igtxtCustomMask.Visible = false;
                helpCustomMask.Visible = false;
                lblCustomMask.Visible = false;
                panelPaddingOptions.Visible = false;
            }
        }
        /// <summary>
        /// Builds a temporary DocTypeField from the current type and format settings. Its
        /// WebControl creates a matching input in divDefaultEntry, where the default value is
        /// entered.
        /// </summary>
        private void UpdateDefaultEntry()
        {
            DocTypeField tempField = new DocTypeField();

            // The temporary field gets a fresh Id and only the display settings from the form. The
            // duplicate, uniqueness, search and entry-list options are set off.
            tempField.Id = Guid.NewGuid();

            tempField.WebControl.ControlUsage = IGControlUsage.EditEntry;
            tempField.CheckForDuplicateValue = false;
            tempField.RequireUniqueValue = false;
            tempField.UseFreeTextSearchInput = false;

            tempField.MultiLineText = checkMultiLineText.Checked;
            tempField.MultiLineTextHeight = ignumMultiLineTextHeight.ValueInt;
            tempField.MultiLineTextWrap = checkMultiLineTextWrap.Checked;
            tempField.DecimalLength = listDecimalLength.SelectedIndex;
            tempField.ZeroFillDecimal = checkZeroFillDecimal.Checked;
            tempField.UseNumberGroupSeparator = checkUseNumberGroupSeparator.Checked;
            tempField.UseEntryList = false;

            // Text uses the custom mask or the mapped pattern, and Date the mapped pattern. Other
            // types keep the Format a new DocTypeField has.
            DocTypeFieldDataType selectedDataType = (DocTypeFieldDataType)(listFieldType.SelectedIndex + 1);

            tempField.DataTypeEnum = selectedDataType;

            switch (selectedDataType)
            {
                case DocTypeFieldDataType.Text:
                    if (wddTextFormat.SelectedValue == CatalogTextFieldFormat.Custom.ToString())
                    {
                        tempField.UseCustomMask = true;
                        tempField.Format = igtxtCustomMask.Text;
                        tempField.LeftPad = checkLeftPad.Checked;
                        tempField.LeftPadChar = igtxtLeftPad.Text;
                        tempField.RightPad = checkRightPad.Checked;
                        tempField.RightPadChar = igtxtRightPad.Text;
                    }
                    else
                    {
                        tempField.Format = DocTypeField.TextEnum2Format((CatalogTextFieldFormat)Enum.Parse(typeof(CatalogTextFieldFormat), wddTextFormat.SelectedValue));
                    }
                    break;
                case DocTypeFieldDataType.Date:
                    tempField.Format = DocTypeField.DateEnum2Format((CatalogDateFieldFormat)Enum.Parse(typeof(CatalogDateFieldFormat), wddDateFormat.SelectedValue));
                    break;
                default:
                    break;
            }

            // The ID combines type and format, for example "textDefaultEntryDate" followed by the
            // date pattern, so each type and format pair gets its own control ID.
            String defaultEntryDataTypeFormatUniqueId = "textDefaultEntry" + selectedDataType.ToString() + tempField.Format.ToString();
            WebControl defaultEntryControl = tempField.WebControl.CreateControl(Page, divDefaultEntry, defaultEntryDataTypeFormatUniqueId, false);
            // The stored default is shown only while the type and format still match EditField.
            if ((EditField.DataTypeEnum == selectedDataType)
				&& (EditField.Format == tempField.Format))
            {
                tempField.WebControl.Text = EditField.DefaultEntryValue;
            }

            defaultEntryControl.Attributes.Add("defaultEntry", "defaultEntry");

            if (checkMultiLineText.Checked)
            {
                defaultEntryControl.CssClass = "choiceList";
            }
            else
            {
                defaultEntryControl.CssClass = "textBoxNoMargin";
            }
            defaultEntryControl.Width = Unit.Pixel(200);
            defaultEntryControl.EnableViewState = false;

            // The default-entry box is hidden only for a Date field that defaults to the current
            // date. Other types ignore that checkbox.
            Boolean isVisible = checkDefaultCurrentDate.Checked;

            if (selectedDataType != DocTypeFieldDataType.Date)
            {
                isVisible = false;
            }
            divDefaultEntry.Visible = !(isVisible);

            // Multi-line text keeps the choice panels hidden after the default entry is rebuilt.
            if (checkMultiLineText.Checked)
            {
                panelFieldOptions1.Visible = false;
                panelFieldChoices.Visible = false;
            }
        }
        /// <summary>
        /// Sorts the choice lines in textFieldChoices in place. Split always gives at least one
        /// element, so the trailing line break is always removed. For example "b\r\na" becomes
        /// "a\r\nb", and an empty box stays empty.
        /// </summary>
        private void SortList()
        {
            String fieldChoicesTemp = textFieldChoices.Text;
            String[] fieldSplit = fieldChoicesTemp.Split(new String[] { "\r\n" }, StringSplitOptions.None);
            IComparer comparer = null;

            DocTypeFieldDataType selectedDataType = (DocTypeFieldDataType)(listFieldType.SelectedIndex + 1);

            // The comparer follows the field type, so "10" sorts after "9" for Numeric, and dates
            // sort chronologically rather than as text.
            switch (selectedDataType)
            {
                case DocTypeFieldDataType.Numeric:
                    comparer = StringNumericComparer.Default;
                    break;
                case DocTypeFieldDataType.Date:
                    comparer = StringDateTimeComparer.Default;
                    break;
                case DocTypeFieldDataType.Text:
                default:
                    comparer = StringLogicalComparer.Default;
                    break;
            }

            Array.Sort(fieldSplit, comparer);

            textFieldChoices.Text = "";
            StringBuilder sortedChoices = new StringBuilder(fieldSplit.Length);
            foreach (var choice in fieldSplit)
            {
                sortedChoices = sortedChoices.Append(choice).Append("\r\n");
            }

            if (fieldSplit.Length > 0)
            {
                sortedChoices = sortedChoices.Remove(sortedChoices.Length - 2, 2);
            }

            textFieldChoices.Text = sortedChoices.ToString();
        }
        /// <summary>
        /// Fills the grid with the fields that point to this global field, sorted by catalog,
        /// document type and field name. Columns are added only when DocTypeFieldId is not yet a
        /// data key, so later binds do not add them again.
        /// </summary>
        private void BindDataDependentFields()
        {
            foreach (DocTypeField field in EditField.DocTypeFieldCollectionByGlobalDocTypeFieldId)
            {
                var item = new DataViewItem
                {
                    DocTypeFieldId = (Guid) field.Id,
                    CatalogName = field.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name,
                    DocTypeName = field.UpToDocTypeByDocTypeId.Name,
                    FieldName = field.Name
                };
                _dependentFields.Add(item);
            }
            _dependentFields.Sort(new FieldByCatalogDocTypeFieldNameComparer());

            if (Array.IndexOf(uxFieldGrid.DataKeyNames, "DocTypeFieldId") == -1)
            {
                BoundField field = new BoundField
                {
                    DataField = "DocTypeFieldId",
                    Visible = false
                };
                uxFieldGrid.Columns.Add((field));

                field = new BoundField()
                {
                    DataField = "CatalogName",
                    HeaderText = GetLocalResourceObject("SR_Catalog").ToString(),
                    SortExpression = "CatalogName"
                };
                uxFieldGrid.Columns.Add(field);

                field = new BoundField()
                {
                    DataField = "DocTypeName",
                    HeaderText = GetLocalResourceObject("SR_DocumentType").ToString(),
                    SortExpression = "DocTypeName"
                };
                uxFieldGrid.Columns.Add(field);

                field = new BoundField()
                {
                    DataField = "FieldName",
                    HeaderText = GetLocalResourceObject("SR_Field").ToString(),
                    SortExpression = "FieldName"
                };
                uxFieldGrid.Columns.Add(field);

                uxFieldGrid.DataKeyNames = new string[1] { "DocTypeFieldId" };
            }

            uxFieldGrid.DataSource = _dependentFields;
            uxFieldGrid.DataBind(_dependentFields.Count);
        }

        /// <summary>
        /// Paging rebinds from a newly built list, since _dependentFields starts empty on each
        /// request.
        /// </summary>
        protected void uxFieldGrid_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            uxFieldGrid.PageIndex = e.NewPageIndex;
            BindDataDependentFields();
        }
        /// <summary>
        /// Copies fromField's settings into the controls. fromSelectGlobalField marks a call made
        /// by picking a global field, which leaves checkUseGlobalField checked.
        /// </summary>
        private void SetControlsFromField(DocTypeField fromField, Boolean fromSelectGlobalField)
        {
            //We added two sets of controls in case the user selects a global field, then unselects it.
            //When the user unselects a global field, the field data is filled in from the global field.
            //If the global field selected a value that was not in our dropdown list, we don't want to show an error.

            if (IsGlobalField)
            {
                checkUseGlobalField.Checked = false;
            }
            else
            {
                checkUseGlobalField.Checked = false;
                if (fromSelectGlobalField)
                {
                    checkUseGlobalField.Checked = true;
                }
                // A field linked to a global field also checks the box and selects that global
                // field in the list.
                if (fromField.GlobalDocTypeFieldId != null)
                {
                    checkUseGlobalField.Checked = true;
                    listGlobalFields.SelectedValue = ((Guid) fromField.GlobalDocTypeFieldId).ToString("N");
                }
                // The same depends-on field and value are written to both the normal and the
                // from-global controls.
                checkRequiredEntryDependsOn.Checked = false;
                if (fromField.RequiredEntryDependsOnDocTypeFieldId != null)
                {
                    checkRequiredEntryDependsOn.Checked = true;
                    listRequiredEntryDependsOnFields.SelectedValue = ((Guid) fromField.RequiredEntryDependsOnDocTypeFieldId).ToString("N");
                }

                checkFromGlobalRequiredEntryDependsOn.Checked = false;
                if (fromField.RequiredEntryDependsOnDocTypeFieldId != null)
                {
                    checkFromGlobalRequiredEntryDependsOn.Checked = true;
                    listFromGlobalRequiredEntryDependsOnFields.SelectedValue = ((Guid) fromField.RequiredEntryDependsOnDocTypeFieldId).ToString("N");
                }

                checkRequiredEntryDependsOnValue.Checked = false;
                if (!(string.IsNullOrEmpty(fromField.RequiredEntryDependsOnValue)))
                {
                    checkRequiredEntryDependsOnValue.Checked = true;
                    textRequiredEntryDependsOnValue.Text = fromField.RequiredEntryDependsOnValue;
                }
                checkFromGlobalRequiredEntryDependsOnValue.Checked = false;
                if (!(string.IsNullOrEmpty(fromField.RequiredEntryDependsOnValue)))
                {
                    checkFromGlobalRequiredEntryDependsOnValue.Checked = true;
                    textFromGlobalRequiredEntryDependsOnValue.Text = fromField.RequiredEntryDependsOnValue;
                }
            }

            // Values in listFieldType are enum names, so the stored data type name selects the
            // item.
            listFieldType.SelectedValue = fromField.DataType.ToString();
            textFieldName.Text = fromField.Name;
            // A display name equal to the name is shown empty. SetFieldFromControls fills it back
            // from the name for global and template fields.
            if (fromField.DisplayName == fromField.Name)
            {
                textDisplayName.Text = "";
            }
            else if (fromField.DisplayName != fromField.Name)
            {
                textDisplayName.Text = fromField.DisplayName;
            }

            checkCheckForDuplicateValue.Checked = (Boolean)fromField.CheckForDuplicateValue;
            if (fromField.DuplicateValueDependsOnDocTypeFieldId != null)
            {
                checkLimitDuplicateValueByOtherField.Checked = true;
                // The duplicate-limit list is set only when the full editor is in use. In
                // from-global mode the global field's value is used at save time.
                if (IsGlobalField || (!IsGlobalField && !checkUseGlobalField.Checked))
                {
                    listDuplicateValueDependsOnField.SelectedValue = ((Guid) fromField.DuplicateValueDependsOnDocTypeFieldId).ToString();
                }
            }

            checkRequireUniqueValue.Checked = (Boolean) fromField.RequireUniqueValue;
            checkTextSearchInput.Checked = (Boolean) fromField.UseFreeTextSearchInput;

            checkAutoIncrement.Checked = (Boolean) fromField.AutoIncrement;
            // The from-global auto-increment box is checked only for an existing field.
            checkAutoIncrementFromGlobal.Checked = !IsNew && (Boolean) fromField.AutoIncrement;
            if (!IsNew)
            {
                labelCurrentValue.Text = fromField.CurrentValue.ToString();
            }
            checkAllowIncrementOverride.Checked = (Boolean)fromField.AllowIncrementOverride;
            checkMultiLineText.Checked = (Boolean) fromField.MultiLineText;
            checkMultiLineTextWrap.Checked = (Boolean) fromField.MultiLineTextWrap;
            // A height of zero or less is shown as 3.
            ignumMultiLineTextHeight.Value = ((fromField.MultiLineTextHeight <= 0)
                                                 ? 3
                                                 : (Int32) fromField.MultiLineTextHeight);
            checkUseNumberGroupSeparator.Checked = (Boolean) fromField.UseNumberGroupSeparator;
            listDecimalLength.SelectedValue = fromField.DecimalLength.ToString();
            checkZeroFillDecimal.Checked = (Boolean) fromField.ZeroFillDecimal;

            checkAutoCaptureDate.Checked = (Boolean) fromField.AutoCaptureDate;

            // The stored format string is mapped back to a dropdown value. A text field with
            // UseCustomMask selects Custom, and Numeric fields leave both dropdowns unchanged.
            if (fromField.DataTypeEnum == DocTypeFieldDataType.Date)
            {
                CatalogDateFieldFormat format = DocTypeField.Format2DateEnum(fromField.Format);
                wddDateFormat.SelectedValue = format.ToString();
            }
            else if (fromField.DataTypeEnum != DocTypeFieldDataType.Numeric)
            {
                CatalogTextFieldFormat format = DocTypeField.Format2TextEnum(fromField.Format);

                if ((Boolean) fromField.UseCustomMask)
                {
                    wddTextFormat.SelectedValue = CatalogTextFieldFormat.Custom.ToString();
                }
                else
                {
                    wddTextFormat.SelectedValue = format.ToString();
                }
            }

            if ((Boolean) fromField.ChoiceListFromExternalDataSource)
            {
                checkUseExternalDataSource.Checked = true;
                // Removing the dashes from the GUID gives the same 32-digit form as the "N" values
                // in the list.
                uxExternalDataSourceList.SelectedValue = ((Guid)fromField.ExternalDataSource).ToString().Replace("-", "");

                // Table and column lists are filled for the field's data source, and the stored
                // table and column are selected when they are set.
                CreateTableList((Guid)fromField.ExternalDataSource);
                if (fromField.ExternalDataTable.Length > 0)
                {
                    uxExternalTableList.SelectedValue = fromField.ExternalDataTable;
                    CreateColumnList((Guid)fromField.ExternalDataSource, fromField.ExternalDataTable);
                }
                
                if (fromField.ExternalDataColumn.Length > 0)
                {
                    uxExternalColumnList.SelectedValue = fromField.ExternalDataColumn;
                }

                // An external source rules out the entry list and new entries. Multi-select keeps
                // its stored value.
                checkUseEntryList.Checked = false;
                checkUseEntryList.Enabled = false;
                checkAllowMultiSelect.Checked = (Boolean)fromField.AllowMultiSelect;
                checkAllowMultiSelect.Enabled = true;
                checkAllowNewEntry.Checked = false;
                checkAllowNewEntry.Enabled = false;
                checkAddNewEntry.Checked = false;
                checkAddNewEntry.Enabled = false;
            }
            else
            {
                checkUseExternalDataSource.Checked = false;
                checkUseEntryList.Checked = (Boolean)fromField.UseEntryList;
                checkUseEntryList.Enabled = true;
                checkAllowMultiSelect.Checked = (Boolean)fromField.AllowMultiSelect;
                checkAllowMultiSelect.Enabled = true;
                checkAllowNewEntry.Checked = (Boolean)fromField.AllowNewEntry;
                checkAllowNewEntry.Enabled = true;
                checkAddNewEntry.Checked = (Boolean)fromField.AddNewEntry;
                checkAddNewEntry.Enabled = true;
            }

            checkRequiredEntry.Checked = (Boolean)fromField.RequiredEntry;
            checkPrintEntry.Checked = (Boolean)fromField.PrintEntry;
			checkTemplateField.Checked = (Boolean)fromField.TemplateField;
            checkDefaultCurrentDate.Checked = (Boolean) fromField.DefaultCurrentDate;
            checkSort.Checked = (Boolean) fromField.KeepFieldChoicesSorted;

            // Choices become one line each, joined by CRLF with the last break removed. If the
            // text starts with a line break (an empty first choice), one more is inserted in
            // front.
            textFieldChoices.Text = "";

            List<String> fieldChoices = new List<String>();
            fieldChoices = fromField.GetFieldChoicesAsList(fromField.LocalOrSharedFieldChoices);
            var fieldChoicesBuilder = new StringBuilder(fieldChoices.Count);
            foreach (String fieldChoice in fieldChoices)
            {
                fieldChoicesBuilder = fieldChoicesBuilder.Append(fieldChoice).Append("\r\n");
            }
            if (fieldChoices.Count > 0)
            {
                fieldChoicesBuilder = fieldChoicesBuilder.Remove(fieldChoicesBuilder.Length - 2, 2);
                if (fieldChoicesBuilder.ToString().StartsWith("\r\n"))
                {
                    fieldChoicesBuilder.Insert(0, "\r\n");
                }
            }
            textFieldChoices.Text = fieldChoicesBuilder.ToString();

            // The format string also fills the custom mask box, whatever the format type.
            igtxtCustomMask.Value = fromField.Format;
            checkLeftPad.Checked = (Boolean) fromField.LeftPad;
            if (fromField.LeftPadChar != null)
            {
                igtxtLeftPad.Value = fromField.LeftPadChar.ToString();
            }
            checkRightPad.Checked = (Boolean) fromField.RightPad;
            if (fromField.RightPadChar != null)
            {
                igtxtRightPad.Value = fromField.RightPadChar.ToString();
            }

            checkMapToOutlookField.Checked = (Boolean) fromField.MapToOutlookField;
            // Setting SelectedValue to a value that is not among the items throws. The stored
            // Outlook name is therefore applied only when it exists in the list.
            if (!(String.IsNullOrEmpty(fromField.OutlookFieldName))
            && listOutlookField.Items.FindByValue(fromField.OutlookFieldName) != null)
            {
                listOutlookField.SelectedValue = fromField.OutlookFieldName;
            }
        }
        /// <summary>
        /// Turns the control values into arguments for EditField's typed setter. It first
        /// normalises the checkboxes for multi-line, auto-capture and auto-increment, then collects
        /// flags, the default entry, choices, template order, names and Outlook mapping. Last it
        /// picks SetNumericAtomic, SetDateAtomic or SetTextAtomic by the selected type.
        /// </summary>
        private void SetFieldFromControls()
        {
            DocTypeFieldDataType selectedDataType = (DocTypeFieldDataType) (listFieldType.SelectedIndex + 1);

            // The global link is kept only for a document-type field with the box checked.
            Guid? useGlobalField = null;
            if (!(IsGlobalField) && checkUseGlobalField.Checked)
            {
                useGlobalField = new Guid(listGlobalFields.SelectedValue);
            }

            // Depends-on values come from whichever control set is in use, the from-global one or
            // the normal one. A value condition counts only together with a depends-on field;
            // otherwise dependsFieldValue stays empty.
            Guid? dependsFieldId = null;
            String dependsFieldValue = "";
            if (!(IsGlobalField))
            {
                if (checkUseGlobalField.Checked)
                {
                    if (checkFromGlobalRequiredEntryDependsOn.Checked)
                    {
                        dependsFieldId = new Guid(listFromGlobalRequiredEntryDependsOnFields.SelectedValue);
                        if (checkFromGlobalRequiredEntryDependsOnValue.Checked)
                        {
                            dependsFieldValue = textFromGlobalRequiredEntryDependsOnValue.Text;
                        }
                    }
                }
                else
                {
                    if (checkRequiredEntryDependsOn.Checked)
                    {
                        dependsFieldId = new Guid(listRequiredEntryDependsOnFields.SelectedValue);
                        if (checkRequiredEntryDependsOnValue.Checked)
                        {
                            dependsFieldValue = textRequiredEntryDependsOnValue.Text;
                        }
                    }
                }
            }

            // Multi-line text and auto-captured dates cannot use entry lists. The boxes are
            // cleared and CheckChanged is rerun before any values are read.
            if (checkMultiLineText.Checked)
            {
                checkUseEntryList.Checked = false;
                checkAllowMultiSelect.Checked = false;
                checkAllowNewEntry.Checked = false;
                checkAddNewEntry.Checked = false;
                CheckChanged();
            }
            if (checkAutoCaptureDate.Checked)
            {
                checkUseEntryList.Checked = false;
                checkAllowMultiSelect.Checked = false;
                checkAllowNewEntry.Checked = false;
                checkAddNewEntry.Checked = false;
				// Auto-captured dates are made template fields that are not required, not printed
				// and not defaulted to the current date.
				checkTemplateField.Checked = true;
				checkRequiredEntry.Checked = false;
				checkPrintEntry.Checked = false;
                checkDefaultCurrentDate.Checked = false;
                CheckChanged();
            }

            // In from-global mode the auto-increment flag comes from the from-global box rather
            // than the normal one.
            Boolean isAutoIncrement = false;
            if (checkUseGlobalField.Checked)
            {
                isAutoIncrement = checkAutoIncrementFromGlobal.Checked;
            }
            else
            {
                isAutoIncrement = checkAutoIncrement.Checked;
            }
            // Auto-increment always turns on duplicate checking. A new field takes its start and
            // current values from the start box, so 1000 sets both to 1000. An existing field gets
            // StartValue 1.
            if (isAutoIncrement)
            {
                checkCheckForDuplicateValue.Checked = true;
                if (IsNew)
                {
                    EditField.StartValue = (Int64)wneIncrementStartValue.ValueLong;
                    EditField.DocTypeFieldCurrentNumericValue.CurrentValue = (Int64)wneIncrementStartValue.ValueLong;
                }
                else
                {
                    EditField.StartValue = 1;
                }

				// Without increment override, required entry and uniqueness are cleared.
				if (!checkAllowIncrementOverride.Checked)
				{
					checkRequiredEntry.Checked = false;
					checkRequireUniqueValue.Checked = false;
				}
            }

            Boolean checkForDuplicateValue = checkCheckForDuplicateValue.Checked;
            Guid? duplicateValueDependsOnDocTypeFieldId = null;
            // In the full editor the duplicate-limit field is read from the list only when
            // checking and the limit box are both on. In from-global mode it is copied from the
            // global field, which is reloaded here and becomes GlobalField.
            if (IsGlobalField || !checkUseGlobalField.Checked)
            {
                if (checkForDuplicateValue && checkLimitDuplicateValueByOtherField.Checked)
                {
                    duplicateValueDependsOnDocTypeFieldId = new Guid(listDuplicateValueDependsOnField.SelectedValue);
                }
            }
            else if (checkUseGlobalField.Checked)
            {
                GlobalField = new DocTypeField();
                if (GlobalField.LoadByPrimaryKey(new Guid(listGlobalFields.SelectedValue)))
                {
                    duplicateValueDependsOnDocTypeFieldId = GlobalField.DuplicateValueDependsOnDocTypeFieldId;
                }
            }

            Boolean requireUniqueValue = checkRequireUniqueValue.Checked;
            Boolean useFreeTextSearchInput = checkTextSearchInput.Checked;

            Boolean useEntryList = checkUseEntryList.Checked;
            Boolean allowMultiSelect = checkAllowMultiSelect.Checked;
            Boolean allowNewEntry = checkAllowNewEntry.Checked;
            Boolean addNewEntry = checkAddNewEntry.Checked;

            Boolean requiredEntry = checkRequiredEntry.Checked;
            // HideFieldInUI has no control here, so the field's current value is passed through.
            Boolean hideFieldInUI = (Boolean)EditField.HideFieldInUI;
            Boolean printEntry = checkPrintEntry.Checked;
			Boolean templateField = checkTemplateField.Checked;
            Boolean defaultCurrentDate = checkDefaultCurrentDate.Checked;

            String defaultEntryStringValue = "";

            // Finds the generated default-entry control by the defaultEntry attribute set in
            // UpdateDefaultEntry and reads its trimmed text through a temporary field. If several
            // controls match, the last one wins.
            foreach (Control control in divDefaultEntry.Controls)
            {
                WebControl defaultEntryControl = control as WebControl;

                DocTypeField tempField = new DocTypeField();
                if (defaultEntryControl != null && defaultEntryControl.Attributes["defaultEntry"] != null)
                {
                    tempField.Id = Guid.NewGuid();
                    tempField.WebControl.SetControl(defaultEntryControl);
                    tempField.UseEntryList = false;
                    tempField.MultiLineText = checkMultiLineText.Checked;
                    defaultEntryStringValue = tempField.WebControl.Text.Trim();
                }
            }
            // A default entry that fails StringIsXssSafe is dropped to an empty string.
            if (!BusinessObjects.Security.StringIsXssSafe(defaultEntryStringValue))
            {
                defaultEntryStringValue = String.Empty;
            }

            // When GlobalField was set during this request, its default entry replaces the typed
            // one.
            if ((object)GlobalField != null)
            {
                defaultEntryStringValue = GlobalField.DefaultEntryValue;
            }

            // With keep-sorted on, the choices are sorted in the textbox before they are read.
            Boolean sortFieldChoices = checkSort.Checked;
            if (checkSort.Checked)
            {
                SortList();
            }

            // Empty lines are dropped, lines that fail StringIsXssSafe are skipped, and the rest
            // are trimmed.
            String tempFieldChoices = textFieldChoices.Text;
            String[] fieldChoicesSplit = tempFieldChoices.Split(new String[1] { "\r\n" },
                StringSplitOptions.RemoveEmptyEntries);
            List<String> fieldChoices = new List<String>();
            foreach (var fieldChoice in fieldChoicesSplit)
            {
                if (BusinessObjects.Security.StringIsXssSafe(fieldChoice))
                {
                    fieldChoices.Add(fieldChoice.Trim());
                }
            }

            // A document-type field that becomes a template field goes after the others: if the
            // largest order is 4, it gets 5. A field that already was a template field keeps its
            // order.
            Int32 templateFieldOrder = (Int32) EditField.TemplateFieldOrder;
            if ((!IsGlobalField) && (templateField))
            {
                if (!((Boolean) EditField.TemplateField))
                {
                    Int32 highestFieldOrder = DocTypeFieldCollection.GetLargestTemplateFieldOrder((Guid) EditDocTypeId);
                    highestFieldOrder++;
                    templateFieldOrder = highestFieldOrder;
                }
            }

            // A name that fails StringIsXssSafe is saved as "invalid". A display name that fails
            // becomes empty.
            String name = textFieldName.Text.Trim();
            if (!(BusinessObjects.Security.StringIsXssSafe(name)))
            {
                name = "invalid";
            }
            String displayName = textDisplayName.Text.Trim();
            if (!(BusinessObjects.Security.StringIsXssSafe(displayName)))
            {
                displayName = string.Empty;
            }

            // An empty display name falls back to the name for global and template fields.
            if ((displayName.Length <= 0) && (IsGlobalField || templateField))
            {
                displayName = name;
            }

            // Outlook mapping applies only to Date and Text. The full editor reads the boxes.
            // From-global mode reuses GlobalField if it holds data, or loads it from the list, and
            // takes its mapping. OutlookFieldName must then parse as an OutlookFieldType.
            DocTypeField.OutlookFieldType? outlookField = null;
            Boolean mapToOutlookField = false;
            if (selectedDataType == DocTypeFieldDataType.Date || selectedDataType == DocTypeFieldDataType.Text)
            {
                if (IsGlobalField || (!IsGlobalField && !checkUseGlobalField.Checked))
                {
                    mapToOutlookField = checkMapToOutlookField.Checked;
                    if (mapToOutlookField)
                    {
                        outlookField = (DocTypeField.OutlookFieldType)Enum.Parse(typeof(DocTypeField.OutlookFieldType), listOutlookField.SelectedValue);
                    }
                }
                else
                {
                    Boolean loaded = false;
                    if (GlobalField != null && GlobalField.es.HasData)
                        loaded = true;
                    else
                    {
                        GlobalField = new DocTypeField();
                        loaded = GlobalField.LoadByPrimaryKey(new Guid(listGlobalFields.SelectedValue));
                    }
                    if (loaded)
                    {
                        mapToOutlookField = (Boolean)GlobalField.MapToOutlookField;
                        if (mapToOutlookField)
                        {
                            outlookField = (DocTypeField.OutlookFieldType)Enum.Parse(typeof(DocTypeField.OutlookFieldType), GlobalField.OutlookFieldName);
                        }
                    }
                }
            }

            // Each setter receives the gathered values in a fixed positional order. The trailing
            // literal values are passed unchanged.
            switch (selectedDataType)
            {
                case DocTypeFieldDataType.Numeric:
                    EditField.SetNumericAtomic(EditDocTypeId, 
                        useGlobalField, 
                        dependsFieldId, 
                        dependsFieldValue, 
                        name,
                        displayName, 
                        isAutoIncrement, 
                        checkAllowIncrementOverride.Checked,
                        checkUseNumberGroupSeparator.Checked, 
                        listDecimalLength.SelectedIndex, 
                        checkZeroFillDecimal.Checked,
                        checkForDuplicateValue, 
                        duplicateValueDependsOnDocTypeFieldId, 
                        requireUniqueValue, 
                        useFreeTextSearchInput,
                        useEntryList, 
                        allowMultiSelect, 
                        allowNewEntry, 
                        addNewEntry, 
                        requiredEntry, 
                        hideFieldInUI, 
                        printEntry, 
                        templateField, 
                        templateFieldOrder, 
                        defaultEntryStringValue, 
                        sortFieldChoices, 
                        fieldChoices, 
                        mapToOutlookField, 
                        outlookField, 
                        false, 
                        false, 
                        false, 
                        null, 
                        false);
                    break;
                case DocTypeFieldDataType.Date:
                    // The date pattern is mapped from the selected format name.
                    String dateFormat = DocTypeField.DateEnum2Format((CatalogDateFieldFormat)Enum.Parse(typeof(CatalogDateFieldFormat), wddDateFormat.SelectedValue));

                    EditField.SetDateAtomic(EditDocTypeId, 
                        useGlobalField, 
                        dependsFieldId, 
                        dependsFieldValue, 
                        name,
                        displayName, 
                        dateFormat, 
                        checkAutoCaptureDate.Checked, 
                        defaultCurrentDate,
                        checkForDuplicateValue, 
                        duplicateValueDependsOnDocTypeFieldId, 
                        requireUniqueValue, 
                        useFreeTextSearchInput, 
                        useEntryList, 
                        allowMultiSelect, 
                        allowNewEntry, 
                        addNewEntry, 
                        requiredEntry, 
                        hideFieldInUI, 
                        printEntry, 
						templateField,
                        templateFieldOrder, 
                        defaultEntryStringValue, 
                        sortFieldChoices, 
                        fieldChoices, 
                        mapToOutlookField, 
                        outlookField, 
                        false,
                        false, 
                        false, 
                        false);
                    break;
                case DocTypeFieldDataType.Text:
                default:
                    String textFormat = DocTypeField.TextEnum2Format((CatalogTextFieldFormat)Enum.Parse(typeof(CatalogTextFieldFormat), wddTextFormat.SelectedValue));
                    // Formats other than FreeEntry turn off the entry list and new entries.
                    if (wddTextFormat.SelectedValue != CatalogTextFieldFormat.FreeEntry.ToString())
                    {
                        useEntryList = false;
                        allowNewEntry = false;
                        addNewEntry = false;
                    }

                    Boolean useCustomMask = false;
                    // Custom uses the mask text as the format instead of the mapped pattern.
                    if (wddTextFormat.SelectedValue == CatalogTextFieldFormat.Custom.ToString())
                    {
                        useCustomMask = true;
                        textFormat = igtxtCustomMask.Value.ToString();
                    }

                    // The external data source settings are set on EditField directly, and only in
                    // this Text branch. With the box unchecked all four are cleared.
                    if (checkUseExternalDataSource.Checked)
                    {
                        EditField.ChoiceListFromExternalDataSource = true;
                        EditField.ExternalDataSource = new Guid(uxExternalDataSourceList.SelectedValue);
                        EditField.ExternalDataTable = uxExternalTableList.SelectedValue;
                        EditField.ExternalDataColumn = uxExternalColumnList.SelectedValue;
                    }
                    else
                    {
                        EditField.ChoiceListFromExternalDataSource = false;
                        EditField.ExternalDataSource = null;
                        EditField.ExternalDataTable = null;
                        EditField.ExternalDataColumn = null;
                    }
                    EditField.SetTextAtomic(EditDocTypeId, 
                        useGlobalField, 
                        dependsFieldId, 
                        dependsFieldValue, 
                        name, displayName, 
                        textFormat, 
                        useCustomMask, 
                        checkLeftPad.Checked, 
                        igtxtLeftPad.Value.ToString(), 
                        checkRightPad.Checked,
                        igtxtRightPad.Value.ToString(), 
                        0, 
                        checkMultiLineText.Checked, 
                        ignumMultiLineTextHeight.ValueInt, 
                        checkMultiLineTextWrap.Checked, 
                        checkForDuplicateValue,
                        duplicateValueDependsOnDocTypeFieldId, 
                        requireUniqueValue, 
                        useFreeTextSearchInput, 
                        useEntryList, 
                        allowMultiSelect, 
                        null, 
                        allowNewEntry,
                        addNewEntry, 
                        requiredEntry, 
                        hideFieldInUI, 
                        printEntry, 
                        templateField, 
                        templateFieldOrder, 
                        defaultEntryStringValue, 
                        sortFieldChoices,
                        fieldChoices, 
                        null, 
                        mapToOutlookField, 
                        outlookField, 
                        false, 
                        false, 
                        false, 
                        false);
                    break;
            }
        }
        /// <summary>
        /// Sets the first-load states. The from-global panels show only for a document-type field
        /// with global fields on offer, and the dependent-fields grid only for an existing global
        /// field. CheckChanged runs last, so for panels that several handlers set, its value
        /// stands.
        /// </summary>
        private void SetControlsVisibilityAndEnabledStatus()
        {
            panelFromGlobalField.Visible = (!IsGlobalField && listGlobalFields.Items.Count > 0);
            // This panel needs a GlobalField loaded during this request whose AutoIncrement is
            // true.
            panelAutoIncrementFromGlobal.Visible = !IsGlobalField && (GlobalField != null) && (Boolean)GlobalField.AutoIncrement;
            panelFromGlobalFieldSeparator.Visible = (!IsGlobalField && listGlobalFields.Items.Count > 0);

            panelDependentFields.Visible = IsGlobalField && !IsNew;

            UpdateFormat();
            checkUseGlobalField_CheckedChanged(null, new EventArgs());
            checkMultiLineText_CheckedChanged(this, new EventArgs());
            checkAutoCaptureDate_CheckedChanged(this, new EventArgs());
            listFieldType_SelectedIndexChanged(this, new EventArgs());
                
            CheckChanged();
        }

        /// <summary>
        /// Validates the entered settings and, when they are valid, applies them to the edited field.
        /// </summary>
        public Boolean ValidateAndGatherSettings()
        {
            // The validators for padding and the custom mask are switched off when their option is
            // unused, before Page.IsValid is read.
            if (! checkLeftPad.Checked)
            {
                requiredFieldValidatorLeftPad.Enabled = false;
            }
            if (!checkRightPad.Checked)
            {
                requiredFieldValidatorRightPad.Enabled = false;
            }
            if (wddTextFormat.SelectedValue != CatalogTextFieldFormat.Custom.ToString())
            {
                requiredFieldValidatorCustomMask.Enabled = false;
            }   

            if (!Page.IsValid)
            {
                return false;
            }

            labelNameError.Visible = false;
            labelGlobalNameError.Visible = false;

            // Blank names and names already used in the document type fail with the same name
            // error. For an existing field the lookup runs only when the name changed, so keeping
            // the name passes.
            if (textFieldName.Text.Trim().Length < 1)
            {
                labelNameError.Visible = true;
                labelGlobalNameError.Visible = true;
                return false;
            }
                
            String tempFieldName = textFieldName.Text.Trim();
            if (IsNew)
            {
                DocTypeField tempField = new DocTypeField();
                if (tempField.LoadByDocTypeAndName(EditDocTypeId, tempFieldName))
                {
                    labelNameError.Visible = true;
                    labelGlobalNameError.Visible = true;
                    return false;
                }
            }
            else if (EditField.Name != tempFieldName)
            {
                DocTypeField tempField = new DocTypeField();
                if (tempField.LoadByDocTypeAndName(EditDocTypeId, tempFieldName))
                {
                    labelNameError.Visible = true;
                    labelGlobalNameError.Visible = true;
                    return false;
                }
            }

            // An existing field used by any report template cannot be saved. The error lists each
            // template name on its own line and shows panelError.
            if (!IsNew)
            {
                Dictionary<Guid, String> reportTemplateList
                    = DocTypeFieldCollection.GetReportTemplatesByDocTypeField((Guid) EditField.Id);
                if (reportTemplateList.Count > 0)
                {
                    labelError.Text = GetLocalResourceObject("SR_ReportTemplatesUsingField").ToString() + "<br />";
                    foreach (KeyValuePair<Guid, String> report in reportTemplateList)
                    {
                        labelError.Text += report.Value + "<br />";
                    }
                    panelError.Visible = true;
                    return false;
                }
            }

            // The control values are written to EditField only after every check passes.
            SetFieldFromControls();
            return true;
        }

        /// <summary>
        /// Switching the data source clears and rebuilds the table list, then the column list for
        /// the first table. If loading fails, the handler ends quietly with whatever items were
        /// already added.
        /// </summary>
        protected void uxExternalDataSourceList_SelectedIndexChanged(object sender, EventArgs e)
        {
            Guid dataSourceId = new Guid(uxExternalDataSourceList.SelectedValue);
            uxExternalTableList.Items.Clear();
            try
            {
                CreateTableList(dataSourceId);
                uxExternalColumnList.Items.Clear();
                if (uxExternalTableList.Items.Count > 0)
                {
                    CreateColumnList(dataSourceId, uxExternalTableList.Items[0].Value);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The column list is rebuilt for the chosen table. Failures inside CreateColumnList leave
        /// it empty.
        /// </summary>
        protected void uxExternalTableList_SelectedIndexChanged(object sender, EventArgs e)
        {
            uxExternalColumnList.Items.Clear();
            CreateColumnList(new Guid(uxExternalDataSourceList.SelectedValue), uxExternalTableList.SelectedValue);
        }

        protected void uxExternalColumnList_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Loads the data source record and reads its table metadata over ODBC with the stored DSN,
        /// user, password and bracket setting. Each table is appended as FormatTableIdentifier
        /// gives it, and that text is what CreateColumnList later receives as tableName. Exceptions
        /// go to the caller, and OnLoad's catch turns them into the data source error.
        /// </summary>
        protected void CreateTableList(Guid dataSourceId)
        {
            ExternalDataSource ds = new ExternalDataSource();
            ds.LoadByPrimaryKey(dataSourceId);
            OdbcDataSource odbc = new OdbcDataSource(ds.OdbcDsn, ds.OdbcUsername, ds.OdbcPassword, ds.UseBracketedConnectionString.Value);
            OdbcDataSourceCommand cmd = odbc.CreateOdbcDataSourceCommand();
            List<TableInfo> tables = cmd.GetTables();
            foreach (TableInfo t in tables)
            {
                uxExternalTableList.Items.Add(cmd.FormatTableIdentifier(t));
            }
        }

        /// <summary>
        /// Appends the columns of tableName to uxExternalColumnList. An empty table name, or any
        /// failure while reading, adds no items.
        /// </summary>
        protected void CreateColumnList(Guid dataSourceId, string tableName)
        {
            List<ColumnInfo> columns = new List<ColumnInfo>();
            if (!string.IsNullOrEmpty(tableName))
            {
                try
                {
                    ExternalDataSource ds = new ExternalDataSource();
                    ds.LoadByPrimaryKey(dataSourceId);
                    OdbcDataSource odbc = new OdbcDataSource(ds.OdbcDsn, ds.OdbcUsername, ds.OdbcPassword, ds.UseBracketedConnectionString.Value);
                    OdbcDataSourceCommand cmd = odbc.CreateOdbcDataSourceCommand();
                    columns = cmd.GetColumns(tableName);
                }
                catch (Exception)
                {
                }
            }
            foreach (ColumnInfo c in columns)
            {
                uxExternalColumnList.Items.Add(new ListItem(c.Column));
            }
        }
    }
}
