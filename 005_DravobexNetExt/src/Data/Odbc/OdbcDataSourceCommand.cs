/*
 * Chooses and implements the SQL dialect used to list the tables and columns of an ODBC data
 * source and to write identifiers for it. Create reads the product name, and for two products the
 * version, from the "DataSourceInformation" schema and returns the matching subclass. Subclasses
 * override only the formatting or listing that differs. Listing goes through
 * OdbcDataSource.GetSchema, so each call opens a new connection. Table sort order and lookups by
 * formatted identifier both depend on the subclass's FormatTableIdentifier.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Windows.Forms;

namespace Dravobex.NetExt.Data.Odbc {
    public abstract class OdbcDataSourceCommand {

        /// <summary>
        /// Set by the constructor and used by every schema query, here and in subclasses.
        /// </summary>
        protected OdbcDataSource _odbcDataSource;

        protected OdbcDataSourceCommand(OdbcDataSource ods) {
            this._odbcDataSource = ods;
        }
		
        //--------------------------------------------------------------------
        //--- factory methods
        //--------------------------------------------------------------------
		
        public static string GetDataSourceProductName(OdbcDataSource ods) {
            // Reads row 0 of the schema table, so a table with no rows throws here; each call
            // opens its own connection.
            DataTable dt;
            dt = ods.GetSchema("DataSourceInformation", null);

            return dt.Rows[0]["DataSourceProductName"] as String;
        }
		
        public static string GetDataSourceProductVersion(OdbcDataSource ods) {
            DataTable dt;
            dt = ods.GetSchema("DataSourceInformation", null);

            return dt.Rows[0]["DataSourceProductVersion"] as String;
        }
		
        public static OdbcDataSourceCommand Create(OdbcDataSource ods) {
		
            // Tests run in this order and the first match wins, which matters where one name
            // contains another. "client access" is tested before "access", so a product named
            // "Client Access ODBC" gets the AS400 dialect, not the Access one.
            string dspn = GetDataSourceProductName(ods);
            string dspnLC = dspn.ToLowerInvariant();

            if(dspnLC.Contains("microsoft sql server") == true) {
                return new SqlOdbcDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("tsodbc") == true) {
                return new TSOdbcDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("client access") == true) {
                return new AS400OdbcDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("access") == true) {
                return new AccessOdbcDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("excel") == true) {
                return new ExcelOdbcDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("visual foxpro") == true) {
                return new FoxProOdbcDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("oracle") == true) {
                return new OracleOdbcDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("mysql") == true) {
                return new MySQLOdbcDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("pervasive.sql") == true) {
                return new PervasiveOdbcDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("providex") == true) {
                return new ProvideXOdbcDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("qodbc [flexquarters]") == true) {
            
                try {
            
                    string dspv = GetDataSourceProductVersion(ods);
                    if((dspv != null) && (dspv != "")) {
                        if(dspv.Contains(".")) {
                            dspv = dspv.Substring(0, dspv.IndexOf("."));
                        }
                        
                        int cnt;
                        if(int.TryParse(dspv, out cnt) == true) {
                            
                            if(cnt >= 18) {
                                return new QOdbcFlexQuarters18DataSourceCommand(ods);
                            }
                        }
                    }
                }
                catch { }
                
                return new QOdbcFlexQuartersDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("postgresql") == true) {
                return new PostgreSqlDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("db2/400 sql") == true) {
                return new DB2400SqlDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("informix") == true) {
                return new InformixDataSourceCommand(ods);
            }
            
            // Unlike most tests, this one needs the whole lower-cased name to equal "sql
            // anywhere". Major version 12 or higher returns SqlOdbcDataSourceCommand; anything
            // else, including an unreadable version, returns SqlAnywhereOdbcDataSourceCommand.
            if(dspnLC.Equals("sql anywhere") == true) {

                try {

                    string dspv = GetDataSourceProductVersion(ods);
                    if((dspv != null) && (dspv != "")) {
                        if(dspv.Contains(".")) {
                            dspv = dspv.Substring(0, dspv.IndexOf("."));
                        }
                        
                        int cnt;
                        if(int.TryParse(dspv, out cnt) == true) {
                            if(cnt >= 12) {
                                return new SqlOdbcDataSourceCommand(ods);
                            }
                        }
                    }
                }
                catch { }

                return new SqlAnywhereOdbcDataSourceCommand(ods);
            }
            
            if(dspnLC.Contains("firebird") == true) {
                return new FirebirdOdbcDataSourceCommand(ods);
            }
            
            // Also an exact match, so only a product named "Text", in any case, gets this class.
            if(dspnLC.Equals("text") == true) {
                return new TextOdbcDataSourceCommand(ods);
            }
            
            // An empty product name selects this class; any other unmatched name falls through to
            // SqlOdbcDataSourceCommand.
            if(string.IsNullOrEmpty(dspnLC) == true) {
                return new MicrosoftDynamicsNavOdbcDataSourceCommand(ods);
            }
            
            return new SqlOdbcDataSourceCommand(ods);
        }
		
        //--------------------------------------------------------------------
        //--- meta-models
        //--------------------------------------------------------------------
	
        public virtual List<TableInfo> GetTables() {
            
            // Reads "Tables" then "Views", keeping rows whose TABLE_TYPE is TABLE or VIEW
            // regardless of case. Everything is then sorted by formatted identifier, so the order
            // depends on the subclass.
            List<TableInfo> tables = new List<TableInfo>();

            DataTable dt = this._odbcDataSource.GetSchema("Tables", null);
            foreach(DataRow dr in dt.Rows) {

                string ttype = dr["TABLE_TYPE"] as string;

                if(string.Compare(ttype, "TABLE", StringComparison.InvariantCultureIgnoreCase) == 0) {

                    // Drivers that report no TABLE_SCHEM column give a null schema, which
                    // FormatTableIdentifier then omits.
                    string schema =
                        (dr.Table.Columns.Contains("TABLE_SCHEM") ?
                         dr["TABLE_SCHEM"] as string : null);

                    TableInfo ti = new TableInfo(
                        schema,
                        dr["TABLE_NAME"] as string
                    );
                    tables.Add(ti);
                }
            }

            dt = this._odbcDataSource.GetSchema("Views", null);
            foreach(DataRow dr in dt.Rows) {

                string schema =
                    (dr.Table.Columns.Contains("TABLE_SCHEM") ?
                     dr["TABLE_SCHEM"] as string : null);

                string ttype = dr["TABLE_TYPE"] as string;

                // Views in INFORMATION_SCHEMA and sys are dropped; a view with a null schema
                // compares unequal to both and is kept.
                if((string.Compare(ttype, "VIEW", StringComparison.InvariantCultureIgnoreCase) == 0) &&
                    (string.Compare(schema, "INFORMATION_SCHEMA", StringComparison.InvariantCultureIgnoreCase) != 0) &&
                    (string.Compare(schema, "sys", StringComparison.InvariantCultureIgnoreCase) != 0)
                ) {
                    TableInfo ti = new TableInfo(
                        schema,
                        dr["TABLE_NAME"] as string
                    );
                    tables.Add(ti);
                }
            }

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
	
        public virtual List<ColumnInfo> GetColumns(TableInfo ti) {
		
            List<ColumnInfo> cols = new List<ColumnInfo>();

            //NOTE: explicity declare CATALOG, SCHEMA, TABLE, and COLUMN restrictions
            //      (due to inherent differences in ODBC drivers)
		
            DataTable dt = this._odbcDataSource.GetSchema("Columns", new string[] {
                null, ti.Schema, ti.Table
            });
            foreach(DataRow dr in dt.Rows) {
                ColumnInfo ci = new ColumnInfo(ti, dr["COLUMN_NAME"] as string);
                cols.Add(ci);
            }

            cols.Sort(
                delegate(ColumnInfo ci1, ColumnInfo ci2) {
                    return string.Compare(ci1.Column, ci2.Column,
                     StringComparison.InvariantCultureIgnoreCase);
                }
            );

            return cols;
        }

        public virtual List<ColumnInfo> GetColumns(string formattedTableIdentifier) {
            List<ColumnInfo> cols = new List<ColumnInfo>();

            // Finds the table by formatted identifier, ignoring case; with no match the result is
            // an empty list. Each call runs GetTables first, before the column read.
            List<TableInfo> tableInfos = GetTables();
            foreach(TableInfo tableInfo in tableInfos) {
                string fti = this.FormatTableIdentifier(new TableInfo(tableInfo.Schema, tableInfo.Table));

                if(string.Compare(formattedTableIdentifier, fti, StringComparison.InvariantCultureIgnoreCase) == 0) {
                    cols = this.GetColumns(tableInfo);
                    break;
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

        public virtual string FormatTableIdentifier(TableInfo ti) {
            // The base dialect puts brackets around each part: schema dbo and table Orders give
            // [dbo].[Orders], or [Orders] with a null schema.
            string fqn = string.Format("[{0}]", ti.Table);
            
            if(ti.Schema != null) { //not all tables have schema/namespaces/qualifiers
                fqn = string.Format("[{0}].[{1}]", ti.Schema, ti.Table);
            }
            
            return fqn;
        }

        /// <summary>
        /// Reverse of FormatTableIdentifier: lists all tables and returns the first whose formatted
        /// identifier equals the argument, ignoring case, or null if none does.
        /// </summary>
        public virtual TableInfo FormattedTableIdentifier(string formattedTableIdentifier) {
            List<TableInfo> tis = GetTables();
            foreach(TableInfo item in tis) {
                string fti = this.FormatTableIdentifier(item);

                if(string.Compare(formattedTableIdentifier, fti, StringComparison.InvariantCultureIgnoreCase) == 0) {
                    return item;
                }
            }

            return null;
        }

        public virtual string FormatColumnIdentifier(string columnName) {
            // The column Name gives [Name].
            return string.Format("[{0}]", columnName);
        }
    }
}
