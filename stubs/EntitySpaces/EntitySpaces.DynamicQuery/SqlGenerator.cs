// Stand-in for EntitySpaces.DynamicQuery: every piece of SQL text the stand-in makes (T-SQL), with all values as parameters.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using EntitySpaces.Interfaces;

namespace EntitySpaces.DynamicQuery.Sql
{
	/// <summary>
	/// Writes the T-SQL for dynamic queries, LoadAll and the INSERT/UPDATE/DELETE of a row. Values go
	/// into the given esParameters as @p1, @p2...; only table, column and alias names are written into
	/// the text, in brackets.
	/// </summary>
	public static class SqlGenerator
	{
		/// <summary>The SELECT of a dynamic query.</summary>
		public static string Select(esDynamicQuery query, esParameters parameters)
		{
			return new Writer(parameters).Select(query, false);
		}

		/// <summary>Every row of a table.</summary>
		public static string SelectAll(esProviderSpecificMetadata map)
		{
			return "SELECT * FROM " + Name(map.Source);
		}

		/// <summary>
		/// The INSERT of an added row. Columns that are null and have a default, identity and computed
		/// columns are left to the database and listed in readBack; the OUTPUT clause returns them.
		/// </summary>
		public static string Insert(esColumnMetadataCollection columns, esProviderSpecificMetadata map, DataRow row, esParameters parameters, List<string> readBack)
		{
			Writer writer = new Writer(parameters);
			List<string> names = new List<string>();
			List<string> values = new List<string>();
			foreach (esColumnMetadata column in columns)
			{
				if (column.IsAutoIncrement || column.IsComputed)
				{
					readBack.Add(column.Name);
					continue;
				}
				object value = row.Table.Columns.Contains(column.Name) ? row[column.Name] : DBNull.Value;
				if (value == DBNull.Value)
				{
					if (column.HasDefault)
						readBack.Add(column.Name);
					continue;
				}
				names.Add(Name(column.Name));
				values.Add(writer.Parameter(value, column, map));
			}

			StringBuilder sql = new StringBuilder("INSERT INTO ").Append(Name(Destination(map)));
			if (names.Count > 0)
				sql.Append(" (").Append(string.Join(", ", names)).Append(")");
			if (readBack.Count > 0)
			{
				List<string> inserted = new List<string>();
				foreach (string name in readBack)
					inserted.Add("INSERTED." + Name(name));
				sql.Append(" OUTPUT ").Append(string.Join(", ", inserted));
			}
			if (names.Count > 0)
				sql.Append(" VALUES (").Append(string.Join(", ", values)).Append(")");
			else
				sql.Append(" DEFAULT VALUES");
			return sql.ToString();
		}

		/// <summary>The UPDATE of the columns of a modified row that differ from the loaded values; null when none do.</summary>
		public static string Update(esColumnMetadataCollection columns, esProviderSpecificMetadata map, DataRow row, esParameters parameters)
		{
			Writer writer = new Writer(parameters);
			List<string> sets = new List<string>();
			foreach (esColumnMetadata column in columns)
			{
				if (column.IsAutoIncrement || column.IsComputed || !row.Table.Columns.Contains(column.Name))
					continue;
				object current = row[column.Name, DataRowVersion.Current];
				if (SameValue(row[column.Name, DataRowVersion.Original], current))
					continue;
				sets.Add(Name(column.Name) + " = " + writer.Parameter(current, column, map));
			}
			if (sets.Count == 0)
				return null;
			return "UPDATE " + Name(Destination(map)) + " SET " + string.Join(", ", sets) + " WHERE " + writer.KeyCondition(columns, map, row);
		}

		/// <summary>The DELETE of a deleted row, by its loaded primary key.</summary>
		public static string Delete(esColumnMetadataCollection columns, esProviderSpecificMetadata map, DataRow row, esParameters parameters)
		{
			return "DELETE FROM " + Name(Destination(map)) + " WHERE " + new Writer(parameters).KeyCondition(columns, map, row);
		}

		private static string Destination(esProviderSpecificMetadata map)
		{
			return string.IsNullOrEmpty(map.Destination) ? map.Source : map.Destination;
		}

		/// <summary>A bracketed name: "[u]", "u" and " u " all give [u].</summary>
		private static string Name(string name)
		{
			string bare = name.Trim();
			if (bare.StartsWith("[") && bare.EndsWith("]"))
				bare = bare.Substring(1, bare.Length - 2);
			return "[" + bare.Replace("]", "]]") + "]";
		}

