/*
 * Keeps every base behaviour, so identifiers stay bracketed, as in [dbo].[Orders].
 */
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class AccessOdbcDataSourceCommand : OdbcDataSourceCommand
    {
        public AccessOdbcDataSourceCommand(OdbcDataSource ods)
            : base(ods)
        { }
    }
}
