using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class wucFieldDetails : System.Web.UI.UserControl
    {
        /// <summary>
        /// Forces refresh of any integration field choices cache entries that are downstream
        /// of a modified selective field choice
        /// </summary>
        public void CheckIntegrationCacheNeedsRefreshed()
        {
            // Update _editField entity in case user modified some selective field choices
            _editField.GetLocalOrSharedFieldChoices();

            // Refresh only applies when this field's choices depend on another field, the
            // integration source is in use, and at least one selective choice was edited;
            // otherwise there is no downstream cache entry to invalidate.
            if (_editField.FieldChoicesDependOnDocTypeFieldId.HasValue
                && checkUseIntegrationDataSource.Checked
                && _modifiedSelectiveFieldChoiceKeys != null
                && _modifiedSelectiveFieldChoiceKeys.Count > 0)
            {
                HashSet<Guid> selectiveFieldChoicesIds = new HashSet<Guid>();
                DocTypeFieldSelectiveFieldChoicesCollection coll = _editField
                    .DocTypeFieldSelectiveFieldChoicesCollectionByDocTypeFieldId;

                foreach (DocTypeFieldSelectiveFieldChoices selectiveFieldChoice in coll)
                {
                    // The key is "ParentTriggerValue|TriggerValue", so a choice with parent "A"
                    // and trigger "B" matches the recorded key "A|B"; the format must match how
                    // modified keys are recorded or nothing will be refreshed.
                    string key = $"{selectiveFieldChoice.ParentTriggerValue}|{selectiveFieldChoice.TriggerValue}";
                    if (_modifiedSelectiveFieldChoiceKeys.Contains(key))
                    {
                        // Id.Value assumes every loaded selective choice already has an Id; the
                        // HashSet drops duplicates if two choices share one.
                        selectiveFieldChoicesIds.Add(selectiveFieldChoice.Id.Value);
                    }
                }

                // Skips the refresh call entirely when none of the loaded choices match a modified
                // key.
                if (selectiveFieldChoicesIds.Count > 0)
                {
                    _editField.RefreshSelectiveIntegrationFieldChoicesCache(selectiveFieldChoicesIds);
                }
            }
        }
        
        public void SaveSelectiveFieldChoices()
        {
            // A null or empty set means nothing was staged, so the field's saved selective choices
            // are left as they are.
            if (_selectiveFieldChoices != null && _selectiveFieldChoices.Count > 0)
            {
                EditField.SaveSelectiveFieldChoices(_selectiveFieldChoices);
            }
        }

        #region Choice-List Filters (Source-Column Filters)

        /// <summary>
        /// Returns false if the row collection is invalid for save (only checked in Field mode):
        ///   - no non-group row has an external column
        ///   - any Group with zero child criteria
        ///   - a Field row without a source field, or whose source is not a choice-list field
        ///   - operator-vs-source mismatch (GT/LT/GTE/LTE on a multi-select source)
        /// Caller should abort the save and leave the row set untouched.
        /// </summary>
        public bool ValidateChoiceListFiltersBeforeSave()
        {
            // Clear any prior validation error before re-checking.
            labelChoiceListFilterError.Text = string.Empty;
            labelChoiceListFilterError.Visible = false;

            // Harvest first so the checks run against what the user last typed, not the rows from
            // the previous postback.
            HarvestChoiceListFilterRowsFromControls();
            // With no field being edited there is nothing to validate, so the save is allowed to
            // proceed.
            if (EditField == null) return true;

            var rows = ChoiceListFilterRowsVS;
            bool modeIsField = EditField.ChoiceListDependencyModeEnum == DocTypeField.ChoiceListDependencyModeType.Criteria;
            // Filter rows only matter in Field mode; in any other mode the rows are deleted on
            // save, so they are not checked.
            if (!modeIsField) return true;

            List<string> errors = new List<string>();

            // Check: at least one non-group row must name an external column.
            bool hasColumn = false;
            if (rows != null)
            {
                foreach (var r in rows)
                {
                    // Group marker rows never carry a column, so they cannot satisfy this check.
                    if (string.Equals(r.Type, "Group", StringComparison.OrdinalIgnoreCase)) continue;
                    // A column made only of whitespace counts as empty, the same trimming the save
                    // uses.
                    var col = (r.ExternalColumn ?? string.Empty).Trim();
                    if (!string.IsNullOrEmpty(col))
                    {
                        hasColumn = true;
                        break;
                    }
                }
            }
            if (!hasColumn)
            {
                errors.Add("At least one filter row must have an External Column selected.");
            }

            // Check: every Group has at least one child row.
            if (rows != null)
            {
                foreach (var grp in rows)
                {
                    if (!string.Equals(grp.Type, "Group", StringComparison.OrdinalIgnoreCase)) continue;
                    // A Group row without NewGroup opens no child group, so there is nothing to
                    // check for content.
                    if (!grp.NewGroup.HasValue) continue;
                    if (!FilterGroupHasContent(grp.NewGroup.Value, rows))
                    {
                        errors.Add("A group has no configured items.");
                        // One message is enough even if several groups are empty, so the loop
                        // stops at the first.
                        break;
                    }
                }
            }

            // Check: Field-mode rows must have a source field that is rendered as a
            // choice list (basic choice list or external data source field).
            // GT/LT/GTE/LTE are rejected when the source is multi-select.
            if (rows != null)
            {
                foreach (var r in rows)
                {
                    if (string.Equals(r.Type, "Group", StringComparison.OrdinalIgnoreCase)) continue;
                    // Only Field rows have a source field; Static rows are skipped here.
                    if (!string.Equals(r.Type, "Field", StringComparison.OrdinalIgnoreCase)) continue;
                    // Rows without a column are dropped at save, so their source field is not
                    // checked.
                    if (string.IsNullOrEmpty((r.ExternalColumn ?? string.Empty).Trim())) continue;

                    // Guid.Empty is treated the same as no selection, so the save never writes a
                    // Field row without a real source.
                    if (!r.SourceFieldId.HasValue || r.SourceFieldId.Value == Guid.Empty)
                    {
                        errors.Add($"Row for column '{(r.ExternalColumn ?? "").Trim()}' is set to Type=Field but no source field is selected.");
                        continue;
                    }

                    var source = new DocTypeField();
                    // If the source field no longer loads, the row is not reported here.
                    if (source.LoadByPrimaryKey(r.SourceFieldId.Value))
                    {
                        // This is the same choice-list test the candidate list uses: an entry list
                        // or an integration data source.
                        bool isChoiceListField = (source.UseEntryList ?? false) || source.IntegrationDataSource != null;
                        if (!isChoiceListField)
                        {
                            errors.Add($"Source field '{source.Name}' for column '{(r.ExternalColumn ?? "").Trim()}' is not a choice-list-rendered field. Field-criterion source fields must be a basic choice list or an external/integration data source field.");
                        }
                        // Ordering operators make no sense against a multi-value source, so they
                        // are rejected there.
                        if (source.AllowMultiSelect ?? false)
                        {
                            var op = r.Operator ?? string.Empty;
                            if (op == "GT" || op == "GTE" || op == "LT" || op == "LTE")
                            {
                                errors.Add($"Row for column '{(r.ExternalColumn ?? "").Trim()}' uses operator '{op}' against multi-select source '{source.Name}'. Multi-select sources only support '=', '≠', and 'contains' (rendered as 'any of' / 'none of' / 'contains any of'). Either change the operator or change the source field's multi-select setting.");
                            }
                        }
                    }
                }
            }

            if (errors.Count > 0)
            {
                // Errors are joined with "<br />" so each one shows on its own line in the label.
                labelChoiceListFilterError.Text = string.Join("<br />", errors);
                labelChoiceListFilterError.Visible = true;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clear + insert-on-save persistence model:
        ///   1. DELETE existing rows for this DocTypeField
        ///   2. If the mode is not Field or there are no rows on the panel, done.
        ///   3. Otherwise INSERT one DocTypeFieldChoiceListFilter row per form row,
        ///      carrying Group / ItemOrder / Boolean so nested groups can be rebuilt
        ///      from the persisted data.
        /// </summary>
        public void SaveChoiceListFilters()
        {
            if (EditField == null) return;

            // Filters are owned by the global field when there is one, so every shared copy of a
            // field reads and writes the same rows; the load uses the same rule.
            Guid ownerId = EditField.GlobalDocTypeFieldId != null
                ? EditField.GlobalDocTypeFieldId.Value
                : EditField.Id.GetValueOrDefault();

            bool modeIsField = EditField.ChoiceListDependencyModeEnum == DocTypeField.ChoiceListDependencyModeType.Criteria;
            bool hasRows = ChoiceListFilterRowsVS != null && ChoiceListFilterRowsVS.Count > 0;

            // Early-return ONLY when there is nothing to clean up and nothing to save.
            // If the mode switched from Field → Static/Integration, we still need to
            // DELETE the orphaned filter rows for this DocTypeField so they don't
            // linger in the table and confuse future loads.
            if (ownerId == Guid.Empty && !(modeIsField && hasRows)) return;
            // Throwing, rather than returning, makes the surrounding transaction fail instead of
            // losing the user's rows without notice.
            if (ownerId == Guid.Empty)
            {
                // Mode is Field + we have rows, but _editDTF has no Id at transaction
                // commit time. This is a page-lifecycle bug: SaveChoiceListFilters must
                // run AFTER _editDTF.Save() inside the page's esTransactionScope. Fail
                // loudly rather than silently orphaning rows.
                throw new InvalidOperationException(
                    "Cannot save choice-list filter rows: owning DocTypeField id is empty after _editDTF.Save(). " +
                    "This indicates a lifecycle bug — SaveChoiceListFilters must run AFTER _editDTF.Save() inside the page's esTransactionScope.");
            }

            // Step 1: clean delete (only scoped to this DocTypeField)
            esUtility util = new esUtility();
            // The owner id is passed as a parameter, and the delete only touches rows for this
            // owner.
            esParameters p = new esParameters();
            p.Add("owner", ownerId);
            util.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text,
                "DELETE FROM [dbo].[DocTypeFieldChoiceListFilter] WHERE [OwnerDocTypeFieldId] = @owner", p);

            // Step 2: if mode isn't "Field" or we have no rows, nothing to insert.
            var rowsToInsert = ChoiceListFilterRowsVS;
            // Returning after the delete means switching away from Field mode, or clearing every
            // row, leaves no filter rows stored.
            if (!modeIsField || rowsToInsert == null || rowsToInsert.Count == 0)
            {
                return;
            }

            // Step 3: insert one persistence row per form row.
            DocTypeFieldChoiceListFilterCollection coll = new DocTypeFieldChoiceListFilterCollection();
            foreach (var r in rowsToInsert)
            {
                // Boolean defaults to AND and is upper-cased, so "and" and "AND" are stored the
                // same way.
                string booleanType = string.IsNullOrEmpty(r.Boolean) ? "AND" : r.Boolean.ToUpperInvariant();
                // An empty type is stored as a Static row.
                string rowType = string.IsNullOrEmpty(r.Type) ? "Static" : r.Type;

                // Group marker rows are not FilterFields. Persist them as Type='Group'
                // with NewGroup pointing at the lookup group opened after this row.
                if (rowType.Equals("Group", StringComparison.OrdinalIgnoreCase))
                {
                    // Group markers are stored even though they have no column, because the rows
                    // under them point at the marker's NewGroup.
                    var groupOnly = coll.AddNew();
                    groupOnly.Id = Guid.NewGuid();
                    groupOnly.OwnerDocTypeFieldId = ownerId;
                    groupOnly.ExternalColumn = null;
                    // An empty string rather than null is stored for the Operator of a group
                    // marker.
                    groupOnly.Operator = string.Empty;
                    groupOnly.Boolean = booleanType;
                    groupOnly.Group = r.Group;
                    groupOnly.ItemOrder = r.ItemOrder;
                    groupOnly.IgnoreEmptyFields = false;
                    groupOnly.Type = "Group";
                    groupOnly.NewGroup = r.NewGroup;
                    continue;
                }

                string column = (r.ExternalColumn ?? string.Empty).Trim();
                // Non-group rows with no column are dropped without an error; validation only
                // requires that at least one row has a column.
                if (string.IsNullOrEmpty(column)) continue;

                // A missing operator is stored as EQ; the load applies the same default.
                string opType = (string.IsNullOrEmpty(r.Operator) ? "EQ" : r.Operator).ToUpperInvariant();

                var row = coll.AddNew();
                row.Id = Guid.NewGuid();
                row.OwnerDocTypeFieldId = ownerId;
                row.ExternalColumn = column;
                row.Operator = opType;
                row.Boolean = booleanType;
                row.Group = r.Group;
                row.ItemOrder = r.ItemOrder;
                row.IgnoreEmptyFields = r.IgnoreEmptyFields;
                if (rowType.Equals("Field", StringComparison.OrdinalIgnoreCase))
                {
                    row.Type = "Field";
                    // SourceFieldId.Value throws if it is empty, so validation has to reject Field
                    // rows without a source before this runs.
                    row.SourceDocTypeFieldId = r.SourceFieldId.Value;
                    // StaticValue is not persisted for Type='Field' rows.
                }
                else
                {
                    row.Type = "Static";
                    // Any type other than Field or Group is stored as Static, with a null value
                    // saved as an empty string.
                    row.StaticValue = r.StaticValue ?? string.Empty;
                }
            }

            // All inserts go out in a single Save after the loop, so either the whole list is
            // written or none of it is.
            coll.Save();
        }

        /// <summary>
        /// Load persisted DocTypeFieldChoiceListFilter rows for the active DocTypeField,
        /// convert them to VS rows, and populate the panel UI.
        /// The ViewState list is reset to empty first. If the field's stored mode is
        /// "Field", the filter panel is opened and any persisted rows are loaded into it.
        /// </summary>
        private void LoadChoiceListFilters()
        {
            checkUseChoiceListFilter.Checked = false;
            panelDependencySubOptions.Visible = false;
            panelChoiceListFilter.Visible = false;
            labelChoiceListFilterError.Visible = false;
            // The rows are reset before the early return, so a null field still leaves an empty
            // list rather than stale rows from an earlier field.
            ChoiceListFilterRowsVS = new List<ChoiceListFilterRowVS>();
            panelChoiceListFilterRows.Controls.Clear();

            if (EditField == null) return;

            // The sub-options panel follows the dependency control's checked state.
            panelDependencySubOptions.Visible = wucExternalDataSourceFieldDetailsDependsOnField.Checked;

            if (EditField.ChoiceListDependencyModeEnum == DocTypeField.ChoiceListDependencyModeType.Criteria)
            {
                // Mode was already Field at load (user edits an existing Field-mode field).
                // Hide the dependency dropdown, mark the dependency as checked, and
                // show the filter panel with any persisted rows.
                wucExternalDataSourceFieldDetailsDependsOnField.ShowDropdown = false;
                wucExternalDataSourceFieldDetailsDependsOnField.Checked = true;
                checkUseChoiceListFilter.Checked = true;
                panelDependencySubOptions.Visible = true;
                panelChoiceListFilter.Visible = true;
                panelFieldChoices.Visible = false;

                // Load persisted rows for this DocTypeField.
                Guid ownerId = EditField.GlobalDocTypeFieldId != null
                    ? EditField.GlobalDocTypeFieldId.Value
                    : EditField.Id.GetValueOrDefault();
                // A field that has never been saved has no owner id and so no stored rows; the
                // panel opens empty.
                if (ownerId != Guid.Empty)
                {
                    DocTypeFieldChoiceListFilterCollection coll = new DocTypeFieldChoiceListFilterCollection();
                    if (coll.LoadByOwnerDocTypeField(ownerId))
                    {
                        if (coll.Count > 0)
                        {
                            List<ChoiceListFilterRowVS> newRows = new List<ChoiceListFilterRowVS>();
                            foreach (var f in coll)
                            {
                                string vsType = "Static";
                                // Any unknown stored type loads as Static, the same as the save's
                                // fallback.
                                if (string.Equals(f.Type, "Field", StringComparison.OrdinalIgnoreCase)) vsType = "Field";
                                else if (string.Equals(f.Type, "Group", StringComparison.OrdinalIgnoreCase)) vsType = "Group";
                                // Null columns in the database are given defaults here: Group 0,
                                // ItemOrder 0, Boolean AND, and an EQ operator except on group
                                // markers.
                                newRows.Add(new ChoiceListFilterRowVS
                                {
                                    Id = f.Id ?? Guid.NewGuid(),
                                    Boolean = string.IsNullOrEmpty(f.Boolean) ? "AND" : f.Boolean,
                                    ExternalColumn = f.ExternalColumn ?? string.Empty,
                                    Operator = vsType == "Group" ? string.Empty : (string.IsNullOrEmpty(f.Operator) ? "EQ" : f.Operator),
                                    Type = vsType,
                                    SourceFieldId = f.SourceDocTypeFieldId,
                                    StaticValue = f.StaticValue ?? string.Empty,
                                    IgnoreEmptyFields = f.IgnoreEmptyFields ?? false,
                                    Group = f.Group ?? 0,
                                    NewGroup = f.NewGroup,
                                    ItemOrder = f.ItemOrder ?? 0
                                });
                            }
                            ChoiceListFilterRowsVS = newRows;
                        }
                    }
                }
            }

            // The rows are always rendered, even when empty, so that group 0's add buttons appear.
            RenderChoiceListFilterRows();
        }

        protected void checkUseChoiceListFilter_CheckedChanged(object sender, EventArgs e)
        {
            bool checkedNow = checkUseChoiceListFilter.Checked;

            // When the user flips this checkbox ON, try to carry what they'd already
            // selected in the "Field Choices Depends On" dropdown directly into the
            // new filter panel as the first row.
            //
            // Carry order of preference:
            //   1. The raw posted value of the inner dropdown (Request.Form[uniqueID]).
            //   2. The dependency control's SelectedValue.
            string carriedGuid = null;
            if (checkedNow)
            {
                // If VS already has rows, the user is returning to a panel they've
                // been filling in — don't blow away their work with a carried seed.
                bool panelAlreadyHasRows = ChoiceListFilterRowsVS != null && ChoiceListFilterRowsVS.Count > 0;
                // Only an empty panel gets a seed; rows the user already has are never replaced.
                if (!panelAlreadyHasRows)
                {
                    System.Web.UI.WebControls.DropDownList innerDdl =
                        wucExternalDataSourceFieldDetailsDependsOnField.FindControl("listFieldChoicesDependsOn")
                            as System.Web.UI.WebControls.DropDownList;

                    if (innerDdl != null)
                    {
                        // The posted form value is read first because it reflects what the browser
                        // sent on this postback.
                        string raw = this.Page.Request.Form[innerDdl.UniqueID];
                        if (!string.IsNullOrEmpty(raw)) carriedGuid = raw;
                    }

                    if (string.IsNullOrEmpty(carriedGuid))
                    {
                        carriedGuid = wucExternalDataSourceFieldDetailsDependsOnField.SelectedValue;
                    }
                }
            }

            // Swap the visible UI: the filter panel replaces the dependency dropdown
            // and the field choices panel.
            wucExternalDataSourceFieldDetailsDependsOnField.ShowDropdown = !checkedNow;
            // When the checkbox is on, the filter panel takes the place of both the dropdown and
            // the field choices panel.
            panelChoiceListFilter.Visible = checkedNow;
            panelFieldChoices.Visible = !checkedNow;

            // First-open auto-add: if the user just flipped the checkbox ON and the panel
            // is currently empty, seed a default first row so the filter builder opens
            // with a staged row they can edit.
            //
            // The seed becomes a Field row only if the carried value parses as a Guid
            // and names one of the source field candidates the row builder offers.
            // Otherwise it stays a Static row.
            if (checkedNow)
            {
                if (ChoiceListFilterRowsVS == null || ChoiceListFilterRowsVS.Count == 0)
                {
                    var seed = new ChoiceListFilterRowVS
                    {
                        Id = Guid.NewGuid(),
                        Boolean = "AND",
                        Type = "Static",
                        Operator = "EQ",
                        IgnoreEmptyFields = false,
                        Group = 0,
                        ItemOrder = 0
                    };

                    if (!string.IsNullOrEmpty(carriedGuid))
                    {
                        Guid parsedGuid;
                        // Both the "N" format (32 digits, no dashes) and the standard Guid formats
                        // are accepted.
                        if (Guid.TryParseExact(carriedGuid, "N", out parsedGuid)
                            || Guid.TryParse(carriedGuid, out parsedGuid))
                        {
                            // Use the same candidate list the row builder uses at render time.
                            var scope = GetOdcbSourceFieldCandidates();
                            // The seed only becomes a Field row if the Guid is one of the
                            // candidates the row builder offers, so it can never reference a field
                            // the builder would not list.
                            bool isChoiceListField = scope.Any(c => c.Id == parsedGuid);

                            if (isChoiceListField)
                            {
                                seed.Type = "Field";
                                seed.SourceFieldId = parsedGuid;
                            }
                        }
                    }

                    // The seed uses Group 0 and ItemOrder 0, placing it at the top of the root
                    // group.
                    ChoiceListFilterRowsVS = new List<ChoiceListFilterRowVS> { seed };
                    RenderChoiceListFilterRows();
                }
            }

            // Unchecking leaves the existing rows in place.
        }

        /// <summary>
        /// Returns the source-filter rows from ViewState, or null if they have not been set.
        /// Rows are persisted in ViewState so the panel's edits survive postbacks.
        /// </summary>
        protected List<ChoiceListFilterRowVS> ChoiceListFilterRowsVS
        {
            // Returns null, not an empty list, when nothing has been stored, so callers check for
            // null.
            get { return ViewState[VS_ChoiceListFilterRows] as List<ChoiceListFilterRowVS>; }
            set { ViewState[VS_ChoiceListFilterRows] = value; }
        }

        /// <summary>
        /// Re-renders the source-filter row panel from the in-memory rows.
        /// Called on initial load and after add/remove actions.
        /// </summary>
        private void RenderChoiceListFilterRows()
        {
            panelChoiceListFilterRows.Controls.Clear();
            // The error is cleared before rendering so that only errors raised during this render
            // are shown.
            _choiceListFilterEdsError = null;

            // Rendering starts at group 0, depth 0; the rows under a group marker are reached
            // through NewGroup.
            RenderRowsForGroup(0, 0);

            if (!string.IsNullOrEmpty(_choiceListFilterEdsError))
            {
                labelChoiceListFilterError.Text = _choiceListFilterEdsError;
                labelChoiceListFilterError.Visible = true;
            }
        }

        /// <summary>
        /// Recursive renderer. Renders the panel rows whose Group attribute matches the supplied `group`,
        /// in ItemOrder. Group-marker rows (Type='Group') open a child group via NewGroup and recurse,
        /// creating a visually nested lookup group. The add buttons for this depth are rendered at the
        /// end of each group.
        /// </summary>
        private void RenderRowsForGroup(int group, int depth)
        {
            List<ChoiceListFilterRowVS> rows = ChoiceListFilterRowsVS ?? new List<ChoiceListFilterRowVS>();
            var odcbFields = GetOdcbSourceFieldCandidates();
            var odcbColumns = GetExternalColumnsListItems();
            // Rows are listed within each group in ItemOrder; rows whose group no marker opens,
            // other than 0, are never rendered.
            var rowsInThisGroup = rows.Where(r => r.Group == group).OrderBy(r => r.ItemOrder).ToList();

            int displayIndex = 0;
            foreach (var row in rowsInThisGroup)
            {
                if (string.Equals(row.Type, "Group", StringComparison.OrdinalIgnoreCase))
                {
                    BuildGroupRowControls(row, displayIndex, depth);
                    // The recursion only ends if no group's NewGroup leads back into itself.
                    if (row.NewGroup.HasValue)
                    {
                        RenderRowsForGroup(row.NewGroup.Value, depth + 1);
                    }
                }
                else
                {
                    BuildRowControls(row, displayIndex, depth, odcbFields, odcbColumns);
                }
                // displayIndex counts group markers too, so it is a row's position among
                // everything in its group.
                displayIndex++;
            }

            RenderGroupAddButtons(group, depth);
        }

        /// <summary>
        /// Adds the '+' (add row) and, for external-data-source choice lists, the add-group buttons
        /// at the end of a single group's panel.
        /// </summary>
        private void RenderGroupAddButtons(int group, int depth)
        {
            // Group lines for each nesting level, then a spacer before the buttons.
            RenderFilterGroupLine(panelChoiceListFilterRows, depth);

            var spacer = new System.Web.UI.HtmlControls.HtmlGenericControl("span");
            spacer.Style[System.Web.UI.HtmlTextWriterStyle.Display] = "inline-block";
            // The root group gets a wider spacer (21px against 17px), matching its lack of
            // group-line images.
            spacer.Style[System.Web.UI.HtmlTextWriterStyle.Width] = group == 0 ? "21px" : "17px";
            panelChoiceListFilterRows.Controls.Add(spacer);

            var addItemBtn = new System.Web.UI.WebControls.ImageButton
            {
                ID = "ibFltAddItem_" + group.ToString(),
                ImageUrl = "~/Classic/images/buttonAddLookupItem_default.png",
                ToolTip = "Add Item",
                CausesValidation = false
            };
            addItemBtn.Style[System.Web.UI.HtmlTextWriterStyle.MarginRight] = "5px";
            addItemBtn.Click += new System.Web.UI.ImageClickEventHandler(FilterAddItem_Click);
            panelChoiceListFilterRows.Controls.Add(addItemBtn);

            // 'Add Group' is only offered for fields whose choice list comes from an
            // external data source.
            if (EditField != null && (EditField.ChoiceListFromExternalDataSource ?? false))
            {
                var addGroupBtn = new System.Web.UI.WebControls.ImageButton
                {
                    ID = "ibFltAddGroup_" + group.ToString(),
                    ImageUrl = "~/Classic/images/buttonAddLookupGroup_default.png",
                    ToolTip = "Add Group",
                    CausesValidation = false
                };
                addGroupBtn.Click += new System.Web.UI.ImageClickEventHandler(FilterAddGroup_Click);
                panelChoiceListFilterRows.Controls.Add(addGroupBtn);
            }

            panelChoiceListFilterRows.Controls.Add(new System.Web.UI.LiteralControl("<br />"));
        }

        /// <summary>
        /// Adds one group-line image per nesting level to the container, each indented
        /// by the per-level left and right margins.
        /// </summary>
        private void RenderFilterGroupLine(System.Web.UI.Control container, int depth)
        {
            // Depth 0 draws no lines; depth 2 draws two images, each with the per-level margins.
            for (int i = 0; i < depth; i++)
            {
                var img = new System.Web.UI.WebControls.Image
                {
                    ImageUrl = "~/Classic/images/lookup-groupline.gif"
                };
                img.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginLeft, FilterDepthMarginLeftPx.ToString() + "px");
                img.Style.Add(System.Web.UI.HtmlTextWriterStyle.MarginRight, FilterDepthMarginRightPx.ToString() + "px");
                container.Controls.Add(img);
            }
        }

        /// <summary>
        /// DocType fields eligible as a filter's source value:
        ///   1. Same DocType as the edited field (or the shared pool when the edited
        ///      field has no DocType).
        ///   2. Not this field itself.
        ///   3. Name does not start with '*'.
        ///   4. Uses an entry list or has an integration data source.
        /// Results are ordered by name.
        /// </summary>
        private List<DocTypeField> GetOdcbSourceFieldCandidates()
        {
            var rows = new List<DocTypeField>();
            if (EditField == null) return rows;

            // Fields without a DocType draw candidates from the shared pool
            // (DocTypeId == null); all others from their own DocType.
            if (EditField.DocTypeId == null)
            {
                DocTypeFieldCollection sharedColl = new DocTypeFieldCollection();
                // Fields with no DocType get their candidates from the shared pool, the fields
                // whose DocTypeId is null.
                sharedColl.Query.Where(sharedColl.Query.DocTypeId.IsNull());
                sharedColl.Query.OrderBy(sharedColl.Query.Name.Ascending);
                if (sharedColl.Query.Load())
                {
                    foreach (var c in sharedColl)
                    {
                        // The field being edited is left out, so a field cannot filter on its own
                        // value.
                        if (c.Id == null || c.Id == EditField.Id) continue;
                        if (c.Name != null && c.Name.StartsWith("*", StringComparison.Ordinal)) continue; // non-functional placeholder option
                        // Only fields that render as a choice list qualify, the same test
                        // validation applies to Field rows.
                        if (c.UseEntryList != true && c.IntegrationDataSource == null) continue;
                        rows.Add(c);
                    }
                }
                return rows;
            }

            DocTypeFieldCollection coll = new DocTypeFieldCollection();
            coll.Query.Where(coll.Query.DocTypeId.Equal(EditField.DocTypeId.Value));
            coll.Query.OrderBy(coll.Query.Name.Ascending);
            // If nothing loads, the empty list is returned, so callers never receive null.
            if (!coll.Query.Load()) return rows;

            foreach (var c in coll)
            {
                if (c.Id == null || c.Id == EditField.Id) continue;
                if (c.Name != null && c.Name.StartsWith("*", StringComparison.Ordinal)) continue; // non-functional placeholder option
                if (c.UseEntryList != true && c.IntegrationDataSource == null) continue;
                rows.Add(c);
            }

            return rows;
        }

        #endregion

    }
}
