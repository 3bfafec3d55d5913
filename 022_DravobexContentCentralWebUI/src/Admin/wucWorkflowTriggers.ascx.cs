/*
 * Lists workflow triggers in a paged grid inside an ASP.NET user control, filtered by trigger
 * type, sub-type, catalog, document type, a text filter and a hide-prebuilt checkbox. On the first
 * request, OnLoad restores earlier choices from session, fills the drop-downs and binds the grid;
 * later postbacks reach the change handlers, which rebuild dependent lists and rebind.
 * BindDataGrid always goes through LoadTriggers, which turns the selected list positions into one
 * LoadCustom query. The grid columns are added in code on the first bind of each control instance,
 * and dgTriggers_ItemDataBound reloads each row's trigger to fill the type, sub-type, catalog,
 * document type and details cells. OnUnload writes the current selections back to session on every
 * request.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Dravobex.ContentCentral.WebUI.Controls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;

using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Admin
{
    public class wucWorkflowTriggers : System.Web.UI.UserControl
    {
        #region Controls

        protected Label Label1;
        protected HtmlTable tableLocation;
        protected Label Label5;
        protected Label labelCatalogName;
        protected HtmlTableRow trCatalogDescription;
        protected Label Label7;
        protected Label labelCatalogDescription;
        protected Label Label2;
        protected Label uxDocType;
        protected HtmlTableRow trDocTypeDescription;
        protected Label Label4;
        protected Label uxDocTypeDescription;
        protected Label labelType;
        protected DropDownList listType;
        protected Label labelSubType;
        protected DropDownList listSubType;
        protected Label labelCatalog;
        protected DropDownList listCatalog;
        protected Label labelDocType;
        protected DropDownList listDocType;
        protected HtmlGenericControl hrSeparator;
        protected DataGridWithPageInfo dgTriggers;
        protected WebImageButton ibAddTrigger;
        protected TextBox textFilter;
        protected WebImageButton ibFilter;
        protected HtmlGenericControl divClear;
        protected WebImageButton ibClear;
        protected CheckBox cbHidePreBuilt;
        protected WebImageButton ibBack;

        #endregion  // Controls

        #region Private Members

        /// <summary>
        /// Holds the triggers returned by the most recent LoadTriggers call; BindDataGrid uses it
        /// as the grid's data source and takes its Count for paging.
        /// </summary>
        private WorkflowTriggerCollection _workflowTriggers = new WorkflowTriggerCollection();

        /// <summary>
        /// Each column index stays -1 until BindDataGrid adds its column to this instance.
        /// dgTriggers_ItemDataBound skips any cell whose index is still -1. The catalog and
        /// document type indexes stay -1 in document type mode, because those columns are never
        /// added there.
        /// </summary>
        private int colIdIndex = -1;
        private int colTypeIndex = -1;
        private int colSubTypeIndex = -1;
        private int colCatalogIndex = -1;
        private int colDocTypeIndex = -1;
        private int colDetailsIndex = -1;

        #endregion  // Private Members

        #region Public Properties

        /// <summary>
        /// When true, the control lists only the triggers of the document type in _editDocTypeId
        /// and hides the catalog and document type filters; when false, it works across all
        /// catalogs.
        /// </summary>
        public bool IsDocType
        {
            get;
            set;
        }

        /// <summary>
        /// Read only when IsDocType is true: in OnLoad to show the catalog and document type names,
        /// and in LoadTriggers as the document type filter.
        /// </summary>
        public Guid _editDocTypeId
        {
            get;
            set;
        }

        public string RedirectLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Target of the add button as it stands; the Details grid command adds an "id" query
        /// parameter holding the row's key.
        /// </summary>
        public string DetailsLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Target of the Duplicate grid command, which adds the row's key as the "id" query
        /// parameter.
        /// </summary>
        public string DuplicateLocation
        {
            get;
            set;
        }

        /// <summary>
        /// Target of the Delete grid command, which adds the row's key as the "id" query parameter.
        /// </summary>
        public string DeleteLocation
        {
            get;
            set;
        }

        #endregion // Public Properties

        #region Overridden Methods

        /// <summary>
        /// Everything inside the IsPostBack check runs only on the first request. On postbacks the
        /// lists keep their items through view state, and the change handlers do the rebinding.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Register the hidden event input field
            Parent.Page.ClientScript.RegisterHiddenField("__EVENTTARGET", ibFilter.UniqueID);

            // The order matters: the type list must be filled and selected before FillSubTypeList,
            // and the catalog list must be filled and selected before FillDocTypeList, because
            // each fill reads the selection of the list it depends on.
            if (IsPostBack == false)
            {
                if (IsDocType)
                {
                    DocType doctype = new DocType();
                    doctype.LoadByPrimaryKey(_editDocTypeId);

                    // The catalog is reached through the document type's navigation property, so
                    // the document type is loaded first to get it.
                    labelCatalogName.Text = doctype.UpToCatalogByCatalogId.Name;
                    if (string.IsNullOrEmpty(doctype.UpToCatalogByCatalogId.Description))
                    {
                        trCatalogDescription.Visible = false;
                    }
                    else
                    {
                        labelCatalogDescription.Text = doctype.UpToCatalogByCatalogId.Description;
                    }

                    uxDocType.Text = doctype.Name;

                    if (string.IsNullOrEmpty(doctype.Description))
                    {
                        trDocTypeDescription.Visible = false;
                    }
                    else
                    {
                        uxDocTypeDescription.Text = doctype.Description;
                    }
                }
                else
                {
                    tableLocation.Visible = false;
                }

                // Re-trieve the "hide prebuilt" setting from session
                if (Session["SessionHidePreBuilt"] != null)
                {
                    // cbHidePreBuilt_CheckedChanged stores the value as a bool's ToString ("True"
                    // or "False"), and bool.Parse reads that form back.
                    string sessionValue = (string)Session["SessionHidePreBuilt"];
                    bool actionValue = bool.Parse(sessionValue);
                    cbHidePreBuilt.Checked = actionValue;
                }

                // Re-trieve the text filter setting from session
                if (Session["SessionTriggerTextFilter"] != null)
                {
                    string textFilter = (string)Session["SessionTriggerTextFilter"];
                    if (!string.IsNullOrEmpty(textFilter))
                    {
                        this.textFilter.Text = textFilter;
                    }
                }

                // A new WorkflowTrigger instance serves only as the catalogue of known trigger
                // types once AddTriggerTypes has filled its Types list.
                var triggers = new WorkflowTrigger();
                triggers.AddTriggerTypes();

                foreach (WorkflowTrigger.TriggerType type in triggers.Types)
                {
                    // Types marked for the global admin scope are left out when the control is
                    // limited to one document type.
                    if (type.DisplayInGlobalAdminScopeOnly && IsDocType)
                    {
                        continue;
                    }

                    listType.Items.Add(new ListItem(type.Description, type.Type));
                }

                WorkflowRule.SortList(listType);    // Sort, *then* insert "All" (otherwise, it gets sorted in amongst the other types)

                // The "All" entry always sits at index 0. LoadTriggers and FillSubTypeList
                // recognise it by that position, not by its value.
                listType.Items.Insert(0, new ListItem(GetLocalResourceObject("SR_AllTypes").ToString(), Guid.Empty.ToString("N")));

                if (listType.Items.Count >= 1)
                {
                    // Defaults to "All", then tries the type saved in session; FindByValue returns
                    // null if that type is no longer offered, and the default is kept.
                    listType.SelectedIndex = 0;

                    // Re-trieve the previously-selected trigger type from session
                    if (Session["SessionTriggerType"] != null)
                    {
                        ListItem item = listType.Items.FindByValue((string)Session["SessionTriggerType"]);
                        if (item != null)
                        {
                            listType.SelectedValue = item.Value;
                        }
                    }
                }

                // Fills the sub-type list for whichever type was just selected, including one
                // restored from session.
                FillSubTypeList();

                if (IsDocType == false)
                {
                    // Catalog positions carry meaning elsewhere: 0 is "Global only", 1 is "All
                    // catalogs", and 2 onward are real catalogs whose values are their Ids in "N"
                    // format. LoadTriggers and the change handler branch on these indexes.
                    listCatalog.Items.Add(new ListItem(GetLocalResourceObject("SR_GlobalOnly").ToString(), "IdGlobal"));
                    listCatalog.Items.Add(new ListItem(GetLocalResourceObject("SR_AllCatalogs").ToString(), Guid.Empty.ToString("N")));
                    CatalogCollection catalogs = new CatalogCollection();
                    catalogs.LoadAll();
                    foreach (Catalog catalog in catalogs)
                    {
                        listCatalog.Items.Add(new ListItem(catalog.Name, catalog.Id.Value.ToString("N")));
                    }

                    if (listCatalog.Items.Count >= 2)
                    {
                        // Preselects index 2, the first real catalog, unless a saved catalog value
                        // is found in the list.
                        listCatalog.SelectedIndex = 2;

                        // Re-trieve the previously-selected catalog from session
                        if (Session["SessionCatalog"] != null)
                        {
                            ListItem item = listCatalog.Items.FindByValue((string)Session["SessionCatalog"]);
                            if (item != null)
                            {
                                listCatalog.SelectedValue = item.Value;
                            }
                        }
                    }

                    // Only a real catalog (index 2 or above) has document types to list; for
                    // "Global only" or "All catalogs", the document type filter is hidden.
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
                else
                {
                    labelCatalog.Visible = false;
                    labelDocType.Visible = false;
                    listCatalog.Visible = false;
                    listDocType.Visible = false;
                    hrSeparator.Visible = false;
                }

                // false means the page number saved in session is applied rather than reset to the
                // first page.
                BindDataGrid(false);
            }

            // Determine whether or not text filter should be displayed
            divClear.Visible = !string.IsNullOrEmpty(textFilter.Text.Trim());
        }

        /// <summary>
        /// Writes the current selections to session on every request. OnLoad, FillSubTypeList and
        /// FillDocTypeList read them back on a later first request. A hidden list still has its
        /// SelectedValue saved.
        /// </summary>
        protected override void OnUnload(EventArgs e)
        {
            // Save the currently-selected trigger type in session so that it can be 
            // pulled when returning to this page.
            Session.Add("SessionTriggerType", listType.SelectedValue);
            Session.Add("SessionTriggerSubType", listSubType.SelectedValue);

            // Save the currently-selected catalog in session so that it can be 
            // pulled when returning to this page.
            Session.Add("SessionCatalog", listCatalog.SelectedValue);

            // Save the currently-selected doc type in session so that it can be 
            // pulled when returning to this page.
            Session.Add("SessionDocType", listDocType.SelectedValue);

            base.OnUnload(e);
        }

        #endregion  // Overridden Methods

        #region Private Functions

        /// <summary>
        /// Chooses one of eleven LoadCustom calls. The arguments in order are: catalog Id, document
        /// type Id, two flags, type value, sub-type value, text filter and hide-prebuilt. In
        /// document type mode only the type and sub-type positions matter. Otherwise, catalog index
        /// 0 sets the fourth argument, catalog index 1 passes no catalog and no document type, a
        /// real catalog with document type index 0 passes the catalog Id, and a chosen document
        /// type passes its Id. For example, type "All" with catalog "All" passes true as the third
        /// argument.
        /// </summary>
        protected void LoadTriggers()
        {
            string textFilter = this.textFilter.Text.Trim();
            bool hidePrebuilt = cbHidePreBuilt.Checked;

            if (IsDocType)
            {
                if (listType.SelectedIndex == 0) // "All" trigger types
                {
                    _workflowTriggers.LoadCustom(null, _editDocTypeId, false, false, null, null, textFilter, hidePrebuilt);
                }
                else if (listSubType.SelectedIndex == 0) // "All" sub-types for this type
                {
                    _workflowTriggers.LoadCustom(null, _editDocTypeId, false, false, listType.SelectedValue, null, textFilter, hidePrebuilt);
                }
                else // Specific trigger type
                {
                    _workflowTriggers.LoadCustom(null, _editDocTypeId, false, false, listType.SelectedValue, listSubType.SelectedValue, textFilter, hidePrebuilt);
                }
            }
            else if (listType.SelectedIndex == 0)  // "All" trigger types
            {
                if (listCatalog.SelectedIndex == 0) // "Global" only
                {
                    _workflowTriggers.LoadCustom(null, null, false, true, null, null, textFilter, hidePrebuilt);
                }
                else if (listCatalog.SelectedIndex == 1) // All
                {
                    _workflowTriggers.LoadCustom(null, null, true, false, null, null, textFilter, hidePrebuilt);
                }
                else if (listDocType.SelectedIndex == 0) // "All" document types
                {
                    // Parsing the list values as Guids works only for real catalogs and document
                    // types; the earlier branches have already dealt with catalog indexes 0 and 1,
                    // whose values are not Ids.
                    _workflowTriggers.LoadCustom(new Guid(listCatalog.SelectedValue), null, false, false, null, null, textFilter, hidePrebuilt);
                }
                else // Specific document type
                {
                    _workflowTriggers.LoadCustom(null, new Guid(listDocType.SelectedValue), false, false, null, null, textFilter, hidePrebuilt);
                }
            }
            else // Specific trigger type
            {
                if (listSubType.SelectedIndex == 0) // "All" sub-types for this trigger type
                {
                    if (listCatalog.SelectedIndex == 0) // "Global" only
                    {
                        _workflowTriggers.LoadCustom(null, null, false, true, listType.SelectedValue, null, textFilter, hidePrebuilt);
                    }
                    else if (listCatalog.SelectedIndex == 1) // All
                    {
                        _workflowTriggers.LoadCustom(null, null, false, false, listType.SelectedValue, null, textFilter, hidePrebuilt);
                    }
                    else if (listDocType.SelectedIndex == 0) // "All" document types
                    {
                        _workflowTriggers.LoadCustom(new Guid(listCatalog.SelectedValue), null, false, false, listType.SelectedValue, null, textFilter, hidePrebuilt);
                    }
                    else // Specific document type
                    {
                        _workflowTriggers.LoadCustom(null, new Guid(listDocType.SelectedValue), false, false, listType.SelectedValue, null, textFilter, hidePrebuilt);
                    }
                }
                else // Specific trigger sub-type
                {
                    if (listCatalog.SelectedIndex == 0) // "Global" only
                    {
                        _workflowTriggers.LoadCustom(null, null, false, true, listType.SelectedValue, listSubType.SelectedValue, textFilter, hidePrebuilt);
                    }
                    else if (listCatalog.SelectedIndex == 1) // All
                    {
                        _workflowTriggers.LoadCustom(null, null, false, false, listType.SelectedValue, listSubType.SelectedValue, textFilter, hidePrebuilt);
                    }
                    else if (listDocType.SelectedIndex == 0) // "All" document types
                    {
                        _workflowTriggers.LoadCustom(new Guid(listCatalog.SelectedValue), null, false, false, listType.SelectedValue, listSubType.SelectedValue, textFilter, hidePrebuilt);
                    }
                    else // Specific document type
                    {
                        _workflowTriggers.LoadCustom(null, new Guid(listDocType.SelectedValue), false, false, listType.SelectedValue, listSubType.SelectedValue, textFilter, hidePrebuilt);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the sub-type list for the selected type and hides it when there is nothing to
        /// choose. A null SubTypes collection means the type has no sub-types, and the list is then
        /// hidden, not emptied.
        /// </summary>
        protected void FillSubTypeList()
        {
            if (listType.SelectedIndex == 0)    // All types
            {
                labelSubType.Visible = false;
                listSubType.Visible = false;
            }
            else // Specific type
            {
                var triggers = new WorkflowTrigger();
                triggers.AddTriggerTypes();
                var subTypes = triggers.GetTriggerType(listType.SelectedValue).SubTypes;

                if (subTypes == null)  // This trigger type has no sub-types
                {
                    labelSubType.Visible = false;
                    listSubType.Visible = false;
                }
                else // This trigger type does have sub-types
                {
                    labelSubType.Visible = true;
                    listSubType.Visible = true;

                    listSubType.Items.Clear();
                    foreach (var subType in subTypes)
                    {
                        string description = subType.Description;

                        // In document type mode, sub-types get their document type wording, and
                        // those restricted to the global admin scope are skipped, as is done for
                        // types in OnLoad.
                        if (IsDocType)
                        {
                            description = subType.DocTypeDescription;
                            if (subType.DisplayInGlobalAdminScopeOnly)
                            {
                                continue;
                            }
                        }

                        listSubType.Items.Add(new ListItem(description, subType.SubType));
                    }

                    // The list is cleared before refilling, so switching types never mixes in the
                    // old type's sub-types. Sorting happens before "All" is inserted, so "All"
                    // stays first.
                    WorkflowRule.SortList(listSubType);   // Sort first, *then* insert "All" (otherwise, it gets sorted in amongst the other types)

                    listSubType.Items.Insert(0, new ListItem(GetLocalResourceObject("SR_AllSubTypes").ToString(), Guid.Empty.ToString("N")));

                    if (listSubType.Items.Count >= 1)
                    {
                        listSubType.SelectedIndex = 0;

                        // Re-trieve the previously-selected trigger sub-type from session
                        if (IsPostBack == false && Session["SessionTriggerSubType"] != null)
                        {
                            ListItem item = listSubType.Items.FindByValue((string)Session["SessionTriggerSubType"]);
                            if (item != null)
                            {
                                listSubType.SelectedValue = item.Value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the document type list for the selected catalog, with "All document types" at
        /// index 0; LoadTriggers relies on that position.
        /// </summary>
        protected void FillDocTypeList()
        {
            listDocType.Items.Clear();

            listDocType.Items.Add(new ListItem(GetLocalResourceObject("SR_AllDocumentTypes").ToString(), Guid.Empty.ToString("N")));

            DocTypeCollection docTypes = new DocTypeCollection();
            // Catalog indexes 0 and 1 hold values that are not Guids, so documents are loaded only
            // for a real catalog; otherwise the list holds just "All".
            if (listCatalog.SelectedIndex > 1)
            {
                docTypes.LoadByCatalogId(new Guid(listCatalog.SelectedValue));
            }
            foreach (DocType docType in docTypes)
            {
                listDocType.Items.Add(new ListItem(docType.Name, docType.Id.Value.ToString("N")));
            }

            if (listDocType.Items.Count >= 1)
            {
                // Preselects index 1, the first real document type, and on the first request
                // replaces that with the session value when it is still in the list.
                listDocType.SelectedIndex = 1;

                // Re-trieve the previously-selected document type from session
                if (IsPostBack == false && Session["SessionDocType"] != null)
                {
                    ListItem item = listDocType.Items.FindByValue((string)Session["SessionDocType"]);
                    if (item != null)
                    {
                        listDocType.SelectedValue = item.Value;
                    }
                }
            }
        }

        #endregion  // Private Functions

        #region Control Event Handlers

        protected void listCatalog_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Indexes 0 ("Global only") and 1 ("All catalogs") have no document types to filter
            // by.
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

            // Every filter change rebinds with resetPage true, so the grid returns to the first
            // page of the new result set.
            BindDataGrid(true);
        }

        protected void listDocType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            BindDataGrid(true);
        }

        protected void listType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The sub-type list depends on the type, so it is rebuilt before the grid is bound,
            // and LoadTriggers then reads a sub-type selection that matches.
            FillSubTypeList();
            BindDataGrid(true);
        }

        protected void listSubType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            BindDataGrid(true);
        }

        protected void cbHidePreBuilt_CheckedChanged(object sender, EventArgs e)
        {
            // Stored as the bool's ToString form, which OnLoad parses back with bool.Parse.
            Session.Add("SessionHidePreBuilt", cbHidePreBuilt.Checked.ToString());
            BindDataGrid(true);
        }

        protected void dgTriggers_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
        {
            // The new page is stored first; BindDataGrid(false) then applies it through
            // SetPageFromSession instead of resetting to page 0.
            Session.Add("SessionTriggerPageNo", e.NewPageIndex);
            BindDataGrid(false);
        }

        protected void ibAddTrigger_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect(DetailsLocation);
        }

        protected void ibBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect(RedirectLocation);
        }

        protected void ibFilter_Click(object sender, ButtonEventArgs e)
        {
            // Save the text filter in session so that it can be 
            // pulled when returning to this page.
            Session.Add("SessionTriggerTextFilter", textFilter.Text.Trim());
            BindDataGrid(true);
        }

        protected void ibClear_Click(object sender, ButtonEventArgs e)
        {
            textFilter.Text = "";
            // Clearing also clears the session value, so the emptied filter is not restored on the
            // next first request.
            Session.Add("SessionTriggerTextFilter", textFilter.Text.Trim());
            divClear.Visible = false;
            BindDataGrid(true);
        }

        /// <summary>
        /// Only data rows carry commands with keys; header, footer and pager rows are ignored.
        /// </summary>
        protected void dgTriggers_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) ||
                (e.Item.ItemType == ListItemType.AlternatingItem) ||
                (e.Item.ItemType == ListItemType.SelectedItem))
            {
                // DataKeys holds each row's Id (DataKeyField is set in BindDataGrid). The "N"
                // format gives the 32 hex digits without hyphens, the same form used for list
                // values in this control.
                string id = string.Format("{0:N}", dgTriggers.DataKeys[e.Item.ItemIndex]);
                UrlParams url = null;
                int index = e.Item.ItemIndex;

                // Response.Redirect(string) ends the response in ASP.NET, so the rebind after the
                // switch runs only for command names not handled here.
                switch (e.CommandName)
                {
                    case "Details":
                        url = new UrlParams(DetailsLocation);
                        url["id"] = id;
                        Response.Redirect(url.Url);
                        break;

                    case "Duplicate":
                        url = new UrlParams(DuplicateLocation);
                        url["id"] = id;
                        Response.Redirect(url.Url);
                        break;

                    case "Delete":
                        url = new UrlParams(DeleteLocation);
                        url["id"] = id;
                        Response.Redirect(url.Url);
                        break;
                }

                // Set up the grid again
                BindDataGrid(false);
            }
        }

        /// <summary>
        /// Fills the display cells for one data row. The raw values bound to the Type and SubType
        /// columns are replaced with readable descriptions, and the catalog, document type and
        /// details cells are computed from the trigger loaded from the database.
        /// </summary>
        protected void dgTriggers_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) ||
                (e.Item.ItemType == ListItemType.AlternatingItem) ||
                (e.Item.ItemType == ListItemType.SelectedItem))
            {
                WorkflowTrigger serverTrigger = new WorkflowTrigger();

                if (colIdIndex > -1)
                {
                    // Try to parse the cell as Guid to use as the primary key
                    Guid id;
                    // The hidden Id column's text is the row key. If it cannot be parsed, or no
                    // trigger has that key, the row keeps its bound values and gets no further
                    // changes.
                    if (Guid.TryParse(e.Item.Cells[colIdIndex].Text, out id) == false)
                    {
                        return;
                    }

                    // Load the trigger for this row from the database
                    if (serverTrigger.LoadByPrimaryKey(id) == false)
                    {
                        return;
                    }
                }

                // Determine whether or not the trigger should be displayed as editable
                if (serverTrigger.DisableUIEdit.Value)
                {
                    // Show the view image on the edit button
                    ImageButton ibEdit = e.Item.FindControl("ibDetails") as ImageButton;
                    if (ibEdit != null)  // Precaution
                    {
                        ibEdit.ImageUrl = "~/Classic/images/view.png";
                    }

                    // Hide delete button
                    ImageButton ibDelete = e.Item.FindControl("ibDelete") as ImageButton;
                    if (ibDelete != null)    // Precaution
                    {
                        ibDelete.Visible = false;
                    }

                    // Hide duplicate button for document type triggers if trigger was a global/catalog trigger
                    if (IsDocType && serverTrigger.ActiveTriggerType.ScopeType != WorkflowRule.ScopeType.DocType)
                    {
                        ImageButton ibDuplicate = e.Item.FindControl("ibDuplicate") as ImageButton;
                        if (ibDuplicate != null)    // Precaution
                        {
                            ibDuplicate.Visible = false;
                        }
                    }
                }

                // Get trigger type and sub-type descriptions
                WorkflowTrigger.TriggerType type = serverTrigger.GetTriggerType(serverTrigger.Type);
                // A null sub-type means this trigger's type has none; the cell below then shows an
                // en dash entity.
                WorkflowTrigger.TriggerType subType = type.GetTriggerSubType(serverTrigger.SubType);

                if (colTypeIndex > -1)
                {
                    e.Item.Cells[colTypeIndex].Text = type.DocTypeDescription;
                }

                if (colSubTypeIndex > -1)
                {
                    if (subType == null)
                    {
                        e.Item.Cells[colSubTypeIndex].Text = "&ndash;";
                    }
                    else
                    {
                        e.Item.Cells[colSubTypeIndex].Text = subType.DocTypeDescription;
                    }
                }

                if (colCatalogIndex > -1)
                {
                    // The catalog comes from the trigger's own catalog or, for a document type
                    // trigger, from that document type's catalog. A trigger with neither shows an
                    // en dash.
                    if (serverTrigger.CatalogId.HasValue)
                    {
                        e.Item.Cells[colCatalogIndex].Text = serverTrigger.UpToCatalogByCatalogId.Name;
                    }
                    else if (serverTrigger.DocTypeId.HasValue)
                    {
                        e.Item.Cells[colCatalogIndex].Text = serverTrigger.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                    }
                    else
                    {
                        e.Item.Cells[colCatalogIndex].Text = "&ndash;";
                    }
                }

                if (colDocTypeIndex > -1)
                {
                    if (serverTrigger.DocTypeId.HasValue)
                    {
                        e.Item.Cells[colDocTypeIndex].Text = serverTrigger.UpToDocTypeByDocTypeId.Name;
                    }
                    else
                    {
                        e.Item.Cells[colDocTypeIndex].Text = "&ndash;";
                    }
                }

                if (colDetailsIndex > -1)
                {
                    // The trigger's active type writes its own summary into the details cell.
                    serverTrigger.ActiveTriggerType.RenderAbstractDetails(e.Item.Cells[colDetailsIndex]);
                }
            }
        }

        #endregion // Control Event Handlers

        #region Data Binding

        /// <summary>
        /// Loads the triggers, sets the page, adds the columns once per instance and binds. Pass
        /// true after any filter change to go back to page 0. Pass false to apply the page stored
        /// in session; SetPageFromSession gets the trigger count, and its return value is written
        /// back to session.
        /// </summary>
        private void BindDataGrid(bool resetPage)
        {
            // Load triggers
            LoadTriggers();

            if (resetPage)
            {
                dgTriggers.CurrentPageIndex = 0;
            }
            else
            {
                Session.Add("SessionTriggerPageNo", dgTriggers.SetPageFromSession(Session["SessionTriggerPageNo"], _workflowTriggers.Count));
            }

            // colIdIndex is set in this block, so the columns are added only on the first bind of
            // this instance. Each index is read back with IndexOf, so it still holds if the grid
            // already has columns; on an empty grid outside document type mode, Id is 0, Catalog
            // 1, Document type 2, Type 3, Sub-type 4, Name 5 and Details 6.
            if (colIdIndex == -1)
            {
                // Dynamically add the datagrid columns
                BoundColumn col = new BoundColumn();
                col.DataField = "Id";
                // The Id column is hidden, but its text is still rendered into the cell, and
                // dgTriggers_ItemDataBound parses it to load each row's trigger.
                col.Visible = false;
                dgTriggers.Columns.Add(col);
                colIdIndex = dgTriggers.Columns.IndexOf(col);

                if (!IsDocType)
                {
                    // Catalog column
                    TemplateColumn colName = new TemplateColumn();
                    colName.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
                    dgTriggers.Columns.Add(colName);
                    colCatalogIndex = dgTriggers.Columns.IndexOf(colName);

                    // Document type column
                    colName = new TemplateColumn();
                    colName.HeaderText = GetLocalResourceObject("SR_DocType").ToString();
                    dgTriggers.Columns.Add(colName);
                    colDocTypeIndex = dgTriggers.Columns.IndexOf(colName);
                }

                col = new BoundColumn();
                col.DataField = "Type";
                col.HeaderText = GetLocalResourceObject("SR_Type").ToString();
                col.SortExpression = col.DataField;  // Enable sorting on that column
                col.ItemStyle.Font.Bold = true;
                dgTriggers.Columns.Add(col);
                colTypeIndex = dgTriggers.Columns.IndexOf(col);

                col = new BoundColumn();
                col.DataField = "SubType";
                col.HeaderText = GetLocalResourceObject("SR_SubType").ToString();
                col.SortExpression = col.DataField;  // Enable sorting on that column
                dgTriggers.Columns.Add(col);
                colSubTypeIndex = dgTriggers.Columns.IndexOf(col);

                col = new BoundColumn();
                col.DataField = "Name";
                col.HeaderText = GetLocalResourceObject("SR_Name").ToString();
                col.SortExpression = col.DataField;  // Enable sorting on that column
                dgTriggers.Columns.Add(col);

                TemplateColumn colDetails = new TemplateColumn();
                colDetails.HeaderText = GetLocalResourceObject("SR_Details").ToString();
                dgTriggers.Columns.Add(colDetails);
                colDetailsIndex = dgTriggers.Columns.IndexOf(colDetails);

                // Set the primary key name in the grid using the Key property
                dgTriggers.DataKeyField = "Id";
            }

            dgTriggers.DataSource = _workflowTriggers;
            // The count is passed alongside the data source for the DataGridWithPageInfo overload
            // of DataBind.
            dgTriggers.DataBind(_workflowTriggers.Count);
        }

        #endregion // Data Binding
    }
}
