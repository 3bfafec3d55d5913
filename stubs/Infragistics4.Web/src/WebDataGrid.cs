// Stand-in for Infragistics' data grid: a data-bound HTML table with keyed columns, template cells, paging and sorting by postback.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Infragistics.Web.UI.GridControls
{
	public class GridFieldCaption
	{
		public string Text { get; set; }

		public string CssClass { get; set; }
	}

	/// <summary>A column of the grid, found by its Key.</summary>
	public abstract class GridField
	{
		private readonly GridFieldCaption header = new GridFieldCaption();
		internal WebDataGrid Owner;

		public string Key { get; set; }

		[PersistenceMode(PersistenceMode.InnerProperty)]
		public GridFieldCaption Header
		{
			get { return header; }
		}

		public bool Hidden { get; set; }

		public string CssClass { get; set; }

		public Unit Width { get; set; }

		public int Index
		{
			get { return Owner == null ? -1 : Owner.Columns.IndexOf(this); }
		}

		/// <summary>Position among the columns that are shown.</summary>
		public int VisibleIndex
		{
			get
			{
				if (Owner == null || Hidden)
				{
					return -1;
				}
				int visible = 0;
				foreach (GridField column in Owner.Columns)
				{
					if (column == this)
					{
						return visible;
					}
					if (!column.Hidden)
					{
						visible++;
					}
				}
				return -1;
			}
		}
	}

	/// <summary>A column showing the data field named by its Key.</summary>
	public class BoundDataField : GridField
	{
		public BoundDataField()
		{
			HtmlEncode = true;
		}

		public string DataFormatString { get; set; }

		public bool HtmlEncode { get; set; }

		/// <summary>The type of the column's values.</summary>
		public Type Type { get; set; }
	}

	/// <summary>A column whose cells are made from ItemTemplate.</summary>
	public class TemplateDataField : GridField
	{
		[PersistenceMode(PersistenceMode.InnerProperty)]
		[TemplateContainer(typeof(GridRecordItem))]
		[Browsable(false)]
		public ITemplate ItemTemplate { get; set; }
	}

	public class GridFieldCollection : List<GridField>
	{
		private readonly WebDataGrid owner;

		internal GridFieldCollection(WebDataGrid owner)
		{
			this.owner = owner;
		}

		public new void Add(GridField field)
		{
			field.Owner = owner;
			base.Add(field);
		}

		public GridField FromKey(string key)
		{
			return Find(f => f.Key == key);
		}
	}

	/// <summary>A cell whose controls can be searched.</summary>
	public class ControlDataItem : Control, INamingContainer
	{
	}

	/// <summary>A cell of a row: the value of its column, as text, and any template controls.</summary>
	public class GridRecordItem : ControlDataItem
	{
		internal GridRecordItem(GridField column, object value, string text)
		{
			Column = column;
			Value = value;
			Text = text;
		}

		internal GridField Column { get; private set; }

		public object Value { get; set; }

		public string Text { get; set; }
	}

	public class GridRecordItemCollection : List<GridRecordItem>
	{
		public GridRecordItem FindItemByKey(string key)
		{
			return Find(i => i.Column.Key == key);
		}
	}

	/// <summary>Identifies a row by its index and data key.</summary>
	public class IDPair
	{
		internal IDPair(int index)
		{
			Index = index;
		}

		internal int Index { get; private set; }
	}

	public class GridRecord
	{
		private readonly GridRecordItemCollection items = new GridRecordItemCollection();

		internal GridRecord(int index, object[] dataKey)
		{
			Index = index;
			DataKey = dataKey;
		}

		public int Index { get; private set; }

		/// <summary>The values of the grid's DataKeyFields for this row.</summary>
		public object[] DataKey { get; private set; }

		public GridRecordItemCollection Items
		{
			get { return items; }
		}
	}

	public class GridRecordCollection : List<GridRecord>
	{
		public GridRecord FromIDPair(IDPair pair)
		{
			if (pair == null)
			{
				return null;
			}
			return pair.Index >= 0 && pair.Index < Count ? this[pair.Index] : null;
		}
	}

	public enum PagerMode
	{
		Numeric,
		NextPrevious,
		NextPreviousFirstLast,
		NumericFirstLast
	}

	public class Paging
	{
		private readonly StateBag state;

		internal Paging(StateBag state)
		{
			this.state = state;
		}

		public bool Enabled
		{
			get { return (bool?)state["Paging.Enabled"] ?? false; }
			set { state["Paging.Enabled"] = value; }
		}

		public int PageIndex
		{
			get { return (int?)state["Paging.PageIndex"] ?? 0; }
			set { state["Paging.PageIndex"] = value; }
		}

		public int PageSize
		{
			get { return (int?)state["Paging.PageSize"] ?? 10; }
			set { state["Paging.PageSize"] = value; }
		}

		public PagerMode PagerMode
		{
			get { return (PagerMode?)state["Paging.PagerMode"] ?? PagerMode.Numeric; }
			set { state["Paging.PagerMode"] = value; }
		}
	}

	public class SortedColumnInfo
	{
		public SortedColumnInfo(string columnKey, SortDirection sortDirection)
		{
			ColumnKey = columnKey;
			SortDirection = sortDirection;
		}

		public string ColumnKey { get; private set; }

		public SortDirection SortDirection { get; private set; }
	}

	public class SortedColumnInfoCollection : List<SortedColumnInfo>
	{
		public void Add(string columnKey, SortDirection direction)
		{
			RemoveAll(s => s.ColumnKey == columnKey);
			Add(new SortedColumnInfo(columnKey, direction));
		}
	}

	public class Sorting
	{
		private readonly SortedColumnInfoCollection sortedColumns = new SortedColumnInfoCollection();

		public SortedColumnInfoCollection SortedColumns
		{
			get { return sortedColumns; }
		}
	}

	public enum DateTimeFilterRules
	{
		All, Equals, Before, After, Tomorrow, Today, Yesterday, NextWeek, ThisWeek, LastWeek, NextMonth, ThisMonth, LastMonth,
		NextQuarter, ThisQuarter, LastQuarter, NextYear, ThisYear, LastYear, YearToDate, IsNull, IsNotNull, DoesNotEqual
	}

	public enum NumericFilterRules
	{
		All, Equals, DoesNotEqual, GreaterThan, GreaterThanOrEqualTo, LessThan, LessThanOrEqualTo, IsNull, IsNotNull
	}

	public enum TextFilterRules
	{
		All, Equals, DoesNotEqual, BeginsWith, EndsWith, Contains, DoesNotContain, IsNull, IsNotNull
	}

	/// <summary>The condition of a column filter.</summary>
	public abstract class FilteringNode
	{
	}

	public class RuleDateNode : FilteringNode
	{
		public DateTimeFilterRules Rule { get; set; }

		public DateTime Value { get; set; }
	}

	public class RuleNumberNode : FilteringNode
	{
		public NumericFilterRules Rule { get; set; }

		public double Value { get; set; }
	}

	public class RuleTextNode : FilteringNode
	{
		public TextFilterRules Rule { get; set; }

		public string Value { get; set; }
	}

	public class ColumnFilter
	{
		public ColumnFilter(WebDataGrid grid)
		{
		}

		public string ColumnKey { get; set; }

		public FilteringNode Condition { get; set; }
	}

	public class ColumnFilters : List<ColumnFilter>
	{
		/// <summary>The filter of the column, or null.</summary>
		public ColumnFilter this[string columnKey]
		{
			get { return Find(f => f.ColumnKey == columnKey); }
		}
	}

	public class ColumnFilteringSetting
	{
		public ColumnFilteringSetting(WebDataGrid grid, string columnKey)
		{
			ColumnKey = columnKey;
			Enabled = true;
		}

		internal string ColumnKey { get; private set; }

		public bool Enabled { get; set; }
	}

	/// <summary>
	/// This stub only stores the column filters and settings in lists. PerformDataBinding never
	/// filters the bound rows by them, whereas the Infragistics grid filters its rows by each
	/// column's condition.
	/// </summary>
	public class Filtering
	{
		private readonly ColumnFilters columnFilters = new ColumnFilters();
		private readonly List<ColumnFilteringSetting> columnSettings = new List<ColumnFilteringSetting>();

		public ColumnFilters ColumnFilters
		{
			get { return columnFilters; }
		}

		public List<ColumnFilteringSetting> ColumnSettings
		{
			get { return columnSettings; }
		}
	}

	public class GridBehaviors
	{
		internal GridBehaviors(StateBag state)
		{
			Paging = new Paging(state);
			Sorting = new Sorting();
			Filtering = new Filtering();
		}

		public Paging Paging { get; private set; }

		public Sorting Sorting { get; private set; }

		public Filtering Filtering { get; private set; }
	}

	public class RowEventArgs : EventArgs
	{
		public RowEventArgs(GridRecord row)
		{
			Row = row;
		}

		public GridRecord Row { get; private set; }
	}

	public class PagingEventArgs : EventArgs
	{
	}

	public class SortingEventArgs : EventArgs
	{
	}

	public class ColumnMovingEventArgs : EventArgs
	{
		public ColumnMovingEventArgs(GridField column, int previousVisibleIndex)
		{
			Column = column;
			PreviousVisibleIndex = previousVisibleIndex;
		}

		public GridField Column { get; private set; }

		public int PreviousVisibleIndex { get; private set; }
	}

	public class FilteredEventArgs : EventArgs
	{
	}

	/// <summary>Lets the page hand the grid its data: set Cancel and DataSource, and TotalRowCount when the data is one page of more.</summary>
	public class DataBindingEventArgs : EventArgs
	{
		public DataBindingEventArgs()
		{
			SelectArguments = new DataSourceSelectArguments();
		}

		public bool Cancel { get; set; }

		public object DataSource { get; set; }

		public DataSourceSelectArguments SelectArguments { get; private set; }
	}

	public class RowUpdatingEventArgs : EventArgs
	{
		public RowUpdatingEventArgs(IDPair rowID, Hashtable oldValues, Hashtable values)
		{
			RowID = rowID;
			OldValues = oldValues;
			Values = values;
		}

		public IDPair RowID { get; private set; }

		public Hashtable OldValues { get; private set; }

		public Hashtable Values { get; private set; }
	}

	public class RowAddingEventArgs : EventArgs
	{
		public RowAddingEventArgs(Hashtable values)
		{
			Values = values;
		}

		public Hashtable Values { get; private set; }
	}

	[ParseChildren(true)]
	[PersistChildren(false)]
	public class WebDataGrid : DataBoundControl, INamingContainer, IPostBackEventHandler
	{
		private readonly GridFieldCollection columns;
		private readonly GridRecordCollection rows = new GridRecordCollection();
		private GridBehaviors behaviors;
		private int totalRowCount = -1;
		private Control emptyRows;

		public event EventHandler<RowEventArgs> InitializeRow;
		public event EventHandler<DataBindingEventArgs> CustomDataBinding;
		public event EventHandler<PagingEventArgs> PageIndexChanged;
		public event EventHandler<SortingEventArgs> ColumnSorted;
		// Raised by the client-side column moving, filtering and editing of the vendor's grid, which this stand-in does not draw.
		public event EventHandler<ColumnMovingEventArgs> ColumnMoved;
		public event EventHandler<FilteredEventArgs> DataFiltered;
		public event EventHandler<RowUpdatingEventArgs> RowUpdating;
		public event EventHandler<RowAddingEventArgs> RowAdding;

		public WebDataGrid()
		{
			columns = new GridFieldCollection(this);
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public GridFieldCollection Columns
		{
			get { return columns; }
		}

		public GridRecordCollection Rows
		{
			get { return rows; }
		}

		public GridBehaviors Behaviors
		{
			get { return behaviors ?? (behaviors = new GridBehaviors(ViewState)); }
		}

		/// <summary>Comma-separated names of the data fields that make up each row's DataKey.</summary>
		public string DataKeyFields
		{
			get { return (string)ViewState["DataKeyFields"] ?? String.Empty; }
			set { ViewState["DataKeyFields"] = value; }
		}

		public Unit DefaultColumnWidth
		{
			get { return (Unit?)ViewState["DefaultColumnWidth"] ?? Unit.Empty; }
			set { ViewState["DefaultColumnWidth"] = value; }
		}

		[PersistenceMode(PersistenceMode.InnerProperty)]
		[Browsable(false)]
		public ITemplate EmptyRowsTemplate { get; set; }

		protected override HtmlTextWriterTag TagKey
		{
			get { return HtmlTextWriterTag.Div; }
		}

		public void ClearDataSource()
		{
			DataSource = null;
			rows.Clear();
			Controls.Clear();
			totalRowCount = -1;
		}

		protected override void LoadViewState(object savedState)
		{
			Pair state = savedState as Pair;
			base.LoadViewState(state == null ? savedState : state.First);
			if (state != null)
			{
				Behaviors.Sorting.SortedColumns.Clear();
				foreach (Pair sorted in (ArrayList)state.Second)
				{
					Behaviors.Sorting.SortedColumns.Add((string)sorted.First, (SortDirection)sorted.Second);
				}
			}
		}

		protected override object SaveViewState()
		{
			ArrayList sorted = new ArrayList();
			foreach (SortedColumnInfo info in Behaviors.Sorting.SortedColumns)
			{
				sorted.Add(new Pair(info.ColumnKey, info.SortDirection));
			}
			return new Pair(base.SaveViewState(), sorted);
		}

		protected override void PerformSelect()
		{
			DataBindingEventArgs args = new DataBindingEventArgs();
			CustomDataBinding?.Invoke(this, args);
			if (!args.Cancel)
			{
				totalRowCount = -1;
				base.PerformSelect();
				return;
			}
			OnDataBinding(EventArgs.Empty);
			totalRowCount = args.SelectArguments.TotalRowCount;
			PerformDataBinding(ToEnumerable(args.DataSource));
			RequiresDataBinding = false;
			MarkAsDataBound();
			OnDataBound(EventArgs.Empty);
		}

		/// <summary>The rows of a DataTable, DataView, DataSet's first table, list source or sequence.</summary>
		internal static IEnumerable ToEnumerable(object data)
		{
			DataSet set = data as DataSet;
			if (set != null)
			{
				data = set.Tables.Count > 0 ? set.Tables[0] : null;
			}
			IListSource source = data as IListSource;
			if (source != null)
			{
				return source.GetList();
			}
			return data as IEnumerable ?? new object[0];
		}

		protected override void PerformDataBinding(IEnumerable data)
		{
			base.PerformDataBinding(data);
			rows.Clear();
			Controls.Clear();
			emptyRows = null;
			if (data == null)
			{
				return;
			}
			DataView view = data as DataView;
			if (view != null && Behaviors.Sorting.SortedColumns.Count > 0)
			{
				List<string> sort = new List<string>();
				foreach (SortedColumnInfo info in Behaviors.Sorting.SortedColumns)
				{
					if (view.Table.Columns.Contains(info.ColumnKey))
					{
						sort.Add("[" + info.ColumnKey + "]" + (info.SortDirection == SortDirection.Descending ? " DESC" : " ASC"));
					}
				}
				view = new DataView(view.Table, view.RowFilter, String.Join(", ", sort.ToArray()), view.RowStateFilter);
				data = view;
			}
			List<object> all = new List<object>();
			foreach (object item in data)
			{
				all.Add(item);
			}
			Paging paging = Behaviors.Paging;
			IEnumerable<object> shown = all;
			if (paging.Enabled && totalRowCount < 0)
			{
				int pages = Math.Max(1, (all.Count + paging.PageSize - 1) / paging.PageSize);
				if (paging.PageIndex >= pages)
				{
					paging.PageIndex = pages - 1;
				}
				shown = all.GetRange(paging.PageIndex * paging.PageSize, Math.Min(paging.PageSize, all.Count - paging.PageIndex * paging.PageSize));
			}
			string[] keyFields = DataKeyFields.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (object item in shown)
			{
				object[] key = new object[keyFields.Length];
				for (int k = 0; k < keyFields.Length; k++)
				{
					key[k] = DataBinder.GetPropertyValue(item, keyFields[k].Trim());
				}
				GridRecord record = new GridRecord(rows.Count, key);
				foreach (GridField field in columns)
				{
					object value = null;
					string text = String.Empty;
					BoundDataField bound = field as BoundDataField;
					if (bound != null && !String.IsNullOrEmpty(bound.Key) && HasField(item, bound.Key))
					{
						value = DataBinder.GetPropertyValue(item, bound.Key);
						text = FormatValue(bound, value);
					}
					GridRecordItem cell = new GridRecordItem(field, value, text);
					TemplateDataField template = field as TemplateDataField;
					if (template != null && template.ItemTemplate != null)
					{
						template.ItemTemplate.InstantiateIn(cell);
					}
					Controls.Add(cell);
					record.Items.Add(cell);
				}
				rows.Add(record);
				InitializeRow?.Invoke(this, new RowEventArgs(record));
			}
			if (rows.Count == 0 && EmptyRowsTemplate != null)
			{
				emptyRows = new ControlDataItem();
				EmptyRowsTemplate.InstantiateIn(emptyRows);
				Controls.Add(emptyRows);
			}
			if (totalRowCount < 0)
			{
				totalRowCount = all.Count;
			}
		}

		private static bool HasField(object item, string name)
		{
			DataRowView row = item as DataRowView;
			if (row != null)
			{
				return row.Row.Table.Columns.Contains(name);
			}
			return TypeDescriptor.GetProperties(item).Find(name, true) != null;
		}

		/// <summary>The text a bound cell shows: the value through DataFormatString, HTML-encoded unless HtmlEncode is off.</summary>
		private static string FormatValue(BoundDataField field, object value)
		{
			if (value == null || value is DBNull)
			{
				return String.Empty;
			}
			string text = String.IsNullOrEmpty(field.DataFormatString)
				? Convert.ToString(value, CultureInfo.CurrentCulture)
				: String.Format(CultureInfo.CurrentCulture, field.DataFormatString, value);
			return field.HtmlEncode ? HttpUtility.HtmlEncode(text) : text;
		}

		void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
		{
			// "page:<n>" turns to a page, "sort:<key>" sorts by a column (ascending first, then toggling).
			if (eventArgument == null)
			{
				return;
			}
			if (eventArgument.StartsWith("page:", StringComparison.Ordinal))
			{
				Behaviors.Paging.PageIndex = Int32.Parse(eventArgument.Substring(5), CultureInfo.InvariantCulture);
				RequiresDataBinding = true;
				PageIndexChanged?.Invoke(this, new PagingEventArgs());
			}
			else if (eventArgument.StartsWith("sort:", StringComparison.Ordinal))
			{
				string key = eventArgument.Substring(5);
				SortedColumnInfo current = Behaviors.Sorting.SortedColumns.Find(s => s.ColumnKey == key);
				SortDirection direction = current != null && current.SortDirection == SortDirection.Ascending ? SortDirection.Descending : SortDirection.Ascending;
				Behaviors.Sorting.SortedColumns.Clear();
				Behaviors.Sorting.SortedColumns.Add(key, direction);
				RequiresDataBinding = true;
				ColumnSorted?.Invoke(this, new SortingEventArgs());
			}
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "igg_Table");
			writer.RenderBeginTag(HtmlTextWriterTag.Table);
			writer.RenderBeginTag(HtmlTextWriterTag.Thead);
			writer.RenderBeginTag(HtmlTextWriterTag.Tr);
			foreach (GridField field in columns)
			{
				if (field.Hidden)
				{
					continue;
				}
				if (!String.IsNullOrEmpty(field.Header.CssClass))
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Class, field.Header.CssClass);
				}
				AddWidth(writer, field);
				writer.RenderBeginTag(HtmlTextWriterTag.Th);
				if (field is BoundDataField && Page != null)
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, "sort:" + field.Key));
					writer.RenderBeginTag(HtmlTextWriterTag.A);
					writer.WriteEncodedText(field.Header.Text ?? field.Key ?? String.Empty);
					writer.RenderEndTag();
				}
				else
				{
					writer.WriteEncodedText(field.Header.Text ?? String.Empty);
				}
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			writer.RenderEndTag();
			writer.RenderBeginTag(HtmlTextWriterTag.Tbody);
			foreach (GridRecord record in rows)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Class, record.Index % 2 == 0 ? "igg_Item" : "igg_Item igg_Alt");
				writer.RenderBeginTag(HtmlTextWriterTag.Tr);
				foreach (GridRecordItem cell in record.Items)
				{
					if (cell.Column.Hidden)
					{
						continue;
					}
					if (!String.IsNullOrEmpty(cell.Column.CssClass))
					{
						writer.AddAttribute(HtmlTextWriterAttribute.Class, cell.Column.CssClass);
					}
					AddWidth(writer, cell.Column);
					writer.RenderBeginTag(HtmlTextWriterTag.Td);
					// Bound text is already encoded (or left as markup when HtmlEncode is off).
					writer.Write(cell.Text);
					cell.RenderControl(writer);
					writer.RenderEndTag();
				}
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			writer.RenderEndTag();
			if (emptyRows != null)
			{
				emptyRows.RenderControl(writer);
			}
			RenderPager(writer);
		}

		private void AddWidth(HtmlTextWriter writer, GridField field)
		{
			Unit width = field.Width.IsEmpty ? DefaultColumnWidth : field.Width;
			if (!width.IsEmpty)
			{
				writer.AddStyleAttribute(HtmlTextWriterStyle.Width, width.ToString(CultureInfo.InvariantCulture));
			}
		}

		private void RenderPager(HtmlTextWriter writer)
		{
			Paging paging = Behaviors.Paging;
			int pages = (Math.Max(totalRowCount, 0) + paging.PageSize - 1) / paging.PageSize;
			if (!paging.Enabled || pages <= 1 || Page == null)
			{
				return;
			}
			writer.AddAttribute(HtmlTextWriterAttribute.Class, "igg_Pager");
			writer.RenderBeginTag(HtmlTextWriterTag.Div);
			int current = paging.PageIndex;
			bool numeric = paging.PagerMode == PagerMode.Numeric || paging.PagerMode == PagerMode.NumericFirstLast;
			bool firstLast = paging.PagerMode == PagerMode.NextPreviousFirstLast || paging.PagerMode == PagerMode.NumericFirstLast;
			if (firstLast)
			{
				RenderPageLink(writer, "<<", 0, current != 0);
			}
			if (numeric)
			{
				for (int i = 0; i < pages; i++)
				{
					RenderPageLink(writer, (i + 1).ToString(CultureInfo.CurrentCulture), i, i != current);
				}
			}
			else
			{
				RenderPageLink(writer, "<", current - 1, current > 0);
				RenderPageLink(writer, ">", current + 1, current < pages - 1);
			}
			if (firstLast)
			{
				RenderPageLink(writer, ">>", pages - 1, current != pages - 1);
			}
			writer.RenderEndTag();
		}

		private void RenderPageLink(HtmlTextWriter writer, string text, int page, bool enabled)
		{
			if (enabled)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Href, Page.ClientScript.GetPostBackClientHyperlink(this, "page:" + page.ToString(CultureInfo.InvariantCulture)));
			}
			writer.RenderBeginTag(enabled ? HtmlTextWriterTag.A : HtmlTextWriterTag.Span);
			writer.WriteEncodedText(text);
			writer.RenderEndTag();
			writer.Write(" ");
		}
	}
}
