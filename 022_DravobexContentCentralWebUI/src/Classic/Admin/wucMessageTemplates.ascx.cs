/*
 * Lists message templates in a data grid and lets an administrator narrow them by message type,
 * catalog, document type, a text filter and a hide-pre-built checkbox. It runs in one of two
 * modes: with IsDocType set it is tied to the document type in _editDocTypeId and shows that
 * type's catalog and description, otherwise it offers catalog and document type dropdowns. Filter
 * choices, the grid page and the checkbox are kept in session state, written by the handlers and
 * OnUnload and read back on the first load. Every change goes through BindDataGrid, which calls
 * LoadTemplates, adds the grid columns once and binds; ItemDataBound then reloads each row's
 * template to adjust its buttons and cells. Row commands and buttons redirect to locations
 * supplied by the host page.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin
{
    public class wucMessageTemplates : System.Web.UI.UserControl
    {
        /// <summary>
        /// Refilled by LoadTemplates on every bind and used both as the grid's data source and for
        /// its row count.
        /// </summary>
        private MessageTemplateCollection _messageTemplates = new MessageTemplateCollection();
        /// <summary>
        /// Column indexes start at -1 and are set when BindDataGrid adds the columns; ItemDataBound
        /// treats -1 as "column absent" and skips that cell. The catalog and document type indexes
        /// stay -1 in doc-type mode because those columns are never added.
        /// </summary>
        private int colIdIndex = -1;
        private int colEnabledIndex = -1;
        private int colCatalogIndex = -1;
        private int colDocTypeIndex = -1;
        /// <summary>
        /// Fixed cell positions of the details, duplicate and delete buttons, used to put a tooltip
        /// on the cell when its button is hidden.
        /// </summary>
        private const int colDetailsIndex = 0;
        private const int colDuplicateIndex = 1;
        private const int colDeleteIndex = 2;
        private const string sessionMessageTemplatesFilter = "sessionMessageTemplatesFilter";
        /// <summary>
        /// Read from the query string on every request because the field is not kept between
        /// postbacks; when true, every redirect carries workflow=1.
        /// </summary>
        private bool workflowRedirect = false;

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
        protected Label labelCatalog;
        protected DropDownList listCatalog;
        protected Label labelDocType;
        protected DropDownList listDocType;
        protected HtmlGenericControl hrSeparator;
        protected Dravobex.ContentCentral.WebUI.Controls.DataGridWithPageInfo dgTemplates;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibAddTemplate;
        protected TextBox textFilter;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibFilter;
        protected HtmlGenericControl divClear;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibClear;
        protected CheckBox cbHidePreBuilt;
        protected Infragistics.WebUI.WebDataInput.WebImageButton ibBack;

        /// <summary>
        /// When true the control is bound to the single document type in _editDocTypeId; the host
        /// must set both before OnLoad runs.
        /// </summary>
        public bool IsDocType { get; set; }
        public Guid _editDocTypeId { get; set; }
        /// <summary>
        /// Redirect targets supplied by the host; the Details, Duplicate and Delete locations get
        /// the template id appended as a query parameter.
        /// </summary>
        public string RedirectLocation { get; set; }
        public string DetailsLocation { get; set; }
        public string DuplicateLocation { get; set; }
        public string DeleteLocation { get; set; }
        /// <summary>
        /// In the classic interface, templates whose Visibility is Signature are shown but cannot
        /// be opened, duplicated or deleted.
        /// </summary>
        public bool IsClassicInterface { get; set; }

        #region Page Events
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Prefills __EVENTTARGET with the filter button's unique id, so a form submission that
            // does not set its own target is attributed to the filter button.
            Parent.Page.ClientScript.RegisterHiddenField("__EVENTTARGET", ibFilter.UniqueID);

            // Evaluated outside the IsPostBack block so the flag is correct on postbacks too,
            // where button handlers read it.
            if (Request.QueryString["workflow"] != null && Request.QueryString["workflow"] == "1")
            {
                workflowRedirect = true;
            }

            // Lists, labels and the grid are built only on the first request; postbacks rely on
            // the controls keeping their items and selections.
            if (!IsPostBack)
            {
                if (IsDocType)
                {
                    // Loads the edited document type to show its catalog and its own name and
                    // description; a description row is hidden when its text is empty.
                    DocType docType = new DocType();
                    docType.LoadByPrimaryKey(_editDocTypeId);

                    labelCatalogName.Text = docType.UpToCatalogByCatalogId.Name;

                    if (!String.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description))
                    {
                        labelCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
                    }
                    else
                    {
                        trCatalogDescription.Visible = false;
                    }

                    uxDocType.Text = docType.Name;

                    if (!String.IsNullOrEmpty(docType.Description))
                    {
                        uxDocTypeDescription.Text = docType.Description;
                    }
                    else
                    {
                        trDocTypeDescription.Visible = false;
                    }
                }
                else
                {
                    // Outside doc-type mode there is no single location, so the whole location
                    // table is hidden.
                    tableLocation.Visible = false;
                }

                // cbHidePreBuilt_CheckedChanged stores the value as "True" or "False", which
                // Boolean.Parse reads back.
                if (Session["SessionHidePreBuilt"] != null)
                {
                    bool value = Boolean.Parse((string)Session["SessionHidePreBuilt"]);
                    cbHidePreBuilt.Checked = value;
                }

                if (Session[sessionMessageTemplatesFilter] != null)
                {
                    string value = (string)Session[sessionMessageTemplatesFilter];
                    if (!String.IsNullOrEmpty(value))
                    {
                        textFilter.Text = value;
                    }
                }

                // One item per MessageType value with the enum name as item value, so
                // LoadTemplates can turn the selection back into the enum with Enum.Parse.
                foreach (MessageTemplate.MessageType messageType in Enum.GetValues(typeof(MessageTemplate.MessageType)))
                {
                    listType.Items.Add(new ListItem(messageType.ToLocalizedString<MessageTemplate.MessageType>(), messageType.ToString()));
                }
                // The "all types" entry is inserted at index 0; LoadTemplates checks SelectedIndex
                // == 0, not this value, to pass no type.
                listType.Items.Insert(0, new ListItem(GetLocalResourceObject("SR_AllTypes").ToString(), Guid.Empty.ToString("N")));

                if (listType.Items.Count >= 1)
                {
                    listType.SelectedIndex = 0;

                    // Restores the type saved by OnUnload; a saved value that no longer matches an
                    // item leaves the "all types" entry selected.
                    if (Session["SessionMessageType"] != null)
                    {
                        ListItem item = listType.Items.FindByValue((string)Session["SessionMessageType"]);
                        if (item != null)
                        {
                            listType.SelectedValue = item.Value;
                        }
                    }
                }

                // In doc-type mode catalog and document type are fixed, so their pickers and the
                // separator are hidden.
                if (IsDocType)
                {
                    labelCatalog.Visible = false;
                    labelDocType.Visible = false;
                    listCatalog.Visible = false;
                    listDocType.Visible = false;
                    hrSeparator.Visible = false;
                }
                else
                {
                    // Catalogs
                    listCatalog.Items.Add(new ListItem(GetLocalResourceObject("SR_GlobalOnly").ToString(), "IdGlobal"));
                    // Catalog list layout: index 0 is "global only", index 1 is "all catalogs",
                    // and from index 2 each catalog with its id in 32-digit "N" format.
                    // LoadTemplates and FillDocTypeList depend on this order, since only entries
                    // from index 2 hold a parseable catalog id.
                    listCatalog.Items.Add(new ListItem(GetLocalResourceObject("SR_AllCatalogs").ToString(), Guid.Empty.ToString("N")));
                    CatalogCollection catalogs = new CatalogCollection();
                    catalogs.LoadAll();
                    foreach (Catalog catalog in catalogs)
                    {
                        listCatalog.Items.Add(new ListItem(catalog.Name, catalog.Id.Value.ToString("N")));
                    }
                    if (listCatalog.Items.Count >= 2)
                    {
                        // Defaults to the first real catalog, then overrides it with the catalog
                        // saved in session if it still exists.
                        listCatalog.SelectedIndex = 2;
                        if (Session["SessionCatalog"] != null)
                        {
                            ListItem item = listCatalog.Items.FindByValue((string)Session["SessionCatalog"]);
                            if (item != null)
                            {
                                listCatalog.SelectedValue = item.Value;
                            }
                        }
                    }

                    // Document Types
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

                // false keeps the page number saved in session rather than starting at the first
                // page.
                BindDataGrid(false);
            }

            // Recomputed on every request so the clear button shows only while a non-blank filter
            // is entered.
            divClear.Visible = !String.IsNullOrEmpty(textFilter.Text.Trim());
        }

        protected override void OnUnload(EventArgs e)
        {
            // Saving at unload records the selections as they stand after the handlers of this
            // request, for OnLoad and FillDocTypeList to restore next time.
            Session.Add("SessionMessageType", listType.SelectedValue);
            Session.Add("SessionCatalog", listCatalog.SelectedValue);
            Session.Add("SessionDocType", listDocType.SelectedValue);
            base.OnUnload(e);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Turns the current control state into one LoadCustom call on _messageTemplates. Doc-type
        /// mode always passes _editDocTypeId; otherwise catalog index 0 (global only) and 1 (all
        /// catalogs) pass no ids, a real catalog with document type index 0 passes the catalog id,
        /// and any other document type passes its id. Type index 0 passes null instead of a message
        /// type. Example: catalog index 3 with document type index 0 and type index 2 passes that
        /// catalog's Guid, no document type and the parsed type.
        /// </summary>
        protected void LoadTemplates()
        {
            string filter = textFilter.Text.Trim();
            bool hidePreBuilt = cbHidePreBuilt.Checked;

            MessageTemplate.MessageType messageType;
            try
            {
                // When the selected value does not parse as a MessageType the type falls back to
                // 0; the index-0 branches below pass null and do not use it.
                messageType = (MessageTemplate.MessageType)Enum.Parse(typeof(MessageTemplate.MessageType), listType.SelectedValue);
            }
            catch
            {
                messageType = 0;
            }
            
            if (IsDocType)
            {
                if (listType.SelectedIndex == 0)
                {
                    _messageTemplates.LoadCustom(null, _editDocTypeId,
                        false, false, false, false, false, false, false, true,
                        null, filter, hidePreBuilt);
                }
                else
                {
                    _messageTemplates.LoadCustom(null, _editDocTypeId,
                        false, false, false, false, false, false, false, true,
                        messageType, filter, hidePreBuilt);
                }
            }
            else
            {
                if (listType.SelectedIndex == 0)
                {
                    if (listCatalog.SelectedIndex == 0)
                    {
                        _messageTemplates.LoadCustom(null, null,
                            false, false, false, false, false, false, true, false,
                            null, filter, hidePreBuilt);
                    }
                    else if (listCatalog.SelectedIndex == 1)
                    {
                        _messageTemplates.LoadCustom(null, null,
                            false, false, false, false, false, true, false, false,
                            null, filter, hidePreBuilt);
                    }
                    else if (listDocType.SelectedIndex == 0)
                    {
                        // Document type index 0 is the "all document types" entry, so the catalog
                        // id is used instead; the Guid constructor accepts the "N" format stored
                        // in the item values.
                        _messageTemplates.LoadCustom(new Guid(listCatalog.SelectedValue), null,
                            false, false, false, false, false, false, false, false,
                            null, filter, hidePreBuilt);
                    }
                    else
                    {
                        _messageTemplates.LoadCustom(null, new Guid(listDocType.SelectedValue),
                            false, false, false, false, false, false, false, false,
                            null, filter, hidePreBuilt);
                    }
                }
                else
                {
                    if (listCatalog.SelectedIndex == 0)
                    {
                        _messageTemplates.LoadCustom(null, null,
                            false, false, false, false, false, false, true, false,
                            messageType, filter, hidePreBuilt);
                    }
                    else if (listCatalog.SelectedIndex == 1)
                    {
                        _messageTemplates.LoadCustom(null, null,
                            false, false, false, false, false, false, false, false,
                            messageType, filter, hidePreBuilt);
                    }
                    else if (listDocType.SelectedIndex == 0)
                    {
                        _messageTemplates.LoadCustom(new Guid(listCatalog.SelectedValue), null,
                            false, false, false, false, false, false, false, false,
                            messageType, filter, hidePreBuilt);
                    }
                    else
                    {
                        _messageTemplates.LoadCustom(null, new Guid(listDocType.SelectedValue),
                            false, false, false, false, false, false, false, false,
                            messageType, filter, hidePreBuilt);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the document type list for the selected catalog: an "all document types" entry
        /// at index 0, then that catalog's types with "N"-format ids. For "global only" or "all
        /// catalogs" nothing is loaded, so only the first entry remains.
        /// </summary>
        protected void FillDocTypeList()
        {
            listDocType.Items.Clear();
            listDocType.Items.Add(new ListItem(GetLocalResourceObject("SR_AllDocumentTypes").ToString(), Guid.Empty.ToString("N")));
            DocTypeCollection docTypes = new DocTypeCollection();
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
                // Selects the first real document type by default rather than the "all" entry.
                listDocType.SelectedIndex = 1;

                // The saved document type is restored only on the first load; on a postback caused
                // by a catalog change the default selection stands, since the old type belongs to
                // another catalog.
                if (!IsPostBack && Session["SessionDocType"] != null)
                {
                    ListItem item = listDocType.Items.FindByValue((string)Session["SessionDocType"]);
                    if (item != null)
                    {
                        listDocType.SelectedValue = item.Value;
                    }
                }
            }
        }
        #endregion

        #region Handlers
        /// <summary>
        /// Shows the document type picker only for a real catalog and refills it for that catalog,
        /// then rebinds.
        /// </summary>
        protected void listCatalog_SelectedIndexChanged(object sender, EventArgs e)
        {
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
            // true restarts at the first page because the result set has changed and the old page
            // number may no longer exist.
            BindDataGrid(true);
        }

        protected void listDocType_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDataGrid(true);
        }

        protected void listType_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindDataGrid(true);
        }

        /// <summary>
        /// Stored as a string so OnLoad can restore it with Boolean.Parse on the next first load.
        /// </summary>
        protected void cbHidePreBuilt_CheckedChanged(object sender, EventArgs e)
        {
            Session.Add("SessionHidePreBuilt", cbHidePreBuilt.Checked.ToString());
            BindDataGrid(true);
        }

        protected void dgTemplates_PageIndexChanged(object sender, DataGridPageChangedEventArgs e)
        {
            // The new index is saved to session, and BindDataGrid(false) then reads it back
            // through SetPageFromSession.
            Session.Add("SessionTemplatePageNo", e.NewPageIndex);
            BindDataGrid(false);
        }

        /// <summary>
        /// Appends the workflow flag straight onto DetailsLocation with "?" before redirecting to
        /// it with no id.
        /// </summary>
        protected void ibAddTemplate_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            if (workflowRedirect)
            {
                DetailsLocation += "?workflow=1";
            }

            Response.Redirect(DetailsLocation);
        }

        protected void ibBack_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            Response.Redirect(RedirectLocation);
        }

        protected void ibFilter_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // The trimmed text is saved so OnLoad can restore it, then the grid restarts at page
            // one with the new filter.
            Session.Add(sessionMessageTemplatesFilter, textFilter.Text.Trim());
            BindDataGrid(true);
        }

        protected void ibClear_Click(object sender, Infragistics.WebUI.WebDataInput.ButtonEventArgs e)
        {
            // Clears the filter, stores the empty value in session and hides the clear button at
            // once, then rebinds from the first page.
            textFilter.Text = "";
            Session.Add(sessionMessageTemplatesFilter, textFilter.Text.Trim());
            divClear.Visible = false;
            BindDataGrid(true);
        }

        protected void dgTemplates_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            // Header, footer and pager rows have no data key, so only data rows are handled.
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem ||
                e.Item.ItemType == ListItemType.SelectedItem)
            {
                // The row's data key is the template Id (DataKeyField is set in BindDataGrid); "N"
                // formats it as 32 hex digits without hyphens.
                string id = string.Format("{0:N}", dgTemplates.DataKeys[e.Item.ItemIndex]);
                UrlParams urlParams = null;

                switch (e.CommandName)
                {
                    case "Details":
                        // Each command builds the same URL shape, the chosen location plus id,
                        // plus workflow=1 in workflow mode, and redirects to it.
                        urlParams = new UrlParams(DetailsLocation);
                        urlParams["id"] = id;
                        if (workflowRedirect)
                        {
                            urlParams["workflow"] = "1";
                        }
                        // Response.Redirect(string) ends the response, so the rebind after the
                        // switch runs only for other command names.
                        Response.Redirect(urlParams.Url);
                        break;
                    case "Duplicate":
                        urlParams = new UrlParams(DuplicateLocation);
                        urlParams["id"] = id;
                        if (workflowRedirect)
                        {
                            urlParams["workflow"] = "1";
                        }
                        Response.Redirect(urlParams.Url);
                        break;
                    case "Delete":
                        urlParams = new UrlParams(DeleteLocation);
                        urlParams["id"] = id;
                        if (workflowRedirect)
                        {
                            urlParams["workflow"] = "1";
                        }
                        Response.Redirect(urlParams.Url);
                        break;
                }

                // Reached for command names other than the three handled above, and rebinds with
                // the saved page.
                BindDataGrid(false);
            }
        }

        /// <summary>
        /// Loads the template behind each data row to decide which action buttons it may show and
        /// to fill the Enabled, catalog and document type cells.
        /// </summary>
        protected void dgTemplates_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item ||
                e.Item.ItemType == ListItemType.AlternatingItem ||
                e.Item.ItemType == ListItemType.SelectedItem)
            {
                MessageTemplate template = new MessageTemplate();
                // The Id column is hidden but still rendered into the row's cells, so its text is
                // parsed back into a Guid; a parse or load failure leaves the row as bound.
                if (colIdIndex > -1)
                {
                    Guid id;
                    try
                    {
                        id = new Guid(e.Item.Cells[colIdIndex].Text);
                    }
                    catch
                    {
                        return;
                    }
                    if (!template.LoadByPrimaryKey(id))
                    {
                        return;
                    }
                }
                // Signature templates are locked only in the classic interface.
                bool notUserEditable = IsClassicInterface && template.Visibility == MessageTemplate.VisibilityType.Signature.ToString();
                // A row is locked when the template has DisableUIEdit set, when a Global template
                // is listed in doc-type mode, or when it is a locked Signature template. Example:
                // in doc-type mode a Global template that is not locked by Signature gets a view
                // icon on details, no delete button, and no duplicate button because its scope is
                // not DocType.
                bool isHardCodedForEmail = (template.DisableUIEdit.Value || (IsDocType && template.Scope == MessageTemplate.ScopeType.Global.ToString())) || notUserEditable;
                if (isHardCodedForEmail)
                {
                    ImageButton ibDetails = e.Item.FindControl("ibDetails") as ImageButton;
                    if (ibDetails != null)
                    {
                        // Locked Signature templates lose the details button entirely and the cell
                        // explains why; other locked templates keep it with a view-only icon.
                        if (notUserEditable)
                        {
                            ibDetails.Visible = false;
                            e.Item.Cells[colDetailsIndex].ToolTip = GetLocalResourceObject("SR_CannotModifyMessageTemplateInClassic").ToString();
                        }
                        else
                        {
                            ibDetails.ImageUrl = "~/Classic/images/view.png";
                        }
                    }
                    ImageButton ibDelete = e.Item.FindControl("ibDelete") as ImageButton;
                    if (ibDelete != null)
                    {
                        // Delete is hidden for every locked row; the tooltip is added only in the
                        // Signature case.
                        ibDelete.Visible = false;

                        if (notUserEditable)
                        {
                            e.Item.Cells[colDeleteIndex].ToolTip = GetLocalResourceObject("SR_CannotModifyMessageTemplateInClassic").ToString();
                        }
                    }

                    // Duplicate stays available for locked rows outside doc-type mode, and for
                    // DocType-scoped rows in doc-type mode, unless the Signature lock applies.
                    if ((IsDocType && template.Scope != MessageTemplate.ScopeType.DocType.ToString()) ||
                        notUserEditable)
                    {
                        ImageButton ibDuplicate = e.Item.FindControl("ibDuplicate") as ImageButton;
                        if (ibDuplicate != null)
                        {
                            ibDuplicate.Visible = false;

                            if (notUserEditable)
                            {
                                e.Item.Cells[colDuplicateIndex].ToolTip = GetLocalResourceObject("SR_CannotModifyMessageTemplateInClassic").ToString();
                            }
                        }
                    }
                }

                // Convert bool to "Yes" or "No"
                if (colEnabledIndex > -1)
                {
                    // The bound Enabled value renders as the text of true.ToString() ("True");
                    // anything else is shown as the localized "No".
                    if (e.Item.Cells[colEnabledIndex].Text == true.ToString())
                    {
                        e.Item.Cells[colEnabledIndex].Text = GetLocalResourceObject("SR_Yes").ToString();
                    }
                    else
                    {
                        e.Item.Cells[colEnabledIndex].Text = GetLocalResourceObject("SR_No").ToString();
                    }
                }

                // Catalog
                if (colCatalogIndex > -1)
                {
                    // Templates without a document type get an en dash in both the catalog and the
                    // document type column; otherwise the names are read through the document
                    // type's links.
                    if (template.DocTypeId.HasValue)
                    {
                        e.Item.Cells[colCatalogIndex].Text = template.UpToDocTypeByDocTypeId.UpToCatalogByCatalogId.Name;
                    }
                    else
                    {
                        e.Item.Cells[colCatalogIndex].Text = "&ndash;";
                    }
                }

                // Document Type
                if (colDocTypeIndex > -1)
                {
                    if (template.DocTypeId.HasValue)
                    {
                        e.Item.Cells[colDocTypeIndex].Text = template.UpToDocTypeByDocTypeId.Name;
                    }
                    else
                    {
                        e.Item.Cells[colDocTypeIndex].Text = "&ndash;";
                    }
                }
            }
        }
        #endregion

        #region DataGrid Events
        /// <summary>
        /// Central rebind path: reloads templates, sets the page, adds columns once, then binds.
        /// resetPage true starts at the first page; false restores the page saved in session, which
        /// SetPageFromSession receives together with the row count and whose result is written
        /// back.
        /// </summary>
        private void BindDataGrid(bool resetPage)
        {
            LoadTemplates();

            // Get the page
            if (resetPage)
            {
                // Used after any filter change, where the previous page could lie beyond the new
                // row count.
                dgTemplates.CurrentPageIndex = 0;
            }
            else
            {
                Session.Add("SessionTemplatePageNo",
                    dgTemplates.SetPageFromSession(Session["SessionTemplatePageNo"], _messageTemplates.Count));
            }

            // Columns
            if (colIdIndex == -1)
            {
                BoundColumn boundColumn = new BoundColumn();
                boundColumn.DataField = "Id";
                boundColumn.Visible = false;
                dgTemplates.Columns.Add(boundColumn);
                // Hidden Id column whose cell text ItemDataBound parses to reload each row's
                // template.
                colIdIndex = dgTemplates.Columns.IndexOf(boundColumn);

                boundColumn = new BoundColumn();
                boundColumn.DataField = "Enabled";
                boundColumn.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
                boundColumn.SortExpression = boundColumn.DataField;
                dgTemplates.Columns.Add(boundColumn);
                colEnabledIndex = dgTemplates.Columns.IndexOf(boundColumn);

                // The catalog and document type columns exist only outside doc-type mode; they are
                // template columns filled in ItemDataBound rather than bound to a field.
                if (!IsDocType)
                {
                    TemplateColumn templateColumn = new TemplateColumn();
                    templateColumn.HeaderText = GetLocalResourceObject("SR_Catalog").ToString();
                    dgTemplates.Columns.Add(templateColumn);
                    colCatalogIndex = dgTemplates.Columns.IndexOf(templateColumn);

                    templateColumn = new TemplateColumn();
                    templateColumn.HeaderText = GetLocalResourceObject("SR_DocumentType").ToString();
                    dgTemplates.Columns.Add(templateColumn);
                    colDocTypeIndex = dgTemplates.Columns.IndexOf(templateColumn);
                }

                boundColumn = new BoundColumn();
                boundColumn.DataField = "Name";
                boundColumn.HeaderText = GetLocalResourceObject("SR_Name").ToString();
                boundColumn.SortExpression = boundColumn.DataField;
                dgTemplates.Columns.Add(boundColumn);

                boundColumn = new BoundColumn();
                boundColumn.DataField = "Type";
                boundColumn.HeaderText = GetLocalResourceObject("SR_Type").ToString();
                boundColumn.SortExpression = boundColumn.DataField;
                dgTemplates.Columns.Add(boundColumn);

                boundColumn = new BoundColumn();
                boundColumn.DataField = "Visibility";
                boundColumn.HeaderText = GetLocalResourceObject("SR_Visibility").ToString();
                boundColumn.SortExpression = boundColumn.DataField;
                dgTemplates.Columns.Add(boundColumn);

                if (!IsDocType)
                {
                    boundColumn = new BoundColumn();
                    boundColumn.DataField = "Scope";
                    boundColumn.HeaderText = GetLocalResourceObject("SR_Scope").ToString();
                    boundColumn.SortExpression = boundColumn.DataField;
                    dgTemplates.Columns.Add(boundColumn);
                }

                // Makes DataKeys hold each row's Id, which dgTemplates_ItemCommand uses to build
                // the target URL.
                dgTemplates.DataKeyField = "Id";
            }

            // DataGrid
            dgTemplates.DataSource = _messageTemplates;
            // The row count is passed along with the data source to this grid's own DataBind
            // overload.
            dgTemplates.DataBind(_messageTemplates.Count);
        }
        #endregion
    }
}
