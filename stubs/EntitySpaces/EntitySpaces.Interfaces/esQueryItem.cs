// Stand-in for EntitySpaces.Interfaces: query items (columns, functions, expressions), comparisons and order-by items.
using System;
using System.Collections;
using System.Collections.Generic;

namespace EntitySpaces.Interfaces
{
	internal enum esQueryFunction
	{
		None,
		Max,
		Count,
		Sum,
		ToLower,
		Length,
		LTrim,
		Cast
	}

	/// <summary>
	/// A column of a query (or a function of one, or "a + b"). Comparing it gives an esComparison for
	/// Where and On; Ascending/Descending give order-by items; As names it in the select list.
	/// </summary>
	[Serializable]
	public class esQueryItem
	{
		internal readonly esDynamicQuery Query;

		internal readonly string ColumnName;

		internal readonly esSystemType DataType;

		internal esQueryFunction Function;

		internal esCastType CastType;

		/// <summary>The item a function applies to, or the left side of "+".</summary>
		internal esQueryItem Inner;

		/// <summary>Set for "Inner + Right": another item or a value.</summary>
		internal bool IsConcatenation;

		internal object Right;

		internal string Alias;

		public esQueryItem(esDynamicQuery query, string columnName, esSystemType datatype)
		{
			this.Query = query;
			this.ColumnName = columnName;
			this.DataType = datatype;
		}

		private esQueryItem(esQueryItem inner, esQueryFunction function)
		{
			this.Query = inner.Query;
			this.ColumnName = inner.ColumnName;
			this.DataType = inner.DataType;
			this.Inner = inner;
			this.Function = function;
		}

		/// <summary>The name the item has in the result: its alias, else its column name.</summary>
		public static implicit operator string(esQueryItem item)
		{
			return item.Alias ?? item.ColumnName;
		}

		/// <summary>The entity property that holds the column (its name in the metadata), else the column name.</summary>
		public string PropertyName
		{
			get
			{
				IMetadata meta = this.Query.Metadata;
				esColumnMetadata column = meta == null ? null : meta.Columns.FindByColumnName(this.ColumnName);
				return column == null ? this.ColumnName : column.PropertyName;
			}
		}

		public esQueryItem As(string alias)
		{
			esQueryItem item = (esQueryItem)this.MemberwiseClone();
			item.Alias = alias;
			return item;
		}

		public esQueryItem Cast(esCastType castType)
		{
			esQueryItem item = new esQueryItem(this, esQueryFunction.Cast);
			item.CastType = castType;
			return item;
		}

		public esQueryItem Max()
		{
			return new esQueryItem(this, esQueryFunction.Max);
		}

		public esQueryItem Count()
		{
			return new esQueryItem(this, esQueryFunction.Count);
		}

		public esQueryItem Sum()
		{
			return new esQueryItem(this, esQueryFunction.Sum);
		}

		public esQueryItem ToLower()
		{
			return new esQueryItem(this, esQueryFunction.ToLower);
		}

		public esQueryItem Length()
		{
			return new esQueryItem(this, esQueryFunction.Length);
		}

		public esQueryItem LTrim()
		{
			return new esQueryItem(this, esQueryFunction.LTrim);
		}

		public static esQueryItem operator +(esQueryItem item, object value)
		{
			esQueryItem result = new esQueryItem(item, esQueryFunction.None);
			result.IsConcatenation = true;
			result.Right = value;
			return result;
		}

		public esOrderByItem Ascending
		{
			get { return new esOrderByItem(this, esOrderByDirection.Ascending); }
		}

		public esOrderByItem Descending
		{
			get { return new esOrderByItem(this, esOrderByDirection.Descending); }
		}

		public esComparison Equal(object value)
		{
			return new esComparison(esComparisonOperator.Equal, this, value);
		}

		public esComparison NotEqual(object value)
		{
			return new esComparison(esComparisonOperator.NotEqual, this, value);
		}

		public esComparison GreaterThan(object value)
		{
			return new esComparison(esComparisonOperator.GreaterThan, this, value);
		}

		public esComparison GreaterThanOrEqual(object value)
		{
			return new esComparison(esComparisonOperator.GreaterThanOrEqual, this, value);
		}

		public esComparison LessThan(object value)
		{
			return new esComparison(esComparisonOperator.LessThan, this, value);
		}

		public esComparison LessThanOrEqual(object value)
		{
			return new esComparison(esComparisonOperator.LessThanOrEqual, this, value);
		}

		/// <summary>LIKE with the caller's pattern (% and _ are wildcards).</summary>
		public esComparison Like(object value)
		{
			return new esComparison(esComparisonOperator.Like, this, value);
		}

		/// <summary>The column holds the text anywhere (LIKE '%text%').</summary>
		public esComparison Contains(string value)
		{
			return new esComparison(esComparisonOperator.Like, this, "%" + value + "%");
		}

