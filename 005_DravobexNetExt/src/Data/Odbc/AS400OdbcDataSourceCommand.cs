/*
 * Chosen by the factory when the product name contains "client access", it writes table
 * identifiers as plain schema.table, or the bare table name when there is no schema, and leaves
 * column names unquoted.
 */
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class AS400OdbcDataSourceCommand : OdbcDataSourceCommand
    {
        public AS400OdbcDataSourceCommand(OdbcDataSource ods)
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
