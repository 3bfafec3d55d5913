using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using System.Globalization;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /* ***************************************************************************** */
    /**
     * <summary>ADO.NET methods for accessing the database</summary>
     */
    [Serializable()]
    public static class SQLHelper /** @nosubgrouping */
    {
        /// <summary>
        /// Applied to every SqlCommand built here; the SMO batch path sets its own much longer
        /// statement timeout instead.
        /// </summary>
        static readonly int CommandTimeOut = 120; //seconds


        /* ********************************************** */
        /* ExecuteBatch */
        /* ********************************************** */

        /// <summary>runs a sql string using SMO so that it supports go statements</summary>
        /// <param name="ConnectionString">the connection to use</param>
        /// <param name="sql">the sql to run</param>
        /// <returns>returns the value returned by ServerConnection.ExecuteNonQuery (the rows affected)</returns>
        internal static Int32 ExecuteBatch
        (
            string      ConnectionString,
            string      sql
        )
        {
            return ExecuteBatch(ConnectionString, sql, null);
        }

        /// <summary>runs a sql string using SMO so that it redirects info messages while it is running</summary>
        /// <param name="ConnectionString">the connection to use</param>
        /// <param name="sql">the sql to run</param>
        /// <param name="infoMessage">the optional callback to run whenever an info message is reported</param>
        /// <returns>returns the value returned by ServerConnection.ExecuteNonQuery (the rows affected)</returns>
        internal static Int32 ExecuteBatch(
            string          ConnectionString,
            string          sql,
            Action<string>  infoMessage)
        {
            // Both arguments are checked before any connection object is created, so a null never
            // opens a connection.
            if (ConnectionString == null) throw (new ArgumentNullException("ConnectionString"));

            if (sql == null) throw (new ArgumentNullException("sql"));

            Microsoft.Data.SqlClient.SqlConnection con = null;
            Server svr = null;

            try
            {
                // The connection is not opened here; ServerConnection opens it on demand, and the
                // finally block closes it either way.
                con = new Microsoft.Data.SqlClient.SqlConnection(ConnectionString);

                if (infoMessage != null)
                {
                    // The handler must be attached before SMO runs the script, or messages printed
                    // early in the batch are lost. One event can carry several errors, so each
                    // message is forwarded on its own.
                    con.InfoMessage += (sender, e) =>
                    {
                        foreach (Microsoft.Data.SqlClient.SqlError err in e.Errors)
                        {
                            infoMessage(err.Message);
                        }
                    };
                }

                // SMO's ExecuteNonQuery splits the script on GO separators itself, which a plain
                // SqlCommand cannot do.
                svr = new Server(new ServerConnection(con));

                // 86400 seconds, so long maintenance or upgrade scripts are not cut off by the 120
                // second default used elsewhere.
                svr.ConnectionContext.StatementTimeout = 60 * 60 * 24; //24 hours

                return svr.ConnectionContext.ExecuteNonQuery(sql);
            }
            finally
            {
                // Disconnect comes first so SMO releases its context before the underlying
                // SqlConnection is closed.
                if (svr != null)
                {
                    svr.ConnectionContext.Disconnect();
                }
                if (con != null)
                {
                    con.Close();
                }
            }
        }


        /* ********************************************** */
        /* ExecuteNonQuery */
        /* ********************************************** */

        /// <summary>runs a sql command with no results (this handles go statements)</summary>
        /// <param name="ConnectionString">the connection to use</param>
        /// <param name="sql">the query to run (this handles go statements)</param>
        /// <returns>returns the value returned by SqlCommand.ExecuteNonQuery (the rows affected)</returns>
        internal static Int32 ExecuteNonQuery
        (
            string      ConnectionString,
            string      sql
        )
        {
            //manually split up the commands that were separated with the GO statement

            string[] commands = sql.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            // This list is filled nowhere; all surviving lines go into the single builder below.
            List<string> queries = new List<string>();
            StringBuilder newQueryBuilder = new StringBuilder();

            foreach (var command in commands)
            {
                string trimmedCommand = command.Trim();

                // Whole lines reading GO in any case are dropped, along with blank lines. GO
                // inside a longer line is kept, so "GO 5" or "GO -- note" pass through as text.
                // With every GO removed, the batches run as one command, so statements that must
                // start a batch, such as CREATE PROCEDURE, can fail here.
                if (string.Compare(trimmedCommand, "GO", ignoreCase: true) != 0 && trimmedCommand.Length > 0)
                {
                    // Each line is trimmed of leading and trailing whitespace before it is
                    // appended, so indentation inside string literals that span lines is lost.
                    newQueryBuilder.Append(trimmedCommand);
                    newQueryBuilder.AppendLine();
                }
            }

            Int32 result = 0;

          // A null sql fails at sql.Split above with NullReferenceException, never with the
          // ArgumentNullException of the overload called here.
          result = ExecuteNonQuery(ConnectionString, newQueryBuilder.ToString(), null);

            return result;
        }

        /// <summary>runs a sql command with no results</summary>
        /// <param name="ConnectionString">the connection to use</param>
        /// <param name="sql">the sql to run</param>
        /// <param name="SqlParameters">the sql parameters to fill into the sql with (pass null if there are not any)</param>
        /// <returns>returns the value returned by SqlCommand.ExecuteNonQuery (the rows affected)</returns>
        internal static Int32 ExecuteNonQuery
        (
            string                  ConnectionString,
            string                  sql,
            MySqlParameterCollection  SqlParameters
        )
        {
            if (ConnectionString == null) throw (new ArgumentNullException("ConnectionString"));

            if (sql == null) throw (new ArgumentNullException("sql"));

            SqlConnection con = null;

            try
            {
                con = new SqlConnection(ConnectionString);
                // The SqlCommand is not disposed; only the connection is closed in the finally
                // block.
                SqlCommand cmd = new SqlCommand(sql, con);

                // Parameters are attached before the connection opens. A SqlParameter can belong
                // to only one command at a time.
                FillSQLParameters(cmd, SqlParameters);

                cmd.CommandTimeout = CommandTimeOut;

                con.Open();

                Int32 retVal = cmd.ExecuteNonQuery();

                // Clearing detaches the parameters so the caller can reuse the same SqlParameter
                // objects on another command. On an exception this line is skipped and they stay
                // attached.
                cmd.Parameters.Clear();
                return retVal;
            }
            finally
            {
                if (con != null)
                {
                    con.Close();
                }
            }
        }


        /* ********************************************** */
        /* ExecuteScalar */
        /* ********************************************** */

        /// <summary>runs a sql command and returns the first column of the first row</summary>
        /// <param name="ConnectionString">the connection to use</param>
        /// <param name="sql">the sql to run</param>
        /// <returns>returns the value returned by SqlCommand.ExecuteScalar (the first column of the first row of the returned result set)</returns>
        internal static Int32 ExecuteScalar
        (
            string      ConnectionString,
            string      sql
        )
        {
            return ExecuteScalar(ConnectionString, sql, null);
        }

        /// <summary>runs a sql command and returns the first column of the first row</summary>
        /// <param name="ConnectionString">the connection to use</param>
        /// <param name="sql">the sql to run</param>
        /// <param name="SqlParameters">the parameters to fill into the sql with</param>
        /// <returns>returns the value returned by SqlCommand.ExecuteScalar (the first column of the first row of the returned result set)</returns>
        internal static Int32 ExecuteScalar
        (
            string                  ConnectionString,
            string                  sql,
            MySqlParameterCollection  SqlParameters
        )
        {
            if (ConnectionString == null) throw (new ArgumentNullException("ConnectionString"));

            if (sql == null) throw (new ArgumentNullException("sql"));

            SqlConnection con = null;

            try
            {
                con = new SqlConnection(ConnectionString);
                SqlCommand cmd = new SqlCommand(sql, con);

                FillSQLParameters(cmd, SqlParameters);

                cmd.CommandTimeout = CommandTimeOut;

                con.Open();

                // The direct cast throws when the first column is not an Int32 (for example bigint
                // or decimal), and a null result (no rows) also throws. DBNull throws
                // InvalidCastException.
                Int32 retVal = (Int32)cmd.ExecuteScalar();

                cmd.Parameters.Clear();
                return retVal;
            }
            finally
            {
                if (con != null)
                {
                    con.Close();
                }
            }
        }


        /* ********************************************** */
        /* ExecuteDataSet */
        /* ********************************************** */

        /// <summary>runs a sql query and returns a dataset of the result</summary>
        /// <param name="ConnectionString">the connection to use</param>
        /// <param name="sql">the query to run</param>
        /// <returns>a dataset of the result filled by SqlDataAdapter.Fill (will have Tables officially named TABLE, TABLE1, TABLE2, etc.)</returns>
        internal static DataSet ExecuteDataSet
        (
            string          ConnectionString,
            string          sql
        )
        {
            return ExecuteDataSet(ConnectionString, sql, null);
        }

        /// <summary>runs a sql query and returns a dataset of the result</summary>
        /// <param name="ConnectionString">the connection to use</param>
        /// <param name="sql">the query to run</param>
        /// <param name="SqlParameters">the parameters to fill into the sql with</param>
        /// <returns>a dataset of the result filled by SqlDataAdapter.Fill (will have Tables officially named TABLE, TABLE1, TABLE2, etc.)</returns>
        internal static DataSet ExecuteDataSet
        (
            string          ConnectionString,
            string          sql,
            MySqlParameterCollection  SqlParameters
        )
        {
            if (ConnectionString == null) throw (new ArgumentNullException("ConnectionString"));

            if (sql == null) throw (new ArgumentNullException("sql"));

            SqlConnection con = null;

            try
            {
                con = new SqlConnection(ConnectionString);
                SqlCommand cmd = new SqlCommand(sql, con);

                FillSQLParameters(cmd, SqlParameters);

                cmd.CommandTimeout = CommandTimeOut;

                SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                // AddWithKey brings primary key and schema information into each DataTable, so
                // later Find or merge calls can locate rows by key.
                adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;

                DataSet ds = new DataSet();

                con.Open();
                // Fill opens the connection itself when it is closed; opening it first keeps it
                // open across all result sets until the finally block.
                adapter.Fill(ds);

                return ds;
            }
            finally
            {
                if (con != null)
                {
                    con.Close();
                }
            }
        }


        /* ********************************************** */
        /* FillSQLParameters */
        /* ********************************************** */

        static private void FillSQLParameters(SqlCommand cmd, MySqlParameterCollection SqlParameters)
        {
            // Null means there are no parameters, so the command runs unchanged.
            if (SqlParameters == null) return;

            // Each element is cast to SqlParameter; an element of any other type throws
            // InvalidCastException.
            foreach (SqlParameter param in SqlParameters)
            {
                cmd.Parameters.Add(param);
            }
        }


        /* ********************************************** */
        /* DataViewExpression */
        /* ********************************************** */

        /// <summary>sql escape methods needed for dynamic filtering and sorting sql</summary>
        public static class DataViewExpression /** @nosubgrouping */
        {
            /// <summary>escapes a column name so that it can be used in a dynamic sql statement</summary>
            /// <param name="name">the column name to escape</param>
            /// <returns>the escaped column name</returns>
            public static string EscapeColumnName(string name)
            {
                // [ => All column names will be escaped.
                // ] => This is the column name delimiter '[' and ']'.
                // \ => This is the escape char.
                //
                // Column name definition (backslah is the escape caracter for ']', so to use
                // character ']' as specified it has to be preceeded by a backslash):
                //
                //      Woud be escaped as:     [\]]]
                //      Exp. usage:             “Select * From Products Where [\]] = True”

                // The string to be built
                string strCN = name;

                // First off, escape the scape character itself
                strCN = strCN.Replace("\\", "\\\\");

                // Backslashes are doubled first so the backslash added here before ']' is not
                // doubled again. For example, a]b\ becomes [a\]b\\].
                strCN = strCN.Replace("]", "\\]");

                // Let's build up the resulting string
                strCN = "[" + strCN + "]";

                // Return the escaped string
                return strCN;
            }

            /// <summary>escapes a string so that it can be used in a dynamic sql statement</summary>
            /// <param name="val">the string to escape</param>
            /// <returns>the escaped string</returns>
            public static string EscapeStringValue(string val)
            {
                //For strings, all single quote characters “'” will have to be escaped by using 
                //               two single quote characters, like this => “Select * From Products Where 
                //               ProductName = ‘Mick O‘’Leary’”

                return val.Replace("'", "''");
            }

            /// <summary>escapes an int64 so that it can be used in a dynamic sql statement</summary>
            /// <param name="val">the int64 to escape</param>
            /// <returns>the escaped int64</returns>
            public static string EscapeInt64Value(long val)
            {
                // The invariant culture keeps the output free of group separators, so the text
                // parses the same in any server locale.
                return string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0}", val);
            }

            /// <summary>escapes a double so that it can be used in a dynamic sql statement</summary>
            /// <param name="val">the double to escape</param>
            /// <returns>the escaped double</returns>
            public static string EscapeDoubleValue(double val)
            {
                // The invariant culture always uses '.' as the decimal point. Under a
                // comma-decimal culture, 1.5 would otherwise print as "1,5" and break the
                // expression.
                return string.Format(CultureInfo.InvariantCulture.NumberFormat, "{0}", val);
            }

            /// <summary>escapes a date so that it can be used in a dynamic sql statement</summary>
            /// <param name="val">the date to escape</param>
            /// <returns>the escaped date</returns>
            public static string EscapeDateTimeValue(DateTime val)
            {
                // The '#' delimiters mark a date literal in DataColumn expressions. The invariant
                // format gives month/day/year order regardless of the thread culture.
                return string.Format(CultureInfo.InvariantCulture.DateTimeFormat, "#{0}#", val);
            }

            /// <summary>escapes a bool so that it can be used in a dynamic sql statement</summary>
            /// <param name="val">the bool to escape</param>
            /// <returns>the escaped bool</returns>
            public static string EscapeBoolValue(bool val)
            {
                // Produces "True" or "False", the literals that DataView filter expressions
                // accept.
                return val == false ? bool.FalseString : bool.TrueString;
            }
        }
    }
}