		public esComparison IsNull()
		{
			return new esComparison(esComparisonOperator.IsNull, this, null);
		}

		public esComparison IsNotNull()
		{
			return new esComparison(esComparisonOperator.IsNotNull, this, null);
		}

		/// <summary>Between two values, both included.</summary>
		public esComparison Between(object start, object end)
		{
			esComparison comparison = new esComparison(esComparisonOperator.Between, this, start);
			comparison.Value2 = end;
			return comparison;
		}

		/// <summary>IN the values (arrays and lists among them are spread out).</summary>
		public esComparison In(params object[] values)
		{
			return new esComparison(esComparisonOperator.In, this, Flatten(values));
		}

		/// <summary>IN the single column the subquery selects.</summary>
		public esComparison In(esDynamicQuery query)
		{
			return new esComparison(esComparisonOperator.In, this, query);
		}

		public esComparison NotIn(params object[] values)
		{
			return new esComparison(esComparisonOperator.NotIn, this, Flatten(values));
		}

		public esComparison NotIn(esDynamicQuery query)
		{
			return new esComparison(esComparisonOperator.NotIn, this, query);
		}

		private static List<object> Flatten(object[] values)
		{
			List<object> list = new List<object>();
			if (values == null)
				return list;
			foreach (object value in values)
			{
				IEnumerable many = value as IEnumerable;
				if (many != null && !(value is string) && !(value is byte[]))
				{
					foreach (object one in many)
						list.Add(one);
				}
				else
				{
					list.Add(value);
				}
			}
			return list;
		}

		/// <summary>Compares with a value (null gives IS NULL) or with another item.</summary>
		public static esComparison operator ==(esQueryItem item, object value)
		{
			return item.Equal(value);
		}

		public static esComparison operator !=(esQueryItem item, object value)
		{
			return item.NotEqual(value);
		}

		public static esComparison operator >(esQueryItem item, object value)
		{
			return item.GreaterThan(value);
		}

		public static esComparison operator <(esQueryItem item, object value)
		{
			return item.LessThan(value);
		}

		public static esComparison operator >=(esQueryItem item, object value)
		{
			return item.GreaterThanOrEqual(value);
		}

		public static esComparison operator <=(esQueryItem item, object value)
		{
			return item.LessThanOrEqual(value);
		}

		/// <summary>The item's name in the result (as the implicit string conversion).</summary>
		public override string ToString()
		{
			return this;
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	internal enum esComparisonOperator
	{
		Equal,
		NotEqual,
		GreaterThan,
		GreaterThanOrEqual,
		LessThan,
		LessThanOrEqual,
		Like,
		IsNull,
		IsNotNull,
		Between,
		In,
		NotIn,
		Exists,
		Group
	}

	/// <summary>A condition for Where or On; combine them with &amp; (or &amp;&amp;) and |.</summary>
	[Serializable]
	public class esComparison
	{
		internal readonly esComparisonOperator Operator;

		internal readonly esQueryItem Item;

		/// <summary>A value, another esQueryItem, an esDynamicQuery (subquery) or, for In/NotIn, a List of values.</summary>
		internal readonly object Value;

		internal object Value2;

		internal esConjunction Conjunction;

		internal List<esComparison> Children;

		internal esComparison(esComparisonOperator op, esQueryItem item, object value)
		{
			this.Operator = op;
			this.Item = item;
			this.Value = value;
		}

		internal static esComparison Group(esConjunction conjunction, object[] items)
		{
			esComparison group = new esComparison(esComparisonOperator.Group, null, null);
			group.Conjunction = conjunction;
			group.Children = new List<esComparison>();
			foreach (object item in items)
			{
				esComparison comparison = item as esComparison;
				if (comparison == null)
					throw new ArgumentException("And/Or take comparisons, not " + (item == null ? "null" : item.GetType().Name) + ".");
				group.Children.Add(comparison);
			}
			return group;
		}

		public static esComparison operator &(esComparison left, esComparison right)
		{
			return Group(esConjunction.And, new object[] { left, right });
		}

		public static esComparison operator |(esComparison left, esComparison right)
		{
			return Group(esConjunction.Or, new object[] { left, right });
		}

		/// <summary>Never true or false, so that &amp;&amp; and || always combine both sides.</summary>
		public static bool operator true(esComparison comparison)
		{
			return false;
		}

		public static bool operator false(esComparison comparison)
		{
			return false;
		}
	}

	[Serializable]
	public class esOrderByItem
	{
		internal readonly esQueryItem Item;

		internal readonly string ColumnName;

		internal readonly esOrderByDirection Direction;

		internal esOrderByItem(esQueryItem item, esOrderByDirection direction)
		{
			this.Item = item;
			this.Direction = direction;
		}

		internal esOrderByItem(string columnName, esOrderByDirection direction)
		{
			this.ColumnName = columnName;
			this.Direction = direction;
		}
	}
}
