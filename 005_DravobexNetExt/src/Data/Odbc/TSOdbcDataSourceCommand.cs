/*
 * Formats identifiers without quoting: a schema gives schema.table, otherwise the bare table, and
 * column names pass through unchanged.
 */
using System;

namespace Dravobex.NetExt.Data.Odbc
{
	internal class TSOdbcDataSourceCommand : OdbcDataSourceCommand
	{
		public TSOdbcDataSourceCommand(OdbcDataSource ods) : base(ods) { }

		public override string FormatTableIdentifier(TableInfo ti)
		{
			if (ti.Schema != null) return String.Format("{0}.{1}", ti.Schema, ti.Table);
			return ti.Table;
		}

		public override string FormatColumnIdentifier(string  columnName)
		{
			return columnName;
		}
	}
}
