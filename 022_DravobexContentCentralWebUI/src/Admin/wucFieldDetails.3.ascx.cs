/*
 * Keeps the editing state for a field-details user control. It holds two session-backed
 * collections of selective field choices and reloads them on postback, and it runs an editor for
 * nested choice-list filter rows. Filter rows sit in one flat list, ChoiceListFilterRowsVS. Each
 * row belongs to a bucket (Group), is ordered by ItemOrder, and a Group-typed row opens a child
 * bucket whose id is in NewGroup. Every row's controls get IDs made of a prefix plus the row's
 * Guid in "N" form, so the harvest step can find them again by FindControl after a postback. Each
 * add, remove or change handler first harvests the posted values into the row list, then edits it
 * as needed and re-renders, so typed input survives the rebuild of the dynamic controls.
 */
namespace Dravobex.ContentCentral.WebUI.Admin
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Dravobex.ContentCentral.BusinessObjects;
    using Dravobex.NetExt.Data.Odbc;

    public partial class wucFieldDetails : System.Web.UI.UserControl
    {
        /// <summary>
        /// One plain get/set list per integration target; none of these properties validates or
        /// copies what the caller assigns.
        /// </summary>
        public DocTypeFieldListWorkday SupportingWorkdayFieldListForGlobalOrNonGlobalLocalField
        {
            get;
            set;
        }
        public DocTypeFieldListQuickBooksOnline SupportingQuickBooksOnlineFieldListForGlobalOrNonGlobalLocalField
        {
            get;
            set;
        }
        public DocTypeFieldListQuickBooksDesktop SupportingQuickBooksDesktopFieldListForGlobalOrNonGlobalLocalField
        {
            get;
            set;
        }
        public DocTypeFieldListSage50 SupportingSage50FieldListForGlobalOrNonGlobalLocalField
        {
            get;
            set;
        }
        public DocTypeFieldListSage50Canada SupportingSage50CanadaFieldListForGlobalOrNonGlobalLocalField
        {
            get;
            set;
        }
        public DocTypeFieldListEpicor SupportingEpicorFieldListForGlobalOrNonGlobalLocalField
        {
            get;
            set;
        }
        /// <summary>
        /// A null value marks the field as global; IsGlobalField is derived from it and nothing
        /// else.
        /// </summary>
        public Guid? EditDocTypeId
        {
            get;
            set;
        }
        public bool IsNew
        {
            get;
            set;
        }
        /// <summary>
        /// True exactly when EditDocTypeId has no value; for example, a null EditDocTypeId yields
        /// true, and any Guid yields false.
        /// </summary>
        private bool IsGlobalField
        {
            get
            {
                return !EditDocTypeId.HasValue;
            }
        }
        private DocTypeField GlobalField
        {
            get;
            set;
        }
        /// <summary>
        /// Two-level map keyed by strings at both levels; OnInit rebuilds it on every request,
        /// either from the session entry or as a new empty map.
        /// </summary>
        private Dictionary<string, Dictionary<string, DocTypeField.SelectiveFieldChoices>> _selectiveFieldChoices
        {
            get;
            set;
        }
        /// <summary>
        /// Set of choice keys kept across postbacks through the session; like the choice map,
        /// OnInit restores it on every request.
        /// </summary>
        private HashSet<string> _modifiedSelectiveFieldChoiceKeys
        {
            get;
            set;
        }

        #region Protected Methods

        #region Control Events

        /// <summary>
        /// base.OnInit runs first; then the session entries are cleared on a first load and
        /// restored on postbacks, so the two fields are set before any later page event reads them.
        /// </summary>
        protected override void OnInit(System.EventArgs e)
        {
            #region fire base
            base.OnInit(e);
            #endregion
            
            #region clear session vars on first load
            if (!this.IsPostBack)
            {
                // On a fresh (non-postback) load both session entries are dropped, so choices left
                // over from an earlier visit to the page are not carried into this one.
                Session.Remove(session_selectiveFieldChoices);
                Session.Remove(session_modifiedSelectiveFieldChoiceKeys);
            }
            #endregion
            
            #region set choice filter vs session var
            if (this.IsPostBack)
            {
                if (this.Session[session_selectiveFieldChoices] != null)
                {
                    // The cast uses 'as', so if the session entry holds an object of another type
                    // the field becomes null rather than falling back to a new empty map.
                    this._selectiveFieldChoices = this.Session[session_selectiveFieldChoices] as Dictionary<string, Dictionary<string, DocTypeField.SelectiveFieldChoices>>;
                }
                else
                {
                    this._selectiveFieldChoices = new Dictionary<string, Dictionary<string, DocTypeField.SelectiveFieldChoices>>();
                }
                if (this.Session[session_modifiedSelectiveFieldChoiceKeys] != null)
                {
                    // Same pattern as the choice map: a session entry of the wrong type leaves
                    // this field null, and a missing entry gives a new empty set.
                    this._modifiedSelectiveFieldChoiceKeys = this.Session[session_modifiedSelectiveFieldChoiceKeys] as HashSet<string>;
                }
                else
                {
                    this._modifiedSelectiveFieldChoiceKeys = new HashSet<string>();
                }
            }
            else
            {
                // First load starts from empty collections, matching the session entries just
                // removed.
                this._selectiveFieldChoices = new Dictionary<string, Dictionary<string, DocTypeField.SelectiveFieldChoices>>();
                this._modifiedSelectiveFieldChoiceKeys = new HashSet<string>();
            }
            #endregion
            
        }
        #endregion

        #endregion

        #region Private Methods

        #region Choice List Filter Rows

        /// <summary>
        /// Builds the control tree for a single filter row from the supplied view-state row,
        /// scoped to the supplied sibling position and group depth. Populates the dropdowns
        /// from the supplied candidate lists.
        /// </summary>
        private void BuildRowControls(ChoiceListFilterRowVS row, int siblingIdx, int depth,
            List<DocTypeField> sourceCandidates, List<ListItem> columnCandidates)
        {
            // The "N" form of the Guid (32 hex digits, no hyphens) is the suffix of every control
            // ID below; HarvestChoiceListFilterRowsFromControls and the click handlers look
            // controls up with the same prefixes, so a prefix changed here must be changed there
            // too.
            string rowKey = row.Id.ToString("N");
            // All row controls are appended in order to this one panel; the row is kept on one
            // visual line by inline layout and ended with a <br />.
            Panel parent = this.panelChoiceListFilterRows;

            // Called before any row control is added, so its output comes first in the panel for
            // this row.
            this.RenderFilterGroupLine(parent, depth);

            // delete ImageButton - 1st sibling omits it to keep column alignment
            if (siblingIdx > 0)
            {
                // Dynamic controls must be rebuilt with the same ID on each postback for their
                // events to fire. This button's suffix is what FilterRowRemove_Click strips off to
                // find the row.
                ImageButton ibRemove = new ImageButton();
                ibRemove.ID = "ibFltRemove_" + rowKey;
                ibRemove.ImageUrl = "~/Classic/images/delete.png";
                ibRemove.ToolTip = "Remove";
                ibRemove.Style[HtmlTextWriterStyle.MarginBottom] = "3px";
                ibRemove.Style[HtmlTextWriterStyle.VerticalAlign] = "top";
                ibRemove.CausesValidation = false;
                ibRemove.Click += new ImageClickEventHandler(FilterRowRemove_Click);
                parent.Controls.Add(ibRemove);

                // boolean dropdown (AND / OR / NOT)
                DropDownList ddBoolean = new DropDownList();
                ddBoolean.ID = "ddFltBool_" + rowKey;
                ddBoolean.CssClass = "dropDown";
                ddBoolean.Style[HtmlTextWriterStyle.MarginLeft] = "5px";
                ddBoolean.Style[HtmlTextWriterStyle.VerticalAlign] = "top";
                ddBoolean.Items.Add(new ListItem("AND"));
                ddBoolean.Items.Add(new ListItem("OR"));
                ddBoolean.Items.Add(new ListItem("NOT"));
                // An empty Boolean shows as AND; harvest forces the first sibling to AND, so only
                // non-first rows ever carry OR or NOT.
                ddBoolean.SelectedValue = string.IsNullOrEmpty(row.Boolean) ? "AND" : row.Boolean;
                parent.Controls.Add(ddBoolean);
            }

            // column dropdown
            DropDownList ddColumn = new DropDownList();
            ddColumn.ID = "ddFltCol_" + rowKey;
            ddColumn.CssClass = "dropDown";
            ddColumn.Style[HtmlTextWriterStyle.MarginLeft] = (siblingIdx == 0 ? "21px" : "5px");
            ddColumn.Style[HtmlTextWriterStyle.VerticalAlign] = "top";
            // The placeholder has an empty value, so a row with no column chosen harvests
            // ExternalColumn as an empty string, which FilterGroupHasContent counts as no content.
            ddColumn.Items.Add(new ListItem("(select column)", string.Empty));
            foreach (ListItem c in columnCandidates)
            {
                ddColumn.Items.Add(new ListItem(c.Text, c.Value));
            }
            // The stored column is matched by value first, then by text. If neither matches, the
            // placeholder stays selected and the next harvest writes an empty column back into the
            // row.
            if (!string.IsNullOrEmpty(row.ExternalColumn))
            {
                ListItem existing = ddColumn.Items.FindByValue(row.ExternalColumn);
                if (existing == null)
                {
                    existing = ddColumn.Items.FindByText(row.ExternalColumn);
                }
                if (existing != null)
                {
                    ddColumn.SelectedValue = existing.Value;
                }
            }
            parent.Controls.Add(ddColumn);

            // multi-select source applicability check
            bool isMultiSelect = SourceFieldIsMultiSelect(row);

            // operator dropdown
            DropDownList ddOperator = new DropDownList();
            ddOperator.ID = "ddFltOp_" + rowKey;
            ddOperator.CssClass = "dropDown";
            ddOperator.Style[HtmlTextWriterStyle.MarginLeft] = "5px";
            ddOperator.Style[HtmlTextWriterStyle.VerticalAlign] = "top";
            // These names must match members of DocTypeFieldExternalLookupItem.OperatorType,
            // because the non-multi-select branch turns each one into the enum with Enum.Parse.
            string[] operatorEnumNames = new string[] { "EQ", "NOTEQ", "LIKE", "GT", "GTE", "LT", "LTE" };
            foreach (string opName in operatorEnumNames)
            {
                // multi-select sources support only EQ / NOTEQ / LIKE; a row already holding one of
                // the other four keeps it with an (invalid) marker so the row is visibly retained
                bool isMultiCapable = (opName == "EQ" || opName == "NOTEQ" || opName == "LIKE");
                // Example: a multi-select source whose row holds "GT" lists EQ as "any of", NOTEQ
                // as "none of", LIKE as "contains any of", then GT labelled as invalid. LT and the
                // others are skipped outright.
                if (isMultiSelect && !isMultiCapable)
                {
                    if (string.Equals(row.Operator, opName, StringComparison.OrdinalIgnoreCase))
                    {
                        ddOperator.Items.Add(new ListItem("(invalid for multi-select)", opName));
                    }
                    continue;
                }

                string opLabel;
                if (isMultiSelect)
                {
                    if (opName == "EQ") opLabel = "any of";
                    else if (opName == "NOTEQ") opLabel = "none of";
                    else opLabel = "contains any of";
                }
                else
                {
                    // Single-value sources take their label from the lookup item's own
                    // operator-to-text mapping instead of the multi-select wording.
                    opLabel = DocTypeFieldExternalLookupItem.GetOperatorForUI(
                        (DocTypeFieldExternalLookupItem.OperatorType)Enum.Parse(
                            typeof(DocTypeFieldExternalLookupItem.OperatorType), opName));
                }
                ddOperator.Items.Add(new ListItem(opLabel, opName));
            }
            // A new or cleared row defaults to EQ, the same operator the add handlers seed.
            ddOperator.SelectedValue = string.IsNullOrEmpty(row.Operator) ? "EQ" : row.Operator;
            parent.Controls.Add(ddOperator);

            // source-type dropdown (static / field)
            DropDownList ddType = new DropDownList();
            ddType.ID = "ddFltType_" + rowKey;
            ddType.CssClass = "dropDown";
            ddType.Style[HtmlTextWriterStyle.MarginLeft] = "5px";
            ddType.Style[HtmlTextWriterStyle.VerticalAlign] = "top";
            ddType.Items.Add(new ListItem("static value", "Static"));
            ddType.Items.Add(new ListItem("value from field", "Field"));
            // The comparison ignores case, and any value other than "Field" (null, "Static" or
            // unknown text) renders the row as a static-value row.
            bool isFieldType = string.Equals(row.Type, "Field", StringComparison.OrdinalIgnoreCase);
            ddType.SelectedValue = isFieldType ? "Field" : "Static";
            // rebuild on type change without dropping typed values
            ddType.AutoPostBack = true;
            // The handler only harvests and re-renders; the posted type is read during the
            // harvest, so the rebuild shows the textbox or the field dropdown that matches it.
            ddType.SelectedIndexChanged += new EventHandler(this.FilterRowType_SelectedIndexChanged);
            parent.Controls.Add(ddType);

            // Field rows get a source-field dropdown and a visible ignore-if-empty checkbox;
            // static rows get a textbox instead.
            if (isFieldType)
            {
                // source field dropdown
                DropDownList ddField = new DropDownList();
                ddField.ID = "ddFltField_" + rowKey;
                ddField.CssClass = "dropDown";
                ddField.Style[HtmlTextWriterStyle.MarginLeft] = "5px";
                // Posting back on a field change lets the rebuild check the new source's
                // multi-select flag and reshape the operator list to match.
                ddField.AutoPostBack = true;
                ddField.Items.Add(new ListItem("(select field)", string.Empty));
                foreach (DocTypeField candidate in sourceCandidates)
                {
                    // Option values use the candidate Id in "N" form, the format harvest tries
                    // first when parsing the selection back into SourceFieldId.
                    ddField.Items.Add(new ListItem(((esDocTypeField)candidate).Name,
                        ((esDocTypeField)candidate).Id.Value.ToString("N")));
                }
                // If the stored source field is not among the candidates, the placeholder stays
                // selected and the next harvest sets SourceFieldId to null.
                if (row.SourceFieldId.HasValue)
                {
                    string selVal = row.SourceFieldId.Value.ToString("N");
                    if (ddField.Items.FindByValue(selVal) != null)
                    {
                        ddField.SelectedValue = selVal;
                    }
                }
                ddField.SelectedIndexChanged += new EventHandler(this.FilterRowSourceField_SelectedIndexChanged);

                // when no candidates OR multi-select source: pad the stacked dropdown+notes block
                HtmlGenericControl fieldInner = new HtmlGenericControl("span");
                fieldInner.Style[HtmlTextWriterStyle.Display] = "inline-block";
                fieldInner.Style[HtmlTextWriterStyle.VerticalAlign] = "top";
                fieldInner.Style[HtmlTextWriterStyle.MarginLeft] = "5px";
                // Padding is added exactly when one of the two note lines below is rendered, since
                // those are the same two conditions.
                bool ignoreOnOwnLineField = (sourceCandidates.Count == 0) || isMultiSelect;
                if (ignoreOnOwnLineField)
                {
                    fieldInner.Style[HtmlTextWriterStyle.PaddingBottom] = "6px";
                }
                // The left margin moves from the dropdown to the wrapper, so the spacing is not
                // applied twice.
                ddField.Style.Remove(HtmlTextWriterStyle.MarginLeft);
                fieldInner.Controls.Add(ddField);

                // The no-candidates note takes precedence: with an empty candidate list the
                // multi-select tag is not shown even if the stored source is multi-select.
                if (sourceCandidates.Count == 0)
                {
                    HtmlGenericControl noFields = new HtmlGenericControl("span");
                    noFields.Attributes["class"] = "labelSmall";
                    noFields.Style[HtmlTextWriterStyle.Display] = "block";
                    noFields.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    noFields.Style[HtmlTextWriterStyle.Color] = "#999";
                    noFields.Style[HtmlTextWriterStyle.FontStyle] = "italic";
                    noFields.Style["line-height"] = "1";
                    noFields.Style[HtmlTextWriterStyle.MarginTop] = "-2px";
                    noFields.InnerText = "No choice-list-rendered fields available on this doctype";
                    fieldInner.Controls.Add(noFields);
                }
                else if (isMultiSelect)
                {
                    HtmlGenericControl multiTag = new HtmlGenericControl("span");
                    multiTag.Attributes["class"] = "labelSmall";
                    multiTag.Style[HtmlTextWriterStyle.Display] = "block";
                    multiTag.Style[HtmlTextWriterStyle.WhiteSpace] = "nowrap";
                    multiTag.Style[HtmlTextWriterStyle.Color] = "#666";
                    multiTag.Style[HtmlTextWriterStyle.FontStyle] = "italic";
                    multiTag.Style["line-height"] = "1";
                    multiTag.Style[HtmlTextWriterStyle.MarginTop] = "-2px";
                    multiTag.InnerText = "(multi-select)";
                    fieldInner.Controls.Add(multiTag);
                }

                parent.Controls.Add(fieldInner);
            }
            else
            {
                // static value textbox
                TextBox txtStatic = new TextBox();
                // Static rows restore their typed text from the row, with null shown as an empty
                // box.
                txtStatic.ID = "txtFltStatic_" + rowKey;
                txtStatic.CssClass = "textBox";
                txtStatic.Text = row.StaticValue ?? string.Empty;
                txtStatic.Width = new Unit(160, UnitType.Pixel);
                txtStatic.Attributes["placeholder"] = "static value";
                txtStatic.Style[HtmlTextWriterStyle.MarginLeft] = "5px";
                txtStatic.Style[HtmlTextWriterStyle.VerticalAlign] = "top";
                parent.Controls.Add(txtStatic);
            }

            // IgnoreEmptyFields checkbox — shown only for source-field rows
            CheckBox cbIgnoreEmpty = new CheckBox();
            // The checkbox is always added to the tree, so harvest can find it by ID whatever the
            // row type; Visible only controls whether it renders.
            cbIgnoreEmpty.ID = "cbFltIgnore_" + rowKey;
            cbIgnoreEmpty.CssClass = "labelSmall";
            cbIgnoreEmpty.Text = "Ignore if empty";
            cbIgnoreEmpty.Checked = row.IgnoreEmptyFields;
            cbIgnoreEmpty.Style[HtmlTextWriterStyle.MarginLeft] = "8px";
            cbIgnoreEmpty.Style[HtmlTextWriterStyle.VerticalAlign] = "top";
            cbIgnoreEmpty.Visible = isFieldType;
            parent.Controls.Add(cbIgnoreEmpty);

            // newline — clears the inline-block chain for the next row
            parent.Controls.Add(new LiteralControl("<br />"));
        }

        /// <summary>
        /// Builds the control tree for a Group filter row. A Group row carries its operation
        /// and child-bucket id in <c>Type="Group"</c> and <c>NewGroup</c> respectively; it
        /// does not carry an externalColumn / operator / value of its own.
        /// </summary>
        private void BuildGroupRowControls(ChoiceListFilterRowVS row, int siblingIdx, int depth)
        {
            // Same ID scheme as plain rows, but with group-specific prefixes so harvest and the
            // remove handler can tell a group header from an ordinary row.
            string rowKey = row.Id.ToString("N");
            Panel parent = this.panelChoiceListFilterRows;

            // Only the group header is built here; this method adds no controls for the rows in
            // the child bucket.
            this.RenderFilterGroupLine(parent, depth);

            // ImageButton: removes the entire group subtree (group + every descendant + child-bucket rows)
            ImageButton ibRemove = new ImageButton();
            // Unlike plain rows, a group row gets its remove button even as the first sibling in
            // its bucket.
            ibRemove.ID = "ibFltRemoveGroup_" + rowKey;
            ibRemove.ImageUrl = "~/Classic/images/delete.png";
            ibRemove.ToolTip = "Remove Group";
            ibRemove.Style[HtmlTextWriterStyle.MarginBottom] = "3px";
            ibRemove.CausesValidation = false;
            // FilterGroupRemove_Click removes this row together with every bucket reachable
            // through its NewGroup pointer.
            ibRemove.Click += new ImageClickEventHandler(FilterGroupRemove_Click);
            parent.Controls.Add(ibRemove);

            // boolean dropdown (AND / OR / NOT) — applies to the group as a whole
            DropDownList ddBoolean = new DropDownList();
            // A separate prefix from ddFltBool_ lets harvest read a group's operation without
            // taking it for an ordinary row's boolean.
            ddBoolean.ID = "ddFltGroupBool_" + rowKey;
            ddBoolean.CssClass = "dropDown";
            ddBoolean.Style[HtmlTextWriterStyle.MarginLeft] = "5px";
            ddBoolean.Items.Add(new ListItem("AND"));
            ddBoolean.Items.Add(new ListItem("OR"));
            ddBoolean.Items.Add(new ListItem("NOT"));
            ddBoolean.SelectedValue = string.IsNullOrEmpty(row.Boolean) ? "AND" : row.Boolean;
            parent.Controls.Add(ddBoolean);

            parent.Controls.Add(new LiteralControl("<br />"));
        }

        /// <summary>
        /// Reads columns from the currently configured ExternalDataSource + table via ODBC
        /// and returns them as ListItems.
        /// </summary>
        private List<ListItem> GetExternalColumnsListItems()
        {
            // Every path returns this list, so callers get an empty list rather than null whenever
            // a precondition fails.
            List<ListItem> result = new List<ListItem>();
            // With no field being edited there is no data-source setting to read, so no columns
            // are offered.
            if (this.EditField == null)
            {
                return result;
            }
            // A null flag counts as false, which sends the method to the branch that discovers no
            // columns.
            bool eds = this.EditField.ChoiceListFromExternalDataSource.GetValueOrDefault();
            if (eds && this.wucExternalDataSourceFieldDetailsExternalDataSource != null)
            {
                string selectedDataSourceId = this.wucExternalDataSourceFieldDetailsExternalDataSource.SelectedExternalDataSource;
                string selectedTable = this.wucExternalDataSourceFieldDetailsExternalDataSource.SelectedExternalTable;
                // Both a data source and a table must be chosen before any connection is
                // attempted.
                if (string.IsNullOrEmpty(selectedDataSourceId) || string.IsNullOrEmpty(selectedTable))
                {
                    return result;
                }
                Guid dsId;
                // The selected data source arrives as a string and must parse as a Guid before the
                // record can be loaded.
                if (!Guid.TryParse(selectedDataSourceId, out dsId))
                {
                    return result;
                }
                try
                {
                    ExternalDataSource externalDataSource = new ExternalDataSource();
                    // A data source id with no matching record yields an empty column list instead
                    // of an error.
                    if (!externalDataSource.LoadByPrimaryKey(dsId))
                    {
                        return result;
                    }
                    string dsn = externalDataSource.OdbcDsn;
                    string userName = externalDataSource.OdbcUsername;
                    string password = externalDataSource.OdbcPassword;
                    bool useBracketsAndParentheses = externalDataSource.UseBracketedConnectionString.Value;

                    // The connection uses the DSN and credentials stored on the record; GetColumns
                    // then reads the column list of the selected table.
                    OdbcDataSource odbcDs = new OdbcDataSource(dsn, userName, password, useBracketsAndParentheses);
                    OdbcDataSourceCommand odbcComm = odbcDs.CreateOdbcDataSourceCommand();
                    List<ColumnInfo> cols = odbcComm.GetColumns(selectedTable);
                    foreach (ColumnInfo ci in cols)
                    {
                        // ListItem(string) sets Text and Value to the same string, so each column
                        // name is both shown and stored as the row's ExternalColumn.
                        result.Add(new ListItem(ci.Column));
                    }
                }
                catch (Exception ex)
                {
                    // Errors from loading or connecting are caught, not thrown. The message is
                    // kept in _choiceListFilterEdsError and the method returns what it collected.
                    // This method only sets that field on failure and never clears it.
                    this._choiceListFilterEdsError =
                        "Unable to read column list from the configured data source: " + ex.Message +
                        ". Verify the data source connection and that the selected table is reachable.";
                }
                return result;
            }
            else
            {
                // non-EDS source types have no column discovery here
                return result;
            }
        }

        /// <summary>
        /// Reports whether any descendant of <paramref name="groupId"/> carries content —
        /// either a populated externalColumn on a non-group row, or a non-empty subgroup.
        /// </summary>
        private bool FilterGroupHasContent(int groupId, List<ChoiceListFilterRowVS> allRows)
        {
            // Scans the whole flat list for rows in the bucket and recurses into child buckets
            // through NewGroup. Example: bucket 0 holds a group row with NewGroup 3, and bucket 3
            // holds one row whose column is "  ". That gives false, while a column of "Amount"
            // gives true.
            foreach (ChoiceListFilterRowVS r in allRows)
            {
                if (r.Group != groupId)
                {
                    continue;
                }
                if (string.Equals(r.Type, "Group", StringComparison.OrdinalIgnoreCase))
                {
                    // A group row without a child bucket has nothing beneath it and is skipped.
                    if (!r.NewGroup.HasValue)
                    {
                        continue;
                    }
                    if (this.FilterGroupHasContent(r.NewGroup.Value, allRows))
                    {
                        return true;
                    }
                }
                else
                {
                    // Null and whitespace-only columns both count as empty; operator, type and
                    // value are ignored when judging content.
                    if (!string.IsNullOrEmpty((r.ExternalColumn ?? string.Empty).Trim()))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Compute a fresh unique group id (= max existing id + 1) for a new sibling group.
        /// </summary>
        private int GetNewGroupId()
        {
            // Counts both Group and NewGroup values, so a child bucket id is never handed out
            // again even if that bucket holds no rows.
            List<ChoiceListFilterRowVS> rows = this.ChoiceListFilterRowsVS;
            if (rows == null || rows.Count == 0)
            {
                // An empty or missing list starts bucket ids at 1.
                return 1;
            }
            int max = 0;
            foreach (ChoiceListFilterRowVS r in rows)
            {
                if (r.Group > max)
                {
                    max = r.Group;
                }
                if (r.NewGroup.HasValue && r.NewGroup.Value > max)
                {
                    max = r.NewGroup.Value;
                }
            }
            // Example: rows in buckets 0 and 2 plus a group row with NewGroup 5 give max 5, so the
            // new id is 6.
            return max + 1;
        }

        /// <summary>
        /// Returns the next ItemOrder for a bucket; gaps left by removals are kept, not renumbered.
        /// </summary>
        private int GetNewItemOrderInGroup(int group)
        {
            List<ChoiceListFilterRowVS> rows = this.ChoiceListFilterRowsVS;
            if (rows == null)
            {
                return 0;
            }
            // Starting at -1 makes an empty bucket return 0; orders 0, 1 and 4 give 5.
            int max = -1;
            foreach (ChoiceListFilterRowVS r in rows)
            {
                if (r.Group == group && r.ItemOrder > max)
                {
                    max = r.ItemOrder;
                }
            }
            return max + 1;
        }

        /// <summary>
        /// Harvests posted filter-row form control values back into the row-collection VS
        /// so that user input survives page post-backs.
        /// </summary>
        private void HarvestChoiceListFilterRowsFromControls()
        {
            // With no rows there is nothing to harvest, and the stored list is left untouched.
            List<ChoiceListFilterRowVS> rows = this.ChoiceListFilterRowsVS;
            if (rows == null || rows.Count == 0)
            {
                return;
            }

            // group rows by Group bucket so we can compute sibling position for boolean/remove
            Dictionary<int, List<ChoiceListFilterRowVS>> byGroup = new Dictionary<int, List<ChoiceListFilterRowVS>>();
            foreach (ChoiceListFilterRowVS r in rows)
            {
                if (!byGroup.ContainsKey(r.Group))
                {
                    byGroup[r.Group] = new List<ChoiceListFilterRowVS>();
                }
                byGroup[r.Group].Add(r);
            }
            foreach (KeyValuePair<int, List<ChoiceListFilterRowVS>> kv in byGroup)
            {
                kv.Value.Sort(delegate(ChoiceListFilterRowVS a, ChoiceListFilterRowVS b) { return a.ItemOrder.CompareTo(b.ItemOrder); });
            }

            foreach (ChoiceListFilterRowVS row in rows)
            {
                string rowKey = row.Id.ToString("N");
                // Every row's Group is a key here because byGroup was built from this same list,
                // so the lookup cannot miss.
                List<ChoiceListFilterRowVS> peers = byGroup[row.Group];
                // Index 0 is the row with the lowest ItemOrder in its bucket; that row has no
                // boolean dropdown.
                int siblingIdx = peers.IndexOf(row);

                // Group rows carry only boolean (operation) + Type=Group; they have no
                // externalColumn / operator / value of their own.
                if (string.Equals(row.Type, "Group", StringComparison.OrdinalIgnoreCase))
                {
                    DropDownList ddGroupBool = this.panelChoiceListFilterRows.FindControl(
                        "ddFltGroupBool_" + rowKey) as DropDownList;
                    // If the group dropdown was not found (for example, it was not yet rendered),
                    // the group falls back to AND.
                    if (ddGroupBool != null)
                    {
                        row.Boolean = ddGroupBool.SelectedValue;
                    }
                    else
                    {
                        row.Boolean = "AND";
                    }
                    // Group rows have no inner columns / etc. — clear them
                    row.Operator = string.Empty;
                    row.ExternalColumn = null;
                    row.StaticValue = null;
                    row.SourceFieldId = null;
                    continue;
                }

                // boolean operation: only applies to non-first siblings
                if (siblingIdx > 0)
                {
                    DropDownList ddBool = this.panelChoiceListFilterRows.FindControl(
                        "ddFltBool_" + rowKey) as DropDownList;
                    // For a non-first sibling whose dropdown is missing, the stored Boolean is
                    // kept unchanged.
                    if (ddBool != null)
                    {
                        row.Boolean = ddBool.SelectedValue;
                    }
                }
                else
                {
                    // The first sibling's Boolean is forced to AND on every harvest, including
                    // after a removal makes a different row first.
                    row.Boolean = "AND";
                }

                DropDownList ddCol = this.panelChoiceListFilterRows.FindControl(
                    "ddFltCol_" + rowKey) as DropDownList;
                // In this and the following lookups, a control that is missing leaves the row's
                // stored value as it is, so rows that were not rendered keep their data.
                if (ddCol != null)
                {
                    row.ExternalColumn = ddCol.SelectedValue;
                }
                DropDownList ddOp = this.panelChoiceListFilterRows.FindControl(
                    "ddFltOp_" + rowKey) as DropDownList;
                if (ddOp != null)
                {
                    row.Operator = ddOp.SelectedValue;
                }
                DropDownList ddType = this.panelChoiceListFilterRows.FindControl(
                    "ddFltType_" + rowKey) as DropDownList;
                if (ddType != null)
                {
                    // Type is read before the branch below, so a row switched from Static to Field
                    // in this postback is harvested as a field row at once and its StaticValue is
                    // cleared.
                    row.Type = ddType.SelectedValue;
                }

                bool isFieldType = string.Equals(row.Type, "Field", StringComparison.OrdinalIgnoreCase);
                if (isFieldType)
                {
                    DropDownList ddField = this.panelChoiceListFilterRows.FindControl(
                        "ddFltField_" + rowKey) as DropDownList;
                    if (ddField != null && !string.IsNullOrEmpty(ddField.SelectedValue))
                    {
                        Guid sourceFieldId;
                        // The "N" form used by the option values is tried first, and the general
                        // parser covers other Guid formats; a value neither accepts leaves
                        // SourceFieldId null.
                        if (Guid.TryParseExact(ddField.SelectedValue, "N", out sourceFieldId)
                            || Guid.TryParse(ddField.SelectedValue, out sourceFieldId))
                        {
                            row.SourceFieldId = sourceFieldId;
                        }
                        else
                        {
                            row.SourceFieldId = null;
                        }
                    }
                    else
                    {
                        row.SourceFieldId = null;
                    }
                    // After a harvest a row keeps either a source field or a static value, never
                    // both.
                    row.StaticValue = null;
                }
                else
                {
                    TextBox txtStatic = this.panelChoiceListFilterRows.FindControl(
                        "txtFltStatic_" + rowKey) as TextBox;
                    if (txtStatic != null)
                    {
                        // A row last rendered as a field row has no textbox yet, so StaticValue
                        // keeps its stored value until the next render creates one.
                        row.StaticValue = txtStatic.Text;
                    }
                    row.SourceFieldId = null;
                }

                CheckBox cbIgnore = this.panelChoiceListFilterRows.FindControl(
                    "cbFltIgnore_" + rowKey) as CheckBox;
                if (cbIgnore != null)
                {
                    row.IgnoreEmptyFields = cbIgnore.Checked;
                }
            }

            // The list is assigned back through the property after every row has been updated.
            this.ChoiceListFilterRowsVS = rows;
        }

        /// <summary>
        /// "+item" click handler: appends a new filter row at the bottom of the supplied
        /// group bucket. ItemOrder = max+1 within the bucket.
        /// </summary>
        protected void FilterAddItem_Click(object sender, ImageClickEventArgs e)
        {
            // Harvesting comes first so text typed in other rows is kept. Note that the early
            // returns below skip the re-render.
            this.HarvestChoiceListFilterRowsFromControls();

            ImageButton ib = sender as ImageButton;
            if (ib == null || !ib.ID.StartsWith("ibFltAddItem_", StringComparison.Ordinal))
            {
                return;
            }
            int targetGroup;
            // The target bucket is the numeric suffix of the button ID; "ibFltAddItem_3" adds to
            // bucket 3, and a non-numeric suffix adds nothing.
            if (!int.TryParse(ib.ID.Substring("ibFltAddItem_".Length), out targetGroup))
            {
                return;
            }

            List<ChoiceListFilterRowVS> rows = this.ChoiceListFilterRowsVS ?? new List<ChoiceListFilterRowVS>();
            ChoiceListFilterRowVS newRow = new ChoiceListFilterRowVS();
            newRow.Id = Guid.NewGuid();
            newRow.Boolean = "AND";
            newRow.Type = "Static";
            newRow.Operator = "EQ";
            newRow.IgnoreEmptyFields = false;
            newRow.Group = targetGroup;
            // The order is computed before the row is added, so the new row is not counted in its
            // own maximum.
            newRow.ItemOrder = this.GetNewItemOrderInGroup(targetGroup);
            rows.Add(newRow);
            this.ChoiceListFilterRowsVS = rows;
            this.RenderChoiceListFilterRows();
        }

        /// <summary>
        /// Add-group click handler: appends a Group-typed row in the supplied target bucket,
        /// allocates a fresh child-bucket id, and seeds the child bucket with one default
        /// Static/EQ/empty inner row.
        /// </summary>
        protected void FilterAddGroup_Click(object sender, ImageClickEventArgs e)
        {
            // Harvest first, as in the other handlers, then read the target bucket from the button
            // ID suffix.
            this.HarvestChoiceListFilterRowsFromControls();

            ImageButton ib = sender as ImageButton;
            if (ib == null || !ib.ID.StartsWith("ibFltAddGroup_", StringComparison.Ordinal))
            {
                return;
            }
            int targetGroup;
            if (!int.TryParse(ib.ID.Substring("ibFltAddGroup_".Length), out targetGroup))
            {
                return;
            }

            List<ChoiceListFilterRowVS> rows = this.ChoiceListFilterRowsVS ?? new List<ChoiceListFilterRowVS>();
            // Taken before either new row is added. Example: with a highest id of 2 the child
            // bucket becomes 3, the group row goes into the target bucket with NewGroup 3, and the
            // seed row goes into bucket 3 at order 0.
            int newChildGroup = this.GetNewGroupId();

            ChoiceListFilterRowVS groupRow = new ChoiceListFilterRowVS();
            groupRow.Id = Guid.NewGuid();
            groupRow.Boolean = "AND";
            groupRow.Type = "Group";
            groupRow.Operator = string.Empty;
            groupRow.Group = targetGroup;
            groupRow.ItemOrder = this.GetNewItemOrderInGroup(targetGroup);
            groupRow.NewGroup = newChildGroup;
            rows.Add(groupRow);

            // The seed row means a new group always has one editable row in its child bucket.
            ChoiceListFilterRowVS innerRow = new ChoiceListFilterRowVS();
            innerRow.Id = Guid.NewGuid();
            innerRow.Boolean = "AND";
            innerRow.Type = "Static";
            innerRow.Operator = "EQ";
            innerRow.IgnoreEmptyFields = false;
            innerRow.Group = newChildGroup;
            innerRow.ItemOrder = 0;
            rows.Add(innerRow);

            this.ChoiceListFilterRowsVS = rows;
            this.RenderChoiceListFilterRows();
        }

        /// <summary>
        /// SelectedIndexChanged handler shared by the value-vs-field source-type dropdowns
        /// (<c>ddFltType_&lt;rowKey&gt;</c>). Harvests then rebuilds so the correct sub-control
        /// (static textbox vs source-field dropdown + IgnoreEmpty checkbox) renders.
        /// </summary>
        private void FilterRowType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list itself is not edited: the harvest records the posted Type, and the render
            // then builds the matching controls for it.
            this.HarvestChoiceListFilterRowsFromControls();
            this.RenderChoiceListFilterRows();
        }

        /// <summary>
        /// SelectedIndexChanged handler shared by the source-field dropdowns
        /// (<c>ddFltField_&lt;rowKey&gt;</c>). Same harvest-then-rebuild pattern.
        /// </summary>
        private void FilterRowSourceField_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Re-rendering after a new source is picked rebuilds the operator list against that
            // source's multi-select flag.
            this.HarvestChoiceListFilterRowsFromControls();
            this.RenderChoiceListFilterRows();
        }

        /// <summary>
        /// Returns true when the row's SourceFieldId points to a DocTypeField whose
        /// AllowMultiSelect column is true. Used to constrain operator options (multi-select
        /// sources support only EQ / NOTEQ / LIKE, which map to any-of / none-of / contains-any).
        /// </summary>
        private static bool SourceFieldIsMultiSelect(ChoiceListFilterRowVS row)
        {
            // The cheap checks run first so static rows and rows with no source never reach the
            // data layer; Guid.Empty counts as no source.
            if (row == null) return false;
            if (!string.Equals(row.Type, "Field", StringComparison.OrdinalIgnoreCase)) return false;
            if (!row.SourceFieldId.HasValue || row.SourceFieldId.Value == Guid.Empty) return false;
            DocTypeField src = new DocTypeField();
            // A source id with no matching record is treated as a single-value source.
            if (!src.LoadByPrimaryKey(row.SourceFieldId.Value)) return false;
            // A null AllowMultiSelect counts as false.
            return src.AllowMultiSelect.GetValueOrDefault(false);
        }

        /// <summary>
        /// Remove handler shared by every field-name / value cell's <c>ibFltRemove_&lt;rowKey&gt;</c>
        /// ImageButton. Snapshots current control values first (so in-flight typed text isn't lost),
        /// then strips the matching row from the VS by RowKey before re-rendering.
        /// </summary>
        private void FilterRowRemove_Click(object sender, ImageClickEventArgs e)
        {
            this.HarvestChoiceListFilterRowsFromControls();

            ImageButton ib = sender as ImageButton;
            if (ib == null || !ib.ID.StartsWith("ibFltRemove_", StringComparison.Ordinal))
            {
                return;
            }
            // The suffix is the row's Guid in "N" form; it is compared to each row without regard
            // to case.
            string rowKey = ib.ID.Substring("ibFltRemove_".Length);

            List<ChoiceListFilterRowVS> rows = this.ChoiceListFilterRowsVS;
            // With no list there is nothing to remove, but the panel is still re-rendered.
            if (rows == null)
            {
                this.RenderChoiceListFilterRows();
                return;
            }
            // Only the one matching row is removed; group rows use a different button prefix and
            // are removed by FilterGroupRemove_Click.
            rows.RemoveAll(delegate(ChoiceListFilterRowVS r)
            {
                return string.Equals(r.Id.ToString("N"), rowKey, StringComparison.OrdinalIgnoreCase);
            });
            this.ChoiceListFilterRowsVS = rows;

            this.RenderChoiceListFilterRows();
        }

        /// <summary>
        /// Group-remove handler shared by every Group-row's <c>ibFltRemoveGroup_&lt;rowKey&gt;</c>
        /// ImageButton. Follows the GroupRow.NewGroup pointer to discover the child-bucket
        /// id and then strips by transitive closure: the group row itself, every row whose
        /// <c>Group</c> equals the child bucket, and every row whose <c>Group</c> equals any
        /// bucket id discoverable by following Group-row NewGroup pointers inside that subtree.
        /// </summary>
        private void FilterGroupRemove_Click(object sender, ImageClickEventArgs e)
        {
            this.HarvestChoiceListFilterRowsFromControls();

            ImageButton ib = sender as ImageButton;
            if (ib == null || !ib.ID.StartsWith("ibFltRemoveGroup_", StringComparison.Ordinal))
            {
                return;
            }
            string rowKey = ib.ID.Substring("ibFltRemoveGroup_".Length);

            List<ChoiceListFilterRowVS> rows = this.ChoiceListFilterRowsVS;
            if (rows == null)
            {
                this.RenderChoiceListFilterRows();
                return;
            }
            // If the group row is not found or has no child bucket, nothing is removed and the
            // panel is just re-rendered.
            ChoiceListFilterRowVS groupRow = rows.FirstOrDefault(r => string.Equals(r.Id.ToString("N"), rowKey, StringComparison.OrdinalIgnoreCase));
            if (groupRow == null || !groupRow.NewGroup.HasValue)
            {
                this.RenderChoiceListFilterRows();
                return;
            }

            // Walk the nested-group bucket tree, collecting every Group id encountered.
            HashSet<int> groupsToRemove = new HashSet<int>();
            // Breadth-first walk over the child buckets. Example: the group's NewGroup is 2, and
            // bucket 2 holds a group row with NewGroup 5, so the set ends as {2, 5}.
            Queue<int> toWalk = new Queue<int>();
            toWalk.Enqueue(groupRow.NewGroup.Value);
            while (toWalk.Count > 0)
            {
                int current = toWalk.Dequeue();
                if (!groupsToRemove.Add(current))
                {
                    continue; // already seen — guard against accidental cycles
                }
                foreach (ChoiceListFilterRowVS r in rows)
                {
                    if (r.Group == current
                        && string.Equals(r.Type, "Group", StringComparison.OrdinalIgnoreCase)
                        && r.NewGroup.HasValue)
                    {
                        toWalk.Enqueue(r.NewGroup.Value);
                    }
                }
            }

            // The group row itself lives in its parent bucket, which is not in the set, so it is
            // matched by its key; every row in a collected bucket goes with it.
            rows.RemoveAll(delegate(ChoiceListFilterRowVS r)
            {
                return string.Equals(r.Id.ToString("N"), rowKey, StringComparison.OrdinalIgnoreCase)
                    || groupsToRemove.Contains(r.Group);
            });
            this.ChoiceListFilterRowsVS = rows;

            // Siblings left in the parent bucket keep their ItemOrder gaps; the next harvest
            // resets whichever is now first to AND.
            this.RenderChoiceListFilterRows();
        }


        #endregion

        #endregion
    }
}
