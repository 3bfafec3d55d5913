/*
 * Fills three linked drop-down lists: ODBC external data sources, then the tables of the chosen
 * source, then the columns of the chosen table. Each list's change is passed on as a public event.
 * Choosing a source opens a new ODBC connection, rebuilds the table list and fills the columns of
 * the first table; choosing a table rebuilds only the columns. A value set in code that is missing
 * from its list is added as a pseudo item whose value carries a fixed prefix. The Selected*
 * properties return null for those items and for the empty entry. LoadAllOdbc must run before the
 * setters, and SetSelectedExternalDataSource before SetSelectedExternalTable, because each setter
 * searches a list that the earlier step filled.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.NetExt.Data.Odbc;

namespace Dravobex.ContentCentral.WebUI.Admin
{
	public class wucFieldDetailsExternalDataSource : System.Web.UI.UserControl
	{
		public event EventHandler ExternalDataSourceList_SelectedIndexChanged;
		public event EventHandler ExternalTableList_SelectedIndexChanged;
		public event EventHandler ExternalColumnList_SelectedIndexChanged;

		/// <summary>
		/// Value of the optional blank first source item. The change handler skips loading for it,
		/// and SelectedExternalDataSource returns null when it is selected.
		/// </summary>
		private const string EmptyListItemGuid = "A0FBA74C-9B6F-4256-933E-5FFDD32BF227";
		/// <summary>
		/// Prefix on the value of pseudo items, followed by the unlisted value itself; a missing
		/// table "Orders" gets the value prefix + "Orders".
		/// </summary>
		private const string PseudoListItemGuidPrefix = "93E89B80-D38F-428C-8A8F-010C96A53A49_";

		protected System.Web.UI.WebControls.Label labelDataSource;
		protected System.Web.UI.WebControls.DropDownList uxExternalDataSourceList;
		protected System.Web.UI.WebControls.Label labelDataTable;
		protected System.Web.UI.WebControls.DropDownList uxExternalTableList;
		protected System.Web.UI.WebControls.Label labelDataColumn;
		protected System.Web.UI.WebControls.DropDownList uxExternalColumnList;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			
		}

		/// <summary>
		/// Adds one item per ODBC source, with the name as text and the id in "N" format (32 hex
		/// digits, no hyphens) as value. With includeEmptyEntry, the blank item goes in at index 0
		/// and nothing else is loaded. Otherwise the first source's tables and the first table's
		/// columns are loaded so the lists match the default selection. Items are added without
		/// clearing the list first.
		/// </summary>
		public void LoadAllOdbc(bool includeEmptyEntry)
		{
			ExternalDataSourceCollection externalDataSources = new ExternalDataSourceCollection();
			externalDataSources.LoadAllOdbc();

			foreach (ExternalDataSource externalDataSource in externalDataSources)
			{
				uxExternalDataSourceList.Items.Add(
					new ListItem(
						externalDataSource.Name, 
						externalDataSource.Id.Value.ToString("N")));
			}

			if (includeEmptyEntry)
			{
				uxExternalDataSourceList.Items.Insert(0, new ListItem("", EmptyListItemGuid));
			}
			else 
			{
				if (uxExternalDataSourceList.Items.Count > 0)
				{
					this.CreateTableList(new Guid(uxExternalDataSourceList.Items[0].Value));

					if (uxExternalTableList.Items.Count > 0)
					{
						this.CreateColumnList(new Guid(uxExternalDataSourceList.Items[0].Value), uxExternalTableList.Items[0].Value);
					}
				}
			}
		}

		/// <summary>
		/// Clears both dependent lists first, so a null id leaves them empty. Each table item is
		/// the string from FormatTableIdentifier, and that same string is later passed to
		/// GetColumns as the table name.
		/// </summary>
		private void CreateTableList(Guid? dataSourceId)
		{
			this.uxExternalTableList.Items.Clear();
			this.uxExternalColumnList.Items.Clear();

			if (!dataSourceId.HasValue) { return; }

			ExternalDataSource dataSource = new ExternalDataSource();
			dataSource.LoadByPrimaryKey(dataSourceId.Value);

			OdbcDataSource odbc = new OdbcDataSource(dataSource.OdbcDsn, dataSource.OdbcUsername, dataSource.OdbcPassword, dataSource.UseBracketedConnectionString.Value);
			OdbcDataSourceCommand ctmd = odbc.CreateOdbcDataSourceCommand();

			List<TableInfo> results = ctmd.GetTables();
			foreach (TableInfo table in results)
			{
				uxExternalTableList.Items.Add(ctmd.FormatTableIdentifier(table));
			}
		}

		/// <summary>
		/// A null or empty table name, or any exception while loading the source or reading its
		/// columns, leaves the column list empty. Each column item uses the column name as both
		/// text and value.
		/// </summary>
		private void CreateColumnList(Guid dataSourceId, string tableName)
		{
			List<ColumnInfo> columns = new List<ColumnInfo>();

			if (!string.IsNullOrEmpty(tableName))
			{
				try
				{
					ExternalDataSource dataSource = new ExternalDataSource();
					dataSource.LoadByPrimaryKey(dataSourceId);
					
					OdbcDataSource odbc = new OdbcDataSource(dataSource.OdbcDsn, dataSource.OdbcUsername, dataSource.OdbcPassword, dataSource.UseBracketedConnectionString.Value);
					OdbcDataSourceCommand ctmd = odbc.CreateOdbcDataSourceCommand();

					columns = ctmd.GetColumns(tableName);
				}
				catch (Exception)
				{
				}
			}

			uxExternalColumnList.Items.Clear();
			foreach (ColumnInfo column in columns)
			{
				uxExternalColumnList.Items.Add(new ListItem(column.Column));
			}
		}

		/// <summary>
		/// When the empty entry is selected, both dependent lists stay cleared. Connection errors
		/// are caught, which can leave the lists partly filled. The public event is raised in every
		/// case, after the lists are rebuilt.
		/// </summary>
		protected void uxExternalDataSourceList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.uxExternalTableList.Items.Clear();
			this.uxExternalColumnList.Items.Clear();

			if (uxExternalDataSourceList.SelectedValue != EmptyListItemGuid)
			{
				Guid dataSourceId = new Guid(uxExternalDataSourceList.SelectedValue);
				
				try
				{
					this.CreateTableList(dataSourceId);

					if (uxExternalTableList.Items.Count > 0)
					{
						this.CreateColumnList(dataSourceId, uxExternalTableList.Items[0].Value);
					}
				}
				catch (Exception)
				{
				}
			}

			if (ExternalDataSourceList_SelectedIndexChanged != null)
			{
				ExternalDataSourceList_SelectedIndexChanged(sender, e);
			}
		}

		protected void uxExternalTableList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.uxExternalColumnList.Items.Clear();
			this.CreateColumnList(new Guid(uxExternalDataSourceList.SelectedValue), uxExternalTableList.SelectedValue);

			if (ExternalTableList_SelectedIndexChanged != null)
			{
				ExternalTableList_SelectedIndexChanged(sender, e);
			}
		}

		protected void uxExternalColumnList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (ExternalColumnList_SelectedIndexChanged != null)
			{
				ExternalColumnList_SelectedIndexChanged(sender, e);
			}
		}

		/// <summary>
		/// Returns null for the empty entry or a pseudo item; otherwise returns the source id in
		/// "N" format.
		/// </summary>
		public string SelectedExternalDataSource
		{
			get
			{
				if (uxExternalDataSourceList.SelectedValue == EmptyListItemGuid ||
					uxExternalDataSourceList.SelectedValue.StartsWith(PseudoListItemGuidPrefix))
				{
					return null;
				}

				return uxExternalDataSourceList.SelectedValue;
			}
		}

		public string SelectedExternalTable
		{
			get
			{
				if (uxExternalTableList.SelectedValue.StartsWith(PseudoListItemGuidPrefix)) { return null; }

				return uxExternalTableList.SelectedValue;
			}
		}

		public string SelectedExternalColumn
		{
			get
			{
				if (uxExternalColumnList.SelectedValue.StartsWith(PseudoListItemGuidPrefix)) { return null; }

				return uxExternalColumnList.SelectedValue;
			}
		}

		/// <summary>
		/// dataSourceIdAsString must match the "N"-format item values. If it does not match, a
		/// pseudo item is selected and the table list is cleared rather than loaded from
		/// externalDataSource.
		/// </summary>
		public void SetSelectedExternalDataSource(Guid? externalDataSource, string dataSourceIdAsString)
		{
			bool sourceItemFound = SelectDropDownListItem(uxExternalDataSourceList, dataSourceIdAsString);

			if (sourceItemFound)
			{
				CreateTableList(externalDataSource);
			}
			else
			{
				CreateTableList(null);
			}
		}

		/// <summary>
		/// When the table is not in the list, CreateColumnList receives null and leaves the column
		/// list empty.
		/// </summary>
		public void SetSelectedExternalTable(Guid externalDataSourceId, string externalTableName)
		{
			bool tableItemFound = SelectDropDownListItem(uxExternalTableList, externalTableName);

			if (tableItemFound)
			{
				CreateColumnList(externalDataSourceId, externalTableName);
			}
			else
			{
				CreateColumnList(externalDataSourceId, null);
			}
		}

		public void SetSelectedExternalDataColumn(string externalDataColumn)
		{
			SelectDropDownListItem(uxExternalColumnList, externalDataColumn);
		}

		/// <summary>
		/// Returns true if found in databinding list.
		/// Returns false if the value is null, or creates a pseudo list item and returns false if we cannot find a matching data binding list item.
		/// </summary>
		private static bool SelectDropDownListItem(DropDownList dropDownList, string valueToSelect)
		{
			// A null value clears the selection and adds no pseudo item.
			if (valueToSelect == null)
			{
				dropDownList.SelectedIndex = -1;
				return false;
			}

			// A missing value is appended as a pseudo item and selected, so the stored value stays
			// visible and marked as unavailable, but the method still returns false.
			bool found = dropDownList.Items.FindByValue(valueToSelect) != null;
			if (!found)
			{
				ListItem pseudoListItem = GeneratePseudoListItem(valueToSelect);

				valueToSelect = pseudoListItem.Value;
				dropDownList.Items.Add(pseudoListItem);
			}

			dropDownList.SelectedValue = valueToSelect;

			return found;
		}

		/// <summary>
		/// For "Orders", the text is "Orders (" + the localized not-available message + ")" and the
		/// value is the prefix + "Orders".
		/// </summary>
		private static ListItem GeneratePseudoListItem(string value)
		{
			return new ListItem(
				value + " (" + Dravobex.ContentCentral.WebUI.Properties.Resources.exception_NotAnAvailableSelection + ")",
				PseudoListItemGuidPrefix + value);
		}
	}
}
