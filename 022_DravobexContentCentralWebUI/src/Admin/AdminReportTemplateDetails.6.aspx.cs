/*
 * Builds the editor controls for one system-field filter match and manages the report template's
 * segment list. The list work covers offering the segment types that may still be added, listing
 * the document type fields a segment can use, binding segments to a grid, and reordering or
 * deleting them through grid row commands. All of these methods share page state: _reportFilter
 * drives the match inputs, and _reportSegment is the segment being edited. _reportSegments is the
 * in-memory ordered list behind the grid, whose page number is kept in Session. After any reorder
 * or delete, the segment grid is rebound first and then the output columns are rebuilt from the
 * new order, so a Catalog segment directly followed by a DocType segment stays together as a pair.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.ReportTemplate;
using System.Linq;

namespace Dravobex.ContentCentral.WebUI.Admin {
	public partial class AdminReportTemplateDetails : AdminBasePage {

        /// <summary>
        /// Returns a span holding the editors for one match. Matches that accept no user value get
        /// no editor, though a date match that uses a numeric count still gets its trailing label.
        /// The editor width depends on the field type: Text is 250px, Numeric is 100px, Date is
        /// 75px, and any other type keeps the 150px default.
        /// </summary>
        protected HtmlGenericControl RenderSystemFieldMatchValueInputs(FieldMatch systemFieldMatch, bool isFirstMatchInput) {
            string InputsWidth = "150px";
            Unit SelectValueBoxWidth = Unit.Pixel(250);

            switch (_reportFilter.SystemFieldType) {
                case SystemFieldDataType.Text:
                    InputsWidth = "250px";
                    break;
                case SystemFieldDataType.Numeric:
                    InputsWidth = "100px";
                    break;
                case SystemFieldDataType.Date:
                    InputsWidth = "75px";
                    break;
            }

            HtmlGenericControl content = new HtmlGenericControl("span");
            HtmlGenericControl panel = new HtmlGenericControl("span");
            panel.Style.Add("margin-left", "5px");

            // Only matches that take a user value get an editor; the count label further down does
            // not depend on this test.
            if (systemFieldMatch.AcceptsUserValue) {
                // A date match that counts units instead of taking a calendar date gets an integer
                // editor limited to 1 to 999 and at most 3 characters, which starts at 1. For
                // example, a stored Value of "30" shows 30, while an empty or non-numeric Value
                // leaves it at 1.
                if (systemFieldMatch.DateTypeUsesNumericInput) {
                    Infragistics.Web.UI.EditorControls.WebNumericEditor nbr = new Infragistics.Web.UI.EditorControls.WebNumericEditor();
                    nbr.ClientIDMode = ClientIDMode.Static;
                    // The ID is the prefix plus the match Guid in "N" format (32 hex digits, no
                    // hyphens). With static client ID mode, the rendered HTML id equals this
                    // server ID exactly.
                    nbr.ID = sfMatchInputPrefix + systemFieldMatch.Id.ToString("N");
                    nbr.MaxValue = 999;
                    nbr.MinValue = 1;
                    nbr.Value = 1;
                    nbr.Nullable = false;
                    nbr.DataMode = Infragistics.Web.UI.EditorControls.NumericDataMode.Integer;
                    nbr.MaxLength = 3;
                    nbr.Style.Add("float", "left");
                    nbr.Style.Add("width", "40px");
                    nbr.Style.Add("padding", "0");
                    nbr.Style.Add("margin", "0");

                    int i = 0;
                    if (!String.IsNullOrEmpty(systemFieldMatch.Value) && Int32.TryParse(systemFieldMatch.Value, out i)) {
                        nbr.ValueInt = i;
                    }
                    panel.Controls.Add(nbr);
                    content.Controls.Add(panel);
                } else {
                    // This placeholder is replaced by a type-specific editor. If the field type is
                    // none of the three handled cases, the bare placeholder itself is styled and
                    // added.
                    WebControl textBox = new WebControl(HtmlTextWriterTag.Unknown);
                    switch (_reportFilter.SystemFieldType) {
                        case SystemFieldDataType.Text:
                            Infragistics.Web.UI.EditorControls.WebTextEditor editor = new Infragistics.Web.UI.EditorControls.WebTextEditor();
                            editor.Text = systemFieldMatch.Value;
                            textBox = editor;
                            break;
                        case SystemFieldDataType.Numeric:
                            Infragistics.Web.UI.EditorControls.WebNumericEditor num = new Infragistics.Web.UI.EditorControls.WebNumericEditor();
                            num.ClientIDMode = ClientIDMode.Static;
                            num.DataMode = Infragistics.Web.UI.EditorControls.NumericDataMode.Double;
                            num.ValueText = systemFieldMatch.Value;
                            textBox = num;
                            break;
                        case SystemFieldDataType.Date:
                            Infragistics.Web.UI.EditorControls.WebDateTimeEditor dtPicker = new Infragistics.Web.UI.EditorControls.WebDateTimeEditor();
                            dtPicker.ClientIDMode = ClientIDMode.Static;
                            dtPicker.MinimumNumberOfValidFields = 1;
                            // Stored dates use the invariant "yyyy-MM-dd" form, but the picker
                            // edits them as "MM/dd/yyyy".
                            dtPicker.EditModeFormat = "MM/dd/yyyy";
                            DateTime benignDate = DateTime.ParseExact("1900-01-01", "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                            // TryParseExact overwrites benignDate through its out parameter. Date
                            // is assigned only when parsing succeeds, so an empty or malformed
                            // stored value leaves the picker's Date unset.
                            if (DateTime.TryParseExact(systemFieldMatch.Value, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out benignDate)) {
                                dtPicker.Date = benignDate;
                            }
                            textBox = dtPicker;
                            break;
                    }
                    // The first editor's ID uses sfMatchInputPrefix, whatever editor type was
                    // chosen.
                    textBox.ID = sfMatchInputPrefix + systemFieldMatch.Id.ToString("N");
                    textBox.Style.Add("float", "left");
                    textBox.Style.Add("width", InputsWidth);
                    textBox.Style.Add("padding", "0");
                    textBox.Style.Add("margin", "0");
                    panel.Controls.Add(textBox);
                    content.Controls.Add(panel);

                    // Only Range matches on Numeric or Date fields take a second value; Text
                    // matches always produce a single editor.
                    bool isMultiValueInput = false;
                    switch (_reportFilter.SystemFieldType) {
                        case SystemFieldDataType.Numeric:
                            if (systemFieldMatch.NumericMatchType == ReportFilterNumericMatchType.Range)
                                isMultiValueInput = true;
                            break;
                        case SystemFieldDataType.Date:
                            if (systemFieldMatch.DateMatchType == ReportFilterDateMatchType.Range)
                                isMultiValueInput = true;
                            break;
                    }
                    // A range renders as first editor, a localized connector label, then a second
                    // editor bound to Value2, each floated left in sequence.
                    if (isMultiValueInput) {
                        Label andLabel = new Label();
                        andLabel.Text = GetLocalResourceObject("SR_MatchInputAnd").ToString();
                        andLabel.CssClass = "labelSmall";
                        andLabel.Style.Add("float", "left");
                        andLabel.Style.Add("padding", "3px 5px 0px 5px");
                        content.Controls.Add(andLabel);

                        // A fresh span is used so the second editor follows the connector label
                        // instead of being appended inside the first editor's span.
                        panel = new HtmlGenericControl("span");
                        panel.Style.Add("margin-left", "5px");
                        textBox = new WebControl(HtmlTextWriterTag.Unknown);
                        switch (_reportFilter.SystemFieldType) {
                            case SystemFieldDataType.Text:
                                Infragistics.Web.UI.EditorControls.WebTextEditor editor = new Infragistics.Web.UI.EditorControls.WebTextEditor();
                                editor.Text = systemFieldMatch.Value2;
                                textBox = editor;
                                break;
                            case SystemFieldDataType.Numeric:
                                Infragistics.Web.UI.EditorControls.WebNumericEditor num = new Infragistics.Web.UI.EditorControls.WebNumericEditor();
                                num.ClientIDMode = ClientIDMode.Static;
                                num.DataMode = Infragistics.Web.UI.EditorControls.NumericDataMode.Double;
                                num.ValueText = systemFieldMatch.Value2;
                                textBox = num;
                                break;
                            case SystemFieldDataType.Date:
                                Infragistics.Web.UI.EditorControls.WebDateTimeEditor dtPicker = new Infragistics.Web.UI.EditorControls.WebDateTimeEditor();
                                dtPicker.ClientIDMode = ClientIDMode.Static;
                                dtPicker.MinimumNumberOfValidFields = 1;
                                dtPicker.EditModeFormat = "MM/dd/yyyy";
                                DateTime benignDate = DateTime.ParseExact("1900-01-01", "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                                if (DateTime.TryParseExact(systemFieldMatch.Value2, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out benignDate)) {
                                    dtPicker.Date = benignDate;
                                }
                                textBox = dtPicker;
                                break;
                        }
                        // The second editor uses sfMatchInput2Prefix with the same Guid, so the
                        // two ends of a range have distinct IDs.
                        textBox.ID = sfMatchInput2Prefix + systemFieldMatch.Id.ToString("N");
                        textBox.Style.Add("float", "left");
                        textBox.Style.Add("width", InputsWidth);
                        textBox.Style.Add("padding", "0");
                        textBox.Style.Add("margin", "0");
                        panel.Controls.Add(textBox);
                        content.Controls.Add(panel);
                    }
                }
            }
            // The unit label text comes from the date match type and is added after any editor. It
            // appears whenever the match uses a numeric count, even if the match accepts no user
            // value.
            if (systemFieldMatch.DateTypeUsesNumericInput) {
                Label daysLabel = new Label();
                daysLabel.CssClass = "labelSmall";
                daysLabel.Style.Add("padding", "3px 5px 0px 5px");
                daysLabel.Style.Add("float", "left");
                daysLabel.Text = systemFieldMatch.DateMatchType.ToLocalizedString(true);
                content.Controls.Add(daysLabel);
            }
            return content;
        }

        /// <summary>
        /// Builds a delete icon for one match. Clicking it posts back to the same page with a query
        /// string whose key is sfEventRemoveFieldMatch and whose value is the match Guid in "N"
        /// format.
        /// </summary>
        protected ImageButton RenderRemoveSystemFieldMatchItemControl(FieldMatch systemFieldMatch) {
            ImageButton uxRemoveImg = new ImageButton();
            uxRemoveImg.ID = sfMatchRemovePrefix + systemFieldMatch.Id.ToString("N");
            uxRemoveImg.PostBackUrl = "?" + sfEventRemoveFieldMatch + "=" + systemFieldMatch.Id.ToString("N");
            uxRemoveImg.ImageUrl = "~/Classic/images/delete.png";
            uxRemoveImg.Style.Add("margin-top", "3px");
            uxRemoveImg.Style.Add("float", "left");
            return uxRemoveImg;
        }

        /// <summary>
        /// Builds the localized value caption shown before a match's inputs. Its left margin is
        /// 21px only when it belongs to the first input and the filter has at most one match; in
        /// every other case it is 5px.
        /// </summary>
        protected Label RenderSystemFieldValueLabel(bool isFirstMatchInput) {
            Label uxValueLabel = new Label();
            uxValueLabel.CssClass = "labelSmall";
            uxValueLabel.Style.Add("padding-top", "3px");
            if (isFirstMatchInput && _reportFilter.SystemFieldMatches.Count <= 1) {
                uxValueLabel.Style.Add("margin-left", "21px");
            } else {
                uxValueLabel.Style.Add("margin-left", "5px");
            }
            uxValueLabel.Style.Add("float", "left");
            uxValueLabel.Text = GetLocalResourceObject("SR_MatchInputFieldValue").ToString();
            return uxValueLabel;
        }

        protected void listFilterPacketTemplates_SelectedIndexChanged(object sender, EventArgs e) {

        }

        protected void ShowAnyPacketTemplateMatchControls() {
            
        }

        /// <summary>
        /// Restores the normal segment view: the content and main buttons are shown, and the error
        /// and back button are hidden. This is the exact inverse of ShowSegmentError.
        /// </summary>
        protected void ResetPanelSegments() {
            panelSegmentContent.Visible = true;
            panelSegmentError.Visible = false;
            panelSegmentMainButtons.Visible = true;
            panelSegmentBackButton.Visible = false;
        }

        /// <summary>
        /// Replaces the segment content and main buttons with the error panel and a back button,
        /// and displays the given message.
        /// </summary>
        protected void ShowSegmentError(string errorMessage) {
            panelSegmentContent.Visible = false;
            panelSegmentError.Visible = true;
            panelSegmentMainButtons.Visible = false;
            panelSegmentBackButton.Visible = true;
            labelSegmentError.Text = errorMessage;
        }

        /// <summary>
        /// Rebuilds the segment type list in enum declaration order, skipping types that are not
        /// allowed. IncompletePackets reports offer only PacketTemplate. Catalog, DocType and
        /// ApprovalProcess may each appear once per report. ApprovalProcess is offered only on
        /// ApprovalProcessDocuments reports and PacketTemplate only on IncompletePackets reports.
        /// Any enum value without a case is always offered. If nothing is offered, the error view
        /// is shown instead.
        /// </summary>
        protected void FillSegmentTypes() {
            listSegmentType.Items.Clear();
            bool isAuditReport = _report.TypeEnum.Value == ReportTemplate.ReportType.IncompletePackets;
            foreach (ReportSegmentType segType in Enum.GetValues(typeof(ReportSegmentType))) {
                // For an IncompletePackets report this skip runs before the switch, so
                // PacketTemplate is the only type that can reach the list.
                if (isAuditReport && segType != ReportSegmentType.PacketTemplate) {
                    continue;
                }
                switch (segType) {
                    case ReportSegmentType.Catalog:
                        if (ReportSegmentsHaveCatalogSegment) {
                            continue;
                        }
                        break;
                    case ReportSegmentType.DocType:
                        if (ReportSegmentsHaveDocTypeSegment) {
                            continue;
                        }
                        break;
                    case ReportSegmentType.DocTypeField:
                        // Checking DocTypeField availability also fills and selects the document
                        // type field list as a side effect. The type is offered only when at least
                        // one field is left.
                        if (!FillSegmentDocTypeFields()) {
                            continue;
                        }
                        break;
                    case ReportSegmentType.ApprovalProcess:
                        if (ReportSegmentsHaveApprovalProcessSegment) {
                            continue;
                        }
                        if (_report.TypeEnum.Value != ReportTemplate.ReportType.ApprovalProcessDocuments) {
                            continue;
                        }
                        break;
                    case ReportSegmentType.PacketTemplate:
                        if (_report.TypeEnum.Value != ReportTemplate.ReportType.IncompletePackets) {
                            continue;
                        }
                        break;
                }
                listSegmentType.Items.Add(new ListItem(segType.ToLocalizedString(), segType.ToString()));
            }
            if (listSegmentType.Items.Count == 0) {
                ShowSegmentError(GetLocalResourceObject("SR_NoAvailableSegments").ToString());
            }
            // The type cannot be changed once the segment has been saved (has an Id); new or
            // unsaved segments keep the list enabled.
            listSegmentType.Enabled = _reportSegment == null || !_reportSegment.Id.HasValue;
        }

        /// <summary>
        /// Lists the document type fields returned by GetCommonDocTypeFieldsByFilters, leaving out
        /// fields already used by a saved segment, and returns whether any remain. _reportSegment
        /// is dereferenced throughout, so it must be set before this is called. Each returned Id
        /// must also be a key in the dictionary, or the lookup for the item text throws.
        /// </summary>
        protected bool FillSegmentDocTypeFields() {
            listSegmentDocTypeFields.Items.Clear();
            List<Guid> fieldIds = new List<Guid>();
            Dictionary<Guid, string> fieldDictionary = new Dictionary<Guid, string>();
            GetCommonDocTypeFieldsByFilters(ref fieldIds, ref fieldDictionary);
            foreach (Guid docTypeFieldId in fieldIds) {
                // For a new segment, a field is hidden only if a saved segment (one with an Id)
                // already uses it. An unsaved segment in the collection does not block the field.
                if (_reportSegment.Id == null && _reportSegments.FindByDocTypeFieldId(docTypeFieldId) != null && _reportSegments.FindByDocTypeFieldId(docTypeFieldId).Id != null) {
                    continue;
                }
                // When editing a saved segment, the same rule applies except that the segment's
                // own field stays listed, so it can still be selected below.
                if (_reportSegment.Id != null && _reportSegment.DocTypeFieldId != docTypeFieldId && _reportSegments.FindByDocTypeFieldId(docTypeFieldId) != null && _reportSegments.FindByDocTypeFieldId(docTypeFieldId).Id != null) {
                    continue;
                }
                listSegmentDocTypeFields.Items.Add(new ListItem(fieldDictionary[docTypeFieldId], docTypeFieldId.ToString("N")));
            }
            // A saved segment's field is locked. It is preselected only if it is still in the
            // list, otherwise the list keeps its default selection.
            if (_reportSegment.Id != null && _reportSegment.DocTypeFieldId != null) {
                listSegmentDocTypeFields.Enabled = false;
                if (listSegmentDocTypeFields.Items.FindByValue(_reportSegment.DocTypeFieldId.Value.ToString("N")) != null) {
                    listSegmentDocTypeFields.SelectedValue = _reportSegment.DocTypeFieldId.Value.ToString("N");
                }
            }
            else {
                listSegmentDocTypeFields.Enabled = true;
            }
            bool isAvailable = listSegmentDocTypeFields.Items.Count > 0;
            if (isAvailable) {
                // Calling the change handler directly copies the current selection into
                // _reportSegment.DocTypeFieldId, so a segment is never left without a field when
                // fields exist.
                listSegmentDocTypeFields_SelectedIndexChanged(null, null);
            }
            return isAvailable;
        }

        /// <summary>
        /// Reloading from storage by template Id replaces _reportSegments and discards any unsaved
        /// in-memory reordering or deletion, then rebinds the grid.
        /// </summary>
        protected void LoadSegments() {
            _reportSegments = new ReportSegmentCollection();
            _reportSegments.LoadByReportTemplateId(_report.Id.Value);
            BindSegments();
        }

        protected void BindSegments() {
            // The grid page is set from the value kept in Session together with the segment count,
            // and the resulting page is stored back in Session.
            Session.Add(session_reportSegmentsPageNo, gvSegments.SetPageFromSession(Session[session_reportSegmentsPageNo], _reportSegments.Count));
            ReportSegment blankRow = new ReportSegment();

            // The columns are added only on the first bind. DataKeyNames lacks "Id" until the last
            // step of this block sets it, so later binds skip the block and columns are not
            // duplicated.
            if (Array.IndexOf(gvSegments.DataKeyNames, "Id") == -1) {
                BoundField bField;
                bField = new BoundField();
                bField.DataField = "Id";
                bField.Visible = false;
                gvSegments.Columns.Add(bField);

                bField = new BoundField();
                bField.DataField = "TypeEnum";
                bField.HeaderText = GetLocalResourceObject("SR_Grid_Type").ToString();
                bField.SortExpression = bField.DataField;
                gvSegments.Columns.Add(bField);

                bField = new BoundField();
                bField.DataField = "Details";
                bField.HeaderText = GetLocalResourceObject("SR_Grid_Details").ToString();
                bField.SortExpression = bField.DataField;
                bField.ItemStyle.Font.Bold = true;
                gvSegments.Columns.Add(bField);

                gvSegments.DataKeyNames = new string[] { "Id" };
            }
            gvSegments.DataSource = _reportSegments;
            gvSegments.DataBind(_reportSegments.Count);
        }

        /// <summary>
        /// Localizes each data row's type cell and configures its move and delete buttons. i is the
        /// row's index within the whole _reportSegments list: for example, row 2 on page 1 with a
        /// page size of 10 gives 12.
        /// </summary>
        protected void gvSegments_RowDataBound(object sender, GridViewRowEventArgs e) {
            if (e.Row.RowType != DataControlRowType.DataRow) {
                return;
            }
            int i = e.Row.RowIndex + gvSegments.PageIndex * gvSegments.PageSize;
            // The type column is found by its localized header text, so it must match the header
            // set in BindSegments. The cell initially holds the enum name, which is parsed back
            // and replaced with its localized text.
            int typeColIndex = gvSegments.GetColumnIndexByHeaderText(GetLocalResourceObject("SR_Grid_Type").ToString());
            ReportSegmentType segType = (ReportSegmentType)Enum.Parse(typeof(ReportSegmentType), e.Row.Cells[typeColIndex].Text);
            e.Row.Cells[typeColIndex].Text = segType.ToLocalizedString();

            ImageButton ibMoveItemUp = (ibMoveItemUp = e.Row.FindControl("ibMoveItemUp") as ImageButton);
            // CommandArgument holds the row index within the current page; gvSegments_RowCommand
            // adds the page offset back.
            ibMoveItemUp.CommandArgument = e.Row.RowIndex.ToString();
            if (i == 0) {
                ibMoveItemUp.Visible = false;
            }
            //  Don't allow the doctype field segment to move before the catalog segment.
            if (ReportSegmentsHaveCatalogSegment && ReportSegmentsHaveDocTypeSegment && _reportSegments[i].TypeEnum == ReportSegmentType.DocType) {
                ibMoveItemUp.Visible = false;
            }

            ImageButton ibMoveItemDown = (ibMoveItemDown = e.Row.FindControl("ibMoveItemDown") as ImageButton);
            ibMoveItemDown.CommandArgument = e.Row.RowIndex.ToString();
            if (i == _reportSegments.Count - 1) {
                ibMoveItemDown.Visible = false;
            }
            //  Don't allow the doctype field segment to move before the catalog segment.
            if (ReportSegmentsHaveCatalogSegment && ReportSegmentsHaveDocTypeSegment && _reportSegments[i].TypeEnum == ReportSegmentType.Catalog) {
                ibMoveItemDown.Visible = false;
            }

            ImageButton ibDeleteItem = (ibDeleteItem = e.Row.FindControl("uxDelete") as ImageButton);
            ibDeleteItem.CommandArgument = e.Row.RowIndex.ToString();
        }

        /// <summary>
        /// Handles the grid's up, down and deleterow commands, compared case-insensitively. The
        /// page-relative row index from CommandArgument selects the row's Id through DataKeys, and
        /// the collection is then rebuilt in a new order.
        /// </summary>
        protected void gvSegments_RowCommand(object sender, GridViewCommandEventArgs e) {
            int intRow = 0;
            if (!Int32.TryParse(e.CommandArgument.ToString(), out intRow)) {
                return;
            }
            Guid itemId = (Guid)gvSegments.DataKeys[intRow].Value;
            ReportSegmentType segType = _reportSegments.FindByPrimaryKey(itemId).TypeEnum;
            int i = intRow + gvSegments.PageIndex * gvSegments.PageSize;
            switch (e.CommandName.ToLowerInvariant()) {
                case "up":
                    // Up walks the list holding back each segment for one step, then writes the
                    // moved segment ahead of the held one. Tracing [A,B,C] with C moved gives
                    // [A,C,B].
                    ReportSegmentCollection newCol = new ReportSegmentCollection();
                    ReportSegment prevSeg = null;
                    int j = -1;
                    foreach (ReportSegment seg in _reportSegments) {
                        j++;
                        if (seg.Id.Value == itemId) {
                            // If the segment above is a DocType with a Catalog directly before it,
                            // the moved segment jumps over both. Tracing [X,Catalog,DocType,Y]
                            // with Y moved: Catalog is detached again, then Y, Catalog and DocType
                            // are appended, giving [X,Y,Catalog,DocType].
                            if (prevSeg.TypeEnum == ReportSegmentType.DocType && j - 2 >= 0 && _reportSegments[j - 2].TypeEnum == ReportSegmentType.Catalog) {
                                newCol.DetachEntity(newCol[newCol.Count - 1]);
                                newCol.AttachEntity(seg);
                                newCol.AttachEntity(_reportSegments[j - 2]);
                                newCol.AttachEntity(_reportSegments[j - 1]);
                                prevSeg = null;
                            }
                            else {
                                newCol.AttachEntity(seg);
                                if (prevSeg != null) {
                                    newCol.AttachEntity(prevSeg);
                                }
                                prevSeg = null;
                            }
                        }
                        else {
                            if (prevSeg != null) {
                                newCol.AttachEntity(prevSeg);
                            }
                            prevSeg = seg;
                        }
                    }
                    // The segment still held after the loop is the last one and has not been
                    // written yet.
                    if (prevSeg != null) {
                        newCol.AttachEntity(prevSeg);
                    }
                    _reportSegments = newCol;
                    // After the move, ForceDocTypeAfterCatalogSegment is applied to each segment.
                    // The grid is then rebound before the segment output columns are re-added and
                    // the output columns are rebound.
                    foreach (var reportSeg in _reportSegments) {
                        ForceDocTypeAfterCatalogSegment(reportSeg);
                    }
                    BindSegments();
                    AddSegmentColumnsFirstAndInOrder();
                    BindOutputColumns();
                    break;
                // Down holds the moved segment and writes it right after the next segment. If that
                // next segment is a Catalog followed by a DocType, it waits one more step:
                // [A,Catalog,DocType,B] with A moved gives [Catalog,DocType,A,B].
                case "down":
                    newCol = new ReportSegmentCollection();
                    ReportSegment nextSeg = null;
                    j = -1;
                    foreach (ReportSegment seg in _reportSegments) {
                        j++;
                        if (seg.Id.Value == itemId) {
                            nextSeg = seg;
                        }
                        else {
                            newCol.AttachEntity(seg);
                            if (nextSeg != null) {
                                if (seg.TypeEnum == ReportSegmentType.Catalog) {
                                    if (j + 1 >= _reportSegments.Count || _reportSegments[j+1].TypeEnum != ReportSegmentType.DocType) {
                                        newCol.AttachEntity(nextSeg);
                                        nextSeg = null;
                                    }
                                }
                                else {
                                    newCol.AttachEntity(nextSeg);
                                    nextSeg = null;
                                }
                            }
                        }
                    }
                    _reportSegments = newCol;
                    foreach (var reportSeg in _reportSegments) {
                        ForceCatalogBeforeDocTypeSegment(reportSeg);
                    }
                    BindSegments();
                    AddSegmentColumnsFirstAndInOrder();
                    BindOutputColumns();
                    break;
                // Deletion only drops the segment from the in-memory collection. Unlike the move
                // commands, it also rebinds the filters before the output columns.
                case "deleterow":
                    newCol = new ReportSegmentCollection();
                    foreach (ReportSegment seg in _reportSegments) {
                        if (seg.Id.Value != itemId) {
                            newCol.AttachEntity(seg);
                        }
                    }
                    _reportSegments = newCol;
                    BindSegments();
                    BindFilters();
                    AddSegmentColumnsFirstAndInOrder();
                    BindOutputColumns();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The new page is saved in Session first, because BindSegments reads the page from there.
        /// </summary>
        protected void gvSegments_PageIndexChanging(object sender, GridViewPageEventArgs e) {
            Session.Add(session_reportSegmentsPageNo, e.NewPageIndex);
            BindSegments();
        }

        /// <summary>
        /// Stores the chosen type as its string value on the segment being edited. The field panel
        /// is shown, and its list filled, only for DocTypeField segments.
        /// </summary>
        protected void listSegmentType_SelectedIndexChanged(object sender, EventArgs e) {
            _reportSegment.Type = listSegmentType.SelectedValue;
            panelSegmentDocTypeFields.Visible = _reportSegment.TypeEnum == ReportSegmentType.DocTypeField;
            if (_reportSegment.TypeEnum == ReportSegmentType.DocTypeField) {
                FillSegmentDocTypeFields();
            }
        }

        /// <summary>
        /// Also called with null arguments by FillSegmentDocTypeFields. The selected value is a
        /// Guid in "N" format, and DocTypeFieldId changes only when that field loads successfully.
        /// </summary>
        protected void listSegmentDocTypeFields_SelectedIndexChanged(object sender, EventArgs e) {
            if (_reportSegment.TypeEnum == ReportSegmentType.DocTypeField) {
                DocTypeField docTypeField = new DocTypeField();
                if (docTypeField.LoadByPrimaryKey(new Guid(listSegmentDocTypeFields.SelectedValue))) {
                    _reportSegment.DocTypeFieldId = docTypeField.Id.Value;
                }
            }
        }

        /// <summary>
        /// This and the three properties below scan every segment in _reportSegments on each read
        /// and return false for an empty list. Both FillSegmentTypes and the grid row binding rely
        /// on them to enforce one-per-report types and the Catalog-DocType ordering.
        /// </summary>
        protected bool ReportSegmentsHaveCatalogSegment {
            get {
                foreach (var seg in _reportSegments) {
                    if (seg.TypeEnum == ReportSegmentType.Catalog) {
                        return true;
                    }
                }
                return false;
            }
        }

        protected bool ReportSegmentsHaveDocTypeSegment {
            get {
                foreach (var seg in _reportSegments) {
                    if (seg.TypeEnum == ReportSegmentType.DocType) {
                        return true;
                    }
                }
                return false;
            }
        }

        protected bool ReportSegmentsHaveDocTypeFieldSegment {
            get {
                foreach (var seg in _reportSegments) {
                    if (seg.TypeEnum == ReportSegmentType.DocTypeField) {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True when any segment is an approval process segment; FillSegmentTypes then stops
        /// offering that type a second time.
        /// </summary>
        protected bool ReportSegmentsHaveApprovalProcessSegment {
            get {
                foreach (var seg in _reportSegments) {
                    if (seg.TypeEnum == ReportSegmentType.ApprovalProcess) {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
