// Stand-in for EntitySpaces.Interfaces: the dynamic query the generated XQuery classes build; the provider turns it into SQL.
using System;
using System.Collections.Generic;
using System.Data;

namespace EntitySpaces.Interfaces
{
	/// <summary>
	/// A SELECT built from query items: Select, Where (with And/Or, parentheses and subqueries), joins,
	/// GroupBy, OrderBy, Top, Distinct, CountAll, paging and a derived table (From(...).As(...)).
	/// Load runs it and hands the rows to OnLoadDelegate.
	/// </summary>
	[Serializable]
	public abstract class esDynamicQuery
	{
		public delegate bool QueryLoadedDelegate(DataTable table);

		private readonly esDynamicQueryProperties properties;

		internal readonly List<object> selectItems = new List<object>();

		internal readonly List<esWhereEntry> whereItems = new List<esWhereEntry>();

		internal readonly List<esJoinItem> joinItems = new List<esJoinItem>();

		internal readonly List<esQueryItem> groupByItems = new List<esQueryItem>();

		internal readonly List<esOrderByItem> orderByItems = new List<esOrderByItem>();

		internal esDynamicQuery fromQuery;

		internal string fromAlias;

		protected esDynamicQuery()
		{
			this.properties = new esDynamicQueryProperties();
		}

		/// <summary>Called by Load with the rows read; its result is Load's result.</summary>
		public QueryLoadedDelegate OnLoadDelegate { get; set; }

		public esDynamicQueryProperties es
		{
			get { return this.properties; }
		}

		/// <summary>The table the query reads (overridden by each generated query).</summary>
		protected virtual IMetadata Meta
		{
			get { return null; }
		}

		internal IMetadata Metadata
		{
			get { return this.Meta; }
		}

		/// <summary>The table or view the query reads, from the connection's metadata map.</summary>
		internal string Source
		{
			get
			{
				IMetadata meta = this.Meta;
				if (meta == null)
					return null;
				return meta.GetProviderMetadata(this.properties.Connection.ProviderMetadataKey).Source;
			}
		}

		/// <summary>Adds columns, computed items or a whole query (all its columns) to the select list.</summary>
		public esDynamicQuery Select(params object[] items)
		{
			foreach (object item in items)
			{
				if (item is esQueryItem || item is esDynamicQuery)
					this.selectItems.Add(item);
				else
					throw new ArgumentException("Select takes query items or a query, not " + (item == null ? "null" : item.GetType().Name) + ".");
			}
			return this;
		}

		/// <summary>Adds conditions (or parentheses), each joined to the one before by es.DefaultConjunction as it is now.</summary>
		public esDynamicQuery Where(params object[] items)
		{
			foreach (object item in items)
			{
				if (item is esComparison || item is esWhereItem)
					this.whereItems.Add(new esWhereEntry(this.properties.DefaultConjunction, item));
				else
					throw new ArgumentException("Where takes comparisons or parentheses, not " + (item == null ? "null" : item.GetType().Name) + ".");
			}
			return this;
		}

		/// <summary>All the comparisons joined by AND, as one parenthesised condition.</summary>
		public esComparison And(params object[] items)
		{
			return esComparison.Group(esConjunction.And, items);
		}

		/// <summary>All the comparisons joined by OR, as one parenthesised condition.</summary>
		public esComparison Or(params object[] items)
		{
			return esComparison.Group(esConjunction.Or, items);
		}

		public esWhereItem esParenthesisOpen()
		{
			return new esWhereItem(esParenthesis.Open);
		}

		public esWhereItem esParenthesisClose()
		{
			return new esWhereItem(esParenthesis.Close);
		}

		/// <summary>EXISTS (subquery).</summary>
		public esComparison Exists(esDynamicQuery query)
		{
			return new esComparison(esComparisonOperator.Exists, null, query);
		}

		public esJoinItem InnerJoin(esDynamicQuery query)
		{
			return this.Join("INNER JOIN", query);
		}

		public esJoinItem LeftJoin(esDynamicQuery query)
		{
			return this.Join("LEFT JOIN", query);
		}

		private esJoinItem Join(string joinType, esDynamicQuery query)
		{
			esJoinItem join = new esJoinItem(this, joinType, query);
			this.joinItems.Add(join);
			return join;
		}

		/// <summary>Reads from the subquery's rows instead of the table; name them with As.</summary>
		public esFromItem From(esDynamicQuery query)
		{
			this.fromQuery = query;
			return new esFromItem(this);
		}

		public esDynamicQuery GroupBy(params esQueryItem[] items)
		{
			this.groupByItems.AddRange(items);
			return this;
		}

