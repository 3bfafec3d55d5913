/*
 * Chosen for a product named exactly "sql anywhere" when its major version is below 12 or cannot
 * be read. Identifiers are written unquoted, as schema.table or table.
 */
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class SqlAnywhereOdbcDataSourceCommand : OdbcDataSourceCommand
    {
        public SqlAnywhereOdbcDataSourceCommand(OdbcDataSource ods)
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
