/*
 * Picked for products whose name contains "postgresql". Schema, table and column names are each
 * wrapped in double quotes, as in "public"."users", or "users" when the schema is null.
 */
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class PostgreSqlDataSourceCommand : OdbcDataSourceCommand
    {
        public PostgreSqlDataSourceCommand(OdbcDataSource ods)
            : base(ods)
        { }

        public override string FormatTableIdentifier(TableInfo ti)
        {
            string fqn = string.Format("\"{0}\"", ti.Table);
            if(ti.Schema != null) {
                fqn = string.Format("\"{0}\".\"{1}\"", ti.Schema, ti.Table);
            }
            return fqn;
        }

        public override string FormatColumnIdentifier(string columnName)
        {
            return string.Format("\"{0}\"", columnName);
        }
    }
}