		private static bool SameValue(object a, object b)
		{
			byte[] bytesA = a as byte[];
			byte[] bytesB = b as byte[];
			if (bytesA != null && bytesB != null)
			{
				if (bytesA.Length != bytesB.Length)
					return false;
				for (int i = 0; i < bytesA.Length; i++)
				{
					if (bytesA[i] != bytesB[i])
						return false;
				}
				return true;
			}
			return object.Equals(a, b);
		}

		private static DbType? DbTypeOf(string nativeType)
		{
			switch (nativeType)
			{
				case "uniqueidentifier": return DbType.Guid;
				case "nvarchar": case "nchar": case "ntext": return DbType.String;
				case "varchar": case "char": case "text": return DbType.AnsiString;
				case "bit": return DbType.Boolean;
				case "tinyint": return DbType.Byte;
				case "smallint": return DbType.Int16;
				case "int": return DbType.Int32;
				case "bigint": return DbType.Int64;
				case "decimal": case "numeric": case "money": return DbType.Decimal;
				case "float": return DbType.Double;
				case "datetime": case "smalldatetime": return DbType.DateTime;
				case "datetime2": return DbType.DateTime2;
				case "varbinary": case "binary": case "image": return DbType.Binary;
				case "xml": return DbType.Xml;
				default: return null;
			}
		}

		private static DbType? DbTypeOf(esSystemType type)
		{
			switch (type)
			{
				case esSystemType.Boolean: return DbType.Boolean;
				case esSystemType.Byte: return DbType.Byte;
				case esSystemType.ByteArray: return DbType.Binary;
				case esSystemType.DateTime: return DbType.DateTime;
				case esSystemType.Decimal: return DbType.Decimal;
				case esSystemType.Double: return DbType.Double;
				case esSystemType.Guid: return DbType.Guid;
				case esSystemType.Int16: return DbType.Int16;
				case esSystemType.Int32: return DbType.Int32;
				case esSystemType.Int64: return DbType.Int64;
				case esSystemType.String: return DbType.String;
				default: return null;
			}
		}

		/// <summary>Writes one statement, numbering its parameters.</summary>
		private sealed class Writer
		{
			private readonly esParameters parameters;

			private int next;

			internal Writer(esParameters parameters)
			{
				this.parameters = parameters;
				this.next = parameters.Count;
			}

			internal string Parameter(object value)
			{
				string name = "p" + (++this.next);
				this.parameters.Add(name, value ?? DBNull.Value);
				return "@" + name;
			}

			/// <summary>A parameter typed as the column (so that a NULL binary or a varchar key keeps its type).</summary>
			internal string Parameter(object value, esColumnMetadata column, esProviderSpecificMetadata map)
			{
				string name = "p" + (++this.next);
				esTypeMap typeMap = map.GetTypeMap(column.Name);
				this.parameters.Add(name, value ?? DBNull.Value).DbType = (typeMap == null ? null : DbTypeOf(typeMap.NativeType)) ?? DbTypeOf(column.esType);
				return "@" + name;
			}

			internal string KeyCondition(esColumnMetadataCollection columns, esProviderSpecificMetadata map, DataRow row)
			{
				List<string> conditions = new List<string>();
				foreach (esColumnMetadata column in columns)
				{
					if (column.IsInPrimaryKey)
						conditions.Add(Name(column.Name) + " = " + this.Parameter(row[column.Name, DataRowVersion.Original], column, map));
				}
				if (conditions.Count == 0)
					throw new InvalidOperationException(Destination(map) + " has no primary key in its metadata, so its rows cannot be updated or deleted.");
				return string.Join(" AND ", conditions);
			}

			/// <summary>
			/// The SELECT of a query. A nested one (subquery, derived table) drops ORDER BY unless it
			/// has TOP or paging, as SQL Server requires.
			/// </summary>
			internal string Select(esDynamicQuery query, bool nested)
			{
				esDynamicQueryProperties es = query.es;
				if (es.CountAll && (es.Distinct || query.groupByItems.Count > 0))
					return "SELECT COUNT(*) FROM (" + this.SelectCore(query, false, false) + ") AS [countAll]";
				return this.SelectCore(query, es.CountAll, !es.CountAll && (!nested || es.Top > 0 || IsPaged(query)));
			}

