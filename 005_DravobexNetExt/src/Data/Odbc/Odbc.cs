/*
 * Calls the native ODBC driver manager through P/Invoke. It lists system DSN names and builds the
 * "DataSourceInformation", "Tables", "Views" and "Columns" schema tables by hand where System.Data
 * offers no ODBC schema support. Each public method allocates its own environment handle and
 * declares ODBC 3 behaviour on it. The schema methods open a connection through Connect and
 * release it through Disconnect in a finally block. No handle is kept between calls, so the
 * methods share no state; results come back as a list or as DataTables of string cells.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Odbc;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Dravobex.NetExt.Data.Odbc {
    public class Odbc {

        //----- ODBC constants -----------------------------------------------

        public const ushort SQL_HANDLE_ENV = 1;
        public const ushort SQL_HANDLE_DBC = 2;
        public const ushort SQL_HANDLE_STMT = 3;

        /// <summary>
        /// Both success codes count as success everywhere in this class, and SQL_NO_DATA marks the
        /// end of a DSN list or of fetched rows.
        /// </summary>
        public const short SQL_SUCCESS = 0;
        public const short SQL_SUCCESS_WITH_INFO = 1;
        public const short SQL_NO_DATA = 100;

        /// <summary>
        /// Set on each new environment handle before it is used, so the driver manager applies ODBC
        /// 3 behaviour.
        /// </summary>
        public const int SQL_ATTR_ODBC_VERSION = 200;
        public const int SQL_OV_ODBC3 = 3;

        public const short SQL_FETCH_NEXT = 1;
        public const short SQL_FETCH_FIRST = 2;
        /// <summary>
        /// Direction for the first SQLDataSources call, which limits the listing to system DSNs;
        /// later calls continue with SQL_FETCH_NEXT.
        /// </summary>
        public const short SQL_FETCH_FIRST_SYSTEM = 32;

        public const int MAX_DSN_LENGTH = 32;

        public const ushort SQL_DBMS_NAME = 17;
        public const ushort SQL_DBMS_VER = 18;
        /// <summary>
        /// Passed as a string length to mean the string is null-terminated; Length uses it for
        /// every non-null catalog argument.
        /// </summary>
        public const short SQL_NTS = -3;
        public const ushort SQL_DRIVER_NOPROMPT = 0;
        /// <summary>
        /// SQL_C_WCHAR makes SQLGetData read every catalog value as a wide string, and
        /// SQL_NULL_DATA is the indicator value that marks a NULL cell.
        /// </summary>
        public const short SQL_C_WCHAR = -8;
        public const long SQL_NULL_DATA = -1;

        //----- imports ------------------------------------------------------

        [DllImport("odbc32.dll", CharSet = CharSet.Auto)]
        private static extern short SQLDataSources(
            IntPtr EnvironmentHandle,
            short Direction,
            System.Text.StringBuilder ServerName,
            short BufferLength1,
            ref short NameLength1Ptr,
            System.Text.StringBuilder Description,
            short BufferLength2,
            ref short NameLength2Ptr
        );

        /// <summary>
        /// This overload allocates the environment, whose parent handle is passed as the integer 0;
        /// the IntPtr overload below is used for connection and statement handles.
        /// </summary>
        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        private static extern short SQLAllocHandle(
            ushort HandleType,
            int InputHandle,
            out IntPtr OutputHandle
        );

        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        private static extern short SQLFreeHandle(
            ushort HandleType,
            IntPtr InputHandle
        );

        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        private static extern short SQLAllocHandle(
            ushort HandleType,
            IntPtr InputHandle,
            out IntPtr OutputHandle
        );

        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        private static extern short SQLDriverConnectW(
            IntPtr ConnectionHandle,
            IntPtr WindowHandle,
            string InConnectionString,
            short StringLength1,
            System.Text.StringBuilder OutConnectionString,
            short BufferLength,
            out short StringLength2Ptr,
            ushort DriverCompletion
        );

        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        private static extern short SQLGetInfoW(
            IntPtr ConnectionHandle,
            ushort InfoType,
            System.Text.StringBuilder InfoValue,
            short BufferLength,
            out short StringLengthPtr
        );

        [DllImport("odbc32.dll")]
        private static extern short SQLDisconnect(IntPtr ConnectionHandle);

        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        private static extern short SQLTablesW(
            IntPtr StatementHandle,
            string CatalogName, short NameLength1,
            string SchemaName, short NameLength2,
            string TableName, short NameLength3,
            string TableType, short NameLength4
        );

        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        private static extern short SQLColumnsW(
            IntPtr StatementHandle,
            string CatalogName, short NameLength1,
            string SchemaName, short NameLength2,
            string TableName, short NameLength3,
            string ColumnName, short NameLength4
        );

        [DllImport("odbc32.dll")]
        private static extern short SQLNumResultCols(IntPtr StatementHandle, out short ColumnCount);

        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        private static extern short SQLDescribeColW(
            IntPtr StatementHandle,
            ushort ColumnNumber,
            System.Text.StringBuilder ColumnName,
            short BufferLength,
            out short NameLength,
            out short DataType,
            out UIntPtr ColumnSize,
            out short DecimalDigits,
            out short Nullable
        );

        [DllImport("odbc32.dll")]
        private static extern short SQLFetch(IntPtr StatementHandle);

        [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
        private static extern short SQLGetData(
            IntPtr StatementHandle,
            ushort ColumnNumber,
            short TargetType,
            System.Text.StringBuilder TargetValue,
            IntPtr BufferLength,
            out IntPtr StrLen_or_Ind
        );

        [DllImport("odbc32.dll", SetLastError = true)]
        private static extern short SQLSetEnvAttr(
            IntPtr envHandle,
            ushort attribute,
            IntPtr attrValue,
            int stringLength
        );

        //--------------------------------------------------------------------

        public static List<string> GetSystemDataSources()
        {
            //NOTE: GetDataSourceProductName returns "" for System DSNs
            //      and so we cannot use "ods.GetSchema("DataSourceInformation")

            IntPtr hEnv = IntPtr.Zero;	    //long
            short ret = 0;				    //short
            // One buffer of MAX_DSN_LENGTH characters is reused for every name; each pass copies
            // it into the list with ToString before the next call overwrites it.
            System.Text.StringBuilder DSN = //string
                new System.Text.StringBuilder(MAX_DSN_LENGTH);
            System.Text.StringBuilder DesStr = //string
                new System.Text.StringBuilder(128);

            short DSNLen = 0;			    //short
            short DesStrLen = 0;		    //short

            List<string> retList = new List<string>();

            try
            {
                // Passing 0 selects the int overload, which allocates a top-level environment. Any
                // failure below throws, and the finally block frees hEnv whenever it is non-zero.
                ret = SQLAllocHandle(SQL_HANDLE_ENV, 0, out hEnv);
                if((ret != SQL_SUCCESS) && (ret != SQL_SUCCESS_WITH_INFO))
                {
                    throw new Exception("Could not allocate ODBC Environment handle");
                }

                // Declares ODBC 3 behaviour on the new environment before it is used, as Connect
                // also does.
                ret = SQLSetEnvAttr(hEnv, SQL_ATTR_ODBC_VERSION, (IntPtr)SQL_OV_ODBC3, 0);
                if((ret != SQL_SUCCESS) && (ret != SQL_SUCCESS_WITH_INFO))
                {
                    throw new Exception("Could not setup ODBC Environment handle");
                }

                // The first call fetches the first system DSN; SQL_NO_DATA here means none exist,
                // and the list comes back empty.
                ret = SQLDataSources(
                    hEnv,
                    SQL_FETCH_FIRST_SYSTEM,
                    DSN,
                    ((short)(DSN.Capacity)),
                    ref DSNLen,
                    DesStr,
                    ((short)(DesStr.Capacity)),
                    ref DesStrLen
                );
                if((ret != SQL_SUCCESS) &&
                    (ret != SQL_SUCCESS_WITH_INFO) &&
                    (ret != SQL_NO_DATA)
                )
                {
                    throw new Exception("Error getting ODBC Data Sources");
                }

                // Each successful call has filled DSN with one name, which is added before the
                // next is asked for. The loop ends on SQL_NO_DATA, and any other code throws.
                while((ret == SQL_SUCCESS) || (ret == SQL_SUCCESS_WITH_INFO))
                {
                    retList.Add(DSN.ToString());
                    
                    ret = SQLDataSources(
                        hEnv,	
                        SQL_FETCH_NEXT,
                        DSN,
                        ((short)(DSN.Capacity)),
                        ref DSNLen,
                        DesStr,
                        ((short)(DesStr.Capacity)),
                        ref DesStrLen
                    );
                    if((ret != SQL_SUCCESS) &&
                       (ret != SQL_SUCCESS_WITH_INFO) &&
                       (ret != SQL_NO_DATA)
                    )
                    {
                        throw new Exception("Error getting ODBC Data Sources");
                    }
                }
            }
            finally
            {
                // Runs on every exit, including the exceptions above, so the environment handle is
                // released even when listing fails.
                if(hEnv != IntPtr.Zero) ret = SQLFreeHandle(SQL_HANDLE_ENV, hEnv);
            }

            return retList;
        }

        /// <summary>
        /// The "DataSourceInformation" schema row (product name and version), asked of the driver
        /// directly: Mono's System.Data carries no ODBC metadata, so OdbcConnection.GetSchema fails
        /// there.
        /// </summary>
        public static System.Data.DataTable GetDataSourceInformation(string connectionString)
        {
            // Connect either returns both handles ready or throws after freeing what it allocated,
            // so the try starts only once there is something to release.
            IntPtr hEnv, hDbc;
            Connect(connectionString, out hEnv, out hDbc);
            try
            {
                // The table mimics the single row of
                // OdbcConnection.GetSchema("DataSourceInformation"), with only the two columns
                // that OdbcDataSourceCommand reads.
                System.Data.DataTable dt = new System.Data.DataTable("DataSourceInformation");
                dt.Columns.Add("DataSourceProductName", typeof(string));
                dt.Columns.Add("DataSourceProductVersion", typeof(string));
                System.Text.StringBuilder name = new System.Text.StringBuilder(256);
                System.Text.StringBuilder version = new System.Text.StringBuilder(256);
                short length;
                // SQLGetInfoW takes the buffer size in bytes, so a 256-character buffer is passed
                // as 512.
                SQLGetInfoW(hDbc, SQL_DBMS_NAME, name, (short)(name.Capacity * 2), out length);
                SQLGetInfoW(hDbc, SQL_DBMS_VER, version, (short)(version.Capacity * 2), out length);
                dt.Rows.Add(name.ToString(), version.ToString());
                return dt;
            }
            finally
            {
                // Disconnects and frees both handles whether the row was built or an exception was
                // thrown.
                Disconnect(hEnv, hDbc);
            }
        }

        /// <summary>
        /// The "Tables", "Views" and "Columns" schema collections for Mono (see above), read with the
        /// ODBC catalog functions. The restrictions are catalog, schema, table (and column).
        /// </summary>
        public static System.Data.DataTable GetCatalogSchema(string connectionString, string collection, string[] restrictions)
        {
            // Restrictions are copied into a fixed array of four, so missing ones are null and
            // extra ones are ignored; {null, "dbo"} becomes {null, "dbo", null, null}.
            string[] r = new string[4];
            if(restrictions != null) Array.Copy(restrictions, r, Math.Min(restrictions.Length, 4));
            IntPtr hEnv, hDbc, hStmt = IntPtr.Zero;
            Connect(connectionString, out hEnv, out hDbc);
            try
            {
                // The statement handle is allocated from the open connection and carries the
                // catalog result set read below.
                SQLAllocHandle(SQL_HANDLE_STMT, hDbc, out hStmt);
                short ret;
                // Tables and Views share SQLTablesW and differ only in the type filter passed,
                // "TABLE" or "VIEW". Columns passes the fourth restriction as the column name, and
                // any other collection name throws NotSupportedException.
                if(collection == "Tables" || collection == "Views")
                    ret = SQLTablesW(hStmt, r[0], Length(r[0]), r[1], Length(r[1]), r[2], Length(r[2]), collection == "Views" ? "VIEW" : "TABLE", SQL_NTS);
                else if(collection == "Columns")
                    ret = SQLColumnsW(hStmt, r[0], Length(r[0]), r[1], Length(r[1]), r[2], Length(r[2]), r[3], Length(r[3]));
                else
                    throw new NotSupportedException("The schema collection " + collection + " is not available on this runtime.");
                // A failed catalog call stops here, before any DataTable is built.
                if((ret != SQL_SUCCESS) && (ret != SQL_SUCCESS_WITH_INFO))
                {
                    throw new Exception("Could not read the ODBC catalog");
                }

                // The DataTable is named after the collection and gets one string column per
                // result column, named as the driver reports it. Those names, such as TABLE_SCHEM
                // and TABLE_NAME, are what GetTables and GetColumns look up.
                System.Data.DataTable dt = new System.Data.DataTable(collection);
                short columnCount;
                SQLNumResultCols(hStmt, out columnCount);
                for(ushort i = 1; i <= columnCount; i++)
                {
                    System.Text.StringBuilder name = new System.Text.StringBuilder(128);
                    short nameLength, dataType, decimalDigits, nullable;
                    UIntPtr columnSize;
                    SQLDescribeColW(hStmt, i, name, (short)name.Capacity, out nameLength, out dataType, out columnSize, out decimalDigits, out nullable);
                    dt.Columns.Add(name.ToString(), typeof(string));
                }
                // Rows are fetched until SQLFetch returns anything other than a success code,
                // normally SQL_NO_DATA after the last row.
                while(((ret = SQLFetch(hStmt)) == SQL_SUCCESS) || (ret == SQL_SUCCESS_WITH_INFO))
                {
                    object[] values = new object[columnCount];
                    for(ushort i = 1; i <= columnCount; i++)
                    {
                        // Each cell is read as a wide string into a 1024-character buffer, passed
                        // as 2048 bytes because SQLGetData counts bytes.
                        System.Text.StringBuilder value = new System.Text.StringBuilder(1024);
                        IntPtr indicator;
                        SQLGetData(hStmt, i, SQL_C_WCHAR, value, (IntPtr)(value.Capacity * 2), out indicator);
                        // An indicator of SQL_NULL_DATA stores DBNull.Value, so NULL cells stay
                        // distinct from empty strings.
                        values[i - 1] = (indicator.ToInt64() == SQL_NULL_DATA) ? (object)DBNull.Value : value.ToString();
                    }
                    dt.Rows.Add(values);
                }
                return dt;
            }
            finally
            {
                // The statement is freed before Disconnect frees the connection it belongs to.
                if(hStmt != IntPtr.Zero) SQLFreeHandle(SQL_HANDLE_STMT, hStmt);
                Disconnect(hEnv, hDbc);
            }
        }

        /// <summary>
        /// Gives the length argument for a catalog string: 0 for a null argument, otherwise SQL_NTS
        /// so the driver reads up to the terminating null.
        /// </summary>
        private static short Length(string value)
        {
            return value == null ? (short)0 : SQL_NTS;
        }

        /// <summary>
        /// Each step runs only if the previous one returned a success code: allocate the
        /// environment, declare ODBC 3, allocate the connection, connect. The first failure skips
        /// the rest, frees whichever handles are non-zero and throws, so callers receive handles
        /// only on success.
        /// </summary>
        private static void Connect(string connectionString, out IntPtr hEnv, out IntPtr hDbc)
        {
            hDbc = IntPtr.Zero;
            short ret = SQLAllocHandle(SQL_HANDLE_ENV, 0, out hEnv);
            if((ret == SQL_SUCCESS) || (ret == SQL_SUCCESS_WITH_INFO))
                ret = SQLSetEnvAttr(hEnv, SQL_ATTR_ODBC_VERSION, (IntPtr)SQL_OV_ODBC3, 0);
            if((ret == SQL_SUCCESS) || (ret == SQL_SUCCESS_WITH_INFO))
                ret = SQLAllocHandle(SQL_HANDLE_DBC, hEnv, out hDbc);
            short outLength;
            if((ret == SQL_SUCCESS) || (ret == SQL_SUCCESS_WITH_INFO))
                ret = SQLDriverConnectW(hDbc, IntPtr.Zero, connectionString, SQL_NTS, null, 0, out outLength, SQL_DRIVER_NOPROMPT);
            if((ret != SQL_SUCCESS) && (ret != SQL_SUCCESS_WITH_INFO))
            {
                if(hDbc != IntPtr.Zero) SQLFreeHandle(SQL_HANDLE_DBC, hDbc);
                if(hEnv != IntPtr.Zero) SQLFreeHandle(SQL_HANDLE_ENV, hEnv);
                throw new Exception("Could not connect to the ODBC data source");
            }
        }

        /// <summary>
        /// Order matters: the connection is disconnected before its handle is freed, and the
        /// connection handle is freed before the environment it was allocated from.
        /// </summary>
        private static void Disconnect(IntPtr hEnv, IntPtr hDbc)
        {
            SQLDisconnect(hDbc);
            SQLFreeHandle(SQL_HANDLE_DBC, hDbc);
            SQLFreeHandle(SQL_HANDLE_ENV, hEnv);
        }
    }
}
