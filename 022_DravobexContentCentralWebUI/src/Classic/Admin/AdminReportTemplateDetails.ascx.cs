/*
 * Builds, at request time, the rows of match inputs for two kinds of report filter, work-queue
 * arrival hour and system field, plus the label used by approval-process timeframe rows. A Show
 * method clears its panel, then walks the filter's match list and asks a container builder for one
 * div per match. Each div holds a remove button (left out when it is the only row), a label, a
 * match-type dropdown, the value input(s) and, between rows, an OR label. If the list is empty, a
 * new match with a fresh Guid is added to the filter and rendered, so the panel gets at least one
 * row. Control IDs are a prefix plus the match Guid in "N" form, and the dropdown builders read
 * Request.Form under those IDs to put the posted match type back into the FieldMatch before the
 * value inputs are built from it.
 */
namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    using Dravobex.ContentCentral.BusinessObjects;
    using static Dravobex.ContentCentral.BusinessObjects.ReportTemplate;
    using Dravobex.ContentCentral.WebUI.Admin;
    using EntitySpaces.Interfaces;
    using Infragistics.Web.UI.EditorControls;
    using Infragistics.Web.UI.LayoutControls;
    using System;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        #region SR_ApprovalStatus control renders for ApprovalStatus type filter

        /// <summary>
        /// The left margin depends on whether a remove button precedes the label. The condition
        /// reduces to "not first, or more than one match": a lone first match gets 21px, and every
        /// other row gets 5px. For example, with three matches the first row gets 5px; with one
        /// match it gets 21px.
        /// </summary>
        protected Label RenderApprovalProcessTimeframeLabel(bool isFirstMatchInput)
        {
            Label labelMatch = new Label();
            labelMatch.CssClass = "labelSmall";
            labelMatch.Style.Add("padding-top", "3px");
            if (!isFirstMatchInput || (isFirstMatchInput && _reportFilter.ApprovalProcessTimeframeMatches.Count > 1))
                labelMatch.Style.Add("margin-left", "5px");
            else
                labelMatch.Style.Add("margin-left", "21px");
            labelMatch.Style.Add("float", "left");
            labelMatch.Text = GetLocalResourceObject("SR_MatchInputTimeframe").ToString();
            return labelMatch;
        }

        #endregion

        #region SR_WorkQueueArrival control renders and methods for WorkQueueArrival type filter

        /// <summary>
        /// Only stores the chosen key on the filter. The match rows are rebuilt separately by
        /// ShowAnyWorkQueueArrivalMatchControls, which checks the same list's SelectedValue.
        /// </summary>
        protected void listFilterWorkQueueArrivals_SelectedIndexChanged(object sender, EventArgs e)
        {
            // save the selected index changed value to match key value
            _reportFilter.WorkQueueArrivalKey = listFilterWorkQueueArrivals.SelectedValue;
        }

        protected void ShowAnyWorkQueueArrivalMatchControls()
        {
            // Nothing happens unless a filter is loaded and it is of the WorkQueueArrival type;
            // otherwise the panel keeps whatever controls it had.
            if (_reportFilter != null && _reportFilter.Type == ReportFilterType.WorkQueueArrival)
            {
                // remove all controls from panel
                panelWorkQueueArrivalMatches.Controls.Clear();

                // based on the selected report filter dropdown item, make some adjustments
                if (listFilterWorkQueueArrivals.SelectedValue == ReportFilterWorkQueueArrivalKeyType.ArrivalHour.ToString())
                {
                    // show the horizontal rule above the match inputs
                    hrWorkQueueArrivalMatches.Visible = true;

                    // Match rows are built only for the ArrivalHour key. For any other key the
                    // panel stays empty after the Clear above and only the rule is hidden.
                    if (_reportFilter.WorkQueueArrivalMatches.Count > 0)
                    {
                        // generate html to render out the field match controls for the selected system field
                        bool isFirstMatchInput = true;
                        int matchNumber = 1;
                        // The last flag is true only when the counter reaches Count. With three
                        // matches the (first, last) pairs are (true, false), (false, false),
                        // (false, true), so the OR label goes after rows one and two only.
                        foreach (FieldMatch fieldMatch in _reportFilter.WorkQueueArrivalMatches)
                        {
                            panelWorkQueueArrivalMatches.Controls.Add(
                                RenderWorkQueueArrivalMatchControlsInContainer(
                                fieldMatch, isFirstMatchInput, (matchNumber == _reportFilter.WorkQueueArrivalMatches.Count)));
                            isFirstMatchInput = false;
                            matchNumber++;
                        }
                    }
                    else
                    {
                        // The new match is added to the filter before rendering, so the
                        // container's Count checks see exactly one match and the row gets no
                        // remove button and no OR label.
                        FieldMatch fieldMatch = new FieldMatch(Guid.NewGuid());
                        _reportFilter.WorkQueueArrivalMatches.Add(fieldMatch);
                        panelWorkQueueArrivalMatches.Controls.Add(
                            RenderWorkQueueArrivalMatchControlsInContainer(fieldMatch, true, true));
                    }
                }
                else
                {
                    // hide the horizontal rule above the match inputs
                    hrWorkQueueArrivalMatches.Visible = false;
                }
            }
        }

        /// <summary>
        /// The child controls are added in display order and most float left, so the order here is
        /// the visual order in the row. The type list must also be built before the value inputs
        /// because it updates the match type they depend on.
        /// </summary>
        protected HtmlGenericControl RenderWorkQueueArrivalMatchControlsInContainer(FieldMatch wqArrivalMatch, bool isFirstMatchInput, bool isLastMatchInput)
        {
            HtmlGenericControl container = new HtmlGenericControl("div");

            // remove match link
            if (!isFirstMatchInput || (isFirstMatchInput && _reportFilter.WorkQueueArrivalMatches.Count > 1))
                container.Controls.Add(RenderRemoveWorkQueueArrivalMatchItemControl(wqArrivalMatch));

            // match input label
            container.Controls.Add(RenderWorkQueueArrivalLabel(isFirstMatchInput));

            // match type list
            container.Controls.Add(RenderWorkQueueArrivalMatchTypeList(wqArrivalMatch, isFirstMatchInput));

            // match input(s) - the number will depend on the match type
            container.Controls.Add(RenderWorkQueueArrivalMatchValueInputs(wqArrivalMatch, isFirstMatchInput));

            // apply required css styles
            container.Style.Add("height", "30px");
            // Clearing both sides makes each row start below the floated children of the previous
            // row.
            container.Style.Add("clear", "both");
            container.Style.Add("vertical-align", "top");

            // 'OR' or 'blank label control' if more than one match input
            if (_reportFilter.WorkQueueArrivalMatches.Count > 1 && !isLastMatchInput)
                container.Controls.Add(RenderFieldMatchOrLabel());

            return container;
        }

        protected DropDownList RenderWorkQueueArrivalMatchTypeList(FieldMatch wqArrivalMatch, bool isFirstMatchInput)
        {
            // The shared field is replaced on every call, so after a full render it refers to the
            // dropdown of the last row built.
            listFilterWorkQueueArrivalMatch = new DropDownList();
            // View state is off; the selection is restored from Request.Form under the Guid-based
            // ID below instead.
            listFilterWorkQueueArrivalMatch.EnableViewState = false;
            listFilterWorkQueueArrivalMatch.CssClass = "dropDown";
            listFilterWorkQueueArrivalMatch.Style.Add("float", "left");
            listFilterWorkQueueArrivalMatch.Style.Add("margin-left", "5px");
            listFilterWorkQueueArrivalMatch.ID = wqaMatchTypePrefix + wqArrivalMatch.Id.ToString("N");
            // Auto postback means changing the match type reposts the page, so the value inputs
            // are rebuilt for the new type, such as the second bound for Range.
            listFilterWorkQueueArrivalMatch.AutoPostBack = true;

            // Only the ArrivalHour key fills the list, with every time match type; other keys
            // leave it empty.
            switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
            {
                case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
                    foreach (ReportFilterTimeMatchType mt in Enum.GetValues(typeof(ReportFilterTimeMatchType)))
                        listFilterWorkQueueArrivalMatch.Items.Add(new ListItem(mt.ToLocalizedString(), mt.ToString()));
                    break;
            }

            // set selected index to postback value or sorter field value
            ListItem selectedItem = new ListItem();
            // A posted value takes precedence over the stored one; the stored type is used only
            // when the filter's IsAdded is set. If neither applies, selectedItem keeps an empty
            // Value and no selection is forced, so the list shows its first item.
            if (Request.Form[listFilterWorkQueueArrivalMatch.ID] != null)
            {
                selectedItem = listFilterWorkQueueArrivalMatch.Items.FindByValue(Request.Form[listFilterWorkQueueArrivalMatch.ID]);
                switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
                {
                    case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
                        // Writing the posted type back into the match is what lets
                        // RenderWorkQueueArrivalMatchValueInputs, called next by the container,
                        // decide whether a second bound is needed.
                        wqArrivalMatch.TimeMatchType = (ReportFilterTimeMatchType)Enum.Parse(typeof(ReportFilterTimeMatchType), selectedItem.Value);
                        break;
                }
            }
            else if (_reportFilter.IsAdded)
            {
                switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
                {
                    case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
                        selectedItem = listFilterWorkQueueArrivalMatch.Items.FindByValue(wqArrivalMatch.TimeMatchType.ToString());
                        break;
                }
            }

            // if selected item has a value then set its selected value
            if (!string.IsNullOrEmpty(selectedItem.Value))
                listFilterWorkQueueArrivalMatch.SelectedValue = selectedItem.Value;

            return listFilterWorkQueueArrivalMatch;
        }

        protected HtmlGenericControl RenderWorkQueueArrivalMatchValueInputs(FieldMatch wqArrivalMatch, bool isFirstMatchInput)
        {
            // The 150px default is used only when the key is not ArrivalHour; hour editors are
            // narrowed to 25px.
            string valueInputWidth = "150px";
            Unit pixelWidth = Unit.Pixel(250);

            switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
            {
                case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
                    valueInputWidth = "25px";
                    break;
            }

            HtmlGenericControl containedControls = new HtmlGenericControl("span");
            HtmlGenericControl inputControlContainer = new HtmlGenericControl("span");
            inputControlContainer.Style.Add("margin-left", "5px");

            // When the match takes no user value, the returned span is empty and the row shows
            // only label and type list.
            if (wqArrivalMatch.AcceptsUserValue)
            {
                // generate match value input that can be any editor control object but default to empty web control object
                WebControl inputControl = new WebControl(HtmlTextWriterTag.Unknown);
                // The Unknown-tag WebControl is a placeholder that is replaced by a real editor
                // only for the ArrivalHour key.
                switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
                {
                    case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
                        // The integer editor accepts hours 0 to 23 and starts at 12. A stored
                        // Value of "7" sets it to 7, while an empty or non-numeric Value leaves
                        // 12.
                        WebNumericEditor nControl = new WebNumericEditor();
                        nControl.DataMode = NumericDataMode.Int;
                        nControl.Value = 12;
                        nControl.MinValue = 0;
                        nControl.MaxValue = 23;

                        int intNumericValue;
                        if (!string.IsNullOrEmpty(wqArrivalMatch.Value) && int.TryParse(wqArrivalMatch.Value, out intNumericValue))
                            nControl.ValueInt = intNumericValue;
                        inputControl = nControl;
                        break;
                }
                // The Guid-based ID ties the posted editor value back to this match on the next
                // request.
                inputControl.ID = wqaMatchInputPrefix + wqArrivalMatch.Id.ToString("N");
                inputControl.Style.Add("float", "left");
                inputControl.Style.Add("width", valueInputWidth);
                inputControl.Style.Add("padding", "0");
                inputControl.Style.Add("margin", "0");
                inputControlContainer.Controls.Add(inputControl);
                containedControls.Controls.Add(inputControlContainer);

                // create the 'AND' label and additional match input for some match types that need them
                bool needsAndInput = false;
                // Only Range takes a second bound, so it alone adds the "and" label
                // and a second hour editor.
                switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
                {
                    case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
                        // Among time match types only Range takes a second bound; every other type
                        // renders a single editor.
                        switch (wqArrivalMatch.TimeMatchType)
                        {
                            case ReportFilterTimeMatchType.Range:
                                needsAndInput = true;
                                break;
                        }
                        break;
                }
                if (needsAndInput)
                {
                    // create the 'AND' label
                    Label andLabel = new Label();
                    andLabel.Text = GetLocalResourceObject("SR_MatchInputAnd").ToString();
                    andLabel.CssClass = "labelSmall";
                    andLabel.Style.Add("float", "left");
                    andLabel.Style.Add("padding", "3px 5px 0px 5px");
                    containedControls.Controls.Add(andLabel);

                    // create the second match input
                    inputControlContainer = new HtmlGenericControl("span");
                    // The container variable is reused for a fresh span so the second editor gets
                    // its own 5px margin wrapper, separate from the first.
                    inputControlContainer.Style.Add("margin-left", "5px");
                    WebControl inputControl2 = new WebControl(HtmlTextWriterTag.Unknown);
                    switch (_reportFilter.WorkQueueArrivalKeyEnum.Value)
                    {
                        case ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
                            // The second editor reads Value2 and defaults to 13. For a Range with
                            // Value "9" and empty Value2, the row shows 9 and 13.
                            WebNumericEditor nControl2 = new WebNumericEditor();
                            nControl2.DataMode = NumericDataMode.Int;
                            nControl2.Value = 13;
                            nControl2.MinValue = 0;
                            nControl2.MaxValue = 23;

                            int intNumericValue;
                            if (!string.IsNullOrEmpty(wqArrivalMatch.Value2) && int.TryParse(wqArrivalMatch.Value2, out intNumericValue))
                                nControl2.ValueInt = intNumericValue;
                            inputControl2 = nControl2;
                            break;
                    }
                    // A separate prefix keeps the second bound's ID distinct from the first, which
                    // shares the same Guid.
                    inputControl2.ID = wqaMatchInput2Prefix + wqArrivalMatch.Id.ToString("N");
                    inputControl2.Style.Add("float", "left");
                    inputControl2.Style.Add("width", valueInputWidth);
                    inputControl2.Style.Add("padding", "0");
                    inputControl2.Style.Add("margin", "0");
                    inputControlContainer.Controls.Add(inputControl2);
                    containedControls.Controls.Add(inputControlContainer);
                }
            }
            return containedControls;
        }

        protected ImageButton RenderRemoveWorkQueueArrivalMatchItemControl(FieldMatch wqArrivalMatch)
        {
            ImageButton deleteButton = new ImageButton();
            deleteButton.ID = wqaMatchRemovePrefix + wqArrivalMatch.Id.ToString("N");
            // The URL is only a query string, so the button posts back to the current page with
            // the remove-event key set to this match's Guid.
            deleteButton.PostBackUrl = "?" + wqaEventRemoveFieldMatch + "=" + wqArrivalMatch.Id.ToString("N");
            deleteButton.ImageUrl = "~/Classic/images/delete.png";
            deleteButton.Style.Add("margin-top", "3px");
            deleteButton.Style.Add("float", "left");
            return deleteButton;
        }

        /// <summary>
        /// Uses the same margin rule as the timeframe label: 21px only for a lone first match, 5px
        /// otherwise, matching when a remove button is placed before it.
        /// </summary>
        protected Label RenderWorkQueueArrivalLabel(bool isFirstMatchInput)
        {
            Label labelMatch = new Label();
            labelMatch.CssClass = "labelSmall";
            labelMatch.Style.Add("padding-top", "3px");
            if (!isFirstMatchInput || (isFirstMatchInput && _reportFilter.WorkQueueArrivalMatches.Count > 1))
                labelMatch.Style.Add("margin-left", "5px");
            else
                labelMatch.Style.Add("margin-left", "21px");
            labelMatch.Style.Add("float", "left");
            labelMatch.Text = GetLocalResourceObject("SR_MatchInputArrivalHour").ToString();
            return labelMatch;
        }

        #endregion

        #region SR_SystemField control renders and methods for SystemField type filter

        /// <summary>
        /// Stores the chosen system field key on the filter; the match rows are rebuilt by
        /// ShowAnySystemFieldMatchControls.
        /// </summary>
        protected void listFilterSystemFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            // save the selected index changed value to match key value
            _reportFilter.SystemFieldKey = listFilterSystemFields.SelectedValue;
        }

        protected void ShowAnySystemFieldMatchControls()
        {
            // Unlike the arrival rows, no key check is made here: any SystemField filter gets
            // rows, and the items offered depend on SystemFieldType.
            if (_reportFilter != null && _reportFilter.Type == ReportFilterType.SystemField)
            {
                // remove all controls from panel
                panelSystemFieldMatches.Controls.Clear();

                if (_reportFilter.SystemFieldMatches.Count > 0)
                {
                    // generate html to render out the field match controls for the selected system field
                    bool isFirstMatchInput = true;
                    int matchNumber = 1;
                    // The last flag follows the same counting as the arrival rows, so the OR label
                    // appears after every row except the final one.
                    foreach (FieldMatch fieldMatch in _reportFilter.SystemFieldMatches)
                    {
                        panelSystemFieldMatches.Controls.Add(
                            RenderSystemFieldMatchControlsInContainer(
                            fieldMatch, isFirstMatchInput, (matchNumber == _reportFilter.SystemFieldMatches.Count)));
                        isFirstMatchInput = false;
                        matchNumber++;
                    }
                }
                else
                {
                    // As with arrival rows, the new match joins the filter first so it renders as
                    // a lone row with no remove button.
                    FieldMatch fieldMatch = new FieldMatch(Guid.NewGuid());
                    _reportFilter.SystemFieldMatches.Add(fieldMatch);
                    panelSystemFieldMatches.Controls.Add(
                        RenderSystemFieldMatchControlsInContainer(fieldMatch, true, true));
                }
            }
        }

        /// <summary>
        /// Follows the same layout and call order as the arrival container: remove button, label,
        /// type list, then value inputs built from the match type the list has just set.
        /// </summary>
        protected HtmlGenericControl RenderSystemFieldMatchControlsInContainer(FieldMatch systemFieldMatch, bool isFirstMatchInput, bool isLastMatchInput)
        {
            HtmlGenericControl container = new HtmlGenericControl("div");

            // remove match link
            if (!isFirstMatchInput || (isFirstMatchInput && _reportFilter.SystemFieldMatches.Count > 1))
                container.Controls.Add(RenderRemoveSystemFieldMatchItemControl(systemFieldMatch));

            // match input label
            container.Controls.Add(RenderSystemFieldValueLabel(isFirstMatchInput));

            // match type list
            container.Controls.Add(RenderSystemFieldMatchTypeList(systemFieldMatch, isFirstMatchInput));

            // match input(s) - the number will depend on the match type
            container.Controls.Add(RenderSystemFieldMatchValueInputs(systemFieldMatch, isFirstMatchInput));

            // apply required css styles
            container.Style.Add("height", "30px");
            container.Style.Add("clear", "both");
            container.Style.Add("vertical-align", "top");

            // 'OR' or 'blank label control' if more than one match input
            if (_reportFilter.SystemFieldMatches.Count > 1 && !isLastMatchInput)
                container.Controls.Add(RenderFieldMatchOrLabel());

            return container;
        }

        protected DropDownList RenderSystemFieldMatchTypeList(FieldMatch systemFieldMatch, bool isFirstMatchInput)
        {
            // This shared field is reassigned per row, so after rendering it holds the dropdown of
            // the last system field match.
            listFilterSystemFieldMatch = new DropDownList();
            listFilterSystemFieldMatch.EnableViewState = false;
            listFilterSystemFieldMatch.CssClass = "dropDown";
            listFilterSystemFieldMatch.Style.Add("float", "left");
            listFilterSystemFieldMatch.Style.Add("margin-left", "5px");
            listFilterSystemFieldMatch.ID = sfMatchTypePrefix + systemFieldMatch.Id.ToString("N");
            listFilterSystemFieldMatch.AutoPostBack = true;

            // The list is filled from the text, numeric or date match enums by field type; any
            // other type leaves it empty.
            switch (_reportFilter.SystemFieldType)
            {
                case SystemFieldDataType.Text:
                    foreach (ReportFilterTextMatchType mt in Enum.GetValues(typeof(ReportFilterTextMatchType)))
                        listFilterSystemFieldMatch.Items.Add(new ListItem(mt.ToLocalizedString(), mt.ToString()));
                    break;
                case SystemFieldDataType.Numeric:
                    foreach (ReportFilterNumericMatchType nt in Enum.GetValues(typeof(ReportFilterNumericMatchType)))
                        listFilterSystemFieldMatch.Items.Add(new ListItem(nt.ToLocalizedString(), nt.ToString()));
                    break;
                case SystemFieldDataType.Date:
                    foreach (ReportFilterDateMatchType dt in Enum.GetValues(typeof(ReportFilterDateMatchType)))
                    {
                        string matchTypeDisplayValue = dt.ToLocalizedString();

                        switch (dt)
                        {
                            // The three previous-period items get the extended "FormatForPrev"
                            // text unless they are the current selection. With a posted value,
                            // every Prev item except the posted one is formatted. Without one, an
                            // item keeps its plain name only when the filter's IsAdded is set and
                            // the stored date type equals it. For example, if PrevWeeks is posted,
                            // PrevDays and PrevMonths are formatted and PrevWeeks is not.
                            case ReportFilterDateMatchType.PrevDays:
                            case ReportFilterDateMatchType.PrevWeeks:
                            case ReportFilterDateMatchType.PrevMonths:
                                if (Request.Form[listFilterSystemFieldMatch.ID] == null ||
                                    (Request.Form[listFilterSystemFieldMatch.ID] != null &&
                                    Request.Form[listFilterSystemFieldMatch.ID] != dt.ToString()))
                                {
                                    if (Request.Form[listFilterSystemFieldMatch.ID] != null ||
                                    (!_reportFilter.IsAdded || (_reportFilter.IsAdded && systemFieldMatch.DateMatchType != dt)))
                                    {
                                        matchTypeDisplayValue = string.Format(GetLocalResourceObject("SR_DateMatchType_FormatForPrev").ToString(),
                                            matchTypeDisplayValue, dt.ToLocalizedString(true));
                                    }
                                }
                                break;
                        }

                        listFilterSystemFieldMatch.Items.Add(new ListItem(matchTypeDisplayValue, dt.ToString()));
                    }
                    break;
            }

            // set selected index to postback value or sorter field value
            ListItem selectedItem = new ListItem();
            // Same precedence as the arrival list: the posted value first, then the stored type
            // when the filter's IsAdded is set, otherwise no forced selection.
            if (Request.Form[listFilterSystemFieldMatch.ID] != null)
            {
                selectedItem = listFilterSystemFieldMatch.Items.FindByValue(Request.Form[listFilterSystemFieldMatch.ID]);
                switch (_reportFilter.SystemFieldType)
                {
                    case SystemFieldDataType.Text:
                        systemFieldMatch.TextMatchType = (ReportFilterTextMatchType)Enum.Parse(typeof(ReportFilterTextMatchType), selectedItem.Value);
                        break;
                    case SystemFieldDataType.Numeric:
                        systemFieldMatch.NumericMatchType = (ReportFilterNumericMatchType)Enum.Parse(typeof(ReportFilterNumericMatchType), selectedItem.Value);
                        break;
                    case SystemFieldDataType.Date:
                        // The posted type is saved on the match so the value inputs built next for
                        // this row follow the newly chosen date type.
                        systemFieldMatch.DateMatchType = (ReportFilterDateMatchType)Enum.Parse(typeof(ReportFilterDateMatchType), selectedItem.Value);
                        break;
                }
            }
            else if (_reportFilter.IsAdded)
            {
                switch (_reportFilter.SystemFieldType)
                {
                    case SystemFieldDataType.Text:
                        selectedItem = listFilterSystemFieldMatch.Items.FindByValue(systemFieldMatch.TextMatchType.ToString());
                        break;
                    case SystemFieldDataType.Numeric:
                        selectedItem = listFilterSystemFieldMatch.Items.FindByValue(systemFieldMatch.NumericMatchType.ToString());
                        break;
                    case SystemFieldDataType.Date:
                        selectedItem = listFilterSystemFieldMatch.Items.FindByValue(systemFieldMatch.DateMatchType.ToString());
                        break;
                }
            }

            // if selected item has a value then set its selected value
            if (!string.IsNullOrEmpty(selectedItem.Value))
                listFilterSystemFieldMatch.SelectedValue = selectedItem.Value;

            return listFilterSystemFieldMatch;
        }
        #endregion

    }
}
