/*
 * Shows the external lookups configured for one document type in an admin grid, lets the admin
 * reorder them or open their details and delete pages, and saves their order plus one shared
 * maximum-result count. On the first request the lookups are read from the database into two lists
 * of serializable LookupItem: every lookup, and only the lookups not marked workflow-only. Both
 * lists are stored in view state, and on postbacks they are restored from there instead of being
 * reloaded. Each grid row's data-bound handler loads its lookup again to show the mapped fields
 * and a display-only query text built for the data source type. Apply writes the list position and
 * the max-results value to every lookup, then returns to the document-type list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Resources;

using Dravobex.NetExt;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.WebUI.Controls;

using Infragistics.WebUI.WebDataInput;

using EntitySpaces.Interfaces;
using Dravobex.NetExt.Data.Odbc;
using static Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50;
using Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday;

namespace Dravobex.ContentCentral.WebUI.Admin.Catalogs
{
	public partial class AdminDocTypeFieldExternalLookups : DocTypeAdminForAnyCatalogBasePage
	{
		#region Webform events

		#region OnInit

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// The header texts are read here, before any binding, because BindData names two
			// columns with them and the row handler finds those columns by header text.
			_queryHeaderText = GetLocalResourceObject("SR_Query").ToString();
			_fieldsHeaderText = GetLocalResourceObject("SR_Field_s").ToString();

			// An empty document-type id means there is nothing to edit, so the user is sent back
			// to the document-type list.
			if(_editDocTypeId == Guid.Empty)
			{
				RemoveSessionParms();
				Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
			}
		}

		#endregion

		#region OnLoad

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if(IsPostBack == false)
			{
				DocType docType = new DocType();
				docType.LoadByPrimaryKey(_editDocTypeId);

				uxCatalogName.Text = docType.UpToCatalogByCatalogId.Name;
				// Empty descriptions hide their whole table row rather than leaving a blank label.
				if(string.IsNullOrEmpty(docType.UpToCatalogByCatalogId.Description) == false)
				{
					uxCatalogDescription.Text = docType.UpToCatalogByCatalogId.Description;
				}
				else
				{
					trCatalogDescription.Visible = false;
				}

				uxDocType.Text = docType.Name;
				if(string.IsNullOrEmpty(docType.Description) == false)
				{
					uxDocTypeDescription.Text = docType.Description;
				}
				else
				{
					trDocTypeDescription.Visible = false;
				}
				
				// If building the list fails, the error is logged and the grid and main buttons
				// are swapped for an error panel and a back button. The early return skips binding
				// and never stores the lists in view state.
				try
				{
					BuildLookupItems();
				}
				catch(Exception ex)
				{
					LogHelper.Log(ex);

					lblDataSourceError.Text = LocalizedResources.SR_DataSourceGeneralError;

					panelLookups.Visible = false;
					panelError.Visible = true;
					
					panelMainButtons.Visible = false;
					panelBackButton.Visible = true;

					return;
				}
				
				BindData();

				// The editor is seeded from the first non-workflow lookup only. SaveLookups writes
				// this single value to every lookup, so differing stored values become one value
				// after Apply.
				if(NonWorkflowLookupItems.Count > 0)
				{
					uxMaxResults.ValueInt = NonWorkflowLookupItems[0].MaxResults;
				}
			}
			else
			{
				// In ASP.NET a control's Visible also reflects its parents, so this is true while
				// panelError is shown, as after the failure branch. In that case the lists were
				// never stored in view state, so the method stops before reading them.
				if(lblDataSourceError.Visible)
					return;

				// Restoring the lists from view state keeps Up/Down reorders across postbacks
				// until Apply saves them.
				LookupItems = ViewState[VS_LookupItems] as List<LookupItem>;
				NonWorkflowLookupItems = ViewState[VS_NonWorkflowLookupItems] as List<LookupItem>;
			}

			// The max-results input is hidden when there are no lookups or all of them are
			// workflow-only.
			uxMaxResultsDiv.Visible = NonWorkflowLookupItems.Count > 0;
		}

		#endregion

		#endregion

		#region Internal events

		#region Button events

		protected void uxAddLookup_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Catalogs/AdminDocTypeFieldExternalLookupDetails.aspx");
		}

		/// <summary>
		/// Reordering lives only in view state, so Apply must save it before redirecting. Cancel
		/// and Back simply drop it.
		/// </summary>
		protected void uxApply_Click(object sender, ButtonEventArgs e)
		{
			SaveLookups();
			
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
		}

		protected void uxCancel_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
		}

		protected void btnBack_Click(object sender, ButtonEventArgs e)
		{
			Response.Redirect("~/Admin/Catalogs/AdminDocTypes.aspx");
		}
		#endregion


		#endregion

		#region Helper functions

		/// <summary>
		/// Detaching the first entity shrinks the collection, so the loop ends once every entity
		/// has been moved. Each entity gets its own LookupItem in each list, so the two lists share
		/// no objects. Workflow-only lookups go into LookupItems only.
		/// </summary>
		private void BuildLookupItems()
		{
			var collection = new DocTypeFieldExternalLookupCollection();
			collection.LoadByDocTypeId(_editDocTypeId, null);

			while(collection.Count > 0)
			{
				var item = collection.DetachEntity(collection[0]);
				LookupItems.Add(CreateNewLookupItem(item));

				if(item.WorkflowOnly.Value == true)
					continue;

				NonWorkflowLookupItems.Add(CreateNewLookupItem(item));
			}

			ViewState[VS_LookupItems] = LookupItems;
			ViewState[VS_NonWorkflowLookupItems] = NonWorkflowLookupItems;
		}

		/// <summary>
		/// Builds the table text shown in a grid row. For ODBC, the data source's command formats
		/// the schema and table into an identifier. For the WorkdayIntegration type, schema "hr"
		/// and table "workers" give "hr.workers". Other types leave the text null.
		/// </summary>
		private LookupItem CreateNewLookupItem(DocTypeFieldExternalLookup dtfel)
		{
			string dataSourceTable = null;
			var dataSource = dtfel.UpToExternalDataSourceByExternalDataSourceId;
			switch(dataSource.DataSourceTypeEnum)
			{
				case ExternalDataSourceType.Odbc:
					var odbcDataSource = new OdbcDataSource(dataSource.OdbcDsn, dataSource.OdbcUsername, dataSource.OdbcPassword, dataSource.UseBracketedConnectionString.Value);
					var odbcDataSourceCommand = odbcDataSource.CreateOdbcDataSourceCommand();

					dataSourceTable = odbcDataSourceCommand.FormatTableIdentifier(new TableInfo(dtfel.ExternalTableSchema, dtfel.ExternalTableName));
					break;

				case ExternalDataSourceType.WorkdayIntegration:
					dataSourceTable = dtfel.ExternalTableSchema + "." + dtfel.ExternalTableName;
					break;
			}

			return new LookupItem(dtfel.Id.Value, dtfel.Enabled.Value, dtfel.UpToExternalDataSourceByExternalDataSourceId.Name, dataSourceTable, dtfel.MaxResults.Value);
		}

		private void BindData()
		{
			// The grid applies the page number kept in session, given the item count, and the page
			// it returns is written back to session.
			Session.Add(sessionFieldLookupItemPageNo, uxLookupFields.SetPageFromSession(Session[sessionFieldLookupItemPageNo], LookupItems.Count));

			// add columns only once (i.e., don't add again after postbacks)
			if(Array.IndexOf(uxLookupFields.DataKeyNames, "DocTypeFieldExternalLookupId") == -1)
			{
				BoundField boundField;

				boundField = new BoundField();
				boundField.DataField = "DocTypeFieldExternalLookupId";
				boundField.HeaderText = GetLocalResourceObject("SR_Id").ToString(); // not used because it is hidden, but is here for sanity
				boundField.SortExpression = boundField.DataField;
				boundField.Visible = false;
				uxLookupFields.Columns.Add(boundField);

				boundField = new BoundField();
				boundField.DataField = "Enabled";
				boundField.HeaderText = GetLocalResourceObject("SR_Enabled").ToString();
				boundField.SortExpression = boundField.DataField;
				uxLookupFields.Columns.Add(boundField);

				// This column has no DataField. uxLookupFields_RowDataBound fills its cell text,
				// finding the column by _fieldsHeaderText; the Query template column is filled the
				// same way.
				boundField = new BoundField();
				boundField.HeaderText = _fieldsHeaderText;
				boundField.SortExpression = boundField.DataField;
				uxLookupFields.Columns.Add(boundField);

				boundField = new BoundField();
				boundField.DataField = "DataSourceName";
				boundField.HeaderText = GetLocalResourceObject("SR_DataSource").ToString();
				boundField.SortExpression = boundField.DataField;
				uxLookupFields.Columns.Add(boundField);

				var templateField = new TemplateField();
				templateField.HeaderText = _queryHeaderText;
				templateField.ItemStyle.Width = Unit.Pixel(500);
				uxLookupFields.Columns.Add(templateField);

				// The check above tests this key name, so setting it marks the columns as already
				// added.
				uxLookupFields.DataKeyNames = new string[] { "DocTypeFieldExternalLookupId" };
			}

			uxLookupFields.DataSource = LookupItems;
			uxLookupFields.DataBind(LookupItems.Count);
		}

		protected void uxLookupFields_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			// if it's not a data row there's no data to bind
			if(e.Row.RowType != DataControlRowType.DataRow)
				return;

			// RowIndex counts within the page, so it is turned into an index over all of
			// LookupItems. For example, row 2 on page 1 with page size 10 gives 12. Every command
			// argument in this row carries this absolute index.
			var index = e.Row.RowIndex + (uxLookupFields.PageIndex * uxLookupFields.PageSize);

			var button = e.Row.FindControl("uxDetails") as ImageButton;
			button.CommandArgument = index.ToString();

			button = e.Row.FindControl("uxRemoveItem") as ImageButton;
			button.CommandArgument = index.ToString();

			button = e.Row.FindControl("uxMoveItemUp") as ImageButton;
			button.CommandArgument = index.ToString();
			button.Visible = true;
			// Only the first item overall hides its Up button, and only the last hides Down.
			if(index == 0)
			{
				button.Visible = false;
			}

			button = e.Row.FindControl("uxMoveItemDown") as ImageButton;
			button.CommandArgument = index.ToString();
			button.Visible = true;
			if(index == LookupItems.Count - 1)
			{
				button.Visible = false;
			}


			// Each mapped field is shown as "destination field = external column". Both names are
			// HTML-encoded because the cell's Text is rendered as markup.
			var fields = new DocTypeFieldExternalLookupSelectItemCollection();

			if(fields.LoadByDocTypeFieldExternalLookupId(LookupItems[e.Row.DataItemIndex].DocTypeFieldExternalLookupId))
			{
				string FieldsText = "";
				var payrollSeparator = "</ br>";
				foreach(var field in fields)
				{
					FieldsText += "<div style='white-space:nowrap;'>" + Server.HtmlEncode(field.UpToDocTypeFieldByDestinationDocTypeFieldId.Name) + " = " +
						Server.HtmlEncode(field.ExternalValueColumn) + "</div>" + payrollSeparator;
				}
				// Removes the separator after the last entry. This runs only when the load
				// returned fields.
				FieldsText = FieldsText.Substring(0, FieldsText.Length - payrollSeparator.Length);

				e.Row.Cells[uxLookupFields.GetColumnIndexByHeaderText(_fieldsHeaderText)].Text = FieldsText;
			}
			
			// The lookup is reloaded for its data source. Empty dictionaries and lists plus a
			// final true argument (named forDisplayOnly in the last case) make each builder
			// produce preview text without real field values.
			var lookup = new DocTypeFieldExternalLookup();
			if(lookup.LoadByPrimaryKey(LookupItems[e.Row.DataItemIndex].DocTypeFieldExternalLookupId))
			{
				var dataSource = lookup.UpToExternalDataSourceByExternalDataSourceId;

				var uniqueFields = new List<string>();
				var matchEntries = new List<string>();
				var joinedFields = new List<string>();
				var queryText = string.Empty;

				switch(dataSource.DataSourceTypeEnum)
				{
					case ExternalDataSourceType.Odbc:
						var odbcDataSource = new OdbcDataSource(dataSource.OdbcDsn, dataSource.OdbcUsername, dataSource.OdbcPassword, dataSource.UseBracketedConnectionString.Value);
						var odbcDataSourceCommand = odbcDataSource.CreateOdbcDataSourceCommand();

						// A failure while generating the ODBC query is replaced by a localized
						// message, so one lookup cannot stop the rest of the grid from rendering.
						try
						{
							queryText = lookup.CreateOdbcQuery(odbcDataSourceCommand, new Dictionary<Guid, string>(), new Dictionary<Guid, LineItemsFieldValuesByRowIndex>(), -1,
								uniqueFields, matchEntries, joinedFields, new Dictionary<Guid, int>(), true);
						}
						catch
						{
							queryText = GetLocalResourceObject("SR_CannotGenerateQuery").ToString();
						}
						break;
					case ExternalDataSourceType.Sage50Integration:
						var sage50IntegrationApplication = lookup.DataSourceSpecificAsSage50Integration;
						queryText = lookup.CreateSage50IntegrationQuery(sage50IntegrationApplication, new Dictionary<Guid, string>(), new List<Sage50Proxy.LookupMatchEntry>(), new List<string>(), true);
						break;
					case ExternalDataSourceType.WorkdayIntegration:
						var workdayIntegrationApplication = lookup.DataSourceSpecificAsWorkdayIntegration;

						// Service-type applications show the service and operation joined by a
						// dot. Other types use the query builder.
						if (workdayIntegrationApplication.ServiceType == (int)IntegrationApplication.Workday.ServiceType.Service)
						{
							queryText = workdayIntegrationApplication.Service + "." + workdayIntegrationApplication.ServiceOperation;
						}
						else
						{
							var report = Workday.GetReportFromDatabaseById(workdayIntegrationApplication.IntegrationApplicationId, Guid.Parse(workdayIntegrationApplication.Service));
							queryText = lookup.CreateWorkdayIntegrationQuery(workdayIntegrationApplication, new Dictionary<Guid, string>(), new Dictionary<Guid, LineItemsFieldValuesByRowIndex>(), 
							joinedFields, new DocTypeFieldExternalLookupCollection.LookupSelection<string>(), new DocTypeFieldExternalLookupCollection.LookupSelection<LineItemsFieldValuesByRowIndex>(), true);
						}

						break;

					case ExternalDataSourceType.QuickBooksDesktopIntegration:
						var quickBooksDesktopIntegrationApplication = lookup.DataSourceSpecificAsQuickBooksDesktopIntegration;
						queryText = lookup.CreateQuickBooksDesktopIntegrationQuery(quickBooksDesktopIntegrationApplication, new Dictionary<Guid, string>(), new Dictionary<string, string>(), new List<string>(), new Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?>(), true);
						break;

					case ExternalDataSourceType.Sage50CanadaIntegration:
						var sage50CanadaIntegrationApplication = lookup.DataSourceSpecificAsSage50CanadaIntegration;
						queryText = lookup.CreateSage50CanadaIntegrationQuery(sage50CanadaIntegrationApplication, new Dictionary<Guid, string>(), new List<Sage50CanadaProxy.LookupMatchEntry>(), new List<string>(), true);
						break;

					case ExternalDataSourceType.QuickBooksOnlineIntegration:
						var quickBooksOnlineIntegrationApplication = lookup.DataSourceSpecificAsQuickBooksOnlineIntegration;
						queryText = lookup.CreateQuickBooksOnlineIntegrationQuery(quickBooksOnlineIntegrationApplication, new Dictionary<Guid, string>(), new Dictionary<string, string>(), new List<string>(), new Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType>(), true);
						break;

					case ExternalDataSourceType.Epicor:
						var epicorIntegrationApplication = lookup.DataSourceSpecificAsEpicorIntegration;

						var joinedFieldColumnInfos = new List<DocTypeFieldExternalLookupSelectItem>();
						var addCountQuery = false;
						queryText = lookup.CreateEpicorIntegrationQuery(epicorIntegrationApplication, new Dictionary<Guid, string>(), new Dictionary<Guid, LineItemsFieldValuesByRowIndex>(), joinedFieldColumnInfos, 
							                new DocTypeFieldExternalLookupCollection.LookupSelection<string>(), 
							                new DocTypeFieldExternalLookupCollection.LookupSelection<LineItemsFieldValuesByRowIndex>(), 
							                forDisplayOnly: true,
							                isLineItemType: out addCountQuery);
						break;
				}
				// The query text is HTML-encoded for the same reason as the field list. Data
				// source types not handled above show an empty cell.
				e.Row.Cells[uxLookupFields.GetColumnIndexByHeaderText(_queryHeaderText)].Text = Server.HtmlEncode(queryText);
			}
		}

		/// <summary>
		/// The argument is the absolute index set in uxLookupFields_RowDataBound. Non-numeric
		/// arguments are ignored, and command names other than the four below fall through the
		/// switch.
		/// </summary>
		protected void uxLookupFields_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			var index = 0;
			if(Int32.TryParse(e.CommandArgument.ToString(), out index) == false)
			{
				return;
			}

			LookupItem item = null;

			UrlParams urlParams;

			switch(e.CommandName.ToLowerInvariant())
			{
				case "details":
					urlParams = new UrlParams("~/Admin/Catalogs/AdminDocTypeFieldExternalLookupDetails.aspx");
					
					// The id is written in "N" format, which is 32 hex digits without hyphens.
					// Leaving for the details page drops any unsaved reordering.
					urlParams["id"] = LookupItems[index].DocTypeFieldExternalLookupId.ToString("N"); ;

					Response.Redirect(urlParams.Url);
					break;
				// Moving an item swaps neighbours in the view-state list only. For index 3, the
				// item is removed and reinserted at 2. BindData then redraws the grid.
				case "up":
					if(index > 0)
					{
						item = LookupItems[index];
						LookupItems.RemoveAt(index);
						LookupItems.Insert(index - 1, item);
					}
					BindData();
					break;
				case "down":
					if(index < LookupItems.Count - 1)
					{
						item = LookupItems[index];
						LookupItems.RemoveAt(index);
						LookupItems.Insert(index + 1, item);
					}
					BindData();
					break;
				// Removal is handed to a separate confirmation page, so the list itself is not
				// changed here.
				case "remove":
					urlParams = new UrlParams("~/Admin/Catalogs/AdminDeleteDocTypeFieldExternalLookup.aspx");

					urlParams["id"] = LookupItems[index].DocTypeFieldExternalLookupId.ToString("N"); ;

					Response.Redirect(urlParams.Url);
					break;
			}
		}

		protected void uxLookupFields_PageIndexChanging(object sender, GridViewPageEventArgs e)
		{
			// The new page is stored before rebinding because BindData reads the page number from
			// session.
			Session.Add(sessionFieldLookupItemPageNo, e.NewPageIndex);
			BindData();
		}

		/// <summary>
		/// ItemOrder is the 1-based position in LookupItems, so the first item gets 1.
		/// Workflow-only lookups are included. Each lookup is reloaded, updated and attached, and
		/// all are written in one Save call.
		/// </summary>
		private void SaveLookups()
		{
			var lookups = new DocTypeFieldExternalLookupCollection();
			var index = 0;

			foreach(var lookupItem in LookupItems)
			{
				index++;

				var lookup = new DocTypeFieldExternalLookup();
				lookup.LoadByPrimaryKey(lookupItem.DocTypeFieldExternalLookupId);

				// The one max-results value from the editor is applied to every lookup, including
				// workflow-only ones.
				lookup.MaxResults = uxMaxResults.ValueInt;
				lookup.ItemOrder = index;

				lookups.AttachEntity(lookup);
			}

			lookups.Save();
		}

		#endregion

		#region Private methods

		/// <summary>
		/// This override does nothing, so the call in OnInit clears nothing for this page.
		/// </summary>
		public override void RemoveSessionParms()
		{
		}

		#endregion

		#region Variables

		/// <summary>
		/// The class is serializable so that both lists can be kept in view state between
		/// postbacks.
		/// </summary>
		[Serializable]
		private class LookupItem
		{
			public LookupItem(Guid DocTypeFieldExternalLookupId, bool enabled, string dataSourceName, string dataSourceTable, int maxResults) {
				this.DocTypeFieldExternalLookupId = DocTypeFieldExternalLookupId;
				Enabled = enabled;
				DataSourceName = dataSourceName;
				DataSourceTable = dataSourceTable;
				MaxResults = maxResults;
			}

			public Guid DocTypeFieldExternalLookupId { get; set; }
			public bool Enabled { get; set; }
			public string DataSourceName { get; set; }
			public string DataSourceTable { get; set; }
			public int MaxResults { get; set; }
		}

		/// <summary>
		/// These lists start empty on each request. They are filled by BuildLookupItems on the
		/// first request or replaced from view state on postback.
		/// </summary>
		List<LookupItem> LookupItems = new List<LookupItem>();
		List<LookupItem> NonWorkflowLookupItems = new List<LookupItem>();

		private string _queryHeaderText = "";
		private string _fieldsHeaderText = "";

		/// <summary>
		/// Session key for the grid's current page. It is shared with BindData and the paging
		/// handler.
		/// </summary>
		private const string sessionFieldLookupItemPageNo = "sessionFieldLookupItemPageNo";
		private const string VS_LookupItems = "VS_LookupItems";
		private const string VS_NonWorkflowLookupItems = "VS_NonWorkflowLookupItems";

		#endregion
	}
}
