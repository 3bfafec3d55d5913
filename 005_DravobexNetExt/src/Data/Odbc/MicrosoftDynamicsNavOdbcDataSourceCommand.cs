/*
 * The factory falls back to this class when the data source reports an empty product name. It
 * wraps every identifier part in double quotes, so schema S and table T give "S"."T".
 */
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class MicrosoftDynamicsNavOdbcDataSourceCommand : OdbcDataSourceCommand
    {
        public MicrosoftDynamicsNavOdbcDataSourceCommand(OdbcDataSource ods)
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
