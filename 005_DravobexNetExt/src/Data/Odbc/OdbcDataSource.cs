/*
 * Holds an ODBC connection string built from a DSN and optional credentials, hands out connections
 * made from it, and reads schema collections through a freshly opened connection on each call.
 * Under Mono the schema calls go to the native helpers in Odbc instead of
 * OdbcConnection.GetSchema. CreateOdbcDataSourceCommand passes the instance to the factory, which
 * reads the product name through GetSchema to pick a dialect.
 */
using System.Data;
using System.Data.Odbc;

namespace Dravobex.NetExt.Data.Odbc
{
    public class OdbcDataSource
    {
        //--------------------------------------------------------------------
        //--- constructors
        //--------------------------------------------------------------------
        
        public OdbcDataSource(string dsn) : this(dsn, null, null, false) { }

        /// <summary>
        /// Set once by BuildConnectionString in the constructor and read by every connection
        /// method.
        /// </summary>
        private string _connectionString = "";

        public OdbcDataSource(string dsn, string user, string pass, bool useBracketedConnectionString)
        {
            this.BuildConnectionString(dsn, user, pass, useBracketedConnectionString);
        }

        //--------------------------------------------------------------------
        //--- connection methods
        //--------------------------------------------------------------------
        
        public void TestConnection()
        {
            // Opens and immediately disposes a connection; a failure surfaces as the exception
            // thrown by Open.
            using(OdbcConnection con = new OdbcConnection(this._connectionString))
            {
                con.Open();
            }
        }

        /// <summary>
        /// Returns an unopened connection; the caller owns it and must dispose it.
        /// </summary>
        public OdbcConnection GetConnection()
        {
            OdbcConnection con = new OdbcConnection(this._connectionString);
            return con;
        }

        public DataTable GetSchema(string collection, string[] restrictions)
        {
            DataTable dt = null;
            using(OdbcConnection con = GetConnection())
            {
                string col = collection;
                // A null or empty collection name asks for the list of available collections.
                if(string.IsNullOrEmpty(col)) col = "MetaDataCollections";

                //NOTE: con.Open() is REQUIRED for accessing "DataSourceInformation"
                con.Open();
                // Mono has no ODBC schema metadata; there the driver is asked directly.
                if(System.Type.GetType("Mono.Runtime") != null)
                {
                    // The connection opened above is still disposed when this return leaves the
                    // using block.
                    return col == "DataSourceInformation"
                        ? Odbc.GetDataSourceInformation(this._connectionString)
                        : Odbc.GetCatalogSchema(this._connectionString, col, restrictions);
                }
                // A null restrictions array uses the one-argument overload instead of passing null
                // through.
                if(restrictions == null)
                {
                    dt = con.GetSchema(col);
                }
                else
                {
                    dt = con.GetSchema(col, restrictions);
                }
            }

            return dt;
        }

        //--------------------------------------------------------------------
        //--- factory methods
        //--------------------------------------------------------------------

        public OdbcDataSourceCommand CreateOdbcDataSourceCommand()
        {
            return OdbcDataSourceCommand.Create(this);
        }

        //--------------------------------------------------------------------
        //--- helpers
        //--------------------------------------------------------------------

        private void BuildConnectionString(string dsn, string user, string pass, bool useBracketedConnectionString)
        {
            // DSN "Sales", user "u" and password null give DSN=Sales;UID=u;PWD=, or
            // DSN=Sales;UID={u};PWD={} when bracketed.
            this._connectionString = string.Format("DSN={0}", dsn);

            // Credentials are appended only when at least one is non-empty; a null one then
            // becomes an empty value.
            if(
                ((user != null) && (user != "")) ||
                ((pass != null) && (pass != ""))
            )
            {
                // The doubled braces in the format string produce literal braces around each
                // value.
                if(useBracketedConnectionString == true)
                {
                    //NOTE: If the string does not use brackets, Crystal Reports may fail
                    //      with INVALID SERVER ERROR.

                    this._connectionString += string.Format(";UID={{{0}}};PWD={{{1}}}", user ?? "", pass ?? "");
                }
                else
                {
                    this._connectionString += string.Format(";UID={0};PWD={1}", user ?? "", pass ?? "");
                }
            }
        }
    }
}