			private static bool IsPaged(esDynamicQuery query)
			{
				return query.es.PageNumber.GetValueOrDefault() > 0 && query.es.PageSize.GetValueOrDefault() > 0;
			}

			private string SelectCore(esDynamicQuery query, bool countAll, bool ordered)
			{
				esDynamicQueryProperties es = query.es;
				bool paged = ordered && IsPaged(query);
				StringBuilder sql = new StringBuilder("SELECT ");
				if (!countAll && es.Distinct)
					sql.Append("DISTINCT ");
				if (!countAll && !paged && es.Top > 0)
					sql.Append("TOP (").Append(this.Parameter(es.Top)).Append(") ");

				if (countAll)
					sql.Append("COUNT(*)");
				else
					sql.Append(this.SelectList(query));

				sql.Append(" FROM ").Append(this.TableReference(query));
				foreach (esJoinItem join in query.joinItems)
				{
					List<string> conditions = new List<string>();
					foreach (esComparison condition in join.Conditions)
						conditions.Add(this.Comparison(condition));
					sql.Append(" ").Append(join.JoinType).Append(" ").Append(this.TableReference(join.Query))
						.Append(" ON ").Append(string.Join(" AND ", conditions));
				}

				if (query.whereItems.Count > 0)
					sql.Append(" WHERE ").Append(this.WhereList(query.whereItems));

				if (query.groupByItems.Count > 0)
				{
					List<string> items = new List<string>();
					foreach (esQueryItem item in query.groupByItems)
						items.Add(this.Expression(item));
					sql.Append(" GROUP BY ").Append(string.Join(", ", items));
				}

				if (ordered && query.orderByItems.Count > 0)
				{
					List<string> items = new List<string>();
					foreach (esOrderByItem item in query.orderByItems)
					{
						string expression = item.ColumnName == null ? this.Expression(item.Item) : Name(item.ColumnName);
						items.Add(expression + (item.Direction == esOrderByDirection.Descending ? " DESC" : " ASC"));
					}
					sql.Append(" ORDER BY ").Append(string.Join(", ", items));
				}

				if (paged)
				{
					if (query.orderByItems.Count == 0)
						sql.Append(" ORDER BY (SELECT NULL)");
					int pageSize = es.PageSize.Value;
					sql.Append(" OFFSET ").Append(this.Parameter((es.PageNumber.Value - 1) * pageSize))
						.Append(" ROWS FETCH NEXT ").Append(this.Parameter(pageSize)).Append(" ROWS ONLY");
				}
				return sql.ToString();
			}

			private string SelectList(esDynamicQuery query)
			{
				if (query.selectItems.Count == 0)
					return query.joinItems.Count == 0 ? "*" : Qualifier(query) + ".*";

				List<string> items = new List<string>();
				foreach (object item in query.selectItems)
				{
					esDynamicQuery whole = item as esDynamicQuery;
					if (whole != null)
					{
						items.Add(Qualifier(whole) + ".*");
						continue;
					}
					esQueryItem column = (esQueryItem)item;
					items.Add(column.Alias == null ? this.Expression(column) : this.Expression(column) + " AS " + Name(column.Alias));
				}
				return string.Join(", ", items);
			}

			/// <summary>The table (or derived table) with its alias, for FROM and JOIN.</summary>
			private string TableReference(esDynamicQuery query)
			{
				if (query.fromQuery != null)
					return "(" + this.Select(query.fromQuery, true) + ") AS " + Qualifier(query);
				string alias = query.es.JoinAlias;
				return string.IsNullOrEmpty(alias) ? Name(query.Source) : Name(query.Source) + " " + Name(alias);
			}

			/// <summary>What a query's columns are prefixed with: its alias, else its table name.</summary>
			private static string Qualifier(esDynamicQuery query)
			{
				if (query.fromQuery != null)
					return Name(query.fromAlias ?? query.es.JoinAlias ?? "derived");
				string alias = query.es.JoinAlias;
				return Name(string.IsNullOrEmpty(alias) ? query.Source : alias);
			}

