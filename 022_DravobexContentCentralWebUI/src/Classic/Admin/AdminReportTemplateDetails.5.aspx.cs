using System;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Services;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.ReportTemplate;
using Dravobex.ContentCentral.WebUI.Admin;
using Infragistics.Web.UI.EditorControls;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
	public partial class AdminReportTemplateDetails : AdminBasePage
	{
        #region Fields


        #region FieldMatch Control Identifiers

        // Document Type Field

        // Approval Process Timeframe

        #endregion

        #endregion

        #region Controls

        #region Document Types and Fields



        #endregion

        #region ApprovalProcessTimeframe



        #endregion

        #endregion

        #region UI Events and Helper Functions

        #region Document Types and Fields

        protected DropDownList RenderDocTypeFieldMatchTypeList(FieldMatch docTypeFieldMatch, bool isFirstMatchInput)
        {
            listFilterDocTypeFieldMatch = new DropDownList();

            // View state is off because the selection is restored by hand, from the posted form
            // value on postback or from the saved filter otherwise.
            listFilterDocTypeFieldMatch.EnableViewState = false;

            listFilterDocTypeFieldMatch.CssClass = "dropDown";
            listFilterDocTypeFieldMatch.Style.Add("float", "left");
            listFilterDocTypeFieldMatch.Style.Add("margin-left", "5px");

            // The ID is the prefix plus the match Guid in "N" format (32 hex digits, no hyphens).
            // It is rebuilt the same way on every request, so Request.Form can be read by this ID
            // before the control joins the tree and the posted value lines up with the right
            // match.
            listFilterDocTypeFieldMatch.ID = dtfMatchTypePrefix + docTypeFieldMatch.Id.ToString("N");
            listFilterDocTypeFieldMatch.AutoPostBack = true;

            // Populate match list based on field datatype
            switch (_reportFilter.DocTypeFieldType)
            {
                case DocTypeFieldDataType.Text:

                    foreach (ReportFilterTextMatchType matchType in Enum.GetValues(typeof(ReportFilterTextMatchType)))
                    {
                        listFilterDocTypeFieldMatch.Items.Add(new ListItem(matchType.ToLocalizedString<ReportFilterTextMatchType>(), matchType.ToString()));
                    }

                    break;

                case DocTypeFieldDataType.Numeric:

                    foreach (ReportFilterNumericMatchType matchType in Enum.GetValues(typeof(ReportFilterNumericMatchType)))
                    {
                        listFilterDocTypeFieldMatch.Items.Add(new ListItem(matchType.ToLocalizedString<ReportFilterNumericMatchType>(), matchType.ToString()));
                    }

                    break;

                case DocTypeFieldDataType.Date:

                    foreach (ReportFilterDateMatchType matchType in Enum.GetValues(typeof(ReportFilterDateMatchType)))
                    {
                        string localizedString = matchType.ToLocalizedString<ReportFilterDateMatchType>();

                        // If this is one of the previous types, append the time period
                        if ((int)matchType >= (int)ReportFilterDateMatchType.PrevDays &&
                            (int)matchType <= (int)ReportFilterDateMatchType.PrevMonths)
                        {
                            // If we are re-rendering due to postbacks, use whatever we posted, otherwise
                            // look at what's loaded from the database
                            if ((Request.Form[listFilterDocTypeFieldMatch.ID] != null &&
                                  Request.Form[listFilterDocTypeFieldMatch.ID] != matchType.ToString()) ||
                                (Request.Form[listFilterDocTypeFieldMatch.ID] == null &&
                                 (!_reportFilter.IsAdded || docTypeFieldMatch.DateMatchType != matchType)))
                            {
                                // The resource string takes the base label as {0} and the period
                                // text as {1}.
                                localizedString = string.Format(
                                    GetLocalResourceObject("SR_DateMatchType_FormatForPrev").ToString(),
                                    localizedString,
                                    matchType.ToLocalizedString<ReportFilterDateMatchType>(true));
                            }
                        }

                        listFilterDocTypeFieldMatch.Items.Add(new ListItem(localizedString, matchType.ToString()));
                    }

                    break;
            }

            // If one of our match items has been saved selected that previously, we want to 
            // re-create the control selecting that match type

            ListItem selectedMatchType = new ListItem();

            // First check if an postback occurred which will show the currently selected match type
            if (Request.Form[listFilterDocTypeFieldMatch.ID] != null)
            {
                // On postback the posted type is written back into the match before the value
                // inputs are built, so they render for the newly chosen type rather than the saved
                // one.
                selectedMatchType = listFilterDocTypeFieldMatch.Items.FindByValue(Request.Form[listFilterDocTypeFieldMatch.ID]);

                switch (_reportFilter.DocTypeFieldType)
                {
                    case DocTypeFieldDataType.Text:

                        docTypeFieldMatch.TextMatchType = (ReportFilterTextMatchType)Enum.Parse(typeof(ReportFilterTextMatchType), selectedMatchType.Value);
                        break;

                    case DocTypeFieldDataType.Numeric:

                        docTypeFieldMatch.NumericMatchType = (ReportFilterNumericMatchType)Enum.Parse(typeof(ReportFilterNumericMatchType), selectedMatchType.Value);
                        break;

                    case DocTypeFieldDataType.Date:

                        docTypeFieldMatch.DateMatchType = (ReportFilterDateMatchType)Enum.Parse(typeof(ReportFilterDateMatchType), selectedMatchType.Value);
                        break;
                }
            }
            // If no postback occurred, show the current report filter match type which is already
            // selected in the match object
            else if (_reportFilter.IsAdded)
            {
                switch (_reportFilter.DocTypeFieldType)
                {
                    case DocTypeFieldDataType.Text:

                        selectedMatchType = listFilterDocTypeFieldMatch.Items.FindByValue(docTypeFieldMatch.TextMatchType.ToString());
                        break;

                    case DocTypeFieldDataType.Numeric:

                        selectedMatchType = listFilterDocTypeFieldMatch.Items.FindByValue(docTypeFieldMatch.NumericMatchType.ToString());
                        break;

                    case DocTypeFieldDataType.Date:

                        selectedMatchType = listFilterDocTypeFieldMatch.Items.FindByValue(docTypeFieldMatch.DateMatchType.ToString());
                        break;
                }
            }

            // A new ListItem has an empty value. When the filter is not yet added and there is no
            // postback, nothing is selected and the list shows its first item.
            if (!string.IsNullOrEmpty(selectedMatchType.Value))
            {
                listFilterDocTypeFieldMatch.SelectedValue = selectedMatchType.Value;
            }

            return listFilterDocTypeFieldMatch;
        }

        protected HtmlGenericControl RenderDocTypeFieldMatchValueInputs(FieldMatch docTypeFieldMatch, bool isFirstMatchInput)
        {
            // Default width
            string unitWidth = "150px";

            // Adjust the width by field type
            switch (_reportFilter.DocTypeFieldType)
            {
                case DocTypeFieldDataType.Text:

                    unitWidth = "250px";
                    break;

                case DocTypeFieldDataType.Numeric:

                    unitWidth = "100px";
                    break;

                case DocTypeFieldDataType.Date:

                    unitWidth = "75px";
                    break;
            }

            HtmlGenericControl mainDivContainer = new HtmlGenericControl("div");
            mainDivContainer.Style.Add("float", "left");

            // Since our input is created using a WebControl.CreateControl() method, it 
            // will output any div containers it has with a margin-top and margin-bottom that we don't 
            // want, so we'll create a child container div that will hold the input with 0 margins
            HtmlGenericControl valueInputContainer = new HtmlGenericControl("div");
            valueInputContainer.Style.Add("float", "left");
            valueInputContainer.Style.Add("margin-left", "5px");

            if (docTypeFieldMatch.AcceptsUserValue)
            {
                // If we use numeric input for our date type, build it manually
                if (docTypeFieldMatch.DateTypeUsesNumericInput)
                {
                    // The count for "previous" date types is limited to 1 to 999, non-nullable,
                    // and starts at 1. MaxLength 3 matches the three-digit maximum.
                    WebNumericEditor numericInput = new WebNumericEditor()
                    {
                        ID = dtfMatchInputPrefix + docTypeFieldMatch.Id.ToString("N"),
                        MaxValue = 999,
                        MinValue = 1,
                        Value = 1,
                        Nullable = false,
                        DataMode = Infragistics.Web.UI.EditorControls.NumericDataMode.Int
                    };

                    numericInput.MaxLength = 3;
                    numericInput.Style.Add("float", "left");
                    numericInput.Style.Add("width", "40px");
                    numericInput.Style.Add("padding", "0");
                    numericInput.Style.Add("margin", "0");

                    int value;

                    // A stored value that is empty or not an integer leaves the editor at its
                    // default of 1.
                    if (!string.IsNullOrEmpty(docTypeFieldMatch.Value) && int.TryParse(docTypeFieldMatch.Value, out value))
                    {
                        numericInput.ValueInt = value;
                    }

                    valueInputContainer.Controls.Add(numericInput);
                    mainDivContainer.Controls.Add(valueInputContainer);
                }
                // Using a control based on the DocTypeField, generate our field value, minDateValue and maxDateValue fields
                else
                {
                    DocTypeField docTypeField = new DocTypeField();
                    docTypeField.LoadByPrimaryKey(_reportFilter.DocTypeFieldId);

                    // The control is created inside valueInputContainer under the first-value ID.
                    // The second input below uses the Input2 prefix, so the two values for one
                    // match post back under separate keys.
                    WebControl fieldValueInput = docTypeField.WebControl.CreateControl(
                        Page,
                        valueInputContainer,
                        dtfMatchInputPrefix + docTypeFieldMatch.Id.ToString("N"),
                        false);

                    // Since the current value saved on the model is in minDate/maxDate format, we convert to the
                    // display format to see it in the control
                    if (_reportFilter.DocTypeFieldType == DocTypeFieldDataType.Date)
                    {
                        // This initial value is always replaced by TryParseExact, which writes the
                        // out parameter whether or not parsing succeeds.
                        DateTime value = DateTime.ParseExact("1900-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        if (DateTime.TryParseExact(docTypeFieldMatch.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                        {
                            docTypeField.WebControl.Text = value.ToString(docTypeField.Format);
                        }
                    }
                    else
                    {
                        docTypeField.WebControl.Text = docTypeFieldMatch.Value;
                    }

                    fieldValueInput.Style.Add("float", "left");
                    fieldValueInput.Style.Add("width", unitWidth);
                    fieldValueInput.Style.Add("padding", "0");
                    fieldValueInput.Style.Add("margin", "0");

                    // Put our field value control inside our main container
                    mainDivContainer.Controls.Add(valueInputContainer);

                    // Now, first check if we need to add the second input which shows if our
                    // type is "between"
                    bool requiresSecondInput = false;

                    switch (_reportFilter.DocTypeFieldType)
                    {
                        case DocTypeFieldDataType.Numeric:

                            switch (docTypeFieldMatch.NumericMatchType)
                            {
                                case ReportFilterNumericMatchType.Range:

                                    requiresSecondInput = true;
                                    break;
                            }

                            break;

                        case DocTypeFieldDataType.Date:

                            switch (docTypeFieldMatch.DateMatchType)
                            {
                                case ReportFilterDateMatchType.Range:

                                    requiresSecondInput = true;
                                    break;
                            }

                            break;
                    }

                    // The second input is laid out as the "and" label followed by its own
                    // container, placed after the first value's container.
                    if (requiresSecondInput == true)
                    {
                        Label valueInputAnd = new Label();
                        valueInputAnd.Text = GetLocalResourceObject("SR_MatchInputAnd").ToString();
                        valueInputAnd.CssClass = "labelSmall";
                        valueInputAnd.Style.Add("float", "left");
                        valueInputAnd.Style.Add("padding", "3px 5px 0px 5px");

                        // Add the "and" label inside of the main container because we don't need an
                        // internal wrapping div for it
                        mainDivContainer.Controls.Add(valueInputAnd);

                        // Create our second input and add it to a new div container
                        valueInputContainer = new HtmlGenericControl("div");
                        valueInputContainer.Style.Add("margin-left", "5px");

                        fieldValueInput = docTypeField.WebControl.CreateControl(
                            Page,
                            valueInputContainer,
                            dtfMatchInput2Prefix + docTypeFieldMatch.Id.ToString("N"),
                            false);

                        // Since the current value saved on the model is in minDate/maxDate format, we convert to the
                        // display format to see it in the control
                        if (_reportFilter.DocTypeFieldType == DocTypeFieldDataType.Date)
                        {
                            DateTime value = DateTime.ParseExact("1900-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                            if (DateTime.TryParseExact(docTypeFieldMatch.Value2, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                            {
                                docTypeField.WebControl.Text = value.ToString(docTypeField.Format);
                            }
                        }
                        else
                        {
                            docTypeField.WebControl.Text = docTypeFieldMatch.Value2;
                        }

                        fieldValueInput.Style.Add("float", "left");
                        fieldValueInput.Style.Add("width", unitWidth);
                        fieldValueInput.Style.Add("padding", "0");
                        fieldValueInput.Style.Add("margin", "0");

                        // Put our field numeric value 2 control inside our main container
                        mainDivContainer.Controls.Add(valueInputContainer);
                    }
                }
            }

            // If this is numeric time show the period label next to the input
            if (docTypeFieldMatch.DateTypeUsesNumericInput)
            {
                Label dateTypeTimePeriodLabel = new Label();
                dateTypeTimePeriodLabel.CssClass = "labelSmall";
                dateTypeTimePeriodLabel.Style.Add("padding", "3px 5px 0px 5px");
                dateTypeTimePeriodLabel.Style.Add("float", "left");
                dateTypeTimePeriodLabel.Text = docTypeFieldMatch.DateMatchType.ToLocalizedString<ReportFilterDateMatchType>(true);

                mainDivContainer.Controls.Add(dateTypeTimePeriodLabel);
            }

            return mainDivContainer;
        }

        protected ImageButton RenderRemoveDocTypeFieldMatchItemControl(FieldMatch docTypeFieldMatch)
        {
            ImageButton imgRemove = new ImageButton();

            // The ID uses the same Guid as the match, so it stays stable across postbacks.
            imgRemove.ID = dtfMatchRemovePrefix + docTypeFieldMatch.Id.ToString("N");
            // Removal is signalled through the query string. The posted URL carries the match Guid
            // under the remove-event key, and the page reads it on the next request to know which
            // match to drop.
            imgRemove.PostBackUrl = "?" + dtfEventRemoveFieldMatch + "=" + docTypeFieldMatch.Id.ToString("N");
            imgRemove.ImageUrl = "~/Classic/images/delete.png";

            imgRemove.Style.Add("margin-top", "3px");
            imgRemove.Style.Add("float", "left");

            return imgRemove;
        }

        protected Label RenderDocTypeFieldMatchValueLabel(bool isFirstMatchInput)
        {
            Label label = new Label();

            label.CssClass = "labelSmall";
            label.Style.Add("padding-top", "3px");

            // the first match input (when there are 2 or more matches) has no left margin
            // since our remove (x) image button will take its space
            if (!isFirstMatchInput || (isFirstMatchInput == true && _reportFilter.DocTypeFieldMatches.Count > 1))
            {
                label.Style.Add("margin-left", "5px");
            }
            else
            {
                label.Style.Add("margin-left", "21px");
            }

            label.Style.Add("float", "left");
            label.Text = GetLocalResourceObject("SR_MatchInputFieldValue").ToString();

            return label;
        }

        #endregion

        #region ApprovalProcessTimeframe

        /// <summary>
        /// The selected process is copied into the report filter directly instead of rebuilding the
        /// bound control, so the selection is not lost to a data source change.
        /// </summary>
        protected void listFilterApprovalProcesses_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Manually load our approval process id here on the post back - we don't want to create a control
            // that is not in view state, as it will trigger the ApprovalProcess data source change, meaning
            // the lookup will be deselected - instead we manually update our report filter item through
            // our querystring variable, while rendering the data source for our main control
            ApprovalProcess selProcess = new ApprovalProcess();

            // new Guid throws if the selected value is empty or not a Guid. The filter is updated
            // only when a process with that key loads.
            if (selProcess.LoadByPrimaryKey(new Guid(listFilterApprovalProcesses.SelectedValue)))
            {
                _reportFilter.ApprovalProcessId = selProcess.Id.Value;
            }
        }

        protected void listFilterApprovalProcessTimeframes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Manually load our match type here on the post back - we don't want to create a control
            // that is not in view state, as it will trigger the datasource change, meaning
            // the selected item gets deselected - instead we manually update our report filter item through
            // our querystring variable, while rendering the data source for our main control
            _reportFilter.ApprovalProcessTimeframeKey = listFilterApprovalProcessTimeframes.SelectedValue;
        }

        /// <summary>
        /// The panel is cleared and rebuilt on each call, and only for approval-process timeframe
        /// filters with the specific-timeframe key selected. For other keys the separator is
        /// hidden.
        /// </summary>
        protected void ShowAnyApprovalProcessTimeframeMatchControls()
        {
            if (_reportFilter != null && _reportFilter.Type == ReportFilterType.ApprovalProcessTimeframe)
            {
                // Clear any existing controls
                panelApprovalProcessTimeframeMatches.Controls.Clear();

                // The comparison is against the enum member name, so the list item values must be
                // those names.
                if (listFilterApprovalProcessTimeframes.SelectedValue == ReportFilterApprovalProcessTimeframeKeyType.Specific.ToString())
                {
                    hrApprovalProcessTimeframeMatches.Visible = true;

                    // If no match items exist, create a default one - the first match control will 
                    // never show an x delete button
                    if (_reportFilter.ApprovalProcessTimeframeMatches.Count > 0)
                    {
                        bool isFirstMatchInput = true;
                        int visibleMatchCounter = 1;

                        foreach (FieldMatch curMatch in _reportFilter.ApprovalProcessTimeframeMatches)
                        {
                            panelApprovalProcessTimeframeMatches.Controls.Add(RenderApprovalProcessTimeframeMatchControlsInContainer(
                                curMatch,
                                isFirstMatchInput,
                                visibleMatchCounter == _reportFilter.ApprovalProcessTimeframeMatches.Count));

                            isFirstMatchInput = false;
                            visibleMatchCounter++;
                        }
                    }
                    else
                    {
                        FieldMatch firstMatch = new FieldMatch(Guid.NewGuid());
                        _reportFilter.ApprovalProcessTimeframeMatches.Add(firstMatch);

                        panelApprovalProcessTimeframeMatches.Controls.Add(RenderApprovalProcessTimeframeMatchControlsInContainer(
                            firstMatch,
                            true,
                            true));
                    }
                }
                else
                {
                    hrApprovalProcessTimeframeMatches.Visible = false;
                }
            }
        }

        /// <summary>
        /// Builds one match row in this order: an optional remove button, the label, the type list,
        /// then the value inputs. An "or" label is added after every row but the last.
        /// </summary>
        protected HtmlGenericControl RenderApprovalProcessTimeframeMatchControlsInContainer(
            FieldMatch apTimeframeFieldMatch,
            bool isFirstMatchInput,
            bool isLastMatchInput)
        {
            HtmlGenericControl matchContainer = new HtmlGenericControl("div");

            // If this isn't the first match input, show the match remove button
            if (!isFirstMatchInput || (isFirstMatchInput == true && _reportFilter.ApprovalProcessTimeframeMatches.Count > 1))
            {
                matchContainer.Controls.Add(RenderRemoveApprovalProcessTimeframeMatchItemControl(apTimeframeFieldMatch));
            }

            matchContainer.Controls.Add(RenderApprovalProcessTimeframeLabel(isFirstMatchInput));
            matchContainer.Controls.Add(RenderApprovalProcessTimeframeMatchTypeList(apTimeframeFieldMatch, isFirstMatchInput));
            matchContainer.Controls.Add(RenderApprovalProcessTimeframeMatchValueInputs(apTimeframeFieldMatch, isFirstMatchInput));

            matchContainer.Style.Add("height", "30px");
            matchContainer.Style.Add("clear", "both");

            // Since the "date exact" input can be wider than other inputs, set the div container to 
            // vertical-align top
            matchContainer.Style.Add("vertical-align", "top");

            // Add the "or" label if this is NOT the last match input AND
            // there are at least 2 matches
            if (_reportFilter.ApprovalProcessTimeframeMatches.Count > 1 && isLastMatchInput == false)
            {
                matchContainer.Controls.Add(RenderFieldMatchOrLabel());
            }

            return matchContainer;
        }

        /// <summary>
        /// The approval-process timeframe version offers only date match types. Otherwise it
        /// follows the same postback-first selection rules as the document-field list.
        /// </summary>
        protected DropDownList RenderApprovalProcessTimeframeMatchTypeList(FieldMatch apTimeframeMatch, bool isFirstMatchInput)
        {
            listFilterApprovalProcessTimeframeMatch = new DropDownList();

            listFilterApprovalProcessTimeframeMatch.EnableViewState = false;

            listFilterApprovalProcessTimeframeMatch.CssClass = "dropDown";
            listFilterApprovalProcessTimeframeMatch.Style.Add("float", "left");
            listFilterApprovalProcessTimeframeMatch.Style.Add("margin-left", "5px");

            listFilterApprovalProcessTimeframeMatch.ID = aptfMatchTypePrefix + apTimeframeMatch.Id.ToString("N");
            listFilterApprovalProcessTimeframeMatch.AutoPostBack = true;

            foreach (ReportFilterDateMatchType matchType in Enum.GetValues(typeof(ReportFilterDateMatchType)))
            {
                string localizedString = matchType.ToLocalizedString<ReportFilterDateMatchType>();

                // If this is one of the previous types, append the time period
                if ((int)matchType >= (int)ReportFilterDateMatchType.PrevDays &&
                    (int)matchType <= (int)ReportFilterDateMatchType.PrevMonths)
                {
                    // If we are re-rendering due to postbacks, use whatever we posted, otherwise
                    // look at what's loaded from the database
                    if ((Request.Form[listFilterApprovalProcessTimeframeMatch.ID] != null &&
                         Request.Form[listFilterApprovalProcessTimeframeMatch.ID] != matchType.ToString()) ||
                        (Request.Form[listFilterApprovalProcessTimeframeMatch.ID] == null &&
                         (!_reportFilter.IsAdded || apTimeframeMatch.DateMatchType != matchType)))
                    {
                        localizedString = string.Format(
                            GetLocalResourceObject("SR_DateMatchType_FormatForPrev").ToString(),
                            localizedString,
                            matchType.ToLocalizedString<ReportFilterDateMatchType>(true));
                    }
                }

                listFilterApprovalProcessTimeframeMatch.Items.Add(new ListItem(localizedString, matchType.ToString()));
            }

            // If one of our match items has been saved selected that previously, we want to 
            // re-create the control selecting that match type

            ListItem selectedMatchType = new ListItem();

            // First check if an postback occurred which will show the currently selected match type
            if (Request.Form[listFilterApprovalProcessTimeframeMatch.ID] != null)
            {
                selectedMatchType = listFilterApprovalProcessTimeframeMatch.Items.FindByValue(Request.Form[listFilterApprovalProcessTimeframeMatch.ID]);
                // Enum.Parse uses the posted item's value, which is an enum member name, and
                // stores the chosen type on the match before its value inputs are built.
                apTimeframeMatch.DateMatchType = (ReportFilterDateMatchType)Enum.Parse(typeof(ReportFilterDateMatchType), selectedMatchType.Value);
            }
            // If no postback occurred, show the current report filter match type which is already
            // selected in the match object
            else if (_reportFilter.IsAdded)
            {
                // A saved filter restores the match's stored date type.
                selectedMatchType = listFilterApprovalProcessTimeframeMatch.Items.FindByValue(apTimeframeMatch.DateMatchType.ToString());
            }

            if (!string.IsNullOrEmpty(selectedMatchType.Value))
            {
                listFilterApprovalProcessTimeframeMatch.SelectedValue = selectedMatchType.Value;
            }

            return listFilterApprovalProcessTimeframeMatch;
        }

        protected HtmlGenericControl RenderApprovalProcessTimeframeMatchValueInputs(FieldMatch apTimeframeMatch, bool isFirstMatchInput)
        {
            string unitWidth = "150px";

            // Timeframe values are always dates, so the fixed 75px width replaces the default.
            unitWidth = "75px";

            // Spans are used here instead of the divs in the document-field version.
            HtmlGenericControl mainSpanContainer = new HtmlGenericControl("span");

            HtmlGenericControl valueInputContainer = new HtmlGenericControl("span");
            valueInputContainer.Style.Add("margin-left", "5px");

            if (apTimeframeMatch.AcceptsUserValue)
            {
                // If we use numeric input for our date type, build it manually
                if (apTimeframeMatch.DateTypeUsesNumericInput)
                {
                    WebNumericEditor numericInput = new WebNumericEditor()
                    {
                        ID = aptfMatchInputPrefix + apTimeframeMatch.Id.ToString("N"),
                        MaxValue = 999,
                        MinValue = 1,
                        Value = 1,
                        Nullable = false,
                        DataMode = Infragistics.Web.UI.EditorControls.NumericDataMode.Int
                    };

                    numericInput.MaxLength = 3;
                    numericInput.Style.Add("float", "left");
                    numericInput.Style.Add("width", "40px");
                    numericInput.Style.Add("padding", "0");
                    numericInput.Style.Add("margin", "0");

                    int value;
                    // A non-integer or empty stored value leaves the count at 1.
                    if (!string.IsNullOrEmpty(apTimeframeMatch.Value) && int.TryParse(apTimeframeMatch.Value, out value))
                    {
                        numericInput.ValueInt = value;
                    }

                    valueInputContainer.Controls.Add(numericInput);
                    mainSpanContainer.Controls.Add(valueInputContainer);
                }
                // Otherwise use date editors for our value and second value
                else
                {
                    // This placeholder is replaced by the date editor below, which is used through
                    // the WebControl type so the shared ID and style code applies to it.
                    WebControl fieldValueInput = new WebControl(HtmlTextWriterTag.Unknown);

                    // In edit mode the editor uses month/day/year, while the model stores
                    // yyyy-MM-dd. Conversion happens only when loading the value here.
                    WebDateTimeEditor dateEditor = new WebDateTimeEditor
                    {
                        MinimumNumberOfValidFields = 1,
                        EditModeFormat = "MM/dd/yyyy"
                    };

                    // Since the current value saved on the model is in minDate/maxDate format, we convert to the
                    // display format to see it in the control
                    DateTime value = DateTime.ParseExact("1900-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    // If the stored value does not parse, the editor's Date is left unset.
                    if (DateTime.TryParseExact(apTimeframeMatch.Value, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                    {
                        dateEditor.Date = value;
                    }

                    fieldValueInput = dateEditor;

                    // The ID is set after assignment so the date editor carries the first-value
                    // prefix that the form is read by.
                    fieldValueInput.ID = aptfMatchInputPrefix + apTimeframeMatch.Id.ToString("N");
                    fieldValueInput.Style.Add("float", "left");
                    fieldValueInput.Style.Add("width", unitWidth);
                    fieldValueInput.Style.Add("padding", "0");
                    fieldValueInput.Style.Add("margin", "0");

                    // Put our field value control inside our main container
                    valueInputContainer.Controls.Add(fieldValueInput);
                    mainSpanContainer.Controls.Add(valueInputContainer);

                    // Now, first check if we need to add the second input which shows if our date
                    // type is "between"
                    bool requiresSecondInput = false;

                    // Only Between adds the second date editor.
                    switch (apTimeframeMatch.DateMatchType)
                    {
                        case ReportFilterDateMatchType.Range:

                            requiresSecondInput = true;
                            break;
                    }

                    if (requiresSecondInput == true)
                    {
                        Label valueInputAnd = new Label();
                        valueInputAnd.Text = GetLocalResourceObject("SR_MatchInputAnd").ToString();
                        valueInputAnd.CssClass = "labelSmall";
                        valueInputAnd.Style.Add("float", "left");
                        valueInputAnd.Style.Add("padding", "3px 5px 0px 5px");

                        // Add the "and" label inside of the main container because we don't need an
                        // internal wrapping span for it
                        mainSpanContainer.Controls.Add(valueInputAnd);

                        // Create our second input and add it to a new span container
                        valueInputContainer = new HtmlGenericControl("span");
                        valueInputContainer.Style.Add("margin-left", "5px");

                        fieldValueInput = new WebControl(HtmlTextWriterTag.Unknown);

                        WebDateTimeEditor dateEditor2 = new WebDateTimeEditor
                        {
                            MinimumNumberOfValidFields = 1,
                            EditModeFormat = "MM/dd/yyyy"
                        };

                        // Since the current value saved on the model is in minDate/maxDate format, we convert to the
                        // display format to see it in the control
                        DateTime value2 = DateTime.ParseExact("1900-01-01", "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        // The second date comes from Value2, in the same yyyy-MM-dd form.
                        if (DateTime.TryParseExact(apTimeframeMatch.Value2, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out value2))
                        {
                            dateEditor2.Date = value2;
                        }

                        fieldValueInput = dateEditor2;

                        // The Input2 prefix keeps the upper bound under its own form key, separate
                        // from the first value.
                        fieldValueInput.ID = aptfMatchInput2Prefix + apTimeframeMatch.Id.ToString("N");
                        fieldValueInput.Style.Add("float", "left");
                        fieldValueInput.Style.Add("width", unitWidth);
                        fieldValueInput.Style.Add("padding", "0");
                        fieldValueInput.Style.Add("margin", "0");

                        // Put our second value control inside our main container
                        valueInputContainer.Controls.Add(fieldValueInput);
                        mainSpanContainer.Controls.Add(valueInputContainer);
                    }
                }
            }

            // If this is numeric time show the period label next to the input
            if (apTimeframeMatch.DateTypeUsesNumericInput)
            {
                Label dateTypeTimePeriodLabel = new Label();
                dateTypeTimePeriodLabel.CssClass = "labelSmall";
                dateTypeTimePeriodLabel.Style.Add("padding", "3px 5px 0px 5px");
                dateTypeTimePeriodLabel.Style.Add("float", "left");
                // The period text is the short form that the list appends to unselected "previous"
                // items.
                dateTypeTimePeriodLabel.Text = apTimeframeMatch.DateMatchType.ToLocalizedString<ReportFilterDateMatchType>(true);

                mainSpanContainer.Controls.Add(dateTypeTimePeriodLabel);
            }

            return mainSpanContainer;
        }

        protected ImageButton RenderRemoveApprovalProcessTimeframeMatchItemControl(FieldMatch apTimeframeMatch)
        {
            ImageButton imgRemove = new ImageButton();

            imgRemove.ID = aptfMatchRemovePrefix + apTimeframeMatch.Id.ToString("N");
            // The query-string event key is separate from the document-field one, so a removal
            // applies only to this kind of match.
            imgRemove.PostBackUrl = "?" + aptfEventRemoveFieldMatch + "=" + apTimeframeMatch.Id.ToString("N");
            imgRemove.ImageUrl = "~/Classic/images/delete.png";

            imgRemove.Style.Add("margin-top", "3px");
            imgRemove.Style.Add("float", "left");

            return imgRemove;
        }

        #endregion

        #endregion
    }
}
