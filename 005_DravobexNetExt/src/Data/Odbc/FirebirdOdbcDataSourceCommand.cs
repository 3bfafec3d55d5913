/*
 * For products whose name contains "firebird", table and column identifiers are wrapped in double
 * quotes: schema S and table T give "S"."T", and a null schema gives just "T".
 */
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class FirebirdOdbcDataSourceCommand : OdbcDataSourceCommand
    {
        public FirebirdOdbcDataSourceCommand(OdbcDataSource ods)
            : base(ods)
        { }

        public override string FormatTableIdentifier(TableInfo ti)
        {
            if(ti.Schema != null) {
                return string.Format("\"{0}\".\"{1}\"", ti.Schema, ti.Table);
            } else {
                return string.Format("\"{0}\"", ti.Table);
            }
        }

        public override string FormatColumnIdentifier(string columnName)
        {
            return string.Format("\"{0}\"", columnName);
        }
    }
}
