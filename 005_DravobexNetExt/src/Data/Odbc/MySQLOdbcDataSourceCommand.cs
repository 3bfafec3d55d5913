/*
 * For products whose name contains "mysql", table identifiers are the bare table name with any
 * schema dropped, and column names are returned as given.
 */
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class MySQLOdbcDataSourceCommand : OdbcDataSourceCommand
    {
        public MySQLOdbcDataSourceCommand(OdbcDataSource ods)
            : base(ods)
        { }

        public override string FormatTableIdentifier(TableInfo ti)
        {
            string fqn = string.Format("{0}", ti.Table);
            return fqn;
        }

        public override string FormatColumnIdentifier(string columnName)
        {
            return string.Format("{0}", columnName);
        }
    }
}
