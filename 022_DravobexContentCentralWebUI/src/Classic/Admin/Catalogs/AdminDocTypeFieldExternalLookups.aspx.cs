/*
 * Lists the external lookups of the doc type being edited in a paged grid. Users can reorder the
 * lookups, open or delete one on other pages, and set one max-results value; order and value are
 * then saved together. On first load BuildLookupItems reads the lookups into two lists kept in
 * ViewState, one with all lookups and one with the non-workflow ones, and BindData binds the full
 * list; postbacks restore both lists from ViewState instead of reloading. RowDataBound looks up
 * each row's lookup again to fill the mapping and query cells and to set the command arguments
 * that RowCommand reads back as positions in the list. Apply writes each lookup's position as its
 * item order.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt;
using Dravobex.NetExt.Data.Odbc;
using Dravobex.ContentCentral.WebUI.Admin;
using Dravobex.ContentCentral.WebUI.Controls;
using Infragistics.WebUI.WebDataInput;

namespace Dravobex.ContentCentral.WebUI.Classic.Admin.Catalogs
{
    public partial class AdminDocTypeFieldExternalLookups : DocTypeAdminForAnyCatalogBasePage
    {
        /// <summary>
        /// Cell positions in a data row whose tooltips are set when RowDataBound hides the details
        /// and remove buttons.
        /// </summary>
        private const int ColumnIndexDetails = 2;
        private const int ColumnIndexRemoveItem = 3;

        /// <summary>
        /// Localized header texts read in OnInit; BindData uses them as column headers and
        /// RowDataBound finds the query and field-mapping cells by these same texts, so both uses
        /// must stay equal.
        /// </summary>
        private string _queryHeaderText = "";
        private string _fieldsHeaderText = "";

        /// <summary>
        /// Session key for the grid's current page index, written by BindData and by
        /// uxLookupFields_PageIndexChanging.
        /// </summary>
        private const string sessionFieldLookupItemPageNo = "sessionFieldLookupItemPageNo";

        private const string VS_LookupItems = "VS_LookupItems";
        private const string VS_NonWorkflowLookupItems = "VS_NonWorkflowLookupItems";
        /// <summary>
        /// All lookups in display order, and the subset whose WorkflowOnly flag is false; both are
        /// filled on first load and replaced by the ViewState copies on postback.
        /// </summary>
        List<LookupItem> LookupItems = new List<LookupItem>();
        List<LookupItem> NonWorkflowLookupItems = new List<LookupItem>();

        /// <summary>
        /// Display data for one grid row; marked serializable because instances are stored in
        /// ViewState, which must serialize objects of custom types.
        /// </summary>
        [Serializable()]
        class LookupItem
        {
            public LookupItem(Guid DocTypeFieldExternalLookupId, bool enabled, string dataSourceName, string dataSourceTable, int maxResults)
            {
                this.DocTypeFieldExternalLookupId = DocTypeFieldExternalLookupId;
                this.Enabled = enabled;
                this.DataSourceName = dataSourceName;
                this.DataSourceTable = dataSourceTable;
                this.MaxResults = maxResults;
            }

            public Guid DocTypeFieldExternalLookupId { get; set; }

            public bool Enabled { get; set; }

            public string DataSourceName { get; set; }

            public string DataSourceTable { get; set; }

            public int MaxResults { get; set; }
        }

        #region Schedule Event Hanlders

        /// <summary>
        /// Reads the header texts before any binding uses them, and sends the user back to the doc
        /// type list when no doc type id is set.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            _queryHeaderText = GetLocalResourceObject("SR_Query").ToString();
            _fieldsHeaderText = GetLocalResourceObject("SR_Field_s").ToString();

            if (_editDocTypeId == Guid.Empty)
            {
                RemoveSessionParms();
                Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
            }

        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!IsPostBack)
            {
                // get the DocType, Catalog and Language data.
                DocType doc = new DocType();
                doc.LoadByPrimaryKey(_editDocTypeId);

                uxCatalogName.Text = doc.UpToCatalogByCatalogId.Name;
                if (!string.IsNullOrEmpty(doc.UpToCatalogByCatalogId.Description))
                {
                    uxCatalogDescription.Text = doc.UpToCatalogByCatalogId.Description;
                }
                else
                {
                    trCatalogDescription.Visible = false;
                }

                uxDocType.Text = doc.Name;
                if (!string.IsNullOrEmpty(doc.Description))
                {
                    uxDocTypeDescription.Text = doc.Description;
                }
                else
                {
                    trDocTypeDescription.Visible = false;
                }

                // A failure while building the lookups is logged, and the page switches to the
                // error panel with only the back button; binding is skipped.
                try
                {
                    BuildLookupItems();
                }
                catch (Exception ex)
                {
                    LogHelper.Log(ex);
                    lblDataSourceError.Text = Resources.LocalizedResources.SR_DataSourceGeneralError;
                    panelLookups.Visible = false;
                    panelError.Visible = true;
                    panelMainButtons.Visible = false;
                    panelBackButton.Visible = true;
                    return;
                }

                BindData();
                // The max-results editor starts with the first non-workflow lookup's value;
                // SaveLookups later writes the editor's value to every lookup in LookupItems.
                if (NonWorkflowLookupItems.Count > 0)
                {
                    uxMaxResults.ValueInt = NonWorkflowLookupItems[0].MaxResults;
                }
            }
            else
            {
                // Returns before reading ViewState while the error label reports visible; on that
                // branch both lists remain the new empty lists and the max-results visibility
                // below is not set.
                if (lblDataSourceError.Visible)
                {
                    return;
                }
                // These are the list objects ViewState holds, so the reordering in RowCommand
                // changes those same instances.
                LookupItems = ViewState[VS_LookupItems] as List<LookupItem>;
                NonWorkflowLookupItems = ViewState[VS_NonWorkflowLookupItems] as List<LookupItem>;
            }

            // The max-results editor is shown only when at least one lookup is not workflow-only.
            uxMaxResultsDiv.Visible = (NonWorkflowLookupItems.Count > 0);
        }

        #endregion //() { } Schedule Event Hanlders

        #region = Private Implementation

        /// <summary>
        /// Loads every lookup of the edited doc type and turns each into a LookupItem, then stores
        /// both lists in ViewState.
        /// </summary>
        private void BuildLookupItems()
        {
            DocTypeFieldExternalLookupCollection doctypeFieldExternalLookupCollection = new DocTypeFieldExternalLookupCollection();
            doctypeFieldExternalLookupCollection.LoadByDocTypeId(_editDocTypeId, null);
            // Each pass detaches the first entity, so the loop ends as detaching empties the
            // collection; every lookup goes into LookupItems in collection order, and non-workflow
            // ones get a second, separate LookupItem in NonWorkflowLookupItems.
            while (doctypeFieldExternalLookupCollection.Count > 0)
            {
                DocTypeFieldExternalLookup dtfel = doctypeFieldExternalLookupCollection.DetachEntity(doctypeFieldExternalLookupCollection[0]);
                LookupItems.Add(CreateNewLookupItem(dtfel));

                if (dtfel.WorkflowOnly.Value == false)
                {
                    NonWorkflowLookupItems.Add(CreateNewLookupItem(dtfel));
                }
            }

            // Stored so that postbacks can restore the lists without loading them from the
            // database again.
            ViewState[VS_LookupItems] = LookupItems;
            ViewState[VS_NonWorkflowLookupItems] = NonWorkflowLookupItems;
        }

        /// <summary>
        /// The table label depends on the source type: ODBC sources format schema and table through
        /// the ODBC command's identifier formatting, Workday joins them with a dot (schema "hr" and
        /// table "workers" give "hr.workers"), and any other type leaves the label null.
        /// </summary>
        private LookupItem CreateNewLookupItem(DocTypeFieldExternalLookup dtfel)
        {
            var externalDataSource = dtfel.UpToExternalDataSourceByExternalDataSourceId;
            string tableName = null;
            switch (externalDataSource.DataSourceTypeEnum)
            {
                case ExternalDataSourceType.Odbc:
                    OdbcDataSource cds = new OdbcDataSource(externalDataSource.OdbcDsn, externalDataSource.OdbcUsername, externalDataSource.OdbcPassword, externalDataSource.UseBracketedConnectionString.Value);
                    OdbcDataSourceCommand cdsc = cds.CreateOdbcDataSourceCommand();
                    tableName = cdsc.FormatTableIdentifier(new TableInfo(dtfel.ExternalTableSchema, dtfel.ExternalTableName));
                    break;

                case ExternalDataSourceType.WorkdayIntegration:
                    tableName = dtfel.ExternalTableSchema + "." + dtfel.ExternalTableName;
                    break;
            }
            return new LookupItem(dtfel.Id.Value, dtfel.Enabled.Value, externalDataSource.Name, tableName, dtfel.MaxResults.Value);
        }

        /// <summary>
        /// Gets the page index from the grid's SetPageFromSession, given the stored value and the
        /// item count, and writes the result back to the session before binding.
        /// </summary>
        private void BindData()
        {
            Session.Add(sessionFieldLookupItemPageNo, uxLookupFields.SetPageFromSession(Session[sessionFieldLookupItemPageNo], LookupItems.Count));

            //create headers
            if (Array.IndexOf(uxLookupFields.DataKeyNames, "DocTypeFieldExternalLookupId") == -1)
            {
                // Columns are added only while DataKeyNames lacks the id key, and this block sets
                // that key at its end, so later calls do not add the columns twice.
                BoundField bfId = new BoundField();
                bfId.DataField = "DocTypeFieldExternalLookupId";
                bfId.HeaderText = GetLocalResourceObject("SR_Id").ToString();
                bfId.SortExpression = bfId.DataField;
                // The id column is hidden; DataKeyNames carries the id instead.
                bfId.Visible = false;
                uxLookupFields.Columns.Add(bfId);

                BoundField bfEnabled = new BoundField();
                bfEnabled.DataField = "Enabled";
                bfEnabled.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
                bfEnabled.SortExpression = bfEnabled.DataField;
                uxLookupFields.Columns.Add(bfEnabled);

                // This column has no DataField; RowDataBound writes the field mappings into its
                // cells, finding the column by its header text.
                BoundField bfQuery = new BoundField();
                bfQuery.HeaderText = _fieldsHeaderText;
                bfQuery.SortExpression = bfQuery.DataField;
                uxLookupFields.Columns.Add(bfQuery);

                BoundField bfDataSource = new BoundField();
                bfDataSource.DataField = "DataSourceName";
                bfDataSource.HeaderText = GetLocalResourceObject("SR_DataSource").ToString();
                bfDataSource.SortExpression = bfDataSource.DataField;
                uxLookupFields.Columns.Add(bfDataSource);

                // Template column for the query text, also filled in RowDataBound by header text.
                TemplateField tfQuery = new TemplateField();
                tfQuery.HeaderText = _queryHeaderText;
                tfQuery.ItemStyle.Width = Unit.Pixel(500);
                uxLookupFields.Columns.Add(tfQuery);

                uxLookupFields.DataKeyNames = new string[1] { "DocTypeFieldExternalLookupId" };
            }

            uxLookupFields.DataSource = LookupItems;
            uxLookupFields.DataBind(LookupItems.Count);
        }

        #endregion //() { } Private Implementation

        #region = Asp.Net Grid View Control Events

        /// <summary>
        /// Runs once per data row and loads the lookup again, using the id at the row's
        /// DataItemIndex in LookupItems, to get its source type, field mappings and query.
        /// </summary>
        protected void uxLookupFields_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType != DataControlRowType.DataRow)
            {
                return;
            }

            DocTypeFieldExternalLookup doctypeFieldExternalLookup = new DocTypeFieldExternalLookup();
            ExternalDataSource externalDataSource = null;
            bool enableButtons = false;
            bool docTypeFieldExternalLookupFound = doctypeFieldExternalLookup.LoadByPrimaryKey(LookupItems[e.Row.DataItemIndex].DocTypeFieldExternalLookupId);
            if (docTypeFieldExternalLookupFound)
            {
                externalDataSource = doctypeFieldExternalLookup.UpToExternalDataSourceByExternalDataSourceId;
                // enableButtons is true for every non-ODBC source; in that case the details and
                // remove buttons are hidden and their cells get a tooltip, and they receive no
                // command argument.
                enableButtons = externalDataSource.DataSourceTypeEnum != ExternalDataSourceType.Odbc;
            }

            // Position in LookupItems across pages, used as the command argument: with PageSize
            // 10, page index 2 and row 3 it is 23.
            int itemIndex = e.Row.RowIndex + (uxLookupFields.PageIndex * uxLookupFields.PageSize);
            ImageButton ibDetails = e.Row.FindControl("uxDetails") as ImageButton;
            ImageButton ibRemoveItem = e.Row.FindControl("uxRemoveItem") as ImageButton;
            if (enableButtons)
            {
                ibDetails.Visible = false;

                ibRemoveItem.Visible = false;

                e.Row.Cells[ColumnIndexDetails].ToolTip =
                    GetLocalResourceObject("SR_IntegrationRelated").ToString();
                e.Row.Cells[ColumnIndexRemoveItem].ToolTip =
                    GetLocalResourceObject("SR_IntegrationRelated").ToString();
            }
            else
            {
                ibDetails.CommandArgument = itemIndex.ToString();
                ibRemoveItem.CommandArgument = itemIndex.ToString();
            }

            ImageButton ibMoveItemUp = e.Row.FindControl("uxMoveItemUp") as ImageButton;
            ibMoveItemUp.CommandArgument = itemIndex.ToString();
            ibMoveItemUp.Visible = true;
            // The first item cannot move up; move down is hidden the same way on the last item.
            if (itemIndex == 0)
            {
                ibMoveItemUp.Visible = false;
            }

            ImageButton ibMoveItemDown = e.Row.FindControl("uxMoveItemDown") as ImageButton;
            ibMoveItemDown.CommandArgument = itemIndex.ToString();
            ibMoveItemDown.Visible = true;
            if (itemIndex == (LookupItems.Count - 1))
            {
                ibMoveItemDown.Visible = false;
            }

            // get field mappings
            DocTypeFieldExternalLookupSelectItemCollection selectItems = new DocTypeFieldExternalLookupSelectItemCollection();
            // Each mapping becomes a non-wrapping div holding the destination field name and the
            // external column, both HTML-encoded, followed by the separator; the trailing
            // separator is cut off after the loop.
            if (selectItems.LoadByDocTypeFieldExternalLookupId(LookupItems[e.Row.DataItemIndex].DocTypeFieldExternalLookupId) == true)
            {
                string fieldMappings = "";
                string newLine = "</ br>";
                foreach (DocTypeFieldExternalLookupSelectItem selectItem in selectItems)
                {
                    fieldMappings += "<div style='white-space:nowrap;'>" + Server.HtmlEncode(selectItem.UpToDocTypeFieldByDestinationDocTypeFieldId.Name) + " = " + Server.HtmlEncode(selectItem.ExternalValueColumn) + "</div>" + newLine;
                }
                fieldMappings = fieldMappings.Substring(0, fieldMappings.Length - newLine.Length);

                e.Row.Cells[uxLookupFields.GetColumnIndexByHeaderText(_fieldsHeaderText)].Text = fieldMappings;
            }

            if (docTypeFieldExternalLookupFound)
            {
                List<string> parms = new List<string>();
                List<string> requiredParmNames = new List<string>();
                List<string> browseableParmNames = new List<string>();
                string query = String.Empty;
                // For ODBC the query preview is built with empty dictionaries and -1 as arguments,
                // and any exception puts a localized message in the cell instead; Workday shows
                // the service and operation joined by a dot.
                switch (externalDataSource.DataSourceTypeEnum)
                {
                    case ExternalDataSourceType.Odbc:
                        OdbcDataSource cds = new OdbcDataSource(externalDataSource.OdbcDsn, externalDataSource.OdbcUsername, externalDataSource.OdbcPassword, externalDataSource.UseBracketedConnectionString.Value);
                        OdbcDataSourceCommand cdsc = cds.CreateOdbcDataSourceCommand();
                        try
                        {
                            query = doctypeFieldExternalLookup.CreateOdbcQuery(cdsc, new Dictionary<Guid, string>(), new Dictionary<Guid, DocumentPropertiesCommon.LineItemsFieldValuesByRowIndex>(), -1, parms, requiredParmNames, browseableParmNames, new Dictionary<Guid, int>(), true);
                        }
                        catch
                        {
                            query = GetLocalResourceObject("SR_CannotGenerateQuery").ToString();
                        }
                        break;

                    case ExternalDataSourceType.WorkdayIntegration:
                        var workdayIntegration = doctypeFieldExternalLookup.DataSourceSpecificAsWorkdayIntegration;
                        query = workdayIntegration.Service + "." + workdayIntegration.ServiceOperation;
                        break;
                }
                // Encoded because Cell.Text is rendered as raw HTML.
                e.Row.Cells[uxLookupFields.GetColumnIndexByHeaderText(_queryHeaderText)].Text = Server.HtmlEncode(query);
            }
        }

        /// <summary>
        /// CommandArgument holds the list position set in RowDataBound; commands whose argument is
        /// not a number return at once, and unknown names fall to the default case.
        /// </summary>
        protected void uxLookupFields_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            int itemCount = 0;
            if (int.TryParse(e.CommandArgument.ToString(), out itemCount) == false)
            {
                return;
            }

            LookupItem li = null;
            UrlParams up;

            switch (e.CommandName.ToLowerInvariant())
            {
                // Details and remove open other pages with the lookup id formatted as 32 hex
                // digits without hyphens.
                case "details":
                    up = new UrlParams("~/Classic/Admin/Catalogs/AdminDocTypeFieldExternalLookupDetails.aspx");
                    up["id"] = LookupItems[itemCount].DocTypeFieldExternalLookupId.ToString("N");
                    Response.Redirect(up.Url);
                    break;

                // Moves the item one place earlier, e.g. from index 3 to 2, then rebinds; at index
                // 0 it only rebinds. The new order is written only when Apply is clicked.
                case "up":
                    if (itemCount > 0)
                    {
                        li = LookupItems[itemCount];
                        LookupItems.RemoveAt(itemCount);
                        LookupItems.Insert(itemCount - 1, li);
                    }
                    BindData();
                    break;

                // Same as up in the other direction: the item moves one place later unless it is
                // already last.
                case "down":
                    if (itemCount < (LookupItems.Count - 1))
                    {
                        li = LookupItems[itemCount];
                        LookupItems.RemoveAt(itemCount);
                        LookupItems.Insert(itemCount + 1, li);
                    }
                    BindData();
                    break;

                case "remove":
                    up = new UrlParams("~/Classic/Admin/Catalogs/AdminDeleteDocTypeFieldExternalLookup.aspx");
                    up["id"] = LookupItems[itemCount].DocTypeFieldExternalLookupId.ToString("N");
                    Response.Redirect(up.Url);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Stores the new page before BindData so SetPageFromSession picks it up.
        /// </summary>
        protected void uxLookupFields_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            Session.Add(sessionFieldLookupItemPageNo, e.NewPageIndex);
            BindData();
        }

        #endregion //() { } Asp.Net Grid View Control Events

        #region = Asp.Net Control Events

        protected void uxAddLookup_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypeFieldExternalLookupDetails.aspx");
        }

        /// <summary>
        /// Order and max results changed on this page are written only through this button; Cancel
        /// and Back redirect without saving.
        /// </summary>
        protected void uxApply_Click(object sender, ButtonEventArgs e)
        {
            SaveLookups();
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        /// <summary>
        /// Reloads each lookup by id and sets ItemOrder to its 1-based position in LookupItems
        /// (three items get 1, 2 and 3). It also sets the editor's max-results value, then saves
        /// all attached entities with one Save call.
        /// </summary>
        private void SaveLookups()
        {
            var saveLookupCollection = new DocTypeFieldExternalLookupCollection();
            var itemOrder = 0;
            foreach (LookupItem li in LookupItems)
            {
                itemOrder++;
                DocTypeFieldExternalLookup dtfel = new DocTypeFieldExternalLookup();
                dtfel.LoadByPrimaryKey(li.DocTypeFieldExternalLookupId);
                dtfel.MaxResults = uxMaxResults.ValueInt;
                dtfel.ItemOrder = itemOrder;
                saveLookupCollection.AttachEntity(dtfel);
            }
            saveLookupCollection.Save();
        }

        protected void uxCancel_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        protected void btnBack_Click(object sender, ButtonEventArgs e)
        {
            Response.Redirect("~/Classic/Admin/Catalogs/AdminDocTypes.aspx");
        }

        #endregion //() { } Asp.Net Control Events

        #region = public methods

        public override void  RemoveSessionParms()
        {
 	        // nothing to remove.
        }

        #endregion //() { } public methods
    }
}
