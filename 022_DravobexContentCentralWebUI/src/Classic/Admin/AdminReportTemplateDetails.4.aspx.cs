/*
 * Turns the posted filter editor form into the report filter held in _reportFilter, then stores
 * that filter in the _reportFilters list and returns to the report view. ApplyFilter branches on
 * the filter type: it reads the selected list value, copies each posted match type and match value
 * onto the filter's FieldMatch entries, and builds a readable Details string. Match rows are found
 * by pairing posted form keys with controls whose ids join a prefix and the match Guid in "N"
 * form. Those controls must already be in the panel when ApplyFilter runs, so
 * ShowAnyDocTypeFieldMatchControls and RenderDocTypeFieldMatchControlsInContainer rebuild the doc
 * type field rows from _reportFilter.DocTypeFieldMatches, and the add and remove helpers change
 * that same list.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    using Dravobex.ContentCentral.BusinessObjects;
    using static Dravobex.ContentCentral.BusinessObjects.ReportTemplate;
    using Infragistics.Web.UI.EditorControls;
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using WebUI.Admin;

    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        #region Members


        #endregion

        #region Constants






        #endregion


        #region viewReport


        // Doc. Type

        // System Field Filter

        // Dynamic Doc. Specific

        // Approval Processes


        // Work Queues

        // Errors

        #endregion

        
        // ************************************************************************
        // Filters

        /// <summary>
        /// When a filter is applied, the filter's controls are evaluated and then bound to the ReportFilter
        /// </summary>
        protected void ApplyFilter()
        {
            // Starts false and is set to true as soon as any match value is found missing,
            // including a date left at year 1. A true value at the end shows the missing-value
            // error and keeps the filter out of _reportFilters.
            Boolean isValid = false;

            // Each case reads its own selection list and match panel. A filter type with no case
            // leaves _reportFilter unchanged but is still saved, because isValid stays false.
            switch (_reportFilter.Type)
            {
                case ReportFilterType.Catalog:
                    // SelectedValue must be a Guid string, or the Guid constructor throws a
                    // FormatException. Details is set only when the catalog loads, so a failed
                    // load keeps any earlier Details text.
                    _reportFilter.CatalogId = new Guid(listFilterCatalogs.SelectedValue);
                    Catalog filterCatalog = new Catalog();
                    if (filterCatalog.LoadByPrimaryKey(_reportFilter.CatalogId))
                    {
                        _reportFilter.Details = filterCatalog.Name;
                    }
                    break;
                case ReportFilterType.DocType:
                    // The Details text comes from GetCatalogDocTypeDetails rather than a loaded
                    // name. It is set only when the doc type record exists.
                    _reportFilter.DocTypeId = new Guid(listFilterDocTypes.SelectedValue);
                    DocType filterDocType = new DocType();
                    if (filterDocType.LoadByPrimaryKey(_reportFilter.DocTypeId))
                    {
                        _reportFilter.Details = GetCatalogDocTypeDetails(_reportFilter.DocTypeId);
                    }
                    break;
                case ReportFilterType.DocTypeField:
                    // Match values are read only if the field record loads, because its data type
                    // decides how each posted match type is parsed and how the input control is
                    // read.
                    _reportFilter.DocTypeFieldId = new Guid(listFilterDocTypeFields.SelectedValue);
                    DocTypeField filterDocTypeField = new DocTypeField();
                    if (filterDocTypeField.LoadByPrimaryKey(_reportFilter.DocTypeFieldId))
                    {
                        // The data type is stored before the form loop so the switch below can use
                        // it to choose the match type enum.
                        _reportFilter.DocTypeFieldType = filterDocTypeField.DataTypeEnum;

                        // Goes through every posted key. Only the match type selectors carry
                        // dtfMatchTypePrefix, and each key ends in the Guid of the FieldMatch it
                        // belongs to.
                        foreach (String formKeys in base.Request.Form)
                        {
                            if (formKeys.StartsWith(dtfMatchTypePrefix))
                            {
                                // The text after the prefix must parse as a Guid. Keys whose Guid
                                // has no entry in DocTypeFieldMatches are skipped by the null
                                // check below.
                                Guid docTypefieldMatchId = new Guid(formKeys.Substring(dtfMatchTypePrefix.Length));
                                FieldMatch docTypeFieldMatch = _reportFilter.DocTypeFieldMatches.Find(FindFieldMatchByIdPredicate(docTypefieldMatchId));

                                if (docTypeFieldMatch != null)
                                {
                                    // The posted value must be a name or number of the matching
                                    // enum, or Enum.Parse throws. Any other data type leaves all
                                    // three match types unchanged, but the value inputs are still
                                    // read.
                                    switch (_reportFilter.DocTypeFieldType)
                                    {
                                        case DocTypeFieldDataType.Text:
                                            docTypeFieldMatch.TextMatchType = (ReportFilterTextMatchType)Enum.Parse(typeof(ReportFilterTextMatchType), base.Request.Form[formKeys]);
                                            break;
                                        case DocTypeFieldDataType.Numeric:
                                            docTypeFieldMatch.NumericMatchType = (ReportFilterNumericMatchType)Enum.Parse(typeof(ReportFilterNumericMatchType), base.Request.Form[formKeys]);
                                            break;
                                        case DocTypeFieldDataType.Date:
                                            docTypeFieldMatch.DateMatchType = (ReportFilterDateMatchType)Enum.Parse(typeof(ReportFilterDateMatchType), base.Request.Form[formKeys]);
                                            break;
                                    }

                                    // The first value input shares the match Guid under
                                    // dtfMatchInputPrefix. If the control was not rebuilt in
                                    // panelDocTypeFieldMatches, or the match type takes no user
                                    // value, Value is left as it was.
                                    WebControl docTypefieldMatchInput = panelDocTypeFieldMatches.FindControl(dtfMatchInputPrefix + docTypefieldMatchId.ToString("N")) as WebControl;
                                    if (docTypefieldMatchInput != null && docTypeFieldMatch.AcceptsUserValue)
                                    {
                                        // Relative date matches use a numeric editor, and any
                                        // count below 1 is raised to 1 in both the editor and the
                                        // stored value. For example, a posted 0 is saved as "1"
                                        // and shown as 1 when the page is drawn again.
                                        if (docTypeFieldMatch.DateTypeUsesNumericInput)
                                        {
                                            WebNumericEditor docTypefieldMatchNumericInput = docTypefieldMatchInput as WebNumericEditor;
                                            if (docTypefieldMatchNumericInput.ValueInt < 1)
                                            {
                                                docTypefieldMatchNumericInput.ValueInt = 1;
                                            }
                                            docTypeFieldMatch.Value = docTypefieldMatchNumericInput.ValueInt.ToString();
                                        }
                                        else
                                        {
                                            // Other inputs are read through the field's own
                                            // WebControl wrapper, so the control type follows the
                                            // field definition. Dates are stored as "yyyy-MM-dd",
                                            // for example "2024-03-05", and text is stored exactly
                                            // as entered.
                                            filterDocTypeField.WebControl.SetControl(docTypefieldMatchInput);

                                            if (_reportFilter.DocTypeFieldType == DocTypeFieldDataType.Date)
                                            {
                                                docTypeFieldMatch.Value = filterDocTypeField.WebControl.Date.ToString("yyyy-MM-dd");
                                            }
                                            else
                                            {
                                                docTypeFieldMatch.Value = filterDocTypeField.WebControl.Text;
                                            }
                                        }

                                        // we need to make sure that the date is not 12:00AM on 01/01/0001
                                        if (String.IsNullOrEmpty(docTypeFieldMatch.Value) ||
                                            (docTypeFieldMatch.AcceptsUserValue &&
                                             !(docTypeFieldMatch.DateTypeUsesNumericInput ||
                                               _reportFilter.DocTypeFieldType != DocTypeFieldDataType.Date ||
                                               (_reportFilter.DocTypeFieldType == DocTypeFieldDataType.Date && filterDocTypeField.WebControl.Date.Year != 1))))
                                        {
                                            // Because this block runs only when AcceptsUserValue
                                            // holds, the test passes in two cases. The first is an
                                            // empty Value. The second is a Date field without
                                            // numeric input whose editor date has year 1, which is
                                            // stored as "0001-01-01" and counts as missing.
                                            isValid = true;
                                        }
                                    }

                                    // The second input, under dtfMatchInput2Prefix, exists only
                                    // for match types that take two values, and it fills Value2
                                    // through the same steps as Value. A missing control leaves
                                    // Value2 unchanged.
                                    docTypefieldMatchInput = panelDocTypeFieldMatches.FindControl(dtfMatchInput2Prefix + docTypefieldMatchId.ToString("N")) as WebControl;
                                    if (docTypefieldMatchInput != null && docTypeFieldMatch.AcceptsUserValue)
                                    {
                                        if (docTypeFieldMatch.DateTypeUsesNumericInput)
                                        {
                                            WebNumericEditor docTypefieldMatchNumericInput = docTypefieldMatchInput as WebNumericEditor;
                                            if (docTypefieldMatchNumericInput.ValueInt < 1)
                                            {
                                                docTypefieldMatchNumericInput.ValueInt = 1;
                                            }
                                            docTypeFieldMatch.Value2 = docTypefieldMatchNumericInput.ValueInt.ToString();
                                        }
                                        else
                                        {
                                            filterDocTypeField.WebControl.SetControl(docTypefieldMatchInput);

                                            if (_reportFilter.DocTypeFieldType == DocTypeFieldDataType.Date)
                                            {
                                                docTypeFieldMatch.Value2 = filterDocTypeField.WebControl.Date.ToString("yyyy-MM-dd");
                                            }
                                            else
                                            {
                                                docTypeFieldMatch.Value2 = filterDocTypeField.WebControl.Text;
                                            }
                                        }

                                        // we need to make sure that the date is not 12:00AM on 01/01/0001
                                        if (String.IsNullOrEmpty(docTypeFieldMatch.Value2) ||
                                            (docTypeFieldMatch.AcceptsUserValue &&
                                             !(docTypeFieldMatch.DateTypeUsesNumericInput ||
                                               _reportFilter.DocTypeFieldType != DocTypeFieldDataType.Date ||
                                               (_reportFilter.DocTypeFieldType == DocTypeFieldDataType.Date && filterDocTypeField.WebControl.Date.Year != 1))))
                                        {
                                            // Uses the same test as the first input, applied to
                                            // Value2. Either input alone can block saving.
                                            isValid = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Details is set to the field's name even when LoadByPrimaryKey returns false.
                    _reportFilter.Details = filterDocTypeField.Name;
                    break;
                case ReportFilterType.SystemField:
                    // The system field key is taken from the list, but the switches below branch
                    // on _reportFilter.SystemFieldType, so the type must already match the chosen
                    // key.
                    _reportFilter.SystemFieldKey = listFilterSystemFields.SelectedValue;
                    // Follows the doc type field flow, but each editor is cast to its own
                    // Infragistics type by data type instead of going through a field wrapper.
                    foreach (String formKeys in base.Request.Form)
                    {
                        if (formKeys.StartsWith(sfMatchTypePrefix))
                        {
                            Guid systemFieldMatchId = new Guid(formKeys.Substring(sfMatchTypePrefix.Length));
                            FieldMatch systemFieldMatch = _reportFilter.SystemFieldMatches.Find(FindFieldMatchByIdPredicate(systemFieldMatchId));

                            if (systemFieldMatch != null)
                            {
                                switch (_reportFilter.SystemFieldType)
                                {
                                    case SystemFieldDataType.Text:
                                        systemFieldMatch.TextMatchType = (ReportFilterTextMatchType)Enum.Parse(typeof(ReportFilterTextMatchType), base.Request.Form[formKeys]);
                                        break;
                                    case SystemFieldDataType.Numeric:
                                        systemFieldMatch.NumericMatchType = (ReportFilterNumericMatchType)Enum.Parse(typeof(ReportFilterNumericMatchType), base.Request.Form[formKeys]);
                                        break;
                                    case SystemFieldDataType.Date:
                                        systemFieldMatch.DateMatchType = (ReportFilterDateMatchType)Enum.Parse(typeof(ReportFilterDateMatchType), base.Request.Form[formKeys]);
                                        break;
                                }

                                // Only the first input is gated on AcceptsUserValue. The second
                                // input below is read whenever its control exists.
                                WebControl systemFieldMatchInput = panelSystemFieldMatches.FindControl(sfMatchInputPrefix + systemFieldMatchId.ToString("N")) as WebControl;
                                if (systemFieldMatchInput != null && systemFieldMatch.AcceptsUserValue)
                                {
                                    bool isDateEmpty = false;  // This is to prevent valid filter. Example: if date time editor's date is 1/1/1 12:00 AM

                                    if (systemFieldMatch.DateTypeUsesNumericInput)
                                    {
                                        WebNumericEditor systemFieldMatchNumericInput = systemFieldMatchInput as WebNumericEditor;
                                        // Numeric inputs for system fields are read as decimals
                                        // and are not clamped, unlike the doc type field branch. A
                                        // 0 therefore stays "0", which is not empty and passes the
                                        // check below.
                                        systemFieldMatch.Value = systemFieldMatchNumericInput.ValueDecimal.ToString();
                                    }
                                    else
                                    {
                                        switch (_reportFilter.SystemFieldType)
                                        {
                                            case SystemFieldDataType.Text:
                                                WebTextEditor systemFieldMatchTextEditor = systemFieldMatchInput as WebTextEditor;
                                                systemFieldMatch.Value = systemFieldMatchTextEditor.Text;
                                                break;
                                            case SystemFieldDataType.Numeric:
                                                WebNumericEditor systemFieldMatchNumericEditor = systemFieldMatchInput as WebNumericEditor;
                                                systemFieldMatch.Value = systemFieldMatchNumericEditor.ValueDecimal.ToString();
                                                break;
                                            case SystemFieldDataType.Date:
                                                WebDateTimeEditor systemFieldMatchDateEditor = systemFieldMatchInput as WebDateTimeEditor;
                                                systemFieldMatch.Value = systemFieldMatchDateEditor.Date.ToString("yyyy-MM-dd");
                                                // The date still produces a non-empty "0001-01-01"
                                                // string, so this flag is what marks an untouched
                                                // editor as missing.
                                                isDateEmpty = systemFieldMatchDateEditor.Date.Year == 1;
                                                break;
                                        }
                                    }

                                    if (String.IsNullOrEmpty(systemFieldMatch.Value) || isDateEmpty)
                                    {
                                        isValid = true;
                                    }
                                }



                                // Value2 follows the same rules as Value, each with its own
                                // isDateEmpty flag.
                                systemFieldMatchInput = panelSystemFieldMatches.FindControl(sfMatchInput2Prefix + systemFieldMatchId.ToString("N")) as WebControl;
                                if (systemFieldMatchInput != null)
                                {
                                    bool isDateEmpty = false;  // This is to prevent valid filter. Example: if date time editor's date is 1/1/1 12:00 AM

                                    if (systemFieldMatch.DateTypeUsesNumericInput)
                                    {
                                        WebNumericEditor systemFieldMatchNumericInput = systemFieldMatchInput as WebNumericEditor;
                                        systemFieldMatch.Value2 = systemFieldMatchNumericInput.ValueDecimal.ToString();
                                    }
                                    else
                                    {
                                        switch (_reportFilter.SystemFieldType)
                                        {
                                            case SystemFieldDataType.Text:
                                                WebTextEditor systemFieldMatchTextEditor = systemFieldMatchInput as WebTextEditor;
                                                systemFieldMatch.Value2 = systemFieldMatchTextEditor.Text;
                                                break;
                                            case SystemFieldDataType.Numeric:
                                                WebNumericEditor systemFieldMatchNumericEditor = systemFieldMatchInput as WebNumericEditor;
                                                systemFieldMatch.Value2 = systemFieldMatchNumericEditor.ValueDecimal.ToString();
                                                break;
                                            case SystemFieldDataType.Date:
                                                WebDateTimeEditor systemFieldMatchDateEditor = systemFieldMatchInput as WebDateTimeEditor;
                                                systemFieldMatch.Value2 = systemFieldMatchDateEditor.Date.ToString("yyyy-MM-dd");
                                                isDateEmpty = systemFieldMatchDateEditor.Date.Year == 1;
                                                break;
                                        }
                                    }

                                    if (String.IsNullOrEmpty(systemFieldMatch.Value2) || isDateEmpty)
                                    {
                                        isValid = true;
                                    }
                                }
                            }
                        }
                    }

                    // The localized name of the selected system field key becomes the filter's
                    // Details text.
                    _reportFilter.Details = ((Enum)_reportFilter.SystemFieldKeyEnum).ToLocalizedString<ReportFilterSystemFieldKeyType>();
                    break;
                case ReportFilterType.ApprovalProcess:
                    // Details keeps its earlier text if the approval process does not load.
                    _reportFilter.ApprovalProcessId = new Guid(listFilterApprovalProcesses.SelectedValue);
                    ApprovalProcess approvalProcess = new ApprovalProcess();
                    if (approvalProcess.LoadByPrimaryKey(_reportFilter.ApprovalProcessId))
                    {
                        _reportFilter.Details = approvalProcess.Name;
                    }
                    break;
                case ReportFilterType.ApprovalProcessTimeframe:
                    // Timeframe matches are always date matches, so the posted match type is
                    // parsed only as ReportFilterDateMatchType.
                    _reportFilter.ApprovalProcessTimeframeKey = listFilterApprovalProcessTimeframes.SelectedValue;
                    foreach (String formKeys in base.Request.Form)
                    {
                        if (formKeys.StartsWith(aptfMatchTypePrefix))
                        {
                            Guid approvalProcessTimeframeMatchId = new Guid(formKeys.Substring(aptfMatchTypePrefix.Length));
                            FieldMatch approvalProcessTimeframeMatch = _reportFilter.ApprovalProcessTimeframeMatches.Find(FindFieldMatchByIdPredicate(approvalProcessTimeframeMatchId));

                            if (approvalProcessTimeframeMatch != null)
                            {
                                approvalProcessTimeframeMatch.DateMatchType = (ReportFilterDateMatchType)Enum.Parse(typeof(ReportFilterDateMatchType), base.Request.Form[formKeys]);

                                WebControl approvalProcessTimeframeMatchInput = panelApprovalProcessTimeframeMatches.FindControl(aptfMatchInputPrefix + approvalProcessTimeframeMatchId.ToString("N")) as WebControl;
                                if (approvalProcessTimeframeMatchInput != null && approvalProcessTimeframeMatch.AcceptsUserValue)
                                {
                                    bool isDateEmpty = false;

                                    // A timeframe match takes either a numeric count read as a
                                    // decimal, or a calendar date stored as "yyyy-MM-dd".
                                    if (approvalProcessTimeframeMatch.DateTypeUsesNumericInput)
                                    {
                                        WebNumericEditor approvalProcessTimeframeMatchNumericInput = approvalProcessTimeframeMatchInput as WebNumericEditor;
                                        approvalProcessTimeframeMatch.Value = approvalProcessTimeframeMatchNumericInput.ValueDecimal.ToString();
                                    }
                                    else
                                    {
                                        WebDateTimeEditor approvalProcessTimeframeMatchDateEditor = approvalProcessTimeframeMatchInput as WebDateTimeEditor;
                                        approvalProcessTimeframeMatch.Value = approvalProcessTimeframeMatchDateEditor.Date.ToString("yyyy-MM-dd");
                                        isDateEmpty = approvalProcessTimeframeMatchDateEditor.Date.Year == 1;
                                    }

                                    // A missing value or a year-1 date sets the missing-value
                                    // flag, as in the other branches.
                                    if (String.IsNullOrEmpty(approvalProcessTimeframeMatch.Value) || isDateEmpty)
                                    {
                                        isValid = true;
                                    }
                                }



                                // The second timeframe input fills Value2. It is read whenever the
                                // control exists, without checking AcceptsUserValue.
                                approvalProcessTimeframeMatchInput = panelApprovalProcessTimeframeMatches.FindControl(aptfMatchInput2Prefix + approvalProcessTimeframeMatchId.ToString("N")) as WebControl;
                                if (approvalProcessTimeframeMatchInput != null)
                                {
                                    bool isDateEmpty= false;

                                    if (approvalProcessTimeframeMatch.DateTypeUsesNumericInput)
                                    {
                                        WebNumericEditor approvalProcessTimeframeMatchNumericInput = approvalProcessTimeframeMatchInput as WebNumericEditor;
                                        approvalProcessTimeframeMatch.Value2 = approvalProcessTimeframeMatchNumericInput.ValueDecimal.ToString();
                                    }
                                    else
                                    {
                                        WebDateTimeEditor approvalProcessTimeframeMatchDateEditor = approvalProcessTimeframeMatchInput as WebDateTimeEditor;
                                        approvalProcessTimeframeMatch.Value2 = approvalProcessTimeframeMatchDateEditor.Date.ToString("yyyy-MM-dd");
                                        isDateEmpty = approvalProcessTimeframeMatchDateEditor.Date.Year == 1;
                                    }

                                    if (String.IsNullOrEmpty(approvalProcessTimeframeMatch.Value2) || isDateEmpty)
                                    {
                                        isValid = true;
                                    }
                                }
                            }
                        }
                    }

                    // Details becomes the localized name of the timeframe key.
                    _reportFilter.Details = ((Enum)_reportFilter.ApprovalProcessTimeframeKeyEnum).ToLocalizedString<ReportFilterApprovalProcessTimeframeKeyType>();
                    break;
                case ReportFilterType.WorkQueueArrival:
                    // Only the ArrivalHour key posts a time match type and reads numeric inputs.
                    // For any other key, Value and Value2 keep whatever they held before, and the
                    // empty checks test those old values.
                    _reportFilter.WorkQueueArrivalKey = listFilterWorkQueueArrivals.SelectedValue;
                    foreach (String formKeys in base.Request.Form)
                    {
                        if (formKeys.StartsWith(wqaMatchTypePrefix))
                        {
                            Guid workQueueArrivalMatchId = new Guid(formKeys.Substring(wqaMatchTypePrefix.Length));
                            FieldMatch workQueueArrivalMatch = _reportFilter.WorkQueueArrivalMatches.Find(FindFieldMatchByIdPredicate(workQueueArrivalMatchId));

                            if (workQueueArrivalMatch != null)
                            {
                                // WorkQueueArrivalKeyEnum is read through .Value, so the selected
                                // key must map to an enum member.
                                if (_reportFilter.WorkQueueArrivalKeyEnum.Value == ReportFilterWorkQueueArrivalKeyType.ArrivalHour)
                                {
                                    workQueueArrivalMatch.TimeMatchType = (ReportFilterTimeMatchType)Enum.Parse(typeof(ReportFilterTimeMatchType), base.Request.Form[formKeys]);
                                }

                                WebControl workQueueArrivalMatchInput = panelWorkQueueArrivalMatches.FindControl(wqaMatchInputPrefix + workQueueArrivalMatchId.ToString("N")) as WebControl;
                                if (workQueueArrivalMatchInput != null && workQueueArrivalMatch.AcceptsUserValue)
                                {
                                    if (_reportFilter.WorkQueueArrivalKeyEnum.Value == ReportFilterWorkQueueArrivalKeyType.ArrivalHour)
                                    {
                                        WebNumericEditor workQueueArrivalMatchNumericInput = workQueueArrivalMatchInput as WebNumericEditor;
                                        // Hours are read as whole numbers with ValueInt and stored
                                        // as text, for example 14 becomes "14". There is no
                                        // clamping here.
                                        workQueueArrivalMatch.Value = workQueueArrivalMatchNumericInput.ValueInt.ToString();
                                    }

                                    if (String.IsNullOrEmpty(workQueueArrivalMatch.Value))
                                    {
                                        isValid = true;
                                    }
                                }



                                // Value2 is read whenever its control exists and the key is
                                // ArrivalHour. An empty Value2 blocks the save even when the match
                                // type takes a single value.
                                workQueueArrivalMatchInput = panelWorkQueueArrivalMatches.FindControl(wqaMatchInput2Prefix + workQueueArrivalMatchId.ToString("N")) as WebControl;
                                if (workQueueArrivalMatchInput != null)
                                {
                                    if (_reportFilter.WorkQueueArrivalKeyEnum.Value == ReportFilterWorkQueueArrivalKeyType.ArrivalHour)
                                    {
                                        WebNumericEditor workQueueArrivalMatchNumericInput = workQueueArrivalMatchInput as WebNumericEditor;
                                        workQueueArrivalMatch.Value2 = workQueueArrivalMatchNumericInput.ValueInt.ToString();
                                    }
                                    
                                    if (String.IsNullOrEmpty(workQueueArrivalMatch.Value2))
                                    {
                                        isValid = true;
                                    }
                                }
                            }
                        }
                    }

                    // Details becomes the localized name of the arrival key.
                    _reportFilter.Details = ((Enum)_reportFilter.WorkQueueArrivalKeyEnum).ToLocalizedString<ReportFilterWorkQueueArrivalKeyType>();
                    break;
            }

            // Any missing value keeps the user on the filter view with a localized error, and the
            // filter list is left untouched.
            if (isValid)
            {
                ShowFilterMatchError(GetLocalResourceObject("SR_FieldMatchError_MissingValue").ToString());
            }
            else
            {
                // After a successful apply, the report view is shown before the list is rebound.
                mvMain.SetActiveView(viewReport);

                // A new filter gets a fresh Guid and goes to the end of the list. An existing
                // filter replaces the entry with the same Id at the same position, so the order of
                // filters is kept.
                if (!_reportFilter.IsAdded)
                {
                    _reportFilter.Id = Guid.NewGuid();

                    _reportFilters.Add(_reportFilter);
                }
                else
                {
                    int filterPosition = _reportFilters.IndexOf(_reportFilters.Find(FindReportFilterByIdPredicate(_reportFilter.Id)));
                    _reportFilters.RemoveAt(filterPosition);
                    _reportFilters.Insert(filterPosition, _reportFilter);
                }

                // Rebinds the filter list so the added or changed filter shows in the report view.
                BindFilters();

                // The scroll offset saved in Session is written into the scrollY field, so the
                // report view can reopen at the same position.
                if (Session[Session_ScrollY] != null)
                {
                    this.scrollY.Value = (String)Session[Session_ScrollY];
                }
            }
        }

        /// <summary>
        /// Returns to the report view without applying anything, so _reportFilters is left as it
        /// was, and restores the saved scroll position.
        /// </summary>
        protected void ibCancelFilter_Click(Object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            mvMain.SetActiveView(viewReport);

            if (Session[Session_ScrollY] != null)
            {
                this.scrollY.Value = (String)Session[Session_ScrollY];
            }
        }

        /// <summary>
        /// Works the same way as cancel: it switches back to the report view and restores the
        /// scroll position without applying the filter.
        /// </summary>
        protected void ibBackFilter_Click(Object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            mvMain.SetActiveView(viewReport);

            if (Session[Session_ScrollY] != null)
            {
                this.scrollY.Value = (String)Session[Session_ScrollY];
            }
        }

        /// <summary>
        /// Builds the small "or" label placed between match rows. Its text comes from the page's
        /// local resources.
        /// </summary>
        protected Label RenderFieldMatchOrLabel()
        {
            Label labelOr = new Label();
            labelOr.CssClass = "labelSmall";
            // The label floats left so it sits on the same line as the match inputs.
            labelOr.Style.Add("padding", "3px 5px 0px 5px");
            labelOr.Style.Add("float", "left");
            labelOr.Text = GetLocalResourceObject("SR_MatchInputOr").ToString();

            return labelOr;
        }

        protected void ibAddDocTypeFieldMatchItem_Click(Object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
        }

        /// <summary>
        /// Adds a match with a new Guid to the list. Its controls are drawn the next time
        /// ShowAnyDocTypeFieldMatchControls runs, and that Guid becomes the suffix of its form keys
        /// and control ids.
        /// </summary>
        protected void AddDocTypeFieldMatchItem()
        {
            FieldMatch docTypeFieldMatchDummy = new FieldMatch(Guid.NewGuid());

            _reportFilter.DocTypeFieldMatches.Add(docTypeFieldMatchDummy);
        }

        /// <summary>
        /// The id must parse as a Guid, or the constructor throws. An unknown id does nothing.
        /// </summary>
        protected void RemoveDocTypeFieldMatch(String id)
        {
            Guid itemId = new Guid(id);
            FieldMatch docTypeFieldMatch = _reportFilter.DocTypeFieldMatches.Find(FindFieldMatchByIdPredicate(itemId));
            if (docTypeFieldMatch != null)
            {
                // The match is only flagged, not removed, so it stays in the list, keeps its
                // position and id, and is still counted.
                // RenderDocTypeFieldMatchControlsInContainer hides flagged rows.
                docTypeFieldMatch.IsDeleted = true;
            }
        }

        /// <summary>
        /// Loads the newly selected field and records its data type and id, so later rendering and
        /// ApplyFilter parse match types for that field. If the field does not load, the old type
        /// and id stay.
        /// </summary>
        protected void listFilterDocTypeFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            DocTypeField filterDocTypeField = new DocTypeField();
            if (filterDocTypeField.LoadByPrimaryKey(new Guid(listFilterDocTypeFields.SelectedValue)))
            {
                _reportFilter.DocTypeFieldType = filterDocTypeField.DataTypeEnum;
                _reportFilter.DocTypeFieldId = filterDocTypeField.Id.Value;
            }

            // Outside a filter load, a change of field drops every existing match. Matches loaded
            // with a saved filter are kept.
            if (isDocTypeFilterLoad == false)
            {
                _reportFilter.DocTypeFieldMatches.Clear();
            }
        }

        /// <summary>
        /// Makes the error panel visible and shows the given text. Nothing in this method hides the
        /// panel again.
        /// </summary>
        protected void ShowFilterMatchError(String errorMessage)
        {
            this.panelMatchError.Visible = true;
            this.labelMatchError.Text = errorMessage;
        }

        /// <summary>
        /// Does nothing unless the current filter is a doc type field filter. Otherwise it rebuilds
        /// the match rows from scratch, so the controls that ApplyFilter looks up by id exist on
        /// this request.
        /// </summary>
        protected void ShowAnyDocTypeFieldMatchControls()
        {
            if (_reportFilter != null && _reportFilter.Type == ReportFilterType.DocTypeField)
            {
                // Clearing first prevents the same rows from being added twice when this runs more
                // than once.
                panelDocTypeFieldMatches.Controls.Clear();

                if (_reportFilter.DocTypeFieldMatches.Count > 0)
                {
                    Boolean isFirstMatchInput = true;
                    int count = 1;

                    foreach (FieldMatch docTypeFieldMatch in _reportFilter.DocTypeFieldMatches)
                    {
                        // View state is turned off because the rows are rebuilt from _reportFilter
                        // on each call, not restored by the panel.
                        this.panelDocTypeFieldMatches.EnableViewState = false;
                        // count is compared with the full list count, so the last entry is treated
                        // as the last row even when it is flagged deleted. For example, with three
                        // matches, only the third gets isLastMatchInput set to true.
                        this.panelDocTypeFieldMatches.Controls.Add(RenderDocTypeFieldMatchControlsInContainer(docTypeFieldMatch, isFirstMatchInput, count == _reportFilter.DocTypeFieldMatches.Count));
                        isFirstMatchInput = false;
                        count++;
                    }
                }
                else
                {
                    // An empty list gets one new match, so the user always sees at least one row
                    // to fill in. The new match is also added to the filter, so ApplyFilter can
                    // find it by id.
                    FieldMatch docTypeFieldMatchDummy = new FieldMatch(Guid.NewGuid());
                    _reportFilter.DocTypeFieldMatches.Add(docTypeFieldMatchDummy);

                    panelDocTypeFieldMatches.EnableViewState = false;
                    panelDocTypeFieldMatches.Controls.Add(RenderDocTypeFieldMatchControlsInContainer(docTypeFieldMatchDummy, true, true));
                }
            }
        }

        /// <summary>
        /// Builds one match row: a remove control, a label, the match type list, the value inputs,
        /// and an "or" label when more rows follow.
        /// </summary>
        protected HtmlGenericControl RenderDocTypeFieldMatchControlsInContainer(FieldMatch docTypeFieldMatch, Boolean isFirstMatchInput, Boolean isLastMatchInput)
        {
            HtmlGenericControl div = new HtmlGenericControl("div");

            // The condition reduces to "not the first row, or more than one match". A lone match
            // therefore has no remove control, while every row of a longer list has one.
            if (!isFirstMatchInput || (isFirstMatchInput && _reportFilter.DocTypeFieldMatches.Count > 1))
            {
                div.Controls.Add(RenderRemoveDocTypeFieldMatchItemControl(docTypeFieldMatch));
            }
            div.Controls.Add(RenderDocTypeFieldMatchValueLabel(isFirstMatchInput));
            div.Controls.Add(RenderDocTypeFieldMatchTypeList(docTypeFieldMatch, isFirstMatchInput));
            div.Controls.Add(RenderDocTypeFieldMatchValueInputs(docTypeFieldMatch, isFirstMatchInput));

            div.Style.Add("height", "30px");
            div.Style.Add("clear", "both");
            div.Style.Add("vertical-align", "top");

            // With three matches, rows one and two end with "or" and row three does not.
            if (_reportFilter.DocTypeFieldMatches.Count > 1 && !isLastMatchInput)
            {
                div.Controls.Add(RenderFieldMatchOrLabel());
            }

            // Deleted matches are still built so the list and its ids stay in step, but a row with
            // Visible set to false is not rendered to the page.
            if (docTypeFieldMatch.IsDeleted)
            {
                div.Visible = false;
            }

            return div;
        }
    }
}
