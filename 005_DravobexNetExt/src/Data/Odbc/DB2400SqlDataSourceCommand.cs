/*
 * Used for products whose name contains "db2/400 sql". Table identifiers are unquoted
 * schema.table, or just the table when the schema is null, and column names pass through
 * unchanged.
 */
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class DB2400SqlDataSourceCommand : OdbcDataSourceCommand
    {
        public DB2400SqlDataSourceCommand(OdbcDataSource ods)
            : base(ods)
        { }

        public override string FormatTableIdentifier(TableInfo ti)
        {
            if(ti.Schema != null) {
                return string.Format("{0}.{1}", ti.Schema, ti.Table);
            } else {
                return ti.Table;
            }
        }

        public override string FormatColumnIdentifier(string columnName)
        {
            return columnName;
        }
    }
}