			private string Expression(esQueryItem item)
			{
				if (item.IsConcatenation)
					return "(" + this.Expression(item.Inner) + " + " + this.Operand(item.Right) + ")";

				switch (item.Function)
				{
					case esQueryFunction.Max: return "MAX(" + this.Expression(item.Inner) + ")";
					case esQueryFunction.Count: return "COUNT(" + this.Expression(item.Inner) + ")";
					case esQueryFunction.Sum: return "SUM(" + this.Expression(item.Inner) + ")";
					case esQueryFunction.ToLower: return "LOWER(" + this.Expression(item.Inner) + ")";
					case esQueryFunction.Length: return "LEN(" + this.Expression(item.Inner) + ")";
					case esQueryFunction.LTrim: return "LTRIM(" + this.Expression(item.Inner) + ")";
					case esQueryFunction.Cast: return "CAST(" + this.Expression(item.Inner) + " AS nvarchar(max))";
					default: return Qualifier(item.Query) + "." + Name(item.ColumnName);
				}
			}

			/// <summary>The right side of a comparison: another item, a subquery or a value.</summary>
			private string Operand(object value)
			{
				if (value is esQueryItem)
					return this.Expression((esQueryItem)value);
				esDynamicQuery query = value as esDynamicQuery;
				if (query != null)
					return "(" + this.Select(query, true) + ")";
				return this.Parameter(value);
			}

			private string WhereList(List<esWhereEntry> entries)
			{
				StringBuilder sql = new StringBuilder();
				bool joined = false;
				foreach (esWhereEntry entry in entries)
				{
					esWhereItem parenthesis = entry.Item as esWhereItem;
					if (parenthesis != null && parenthesis.Parenthesis == esParenthesis.Close)
					{
						sql.Append(")");
						joined = true;
						continue;
					}
					if (joined)
						sql.Append(entry.Conjunction == esConjunction.Or ? " OR " : " AND ");
					if (parenthesis != null)
					{
						sql.Append("(");
						joined = false;
					}
					else
					{
						sql.Append(this.Comparison((esComparison)entry.Item));
						joined = true;
					}
				}
				return sql.ToString();
			}

			private string Comparison(esComparison comparison)
			{
				switch (comparison.Operator)
				{
					case esComparisonOperator.Group:
						List<string> parts = new List<string>();
						foreach (esComparison child in comparison.Children)
							parts.Add(this.Comparison(child));
						return "(" + string.Join(comparison.Conjunction == esConjunction.Or ? " OR " : " AND ", parts) + ")";
					case esComparisonOperator.Exists:
						return "EXISTS (" + this.Select((esDynamicQuery)comparison.Value, true) + ")";
				}

				string left = this.Expression(comparison.Item);
				bool isNull = comparison.Value == null || comparison.Value == DBNull.Value;
				switch (comparison.Operator)
				{
					case esComparisonOperator.IsNull:
						return left + " IS NULL";
					case esComparisonOperator.IsNotNull:
						return left + " IS NOT NULL";
					case esComparisonOperator.Equal:
						return isNull ? left + " IS NULL" : left + " = " + this.Operand(comparison.Value);
					case esComparisonOperator.NotEqual:
						return isNull ? left + " IS NOT NULL" : left + " <> " + this.Operand(comparison.Value);
					case esComparisonOperator.GreaterThan:
						return left + " > " + this.Operand(comparison.Value);
					case esComparisonOperator.GreaterThanOrEqual:
						return left + " >= " + this.Operand(comparison.Value);
					case esComparisonOperator.LessThan:
						return left + " < " + this.Operand(comparison.Value);
					case esComparisonOperator.LessThanOrEqual:
						return left + " <= " + this.Operand(comparison.Value);
					case esComparisonOperator.Like:
						return left + " LIKE " + this.Operand(comparison.Value);
					case esComparisonOperator.Between:
						return left + " BETWEEN " + this.Operand(comparison.Value) + " AND " + this.Operand(comparison.Value2);
					case esComparisonOperator.In:
					case esComparisonOperator.NotIn:
						string not = comparison.Operator == esComparisonOperator.NotIn ? " NOT" : "";
						esDynamicQuery subquery = comparison.Value as esDynamicQuery;
						if (subquery != null)
							return left + not + " IN (" + this.Select(subquery, true) + ")";
						List<object> values = (List<object>)comparison.Value;
						if (values.Count == 0)
							return comparison.Operator == esComparisonOperator.NotIn ? "1 = 1" : "1 = 0";
						List<string> names = new List<string>();
						foreach (object value in values)
							names.Add(this.Parameter(value));
						return left + not + " IN (" + string.Join(", ", names) + ")";
					default:
						throw new NotSupportedException(comparison.Operator.ToString());
				}
			}
		}
	}
}
