/*
 * Builds the table and column lists from the driver's "Columns" schema collection, so each table
 * is derived from its column rows. GetTables collapses the rows into unique tables, and GetColumns
 * keeps only one table's rows. Both match tables on their quoted FormatTableIdentifier form,
 * ignoring case, so callers must pass GetColumns a string formatted that way.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
	public class QOdbcFlexQuartersDataSourceCommand : OdbcDataSourceCommand
	{
		public QOdbcFlexQuartersDataSourceCommand(OdbcDataSource ods) : base(ods) { }

		public override List<TableInfo> GetTables()
		{
			List<TableInfo> tables = new List<TableInfo>();
			System.Data.DataTable dataTable = _odbcDataSource.GetSchema("Columns", null);

			foreach (System.Data.DataRow row in dataTable.Rows)
			{
				string schema = row.Table.Columns.Contains("TABLE_SCHEM") ?
					row["TABLE_SCHEM"] as string : null;
				string table = row["TABLE_NAME"] as string;

				TableInfo ti = new TableInfo(schema, table);

				// Duplicates are found by comparing formatted identifiers, so "dbo"."Items" and
				// "DBO"."ITEMS" count as one table and the first row seen is kept.
				bool exists = tables.Exists((item) =>
				{
					return string.Compare(FormatTableIdentifier(ti), FormatTableIdentifier(item),
						StringComparison.InvariantCultureIgnoreCase) == 0;
				});

				if (!exists)
					tables.Add(ti);
			}

			tables.Sort((ti1, ti2) =>
			{
				string v1 = FormatTableIdentifier(ti1);
				string v2 = FormatTableIdentifier(ti2);

				return string.Compare(v1, v2, StringComparison.InvariantCultureIgnoreCase);
			});

			return tables;
		}

		public override List<ColumnInfo> GetColumns(string formattedTableIdentifier)
		{
			List<ColumnInfo> columns = new List<ColumnInfo>();
			System.Data.DataTable dataTable = _odbcDataSource.GetSchema("Columns", null);

			foreach (System.Data.DataRow row in dataTable.Rows)
			{
				// When the schema collection has no TABLE_SCHEM column, schema stays null and the
				// identifier is only the quoted table name.
				string schema = row.Table.Columns.Contains("TABLE_SCHEM") ?
					row["TABLE_SCHEM"] as string : null;
				string table = row["TABLE_NAME"] as string;

				string formatted = FormatTableIdentifier(new TableInfo(schema, table));

				// Example: a row with schema dbo and table Items formats to "dbo"."Items", which
				// matches an argument of "DBO"."ITEMS".
				if (string.Compare(formattedTableIdentifier, formatted, StringComparison.InvariantCultureIgnoreCase) == 0)
				{
					ColumnInfo ci = new ColumnInfo(schema, table, row["COLUMN_NAME"] as string);
					columns.Add(ci);
				}
			}

			columns.Sort((ci1, ci2) =>
			{
				return string.Compare(ci1.Column, ci2.Column, StringComparison.InvariantCultureIgnoreCase);
			});

			return columns;
		}

		public override string FormatTableIdentifier(TableInfo ti)
		{
			string sFormated = string.Format("\"{0}\"", ti.Table);
			if (ti.Schema != null) sFormated = string.Format("\"{0}\".\"{1}\"", ti.Schema, ti.Table);

			return sFormated;
		}

		public override string FormatColumnIdentifier(string  columnName)
		{
			return string.Format("\"{0}\"", columnName);
		}
	}
}
