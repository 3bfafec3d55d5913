/*
 * Extends a schema-and-table pair with a column name; the constructor that takes only a TableInfo
 * copies schema and table but leaves Column null.
 */
namespace Dravobex.NetExt.Data.Odbc
{
	public class ColumnInfo : TableInfo
	{
		private string _column = null;

		public ColumnInfo() : base()
		{
		}
		public ColumnInfo(string schema, string table, string column)
			: base(schema, table)
		{
			this.Column = column;
		}
		public ColumnInfo(TableInfo ti)
			: base(ti.Schema, ti.Table)
		{
		}
		public ColumnInfo(TableInfo ti, string column)
			: base(ti.Schema, ti.Table)
		{
			this.Column = column;
		}

		public string Column
		{
			get { return _column; }
			set { _column = value; }
		}
	}
}
