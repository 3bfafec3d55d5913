/*
 * Serves as both the factory and the single provider, so once Install has replaced the global
 * factory, every data request of the process lands in one object. Reads go through Sql, which logs
 * the statement; FillDataTable then picks the table named after FROM and filters its rows, and
 * ExecuteScalar and ExecuteReader reuse that filtered table. Saves go through SaveRow, which fills
 * server defaults on insert, copies changed columns onto the stored row found by primary key, or
 * removes that row. Tables gain columns as new rows bring them, so entities and anonymous rows of
 * differing shapes can share one table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using EntitySpaces.Core;
using EntitySpaces.DynamicQuery.Sql;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects.Tests
{
	/// <summary>
	/// The database of the tests, behind the hook the EntitySpaces stand-in offers (esProviderFactory.Factory).
	/// Every request is written to SQL by the stand-in's own SqlGenerator and logged with its parameters. Tables
	/// are held in memory: a query answers with the rows of its table that hold every value it was given (a
	/// LIKE pattern matches its text), and a save keeps, changes or drops the row.
	/// </summary>
	internal sealed class FakeDatabase : IDataProviderFactory, IDataProvider
	{
		/// <summary>
		/// Each entry pairs SQL text with its parameters, in call order; reads and saves both add
		/// entries, so tests can count and inspect queries.
		/// </summary>
		public readonly List<KeyValuePair<string, esParameters>> Log = new List<KeyValuePair<string, esParameters>>();

		/// <summary>
		/// Case-insensitive, so a FROM clause and an entity Source name that differ only in case
		/// find the same table.
		/// </summary>
		private readonly Dictionary<string, DataTable> tables = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);

		/// <summary>An empty database that every entity of the process now reads and writes.</summary>
		public static FakeDatabase Install()
		{
			FakeDatabase database = new FakeDatabase();
			// Replaces the global factory, so the database installed last serves all later
			// requests, and a test calling Install again starts from empty tables.
			esProviderFactory.Factory = database;
			// A connection must be configured for entities to load; one is added only when none
			// exists, so an existing default is kept.
			if (esConfigSettings.DefaultConnection == null)
				esConfigSettings.ConnectionInfo.Connections.Add(new esConnectionElement { Name = "Tests", Provider = "FakeDatabase", ProviderClass = "FakeDatabase" });
			return database;
		}

		/// <summary>Stores the entity's row as it is.</summary>
		public void Add(esEntity entity)
		{
			// Copies the row into the table named by the entity's Source; later changes to the
			// entity do not reach the stored copy.
			this.Store(entity.es.Source, entity.Row);
		}

		/// <summary>Stores a row of the given column values (an anonymous object's properties).</summary>
		public void Add(string table, object values)
		{
			// A one-row table typed from the properties, so Store can copy it like any entity row.
			DataTable row = new DataTable();
			foreach (System.Reflection.PropertyInfo property in values.GetType().GetProperties())
				row.Columns.Add(property.Name, property.PropertyType);
			row.Rows.Add(values.GetType().GetProperties().Select(property => property.GetValue(values)).ToArray());
			this.Store(table, row.Rows[0]);
		}

		public DataTable Table(string name)
		{
			DataTable table;
			return this.tables.TryGetValue(name, out table) ? table : null;
		}

		public IDataProvider GetDataProvider(string providerName, string providerClass)
		{
			return this;
		}

		public DataTable FillDataTable(esDataRequest request)
		{
			esParameters parameters;
			string sql = this.Sql(request, out parameters);
			// Captures the bracketed table name after FROM, with or without a [dbo]. prefix; an
			// unknown table answers with no rows.
			Match from = Regex.Match(sql, @"FROM (?:\[dbo\]\.)?\[([^\]]+)\]", RegexOptions.IgnoreCase);
			DataTable source;
			if (!from.Success || !this.tables.TryGetValue(from.Groups[1].Value, out source))
				source = new DataTable();

			// Row counts (TOP, OFFSET, FETCH) are no values to look for.
			HashSet<string> counts = new HashSet<string>(Regex.Matches(sql, @"(?:TOP \(|OFFSET |FETCH NEXT )@(\w+)").Cast<Match>().Select(match => match.Groups[1].Value));
			DataTable result = source.Clone();
			foreach (DataRow row in source.Rows)
			{
				// A row is kept when every parameter is a row count, a null, or equal to some cell
				// of the row. Columns are not matched by name, so a value found in any cell
				// counts: the four %ann% parameters all pass for a row whose user name contains
				// ann.
				if (parameters.All(parameter => counts.Contains(parameter.Name.TrimStart('@')) || parameter.Value == null || parameter.Value == DBNull.Value
					|| row.ItemArray.Any(cell => Matches(cell, parameter.Value))))
					result.ImportRow(row);
			}
			// A COUNT query answers with a one-cell table holding the number of matching rows
			// instead of the rows themselves.
			if (sql.StartsWith("SELECT COUNT(*)", StringComparison.OrdinalIgnoreCase))
			{
				DataTable count = new DataTable();
				count.Columns.Add("Count", typeof(int));
				count.Rows.Add(result.Rows.Count);
				return count;
			}
			return result;
		}

		public object ExecuteScalar(esDataRequest request)
		{
			DataTable table = this.FillDataTable(request);
			// Returns the first cell of the first row, or null when the result is empty; for a
			// COUNT query this is the count.
			return table.Rows.Count == 0 || table.Columns.Count == 0 ? null : table.Rows[0][0];
		}

		public int ExecuteNonQuery(esDataRequest request)
		{
			esParameters parameters;
			// Only logs the statement: nothing changes and 0 is returned as the affected row
			// count.
			this.Sql(request, out parameters);
			return 0;
		}

		public IDataReader ExecuteReader(esDataRequest request)
		{
			return this.FillDataTable(request).CreateDataReader();
		}

		public void SaveRow(esDataRequest request)
		{
			DataRow row = request.Row;
			esProviderSpecificMetadata map = request.ProviderMetadata;
			esParameters parameters = new esParameters();
			List<string> readBack = new List<string>();
			string sql;
			switch (row.RowState)
			{
				case DataRowState.Added:
					// Insert lists in readBack the columns the server would fill; their defaults
					// are written onto the request's own row before it is stored.
					sql = SqlGenerator.Insert(request.Columns, map, row, parameters, readBack);
					foreach (string name in readBack)
					{
						esColumnMetadata column = request.Columns[name];
						if (!row.Table.Columns.Contains(name))
							row.Table.Columns.Add(name, column.Type);
						row[name] = DefaultOf(column);
					}
					this.Store(map.Source, row);
					break;
				case DataRowState.Modified:
					sql = SqlGenerator.Update(request.Columns, map, row, parameters);
					// The stored row is found by its original key values, and every column of the
					// new row is copied over, adding any column the stored table lacks.
					DataRow stored = this.Find(map.Source, request.Columns, row);
					if (stored != null)
					{
						foreach (DataColumn column in row.Table.Columns)
						{
							if (!stored.Table.Columns.Contains(column.ColumnName))
								stored.Table.Columns.Add(column.ColumnName, column.DataType);
							stored[column.ColumnName] = row[column];
						}
					}
					break;
				case DataRowState.Deleted:
					sql = SqlGenerator.Delete(request.Columns, map, row, parameters);
					// A deleted row holds only original values, which is why Find reads
					// DataRowVersion.Original.
					DataRow deleted = this.Find(map.Source, request.Columns, row);
					if (deleted != null)
						deleted.Table.Rows.Remove(deleted);
					break;
				default:
					// Unchanged or detached rows produce no SQL and no log entry.
					return;
			}
			if (sql != null)
				this.Log.Add(new KeyValuePair<string, esParameters>(sql, parameters));
		}

		private string Sql(esDataRequest request, out esParameters parameters)
		{
			string sql;
			// A dynamic query takes precedence over raw text, and a request with neither selects
			// the whole table.
			if (request.DynamicQuery != null)
			{
				parameters = new esParameters();
				sql = SqlGenerator.Select(request.DynamicQuery, parameters);
			}
			else if (request.QueryText != null)
			{
				// Raw query text keeps its caller's parameters, or gets an empty set when there
				// are none.
				parameters = request.Parameters ?? new esParameters();
				sql = request.QueryText;
			}
			else
			{
				parameters = new esParameters();
				sql = SqlGenerator.SelectAll(request.ProviderMetadata);
			}
			this.Log.Add(new KeyValuePair<string, esParameters>(sql, parameters));
			return sql;
		}

		private void Store(string name, DataRow row)
		{
			DataTable table;
			if (!this.tables.TryGetValue(name, out table))
				this.tables[name] = table = row.Table.Clone();
			DataRow copy = table.NewRow();
			foreach (DataColumn column in row.Table.Columns)
			{
				if (!table.Columns.Contains(column.ColumnName))
					table.Columns.Add(column.ColumnName, column.DataType);
				copy[column.ColumnName] = row[column];
			}
			table.Rows.Add(copy);
			// AcceptChanges leaves stored rows Unchanged, so their Original version equals the
			// current values that Find compares.
			table.AcceptChanges();
		}

		/// <summary>The stored row with the primary key the given row was loaded with.</summary>
		private DataRow Find(string name, esColumnMetadataCollection columns, DataRow row)
		{
			DataTable table;
			if (!this.tables.TryGetValue(name, out table))
				return null;
			// Keys come from the request's column metadata; with no key column, All is true for
			// every row and the first stored row is returned.
			List<esColumnMetadata> keys = columns.Where(column => column.IsInPrimaryKey).ToList();
			return table.Rows.Cast<DataRow>().FirstOrDefault(stored =>
				keys.All(key => Equals(stored[key.Name], row[key.Name, DataRowVersion.Original])));
		}

		private static object DefaultOf(esColumnMetadata column)
		{
			string text = (column.Default ?? "").ToLowerInvariant();
			Type type = Nullable.GetUnderlyingType(column.Type) ?? column.Type;
			// The Default text is matched loosely: a newid call gives a fresh Guid, anything
			// mentioning date or time gives the current UTC time, and otherwise the first number
			// is converted to the column type, so ((1)) gives true for a bool column and 1 for an
			// int.
			if (text.Contains("newid"))
				return Guid.NewGuid();
			if (text.Contains("date") || text.Contains("time"))
				return DateTime.UtcNow;
			Match number = Regex.Match(text, @"-?\d+(\.\d+)?");
			if (!number.Success)
				return DBNull.Value;
			if (type == typeof(bool))
				return number.Value != "0";
			return Convert.ChangeType(number.Value, type, CultureInfo.InvariantCulture);
		}

		private static bool Matches(object cell, object value)
		{
			// Null cells never match anything, which is why null parameters are passed over before
			// matching.
			if (cell == null || cell == DBNull.Value)
				return false;
			string text = Convert.ToString(cell, CultureInfo.InvariantCulture);
			string wanted = Convert.ToString(value, CultureInfo.InvariantCulture);
			// A string containing % becomes an anchored, case-insensitive regex with each % as .*,
			// so %ann% matches any text containing ann; other values compare as invariant text
			// ignoring case.
			if (value is string && wanted.Contains("%"))
				return Regex.IsMatch(text, "^" + string.Join(".*", wanted.Split('%').Select(Regex.Escape)) + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
			return string.Equals(text, wanted, StringComparison.OrdinalIgnoreCase);
		}
	}
}