		public esDynamicQuery OrderBy(params esOrderByItem[] items)
		{
			this.orderByItems.AddRange(items);
			return this;
		}

		public esDynamicQuery OrderBy(esQueryItem item, esOrderByDirection direction)
		{
			this.orderByItems.Add(new esOrderByItem(item, direction));
			return this;
		}

		/// <summary>Orders by a column of the result named as it stands (e.g. an alias of the derived table).</summary>
		public esDynamicQuery OrderBy(string columnName, esOrderByDirection direction)
		{
			this.orderByItems.Add(new esOrderByItem(columnName, direction));
			return this;
		}

		/// <summary>Runs the query; OnLoadDelegate gets the rows and gives the result (without one: whether any row came back).</summary>
		public virtual bool Load()
		{
			esDataRequest request = this.CreateRequest();
			DataTable table = esProviderFactory.GetDataProvider(request.Connection).FillDataTable(request);
			QueryLoadedDelegate onLoad = this.OnLoadDelegate;
			if (onLoad != null)
				return onLoad(table);
			return table.Rows.Count > 0;
		}

		/// <summary>Runs the query and returns the first column of the first row (the count, with es.CountAll).</summary>
		public virtual object ExecuteScalar()
		{
			esDataRequest request = this.CreateRequest();
			return esProviderFactory.GetDataProvider(request.Connection).ExecuteScalar(request);
		}

		private esDataRequest CreateRequest()
		{
			esDataRequest request = new esDataRequest();
			request.Connection = this.properties.Connection.Element;
			request.DynamicQuery = this;
			return request;
		}
	}

	/// <summary>The query's options (query.es).</summary>
	[Serializable]
	public class esDynamicQueryProperties
	{
		private esConnection connection;

		internal esDynamicQueryProperties()
		{
			this.DefaultConjunction = esConjunction.And;
		}

		public esConnection Connection
		{
			get
			{
				if (this.connection == null)
					this.connection = new esConnection();
				return this.connection;
			}
			set { this.connection = value; }
		}

		/// <summary>The table's alias in the SQL ("[d]" and "d" both give [d]).</summary>
		public string JoinAlias { get; set; }

		/// <summary>Joins each condition added by Where to the one before it.</summary>
		public esConjunction DefaultConjunction { get; set; }

		/// <summary>At most this many rows, when set above zero.</summary>
		public int Top { get; set; }

		public bool Distinct { get; set; }

		/// <summary>Returns COUNT(*) of the rows instead of the rows.</summary>
		public bool CountAll { get; set; }

		/// <summary>With PageSize: returns only this page (1-based) of the ordered rows.</summary>
		public int? PageNumber { get; set; }

		public int? PageSize { get; set; }
	}

	[Serializable]
	internal sealed class esWhereEntry
	{
		internal readonly esConjunction Conjunction;

		internal readonly object Item;

		internal esWhereEntry(esConjunction conjunction, object item)
		{
			this.Conjunction = conjunction;
			this.Item = item;
		}
	}

	/// <summary>A parenthesis in a where list.</summary>
	[Serializable]
	public class esWhereItem
	{
		internal readonly esParenthesis Parenthesis;

		public esWhereItem(esParenthesis parenthesis)
		{
			this.Parenthesis = parenthesis;
		}
	}

	/// <summary>A joined query waiting for its ON conditions.</summary>
	[Serializable]
	public class esJoinItem
	{
		internal readonly esDynamicQuery Parent;

		internal readonly string JoinType;

		internal readonly esDynamicQuery Query;

		internal readonly List<esComparison> Conditions = new List<esComparison>();

		internal esJoinItem(esDynamicQuery parent, string joinType, esDynamicQuery query)
		{
			this.Parent = parent;
			this.JoinType = joinType;
			this.Query = query;
		}

		/// <summary>The join conditions, joined by AND.</summary>
		public esDynamicQuery On(params object[] items)
		{
			foreach (object item in items)
			{
				esComparison comparison = item as esComparison;
				if (comparison == null)
					throw new ArgumentException("On takes comparisons, not " + (item == null ? "null" : item.GetType().Name) + ".");
				this.Conditions.Add(comparison);
			}
			return this.Parent;
		}
	}

	/// <summary>A derived table waiting for its alias.</summary>
	[Serializable]
	public class esFromItem
	{
		private readonly esDynamicQuery query;

		internal esFromItem(esDynamicQuery query)
		{
			this.query = query;
		}

		public esDynamicQuery As(string alias)
		{
			this.query.fromAlias = alias;
			return this.query;
		}
	}
}
