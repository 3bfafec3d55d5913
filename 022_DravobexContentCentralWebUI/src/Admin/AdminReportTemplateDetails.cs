/*
 * Edits one filter of a report template on an admin page. It picks a filter type, fills the view
 * for that type, reads the posted match values back into the filter being edited, and then adds
 * that filter to the filter list or replaces its entry there. All methods share the filter being
 * edited (_reportFilter) and the list it joins (_reportFilters). Two session keys carry the last
 * chosen filter type and the page scroll position between postbacks. ibAddFilter_Click must run
 * first to create the filter and show the filter view. ApplyFilter then either returns with an
 * error, leaving the filter view open, or goes back to the report view with the list rebound.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;
using Infragistics.Web.UI.EditorControls;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        /// <summary>
        /// Runs on a postback from the type dropdown, and ibAddFilter_Click also calls it directly
        /// with null arguments, so the body must never use sender or e. For DocTypeField,
        /// SystemField, ApprovalProcess, ApprovalProcessTimeframe and WorkQueueArrival, an empty
        /// fill sets the type back to Catalog. For Catalog, DocType and PacketTemplate it keeps the
        /// chosen type. In every case the view of the chosen type is shown, even when an error is
        /// displayed.
        /// </summary>
        protected void listFilterType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Enum.Parse throws if the selected value is neither a name nor a number of
            // ReportFilterType, so the dropdown values must match the enum.
            _reportFilter.Type = (ReportTemplate.ReportFilterType)Enum.Parse(typeof(ReportTemplate.ReportFilterType), listFilterType.SelectedValue);

            // The reset runs before any fill or error message, so whatever the switch below shows
            // is what stays on the panel.
            ResetPanelFilter();
            // Set only by the DocType case. It stays false for every other type.
            Boolean foundCatalogFilter = false;

            switch (_reportFilter.Type)
            {
                case ReportTemplate.ReportFilterType.Catalog:
                    // A Catalog filter needs no earlier filter. Only an empty catalog list
                    // produces an error here.
                    if (!FillFilterCatalogs()) { ShowFilterError(GetLocalResourceObject("SR_NoAvailableCatalogs").ToString()); };
                    mvFilter.SetActiveView(viewFilterTypeCatalog);
                    break;
                case ReportTemplate.ReportFilterType.DocType:
                    // A DocType filter needs a Catalog filter already in _reportFilters. The scan
                    // stops at the first one. With an empty list, or a list without a Catalog
                    // filter, it shows SR_NoCatalogFilter and skips FillFilterDocTypes.
                    foreach (ReportFilter rf in _reportFilters)
                        if (rf.Type == ReportTemplate.ReportFilterType.Catalog)
                        {
                            foundCatalogFilter = true;
                            break;
                        }
                    if (!foundCatalogFilter) { ShowFilterError(GetLocalResourceObject("SR_NoCatalogFilter").ToString()); }
                    else if (!FillFilterDocTypes()) { ShowFilterError(GetLocalResourceObject("SR_NoAvailableDocTypes").ToString()); }
                    mvFilter.SetActiveView(viewFilterTypeDocType);
                    break;
                case ReportTemplate.ReportFilterType.DocTypeField:
                    // If no fields are available, the filter type goes back to Catalog while the
                    // DocTypeField view still opens. The same happens in the next four cases.
                    if (!FillFilterDocTypeFields()) { ShowFilterError(GetLocalResourceObject("SR_NoAvailableDocTypeFields").ToString()); _reportFilter.Type = ReportTemplate.ReportFilterType.Catalog; }
                    mvFilter.SetActiveView(viewFilterTypeDocTypeField);
                    break;
                case ReportTemplate.ReportFilterType.SystemField:
                    if (!FillFilterSystemFields()) { ShowFilterError(GetLocalResourceObject("SR_NoAvailableSystemFields").ToString()); _reportFilter.Type = ReportTemplate.ReportFilterType.Catalog; }
                    mvFilter.SetActiveView(viewFilterTypeSystemField);
                    break;
                case ReportTemplate.ReportFilterType.ApprovalProcess:
                    if (!FillFilterApprovalProcesses()) { ShowFilterError(GetLocalResourceObject("SR_NoAvailableApprovalProcesses").ToString()); _reportFilter.Type = ReportTemplate.ReportFilterType.Catalog; }
                    mvFilter.SetActiveView(viewFilterTypeApprovalProcess);
                    break;
                case ReportTemplate.ReportFilterType.ApprovalProcessTimeframe:
                    if (!FillFilterApprovalProcessTimeframes()) { ShowFilterError(GetLocalResourceObject("SR_NoAvailableApprovalProcessTimeframes").ToString()); _reportFilter.Type = ReportTemplate.ReportFilterType.Catalog; }
                    mvFilter.SetActiveView(viewFilterTypeApprovalProcessTimeframe);
                    break;
                case ReportTemplate.ReportFilterType.WorkQueueArrival:
                    if (!FillFilterWorkQueueArrival()) { ShowFilterError(GetLocalResourceObject("SR_NoAvailableWorkQueueArrivals").ToString()); _reportFilter.Type = ReportTemplate.ReportFilterType.Catalog; }
                    mvFilter.SetActiveView(viewFilterTypeWorkQueueArrival);
                    break;
                case ReportTemplate.ReportFilterType.PacketTemplate:
                    // When ReportFiltersHaveDocTypeFieldFilter is true and
                    // ReportFiltersHavingPacketTemplateFilterCount is 1 or more, the packet
                    // template list is never filled and the remove-index-fields message is shown
                    // instead.
                    if (ReportFiltersHaveDocTypeFieldFilter && ReportFiltersHavingPacketTemplateFilterCount >= 1) { ShowFilterError(GetLocalResourceObject("SR_NoAvailablePacketTemplatesRemoveIndexFieldsFirst").ToString()); }
                    else if (!FillFilterPacketTemplates()) { ShowFilterError(GetLocalResourceObject("SR_NoAvailablePacketTemplates").ToString()); }
                    mvFilter.SetActiveView(viewFilterTypePacketTemplate);
                    break;
            }

            // HttpSessionState.Add replaces an existing value under the same key. The key always
            // holds the latest choice, and ibAddFilter_Click uses it to preselect the type next
            // time.
            Session.Add(session_reportFilterTypeSelectedValue, listFilterType.SelectedValue);
        }

        /// <summary>
        /// Starts editing a new filter. The steps run in order: save header text, reset the panel,
        /// create the filter, restore the last type, fill the types, run the type handler, switch
        /// views, and remember the scroll position.
        /// </summary>
        protected void ibAddFilter_Click(object sender, ButtonEventArgs e)
        {
            // Runs while the report view's controls are still those of this postback, before the
            // main view switches to the filter editor.
            SaveColumnHeaderText();

            ResetPanelFilter();

            // A fresh filter. ApplyFilter checks IsAdded to decide whether to append it or replace
            // an entry in _reportFilters.
            _reportFilter = new ReportFilter();

            // The last type is reselected only if a list item with that value exists. If the key
            // is missing or no item matches, the dropdown keeps its current selection.
            if (Session[session_reportFilterTypeSelectedValue] != null)
            {
                // The lookup runs against the items present before FillFilterTypes below.
                ListItem listItem = listFilterType.Items.FindByValue((string)Session[session_reportFilterTypeSelectedValue]);
                if (listItem != null) { listFilterType.SelectedValue = (string)Session[session_reportFilterTypeSelectedValue]; }
            }

            FillFilterTypes();

            // Called directly so the view, the fill and any error for the restored type show up at
            // once, without waiting for a dropdown postback.
            listFilterType_SelectedIndexChanged(null, null);

            mvMain.SetActiveView(viewFilter);

            // The scroll position saved here is written back by ApplyFilter, ibCancelFilter_Click
            // and ibBackFilter_Click when the report view returns.
            Session.Add(Session_ScrollY, scrollY.Value);
        }

        protected void ibApplyFilter_Click(object sender, ButtonEventArgs e)
        {
        }

        /// <summary>
        /// Copies the controls of the current filter type into _reportFilter. isError collects
        /// missing values across every posted match. Any error stops the method before the list
        /// changes. The fields already written stay on _reportFilter, and the filter view stays
        /// open.
        /// </summary>
        protected void ApplyFilter()
        {
            // Cleared first so that only a SystemField filter ends up with a key.
            _reportFilter.SystemFieldKey = null;
            // Every match input that lacks a value sets this flag. Nothing resets it, so a single
            // bad match blocks the whole apply.
            Boolean isError = false;

            Catalog catalog;
            DocType docType;
            DocTypeField docTypeField;
            ApprovalProcess approvalProcess;
            PacketTemplate packetTemplate;

            switch (_reportFilter.Type)
            {
                case ReportTemplate.ReportFilterType.Catalog:
                    // new Guid throws FormatException if the selected value is empty or is not a
                    // Guid, so the dropdown must have a selection.
                    _reportFilter.CatalogId = new Guid(listFilterCatalogs.SelectedValue);
                    catalog = new Catalog();
                    // Details changes only when the catalog loads. Otherwise it keeps its previous
                    // text.
                    if (catalog.LoadByPrimaryKey(_reportFilter.CatalogId)) { _reportFilter.Details = catalog.Name; }
                    break;
                case ReportTemplate.ReportFilterType.DocType:
                    _reportFilter.DocTypeId = new Guid(listFilterDocTypes.SelectedValue);
                    docType = new DocType();
                    // Details comes from GetCatalogDocTypeDetails for the id, not from the loaded
                    // doc type's own fields.
                    if (docType.LoadByPrimaryKey(_reportFilter.DocTypeId)) { _reportFilter.Details = GetCatalogDocTypeDetails(_reportFilter.DocTypeId); }
                    break;
                case ReportTemplate.ReportFilterType.DocTypeField:
                    _reportFilter.DocTypeFieldId = new Guid(listFilterDocTypeFields.SelectedValue);
                    docTypeField = new DocTypeField();
                    if (docTypeField.LoadByPrimaryKey(_reportFilter.DocTypeFieldId))
                    {
                        // The field's data type decides which match-type enum the posted values
                        // are parsed into below.
                        _reportFilter.DocTypeFieldType = docTypeField.DataTypeEnum;

                        // save matches

                        foreach (String controlIDKey in Request.Form)
                        {
                            // Match-type dropdowns post under this fixed prefix, with the match id
                            // as the suffix. Any other form key is ignored.
                            if (controlIDKey.StartsWith("master$content$dtfMatchType_"))
                            {
                                // The text after the prefix must be a Guid string accepted by the
                                // Guid constructor. Otherwise this throws FormatException.
                                Guid fieldMatchId = new Guid(controlIDKey.Substring("master$content$dtfMatchType_".Length));
                                // Posted ids that are not in the filter's DocTypeFieldMatches list
                                // are skipped.
                                FieldMatch fieldMatch = _reportFilter.DocTypeFieldMatches.Find(FindFieldMatchByIdPredicate(fieldMatchId));

                                if (fieldMatch != null)
                                {
                                    // Data types other than Text, Numeric and Date leave every
                                    // match type unchanged.
                                    switch (_reportFilter.DocTypeFieldType)
                                    {
                                        case DocTypeFieldDataType.Text:
                                            fieldMatch.TextMatchType = (ReportTemplate.ReportFilterTextMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterTextMatchType), Request.Form[controlIDKey]);
                                            break;
                                        case DocTypeFieldDataType.Numeric:
                                            fieldMatch.NumericMatchType = (ReportTemplate.ReportFilterNumericMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterNumericMatchType), Request.Form[controlIDKey]);
                                            break;
                                        case DocTypeFieldDataType.Date:
                                            fieldMatch.DateMatchType = (ReportTemplate.ReportFilterDateMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterDateMatchType), Request.Form[controlIDKey]);
                                            break;
                                    }

                                    // Input controls are found by prefix plus the match Guid in
                                    // "N" format, which is 32 hex digits without hyphens. Their
                                    // IDs must be built the same way.
                                    WebControl webControl = panelDocTypeFieldMatches.FindControl(dtfMatchInputPrefix + fieldMatchId.ToString("N")) as WebControl;

                                    // first text entry
                                    if (webControl != null && fieldMatch.AcceptsUserValue)
                                    {
                                        // Date matches that use a number, not a calendar date,
                                        // read a numeric editor. Values below 1 are raised to 1 in
                                        // both the control and the stored value, so 0 or -3
                                        // becomes "1".
                                        if (fieldMatch.DateTypeUsesNumericInput)
                                        {
                                            WebNumericEditor webNumericEditor = webControl as WebNumericEditor;

                                            if (webNumericEditor.ValueInt < 1) { webNumericEditor.ValueInt = 1; }

                                            fieldMatch.Value = webNumericEditor.ValueInt.ToString();
                                        }
                                        else
                                        {
                                            // SetControl points the field's WebControl wrapper at
                                            // the found input, so its Date and Text properties
                                            // read that control.
                                            docTypeField.WebControl.SetControl(webControl);

                                            if (_reportFilter.DocTypeFieldType == DocTypeFieldDataType.Date)
                                            {
                                                // Dates are stored as a four-digit year, a dash, a
                                                // two-digit month, a dash and a two-digit day.
                                                fieldMatch.Value = docTypeField.WebControl.Date.ToString("yyyy-MM-dd");
                                            }
                                            else
                                            {
                                                fieldMatch.Value = docTypeField.WebControl.Text;
                                            }
                                        }

                                        // An empty value is a missing input. For calendar dates,
                                        // year 1 (DateTime's minimum year) also counts as missing.
                                        if (String.IsNullOrEmpty(fieldMatch.Value))
                                        {
                                            // found it
                                            isError = true;
                                        }
                                        else if (fieldMatch.AcceptsUserValue && !fieldMatch.DateTypeUsesNumericInput && _reportFilter.DocTypeFieldType == DocTypeFieldDataType.Date)
                                        {
                                            // check for year 1
                                            if (docTypeField.WebControl.Date.Year == 1)
                                            {
                                                // found it
                                                isError = true;
                                            }
                                        }
                                    }

                                    // second text entry (for "between" types)
                                    webControl = panelDocTypeFieldMatches.FindControl(dtfMatchInput2Prefix + fieldMatchId.ToString("N")) as WebControl;

                                    // The second input exists only for match types that take a
                                    // range. It is read the same way as the first one and fills
                                    // Value2.
                                    if (webControl != null && fieldMatch.AcceptsUserValue)
                                    {
                                        if (fieldMatch.DateTypeUsesNumericInput)
                                        {
                                            WebNumericEditor webNumericEditor = webControl as WebNumericEditor;

                                            // Same clamp as the first input: a count below 1
                                            // becomes 1.
                                            if (webNumericEditor.ValueInt < 1) { webNumericEditor.ValueInt = 1; }

                                            fieldMatch.Value2 = webNumericEditor.ValueInt.ToString();
                                        }
                                        else
                                        {
                                            docTypeField.WebControl.SetControl(webControl);

                                            if (_reportFilter.DocTypeFieldType == DocTypeFieldDataType.Date)
                                            {
                                                fieldMatch.Value2 = docTypeField.WebControl.Date.ToString("yyyy-MM-dd");
                                            }
                                            else
                                            {
                                                fieldMatch.Value2 = docTypeField.WebControl.Text;
                                            }
                                        }

                                        if (String.IsNullOrEmpty(fieldMatch.Value2))
                                        {
                                            // found it
                                            isError = true;
                                        }
                                        else if (fieldMatch.AcceptsUserValue && !fieldMatch.DateTypeUsesNumericInput && _reportFilter.DocTypeFieldType == DocTypeFieldDataType.Date)
                                        {
                                            // check for year 1
                                            if (docTypeField.WebControl.Date.Year == 1)
                                            {
                                                // found it
                                                isError = true;
                                            }
                                        }
                                    }

                                }
                            }
                        }

                        
                    }

                    // Details takes the field's Name after the load check, whether or not the load
                    // succeeded.
                    _reportFilter.Details = docTypeField.Name;
                    
                    break;
                case ReportTemplate.ReportFilterType.SystemField:
                    // The key comes straight from the dropdown. The switches below branch on
                    // _reportFilter.SystemFieldType as it stands after this assignment.
                    _reportFilter.SystemFieldKey = listFilterSystemFields.SelectedValue;

                    // save matches

                    foreach (String controlIDKey in Request.Form)
                    {
                        // Uses the same scheme as doc type fields, with the "sfMatchType_" prefix
                        // and the SystemFieldMatches list.
                        if (controlIDKey.StartsWith("master$content$sfMatchType_"))
                        {
                            Guid fieldMatchId = new Guid(controlIDKey.Substring("master$content$sfMatchType_".Length));
                            FieldMatch fieldMatch = _reportFilter.SystemFieldMatches.Find(FindFieldMatchByIdPredicate(fieldMatchId));

                            if (fieldMatch != null)
                            {
                                switch (_reportFilter.SystemFieldType)
                                {
                                    case SystemFieldDataType.Text:
                                        fieldMatch.TextMatchType = (ReportTemplate.ReportFilterTextMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterTextMatchType), Request.Form[controlIDKey]);
                                        break;
                                    case SystemFieldDataType.Numeric:
                                        fieldMatch.NumericMatchType = (ReportTemplate.ReportFilterNumericMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterNumericMatchType), Request.Form[controlIDKey]);
                                        break;
                                    case SystemFieldDataType.Date:
                                        fieldMatch.DateMatchType = (ReportTemplate.ReportFilterDateMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterDateMatchType), Request.Form[controlIDKey]);
                                        break;
                                }

                                WebControl webControl = panelSystemFieldMatches.FindControl(sfMatchInputPrefix + fieldMatchId.ToString("N")) as WebControl;

                                // first input control
                                if (webControl != null && fieldMatch.AcceptsUserValue)
                                {
                                    // Declared for each input so a year-1 date on one control does
                                    // not affect the other.
                                    Boolean emptyDate = false;

                                    if (fieldMatch.DateTypeUsesNumericInput)
                                    {
                                        WebNumericEditor webNumericEditor = webControl as WebNumericEditor;

                                        // Unlike doc type fields, the numeric value here is the
                                        // decimal with no lower bound of 1.
                                        fieldMatch.Value = webNumericEditor.ValueDecimal.ToString();
                                    }
                                    else
                                    {
                                        switch (_reportFilter.SystemFieldType)
                                        {
                                            case SystemFieldDataType.Text:
                                                // The editor class depends on the system field's
                                                // type: a text editor for Text, a numeric editor for
                                                // Numeric, and a date-time editor for Date.
                                                WebTextEditor webTextEditor = webControl as WebTextEditor;

                                                fieldMatch.Value = webTextEditor.Text;

                                                break;
                                            case SystemFieldDataType.Numeric:
                                                WebNumericEditor webNumericEditor = webControl as WebNumericEditor;

                                                fieldMatch.Value = webNumericEditor.ValueDecimal.ToString();

                                                break;
                                            case SystemFieldDataType.Date:
                                                WebDateTimeEditor webDateTimeEditor = webControl as WebDateTimeEditor;

                                                fieldMatch.Value = webDateTimeEditor.Date.ToString("yyyy-MM-dd");

                                                // Year 1 means no date was picked. The formatted
                                                // string is not empty, so this flag is what triggers
                                                // the error.
                                                if (webDateTimeEditor.Date.Year == 1) { emptyDate = true; }

                                                break;
                                        }
                                    }

                                    if (String.IsNullOrEmpty(fieldMatch.Value) || emptyDate)
                                    {
                                        // found it
                                        isError = true;
                                    }
                                }

                                // second input control (for "between" types)
                                webControl = panelSystemFieldMatches.FindControl(sfMatchInput2Prefix + fieldMatchId.ToString("N")) as WebControl;

                                // The second input is checked only for existence, not for
                                // AcceptsUserValue. Any range control found is read and validated.
                                if (webControl != null)
                                {
                                    Boolean emptyDate = false;

                                    if (fieldMatch.DateTypeUsesNumericInput)
                                    {
                                        WebNumericEditor webNumericEditor = webControl as WebNumericEditor;

                                        fieldMatch.Value2 = webNumericEditor.ValueDecimal.ToString();
                                    }
                                    else
                                    {
                                        switch (_reportFilter.SystemFieldType)
                                        {
                                            case SystemFieldDataType.Text:
                                                WebTextEditor webTextEditor = webControl as WebTextEditor;

                                                fieldMatch.Value2 = webTextEditor.Text;

                                                break;
                                            case SystemFieldDataType.Numeric:
                                                WebNumericEditor webNumericEditor = webControl as WebNumericEditor;

                                                fieldMatch.Value2 = webNumericEditor.ValueDecimal.ToString();

                                                break;
                                            case SystemFieldDataType.Date:
                                                WebDateTimeEditor webDateTimeEditor = webControl as WebDateTimeEditor;

                                                fieldMatch.Value2 = webDateTimeEditor.Date.ToString("yyyy-MM-dd");

                                                if (webDateTimeEditor.Date.Year == 1) { emptyDate = true; }

                                                break;
                                        }
                                    }

                                    if (String.IsNullOrEmpty(fieldMatch.Value2) || emptyDate)
                                    {
                                        // found it
                                        isError = true;
                                    }
                                }
                            }
                        }
                    }

                    // Details shows the localized name of the chosen system field key.
                    _reportFilter.Details = _reportFilter.SystemFieldKeyEnum.ToLocalizedString<ReportTemplate.ReportFilterSystemFieldKeyType>();

                    break;
                case ReportTemplate.ReportFilterType.ApprovalProcess:
                    _reportFilter.ApprovalProcessId = new Guid(listFilterApprovalProcesses.SelectedValue);
                    approvalProcess = new ApprovalProcess();
                    if (approvalProcess.LoadByPrimaryKey(_reportFilter.ApprovalProcessId)) { _reportFilter.Details = approvalProcess.Name; }
                    break;
                case ReportTemplate.ReportFilterType.ApprovalProcessTimeframe:
                    // Timeframe filters store the dropdown key and then read date-type matches
                    // posted under the "aptfMatchType_" prefix.
                    _reportFilter.ApprovalProcessTimeframeKey = listFilterApprovalProcessTimeframes.SelectedValue;

                    // save matches

                    foreach (String controlIDKey in Request.Form)
                    {
                        if (controlIDKey.StartsWith("master$content$aptfMatchType_"))
                        {
                            Guid fieldMatchId = new Guid(controlIDKey.Substring("master$content$aptfMatchType_".Length));
                            FieldMatch fieldMatch = _reportFilter.ApprovalProcessTimeframeMatches.Find(FindFieldMatchByIdPredicate(fieldMatchId));

                            if (fieldMatch != null)
                            {
                                // Timeframe matches always use date match types, whatever the key.
                                fieldMatch.DateMatchType = (ReportTemplate.ReportFilterDateMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterDateMatchType), Request.Form[controlIDKey]);

                                WebControl webControl = panelApprovalProcessTimeframeMatches.FindControl(aptfMatchInputPrefix + fieldMatchId.ToString("N")) as WebControl;

                                // first input control
                                if (webControl != null && fieldMatch.AcceptsUserValue)
                                {
                                    Boolean emptyDate = false;

                                    // A numeric input stores a decimal count. Otherwise a date
                                    // editor is read, and year 1 counts as empty.
                                    if (fieldMatch.DateTypeUsesNumericInput)
                                    {
                                        WebNumericEditor webNumericEditor = webControl as WebNumericEditor;

                                        fieldMatch.Value = webNumericEditor.ValueDecimal.ToString();
                                    }
                                    else
                                    {
                                        WebDateTimeEditor webDateTimeEditor = webControl as WebDateTimeEditor;

                                        fieldMatch.Value = webDateTimeEditor.Date.ToString("yyyy-MM-dd");

                                        if (webDateTimeEditor.Date.Year == 1) { emptyDate = true; }
                                    }

                                    if (String.IsNullOrEmpty(fieldMatch.Value) || emptyDate)
                                    {
                                        // found it
                                        isError = true;
                                    }
                                }

                                // second input control (for "between" types)
                                webControl = panelApprovalProcessTimeframeMatches.FindControl(aptfMatchInput2Prefix + fieldMatchId.ToString("N")) as WebControl;

                                // As with system fields, the second input is read whenever it
                                // exists.
                                if (webControl != null)
                                {
                                    Boolean emptyDate = false;

                                    if (fieldMatch.DateTypeUsesNumericInput)
                                    {
                                        WebNumericEditor webNumericEditor = webControl as WebNumericEditor;

                                        fieldMatch.Value2 = webNumericEditor.ValueDecimal.ToString();
                                    }
                                    else
                                    {
                                        WebDateTimeEditor webDateTimeEditor = webControl as WebDateTimeEditor;

                                        fieldMatch.Value2 = webDateTimeEditor.Date.ToString("yyyy-MM-dd");

                                        if (webDateTimeEditor.Date.Year == 1) { emptyDate = true; }
                                    }

                                    if (String.IsNullOrEmpty(fieldMatch.Value2) || emptyDate)
                                    {
                                        // found it
                                        isError = true;
                                    }
                                }
                            }
                        }
                    }

                    // Details shows the localized name of the chosen timeframe key.
                    _reportFilter.Details = _reportFilter.ApprovalProcessTimeframeKeyEnum.ToLocalizedString<ReportTemplate.ReportFilterApprovalProcessTimeframeKeyType>();

                    break;
                case ReportTemplate.ReportFilterType.WorkQueueArrival:
                    // Work queue arrival filters store the key and read matches posted under the
                    // "wqaMatchType_" prefix.
                    _reportFilter.WorkQueueArrivalKey = listFilterWorkQueueArrivals.SelectedValue;

                    // save matches

                    foreach (String controlIDKey in Request.Form)
                    {
                        if (controlIDKey.StartsWith("master$content$wqaMatchType_"))
                        {
                            Guid fieldMatchId = new Guid(controlIDKey.Substring("master$content$wqaMatchType_".Length));
                            FieldMatch fieldMatch = _reportFilter.WorkQueueArrivalMatches.Find(FindFieldMatchByIdPredicate(fieldMatchId));

                            if (fieldMatch != null)
                            {
                                // Only ArrivalHour is handled. For any other key, the match type
                                // and values stay as they were, so the empty-value checks below
                                // see whatever Value and Value2 already held.
                                switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
                                {
                                    case ReportTemplate.ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
                                        fieldMatch.TimeMatchType = (ReportTemplate.ReportFilterTimeMatchType)Enum.Parse(typeof(ReportTemplate.ReportFilterTimeMatchType), Request.Form[controlIDKey]);
                                        break;
                                }

                                WebControl webControl = panelWorkQueueArrivalMatches.FindControl(wqaMatchInputPrefix + fieldMatchId.ToString("N")) as WebControl;

                                // first input control
                                if (webControl != null && fieldMatch.AcceptsUserValue)
                                {
                                    switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
                                    {
                                        case ReportTemplate.ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
                                            WebNumericEditor webNumericEditor = webControl as WebNumericEditor;

                                            // The arrival hour is stored as an integer string,
                                            // with no clamp.
                                            fieldMatch.Value = webNumericEditor.ValueInt.ToString();
                                            break;
                                    }

                                    if (String.IsNullOrEmpty(fieldMatch.Value))
                                    {
                                        // found it
                                        isError = true;
                                    }
                                }

                                // second input control (for "between" types)
                                webControl = panelWorkQueueArrivalMatches.FindControl(wqaMatchInput2Prefix + fieldMatchId.ToString("N")) as WebControl;

                                if (webControl != null)
                                {
                                    switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
                                    {
                                        case ReportTemplate.ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
                                            WebNumericEditor webNumericEditor = webControl as WebNumericEditor;

                                            fieldMatch.Value2 = webNumericEditor.ValueInt.ToString();
                                            break;
                                    }

                                    if (String.IsNullOrEmpty(fieldMatch.Value2))
                                    {
                                        // found it
                                        isError = true;
                                    }
                                }
                            }
                        }
                    }

                    // Details shows the localized name of the chosen arrival key.
                    _reportFilter.Details = _reportFilter.WorkQueueArrivalKeyEnum.ToLocalizedString<ReportTemplate.ReportFilterWorkQueueArrivalKeyType>();

                    break;
                case ReportTemplate.ReportFilterType.PacketTemplate:
                    // Packet template filters need only the selected id. Details changes only when
                    // the template loads.
                    _reportFilter.PacketTemplateId = new Guid(listFilterPacketTemplates.SelectedValue);
                    packetTemplate = new PacketTemplate();
                    if (packetTemplate.LoadByPrimaryKey(_reportFilter.PacketTemplateId)) { _reportFilter.Details = packetTemplate.Name; }
                    break;
            }

            // Returning here skips the view switch and the list update. The user stays in the
            // filter view with the missing-value message.
            if (isError)
            {
                ShowFilterMatchError(GetLocalResourceObject("SR_FieldMatchError_MissingValue").ToString());
                return;
            }

            mvMain.SetActiveView(viewReport);

            // A filter that is not yet added gets a new Id and is appended to the end of the list.
            if (!_reportFilter.IsAdded)
            {
                // Mark new filter as added
                _reportFilter.Id = Guid.NewGuid();
                _reportFilters.Add(_reportFilter);
            }
            else
            {
                // Update existing filter
                int index = _reportFilters.IndexOf(_reportFilters.Find(FindReportFilterByIdPredicate(_reportFilter.Id)));
                _reportFilters.RemoveAt(index);
                _reportFilters.Insert(index, _reportFilter);
            }

            // The displayed filter list is rebound only after _reportFilters has changed.
            BindFilters();

            // Restores the scroll position saved by ibAddFilter_Click, so the report view reopens
            // where the user left it.
            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (String)Session[Session_ScrollY];
            }
        }

        /// <summary>
        /// Leaves the filter editor without touching _reportFilters. Any new filter that was being
        /// built is simply not added.
        /// </summary>
        protected void ibCancelFilter_Click(object sender, ButtonEventArgs e)
        {
            mvMain.SetActiveView(viewReport);

            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (String)Session[Session_ScrollY];
            }
        }

        /// <summary>
        /// Does the same as cancel: it returns to the report view and restores the saved scroll
        /// position.
        /// </summary>
        protected void ibBackFilter_Click(object sender, ButtonEventArgs e)
        {
            mvMain.SetActiveView(viewReport);

            if (Session[Session_ScrollY] != null)
            {
                scrollY.Value = (String)Session[Session_ScrollY];
            }
        }

        /// <summary>
        /// Builds the small "or" label that floats left between match inputs. Each call returns a
        /// new Label, because one control instance can sit under only one parent.
        /// </summary>
        protected Label RenderFieldMatchOrLabel()
        {
            Label labelMatchOr = new Label();
            labelMatchOr.CssClass = "labelSmall";
            labelMatchOr.Style.Add("padding", "3px 5px 0px 5px");
            labelMatchOr.Style.Add("float", "left");
            labelMatchOr.Text = GetLocalResourceObject("SR_MatchInputOr").ToString();
            return labelMatchOr;
        }

        protected void ibAddDocTypeFieldMatchItem_Click(object sender, ButtonEventArgs e)
        {
        }

        /// <summary>
        /// Appends an empty match with a fresh Guid. That Guid builds the IDs of its input controls
        /// and the form-key suffix that ApplyFilter parses.
        /// </summary>
        protected void AddDocTypeFieldMatchItem()
        {
            FieldMatch newFieldMatch = new FieldMatch(Guid.NewGuid());
            _reportFilter.DocTypeFieldMatches.Add(newFieldMatch);
        }

        /// <summary>
        /// Marks the match as deleted instead of removing it, so the list and ApplyFilter's lookups
        /// by id still find it. An unknown id changes nothing. A malformed id throws
        /// FormatException.
        /// </summary>
        protected void RemoveDocTypeFieldMatch(String id)
        {
            Guid fieldMatchId = new Guid(id);
            FieldMatch fieldMatch = _reportFilter.DocTypeFieldMatches.Find(FindFieldMatchByIdPredicate(fieldMatchId));

            if (fieldMatch != null) { fieldMatch.IsDeleted = true; }
        }

        /// <summary>
        /// Records the chosen field's type and id on the filter. If the field does not load, both
        /// stay as they were.
        /// </summary>
        protected void listFilterDocTypeFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            DocTypeField docTypeField = new DocTypeField();

            if (docTypeField.LoadByPrimaryKey(new Guid(listFilterDocTypeFields.SelectedValue)))
            {
                _reportFilter.DocTypeFieldType = docTypeField.DataTypeEnum;
                // Id is nullable. .Value is read only after a successful load.
                _reportFilter.DocTypeFieldId = docTypeField.Id.Value;
            }

            // this prevents the reset of field matches when the page loads because the doc type field dropdown is populated for the first time
            if (!isDocTypeFilterLoad)
            {
                // Picking a different field makes the old matches meaningless, so they are
                // dropped. The isDocTypeFilterLoad flag skips this while the dropdown is being
                // filled.
                _reportFilter.DocTypeFieldMatches.Clear();
            }
        }

        /// <summary>
        /// Shows errors on the match panel, which is separate from the panel that ShowFilterError
        /// uses for the type-level errors above.
        /// </summary>
        protected void ShowFilterMatchError(String errorMessage)
        {
            panelMatchError.Visible = true;
            labelMatchError.Text = errorMessage;
        }
    }
}
