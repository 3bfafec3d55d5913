/*
 * Builds the editing rows for a report filter's field matches, covering doc-type-field filters and
 * approval-process-timeframe filters, and copies the user's posted choices back into those
 * matches. The Show methods clear a panel, make sure the filter holds at least one FieldMatch, and
 * build one row per match. Each row is put together by a container builder from a remove button, a
 * label, a match-type drop-down, value inputs and an "or" separator. View state is off for these
 * controls and they are rebuilt on every request. The selected match type is therefore read from
 * Request.Form, keyed by IDs derived from each match's Guid. It is then written into the
 * FieldMatch, and later builders in the same row read it from there. All methods share
 * _reportFilter, and the list fields are reassigned for each row.
 */
using System;
using System.Web;
using System.Linq;
using System.Globalization;
using System.Security.Cryptography;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using EntitySpaces.Interfaces;

using Infragistics.WebUI.WebDataInput;

using Dravobex.NetExt;

using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.ReportTemplate;
using Dravobex.ContentCentral.SearchEngine;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        #region Filter methods

        //=========================================================================
        protected void ShowAnyDocTypeFieldMatchControls()
        {
            // Only a filter of type DocTypeField gets rows; a null filter or any other type leaves
            // the panel as it is.
            if (_reportFilter != null && _reportFilter.Type == ReportFilterType.DocTypeField)
            {
                // Rows are rebuilt from nothing on each call, so the panel is emptied first;
                // otherwise a second call would add duplicate rows with duplicate IDs.
                this.panelDocTypeFieldMatches.Controls.Clear();

                if (_reportFilter.DocTypeFieldMatches.Count > 0)
                {
                    // The first flag and the counter give each row its position. With three
                    // matches the calls are (m1, first, not last), (m2, not first, not last) and
                    // (m3, not first, last).
                    bool isFirstMatchInput = true;
                    int count = 1;

                    foreach (FieldMatch docTypeFieldMatch in _reportFilter.DocTypeFieldMatches)
                    {
                        // disable the view state so text doesn't get retained on post backs
                        this.panelDocTypeFieldMatches.EnableViewState = false;
                        this.panelDocTypeFieldMatches.Controls.Add(
                            RenderDocTypeFieldMatchControlsInContainer(
                                docTypeFieldMatch, 
                                isFirstMatchInput,
                                (count == _reportFilter.DocTypeFieldMatches.Count)));
                        isFirstMatchInput = false;
                        count++;
                    }
                }
                else
                {
                    // With no matches, a new one with a fresh Guid is added to the filter itself,
                    // so the filter always leaves this method with at least one match. That single
                    // row is passed as both first and last, so it gets no remove button and no
                    // "or" label.
                    FieldMatch docTypeFieldMatch = new FieldMatch(Guid.NewGuid());
                    _reportFilter.DocTypeFieldMatches.Add(docTypeFieldMatch);

                    // disable the view state so text doesn't get retained on post backs
                    this.panelDocTypeFieldMatches.EnableViewState = false;
                    this.panelDocTypeFieldMatches.Controls.Add(RenderDocTypeFieldMatchControlsInContainer(docTypeFieldMatch, true, true));
                }
            }
        }
        //=========================================================================
        protected HtmlGenericControl RenderDocTypeFieldMatchControlsInContainer(
            FieldMatch docTypeFieldMatch, 
            bool isFirstMatchInput,
            bool isLastMatchInput)
        {
            // The row's children are added in display order: the optional remove button, the
            // label, the match-type list, the value inputs, then the optional "or" label.
            HtmlGenericControl div = new HtmlGenericControl("div");

            // This works out to "not the only row". A lone row gets no remove button, so the last
            // match cannot be removed from the page.
            if (!isFirstMatchInput || 
                (isFirstMatchInput && _reportFilter.DocTypeFieldMatches.Count > 1))
            {
                div.Controls.Add(
                    RenderRemoveDocTypeFieldMatchItemControl(docTypeFieldMatch));
            }
            
            div.Controls.Add(
                RenderDocTypeFieldMatchValueLabel(isFirstMatchInput));

            div.Controls.Add(
                RenderDocTypeFieldMatchTypeList(docTypeFieldMatch, isFirstMatchInput));

            div.Controls.Add(RenderDocTypeFieldMatchValueInputs(docTypeFieldMatch, isFirstMatchInput));
            div.Style.Add("height", "30px");
            div.Style.Add("clear", "both");
            div.Style.Add("vertical-align", "top");

            // The count is taken over the whole collection, including matches marked deleted, so a
            // deleted match still counts toward the "or" separator test.
            if (_reportFilter.DocTypeFieldMatches.Count > 1 && !isLastMatchInput)
            {
                div.Controls.Add(RenderFieldMatchOrLabel());
            }

            // A deleted match is still built, so its controls and IDs exist for this request, but
            // Visible = false keeps the row out of the rendered HTML.
            if (docTypeFieldMatch.IsDeleted)
            {
                div.Visible = false;
            }

            return div;
        }
        //=========================================================================
        protected DropDownList RenderDocTypeFieldMatchTypeList(FieldMatch docTypeFieldMatch, bool isFirstMatchInput)
        {
            #region Render Match Types

            // The field is reassigned on every call, so after a loop over several matches it
            // refers to the list of the last row built.
            listFilterDocTypeFieldMatch = new DropDownList();
            listFilterDocTypeFieldMatch.EnableViewState = false;
            listFilterDocTypeFieldMatch.CssClass = "dropDown";
            listFilterDocTypeFieldMatch.Style.Add("float", "left");
            listFilterDocTypeFieldMatch.Style.Add("margin-left", "5px");
            // A static client ID plus the Guid in "N" format (32 hex digits, no hyphens) gives
            // each match's list a distinct ID that stays the same across requests, and the
            // Request.Form lookups below depend on that.
            listFilterDocTypeFieldMatch.ClientIDMode = ClientIDMode.Static;
            listFilterDocTypeFieldMatch.ID = dtfMatchTypePrefix + docTypeFieldMatch.Id.ToString("N");
            // Changing the match type posts back at once, so the value inputs are rebuilt for the
            // new type, for example a second input appears for Range.
            listFilterDocTypeFieldMatch.AutoPostBack = true;      
            
            // A field type outside these three cases leaves the list with no items.
            switch (_reportFilter.DocTypeFieldType)
            {
                case DocTypeFieldDataType.Text:
                {
                    foreach (ReportFilterTextMatchType value in
                             Enum.GetValues(typeof(ReportFilterTextMatchType)))
                    {
                        listFilterDocTypeFieldMatch.Items.Add(
                            new ListItem(value.ToLocalizedString<ReportFilterTextMatchType>(), value.ToString()));
                    }
                }
                    break;
                case DocTypeFieldDataType.Numeric:
                {
                    foreach (ReportFilterNumericMatchType value in
                             Enum.GetValues(typeof(ReportFilterNumericMatchType)))
                    {
                        listFilterDocTypeFieldMatch.Items.Add(
                            new ListItem(value.ToLocalizedString<ReportFilterNumericMatchType>(), value.ToString()));
                    }
                }
                    break;
                case DocTypeFieldDataType.Date:
                {
                    foreach (ReportFilterDateMatchType value in
                             Enum.GetValues(typeof(ReportFilterDateMatchType)))
                    {
                        string displayText = value.ToLocalizedString<ReportFilterDateMatchType>();

                        // The three Prev* date types get extended text from the
                        // SR_DateMatchType_FormatForPrev format, which combines the normal
                        // localized text with the one returned for true. The item that will end up
                        // selected keeps the plain text.
                        if (value == ReportFilterDateMatchType.PrevDays ||
                            value == ReportFilterDateMatchType.PrevMonths ||
                            value == ReportFilterDateMatchType.PrevWeeks)
                        {
                            // Skips the extended text when the posted value equals this item. If
                            // nothing was posted, the inner test skips it only when the filter
                            // IsAdded and the match's stored DateMatchType is this item. In every
                            // other case the extended text is used.
                            if (Request.Form[formFieldPrefix + listFilterDocTypeFieldMatch.ID] == null ||
                                (Request.Form[formFieldPrefix + listFilterDocTypeFieldMatch.ID] != null &&
                                 Request.Form[formFieldPrefix + listFilterDocTypeFieldMatch.ID] != value.ToString()))
                            {
                                if (Request.Form[formFieldPrefix + listFilterDocTypeFieldMatch.ID] != null ||
                                    !_reportFilter.IsAdded ||
                                    (_reportFilter.IsAdded && docTypeFieldMatch.DateMatchType != value))
                                {
                                    displayText = string.Format(
                                        GetLocalResourceObject("SR_DateMatchType_FormatForPrev").ToString(),
                                        displayText,
                                        value.ToLocalizedString<ReportFilterDateMatchType>(true)
                                    );
                                }
                            }
                        }
                        
                        listFilterDocTypeFieldMatch.Items.Add(
                            new ListItem(displayText, value.ToString()));
                    }
                }
                    break;
            }
            
            // A ListItem built with no text or value reports an empty Value. If nothing below
            // replaces it, no selection is set and the list falls back to its first item.
            ListItem li = new ListItem();

            // A posted value takes priority over the stored one and is parsed into the match's
            // type property for the field's data type. The value inputs built later in the row
            // then see the user's new choice.
            if (Request.Form[formFieldPrefix + listFilterDocTypeFieldMatch.ID] != null)
            {
                // The lookup uses the raw posted string, which is the enum name stored as each
                // item's value.
                li = listFilterDocTypeFieldMatch.Items.FindByValue(
                    Request.Form[formFieldPrefix + listFilterDocTypeFieldMatch.ID]);
                            
                switch (_reportFilter.DocTypeFieldType)
                {
                    case DocTypeFieldDataType.Text: 
                        docTypeFieldMatch.TextMatchType = 
                            (ReportFilterTextMatchType)Enum.Parse(typeof(ReportFilterTextMatchType), 
                            li.Value);
                        break;
                    case DocTypeFieldDataType.Numeric:
                        docTypeFieldMatch.NumericMatchType = 
                            (ReportFilterNumericMatchType)Enum.Parse(typeof(ReportFilterNumericMatchType), 
                            li.Value);
                        break;
                    case DocTypeFieldDataType.Date:
                        docTypeFieldMatch.DateMatchType = 
                            (ReportFilterDateMatchType)Enum.Parse(typeof(ReportFilterDateMatchType), 
                            li.Value);
                        break;
                }
            }
            else if (_reportFilter.IsAdded)
            {
                // With no post, an added filter selects the item whose value is the name of the
                // stored match type for this field type.
                switch (_reportFilter.DocTypeFieldType)
                {
                    case DocTypeFieldDataType.Text:
                        li = listFilterDocTypeFieldMatch.Items.FindByValue(
                            docTypeFieldMatch.TextMatchType.ToString());
                        break;
                    case DocTypeFieldDataType.Numeric:
                        li = listFilterDocTypeFieldMatch.Items.FindByValue(
                            docTypeFieldMatch.NumericMatchType.ToString());
                        break;
                    case DocTypeFieldDataType.Date:
                        li = listFilterDocTypeFieldMatch.Items.FindByValue(
                            docTypeFieldMatch.DateMatchType.ToString());
                        break;
                }
            }

            // Selection is set only when an item was found with a non-empty value.
            if (!string.IsNullOrEmpty(li.Value))
            {
                listFilterDocTypeFieldMatch.SelectedValue = li.Value;
            }
            #endregion
        
            return listFilterDocTypeFieldMatch;           
        }
        //=========================================================================
        protected HtmlGenericControl RenderDocTypeFieldMatchValueInputs(FieldMatch docTypeFieldMatch, bool isFirstMatchInput)
        {
            // Sets the width of each value input from the field type: Text 250px, Numeric 100px,
            // Date 75px, and 150px for any other type.
            string controlWidth = "150px";
            switch (_reportFilter.DocTypeFieldType)
            {
                case DocTypeFieldDataType.Text:
                    controlWidth = "250px";
                    break;
                case DocTypeFieldDataType.Numeric:
                    controlWidth = "100px";
                    break;
                case DocTypeFieldDataType.Date:
                    controlWidth = "75px";
                    break;
            }

            HtmlGenericControl div = new HtmlGenericControl("div");
            div.Style.Add("float", "left");

            HtmlGenericControl divInput = new HtmlGenericControl("div");
            divInput.Style.Add("float", "left");
            divInput.Style.Add("margin-left", "5px");

            #region Date Relative

            // When the match takes no user value, no input is built here. Only the unit label
            // further down may be added.
            if (docTypeFieldMatch.AcceptsUserValue)
            {
                // Relative date types get a small integer editor instead of the field's own
                // control.
                if (docTypeFieldMatch.DateTypeUsesNumericInput)
                {
                    // The editor allows 1 to 999 with at most 3 characters, cannot be empty, and
                    // starts at 1.
                    Infragistics.Web.UI.EditorControls.WebNumericEditor wne = new Infragistics.Web.UI.EditorControls.WebNumericEditor();

                    wne.ClientIDMode = ClientIDMode.Static;
                    wne.ID = dtfMatchInputPrefix + docTypeFieldMatch.Id.ToString("N");
                    wne.MaxValue = 999;
                    wne.MinValue = 1;
                    wne.Value = 1;
                    wne.Nullable = false;
                    wne.DataMode = Infragistics.Web.UI.EditorControls.NumericDataMode.Int;
                    wne.MaxLength = 3;
                    wne.Style.Add("float", "left");
                    wne.Style.Add("width", "40px");
                    wne.Style.Add("padding", "0");
                    wne.Style.Add("margin", "0");

                    // The stored value replaces the default 1 only if it parses as an int. For
                    // example "30" shows 30, while an empty or non-numeric value keeps 1.
                    int ivalue = 0;
                    if (!string.IsNullOrEmpty(docTypeFieldMatch.Value) && 
                        int.TryParse(docTypeFieldMatch.Value, out ivalue))
                    {
                        wne.ValueInt = ivalue;
                    }

                    divInput.Controls.Add(wne);
                    div.Controls.Add(divInput);
                }
                else
                {
                    // Loads the field definition from the filter's DocTypeFieldId, so the input is
                    // made by that field's own WebControl creation logic.
                    DocTypeField dtField = new DocTypeField();
                    dtField.LoadByPrimaryKey(_reportFilter.DocTypeFieldId);
                    
                    // The control is created inside divInput with the input prefix plus the match
                    // Guid, which pairs it with this match's type list.
                    Control inputControl = dtField.WebControl.CreateControl(
                        this.Page,
                        divInput, 
                        dtfMatchInputPrefix + docTypeFieldMatch.Id.ToString("N"),
                        false);

                    #region Set the Value if this is a Date

                    // A date value is stored in the invariant form given by the format string and
                    // shown in the field's own Format. A value that does not parse leaves the text
                    // unset, and any other type gets the raw stored value.
                    if (_reportFilter.DocTypeFieldType == DocTypeFieldDataType.Date)
                    {
                        DateTime newValue;
                        if (DateTime.TryParseExact(
                            docTypeFieldMatch.Value,
                            "yyyy-MM-dd", CultureInfo.InvariantCulture,
                            DateTimeStyles.None,
                            out newValue))
                        {
                            dtField.WebControl.Text = newValue.ToString(dtField.Format);
                        }
                    }
                    else
                    {
                        dtField.WebControl.Text = docTypeFieldMatch.Value;
                    }

                    #endregion

                    // Layout styles are applied to the created control after a cast to WebControl,
                    // using the width chosen above.
                    WebControl input = inputControl as WebControl;
                    input.Style.Add("float", "left");
                    input.Style.Add("width", controlWidth);
                    input.Style.Add("padding", "0");
                    input.Style.Add("margin", "0");
                    div.Controls.Add(divInput);

                    // Only Numeric Range and Date Range need a second input. Every other
                    // combination keeps a single input.
                    bool useDoubleInput = false;
                    switch (_reportFilter.DocTypeFieldType)
                    {
                        case DocTypeFieldDataType.Numeric:
                            if (docTypeFieldMatch.NumericMatchType ==
                                ReportFilterNumericMatchType.Range)
                            {
                                useDoubleInput = true;
                            }
                            break;
                        case DocTypeFieldDataType.Date:
                            if (docTypeFieldMatch.DateMatchType == ReportFilterDateMatchType.Range)
                            {
                                useDoubleInput = true;
                            }
                            break;
                    }

                    if (useDoubleInput)
                    {
                        #region Add Double Input Control

                        // A localized "and" label goes between the two range inputs.
                        Label andLabel = new Label();
                        andLabel.Text = GetLocalResourceObject("SR_MatchInputAnd").ToString();
                        andLabel.CssClass = "labelSmall";
                        andLabel.Style.Add("float", "left");
                        andLabel.Style.Add("padding", "3px 5px 0px 5px");
                        div.Controls.Add(andLabel);

                        // A new wrapper is made for the second input. Unlike the first wrapper, it
                        // gets only a left margin and no float.
                        divInput = new HtmlGenericControl("div");
                        divInput.Style.Add("margin-left", "5px");
                        // The second control uses the input2 prefix with the same Guid, so its
                        // posted value stays apart from the first.
                        inputControl = dtField.WebControl.CreateControl(
                            this.Page,
                            divInput,
                            dtfMatchInput2Prefix + docTypeFieldMatch.Id.ToString("N"),
                            false);

                        // The second input shows Value2 and follows the same date parsing and
                        // display rule as the first input.
                        if (_reportFilter.DocTypeFieldType == DocTypeFieldDataType.Date)
                        {
                            DateTime newValue;
                            if (DateTime.TryParseExact(
                                docTypeFieldMatch.Value2,
                                "yyyy-MM-dd", 
                                CultureInfo.InvariantCulture,
                                DateTimeStyles.None,
                                out newValue))
                            {
                                dtField.WebControl.Text = newValue.ToString(dtField.Format);
                            }
                        }
                        else
                        {
                            dtField.WebControl.Text = docTypeFieldMatch.Value2;
                        }

                        input = inputControl as WebControl;
                        input.Style.Add("float", "left");
                        input.Style.Add("width", controlWidth);
                        input.Style.Add("padding", "0");
                        input.Style.Add("margin", "0");
                        div.Controls.Add(divInput);

                        #endregion
                    }
                }
            }

            // This test sits outside the AcceptsUserValue block. It adds a label after the number,
            // showing the localized text returned with true for the stored DateMatchType.
            if (docTypeFieldMatch.DateTypeUsesNumericInput)
            {
                Label lbl = new Label();
                lbl.CssClass = "labelSmall";
                lbl.Style.Add("padding", "3px 5px 0px 5px");
                lbl.Style.Add("float", "left");
                lbl.Text = docTypeFieldMatch.DateMatchType.ToLocalizedString<ReportFilterDateMatchType>(true);
                div.Controls.Add(lbl);
            }

            #endregion

            return div;
        }
        //=========================================================================
        protected ImageButton RenderRemoveDocTypeFieldMatchItemControl(FieldMatch docTypeFieldMatch)
        {
            ImageButton img = new ImageButton();
            // The remove prefix plus the match Guid makes the button's ID distinct for each row.
            img.ID = dtfMatchRemovePrefix + docTypeFieldMatch.Id.ToString("N");
            // The button posts back to the same page with the match Id, in "N" format, in the
            // dtfEventRemoveFieldMatch query parameter, which identifies the row to remove.
            img.PostBackUrl = "?dtfEventRemoveFieldMatch=" + docTypeFieldMatch.Id.ToString("N");
            img.ImageUrl = "~/Classic/images/delete.png";
            img.Style.Add("margin-top", "3px");
            img.Style.Add("float", "left");
            return img;
        }
        //=========================================================================
        protected Label RenderDocTypeFieldMatchValueLabel(bool isFirstMatchInput)
        {
            Label lbl = new Label();
            lbl.CssClass = "labelSmall";
            lbl.Style.Add("padding-top", "3px");

            // This is the same test as for the remove button. The 21px margin applies exactly when
            // no remove button comes before the label, and 5px applies otherwise.
            if (!isFirstMatchInput ||
                (isFirstMatchInput && _reportFilter.DocTypeFieldMatches.Count > 1))
            {
                lbl.Style.Add("margin-left", "5px");
            }
            else
            {
                lbl.Style.Add("margin-left", "21px");
            }
            lbl.Style.Add("float", "left");
            lbl.Text = GetLocalResourceObject("SR_MatchInputFieldValue").ToString();
            return lbl;
        }
        //=========================================================================
        protected void listFilterApprovalProcesses_SelectedIndexChanged(object sender, EventArgs e)
        {
            ApprovalProcess ap = new ApprovalProcess();
            // The selected value is parsed as a Guid, so a value that is not a Guid throws here.
            if (ap.LoadByPrimaryKey(new Guid(listFilterApprovalProcesses.SelectedValue)))
            {
                // The filter changes only when the approval process loads. If the lookup fails,
                // the previous ApprovalProcessId is kept.
                _reportFilter.ApprovalProcessId = ap.Id.Value;
            }
        }
        //=========================================================================
        protected void listFilterApprovalProcessTimeframes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected timeframe key is copied unchanged into the filter.
            _reportFilter.ApprovalProcessTimeframeKey = listFilterApprovalProcessTimeframes.SelectedValue;
        }
        //=========================================================================
        protected void ShowAnyApprovalProcessTimeframeMatchControls()
        {
            // Only an ApprovalProcessTimeframe filter gets rows; a null filter or any other type
            // leaves the panel alone.
            if (_reportFilter != null && 
                _reportFilter.Type == ReportFilterType.ApprovalProcessTimeframe)
            {
                this.panelApprovalProcessTimeframeMatches.Controls.Clear();

                // Match rows are shown only when the Specific timeframe is selected. For any other
                // key the panel stays empty after clearing, and the separator is hidden.
                if (this.listFilterApprovalProcessTimeframes.SelectedValue == 
                    ReportFilterApprovalProcessTimeframeKeyType.Specific.ToString())
                {
                    this.hrApprovalProcessTimeframeMatches.Visible = true;

                    if (_reportFilter.ApprovalProcessTimeframeMatches.Count > 0)
                    {
                        bool isFirstMatchInput = true;
                        int count = 1;

                        // Unlike the doc-type rows, this loop does not turn off view state on the
                        // panel.
                        foreach (FieldMatch apTimeframeFieldMatch in _reportFilter.ApprovalProcessTimeframeMatches)
                        {
                            this.panelApprovalProcessTimeframeMatches.Controls.Add(
                                RenderApprovalProcessTimeframeMatchControlsInContainer(
                                    apTimeframeFieldMatch,
                                    isFirstMatchInput,
                                    (count == _reportFilter.ApprovalProcessTimeframeMatches.Count)));
                            isFirstMatchInput = false;
                            count++;
                        }
                    }
                    else
                    {
                        // As with doc-type matches, an empty list gets one new match stored on the
                        // filter. It is rendered as both first and last, so it has no remove
                        // button.
                        FieldMatch apTimeframeFieldMatch = new FieldMatch(Guid.NewGuid());
                        _reportFilter.ApprovalProcessTimeframeMatches.Add(apTimeframeFieldMatch);

                        this.panelApprovalProcessTimeframeMatches.Controls.Add(
                            RenderApprovalProcessTimeframeMatchControlsInContainer(apTimeframeFieldMatch, true, true));
                    }
                }
                else
                {
                    this.hrApprovalProcessTimeframeMatches.Visible = false;
                }
            }
        }
        //=========================================================================
        protected HtmlGenericControl
            RenderApprovalProcessTimeframeMatchControlsInContainer(
                FieldMatch apTimeframeFieldMatch, 
                bool isFirstMatchInput,
                bool isLastMatchInput)
        {
            HtmlGenericControl div = new HtmlGenericControl("div");

            // The remove button appears on every row unless this is the only one.
            if (!isFirstMatchInput ||
                (isFirstMatchInput && _reportFilter.ApprovalProcessTimeframeMatches.Count > 1))
            {
                div.Controls.Add(
                    RenderRemoveApprovalProcessTimeframeMatchItemControl(apTimeframeFieldMatch));
            }

            div.Controls.Add(
                RenderApprovalProcessTimeframeLabel(isFirstMatchInput));

            div.Controls.Add(
                RenderApprovalProcessTimeframeMatchTypeList(apTimeframeFieldMatch, isFirstMatchInput));

            div.Controls.Add(RenderApprovalProcessTimeframeMatchValueInputs(apTimeframeFieldMatch, isFirstMatchInput));
            div.Style.Add("height", "30px");
            div.Style.Add("clear", "both");
            div.Style.Add("vertical-align", "top");

            // An "or" label follows each row except the last when more than one match exists.
            if (_reportFilter.ApprovalProcessTimeframeMatches.Count > 1 && !isLastMatchInput)
            {
                div.Controls.Add(RenderFieldMatchOrLabel());
            }

            // This builder does not check IsDeleted, so every match in the collection is rendered
            // visibly.
            return div;
        }
        //=========================================================================
        protected DropDownList RenderApprovalProcessTimeframeMatchTypeList(FieldMatch apTimeframeMatch, bool isFirstMatchInput)
        {
            #region Render Match Types

            // Like the doc-type list, this field is reassigned on each row and view state is off,
            // so the selection comes from Request.Form below.
            listFilterApprovalProcessTimeframeMatch = new DropDownList();
            listFilterApprovalProcessTimeframeMatch.EnableViewState = false;
            listFilterApprovalProcessTimeframeMatch.CssClass = "dropDown";
            listFilterApprovalProcessTimeframeMatch.Style.Add("float", "left");
            listFilterApprovalProcessTimeframeMatch.Style.Add("margin-left", "5px");
            // No static ClientIDMode is set here, so the client ID follows the page's naming
            // rules, while the server ID still carries the match Guid.
            listFilterApprovalProcessTimeframeMatch.ID = aptfMatchTypePrefix + apTimeframeMatch.Id.ToString("N");
            listFilterApprovalProcessTimeframeMatch.AutoPostBack = true;
            
            // The timeframe list always offers the date match types, whatever the field's data
            // type.
            foreach (ReportFilterDateMatchType value in
                     Enum.GetValues(typeof(ReportFilterDateMatchType)))
            {
                string displayText = value.ToLocalizedString<ReportFilterDateMatchType>();

                // The Prev* items get the same extended-text rule as in the doc-type date list:
                // plain text for the item that will be selected, extended text for the others.
                if (value == ReportFilterDateMatchType.PrevDays ||
                    value == ReportFilterDateMatchType.PrevMonths ||
                    value == ReportFilterDateMatchType.PrevWeeks)
                {
                    if (Request.Form[formFieldPrefix + listFilterApprovalProcessTimeframeMatch.ID] == null ||
                        (Request.Form[formFieldPrefix + listFilterApprovalProcessTimeframeMatch.ID] != null &&
                         Request.Form[formFieldPrefix + listFilterApprovalProcessTimeframeMatch.ID] != value.ToString()))
                    {
                        if (Request.Form[formFieldPrefix + listFilterApprovalProcessTimeframeMatch.ID] != null ||
                            !_reportFilter.IsAdded ||
                            (_reportFilter.IsAdded && apTimeframeMatch.DateMatchType != value))
                        {
                            displayText = string.Format(
                                GetLocalResourceObject("SR_DateMatchType_FormatForPrev").ToString(),
                                displayText,
                                value.ToLocalizedString<ReportFilterDateMatchType>(true)
                            );
                        }
                    }
                }

                listFilterApprovalProcessTimeframeMatch.Items.Add(
                    new ListItem(displayText, value.ToString()));
            }

            ListItem li = new ListItem();

            // A posted choice is parsed back into the match's DateMatchType, so the value-input
            // builder for this row sees the new type.
            if (Request.Form[formFieldPrefix + listFilterApprovalProcessTimeframeMatch.ID] != null)
            {
                li = listFilterApprovalProcessTimeframeMatch.Items.FindByValue(
                    Request.Form[formFieldPrefix + listFilterApprovalProcessTimeframeMatch.ID]);

                apTimeframeMatch.DateMatchType = 
                    (ReportFilterDateMatchType)Enum.Parse(typeof(ReportFilterDateMatchType), 
                    li.Value);
            }
            else if (_reportFilter.IsAdded)
            {
                // With no post, an added filter selects the stored DateMatchType.
                li = listFilterApprovalProcessTimeframeMatch.Items.FindByValue(
                    apTimeframeMatch.DateMatchType.ToString());
            }

            // If no item was found, the list keeps its default first item.
            if (!string.IsNullOrEmpty(li.Value))
            {
                listFilterApprovalProcessTimeframeMatch.SelectedValue = li.Value;
            }
            #endregion

            return listFilterApprovalProcessTimeframeMatch;
        }
        //=========================================================================
        #endregion
    }
}
