/*
 * Builds the admin page's controls for editing one report template's system field filters and its
 * report segments. For a system field match, it creates the value editors, an optional second
 * "and" editor for range matches, a unit label for relative dates, and a remove button. Segment
 * editing works on the in-memory _reportSegments collection, which the type list, the doc type
 * field list, the grid binding, the row buttons and the row commands all read or replace. Each
 * reorder or delete rebuilds that collection, rebinds the grid and then rebuilds the output
 * columns, so segment columns follow the new order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Utility;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;
using Infragistics.Web.UI.EditorControls;
using Newtonsoft.Json;
using EntitySpaces.Core;
using Newtonsoft.Json.Linq;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class AdminReportTemplateDetails : AdminBasePage
    {
        #region Page Content - Properties and Methods

        /// <summary>
        /// Creates the value input controls for a system field match
        /// </summary>
        /// <param name="systemFieldMatch">The match to render the inputs for</param>
        /// <param name="isFirstMatchInput">Indicates whether this is the first
        /// match input</param>
        /// <returns>Returns a collection of controls based on user choices</returns>
        protected HtmlGenericControl RenderSystemFieldMatchValueInputs(
            FieldMatch systemFieldMatch, bool isFirstMatchInput)
        {
            // Sets the editor width from the filter's field type: Text gets 250px, Numeric 100px,
            // Date 75px, and any other type keeps this 150px default.
            string controlWidth = "150px";
            Unit unitWidth = Unit.Pixel(250);
            switch (_reportFilter.SystemFieldType)
            {
                case SystemFieldDataType.Text:
                    controlWidth = "250px";
                    break;
                case SystemFieldDataType.Numeric:
                    controlWidth = "100px";
                    break;
                case SystemFieldDataType.Date:
                    controlWidth = "75px";
                    break;
                default:
                    break;
            }

            // The outer span is the method's result and holds every control added below. The inner
            // span adds a 5px left gap around a single editor.
            HtmlGenericControl span = new HtmlGenericControl("span");
            HtmlGenericControl innerSpan = new HtmlGenericControl("span");
            innerSpan.Style.Add("margin-left", "5px");

            #region Add controls
            // Editors are only created when the match takes a user value. A relative date match
            // still falls through to the unit label further down even when no editor is made.
            if (systemFieldMatch.AcceptsUserValue)
            {
                // Relative date matches, such as a number of days, use a small integer box instead
                // of a date picker.
                if (systemFieldMatch.DateTypeUsesNumericInput)
                {
                    // The integer editor accepts 1 to 999, which matches the 3 character limit. It
                    // cannot be left empty, and it starts at 1.
                    WebNumericEditor numericInput = new WebNumericEditor();
                    // The id is the prefix plus the match Id in "N" format (32 hex digits, no
                    // hyphens). This gives each match's editor a distinct id.
                    numericInput.ID = sfMatchInputPrefix + systemFieldMatch.Id.ToString("N");
                    numericInput.MaxValue = 999;
                    numericInput.MinValue = 1;
                    numericInput.Value = 1;
                    numericInput.Nullable = false;
                    numericInput.DataMode = Infragistics.Web.UI.EditorControls.NumericDataMode.Int;
                    numericInput.MaxLength = 3;
                    numericInput.Style.Add("float", "left");
                    numericInput.Style.Add("width", "40px");
                    numericInput.Style.Add("padding", "0");
                    numericInput.Style.Add("margin", "0");

                    int numericValue;
                    // If the stored value is empty or is not an integer, the editor keeps its
                    // default of 1. For example, "7" shows 7, while "abc" shows 1.
                    if (!String.IsNullOrEmpty((systemFieldMatch.Value))
                        && Int32.TryParse(systemFieldMatch.Value, out numericValue))
                    {
                        numericInput.ValueInt = numericValue;
                    }

                    innerSpan.Controls.Add(numericInput);
                    span.Controls.Add(innerSpan);
                }
                else
                {
                    // Starts as a bare control with an unknown tag. A field type not handled below
                    // therefore still gets an element with the same id and styles.
                    WebControl inputControl = new WebControl(HtmlTextWriterTag.Unknown);
                    switch (_reportFilter.SystemFieldType)
                    {
                        case SystemFieldDataType.Text:
                            WebTextEditor shortTextInput = new WebTextEditor();
                            shortTextInput.Text = systemFieldMatch.Value;
                            inputControl = shortTextInput;
                            break;
                        case SystemFieldDataType.Numeric:
                            WebNumericEditor numericInput = new WebNumericEditor();
                            numericInput.DataMode = NumericDataMode.Double;
                            numericInput.ValueText = systemFieldMatch.Value;
                            inputControl = numericInput;
                            break;
                        case SystemFieldDataType.Date:
                            // Date editing is shown as MM/dd/yyyy, but the stored value is read as
                            // yyyy-MM-dd in the invariant culture.
                            WebDateTimeEditor dateInput = new WebDateTimeEditor();
                            dateInput.MinimumNumberOfValidFields = 1;
                            dateInput.EditModeFormat = "MM/dd/yyyy";
                            DateTime date = DateTime.ParseExact("1900-01-01", "yyyy-MM-dd",
                                System.Globalization.CultureInfo.InvariantCulture);
                            // If the stored value does not parse, Date is never assigned, and the
                            // editor keeps its own default.
                            if (DateTime.TryParseExact(systemFieldMatch.Value, "yyyy-MM-dd",
                                System.Globalization.CultureInfo.InvariantCulture,
                                System.Globalization.DateTimeStyles.None, out date))
                            {
                                dateInput.Date = date;
                            }
                            inputControl = dateInput;
                            break;
                        default:
                            break;
                    }
                    // The first editor of a match uses sfMatchInputPrefix. The second editor of a
                    // range uses sfMatchInput2Prefix, so the two stay distinct for the same match
                    // Id.
                    inputControl.ID = sfMatchInputPrefix + systemFieldMatch.Id.ToString("N");
                    inputControl.Style.Add("float", "left");
                    inputControl.Style.Add("width", controlWidth);
                    inputControl.Style.Add("padding", "0");
                    inputControl.Style.Add("margin", "0");
                    innerSpan.Controls.Add(inputControl);
                    span.Controls.Add(innerSpan);

                    // If it's a between comparison, provide the second input
                    bool isBetween = false;
                    // Only Numeric and Date matches can be ranges. Any other type never gets a
                    // second editor.
                    switch (_reportFilter.SystemFieldType)
                    {
                        case SystemFieldDataType.Numeric:
                            ReportTemplate.ReportFilterNumericMatchType matchTypeNumeric =
                                systemFieldMatch.NumericMatchType;
                            if (matchTypeNumeric == ReportTemplate.ReportFilterNumericMatchType.Range)
                            {
                                isBetween = true;
                            }
                            break;
                        case SystemFieldDataType.Date:
                            ReportTemplate.ReportFilterDateMatchType matchTypeDate =
                                systemFieldMatch.DateMatchType;
                            if (matchTypeDate == ReportTemplate.ReportFilterDateMatchType.Range)
                            {
                                isBetween = true;
                            }
                            break;
                        default:
                            break;
                    }

                    if (isBetween)
                    {
                        // The localized "and" label sits between the two range editors, in the
                        // same span.
                        Label labelAnd = new Label();
                        labelAnd.Text = GetLocalResourceObject("SR_MatchInputAnd").ToString();
                        labelAnd.CssClass = "labelSmall";
                        labelAnd.Style.Add("float", "left");
                        labelAnd.Style.Add("padding", "3px 5px 0px 5px");
                        span.Controls.Add(labelAnd);

                        // A fresh inner span is needed so the second editor gets its own 5px
                        // margin. Reusing the first one would nest both editors together.
                        innerSpan = new HtmlGenericControl("span");
                        innerSpan.Style.Add("margin-left", "5px");

                        // Builds the second editor the same way as the first, but from Value2
                        // instead of Value.
                        inputControl = new WebControl(HtmlTextWriterTag.Unknown);
                        switch (_reportFilter.SystemFieldType)
                        {
                            case SystemFieldDataType.Text:
                                WebTextEditor shortTextInput = new WebTextEditor();
                                shortTextInput.Text = systemFieldMatch.Value2;
                                inputControl = shortTextInput;
                                break;
                            case SystemFieldDataType.Numeric:
                                WebNumericEditor numericInput = new WebNumericEditor();
                                numericInput.DataMode = NumericDataMode.Double;
                                numericInput.ValueText = systemFieldMatch.Value2;
                                inputControl = numericInput;
                                break;
                            case SystemFieldDataType.Date:
                                WebDateTimeEditor dateInput = new WebDateTimeEditor();
                                dateInput.MinimumNumberOfValidFields = 1;
                                dateInput.EditModeFormat = "MM/dd/yyyy";
                                DateTime date = DateTime.ParseExact("1900-01-01", "yyyy-MM-dd",
                                    System.Globalization.CultureInfo.InvariantCulture);
                                if (DateTime.TryParseExact(systemFieldMatch.Value2, "yyyy-MM-dd",
                                    System.Globalization.CultureInfo.InvariantCulture,
                                    System.Globalization.DateTimeStyles.None, out date))
                                {
                                    dateInput.Date = date;
                                }
                                inputControl = dateInput;
                                break;
                            default:
                                break;
                        }
                        inputControl.ID = sfMatchInput2Prefix + systemFieldMatch.Id.ToString("N");
                        inputControl.Style.Add("float", "left");
                        inputControl.Style.Add("width", controlWidth);
                        inputControl.Style.Add("padding", "0");
                        inputControl.Style.Add("margin", "0");
                        innerSpan.Controls.Add(inputControl);
                        span.Controls.Add(innerSpan);
                    }
                }
            }
            #endregion

            #region Add labels
            // The unit label is added whenever the match uses numeric date input, whether or not
            // an editor was added above.
            if (systemFieldMatch.DateTypeUsesNumericInput)
            {
                //Unfortunately, for the dates, we don't replace the individual
                //fields and give the user an entirely different kind of input
                //instead, we use the already existing numeric input date control.
                //And we stick a label after it as appropriate saying day, week, month, or year
                Label labelDate = new Label();
                labelDate.CssClass = "labelSmall";
                labelDate.Style.Add("padding", "3px 5px 0px 5px");
                labelDate.Style.Add("float", "left");
                // Passes true to the localizing helper, with the date match type as the label
                // text.
                labelDate.Text = systemFieldMatch.DateMatchType
                    .ToLocalizedString<ReportTemplate.ReportFilterDateMatchType>(true);
                span.Controls.Add(labelDate);
            }
            #endregion

            return span;
        }

        /// <summary>
        /// Builds the delete icon for one system field match.
        /// </summary>
        protected ImageButton RenderRemoveSystemFieldMatchItemControl(
            FieldMatch systemFieldMatch)
        {
            ImageButton button = new ImageButton();
            button.ID = sfMatchRemovePrefix + systemFieldMatch.Id.ToString("N");
            // Posts back to the same page with a query string of the form ?<event>=<match Id in N
            // format>. The match to remove is carried in the URL rather than in a command
            // argument.
            button.PostBackUrl = "?" + sfEventRemoveFieldMatch + "=" + systemFieldMatch.Id.ToString("N");
            button.ImageUrl = "~/Classic/images/delete.png";

            button.Style.Add("margin-top", "3px"); // Push it down a few px
            button.Style.Add("float", "left");

            return button;
        }

        /// <summary>
        /// Builds the localized "field value" caption shown before a match's editors.
        /// </summary>
        protected Label RenderSystemFieldValueLabel(bool isFirstMatchInput)
        {
            Label labelValue = new Label();
            labelValue.CssClass = "labelSmall";
            labelValue.Style.Add("padding-top", "3px");
            // Starting default for non-first systemFieldMatch items
            if (!isFirstMatchInput ||
                (isFirstMatchInput && _reportFilter.SystemFieldMatches.Count > 1))
            {
                labelValue.Style.Add("margin-left", "5px");
            }
            else
            {
                labelValue.Style.Add("margin-left", "21px");
            }
            labelValue.Style.Add("float", "left");
            labelValue.Text = GetLocalResourceObject("SR_MatchInputFieldValue").ToString();

            return labelValue;
        }

        #endregion


        #region  Page Segments - Variables, Properties and Methods

        /// <summary>
        /// Puts the segment panel back into its normal state: content and main buttons are shown,
        /// and the error panel and back button are hidden. It is the counterpart of
        /// ShowSegmentError.
        /// </summary>
        protected void ResetPanelSegments()
        {
            panelSegmentContent.Visible = true;

            panelSegmentError.Visible = false;

            panelSegmentMainButtons.Visible = true;
            panelSegmentBackButton.Visible = false;
        }

        /// <summary>
        /// Replaces the segment editor with an error message. Only the back button remains, so the
        /// user cannot save from this state.
        /// </summary>
        protected void ShowSegmentError(string errorMessage)
        {
            panelSegmentContent.Visible = false;

            panelSegmentError.Visible = true;

            panelSegmentMainButtons.Visible = false;
            panelSegmentBackButton.Visible = true;

            labelSegmentError.Text = errorMessage;
        }

        /// <summary>
        /// Rebuilds the segment type dropdown from every value of ReportSegmentType, skipping types
        /// that cannot be added again.
        /// </summary>
        protected void FillSegmentTypes()
        {
            listSegmentType.Items.Clear();
            // Hiding the catalog type if the user already has a catalog segment.
            // Hiding the docType type if the user already has a docType segment.
            // Doc type fields are only offered if any are available.
            // That's why we check them in a separate method.
            foreach (ReportTemplate.ReportSegmentType segmentType in System.Enum.GetValues(typeof(ReportTemplate.ReportSegmentType)))
            {
                // Catalog and DocType are offered only while no segment of that type exists.
                // ApprovalProcess also needs the report type to be ApprovalProcessDocuments. All
                // other types are always listed.
                switch (segmentType)
                {
                    case ReportTemplate.ReportSegmentType.Catalog:
                        if (ReportSegmentsHaveCatalogSegment)
                        {
                            continue;
                        }
                        break;
                    case ReportTemplate.ReportSegmentType.DocType:
                        if (ReportSegmentsHaveDocTypeSegment)
                        {
                            continue;
                        }
                        break;
                    case ReportTemplate.ReportSegmentType.DocTypeField:
                        // If this function returns false, we skip adding it to 
                        // the list of choices
                        if (!FillSegmentDocTypeFields())
                        {
                            continue;
                        }
                        break;
                    case ReportTemplate.ReportSegmentType.ApprovalProcess:
                        if (ReportSegmentsHaveApprovalProcessSegment || _report.TypeEnum.Value != ReportTemplate.ReportType.ApprovalProcessDocuments)
                        {
                            continue;
                        }
                        break;
                }
                listSegmentType.Items.Add(new ListItem(
                    segmentType.ToLocalizedString<ReportTemplate.ReportSegmentType>(), segmentType.ToString()));
            }

            // If every type was filtered out, the error panel replaces the editor.
            if (listSegmentType.Items.Count == 0)
            {
                ShowSegmentError(GetLocalResourceObject("SR_NoAvailableSegments").ToString());
            }

            // The type is locked once the segment being edited has an Id, so only a new segment
            // can change its type.
            if (_reportSegment == null || _reportSegment.Id == null)
            {
                listSegmentType.Enabled = true;
            }
            else
            {
                listSegmentType.Enabled = false;
            }
        }

        /// <summary>
        /// Fills the doc type field dropdown and returns true when at least one field is available.
        /// FillSegmentTypes uses that result to decide whether to offer the DocTypeField type.
        /// </summary>
        protected bool FillSegmentDocTypeFields()
        {

            listSegmentDocTypeFields.Items.Clear();
            List<Guid> docTypeFieldIds = new List<Guid>();
            Dictionary<Guid, string> docTypeFieldNamesWithType = new Dictionary<Guid, string>();

            // Both collections are filled by reference. Every id added to the list needs a name in
            // the dictionary, or the indexer below throws.
            GetCommonDocTypeFieldsByFilters(ref docTypeFieldIds, ref docTypeFieldNamesWithType);

            // A field is left out when another segment that already has an Id uses it. The field
            // of the segment currently being edited is still shown.
            foreach (Guid fieldId in docTypeFieldIds)
            {
                // Filter out existing one ONLY if we aren't currently editing it
                if (_reportSegment.Id == null)
                {
                    // Case for a new segment: any field already owned by a saved segment is
                    // skipped.
                    if (_reportSegments.FindByDocTypeFieldId(fieldId) != null)
                    {
                        if (_reportSegments.FindByDocTypeFieldId(fieldId).Id != null)
                        {
                            continue;
                        }
                    }
                }
                // Case for editing: other segments' fields are skipped, but this segment's own
                // field stays so it can be shown as selected.
                if (_reportSegment.Id != null)
                {
                    if (_reportSegment.DocTypeFieldId != fieldId)
                    {
                        if (_reportSegments.FindByDocTypeFieldId(fieldId) != null)
                        {
                            if (_reportSegments.FindByDocTypeFieldId(fieldId).Id != null)
                            {
                                continue;
                            }
                        }
                    }

                }

                listSegmentDocTypeFields.Items.Add(
                    new ListItem(docTypeFieldNamesWithType[fieldId], fieldId.ToString("N")));
            }

            // When an existing segment already has a field, the list is locked to that field and
            // it is selected if present. Otherwise the user may pick one.
            if (_reportSegment.Id != null)
            {
                if (_reportSegment.DocTypeFieldId != null)
                {
                    listSegmentDocTypeFields.Enabled = false;
                    if (listSegmentDocTypeFields.Items.FindByValue(
                        _reportSegment.DocTypeFieldId.Value.ToString("N")) != null)
                    {
                        listSegmentDocTypeFields.SelectedValue = _reportSegment.DocTypeFieldId.Value.ToString("N");
                    }
                }
                else
                {
                    listSegmentDocTypeFields.Enabled = true;
                }
            }
            else
            {
                listSegmentDocTypeFields.Enabled = true;
            }

            // Reflect the selected field in the segment
            bool itemsFound = listSegmentDocTypeFields.Items.Count > 0;
            // Calls the change handler directly, with null sender and args, to copy the current
            // selection into _reportSegment. The handler must therefore not use its parameters.
            if (itemsFound)
            {
                listSegmentDocTypeFields_SelectedIndexChanged(null, null);
            }

            return itemsFound;
        }

        /// <summary>
        /// Reloads all segments of the current template from storage, replacing any unsaved
        /// in-memory changes, and then binds the grid. It needs _report.Id to have a value.
        /// </summary>
        protected void LoadSegments()
        {
            _reportSegments = new ReportSegmentCollection();
            _reportSegments.LoadByReportTemplateId(_report.Id.Value);

            BindSegments();
        }

        /// <summary>
        /// Binds _reportSegments to the grid. The page number is restored from session and stored
        /// back through the grid's SetPageFromSession helper.
        /// </summary>
        protected void BindSegments()
        {
            Session.Add(session_reportSegmentsPageNo, gvSegments.SetPageFromSession(
                Session[session_reportSegmentsPageNo], _reportSegments.Count));

            ReportSegment rs = new ReportSegment();

            // Columns are added only on the first bind. Setting DataKeyNames to "Id" at the end
            // marks the grid as set up, so later binds do not duplicate the columns.
            if (Array.IndexOf(gvSegments.DataKeyNames, "Id") == -1)
            {
                BoundField field = new BoundField();
                field.DataField = "Id";
                field.Visible = false;
                gvSegments.Columns.Add(field);

                field = new BoundField();
                // The type column is found later by its localized header text and its cell is
                // parsed as an enum name. This header and the one used in RowDataBound must come
                // from the same resource key.
                field.DataField = "TypeEnum";
                field.HeaderText = GetLocalResourceObject("SR_Grid_Type").ToString();
                field.SortExpression = field.DataField;
                gvSegments.Columns.Add(field);

                field = new BoundField();
                field.DataField = "Details";
                field.HeaderText = GetLocalResourceObject("SR_Grid_Details").ToString();
                field.SortExpression = field.DataField;
                field.ItemStyle.Font.Bold = true;
                gvSegments.Columns.Add(field);

                gvSegments.DataKeyNames = new string[] { "Id" };
            }

            gvSegments.DataSource = _reportSegments;
            gvSegments.DataBind(_reportSegments.Count);
        }

        /// <summary>
        /// For each data row, localizes the type text and decides which move buttons to show. Each
        /// button's CommandArgument is set to the row index on the page.
        /// </summary>
        protected void gvSegments_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            // Converts the row index on the page to an index in the whole collection. For example,
            // row 2 on page 1 with a page size of 10 gives 12.
            int dsIndex = e.Row.RowIndex + (gvSegments.PageIndex * gvSegments.PageSize);
            int iType = gvSegments.GetColumnIndexByHeaderText(GetLocalResourceObject("SR_Grid_Type").ToString());
            // The cell still holds the enum name bound from TypeEnum, so it is parsed here before
            // being replaced with localized text.
            ReportTemplate.ReportSegmentType type = (ReportTemplate.ReportSegmentType)Enum.Parse(
                typeof(ReportTemplate.ReportSegmentType), e.Row.Cells[iType].Text);

            #region Localize some fields
            e.Row.Cells[iType].Text = type.ToLocalizedString<ReportTemplate.ReportSegmentType>();
            #endregion

            #region UP button
            ImageButton button = e.Row.FindControl("ibMoveItemUp") as ImageButton;
            button.CommandArgument = e.Row.RowIndex.ToString();
            // The first segment overall has no up button.
            if (dsIndex == 0)
            {
                button.Visible = false;
            }
            // In the case that catalog and doctype are both there,
            // don't move doctype up
            if (ReportSegmentsHaveCatalogSegment
                && ReportSegmentsHaveDocTypeSegment
                && _reportSegments[dsIndex].TypeEnum == ReportTemplate.ReportSegmentType.DocType)
            {
                button.Visible = false;
            }
            #endregion

            #region DOWN button
            button = e.Row.FindControl("ibMoveItemDown") as ImageButton;
            button.CommandArgument = e.Row.RowIndex.ToString();
            // The last segment overall has no down button. This also means the down command is
            // never sent for the last segment.
            if (dsIndex == _reportSegments.Count - 1)
            {
                button.Visible = false;
            }
            // In the case that catalog and doctype are both there,
            // don't move catalog down
            if (ReportSegmentsHaveCatalogSegment
                && ReportSegmentsHaveDocTypeSegment
                && _reportSegments[dsIndex].TypeEnum == ReportTemplate.ReportSegmentType.Catalog)
            {
                button.Visible = false;
            }
            #endregion

            #region DELETE button
            button = e.Row.FindControl("uxDelete") as ImageButton;
            button.CommandArgument = e.Row.RowIndex.ToString();
            #endregion

        }

        /// <summary>
        /// Handles the up, down and deleterow commands. The row is identified by the index stored
        /// in CommandArgument, and the segment by the grid's data key Id. A command argument that
        /// is not an integer is ignored.
        /// </summary>
        protected void gvSegments_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int iRow = 0;
            if (!Int32.TryParse(e.CommandArgument.ToString(), out iRow))
            {
                return;
            }

            // DataKeys is indexed by the row on the current page, not by the index in the whole
            // collection.
            Guid segmentId = (Guid)gvSegments.DataKeys[iRow].Value;
            ReportTemplate.ReportSegmentType type = _reportSegments.FindByPrimaryKey(segmentId).
                TypeEnum;

            int iDS = iRow + (gvSegments.PageIndex * gvSegments.PageSize); // DataSource index

            switch (e.CommandName.ToLowerInvariant())
            {
                // Rebuilds the collection in order, holding each non-target segment back one step
                // so the target can be attached before it. For example, with [A, B, C], moving C
                // up gives [A, C, B].
                case "up":
                    ReportSegmentCollection reportSegmentsSorted = new ReportSegmentCollection();
                    // lastAttachedBefore is the segment held back from the previous pass, and i is
                    // the target's index in the original collection.
                    ReportSegment lastAttachedBefore = null; int i = -1;
                    foreach (ReportSegment rs in _reportSegments)
                    {
                        ++i;
                        if (rs.Id.Value == segmentId)
                        {
                            // If the segment before this one is a doc type that follows
                            // its catalog, move this segment above both of them so the
                            // catalog and doc type stay together.
                            if (lastAttachedBefore.TypeEnum == ReportTemplate.ReportSegmentType.DocType
                                && i - 2 >= 0
                                && _reportSegments[i - 2].TypeEnum == ReportTemplate.ReportSegmentType.Catalog)
                            {
                                // Take the catalog back out
                                reportSegmentsSorted.DetachEntity(
                                    reportSegmentsSorted[reportSegmentsSorted.Count - 1]);
                                reportSegmentsSorted.AttachEntity(rs);// move this segment up
                                reportSegmentsSorted.AttachEntity(_reportSegments[i - 2]); // add the catalog after it
                                reportSegmentsSorted.AttachEntity(_reportSegments[i - 1]); // add the doc type after the catalog
                                lastAttachedBefore = null;
                            }
                            else
                            {
                                reportSegmentsSorted.AttachEntity(rs);
                                if (lastAttachedBefore != null)
                                {
                                    reportSegmentsSorted.AttachEntity(lastAttachedBefore);
                                }
                                lastAttachedBefore = null;
                            }
                        }
                        else
                        {
                            // Hold this segment back, so the one being moved up
                            // can still be put before it
                            if (lastAttachedBefore != null)
                            {
                                // Attach the segment held back in the previous pass
                                reportSegmentsSorted.AttachEntity(lastAttachedBefore);
                            }
                            lastAttachedBefore = rs;
                        }
                    }

                    // Attach any segment that is still held back
                    if (lastAttachedBefore != null)
                    {
                        reportSegmentsSorted.AttachEntity(lastAttachedBefore);
                    }

                    // The rebuilt collection replaces the field, and then each segment goes
                    // through ForceDocTypeAfterCatalogSegment.
                    _reportSegments = reportSegmentsSorted;

                    foreach (ReportSegment rs in _reportSegments)
                    {
                        ForceDocTypeAfterCatalogSegment(rs);
                    }

                    // The grid is rebound first, and then the output columns are rebuilt so
                    // segment columns lead in the new order.
                    BindSegments();
                    AddSegmentColumnsFirstAndInOrder();
                    BindOutputColumns();
                    break;
                case "down":
                    // Moving down holds the target back and attaches it after the next segment.
                    // For example, with [A, B, C], moving A down gives [B, A, C].
                    reportSegmentsSorted = new ReportSegmentCollection();
                    // The segment we're moving DOWN is held back here until the
                    // segment after it has been attached, swapping the order.
                    ReportSegment currentReportSegment = null;
                    i = -1;
                    foreach (ReportSegment rs in _reportSegments)
                    {
                        ++i; // Assignment starts at 0
                        if (rs.Id.Value == segmentId)
                        {
                            // don't store it in the list yet!
                            currentReportSegment = rs;
                        }
                        else
                        {
                            reportSegmentsSorted.AttachEntity(rs);
                            if (currentReportSegment != null)
                            {
                                // Attach the segment we're moving DOWN after this one,
                                // unless this one is a catalog directly followed by its
                                // doc type, which have to stay next to each other.
                                if (rs.TypeEnum != ReportTemplate.ReportSegmentType.Catalog
                                    || i + 1 >= _reportSegments.Count
                                    || _reportSegments[i + 1].TypeEnum != ReportTemplate.ReportSegmentType.DocType)
                                {
                                    reportSegmentsSorted.AttachEntity(currentReportSegment);
                                    currentReportSegment = null;
                                }
                            }
                        }
                    }

                    // After moving down, each segment goes through
                    // ForceCatalogBeforeDocTypeSegment instead.
                    _reportSegments = reportSegmentsSorted;

                    foreach (ReportSegment rs in _reportSegments)
                    {
                        ForceCatalogBeforeDocTypeSegment(rs);
                    }

                    BindSegments();
                    AddSegmentColumnsFirstAndInOrder();
                    BindOutputColumns();
                    break;
                // Deleting rebuilds the in-memory collection without the segment. Filters are
                // rebound as well as the grid and the output columns.
                case "deleterow":
                    // remove it from the collection
                    reportSegmentsSorted = new ReportSegmentCollection();
                    foreach (ReportSegment rs in _reportSegments)
                    {
                        if (rs.Id.Value != segmentId)
                        {
                            reportSegmentsSorted.AttachEntity(rs);
                        }
                    }

                    _reportSegments = reportSegmentsSorted;

                    BindSegments();
                    BindFilters();
                    AddSegmentColumnsFirstAndInOrder();
                    BindOutputColumns();
                    break;
                // Any other command returns without rebinding anything.
                default:
                    return;
            }
        }

        /// <summary>
        /// Stores the new page in session first, because BindSegments reads the page number from
        /// there.
        /// </summary>
        protected void gvSegments_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            Session.Add(session_reportSegmentsPageNo, e.NewPageIndex);
            BindSegments();
        }

        /// <summary>
        /// Copies the chosen type into the segment being edited. The doc type field panel is shown
        /// and refilled only for DocTypeField.
        /// </summary>
        protected void listSegmentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            _reportSegment.Type = listSegmentType.SelectedValue;

            if (_reportSegment.TypeEnum == ReportTemplate.ReportSegmentType.DocTypeField)
            {
                panelSegmentDocTypeFields.Visible = true;
                FillSegmentDocTypeFields();
            }
            else
            {
                panelSegmentDocTypeFields.Visible = false;
            }
        }

        /// <summary>
        /// Parses the selected value back into a Guid ("N" format) and loads that field. The
        /// segment's DocTypeFieldId changes only if the load finds a record.
        /// </summary>
        protected void listSegmentDocTypeFields_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_reportSegment.TypeEnum == ReportTemplate.ReportSegmentType.DocTypeField)
            {
                DocTypeField dtField = new DocTypeField();
                if (dtField.LoadByPrimaryKey(new Guid(listSegmentDocTypeFields.SelectedValue)))
                {
                    _reportSegment.DocTypeFieldId = dtField.Id.Value;
                }
            }
        }

        /// <summary>
        /// Each of these properties scans _reportSegments for one segment type. They return false
        /// on an empty collection and stop at the first match.
        /// </summary>
        protected bool ReportSegmentsHaveCatalogSegment
        {
            get
            {
                foreach (ReportSegment r in _reportSegments)
                {
                    if (r.TypeEnum == ReportTemplate.ReportSegmentType.Catalog)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// FillSegmentTypes and the row button rules rely on this to keep a single DocType segment.
        /// </summary>
        protected bool ReportSegmentsHaveDocTypeSegment
        {
            get
            {
                foreach (ReportSegment r in _reportSegments)
                {
                    if (r.TypeEnum == ReportTemplate.ReportSegmentType.DocType)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Reports whether any DocTypeField segment exists, by the same scan.
        /// </summary>
        protected bool ReportSegmentsHaveDocTypeFieldSegment
        {
            get
            {
                foreach (ReportSegment r in _reportSegments)
                {
                    if (r.TypeEnum == ReportTemplate.ReportSegmentType.DocTypeField)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// FillSegmentTypes uses this to allow at most one ApprovalProcess segment.
        /// </summary>
        protected bool ReportSegmentsHaveApprovalProcessSegment
        {
            get
            {
                foreach (ReportSegment r in _reportSegments)
                {
                    if (r.TypeEnum == ReportTemplate.ReportSegmentType.ApprovalProcess)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

    }
}
