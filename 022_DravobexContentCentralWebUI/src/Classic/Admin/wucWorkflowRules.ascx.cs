/*
 * Renders an admin list of workflow rules, either for every scope or for the one document type
 * given by _editDocTypeId when IsDocType is set. The list can be filtered by trigger type and
 * subtype, by catalog and document type (global mode only), by name text and by a hide-pre-built
 * checkbox. On the first request OnLoad fills the dropdowns, restores earlier choices from
 * session, then calls BindDataGrid, which runs LoadRules and binds the grid. Each filter event
 * rebinds from the first page, OnUnload writes the selections back to session, and each bound row
 * is reloaded by id to fill its display cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Web;
using System.Web.Security;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Anthem;

using Infragistics.WebUI.WebDataInput;

using EntitySpaces.Core;
using Dravobex.NetExt;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Classic;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public partial class wucWorkflowRules : System.Web.UI.UserControl
    {
        #region Fields (4)

        /// <summary>
        /// Session key holding the trimmed filter text; ibFilter_Click and ibClear_Click write it,
        /// and OnLoad reads it back into textFilter on a first load.
        /// </summary>
        private const string sessionWorkflowRulesFilter  = "sessionWorkflowRulesFilter";

        /// <summary>
        /// Filled by LoadRules on every BindDataGrid call, then used both as the grid's data source
        /// and for the row count passed to the paging helpers.
        /// </summary>
        private WorkflowRuleCollection  _workflowRules    = new WorkflowRuleCollection();

        // Column indexes are initialized to -1, but aren't referenced
        // until after they've been changed

        private int colIdIndex              = -1;
        private int colEnabledIndex         = -1;
        private int colCatalogIndex         = -1;
        private int colDocTypeIndex         = -1;
        private int colPrimaryTriggerIndex  = -1;

        #endregion Fields

        #region Properties (6)

        /// <summary>
        /// Both must be set by the hosting page before OnLoad runs, since the first load already
        /// reads them to choose between doc-type mode and global mode.
        /// </summary>
        public bool IsDocType { get; set; }
        public Guid _editDocTypeId { get; set; }

        /// <summary>
        /// Redirect targets; the row commands in dgRules_ItemCommand add the rule id as an "id"
        /// query parameter, while the Add and Back buttons redirect to their location unchanged.
        /// </summary>
        public string RedirectLocation { get; set; }
        public string DetailsLocation { get; set; }
        public string DuplicateLocation { get; set; }
        public string DeleteLocation { get; set; }

        #endregion Properties

        #region Methods (15)

        #region Protected Methods (13)

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // ASP.NET reads __EVENTTARGET to name the control that raised a postback, so this
            // field starts out naming the filter button.
            Parent.Page.ClientScript.RegisterHiddenField("__EVENTTARGET", ibFilter.UniqueID);

            // Everything in this block runs only on the first request; on postbacks the dropdowns
            // keep their items and selections through view state, and the event handlers do the
            // rebinding.
            if (!IsPostBack)
            {
                if (IsDocType)
                {
                    DocType dt = new DocType();
                    // In doc-type mode the header shows the owning catalog and the document type;
                    // a description row is hidden instead of being left empty.
                    dt.LoadByPrimaryKey(_editDocTypeId);

                    labelCatalogName.Text = dt.UpToCatalogByCatalogId.Name;
                    if (!String.IsNullOrEmpty(dt.UpToCatalogByCatalogId.Description))
                    {
                        labelCatalogDescription.Text = dt.UpToCatalogByCatalogId.Description;
                    }
                    else
                    {
                        trCatalogDescription.Visible = false;
                    }

                    uxDocType.Text = dt.Name;
                    if (!String.IsNullOrEmpty(dt.Description))
                    {
                        uxDocTypeDescription.Text = dt.Description;
                    }
                    else
                    {
                        trDocTypeDescription.Visible = false;
                    }
                }
                else
                {
                    tableLocation.Visible = false;
                }
                //Check for Session
                if (Session["SessionHidePreBuilt"] != null)
                {
                    // The value is the string form of a bool, as stored by
                    // cbHidePreBuilt_CheckedChanged, so it parses back to true or false.
                    bool b = bool.Parse((string)Session["SessionHidePreBuilt"]); //hide or show
                    cbHidePreBuilt.Checked = b;
                }
                // Check to see if we need to update the filter text
                if (Session[sessionWorkflowRulesFilter] != null)
                {
                    string filterText = (string)Session[sessionWorkflowRulesFilter];
                    if (!String.IsNullOrEmpty(filterText))
                    {
                        textFilter.Text = filterText;
                    }
                }

                // Load the types
                WorkflowTrigger trigger = new WorkflowTrigger();
                // AddTriggerTypes fills trigger.Types; each entry becomes an option whose value is
                // its type key, so LoadRules can pass listType.SelectedValue straight through.
                trigger.AddTriggerTypes();
                foreach (WorkflowTrigger.TriggerType type in trigger.Types)
                {
                    listType.Items.Add(new ListItem(type.Description, type.Type));
                }
                WorkflowRule.SortList(listType);
                // The "All Types" entry goes in after sorting so it stays at index 0; LoadRules
                // and FillSubTypeList test for index 0, not for this value.
                listType.Items.Insert(0, new ListItem(GetLocalResourceObject("SR_AllTypes").ToString(), Guid.Empty.ToString("N")));

                if (listType.Items.Count >= 1)
                {
                    listType.SelectedIndex = 0; // Select the first item

                    // Check to see if they've already chosen a type
                    if (Session["SessionTriggerType"] != null) 
                    {
                        // A saved type is only applied if it is still in the list; otherwise "All
                        // Types" stays selected.
                        ListItem li = listType.Items.FindByValue((string)Session["SessionTriggerType"]);
                        if (li != null)
                        {
                            listType.SelectedValue = li.Value;
                        }
                    }
                }

                // Must follow the type selection above, because the subtype list depends on which
                // type is selected.
                FillSubTypeList();

                if (IsDocType)
                {
                    // In doc-type mode the scope is fixed by _editDocTypeId, so the catalog and
                    // document-type pickers are hidden and never filled.
                    labelCatalog.Visible = false;
                    labelDocType.Visible = false;
                    listCatalog.Visible = false;
                    listDocType.Visible = false;
                    hrSeparator.Visible = false;
                }
                else
                {
                    // Load the catalog dropdown list
                    listCatalog.Items.Add(new ListItem(GetLocalResourceObject("SR_GlobalOnly").ToString(), "IdGlobal"));
                    // Index 0 is "Global only" and index 1 is "All Catalogs"; real catalogs start
                    // at index 2, which is why later code treats SelectedIndex > 1 as a specific
                    // catalog.
                    listCatalog.Items.Add(new ListItem(GetLocalResourceObject("SR_AllCatalogs").ToString(), Guid.Empty.ToString("N")));

                    CatalogCollection cc = new CatalogCollection();
                    cc.LoadAll();

                    foreach (Catalog catalog in cc)
                    {
                        listCatalog.Items.Add(new ListItem(catalog.Name, catalog.Id.Value.ToString("N")));
                    }

                    if (listCatalog.Items.Count >= 2)
                    {
                        // Defaults to the first real catalog rather than to either of the two
                        // fixed entries, unless a saved catalog is found below.
                        listCatalog.SelectedIndex = 2;

                        // Check to see if they've already chosen a catalog
                        if (Session["SessionCatalog"] != null)
                        {
                            ListItem li = listCatalog.Items.FindByValue((string)Session["SessionCatalog"]);
                            if (li != null)
                            {
                                listCatalog.SelectedValue = li.Value;
                            }
                        }
                    }

                    // The document-type list is filled only when a real catalog is selected; for
                    // the two fixed entries it stays hidden.
                    if (listCatalog.SelectedIndex > 1)
                    {
                        FillDocTypeList();
                    }
                    else
                    {
                        labelDocType.Visible = false;
                        listDocType.Visible = false;
                    }
                }

                // Runs last because LoadRules reads every dropdown, the filter text and the
                // checkbox set up above.
                BindDataGrid(false);
            }

            // Runs on every request, so the clear-filter link appears whenever the filter box
            // holds non-blank text.
            divClear.Visible = !String.IsNullOrEmpty(textFilter.Text.Trim());
        }

        /// <summary>
        /// Runs at the end of every request, so the next first load of this control restores the
        /// same selections; in doc-type mode the hidden catalog and doc-type lists are saved as
        /// well.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            // Save the type in the session
            Session.Add("SessionTriggerType", listType.SelectedValue);

            // Save the subtype in the session
            Session.Add("SessionTriggerSubType", listSubType.SelectedValue);

            // Save the catalog in the session
            Session.Add("SessionCatalog", listCatalog.SelectedValue);

            // Save the doctype in the session
            Session.Add("SessionDocType", listDocType.SelectedValue);
            
            base.OnUnload(e);
        }

        #region Page Event Listener Methods

        /// <summary>
        /// Maps the current selections to one LoadCustom call, using nine arguments in this order:
        /// catalog id, doc type id, three flags, trigger type, subtype, filter text,
        /// hide-pre-built. Type index 0 sends no type or subtype, subtype index 0 sends the type
        /// only, and any other subtype sends both. Example: type "X", subtype at index 0, a real
        /// catalog C and doc type at index 0 gives LoadCustom(C, null, false, false, false, "X",
        /// null, filter, hide).
        /// </summary>
        protected void LoadRules()
        {
            string filter = textFilter.Text.Trim();
            bool hideprebuilt = cbHidePreBuilt.Checked;

            // In doc-type mode the doc type id is always passed with the fifth argument true, and
            // no catalog id is sent.
            if (IsDocType)
            {
                // List all rules for this doctype, optionally filtering by trigger type

                if (listType.SelectedIndex == 0)
                {
                    // All Types
                    _workflowRules.LoadCustom(null, _editDocTypeId, false, false, true, null, null, filter,hideprebuilt);
                }
                else if (listSubType.SelectedIndex == 0)
                {
                    // All Subtypes
                    _workflowRules.LoadCustom(null, _editDocTypeId, false, false, true, listType.SelectedValue, null, filter, hideprebuilt);
                }
                else 
                {
                    _workflowRules.LoadCustom(null, _editDocTypeId, false, false, true, listType.SelectedValue, listSubType.SelectedValue, filter, hideprebuilt);
                }
            }
            else
            {
                // List all rules, optionally filtering by
                // trigger type / catalog / doctype
                if (listType.SelectedIndex == 0)
                {
                    // All Types

                    if (listCatalog.SelectedIndex == 0)
                    {
                        // Catalog index 0 is the "Global only" entry, sent with the fourth
                        // argument true and no ids.
                        _workflowRules.LoadCustom(null, null, false, true, false, null, null, filter, hideprebuilt);
                    }
                    else if (listCatalog.SelectedIndex == 1)
                    {
                        // Catalog index 1 is "All Catalogs"; in this all-types branch it sends the
                        // third argument true, while the branches below send all three flags false
                        // for it.
                        _workflowRules.LoadCustom(null, null, true, false, false, null, null, filter, hideprebuilt);
                    }
                    else
                    {
                        if (listDocType.SelectedIndex == 0)
                        {
                            // A real catalog with "All Document Types" selected filters by the
                            // catalog id; a specific document type is sent by its own id, without
                            // the catalog id.
                            _workflowRules.LoadCustom(new Guid(listCatalog.SelectedValue), null, false, false, false, null, null, filter, hideprebuilt);
                        }
                        else
                        {
                            _workflowRules.LoadCustom(null, new Guid(listDocType.SelectedValue), false, false, false, null, null, filter, hideprebuilt);
                        }
                    }
                    
                }
                else if (listSubType.SelectedIndex == 0)
                {
                    // All Subtypes

                    if (listCatalog.SelectedIndex == 0)
                    {
                        _workflowRules.LoadCustom(null, null, false, true, false, listType.SelectedValue, null, filter, hideprebuilt);
                    }
                    else if (listCatalog.SelectedIndex == 1)
                    {
                        _workflowRules.LoadCustom(null, null, false, false, false, listType.SelectedValue, null, filter, hideprebuilt);
                    }
                    else
                    {
                        if (listDocType.SelectedIndex == 0)
                        {
                            _workflowRules.LoadCustom(new Guid(listCatalog.SelectedValue), null, false, false, false, listType.SelectedValue, null, filter, hideprebuilt);
                        }
                        else
                        {
                            _workflowRules.LoadCustom(null, new Guid(listDocType.SelectedValue), false, false, false, listType.SelectedValue, null, filter, hideprebuilt);
                        }
                    }
                }
                else 
                {
                    if (listCatalog.SelectedIndex == 0)
                    {
                        _workflowRules.LoadCustom(null, null, false, true, false, listType.SelectedValue, listSubType.SelectedValue, filter, hideprebuilt);
                    }
                    else if (listCatalog.SelectedIndex == 1)
                    {
                        _workflowRules.LoadCustom(null, null, false, false, false, listType.SelectedValue, listSubType.SelectedValue, filter, hideprebuilt);
                    }
                    else
                    {
                        if (listDocType.SelectedIndex == 0)
                        {
                            _workflowRules.LoadCustom(new Guid(listCatalog.SelectedValue), null, false, false, false, listType.SelectedValue, listSubType.SelectedValue, filter, hideprebuilt);
                        }
                        else
                        {
                            _workflowRules.LoadCustom(null, new Guid(listDocType.SelectedValue), false, false, false, listType.SelectedValue, listSubType.SelectedValue, filter, hideprebuilt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the subtype dropdown for the selected trigger type, hiding it when "All Types"
        /// is selected or the type has no subtypes. Neither early return clears the old items.
        /// </summary>
        protected void FillSubTypeList() 
        {
            if (listType.SelectedIndex == 0) 
            {
                // no type chosen, can't be any subtypes
                labelSubType.Visible = false;
                listSubType.Visible = false;
                return;
            }

            // Load the subtypes
            WorkflowTrigger trigger = new WorkflowTrigger();
            trigger.AddTriggerTypes();
            // GetTriggerType looks up the selected type key among the types AddTriggerTypes just
            // loaded; SubTypes being null means the type has no subtypes.
            List<WorkflowTrigger.TriggerType> subTypes = trigger.GetTriggerType(listType.SelectedValue).SubTypes;

            if (subTypes == null) 
            {
                labelSubType.Visible = false;
                listSubType.Visible = false;
                return;
            }

            labelSubType.Visible = true;
            listSubType.Visible = true;

            listSubType.Items.Clear();

            foreach (WorkflowTrigger.TriggerType tt in subTypes) 
            {
                
                string Description = tt.Description;
                if (IsDocType)
                {
                    // Doc-type mode uses the doc-type wording for each subtype and skips subtypes
                    // marked for the global admin scope only.
                    Description = tt.DocTypeDescription;

                    // This subtype is not valid for DocTypes
                    if (tt.DisplayInGlobalAdminScopeOnly)
                        continue;
                }

                listSubType.Items.Add(new ListItem(Description, tt.SubType));
            }

            WorkflowRule.SortList(listSubType);
            // Inserted after sorting so "All Subtypes" stays at index 0, which LoadRules tests
            // for; the count check below therefore always passes.
            listSubType.Items.Insert(0, new ListItem(GetLocalResourceObject("SR_AllSubTypes").ToString(), Guid.Empty.ToString("N")));

            if (listSubType.Items.Count >= 1)
            {
                listSubType.SelectedIndex = 0; // Select the first item

                // Check to see if they've already chosen a subtype
                if (!IsPostBack && Session["SessionTriggerSubType"] != null) 
                {
                    ListItem li = listSubType.Items.FindByValue((string)Session["SessionTriggerSubType"]);
                    if (li != null)
                    {
                        listSubType.SelectedValue = li.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the document-type dropdown for the selected catalog, with "All Document Types"
        /// at index 0 followed by that catalog's document types.
        /// </summary>
        protected void FillDocTypeList()
        {
            listDocType.Items.Clear();
            listDocType.Items.Add(new ListItem(GetLocalResourceObject("SR_AllDocumentTypes").ToString(), Guid.Empty.ToString("N")));

            // Load the DocType dropdown list
            DocTypeCollection dtc = new DocTypeCollection();

            // Only real catalogs (index 2 and up) have a catalog id to load by; for the two fixed
            // entries the collection stays empty and the list holds only the "All" entry.
            if (listCatalog.SelectedIndex > 1)
            {
                dtc.LoadByCatalogId(new Guid(listCatalog.SelectedValue));
            }

            foreach (DocType docType in dtc)
            {
                listDocType.Items.Add(new ListItem(docType.Name, docType.Id.Value.ToString("N")));
            }

            if (listDocType.Items.Count > 1)
            {
                // Index 1 is the first real document type, so a newly chosen catalog filters by
                // one document type by default, not by the whole catalog.
                listDocType.SelectedIndex = 1; // Select the first item

                // Check to see if they've already chosen a doctype
                if (!IsPostBack && Session["SessionDocType"] != null)
                {
                    ListItem li = listDocType.Items.FindByValue((string)Session["SessionDocType"]);
                    if (li != null)
                    {
                        listDocType.SelectedValue = li.Value;
                    }
                }
            }
        }

        protected void listCatalog_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indexes 0 and 1 are the "Global only" and "All Catalogs" entries, which have no
            // document types to pick from.
            if (listCatalog.SelectedIndex == 0 || listCatalog.SelectedIndex == 1)
            {
                labelDocType.Visible = false;
                listDocType.Visible = false;
            }
            else
            {
                labelDocType.Visible = true;
                listDocType.Visible = true;

                FillDocTypeList();
            }

            // Each filter change rebinds with resetPage true, since the new result may have fewer
            // pages than the current page index.
            BindDataGrid(true);
        }

        protected void listDocType_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDataGrid(true);
        }

        protected void listType_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillSubTypeList();
            BindDataGrid(true);
        }

        protected void listSubType_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDataGrid(true);
        }

        protected void cbHidePreBuilt_CheckedChanged(object sender, EventArgs e)
        {
            // Stored as the bool's string form so OnLoad can restore the checkbox with bool.Parse
            // on a later first load.
            Session.Add("SessionHidePreBuilt", cbHidePreBuilt.Checked.ToString());
            BindDataGrid(true);
        }

        protected void dgRules_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
        {
            // The new page is saved first so BindDataGrid(false) picks it up through
            // SetPageFromSession.
            Session.Add("SessionRulePageNo", e.NewPageIndex);
            BindDataGrid(false);
        }

        protected void ibAddRule_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect(DetailsLocation);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect(RedirectLocation);
        }

        protected void ibFilter_Click(object sender, ButtonEventArgs e)
        {
            // The filter is stored trimmed; LoadRules also trims the textbox text before passing
            // it on.
            Session.Add(sessionWorkflowRulesFilter, textFilter.Text.Trim());
            BindDataGrid(true);
        }

        protected void ibClear_Click(object sender, ButtonEventArgs e)
        {
            textFilter.Text = "";
            // Saves the now-empty filter so a later first load does not put the old text back into
            // the box.
            Session.Add(sessionWorkflowRulesFilter, textFilter.Text.Trim());
            divClear.Visible = false;
            BindDataGrid(true);
        }

        #region DataGrid Event Listener Methods

        protected void dgRules_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // Header, footer and pager rows have no data key, so only data rows are handled.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.SelectedItem)
            {
                // DataKeys holds the Id of each row because BindDataGrid sets DataKeyField to
                // "Id"; the N format writes the Guid as 32 hex digits with no hyphens.
                string itemId = String.Format("{0:N}", dgRules.DataKeys[e.Item.ItemIndex]);
                UrlParams url = null;

                int index = e.Item.ItemIndex; // record-specific event info...
                switch (e.CommandName)
                {
                    case "Details":
                        url = new UrlParams(DetailsLocation);
                        url["id"] = itemId;

                        // Response.Redirect(string) ends the response, so the BindDataGrid call
                        // after the switch runs only for commands not listed here.
                        Response.Redirect(url.Url);
                        break;

                    case "Duplicate":

                        url = new UrlParams(DuplicateLocation);
                        url["id"] = itemId;

                        Response.Redirect(url.Url);
                        break;

                    case "Delete":
                        url = new UrlParams(DeleteLocation);
                        url["id"] = itemId;

                        Response.Redirect(url.Url);
                        break;
                }

                BindDataGrid(false);
            }
        }

        /// <summary>
        /// Fills each data row's display cells by loading the full WorkflowRule again from its id,
        /// which means one extra load per row on every bind.
        /// </summary>
        protected void dgRules_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.SelectedItem)
            {
                WorkflowRule item = new WorkflowRule();

                if (colIdIndex > -1)
                {
                    Guid id;
                    try
                    {
                        // The id comes from the hidden "Id" column's text; if it does not parse as
                        // a Guid or no rule loads for it, the row is left as bound.
                        id = new Guid(e.Item.Cells[colIdIndex].Text);
                    }
                    catch
                    {
                        return;
                    }

                    if (!item.LoadByPrimaryKey(id))
                    {
                        return;
                    }
                }

                // For rules whose UI editing is disabled, the details button shows a view icon and
                // the delete button is hidden.
                if (item.DisableUIEdit.Value) 
                {

                    // Disable the Edit/Delete buttons
                    ImageButton ibDetails = e.Item.FindControl("ibDetails") as ImageButton;
                    if (ibDetails != null)
                    {
                        ibDetails.ImageUrl = "~/Classic/images/view.png";
                    }
                    
                    ImageButton ibDelete = e.Item.FindControl("ibDelete") as ImageButton;
                    if (ibDelete != null) {
                        ibDelete.Visible = false;
                    }

                    // In doc-type mode a locked rule also loses its duplicate button when its
                    // primary trigger's active type is not scoped to document types.
                    if (IsDocType && 
                        item.UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId.UpToWorkflowTriggerByWorkflowTriggerId.ActiveTriggerType.ScopeType != WorkflowRule.ScopeType.DocType)
                    {
                        ImageButton ibDuplicate = e.Item.FindControl("ibDuplicate") as ImageButton;
                        if (ibDuplicate != null)
                        {
                            ibDuplicate.Visible = false;
                        }
                    }
                }

                if (colEnabledIndex > -1)
                {
                    if (item.Enabled.Value) 
                    {
                        // Replaces the raw bound Enabled value with the localized Yes or No text.
                        e.Item.Cells[colEnabledIndex].Text = GetLocalResourceObject("SR_Yes").ToString();
                    }
                    else 
                    {
                        e.Item.Cells[colEnabledIndex].Text = GetLocalResourceObject("SR_No").ToString();
                    }
                }

                if (colCatalogIndex > -1)
                {
                    if (item.DocTypeId.HasValue)
                    {
                        // Rules with no document type have no catalog or document type to show, so
                        // both cells get an en dash written as an HTML entity.
                        e.Item.Cells[colCatalogIndex].Text = item.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                    }
                    else
                    {
                        e.Item.Cells[colCatalogIndex].Text = "&ndash;";
                    }
                }

                if (colDocTypeIndex > -1)
                {
                    if (item.DocTypeId.HasValue)
                    {
                        e.Item.Cells[colDocTypeIndex].Text = item.UpToDocTypeByDocTypeId.Name;
                    }
                    else
                    {
                        e.Item.Cells[colDocTypeIndex].Text = "&ndash;";
                    }
                }

                if (colPrimaryTriggerIndex > -1)
                {
                    // The cell reads "parent type :: active type", using the parent type's
                    // doc-type wording; for example a parent wording "A" and active description
                    // "B" give "A::B".
                    WorkflowTrigger wfTrigger = item.UpToWorkflowRuleTriggerByPrimaryWorkflowRuleTriggerId.UpToWorkflowTriggerByWorkflowTriggerId;

                    wfTrigger.AddTriggerTypes();
                    WorkflowTrigger.TriggerType parentTriggerType = wfTrigger.GetTriggerType(wfTrigger.Type);

                    e.Item.Cells[colPrimaryTriggerIndex].Text = parentTriggerType.DocTypeDescription
                                                              + "::"
                                                              + wfTrigger.ActiveTriggerType.Description;
                }
            }
        }

        #endregion DataGrid Event Listener Methods

        #endregion Page Event Listener Methods

        #endregion Protected Methods

        /// <summary>
        /// Reloads the rules for the current filters, sets the page, adds the dynamic columns if
        /// needed and binds. resetPage true jumps to page 0, while false asks the grid to take the
        /// page saved in session.
        /// </summary>
        private void BindDataGrid(bool resetPage)
        {
            LoadRules();

            // Check to see if we need to reset the page to the first page
            if (resetPage)
            {
                dgRules.CurrentPageIndex = 0;
            }
            else
            {
                // SetPageFromSession gets the saved page and the new row count, and its return
                // value is stored back under the same session key.
                Session.Add("SessionRulePageNo", dgRules.SetPageFromSession(Session["SessionRulePageNo"], _workflowRules.Count));
            }

            // Set up the datagrid columns
            if (colIdIndex == -1)
            {
                // Columns are added only while colIdIndex is still -1, which is the first bind in
                // this control instance, so the column set and indexes stay fixed for later binds
                // in the same request.
                BoundColumn bc = new BoundColumn();
                bc.DataField = "Id";
                bc.Visible = false;
                dgRules.Columns.Add(bc);
                // IndexOf records each column's real position after any columns the markup already
                // declares; dgRules_ItemDataBound uses these indexes to find cells.
                colIdIndex = dgRules.Columns.IndexOf(bc);

                bc = new BoundColumn();
                bc.DataField = "Enabled";
                bc.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
                bc.SortExpression = bc.DataField;
                dgRules.Columns.Add(bc);
                colEnabledIndex = dgRules.Columns.IndexOf(bc);

                TemplateColumn tc;
                // The order is Id (hidden), Enabled, then Catalog and DocType in global mode only,
                // Name, Description in doc-type mode only, and Primary Trigger. The template
                // columns start empty and are filled in dgRules_ItemDataBound.
                if (!IsDocType)
                {
                    tc = new TemplateColumn();
                    tc.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
                    dgRules.Columns.Add(tc);
                    colCatalogIndex = dgRules.Columns.IndexOf(tc);

                    tc = new TemplateColumn();
                    tc.HeaderText = GetLocalResourceObject("SR_DocType").ToString();
                    dgRules.Columns.Add(tc);
                    colDocTypeIndex = dgRules.Columns.IndexOf(tc);
                }

                bc = new BoundColumn();
                bc.DataField = "Name";
                bc.HeaderText = GetLocalResourceObject("SR_Name").ToString();
                bc.SortExpression = bc.DataField;
                bc.ItemStyle.Font.Bold = true;
                dgRules.Columns.Add(bc);

                if (IsDocType)
                {
                    bc = new BoundColumn();
                    bc.DataField = "Description";
                    bc.HeaderText = GetLocalResourceObject("SR_Description").ToString();
                    bc.SortExpression = bc.DataField;
                    dgRules.Columns.Add(bc);
                }

                tc = new TemplateColumn();
                tc.HeaderText = GetLocalResourceObject("SR_PrimaryTrigger").ToString();
                dgRules.Columns.Add(tc);
                colPrimaryTriggerIndex = dgRules.Columns.IndexOf(tc);

                // Sets DataKeys to hold each row's Id, which dgRules_ItemCommand reads when
                // building redirect URLs.
                dgRules.DataKeyField = "Id";
            }

            dgRules.DataSource = _workflowRules;
            // The grid's DataBind overload takes the row count as well, the same count
            // SetPageFromSession used above.
            dgRules.DataBind(_workflowRules.Count);
        }

        #endregion Methods
    }
}
