namespace Dravobex.NetExt.Data.Odbc
{
	/// <summary>
	/// A table (or view) reference; Schema stays null for sources without schemas/qualifiers.
	/// </summary>
	public class TableInfo
	{
		private string _schema = null;
		private string _table = null;

		public TableInfo()
		{
		}
		public TableInfo(string schema, string table)
		{
			this.Schema = schema;
			this.Table = table;
		}

		public string Schema
		{
			get { return _schema; }
			set { _schema = value; }
		}

		public string Table
		{
			get { return _table; }
			set { _table = value; }
		}
	}
}
