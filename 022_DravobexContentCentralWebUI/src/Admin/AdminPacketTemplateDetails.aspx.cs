/*
 * Edits or creates a packet template: its name, description, enabled flag, key global field, an
 * ordered list of doc types with per-row flags and final sort, the primary doc type, optional
 * packet-level sorts and an optional completion-status system field. OnLoad loads the template
 * named by the id query value or starts a new one. On first load it builds the chosen list
 * TemplateDocTypes and the candidate list TemplateDocTypesAvailable, and both travel between
 * requests in ViewState. Checkbox picks in the add view are kept in Session across paging.
 * ibApply_Click validates, saves the template and its doc-type rows in list order, then creates,
 * updates or deletes the system field.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public partial class AdminPacketTemplateDetails : AdminBasePage
    {
        /// <summary>
        /// Reloaded, or created anew, in OnLoad on every request; the event handlers that run after
        /// OnLoad read and write this instance.
        /// </summary>
        private PacketTemplate _editTemplate = new PacketTemplate();
        /// <summary>
        /// Doc types chosen for the template, in display and save order. Restored from ViewState on
        /// postback and written back whenever BindGrid binds gvDocTypes.
        /// </summary>
        private List<TemplateDocType> TemplateDocTypes = new List<TemplateDocType>();
        /// <summary>
        /// Doc types that carry the selected key field but are not in TemplateDocTypes. Restored
        /// from ViewState on postback and stored again after every change to it.
        /// </summary>
        private List<TemplateDocType> TemplateDocTypesAvailable = new List<TemplateDocType>();
        /// <summary>
        /// Checkbox state of the add-doc-type grid, keyed by doc type id, so that ticks on one page
        /// survive moving to another. Held in Session rather than ViewState.
        /// </summary>
        private Dictionary<Guid, Boolean> DocTypeState = new Dictionary<Guid, Boolean>();
        private const string Session_DocTypeState = "Session_DocTypeState";
        private const string VS_TemplateDocTypes = "VS_TemplateDocTypes";
        private const string VS_TemplateDocTypesAvailable = "VS_TemplateDocTypesAvailable";

        /// <summary>
        /// Set in OnLoad when there is no id or the id loads nothing. Decides whether stored values
        /// are shown, and whether stored doc-type rows and the system field are looked up on save.
        /// </summary>
        private Boolean _isNew;

        /// <summary>
        /// Light copy of a packet template doc type, held in the page lists and Serializable so
        /// those lists can be kept in ViewState. Equality compares DocTypeId only. List.Remove in
        /// ibAddDocTypeApply_Click relies on this to remove a newly built copy from the candidate
        /// list.
        /// </summary>
        [Serializable()]
        private class TemplateDocType : IEquatable<TemplateDocType>
        {
            private Guid _Id = Guid.Empty;
            private Guid _DocTypeId = Guid.Empty;
            private String _Name = "";
            private String _Description = "";
            private String _CatalogName = "";
            private bool _RequiredForCompletion;
            /// <summary>
            /// New entries look up field values by default; the constructor replaces this with its
            /// argument.
            /// </summary>
            private bool _LookupFieldValues = true;
            /// <summary>
            /// Null means this doc type has no final sort field; SaveSecondarySort then keeps
            /// FinalSortDir at ASC.
            /// </summary>
            private Guid? _FinalSortDocTypeFieldId;
            private string _FinalSortDir = "ASC";

            public TemplateDocType()
            {
            }

            /// <summary>
            /// Used for both stored and candidate entries. Id stays Guid.Empty and Description
            /// stays empty here, and LoadDocTypes sets Id afterwards for stored rows. Final sort
            /// always starts as no field with direction ASC.
            /// </summary>
            public TemplateDocType(Guid docTypeId, string name, string catalogName, bool requiredForCompletion, bool lookupFieldValues)
            {
                this.DocTypeId = docTypeId;
                this.Name = name;
                this.CatalogName = catalogName;
                this.RequiredForCompletion = requiredForCompletion;
                this.LookupFieldValues = lookupFieldValues;
                this.FinalSortDocTypeFieldId = null;
                this.FinalSortDir = "ASC";
            }

            public Guid Id
            {
                get { return _Id; }
                set { _Id = value; }
            }

            public Guid DocTypeId
            {
                get { return _DocTypeId; }
                set { _DocTypeId = value; }
            }

            public String Name
            {
                get { return _Name; }
                set { _Name = value; }
            }

            public String Description
            {
                get { return _Description; }
                set { _Description = value; }
            }

            public String CatalogName
            {
                get { return _CatalogName; }
                set { _CatalogName = value; }
            }

            public bool RequiredForCompletion
            {
                get { return _RequiredForCompletion; }
                set { _RequiredForCompletion = value; }
            }

            public bool LookupFieldValues
            {
                get { return _LookupFieldValues; }
                set { _LookupFieldValues = value; }
            }

            public Guid? FinalSortDocTypeFieldId
            {
                get { return _FinalSortDocTypeFieldId; }
                set { _FinalSortDocTypeFieldId = value; }
            }

            public string FinalSortDir
            {
                get { return _FinalSortDir; }
                set { _FinalSortDir = value; }
            }

            /// <summary>
            /// Only DocTypeId is compared, so an entry copied with a different Id, name or flags
            /// still equals the original.
            /// </summary>
            public bool Equals(TemplateDocType other)
            {
                if (this.DocTypeId == other.DocTypeId) return true;
                return false;
            }
        }

        /// <summary>
        /// Declares the admin permission area for this page before the base page runs its own
        /// initialisation.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this.PagePermissionType = Dravobex.ContentCentral.BusinessObjects.AdminPermission.PermissionType.PacketTemplates;
            base.OnInit(e);
        }

        /// <summary>
        /// Runs before the postback event handlers, so every handler sees the template and lists
        /// restored here. A first request fills the controls and builds both lists; a postback only
        /// restores them from Session and ViewState.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // A missing id, or one that loads no row, gives a new unsaved template instead of an
            // error.
            if (Request.QueryString["id"] == null || !_editTemplate.LoadByPrimaryKey(new Guid(Request.QueryString["id"])))
            {
                _editTemplate.AddNew();
                _isNew = true;
            }

            if (IsPostBack)
            {
                // Each piece of state is restored only if it was stored; otherwise it keeps its
                // empty field initialiser.
                if (Session[Session_DocTypeState] != null)
                    DocTypeState = (Dictionary<Guid, Boolean>)Session[Session_DocTypeState];

                if (ViewState[VS_TemplateDocTypes] != null)
                    TemplateDocTypes = ViewState[VS_TemplateDocTypes] as List<TemplateDocType>;

                if (ViewState[VS_TemplateDocTypesAvailable] != null)
                    TemplateDocTypesAvailable = ViewState[VS_TemplateDocTypesAvailable] as List<TemplateDocType>;
            }
            else
            {
                // A fresh visit drops picks left in Session by an earlier visit to this page.
                Session.Remove(Session_DocTypeState);
                ViewState.Remove(VS_TemplateDocTypes);

                DocTypeFieldCollection docTypeFields = new DocTypeFieldCollection();
                // Without non-line-item global fields there is no key field to choose. The form is
                // replaced by the no-object panel, and only the back button stays.
                if (!docTypeFields.LoadGlobalFields(DocTypeFieldLineItemType.NonLineItem))
                {
                    panelContent.Visible = false;
                    panelNoObject.Visible = true;
                    panelMainButtons.Visible = false;
                    this.panelBackButton.Visible = true;
                    return;
                }

                foreach (DocTypeField docTypeField in docTypeFields)
                {
                    // Values use the N format, 32 hex digits with no hyphens. new Guid(string)
                    // parses this back in CreateDocTypesAvailable and ibApply_Click.
                    this.listDocTypeField.Items.Add(new ListItem(docTypeField.Name, docTypeField.Id.Value.ToString("N")));
                }

                // New templates start enabled and without a system field. Nothing else is
                // pre-filled, and the key field falls back to the dropdown's first item.
                if (_isNew)
                {
                    this.cbEnableProcess.Checked = true;
                    this.cbEnableSystemField.Checked = false;
                }
                else
                {
                    this.cbEnableProcess.Checked = _editTemplate.Enabled.Value;

                    SystemField systemField = new SystemField();
                    // The system field checkbox and name panel are switched on only when a system
                    // field is stored for this template.
                    if (systemField.LoadByPacketTemplate(_editTemplate.Id.Value))
                    {
                        this.cbEnableSystemField.Checked = true;
                        this.panelSystemFieldName.Visible = true;
                        this.textSystemFieldName.Text = systemField.Name;
                    }

                    this.textName.Text = _editTemplate.Name;
                    this.textDescription.Text = _editTemplate.Description;

                    // Must be selected before CreateDocTypesAvailable, which reads this value to
                    // pick the candidate doc types.
                    this.listDocTypeField.SelectedValue = _editTemplate.KeyDocTypeFieldId.Value.ToString("N");

                    // Loads the stored doc types first so that CreateDocTypesAvailable can leave
                    // them out of the candidates.
                    LoadDocTypes();
                }

                LoadPacketSortConfiguration();
                CreateDocTypesAvailable();
                // Binding gvDocTypes also stores TemplateDocTypes in ViewState and fills the
                // primary doc type list.
                BindGrid(gvDocTypes, TemplateDocTypes);
            }

            // Hidden on every request. The validation in ibApply_Click runs later and can show it
            // again.
            this.panelError.Visible = false;
        }

        /// <summary>
        /// Rebuilds the candidate list from the doc types that carry the selected key field,
        /// skipping any already in TemplateDocTypes, and saves it to ViewState. If the load returns
        /// false, the list stays empty. Example: the key field sits on doc types A, B and C, and B
        /// is already chosen. The candidates are then A and C, each with required off and lookup
        /// on.
        /// </summary>
        private void CreateDocTypesAvailable()
        {
            TemplateDocTypesAvailable.Clear();
            DocTypeCollection docTypes = new DocTypeCollection();
            if (docTypes.LoadByGlobalFieldPresence(new Guid(listDocTypeField.SelectedValue)))
            {
                foreach (DocType docType in docTypes)
                {
                    TemplateDocType templateDocType = TemplateDocTypes.Find(
                        FindByDocTypeIdPredicate(docType.Id.Value));
                    if (templateDocType == null)
                    {
                        TemplateDocTypesAvailable.Add(new TemplateDocType(docType.Id.Value, docType.Name, docType.UpToCatalogByCatalogId.Name, false, true));
                    }
                }
            }

            ViewState.Add(VS_TemplateDocTypesAvailable, TemplateDocTypesAvailable);
        }

        /// <summary>
        /// Replaces TemplateDocTypes with the template's stored doc-type rows, in the order the
        /// collection returns them. It copies the flags, the row Id and the final sort. An empty
        /// stored direction becomes ASC, so the row's direction dropdown has a value to select.
        /// </summary>
        private void LoadDocTypes()
        {
            TemplateDocTypes = new List<TemplateDocType>();
            PacketTemplateDocTypeCollection templateDocTypes = new PacketTemplateDocTypeCollection();
            templateDocTypes.LoadByPacketTemplate(_editTemplate.Id.Value);
            foreach (PacketTemplateDocType templateDocType in templateDocTypes)
            {
                TemplateDocType newDocType = new TemplateDocType(templateDocType.DocTypeId.Value,
                    templateDocType.UpToDocTypeByDocTypeId.Name, 
                    templateDocType.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name, 
                    templateDocType.RequiredForCompletion.Value,
                    templateDocType.LookupFieldValues.Value);
                newDocType.Id = templateDocType.Id.Value;
                newDocType.FinalSortDocTypeFieldId = templateDocType.FinalSortDocTypeFieldId;
                newDocType.FinalSortDir = string.IsNullOrEmpty(templateDocType.FinalSortDir) ? "ASC" : templateDocType.FinalSortDir;
                TemplateDocTypes.Add(newDocType);
            }
        }

        /// <summary>
        /// Binds either grid to the given list, with DocTypeId as the data key that RowCommand and
        /// UpdateDocTypeState read back. Only a bind of gvDocTypes saves TemplateDocTypes to
        /// ViewState and rebuilds the primary doc type list. Every change to the chosen list
        /// therefore has to pass through here to persist.
        /// </summary>
        private void BindGrid(GridViewWithPageInfo gv, List<TemplateDocType> docTypes)
        {
            gv.DataKeyNames = new string[] { "DocTypeId" };
            gv.DataSource = docTypes;
            gv.DataBind(docTypes.Count);
            if (gv == gvDocTypes)
            {
                ViewState[VS_TemplateDocTypes] = TemplateDocTypes;
                PopulatePrimaryDocTypeList();
            }
        }

        /// <summary>
        /// Fills the primary doc type dropdown from TemplateDocTypes as catalog::name entries
        /// valued by DocTypeId in N format. On first load of an existing template it selects the
        /// stored PrimaryDocTypeId. On postback it keeps the earlier selection if that doc type is
        /// still listed; otherwise the dropdown falls back to its first item.
        /// </summary>
        protected void PopulatePrimaryDocTypeList()
        {
            // Store the current selection before clearing
            String currentSelection = null;
            // currentSelection stays null on the first fill, so nothing is restored then.
            if (listPrimaryDocType.Items.Count > 0)
            {
                currentSelection = listPrimaryDocType.SelectedValue;
                listPrimaryDocType.Items.Clear();
            }

            foreach (TemplateDocType templateDocType in TemplateDocTypes)
            {
                listPrimaryDocType.Items.Add(new ListItem(templateDocType.CatalogName + "::" + templateDocType.Name, templateDocType.DocTypeId.ToString("N")));

                // Only auto-select on first load, not on postbacks
                if (!IsPostBack && !_isNew)
                {
                    if (templateDocType.DocTypeId == _editTemplate.PrimaryDocTypeId.Value)
                    {
                        listPrimaryDocType.SelectedValue = templateDocType.DocTypeId.ToString("N");
                    }
                }
                else if (IsPostBack && !string.IsNullOrEmpty(currentSelection))
                {
                    // On postback, restore the previous selection if the item still exists
                    ListItem itemExists = listPrimaryDocType.Items.FindByValue(currentSelection);
                    if (itemExists != null)
                    {
                        listPrimaryDocType.SelectedValue = currentSelection;
                    }
                }
            }
            panelPrimaryDocType.Visible = listPrimaryDocType.Items.Count > 0;
        }

        /// <summary>
        /// Copies the ticks from the rows on the current page of gvDocTypesAvailable into
        /// DocTypeState and stores it in Session. Only the page on display has row controls. This
        /// must therefore run before the page changes or the picks are applied, or the ticks on
        /// that page are lost.
        /// </summary>
        protected void UpdateDocTypeState()
        {
            foreach (GridViewRow row in gvDocTypesAvailable.Rows)
            {
                if (row.RowType == DataControlRowType.DataRow)
                {
                    // BindGrid set the data key to DocTypeId; converting it through its string
                    // gives back the Guid.
                    Guid docTypeId = new Guid(gvDocTypesAvailable.DataKeys[row.RowIndex].Value.ToString());
                    CheckBox cb = row.FindControl("checkAddDocType") as CheckBox;
                    if (cb != null)
                    {
                        // A doc type recorded from an earlier visit to this page is overwritten,
                        // so unticking it later counts.
                        if (!DocTypeState.ContainsKey(docTypeId))
                        {
                            DocTypeState.Add(docTypeId, cb.Checked);
                        }
                        else
                        {
                            DocTypeState[docTypeId] = cb.Checked;
                        }
                    }
                }
            }

            // Stored each time so that the next request's OnLoad restores the latest picks.
            Session.Add(Session_DocTypeState, DocTypeState);
        }

        //*******************************
        //  Event Handlers
        //

        protected void gvDocTypes_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no doc type.
            if (e.Row.RowType != DataControlRowType.DataRow) return;

            // Position in the whole list. On PageIndex 1 with PageSize 10, RowIndex 3 gives 13.
            // Used to hide the up arrow on the very first entry and the down arrow on the very
            // last.
            int index = e.Row.RowIndex + (gvDocTypes.PageIndex * gvDocTypes.PageSize);

            CheckBox cb = e.Row.FindControl("cbRequired") as CheckBox;
            if (cb != null)
            {
                // DataItemIndex is already the position in the whole data source, so it indexes
                // TemplateDocTypes directly on any page.
                cb.Checked = TemplateDocTypes[e.Row.DataItemIndex].RequiredForCompletion;
            }

            cb = e.Row.FindControl("cbLookup") as CheckBox;
            if (cb != null)
            {
                cb.Checked = TemplateDocTypes[e.Row.DataItemIndex].LookupFieldValues;
            }

            // Populate secondary sort dropdown based on current DocType
            DropDownList ddlSecondarySort = e.Row.FindControl("ddlSecondarySort") as DropDownList;
            if (ddlSecondarySort != null)
            {
                // Each row lists the non-memo fields of its own doc type, after a blank first
                // entry for no final sort.
                PopulateSecondarySortDropdown(ddlSecondarySort, TemplateDocTypes[e.Row.DataItemIndex].DocTypeId);
                
                // Set selected value if it exists
                if (TemplateDocTypes[e.Row.DataItemIndex].FinalSortDocTypeFieldId.HasValue)
                {
                    // Matches the N format used for the dropdown values.
                    ddlSecondarySort.SelectedValue = TemplateDocTypes[e.Row.DataItemIndex].FinalSortDocTypeFieldId.Value.ToString("N");
                }
            }

            // Set sort direction
            DropDownList ddlSortDirection = e.Row.FindControl("ddlSortDirection") as DropDownList;
            if (ddlSortDirection != null)
            {
                // The direction list is hidden on the client when there is no final sort field. It
                // still keeps a value that SaveSecondarySort can read.
                ddlSortDirection.SelectedValue = TemplateDocTypes[e.Row.DataItemIndex].FinalSortDir;
                // Only show if not empty
                if (TemplateDocTypes[e.Row.DataItemIndex].FinalSortDocTypeFieldId.HasValue)
                {
                    ddlSortDirection.Style["display"] = "inline";
                }
                else
                {
                    ddlSortDirection.Style["display"] = "none";
                }
            }

            ImageButton ib = e.Row.FindControl("ibMoveItemUp") as ImageButton;
            // The command argument is the row's index within the page. This matches the index into
            // gvDocTypes.DataKeys used by gvDocTypes_RowCommand, which holds only the current
            // page.
            ib.CommandArgument = e.Row.RowIndex.ToString();
            if (index == 0) ib.Visible = false;

            ib = e.Row.FindControl("ibMoveItemDown") as ImageButton;
            ib.CommandArgument = e.Row.RowIndex.ToString();
            // Hiding the down arrow on the last entry keeps the Down branch of
            // gvDocTypes_RowCommand from receiving the final item.
            if (index == TemplateDocTypes.Count - 1) ib.Visible = false;

            ib = e.Row.FindControl("ibRemove") as ImageButton;
            ib.CommandArgument = e.Row.RowIndex.ToString();
        }
        
        /// <summary>
        /// Handles Up, Down and Remove on the chosen list by building a new list and rebinding. A
        /// command whose argument is not an integer returns at once. The doc type is read from the
        /// page's data keys, so the page-relative index set in RowDataBound resolves correctly on
        /// any page.
        /// </summary>
        protected void gvDocTypes_RowCommand(Object sender, GridViewCommandEventArgs e)
        {
            int indx = 0;
            if (!Int32.TryParse(e.CommandArgument.ToString(), out indx)) return;
            Guid docTypeId = (Guid)gvDocTypes.DataKeys[indx].Value;

            List<TemplateDocType> newTemplateDocTypes;
            switch (e.CommandName)
            {
                // Holds each item back one step and writes the matched item just before the held
                // one. Example: moving C in A,B,C. A is held; B writes A out and is held; C is
                // written, then B, giving A,C,B. Moving the first item changes nothing, because
                // nothing is held yet.
                case "Up":
                    newTemplateDocTypes = new List<TemplateDocType>();
                    TemplateDocType prevTemplateDocType = null;
                    foreach (TemplateDocType templateDocType in TemplateDocTypes)
                    {
                        if (templateDocType.DocTypeId == docTypeId)
                        {
                            newTemplateDocTypes.Add(templateDocType);
                            if (prevTemplateDocType != null) newTemplateDocTypes.Add(prevTemplateDocType);
                            prevTemplateDocType = null;
                        }
                        else
                        {
                            if (prevTemplateDocType != null) newTemplateDocTypes.Add(prevTemplateDocType);
                            prevTemplateDocType = templateDocType;
                        }
                    }
                    if (prevTemplateDocType != null) newTemplateDocTypes.Add(prevTemplateDocType);
                    TemplateDocTypes = newTemplateDocTypes;
                    BindGrid(gvDocTypes, TemplateDocTypes);
                    break;
                // Holds the matched item until the next item is written, then writes it after that
                // item. Example: moving A in A,B,C gives B,A,C. The matched item is written only
                // when a later item follows it, so the last entry must not reach here;
                // RowDataBound hides its down arrow.
                case "Down":
                    newTemplateDocTypes = new List<TemplateDocType>();
                    TemplateDocType nextTemplateDocType = null;
                    foreach (TemplateDocType templateDocType in TemplateDocTypes)
                    {
                        if (templateDocType.DocTypeId == docTypeId)
                        {
                            nextTemplateDocType = templateDocType;
                        }
                        else
                        {
                            newTemplateDocTypes.Add(templateDocType);
                            if (nextTemplateDocType != null)
                            {
                                newTemplateDocTypes.Add(nextTemplateDocType);
                                nextTemplateDocType = null;
                            }
                        }
                    }
                    TemplateDocTypes = newTemplateDocTypes;
                    BindGrid(gvDocTypes, TemplateDocTypes);
                    break;
                // The removed entry goes back into the candidate list with its current settings,
                // so it can be added again from the add view.
                case "Remove":
                    newTemplateDocTypes = new List<TemplateDocType>();
                    foreach (TemplateDocType templateDocType in TemplateDocTypes)
                    {
                        if (templateDocType.DocTypeId == (Guid)gvDocTypes.DataKeys[indx].Value)
                        {
                            TemplateDocTypesAvailable.Add(templateDocType);
                        }
                        else
                        {
                            newTemplateDocTypes.Add(templateDocType);
                        }
                    }
                    TemplateDocTypes = newTemplateDocTypes;
                    BindGrid(gvDocTypes, TemplateDocTypes);
                    break;
            }
            // Stores the candidate list after any branch, because Remove changes it.
            ViewState.Add(VS_TemplateDocTypesAvailable, TemplateDocTypesAvailable);
            BindGrid(gvDocTypes, TemplateDocTypes);
        }

        /// <summary>
        /// Reads the checkbox and sort values of the rows on display into TemplateDocTypes before
        /// paging away, because the next bind replaces those row controls.
        /// </summary>
        protected void gvDocTypes_PageIndexChanging(Object sender, GridViewPageEventArgs e)
        {
            SaveRequiredForCompletionValues();
            SaveLookupValues();
            SaveSecondarySort();
            gvDocTypes.PageIndex = e.NewPageIndex;
            BindGrid(gvDocTypes, TemplateDocTypes);
        }

        protected void gvDocTypesAvailable_RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow) return;

            // DocTypeState comes from Session, so a box ticked earlier on this page of candidates
            // shows ticked again.
            Guid docTypeId = (Guid)gvDocTypesAvailable.DataKeys[e.Row.RowIndex][0];
            if (DocTypeState.ContainsKey(docTypeId))
            {
                CheckBox cb = e.Row.FindControl("checkAddDocType") as CheckBox;
                if (cb != null)
                {
                    cb.Checked = DocTypeState[docTypeId];
                }
            }
        }

        protected void gvDocTypesAvailable_PageIndexChanging(Object sender, GridViewPageEventArgs e)
        {
            // Captures the ticks on the page being left before its rows are replaced.
            UpdateDocTypeState();

            gvDocTypesAvailable.PageIndex = e.NewPageIndex;
            BindGrid(gvDocTypesAvailable, TemplateDocTypesAvailable);
        }

        /// <summary>
        /// Changing the key field empties the chosen list and rebuilds the candidates from the doc
        /// types that carry the new field. Binding the empty list also empties the primary doc type
        /// list and hides its panel.
        /// </summary>
        protected void listDocTypeField_SelectedIndexChanged(Object sender, EventArgs e)
        {
            TemplateDocTypes.Clear();
            CreateDocTypesAvailable();
            BindGrid(gvDocTypes, TemplateDocTypes);
        }

        /// <summary>
        /// Only rows on the current page are read. Entries on other pages keep the values saved
        /// when their page was left.
        /// </summary>
        private void SaveRequiredForCompletionValues()
        {
            foreach(GridViewRow row in gvDocTypes.Rows)
            {
                var checkBox = row.FindControl("cbRequired") as CheckBox;
                if (checkBox != null)
                {
                    TemplateDocTypes[row.DataItemIndex].RequiredForCompletion = checkBox.Checked;
                }
            }
        }

        /// <summary>
        /// Same page-only rule as SaveRequiredForCompletionValues, applied to the lookup checkbox.
        /// </summary>
        private void SaveLookupValues()
        {
            foreach(GridViewRow row in gvDocTypes.Rows)
            {
                var checkBox = row.FindControl("cbLookup") as CheckBox;
                if (checkBox != null)
                {
                    TemplateDocTypes[row.DataItemIndex].LookupFieldValues = checkBox.Checked;
                }
            }
        }


        //*******************************
        //  Packet Sort Configuration Methods
        //

        private void PopulateSecondarySortDropdown(DropDownList ddl, Guid docTypeId)
        {
            // Cleared on every row bind, so one row's fields do not carry over to another.
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("", "")); // Empty option for no secondary sort

            // Load actual DocTypeFields for this specific DocType
            DocTypeFieldCollection fieldsCollection = new DocTypeFieldCollection();
            fieldsCollection.LoadNonMemoByDocTypeId(docTypeId);

            // Add each field to the dropdown
            foreach (DocTypeField field in fieldsCollection)
            {
                ddl.Items.Add(new ListItem(field.DisplayName, field.Id.Value.ToString("N")));
            }
        }

        /// <summary>
        /// For each row on the current page, a chosen field stores its Guid together with the
        /// chosen direction. A blank choice clears the field and resets the direction to ASC,
        /// whatever the direction list shows.
        /// </summary>
        private void SaveSecondarySort()
        {
            foreach (GridViewRow row in gvDocTypes.Rows)
            {
                var ddlSecondarySort = row.FindControl("ddlSecondarySort") as DropDownList;
                var ddlSortDirection = row.FindControl("ddlSortDirection") as DropDownList;
                
                if (ddlSecondarySort != null && ddlSortDirection != null)
                {
                    if (!string.IsNullOrEmpty(ddlSecondarySort.SelectedValue))
                    {
                        TemplateDocTypes[row.DataItemIndex].FinalSortDocTypeFieldId = new Guid(ddlSecondarySort.SelectedValue);
                        TemplateDocTypes[row.DataItemIndex].FinalSortDir = ddlSortDirection.SelectedValue;
                    }
                    else
                    {
                        TemplateDocTypes[row.DataItemIndex].FinalSortDocTypeFieldId = null;
                        TemplateDocTypes[row.DataItemIndex].FinalSortDir = "ASC";
                    }
                }
            }
        }

        /// <summary>
        /// When the box is ticked and no name is entered, proposes the template name plus a
        /// localised suffix, cut to fit the text box's MaxLength. Example: MaxLength 50, a
        /// 7-character suffix and a 48-character name. 55 exceeds 50, so the first 43 characters
        /// plus the suffix make exactly 50. Unticking hides the name panel but keeps its text.
        /// </summary>
        protected void cbEnableSystemField_CheckedChanged(object sender, EventArgs e)
        {
            this.panelSystemFieldName.Visible = this.cbEnableSystemField.Checked;

            if (this.cbEnableSystemField.Checked && this.textSystemFieldName.Text.Trim().Length == 0)
            {
                String systemFieldSuffix = (string)GetLocalResourceObject("SR_DefaultSystemFieldNameSuffix");
                if (this.textName.Text.Trim().Length + systemFieldSuffix.Length > this.textSystemFieldName.MaxLength)
                {
                    this.textSystemFieldName.Text = this.textName.Text.Substring(0, this.textSystemFieldName.MaxLength - systemFieldSuffix.Length) + systemFieldSuffix;
                }
                else
                {
                    this.textSystemFieldName.Text = this.textName.Text + systemFieldSuffix;
                }
            }
        }

        //*******************************
        //  Packet Sort Configuration Methods

        private void LoadPacketSortConfiguration()
        {
            // Appends every global non-line-item field that has an id and display name to both
            // packet sort dropdowns. For an existing template it then selects the stored primary
            // sort and shows its options. The secondary sort is restored only when the primary
            // field was found in the list. An exception leaves whatever was filled so far in
            // place.
            try
            {
                // Populate primary sort dropdown with header-level fields
                DocTypeFieldCollection headerFields = new DocTypeFieldCollection();
                if (headerFields.LoadGlobalFields(DocTypeFieldLineItemType.NonLineItem))
                {
                    if (headerFields == null || headerFields.Count == 0)
                    {
                        return;
                    }

                    foreach (DocTypeField field in headerFields)
                    {
                        if (field != null && field.Id.HasValue && !string.IsNullOrEmpty(field.DisplayName))
                        {
                            string fieldId = field.Id.Value.ToString("N");
                            ddlPrimarySortField.Items.Add(new ListItem(field.DisplayName, fieldId));
                            ddlSecondarySortField.Items.Add(new ListItem(field.DisplayName, fieldId));
                        }
                    }
                }

                // Load current configuration if not new and template is not null
                if (!_isNew && _editTemplate != null)
                {
                    if (_editTemplate.PrimarySortGlobalFieldId.HasValue)
                    {
                        string primaryFieldId = _editTemplate.PrimarySortGlobalFieldId.Value.ToString("N");
                        // A stored field that is no longer listed is left unselected, and its
                        // nulls-last and direction controls keep their markup visibility.
                        if (ddlPrimarySortField.Items.FindByValue(primaryFieldId) != null)
                        {
                            ddlPrimarySortField.SelectedValue = primaryFieldId;
                            cbPrimarySortNullsLast.Checked = _editTemplate.PrimarySortNullsLast ?? false;

                            // Force visibility of child controls for existing records
                            cbPrimarySortNullsLast.Visible = true;
                            // A missing stored direction is shown as ASC, provided the list has
                            // such an item.
                            string primarySortDirection = _editTemplate.PrimarySortDirection ?? "ASC";
                            if (ddlPrimarySortDirection.Items.FindByValue(primarySortDirection) != null)
                            {
                                ddlPrimarySortDirection.SelectedValue = primarySortDirection;
                            }
                            ddlPrimarySortDirection.Visible = true;

                            // Show the secondary sort panel since primary sort is configured
                            panelSecondarySort.Visible = true;

                            // The secondary direction is restored even when the stored secondary
                            // field is missing from the list.
                            if (_editTemplate.SecondarySortGlobalFieldId.HasValue)
                            {
                                string secondaryFieldId = _editTemplate.SecondarySortGlobalFieldId.Value.ToString("N");
                                if (ddlSecondarySortField.Items.FindByValue(secondaryFieldId) != null)
                                {
                                    ddlSecondarySortField.SelectedValue = secondaryFieldId;
                                    cbSecondarySortNullsLast.Checked = _editTemplate.SecondarySortNullsLast ?? false;

                                    // Force visibility of child controls for existing records
                                    cbSecondarySortNullsLast.Visible = true;
                                }
                                else
                                {
                                    // Secondary field not found, reset selection
                                    ddlSecondarySortField.SelectedValue = "";
                                }

                                string secondarySortDirection = _editTemplate.SecondarySortDirection ?? "ASC";
                                if (ddlSecondarySortDirection.Items.FindByValue(secondarySortDirection) != null)
                                {
                                    ddlSecondarySortDirection.SelectedValue = secondarySortDirection;
                                }
                                ddlSecondarySortDirection.Visible = true;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The packet sort settings are optional and shouldn't prevent template management
            }
        }

        /// <summary>
        /// Clearing the primary sort also resets nulls-last on both levels and hides the secondary
        /// panel. The template itself changes only in ibApply_Click.
        /// </summary>
        protected void ddlPrimarySortField_SelectedIndexChanged(Object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ddlPrimarySortField.SelectedValue))
            {
                // Hide all sort controls when no primary sort is selected
                cbPrimarySortNullsLast.Visible = false;
                cbPrimarySortNullsLast.Checked = false;
                ddlPrimarySortDirection.Visible = false;
                panelSecondarySort.Visible = false;
                
                // Also hide secondary sort controls
                ddlSecondarySortField.SelectedIndex = 0; // Set to empty selection
                cbSecondarySortNullsLast.Visible = false;
                cbSecondarySortNullsLast.Checked = false;
                ddlSecondarySortDirection.Visible = false;
            }
            else
            {
                // Show sort controls when primary sort is selected
                cbPrimarySortNullsLast.Visible = true;
                ddlPrimarySortDirection.Visible = true;
                panelSecondarySort.Visible = true;
            }
        }

        /// <summary>
        /// Same show and hide rule as the primary dropdown, applied to the secondary level only;
        /// the primary controls are untouched.
        /// </summary>
        protected void ddlSecondarySortField_SelectedIndexChanged(Object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ddlSecondarySortField.SelectedValue))
            {
                // Hide secondary sort controls when no secondary sort is selected
                cbSecondarySortNullsLast.Visible = false;
                cbSecondarySortNullsLast.Checked = false;
                ddlSecondarySortDirection.Visible = false;
            }
            else
            {
                // Show secondary sort controls when a secondary sort field is selected
                cbSecondarySortNullsLast.Visible = true;
                ddlSecondarySortDirection.Visible = true;
            }
        }

        /// <summary>
        /// Opens the add view at its first page with every visible box cleared. DocTypeState was
        /// already read from Session in OnLoad, so the bind can tick boxes from earlier picks; the
        /// loop clears them on screen. Removing the Session entry means the next request starts
        /// with no picks.
        /// </summary>
        protected void ibAddDocType_Click(object sender, ButtonEventArgs e)
        {
            Session.Remove(Session_DocTypeState);
            gvDocTypesAvailable.PageIndex = 0;
            BindGrid(gvDocTypesAvailable, TemplateDocTypesAvailable);
            foreach (GridViewRow row in gvDocTypesAvailable.Rows)
            {
                CheckBox checkAddDocType = (CheckBox)row.FindControl("checkAddDocType");
                checkAddDocType.Checked = false;
            }
            mainView.ActiveViewIndex = 1;
        }

        /// <summary>
        /// Collects the candidates ticked on any page through DocTypeState, appends copies to the
        /// end of TemplateDocTypes and removes them from the candidates. The copies start with no
        /// final sort and direction ASC. Removal works because Equals compares DocTypeId and the
        /// copies are new objects. An entry ticked on no page stays a candidate.
        /// </summary>
        protected void ibAddDocTypeApply_Click(object sender, ButtonEventArgs e)
        {
            UpdateDocTypeState();

            List<TemplateDocType> docTypesToAdd = new List<TemplateDocType>();
            foreach (TemplateDocType templateDocType in TemplateDocTypesAvailable)
            {
                if (DocTypeState.ContainsKey(templateDocType.DocTypeId))
                {
                    if (DocTypeState[templateDocType.DocTypeId])
                    {
                        docTypesToAdd.Add(new TemplateDocType(templateDocType.DocTypeId, templateDocType.Name, templateDocType.CatalogName, templateDocType.RequiredForCompletion, templateDocType.LookupFieldValues));
                    }
                }
            }
            // Collected first and moved here, because changing TemplateDocTypesAvailable while the
            // loop above enumerates it would throw.
            foreach (TemplateDocType templateDocType in docTypesToAdd)
            {
                TemplateDocTypes.Add(templateDocType);
                TemplateDocTypesAvailable.Remove(templateDocType);
            }
            ViewState.Add(VS_TemplateDocTypesAvailable, TemplateDocTypesAvailable);

            BindGrid(gvDocTypes, TemplateDocTypes);
            mainView.ActiveViewIndex = 0;
        }

        /// <summary>
        /// Leaves both lists and the Session picks as they are.
        /// </summary>
        protected void ibAddDocTypeCancel_Click(object sender, ButtonEventArgs e)
        {
            mainView.ActiveViewIndex = 0;
        }

        /// <summary>
        /// Checks, in order: a name, at least one chosen doc type, a valid system field name when
        /// that field is enabled, a name not used by another template, and no change of primary doc
        /// type once approval steps exist. The first failure shows its message and nothing is
        /// saved.
        /// </summary>
        protected void ibApply_Click(Object sender, ButtonEventArgs e)
        {
            if (string.IsNullOrEmpty(textName.Text.Trim()))
            {
                labelError.Text = GetLocalResourceObject("SR_ProvideTemplateName").ToString();
                panelError.Visible = true;
                return;
            }
            if (TemplateDocTypes.Count == 0)
            {
                labelError.Text = GetLocalResourceObject("SR_SelectDocType").ToString();
                panelError.Visible = true;
                return;
            }

            // Allows one or more word characters, underscores, hyphens, dots and spaces. For
            // example, Status 1.0_x passes and Status/1 fails.
            Regex sysFieldNameRegex = new Regex("^[\\w_\\-\\.\\ ]+$");
            if (cbEnableSystemField.Checked && !sysFieldNameRegex.Match(textSystemFieldName.Text).Success)
            {
                labelError.Text = GetLocalResourceObject("SR_ProvideValidSystemFieldName").ToString() + "<br />" +
                    GetLocalResourceObject("SR_NameConsistsOf").ToString();
                panelError.Visible = true;
                return;
            }

            Guid templateId = Guid.Empty;
            // The template's own id is excluded from the duplicate-name search, so an existing
            // template can keep its name without clashing with itself.
            if (_editTemplate.Id != null) templateId = _editTemplate.Id.Value;

            PacketTemplateCollection templates = new PacketTemplateCollection();
            if (templates.LoadByNameWithExclusion(textName.Text.Trim(), templateId))
            {
                labelError.Text = GetLocalResourceObject("SR_PacketNameExists").ToString();
                panelError.Visible = true;
                return;
            }

            // Holds an N-format Guid from PopulatePrimaryDocTypeList. The check above ensures at
            // least one doc type, so the list is not empty.
            Guid selectedDocTypeId = new Guid(listPrimaryDocType.SelectedValue);
            // Once approval process steps use the template, its primary doc type stays fixed.
            if (!_isNew && _editTemplate.ApprovalProcessStepCollectionByPacketTemplateId.Count > 0)
            {
                if (_editTemplate.PrimaryDocTypeId.Value != selectedDocTypeId)
                {
                    labelError.Text = GetLocalResourceObject("SR_CannotChangePrimayDocTypePacketOnAP").ToString();
                    panelError.Visible = true;
                    return;
                }
            }

            _editTemplate.KeyDocTypeFieldId = new Guid(listDocTypeField.SelectedValue);
            _editTemplate.PrimaryDocTypeId = selectedDocTypeId;
            _editTemplate.Enabled = this.cbEnableProcess.Checked;
            _editTemplate.Name = textName.Text.Trim();
            _editTemplate.Description = textDescription.Text.Trim();

            // Update packet sort configuration
            try
            {
                // Only override defaults if user has configured sort settings
                if (!string.IsNullOrEmpty(ddlPrimarySortField.SelectedValue))
                {
                    // Validate primary sort field GUID
                    if (!Guid.TryParse(ddlPrimarySortField.SelectedValue, out Guid primarySortGuid))
                    {
                        labelError.Text = "Invalid primary sort field selection. Please select a valid field.";
                        panelError.Visible = true;
                        return;
                    }
                    if (primarySortGuid == Guid.Empty)
                    {
                        labelError.Text = "Invalid primary sort field. Please select a valid field.";
                        panelError.Visible = true;
                        return;
                    }

                    // Validate that primary and secondary sort fields are not the same
                    if (!string.IsNullOrEmpty(ddlSecondarySortField.SelectedValue) && 
                        ddlSecondarySortField.SelectedValue != "__ITEMORDER__" &&
                        ddlSecondarySortField.SelectedValue == ddlPrimarySortField.SelectedValue)
                    {
                        labelError.Text = "Primary and secondary sort fields cannot be the same. Please select different fields.";
                        panelError.Visible = true;
                        return;
                    }

                    // Reached only with a non-empty primary Guid that differs from any secondary
                    // field id.
                    _editTemplate.PrimarySortGlobalFieldId = primarySortGuid;
                    _editTemplate.PrimarySortNullsLast = cbPrimarySortNullsLast.Checked;
                    _editTemplate.PrimarySortDirection = ddlPrimarySortDirection.SelectedValue;
                    
                    // Handle secondary sort - support both field IDs and Item Order
                    if (!string.IsNullOrEmpty(ddlSecondarySortField.SelectedValue))
                    {
                        // Check if "Item Order" was selected
                        if (ddlSecondarySortField.SelectedValue == "__ITEMORDER__")
                        {
                            // Item Order uses no field - don't set any Guid
                            _editTemplate.SecondarySortGlobalFieldId = null;
                            _editTemplate.SecondarySortNullsLast = false;
                        }
                        else
                        {
                            // Regular field secondary sort
                            if (!Guid.TryParse(ddlSecondarySortField.SelectedValue, out Guid secondarySortGuid))
                            {
                                // An unparsable or empty secondary value stores no field, but the
                                // direction set after this branch is still saved.
                                _editTemplate.SecondarySortGlobalFieldId = null;
                                _editTemplate.SecondarySortNullsLast = false;
                            }
                            else if (secondarySortGuid == Guid.Empty)
                            {
                                _editTemplate.SecondarySortGlobalFieldId = null;
                                _editTemplate.SecondarySortNullsLast = false;
                            }
                            else
                            {
                                _editTemplate.SecondarySortGlobalFieldId = secondarySortGuid;
                                _editTemplate.SecondarySortNullsLast = cbSecondarySortNullsLast.Checked;
                            }
                        }
                        // The direction is stored both for Item Order and for field secondaries.
                        // That separates Item Order from no secondary sort, which stores a null
                        // direction.
                        _editTemplate.SecondarySortDirection = ddlSecondarySortDirection.SelectedValue;
                    }
                    else
                    {
                        // Clear secondary sort when none is explicitly selected
                        _editTemplate.SecondarySortGlobalFieldId = null;
                        _editTemplate.SecondarySortNullsLast = false;
                        _editTemplate.SecondarySortDirection = null;
                    }
                }
                else
                {
                    // Clear all sort configuration when no primary sort is selected
                    _editTemplate.PrimarySortGlobalFieldId = null;
                    _editTemplate.PrimarySortNullsLast = false;
                    _editTemplate.PrimarySortDirection = null;
                    
                    // Also clear secondary sort
                    _editTemplate.SecondarySortGlobalFieldId = null;
                    _editTemplate.SecondarySortNullsLast = false;
                    _editTemplate.SecondarySortDirection = null;
                }
            }
            catch (Exception)
            {
                // Show a user-friendly message
                labelError.Text = "An error occurred while saving packet sort configuration. Please try again.";
                panelError.Visible = true;
                return;
            }

            // Stored doc-type rows are marked deleted before the first Save, and a fresh set is
            // added from TemplateDocTypes afterwards, so the saved rows follow the list in content
            // and order.
            if (!_isNew)
            {
                _editTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId.MarkAllAsDeleted();
            }
            _editTemplate.Save();

            // Reads the current grid page into TemplateDocTypes before the rows are built; values
            // on other pages were saved when those pages were left.
            SaveRequiredForCompletionValues();
            SaveLookupValues();
            SaveSecondarySort();
            
            // Starts at -1 so that the first entry gets ItemOrder 0: A,B,C are saved as 0,1,2.
            int itemOrder = -1;
            foreach (TemplateDocType docType in TemplateDocTypes)
            {
                itemOrder++;
                PacketTemplateDocType templateDocType = _editTemplate.PacketTemplateDocTypeCollectionByPacketTemplateId.AddNew();
                templateDocType.ItemOrder = itemOrder;
                templateDocType.DocTypeId = docType.DocTypeId;
                templateDocType.RequiredForCompletion = docType.RequiredForCompletion;
                templateDocType.LookupFieldValues = docType.LookupFieldValues;
                templateDocType.FinalSortDocTypeFieldId = docType.FinalSortDocTypeFieldId;
                templateDocType.FinalSortDir = docType.FinalSortDir;
            }
            _editTemplate.Save();

            _editTemplate.CreateWorkflowServiceEventToUpdatePacketCompletionTable();

            SystemField systemField = new SystemField();
            if (cbEnableSystemField.Checked)
            {
                // A new template has no system field to load. An existing one reuses its stored
                // field when found, so that field is updated rather than a second one added.
                if (_isNew || !systemField.LoadByPacketTemplate(_editTemplate.Id.Value))
                {
                    systemField.AddNew();
                }
                systemField.PacketTemplateId = _editTemplate.Id.Value;
                systemField.Name = textSystemFieldName.Text.Trim();
                systemField.FieldTypeEnum = SystemField.TypeOfField.PacketCompletionStatus;
                systemField.Save();
            }
            else
            {
                // Unticking deletes the stored system field, if there is one.
                if (systemField.LoadByPacketTemplate(_editTemplate.Id.Value))
                {
                    systemField.MarkAsDeleted();
                    systemField.Save();
                }
            }

            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminPacketTemplates.aspx");
        }

        protected void ibCancel_Click(object sender, ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminPacketTemplates.aspx");
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            RemoveSessionParms();
            Response.Redirect("~/Admin/AdminPacketTemplates.aspx");
        }

        /// <summary>
        /// Does nothing here; the Session picks are removed in OnLoad on a fresh visit and in
        /// ibAddDocType_Click.
        /// </summary>
        public override void RemoveSessionParms()
        {
        }

        /// <summary>
        /// Builds a List.Find predicate that matches on DocTypeId. Find returns null when nothing
        /// matches, which CreateDocTypesAvailable reads as not yet chosen.
        /// </summary>
        private static Predicate<TemplateDocType> FindByDocTypeIdPredicate(Guid docTypeId)
        {
            return delegate(TemplateDocType templateDocType)
            {
                return templateDocType.DocTypeId == docTypeId;
            };
        }
    }
}
