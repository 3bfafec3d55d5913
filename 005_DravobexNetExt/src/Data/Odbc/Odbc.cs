using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Odbc;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Dravobex.NetExt.Data.Odbc {
    /// <summary>
    /// Native ODBC calls that enumerate system DSNs directly, without opening a connection.
    /// </summary>
    public class Odbc {

        //----- ODBC constants -----------------------------------------------

        public const ushort SQL_HANDLE_ENV = 1;
        public const ushort SQL_HANDLE_DBC = 2;

        public const short SQL_SUCCESS = 0;
        public const short SQL_SUCCESS_WITH_INFO = 1;
        public const short SQL_NO_DATA = 100;

        public const int SQL_ATTR_ODBC_VERSION = 200;
        public const int SQL_OV_ODBC3 = 3;

        public const short SQL_FETCH_NEXT = 1;
        public const short SQL_FETCH_FIRST = 2;
        /// <summary>
        /// Starts the enumeration at system DSNs only; the next calls keep going with
        /// SQL_FETCH_NEXT.
        /// </summary>
        public const short SQL_FETCH_FIRST_SYSTEM = 32;

        /// <summary>
        /// The DSN buffer capacity. A longer name is cut off, and the call then reports success
        /// with info.
        /// </summary>
        public const int MAX_DSN_LENGTH = 32;

        public const ushort SQL_DBMS_NAME = 17;
        public const ushort SQL_DBMS_VER = 18;
        public const short SQL_NTS = -3;
        public const ushort SQL_DRIVER_NOPROMPT = 0;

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
            System.Text.StringBuilder DSN = //string
                new System.Text.StringBuilder(MAX_DSN_LENGTH);
            System.Text.StringBuilder DesStr = //string
                new System.Text.StringBuilder(128);

            short DSNLen = 0;			    //short
            short DesStrLen = 0;		    //short

            List<string> retList = new List<string>();

            try
            {
                ret = SQLAllocHandle(SQL_HANDLE_ENV, 0, out hEnv);
                if((ret != SQL_SUCCESS) && (ret != SQL_SUCCESS_WITH_INFO))
                {
                    throw new Exception("Could not allocate ODBC Environment handle");
                }

                // ODBC 3 behaviour must be declared on the environment before any other call uses
                // it.
                ret = SQLSetEnvAttr(hEnv, SQL_ATTR_ODBC_VERSION, (IntPtr)SQL_OV_ODBC3, 0);
                if((ret != SQL_SUCCESS) && (ret != SQL_SUCCESS_WITH_INFO))
                {
                    throw new Exception("Could not setup ODBC Environment handle");
                }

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
                // SQL_NO_DATA on the first fetch means no system DSNs exist, which yields an empty
                // list, not an error.
                if((ret != SQL_SUCCESS) &&
                    (ret != SQL_SUCCESS_WITH_INFO) &&
                    (ret != SQL_NO_DATA)
                )
                {
                    throw new Exception("Error getting ODBC Data Sources");
                }

                // The loop runs until SQL_NO_DATA; each success leaves the next name in the DSN
                // buffer.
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
                // The environment handle is freed whether enumeration worked or threw.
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
            IntPtr hEnv = IntPtr.Zero;
            IntPtr hDbc = IntPtr.Zero;
            bool connected = false;
            try
            {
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
                    throw new Exception("Could not connect to the ODBC data source");
                }
                connected = true;

                System.Data.DataTable dt = new System.Data.DataTable("DataSourceInformation");
                dt.Columns.Add("DataSourceProductName", typeof(string));
                dt.Columns.Add("DataSourceProductVersion", typeof(string));
                System.Text.StringBuilder name = new System.Text.StringBuilder(256);
                System.Text.StringBuilder version = new System.Text.StringBuilder(256);
                SQLGetInfoW(hDbc, SQL_DBMS_NAME, name, (short)(name.Capacity * 2), out outLength);
                SQLGetInfoW(hDbc, SQL_DBMS_VER, version, (short)(version.Capacity * 2), out outLength);
                dt.Rows.Add(name.ToString(), version.ToString());
                return dt;
            }
            finally
            {
                if(connected) SQLDisconnect(hDbc);
                if(hDbc != IntPtr.Zero) SQLFreeHandle(SQL_HANDLE_DBC, hDbc);
                if(hEnv != IntPtr.Zero) SQLFreeHandle(SQL_HANDLE_ENV, hEnv);
            }
        }
    }
}
