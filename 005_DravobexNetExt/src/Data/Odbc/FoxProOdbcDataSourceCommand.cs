/*
 * Serves Visual FoxPro sources. Identifiers are written unquoted, and two helpers do the type
 * work: GetOdbcType reads a column's ODBC type from its catalog type code, and GetDbType turns an
 * OdbcType into a DbType. GetOdbcType reads the "Columns" collection through the shared data
 * source, so each call opens a connection. GetDbType accepts the values GetOdbcType returns.
 */
using System;
using System.Data;
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class FoxProOdbcDataSourceCommand : OdbcDataSourceCommand
    {
        public FoxProOdbcDataSourceCommand(OdbcDataSource ods)
            : base(ods)
        { }

        public override string FormatTableIdentifier(TableInfo ti)
        {
            // Starts from the bare table name and prefixes the schema only when one is known;
            // schema null and table orders give orders.
            string fqn = string.Format("{0}", ti.Table);
            if(ti.Schema != null) {
                fqn = string.Format("{0}.{1}", ti.Schema, ti.Table);
            }
            return fqn;
        }

        public override string FormatColumnIdentifier(string columnName)
        {
            return string.Format("{0}", columnName);
        }

        public OdbcType GetOdbcType(TableInfo ti, string columnName)
        {
            // The restrictions are catalog (left null), schema, table and column, so the driver is
            // asked for only the one column; the loop below still checks the name.
            DataTable dt = this._odbcDataSource.GetSchema("Columns", new string[] {
                null, ti.Schema, ti.Table, columnName
            });
            foreach(DataRow dr in dt.Rows) {
                // The name match ignores case, so a column asked for as "Price" matches a row
                // named "PRICE".
                if(
                    string.Compare(
                        columnName,
                        dr["COLUMN_NAME"] as string,
                        StringComparison.InvariantCultureIgnoreCase
                    ) == 0
                ) {
                    // TYPE_NAME is upper-cased before the switch, so lower-case codes map the same
                    // way. A code that is not listed leaves the switch, and the loop moves on.
                    switch((dr["TYPE_NAME"] as String).ToUpperInvariant()) {
                        case "W": return OdbcType.Binary; //blob
                        case "C": return OdbcType.Text;
                        case "Y": return OdbcType.Text; //currency
                        case "D": return OdbcType.Date; //date
                        case "T": return OdbcType.DateTime; //datetime
                        case "B": return OdbcType.Double; //double precision
                        case "G": return OdbcType.Text;
                        case "I": return OdbcType.Int; //integer
                        case "L": return OdbcType.Bit; //logical
                        case "M": return OdbcType.VarChar; //memo
                        case "N": return OdbcType.Numeric; //numeric
                        case "F": return OdbcType.Decimal; //float
                        case "Q": return OdbcType.VarBinary; //varbinary
                        case "V": return OdbcType.VarChar; //varchar
                    }
                }
            }

            // Reached when no row matches the name, or when the matching row's code is not listed;
            // the result is then OdbcType.Int.
            return OdbcType.Int;
        }

        public DbType GetDbType(OdbcType odbcType)
        {
            // Values not listed here fall to DbType.String; Decimal and VarBinary, which
            // GetOdbcType can return, are among them. Text and VarChar both map to AnsiString.
            switch(odbcType) {
                case OdbcType.Text: return DbType.AnsiString;
                case OdbcType.Bit: return DbType.Boolean;
                case OdbcType.TinyInt: return DbType.Byte;
                case OdbcType.Binary: return DbType.Binary;
                case OdbcType.Char: return DbType.AnsiStringFixedLength;
                case OdbcType.DateTime: return DbType.DateTime;
                case OdbcType.Numeric: return DbType.Decimal;
                case OdbcType.Double: return DbType.Double;
                case OdbcType.Real: return DbType.Single;
                case OdbcType.UniqueIdentifier: return DbType.Guid;
                case OdbcType.SmallInt: return DbType.Int16;
                case OdbcType.Int: return DbType.Int32;
                case OdbcType.BigInt: return DbType.Int64;
                case OdbcType.NVarChar: return DbType.String;
                case OdbcType.Time: return DbType.Time;
                case OdbcType.VarChar: return DbType.AnsiString;
                case OdbcType.Date: return DbType.Date;
                case OdbcType.NChar: return DbType.StringFixedLength;
                default: return DbType.String;
            }
        }
    }
}
