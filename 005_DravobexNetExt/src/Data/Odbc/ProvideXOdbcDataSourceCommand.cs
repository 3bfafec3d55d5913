/*
 * Formats identifiers by wrapping each part in double quotes, joining schema and table with a dot;
 * a null schema gives only the quoted table.
 */
namespace Dravobex.NetExt.Data.Odbc
{
	public class ProvideXOdbcDataSourceCommand : OdbcDataSourceCommand
	{
		public ProvideXOdbcDataSourceCommand(OdbcDataSource ods) : base(ods) { }

		public override string FormatTableIdentifier(TableInfo ti)
		{
			string sFormated = string.Format("\"{0}\"", ti.Table);
			if (ti.Schema != null) sFormated = string.Format("\"{0}\".\"{1}\"", ti.Schema, ti.Table);

			return sFormated;
		}

		public override string FormatColumnIdentifier(string  columnName)
		{
			return string.Format("\"{0}\"", columnName);
		}
	}
}
