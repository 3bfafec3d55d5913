/*
 * Uses the base ODBC command behaviour unchanged, overriding no formatting or listing.
 */
namespace Dravobex.NetExt.Data.Odbc
{
	public class SqlOdbcDataSourceCommand : OdbcDataSourceCommand
	{
		public SqlOdbcDataSourceCommand(OdbcDataSource ods) : base(ods) { }
	}
}
