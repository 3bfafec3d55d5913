/*
 * Adds nothing to the base class, so bracketed identifiers and the default listing apply.
 */
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class TextOdbcDataSourceCommand : OdbcDataSourceCommand
    {
        public TextOdbcDataSourceCommand(OdbcDataSource ods)
            : base(ods)
        { }
    }
}
