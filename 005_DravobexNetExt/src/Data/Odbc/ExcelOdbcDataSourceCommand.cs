/*
 * Replaces the base table listing for Excel sources. Only rows of the "Tables" schema collection
 * whose type is "SYSTEM TABLE" are kept, and no views are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class ExcelOdbcDataSourceCommand : OdbcDataSourceCommand
    {
        public ExcelOdbcDataSourceCommand(OdbcDataSource ods)
            : base(ods)
        { }

        public override List<TableInfo> GetTables()
        {
            List<TableInfo> tables = new List<TableInfo>();

            DataTable dt = this._odbcDataSource.GetSchema("Tables", null);
            foreach(DataRow dr in dt.Rows) {

                string ttype = dr["TABLE_TYPE"] as string;

                // The match ignores case; a null TABLE_TYPE compares unequal, so such rows are
                // skipped.
                if(string.Compare(ttype, "SYSTEM TABLE", StringComparison.InvariantCultureIgnoreCase) == 0) {
                    TableInfo ti = new TableInfo(
                        dr["TABLE_SCHEM"] as string,
                        dr["TABLE_NAME"] as string
                    );
                    tables.Add(ti);
                }
            }

            // The sort uses the formatted identifier, which here is the bracketed base form, so
            // [A] comes before [B].
            tables.Sort(
                delegate(TableInfo ti1, TableInfo ti2) {
                    string fqn1 = this.FormatTableIdentifier(ti1);
                    string fqn2 = this.FormatTableIdentifier(ti2);

                    return string.Compare(fqn1, fqn2, StringComparison.InvariantCultureIgnoreCase);
                }
            );

            return tables;
        }
    }
}
