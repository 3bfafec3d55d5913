/*
 * Serves QODBC sources that report major version 18 or later. Both the table list and the column
 * lists are built from the unrestricted "Columns" collection, reading its TABLENAME and COLUMNNAME
 * fields instead of TABLE_NAME and COLUMN_NAME. Identifiers are double-quoted, and tables are
 * deduplicated and matched by that quoted form, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class QOdbcFlexQuarters18DataSourceCommand : OdbcDataSourceCommand
    {
        public QOdbcFlexQuarters18DataSourceCommand(OdbcDataSource ods)
            : base(ods)
        { }

        public override List<TableInfo> GetTables()
        {
            List<TableInfo> tables = new List<TableInfo>();

            // Every column row yields a candidate table, so a table with five columns appears five
            // times here before the duplicate check.
            DataTable dt = this._odbcDataSource.GetSchema("Columns", null);
            foreach(DataRow dr in dt.Rows) {

                string schema =
                    (dr.Table.Columns.Contains("TABLE_SCHEM") ?
                     dr["TABLE_SCHEM"] as string : null);
                TableInfo ti = new TableInfo(
                    schema,
                    dr["TABLENAME"] as string
                );

                // A candidate is kept only if no table already listed has the same formatted
                // identifier, ignoring case; the check scans the whole list for every row.
                bool exists =
                    tables.Exists(
                        delegate(TableInfo item) {
                            return string.Compare(
                                this.FormatTableIdentifier(ti),
                                this.FormatTableIdentifier(item),
                                StringComparison.InvariantCultureIgnoreCase
                            ) == 0;
                        }
                    );

                if(exists == false) {
                    tables.Add(ti);
                }
            }

            // Sorted by the quoted identifier, so "Account" comes before "Bill".
            tables.Sort(
                delegate(TableInfo ti1, TableInfo ti2) {
                    string fqn1 = this.FormatTableIdentifier(ti1);
                    string fqn2 = this.FormatTableIdentifier(ti2);

                    return string.Compare(fqn1, fqn2,
                     StringComparison.InvariantCultureIgnoreCase);
                }
            );

            return tables;
        }

        /// <summary>
        /// Scans every column row in one read and keeps those whose formatted table identifier
        /// equals the argument, ignoring case; an unknown table gives an empty list. Unlike the
        /// base version, it does not call GetTables first.
        /// </summary>
        public override List<ColumnInfo> GetColumns(string formattedTableIdentifier)
        {
            List<ColumnInfo> cols = new List<ColumnInfo>();

            DataTable dt = this._odbcDataSource.GetSchema("Columns", null);
            foreach(DataRow dr in dt.Rows) {
                string schema =
                    (dr.Table.Columns.Contains("TABLE_SCHEM") ?
                     dr["TABLE_SCHEM"] as string : null);
                string table = dr["TABLENAME"] as string;

                string fti = this.FormatTableIdentifier(new TableInfo(schema, table));

                if(
                    string.Compare(
                        formattedTableIdentifier,
                        fti,
                        StringComparison.InvariantCultureIgnoreCase
                    ) == 0
                ) {
                    // Builds the ColumnInfo from schema, table and column name, not from a
                    // TableInfo.
                    ColumnInfo ci = new ColumnInfo(
                        schema,
                        table,
                        dr["COLUMNNAME"] as string
                    );
                    cols.Add(ci);
                }
            }

            cols.Sort(
                delegate(ColumnInfo ci1, ColumnInfo ci2) {
                    return string.Compare(ci1.Column, ci2.Column,
                     StringComparison.InvariantCultureIgnoreCase);
                }
            );

            return cols;
        }

        public override string FormatTableIdentifier(TableInfo ti)
        {
            // Schema null and table Customer give "Customer".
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
