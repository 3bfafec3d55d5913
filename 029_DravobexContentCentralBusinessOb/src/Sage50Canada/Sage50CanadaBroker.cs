/*
 * Reads from and writes to an accounting company database through native calls in a database-layer
 * DLL, after a connection-manager client turns the company file path into a host and port. The
 * operations share one pattern: map the path's .sai extension to .saj, resolve host and port, open
 * a database link, run a SELECT or a series of inserts through table links, then close the tables
 * and the link in finally blocks. Reads copy each fetched row into unmanaged memory and either
 * marshal it into a proxy struct or read raw offsets from it. The bill export runs all its inserts
 * on one link inside a transaction and draws new record ids from a next-id table, reading an id
 * before an insert and incrementing the stored counter afterwards. Dates and times cross the
 * boundary as packed-decimal structs converted with the DLL's helpers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
#region SERVICE REFERENCE
using Simply.ConnectionManagerService;
using Simply.ConnectionManagerServiceClient;
using NEXTPID = Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada.Sage50CanadaProxy;
#endregion

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada
{
    /// <summary>
    /// Holds the native bindings and all read and export logic. It keeps no static mutable state,
    /// so every call builds its own connection data and its own database link.
    /// </summary>
    public static class Sage50CanadaBroker
    {
        #region Connection Info
        /// <summary>
        /// Per-call bag of connection settings and native status codes. Each method creates its own
        /// instance and relies on it mainly for dbClient, the table name, the rows-per-fetch count
        /// and the last native result.
        /// </summary>
        private class DbConnInfo
        {
            public DbConnInfo()
            {
                // dbClient turns the company file path into host and port; each method calls
                // GetConnectionInfo on it before opening the database.
                dbClient = new ConnectionManagerServiceClient();
                tableName = string.Empty;
                // One row per fetch, so the unmanaged fetch buffers below are sized for exactly
                // one struct: 1 × the marshaled struct size.
                recordsToRetrieve = 1;
                // The three status fields start at 98 and are overwritten by native return codes;
                // the methods only ever compare them with 0, the value the code treats as success.
                DB_SUCCESS = TB_SUCCESS = Q_SUCCESS = 98;
            }

            public ConnectionManagerServiceClient dbClient { get; set; }

            public string host { get; set; }
            public string port { get; set; }

            public short dbLinkNo { get; set; }
            public string appId { get; set; }
            public string compId { get; set; }

            public short tbLinkNo { get; set; }
            public string tableName { get; set; }

            /// <summary>
            /// Multiplied by the marshaled struct size when allocating each fetch buffer, and
            /// passed as the row count to wSDBFetchRecord.
            /// </summary>
            public short recordsToRetrieve { get; set; }
            public short recordsRetrieved { get; set; }

            public short DB_SUCCESS { get; set; }
            public short TB_SUCCESS { get; set; }
            public short Q_SUCCESS { get; set; }
        }
        #endregion

        #region DLL Connectors
        [DllImport("Simply.ConnectionManagerService.dll")]
        static extern void GetConnectionInfo([MarshalAs(UnmanagedType.BStr)] string dbPath, [MarshalAs(UnmanagedType.BStr)] ref string hostNam, [MarshalAs(UnmanagedType.BStr)] ref string port, ref ConnectionManagerError pRetVal);

        /// <summary>
        /// wSDBOpenDatabase fills pDBLinkNo with the link number every later call needs. VBByRefStr
        /// marshals each string as an ANSI buffer passed by reference, so the native side may write
        /// back into the caller's variables, which is why callers pass locals by ref. All these
        /// imports return a short that the callers treat as success only when it is 0.
        /// </summary>
        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int16 wSDBOpenDatabase(ref short pDBLinkNo, short wFlags, [MarshalAs(UnmanagedType.VBByRefStr)]ref string pszAppID, [MarshalAs(UnmanagedType.VBByRefStr)]ref string pszUserID, [MarshalAs(UnmanagedType.VBByRefStr)]ref string pSZPWD, [MarshalAs(UnmanagedType.VBByRefStr)]ref string szHost, [MarshalAs(UnmanagedType.VBByRefStr)]ref string szCompId, [MarshalAs(UnmanagedType.VBByRefStr)]ref string szPort);

        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int16 wSDBSelectRecords(short wDBLinkNo, short wTBLinkNo, [MarshalAs(UnmanagedType.VBByRefStr)]ref string pszFilter, short wKey, bool bAscending);

        /// <summary>
        /// wSDBOpenTable returns a table link in pTBLinkNo; inserts, updates, locks and closes all
        /// address a table through the pair of database link and table link numbers.
        /// </summary>
        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int16 wSDBOpenTable(short wDBLinkNo, [MarshalAs(UnmanagedType.VBByRefStr)]ref string pszTableName, short wFlags, ref short pTBLinkNo);

        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int16 wSDBCloseTable(short wDBLinkNo, short wTBLinkNo);

        /// <summary>
        /// Copies up to wFetch rows into the buffer at pRecord and reports the count in pFetched;
        /// every read loop here stops when that count is 0 or the result is non-zero.
        /// </summary>
        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int16 wSDBFetchRecord(short wDBLinkNo, short wTBLinkNo, IntPtr pRecord, short wFetch, ref short pFetched);

        /// <summary>
        /// Runs a SELECT and hands back a table link for the result set, which is then fetched from
        /// and closed like an ordinary table.
        /// </summary>
        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int16 wSDBExecSelectSQL(short wDBLinkNo, [MarshalAs(UnmanagedType.VBByRefStr)]ref string pszSqlSmt, ref short wTBLinkNo);

        [DllImport("Sage_SA_dblyr.dll")]
        static extern Int16 wSDBCloseDatabase(short pDBLinkNo);

        /// <summary>
        /// Turns nLength bytes of packed decimal into an Int32; the date and time decoders below
        /// pass the five struct bytes in field order with a length of 5.
        /// </summary>
        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int32 lBcdToLong(byte[] pNumber, Int16 nLength);

        /// <summary>
        /// Encodes an Int32 into nLength packed-decimal bytes and returns a pointer that the
        /// converters below marshal straight into FT_DATE or FT_TIME.
        /// </summary>
        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern IntPtr pLongToBcd(byte[] pNumber, Int32 lValue, Int16 nLength);

        /// <summary>
        /// Begin, commit and rollback bracket the whole bill export so that a failure in any of its
        /// inserts can be undone on the same database link.
        /// </summary>
        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int16 wSDBTransBegin(Int16 wDBLinkNo);

        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int16 wSDBTransCommit(Int16 wDBLinkNo);

        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int16 wSDBTransRollback(Int16 wDBLinkNo);

        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int16 wSDBInsertRecord(Int16 wDBLinkNo, Int16 wTBLinkNo, IntPtr pRecord);

        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int16 wSDBUpdateRecord(Int16 wDBLinkNo, Int16 wTBLinkNo, IntPtr pRecord);

        /// <summary>
        /// The next-id helpers write a key into pRecord, call this with key number 0, and then read
        /// the stored record back out of the same buffer before updating it.
        /// </summary>
        [DllImport("Sage_SA_dblyr.dll", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        static extern Int16 wSDBGetLock(Int16 wDBLinkNo, Int16 wTBLinkNo, Int16 wKey, IntPtr pRecord, bool bConcCheck);

        /// <summary>
        /// Open mode passed to every wSDBOpenDatabase and wSDBOpenTable call in this class.
        /// </summary>
        private const short FLG_SHARED = 0x0;
        private const short FLG_EXCLUSIVE = 0x1010;
        #endregion

        #region Method Implementations
        /// <summary>
        /// Opens and immediately closes the database to check that the path, user name and password
        /// work, returning the failure text through errorMessage and leaving it null on success.
        /// </summary>
        public static bool TestConnection(string companySaiFilePath, string companyUserName, string companyPassword, out string errorMessage)
        {
            #region Variables
            var DbConnInfo = new DbConnInfo();
            string host = "";
            string port = "";
            short dbLinkNo = 0;
            string appId = "Sage 50 Canada";
            string compId = "";
            // Lower-casing first makes the extension test case-insensitive, and Replace swaps
            // every ".sai" in the lowered path, so a path ending in "Company.SAI" becomes one
            // ending in "company.saj". Every method below repeats this same mapping before asking
            // the connection manager.
            string temp = companySaiFilePath.ToLower();
            if (temp.EndsWith(".sai"))
            { temp = temp.Replace(".sai", ".saj"); }
            #endregion

            #region Open Database
            // A connection-manager error returns false before any native call, so on that path no
            // database link exists that would need closing.
            ConnectionManagerError retVal = DbConnInfo.dbClient.GetConnectionInfo(
                temp, ref host, ref port);

            int result;
            if (retVal == ConnectionManagerError.None)
            {
                // The link is closed straight away whether or not the open succeeded; only the
                // open result decides what the method reports.
                result = DbConnInfo.DB_SUCCESS = wSDBOpenDatabase(ref dbLinkNo, FLG_SHARED, ref appId, 
                    ref companyUserName, ref companyPassword, ref host, ref compId, ref port);
                wSDBCloseDatabase(dbLinkNo);
            }
            else
            {
                errorMessage = string.Format("Connection error: {0}", retVal.ToString());
                return false;
            }
            #endregion

            // 0 from the native open is the only success value; any other code becomes an "Error
            // opening database" message built from that code.
            if (result == 0)
            {
                errorMessage = null;
                return true;
            }
            else
            {
                errorMessage = string.Format("Error opening database: {0}",
                    Sage50CanadaApiError.DescribeWithLastError(result));
                return false;
            }
        }

        /// <summary>
        /// Returns the distinct text values of one field across the rows of the table behind
        /// resourceName, fetching at most maxToReturn rows. Rows are marshaled into the proxy
        /// struct picked in the switch and the field is read by reflection, so propertyName must
        /// name a public field of that struct. A connection-manager error or a failed open yields
        /// an empty array rather than an exception.
        /// </summary>
        public static string[] GetList(string pwd, string userName, string saiFilePath,
            string resourceName, string propertyName, int maxToReturn, string filter = null)
        {
            #region Variables
            var listData = new List<String>();

            string host = "";
            string port = "";
            short dbLinkNo = 0;
            string appId = "Sage 50 Canada";
            string compId = "";
            short tbLinkNo = 0;
            short recordsRetrieved = 0;

            string temp = saiFilePath.ToLower();
            if (temp.EndsWith(".sai"))
            { temp = temp.Replace(".sai", ".saj"); }

            DbConnInfo DbConnInfo = new DbConnInfo();
            Type objectType;
            // Each resource name selects both the table for the SELECT and the struct used to size
            // the fetch buffer and decode rows, so the two must describe the same record layout or
            // fields are read from the wrong offsets. Any other name throws
            // NotImplementedException before a connection is attempted.
            switch (resourceName)
            {
                case "JournalEntry":
                    DbConnInfo.tableName = "tJourEnt";
                    objectType = typeof(NEXTPID.JournalEntry);
                    break;

                case "JournalEntryAccount":
                    DbConnInfo.tableName = "tJEntAct";
                    objectType = typeof(NEXTPID.JournalEntryAccount);
                    break;

                case "InventoryTracking":
                    DbConnInfo.tableName = "tITRec";
                    objectType = typeof(NEXTPID.InventoryTracking);
                    break;

                case "InventoryTrackingLine":
                    DbConnInfo.tableName = "tITRLine";
                    objectType = typeof(NEXTPID.InventoryTrackingLine);
                    break;

                case "InvoiceTrackingLookup":
                    DbConnInfo.tableName = "tITLU";
                    objectType = typeof(NEXTPID.InvoiceTrackingLookup);
                    break;

                case "InvoiceTrackingLookupLine":
                    DbConnInfo.tableName = "tITLULi";
                    objectType = typeof(NEXTPID.InvoiceTrackingLookupLine);
                    break;

                case "InvoiceTrackingLookupLineTaxDetail":
                    DbConnInfo.tableName = "tITLULiT";
                    objectType = typeof(NEXTPID.InvoiceTrackingLookupLineTaxDetail);
                    break;

                case "VendorTransactionDate":
                    DbConnInfo.tableName = "tVenTrDt";
                    objectType = typeof(NEXTPID.VendorTransactionDate);
                    break;

                case "Vendor":   // Vendors
			        DbConnInfo.tableName = "tVendor";
			        objectType = typeof(NEXTPID.Vendor);
			        break;

                case "VendorTransaction":
                    DbConnInfo.tableName = "tVenTr";
                    objectType = typeof(NEXTPID.VendorTransaction);
                    break;

                case "InventoryLot":
                    DbConnInfo.tableName = "tInvLot";
                    objectType = typeof(NEXTPID.InventoryLot);
                    break;

                case "InventoryLotDetailRelationship":
                    DbConnInfo.tableName = "tITRLot";
                    objectType = typeof(NEXTPID.InventoryLotDetailRelationship);
                    break;

                case "TaxDetail":
                    DbConnInfo.tableName = "tTaxDtl";
                    objectType = typeof(NEXTPID.TaxDetail);
                    break;

                case "TaxCode":
                    DbConnInfo.tableName = "tTaxCode";
                    objectType = typeof(NEXTPID.TaxCode);
                    break;

                case "TaxCodeDetail":
                    DbConnInfo.tableName = "tTxCdDtl";
                    objectType = typeof(NEXTPID.TaxCodeDetail);
                    break;

                case "InvoiceTrackingLookupTaxTotal":
                    DbConnInfo.tableName = "tITLUToT";
                    objectType = typeof(NEXTPID.InvoiceTrackingLookupTaxTotal);
                    break;

                case "FileVersion":
                    DbConnInfo.tableName = "tFileVer";
                    objectType = typeof(NEXTPID.FileVersion);
                    break;
                default:
                    throw new NotImplementedException();
            }
            #endregion

            #region Open Database
            ConnectionManagerError retVal = DbConnInfo.dbClient.GetConnectionInfo(
                        temp, ref host, ref port);

            if (retVal == ConnectionManagerError.None)
            {
                try
                {
                    DbConnInfo.DB_SUCCESS = wSDBOpenDatabase(ref dbLinkNo, FLG_SHARED, ref appId,
                        ref userName, ref pwd, ref host, ref compId, ref port);
                    if (DbConnInfo.DB_SUCCESS == 0)
                    {
                        IntPtr hRecord = IntPtr.Zero;
                        try
                        {
                            #region Execute Query
                            // The filter variable is overwritten here with a whole-table SELECT,
                            // and that text is what gets sent to the database.
                            filter = "SELECT * FROM " + DbConnInfo.tableName;

                            DbConnInfo.Q_SUCCESS = wSDBExecSelectSQL(dbLinkNo, ref filter, ref tbLinkNo);
                            #endregion

                            #region Get Results
                            if (DbConnInfo.Q_SUCCESS == 0)
                            {
                                // One-row buffer of recordsToRetrieve × the chosen struct's
                                // marshaled size, freed in the finally below even if decoding a
                                // row throws.
                                hRecord = Marshal.AllocHGlobal(DbConnInfo.recordsToRetrieve *
                                    Marshal.SizeOf(objectType));
                                
                                // maxToReturn bounds the number of fetches, not the result size:
                                // repeated values are dropped, so ten fetches can give fewer than
                                // ten strings, and zero or a negative maxToReturn fetches nothing.
                                for (var i = 0; i < maxToReturn; i++)
                                {
                                    DbConnInfo.Q_SUCCESS = wSDBFetchRecord(dbLinkNo, tbLinkNo, hRecord,
                                        DbConnInfo.recordsToRetrieve, ref recordsRetrieved);
                                    // A zero row count marks the end of the result set; a non-zero
                                    // code also ends the loop without raising an error, so the
                                    // values gathered so far are returned.
                                    if ((recordsRetrieved == 0) || (DbConnInfo.Q_SUCCESS != 0))
                                    {
                                        break;
                                    }
                                    PopulateListDataForResourceProperty(objectType, propertyName,
                                        hRecord, listData);
                                }
                            }
                            #endregion
                        }
                        catch (Exception ex)
                        { throw ex; }
                        finally
                        {
                            // Free the allocated memory
                            if (hRecord != IntPtr.Zero)
                            { Marshal.FreeHGlobal(hRecord); }

                            // The result-set table link is closed whether or not the query
                            // succeeded, after the buffer is freed and before the outer finally
                            // closes the database link.
                            DbConnInfo.TB_SUCCESS = wSDBCloseTable(dbLinkNo, tbLinkNo);
                        }
                    }
                }
                catch (Exception e)
                { throw e; }
                finally
                { wSDBCloseDatabase(dbLinkNo); }
            }
            #endregion

            // Also empty when the connection manager reported an error, since that branch skips
            // all the work and falls through to here.
            return listData.ToArray();
        }

        /// <summary>
        /// Runs a filtered SELECT on the journal-entry or journal-entry-account table with the
        /// credentials and company path stored for the integration application, and returns the
        /// rows as dictionaries of text values. Unlike GetList, a connection-manager error or a
        /// failed open throws rather than returning an empty result.
        /// </summary>
        public static List<Dictionary<string, string>> PerformLookup(Guid
            integrationApplicationId, string resourceName, List<NEXTPID.LookupMatchEntry>
            matchEntries, List<string> returnPropertyNames, int maxToReturn)
        {
            #region Setup Variables
            var accountingData = new List<Dictionary<string, string>>();

            // Connection details come from the stored key/value settings; the password is read
            // through ValueString_Secured while the user name and path use ValueString.
            var password = IntegrationApplicationKeyValuePair.
                    GetSettingByIntegrationApplicationAndKey(integrationApplicationId,
                    "CompanyPassword");
            var userName = IntegrationApplicationKeyValuePair.
                    GetSettingByIntegrationApplicationAndKey(integrationApplicationId,
                    "CompanyUserName");
            var companySaiFilePath = IntegrationApplicationKeyValuePair.
                GetSettingByIntegrationApplicationAndKey(integrationApplicationId,
                "CompanySaiFilePath");

            string userNameString = userName.ValueString;
            string passwordString = password.ValueString_Secured;

            string host = "";
            string port = "";
            short dbLinkNo = 0;
            string appId = "Sage 50 Canada";
            string compId = "";
            short tbLinkNo = 0;
            short recordsRetrieved = 0;
            var DbConnInfo = new DbConnInfo();
            string temp = companySaiFilePath.ValueString.ToLower();

            if (temp.EndsWith(".sai"))
            { temp = temp.Replace(".sai", ".saj"); }

            // Only these two resources are handled here; the table name chosen must agree with the
            // struct type picked later from the same resourceName.
            switch (resourceName)
            {
                case "JournalEntry":
                    DbConnInfo.tableName = "tJourEnt";
                    break;
                case "JournalEntryAccount":
                    DbConnInfo.tableName = "tJEntAct";
                    break;
                default:
                    throw new NotImplementedException();
            }
            #endregion

            ConnectionManagerError retVal = DbConnInfo.dbClient.GetConnectionInfo(
                        temp, ref host, ref port);

            if (retVal == ConnectionManagerError.None)
            {
                try
                {
                    // result keeps the open code so the else branch further down can describe it
                    // in the exception.
                    var result = DbConnInfo.DB_SUCCESS = wSDBOpenDatabase(ref dbLinkNo, FLG_SHARED, ref appId,
                        ref userNameString, ref passwordString, ref host, ref compId, ref port);
                    if (result == 0)
                    {
                        IntPtr hRecord = IntPtr.Zero;
                        try
                        {
                            #region Execute Query
                            // The SQL is assembled from the match entries, with a WHERE clause
                            // only when there are entries; each property name is checked against
                            // the resource's known properties before it is written into the text.
                            var query = CreateSage50CanadaLookupQuery(returnPropertyNames,
                                DbConnInfo.tableName, matchEntries, resourceName);

                            DbConnInfo.Q_SUCCESS = wSDBExecSelectSQL(dbLinkNo, ref query, ref tbLinkNo);
                            #endregion

                            #region Get Results
                            if (DbConnInfo.Q_SUCCESS == 0)
                            {
                                // Any name other than JournalEntryAccount maps to JournalEntry
                                // here, which agrees with the earlier switch because only those
                                // two names get this far.
                                var objectType = resourceName == "JournalEntryAccount" ?
                                    typeof(NEXTPID.JournalEntryAccount) : typeof(NEXTPID.JournalEntry);

                                hRecord = Marshal.AllocHGlobal(DbConnInfo.recordsToRetrieve *
                                    Marshal.SizeOf(objectType));
                                
                                for (var i = 0; i < maxToReturn; i++)
                                {
                                    DbConnInfo.Q_SUCCESS = wSDBFetchRecord(dbLinkNo, tbLinkNo, hRecord,
                                        DbConnInfo.recordsToRetrieve, ref recordsRetrieved);
                                    if ((recordsRetrieved == 0) || (DbConnInfo.Q_SUCCESS != 0))
                                    {
                                        break;
                                    }

                                    // A fresh dictionary per fetched row. Its keys are the field's
                                    // type name, such as FT_DATE or FT_TIME, not the property
                                    // name, and a value already present in the dictionary is not
                                    // added again.
                                    var data = new Dictionary<string, string>();

                                    switch (resourceName)
                                    {
                                        case "JournalEntry":
                                            var journalEntry = (NEXTPID.JournalEntry)Marshal.PtrToStructure(hRecord,
                                                typeof(NEXTPID.JournalEntry));

                                            // The property pass is repeated once for each match
                                            // entry; the ContainsValue checks keep a repeated
                                            // value out of the row's dictionary.
                                            foreach (var item in matchEntries)
                                            {
                                                foreach (var per in returnPropertyNames)
                                                {
                                                    // Fields are looked up by name through reflection,
                                                    // so each entry in returnPropertyNames must be a
                                                    // public field of the struct; the field's type name
                                                    // then picks one of the decoders below.
                                                    var propertyType = journalEntry.GetType().GetField(per).FieldType.Name;
                                                    string stringValue;

                                                    if (propertyType == "FT_DATE")
                                                    {
                                                        var dbDate = (NEXTPID.FT_DATE)journalEntry.GetType().GetField(per).GetValue(journalEntry);
                                                        // The five date bytes are decoded from packed
                                                        // decimal into a yyyyMMdd number and rewritten as
                                                        // MM/dd/yyyy text. A value that does not come out as
                                                        // exactly eight digits, such as a zeroed field
                                                        // giving 0, makes ParseExact throw FormatException.
                                                        var longValue = lBcdToLong(new byte[] { dbDate.sign, dbDate.yearone, dbDate.yeartwo, dbDate.month, dbDate.day }, 5);
                                                        var date = DateTime.ParseExact(longValue.ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                                        stringValue = date.ToString("MM/dd/yyyy");
                                                        if (!data.ContainsValue(stringValue))
                                                        {
                                                            data.Add(propertyType, stringValue);
                                                        }
                                                    }
                                                    else if (propertyType == "FT_TIME")
                                                    {
                                                        var timeValue = (NEXTPID.FT_TIME)journalEntry.GetType().GetField(per).GetValue(journalEntry);
                                                        int timeLongValue = lBcdToLong(new byte[] { timeValue.sign, timeValue.hour, timeValue.minute, timeValue.second,
                                                            timeValue.millisecond }, 5);
                                                        var dateFromTime = String.Empty;
                                                        //Format time
                                                        var lstValues = new List<int>();
                                                        // Splits the decoded HHmmssff number into four
                                                        // two-digit pairs from the right, inserting each at
                                                        // the front: 13452107 gives [13, 45, 21, 7] for
                                                        // hours, minutes, seconds and the last pair.
                                                        for (int x = 0; x < 4; x++)
                                                        {
                                                            lstValues.Insert(0, timeLongValue % 100);
                                                            timeLongValue /= 100;
                                                        }

                                                        var timeFormatted = DateTime.MinValue;
                                                        // The pairs are added to DateTime.MinValue with the
                                                        // last pair as the milliseconds argument;
                                                        // ToShortTimeString then shows only hours and
                                                        // minutes in the current culture, so 13, 45, 21, 7
                                                        // prints as "1:45 PM" under en-US.
                                                        timeFormatted = timeFormatted.Add(new TimeSpan(0, lstValues[0], lstValues[1], lstValues[2], lstValues[3]));

                                                        dateFromTime = timeFormatted.ToShortTimeString();

                                                        if (!data.ContainsValue(dateFromTime))
                                                        {
                                                            data.Add(propertyType, dateFromTime);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Any other field type uses its own ToString, so
                                                        // numeric text follows the current culture.
                                                        stringValue = journalEntry.GetType().GetField(per).GetValue(journalEntry).ToString();
                                                        if(!data.ContainsValue(stringValue))
                                                        {
                                                            data.Add(propertyType, stringValue);
                                                        }
                                                    }
                                                    accountingData.Add(data);
                                                }
                                            }
                                            break;
                                        case "JournalEntryAccount":
                                            var journalAccountEntry = (NEXTPID.JournalEntryAccount)Marshal.PtrToStructure(hRecord,
                                                typeof(NEXTPID.JournalEntryAccount));
                                            foreach (var item in matchEntries)
                                            {
                                                foreach (var per in returnPropertyNames)
                                                {
                                                    var propertyType = journalAccountEntry.GetType().GetField(per).FieldType.Name;
                                                    // Journal-entry-account rows get no date or time
                                                    // decoding; every requested field is turned into
                                                    // text as it is.
                                                    var value = journalAccountEntry.GetType().GetField(per).GetValue(journalAccountEntry).ToString();

                                                    if (!data.ContainsValue(value))
                                                    {
                                                        data.Add(propertyType, value);
                                                        // Here a row dictionary is added to the results only
                                                        // in the branch where a new value was added to it.
                                                        accountingData.Add(data);
                                                    }
                                                }
                                            }
                                            break;
                                        default:
                                            throw new NotImplementedException();
                                    }
                                }
                            }
                            #endregion
                        }
                        catch (Exception e)
                        { throw e; }
                        finally
                        {
                            // Free the allocated memory
                            if (hRecord != IntPtr.Zero)
                            { Marshal.FreeHGlobal(hRecord); }

                            // The buffer is freed and the result-set link closed before the outer
                            // finally closes the database link.
                            DbConnInfo.TB_SUCCESS = wSDBCloseTable(dbLinkNo, tbLinkNo);
                        }
                    }
                    else
                    {
                        // A failed open becomes an exception carrying the described native code;
                        // the outer finally still closes the link.
                        throw new Exception(string.Format("Error opening database: {0}",
                            Sage50CanadaApiError.DescribeWithLastError(result)));
                    }
                }
                catch (Exception e)
                { throw e; }
                finally
                { wSDBCloseDatabase(dbLinkNo); }
            }
            else
            {
                throw new Exception(string.Format("Connection error: {0}",
                    retVal.ToString()));
            }

            return accountingData;
        }

        /// <summary>
        /// Decodes one fetched row and appends the chosen field's text to listData unless that
        /// exact text is already there, so listData keeps first-seen order with no repeats. Dates
        /// render as MM/dd/yyyy and times as a short time string, the same decoding PerformLookup
        /// uses.
        /// </summary>
        private static void PopulateListDataForResourceProperty(Type objectType, string propertyName,
            IntPtr hRecord, List<string> listData)
        {
            // Copies the unmanaged buffer into a boxed struct of objectType. GetField returns null
            // when no public field has the given name, so an unknown propertyName makes the next
            // call throw NullReferenceException.
            var record = Marshal.PtrToStructure(hRecord, objectType);
            var recordValue = objectType.GetField(propertyName).GetValue(record);
            string value;
            DateTime date;
            var propertyType = objectType.GetField(propertyName).FieldType.Name;
            // The decoder is chosen by the field's struct type name, exactly as in PerformLookup.
            if (propertyType == "FT_DATE")
            {
                var dbDate = (NEXTPID.FT_DATE)recordValue;
                var longValue = lBcdToLong(new byte[] { dbDate.sign, dbDate.yearone, dbDate.yeartwo, dbDate.month, dbDate.day },5);
                date = DateTime.ParseExact(longValue.ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                value = date.ToString("MM/dd/yyyy");
            }
            else if(propertyType == "FT_TIME")
            {
                var timeValue = (NEXTPID.FT_TIME)recordValue;
                // Same HHmmssff splitting as PerformLookup: 13452107 becomes hours 13, minutes 45,
                // seconds 21 and a last pair of 7 passed as milliseconds.
                int timeLongValue = lBcdToLong(new byte[] { timeValue.sign, timeValue.hour, timeValue.minute, timeValue.second,
                    timeValue.millisecond}, 5);
                var lstValues = new List<int>(4);
                for (int i = 0; i < 4; i++)
                {
                    lstValues.Insert(0, timeLongValue % 100);
                    timeLongValue /= 100;
                }

                date = DateTime.MinValue;
                date = date.Add(new TimeSpan(0, lstValues[0], lstValues[1], lstValues[2],lstValues[3]));

                value = date.ToShortTimeString();
            }
            else
            {
                value = recordValue.ToString();
            }

            // Equality is exact, case-sensitive string comparison on the formatted text.
            if (!listData.Contains(value))
            { listData.Add(value); }
        }

        /// <summary>
        /// Runs an arbitrary SELECT on its own database link and returns one string array per
        /// fetched row, built by calling each getter on the raw row buffer. recordType only sets
        /// the buffer size, so it must be at least as large as the furthest byte any getter reads.
        /// Like GetList, a connection or open failure returns an empty list instead of throwing.
        /// </summary>
        private static List<string[]> ExecuteAdHocQuery(string pwd, string userName, string saiFilePath,
            string query, Func<IntPtr, string>[] columnValueGetters, Type recordType)
        {
            var result = new List<string[]>();

            string host = "";
            string port = "";
            short dbLinkNo = 0;
            string appId = "Sage 50 Canada";
            string compId = "";
            short tbLinkNo = 0;
            short recordsRetrieved = 0;

            string temp = saiFilePath.ToLower();
            if (temp.EndsWith(".sai"))
            { temp = temp.Replace(".sai", ".saj"); }

            DbConnInfo DbConnInfo = new DbConnInfo();
            ConnectionManagerError retVal = DbConnInfo.dbClient.GetConnectionInfo(
                        temp, ref host, ref port);
            // The column count comes from the getter array, so each result row has exactly one
            // entry per getter, in getter order.
            int numColumns = columnValueGetters.Length;

            if (retVal == ConnectionManagerError.None)
            {
                try
                {
                    DbConnInfo.DB_SUCCESS = wSDBOpenDatabase(ref dbLinkNo, FLG_SHARED,
                        ref appId, ref userName, ref pwd, ref host, ref compId, ref port);

                    if (DbConnInfo.DB_SUCCESS == 0)
                    {
                        IntPtr hRecord = IntPtr.Zero;
                        try
                        {
                            //Execute the Query
                            DbConnInfo.Q_SUCCESS = wSDBExecSelectSQL(dbLinkNo, ref query, ref tbLinkNo);
                            
                            if (DbConnInfo.Q_SUCCESS == 0)
                            {
                                // The buffer is sized from recordType, not from the query's
                                // columns, and freed in the finally below.
                                hRecord = Marshal.AllocHGlobal(DbConnInfo.recordsToRetrieve *
                                    Marshal.SizeOf(recordType));

                                //Look at the results of the query (go until no more records left
                                while (true)
                                {
                                    // Unlike GetList there is no row cap: fetching continues until
                                    // a zero count or a non-zero code, so the query itself must
                                    // bound the result.
                                    DbConnInfo.Q_SUCCESS = wSDBFetchRecord(dbLinkNo, tbLinkNo,
                                        hRecord, DbConnInfo.recordsToRetrieve, ref recordsRetrieved);
                                    if ((recordsRetrieved == 0) || (DbConnInfo.Q_SUCCESS != 0))
                                    {
                                        break;
                                    }

                                    var row = new string[numColumns];
                                    // The same buffer is overwritten by each fetch, so every
                                    // getter must copy what it needs into its returned string
                                    // before the next iteration.
                                    for (int i = 0; i < numColumns; i++) {
                                        //Retrieve the values for the row by using the column value getter functions
                                        row[i] = columnValueGetters[i](hRecord);
                                    }

                                    result.Add(row);
                                }
                            }
                        }
                        catch (Exception ex)
                        { throw ex; }
                        finally
                        {
                            // Free the allocated memory
                            if (hRecord != IntPtr.Zero)
                            { Marshal.FreeHGlobal(hRecord); }

                            DbConnInfo.TB_SUCCESS = wSDBCloseTable(dbLinkNo, tbLinkNo);
                        }
                    }
                }
                catch (Exception e)
                { throw e; }
                finally
                { wSDBCloseDatabase(dbLinkNo); }
            }

            return result;
        }

        /// <summary>
        /// Builds SELECT * FROM tableName plus an AND-joined WHERE clause with one condition per
        /// match entry. Each entry's property must be among the resource's known properties, whose
        /// mapped .NET type picks quoting and operator: strings are quoted with single quotes
        /// doubled, DateTime becomes a one-day range, and anything else must parse as a bool or an
        /// invariant number. An empty list returns the bare SELECT.
        /// </summary>
        private static string CreateSage50CanadaLookupQuery(List<string> propertyNames,
            string tableName, List<NEXTPID.LookupMatchEntry> matchEntries,
            string resourceName)
        {
            // Known property names with their .NET types, looked up through Sage50Canada by the
            // name of the resource's known type.
            var computedTypes = Sage50Canada.GetPropertiesForType(
                Sage50Canada.GetKnownResourceTypeByName(
                    resourceName).Name);
            // This starting value is overwritten for every entry, because each entry either finds
            // its property in the loop below or throws.
            var propType = Type.GetType("System.String");

            var query = "SELECT * FROM " + tableName;

            #region Add WHERE entries
            if (matchEntries.Count > 0)
            {
                var where = @" WHERE ";
                var count = 0;
                foreach (var item in matchEntries)
                {
                    var variableChar = string.Empty;

                    // After the first condition the joiner switches to AND, so two entries give
                    // text like "SELECT * FROM t WHERE A = 'x' AND B = 1".
                    if (count > 0)
                    { where = @" AND "; }

                    var propertyFound = false;
                    foreach (var property in computedTypes)
                    {
                        if (item.PropertyName == property.Key)
                        {
                            propType = property.Value;
                            propertyFound = true;
                            break;
                        }
                    }

                    if (!propertyFound)
                    {
                        throw new ArgumentException(string.Format("Unknown property '{0}' for resource '{1}'.",
                            item.PropertyName, resourceName));
                    }

                    // Get Value
                    var rhs = item.PropertyValue;

                    var compOp = string.Empty;
                    if (propType == Type.GetType("System.String"))
                    {
                        variableChar = @"'";
                        // Single quotes inside the value are doubled, so it's becomes 'it''s' once
                        // wrapped in quotes.
                        rhs = EscapeSqlStringValue(rhs);
                    }
                    else if (propType == Type.GetType("System.Boolean"))
                    { variableChar = @""; }
                    else if (propType == Type.GetType("System.DateTime"))
                    {
                        variableChar = @"";
                        // DateTime.Parse here uses the current culture. The value becomes a
                        // half-open day: with the ">=" operator set below, the clause reads Prop
                        // >= 'start' AND Prop < 'start plus one day', so a midnight value matches
                        // that whole day and a noon value matches from noon to the next noon.
                        var propertyDate = DateTime.Parse(item.PropertyValue);
                        var date = @"'" + propertyDate.ToString("yyyy-MM-dd HH:mm:ss") + @"'";
                        var nextDate = @"'" + propertyDate.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss") + @"'";
                        rhs = date + @" AND " + item.PropertyName + " < " + nextDate;

                    }

                    // Unquoted values go into the SQL text as given, so they must parse as a bool
                    // ("true", "False") or as an invariant-culture number ("12.5", "-3e2");
                    // anything else throws ArgumentException.
                    if (propType != Type.GetType("System.String") &&
                        propType != Type.GetType("System.DateTime") &&
                        !IsLiteralValue(rhs))
                    {
                        throw new ArgumentException(string.Format("Invalid value for property '{0}'.",
                            item.PropertyName));
                    }

                    // DateTime always uses ">=" whatever operator was requested; for other types
                    // only EQ maps to "=", and every other operator value becomes LIKE.
                    if (propType == Type.GetType("System.DateTime"))
                    { compOp = " >= "; }
                    else if (item.ComparisonOperator.ToString() == "EQ")
                    { compOp = " = "; }
                    else
                    { compOp = " LIKE "; }

                    // Parts join in the order joiner, property name, operator, quote, value,
                    // quote; for DateTime the empty quote character lets the value carry its own
                    // quoted bounds.
                    query = query + where + item.PropertyName + compOp + variableChar + rhs + variableChar;

                    count++;
                }
            }
            #endregion

            return query;
        }

        /// <summary>
        /// Writes one bill into the company database inside a single transaction: an optional
        /// journal entry and its account lines, inventory tracking lines with one lot per line, tax
        /// rows and tax totals, vendor transaction rows, the inventory tracking header and the
        /// invoice lookup header and lines. Values come from tagged keys in the request's field map
        /// and line maps, such as JE.dtJourDate or ITLine.dQuantity. Any exception rolls back if no
        /// commit was attempted, closes the link and is rethrown; success returns Success = true.
        /// </summary>
        public static NEXTPID.ExportMultiLineAccountBasedBillResponse ExportAccountBasedBill(Guid integrationApplicationId,
            NEXTPID.ExportAccountBasedBillRequest req)
        {
            // Configuration is checked before anything opens, so a missing setup throws without
            // touching the database.
            if (!new Sage50Canada(integrationApplicationId).ConfigurationDataIsPresent)
            { throw new Exception("Sage 50 Canada is not configured."); }

            var settings = new IntegrationApplication.Sage50Canada.Settings(integrationApplicationId);
            var userName = settings.CompanyUserName;
            var password = settings.CompanyPassword;
            var companySaiFilePath = settings.CompanySaiFilePath;

            // After calling OpenDatabase, this MUST be set to false at the end of the method
            var databaseIsOpen = false;
            // Includes Commit to database
            var committed = false;

            // Guid.Parse throws FormatException on a malformed DocumentId, before any connection
            // is made.
            var documentId = Guid.Parse(req.DocumentId);
            // Header fields collapse into one map in which the first value for a repeated key
            // wins; each line item becomes a map of its own.
            var billEntryMap = ToMap(req.FieldValues);
            var lineEntries = ToLineMaps(req.LineItems);

            short dbLinkNo = 0;
            try
            {
                // OpenDatabase throws on a connection or open failure before databaseIsOpen is
                // set, so the catch block does not try to roll back or close a link that never
                // opened.
                OpenDatabase(ref dbLinkNo, companySaiFilePath, userName, password);
                databaseIsOpen = true;

                // Every insert below, including those made inside the helper methods, uses this
                // dbLinkNo and so belongs to this transaction. The lookups (getVendorId, getId,
                // getTaxInfo, getFileVersion) open separate links through ExecuteAdHocQuery
                // instead.
                var beginResult = wSDBTransBegin(dbLinkNo);
                if (beginResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToBeginTransactionFormat,
                        Sage50CanadaApiError.DescribeWithLastError(beginResult)));
                }

                // Table names are kept in variables because wSDBOpenTable takes them by ref.
                string tableJournalEntry = "tJourEnt";
                string tableJournalEntryAccount = "tJEntAct";
                string tableInvoiceTrackingLookUp = "tITLU";
                string tableInvoiceTrackingLookUpLine = "tITLULi";
                string tableInventoryTracking = "tITRec";
                string tableInventoryTrackingLine = "tITRLine";
                string nextPIDs = "tNxtPIds";
                bool insertedJe = false;
                Double total = 0;
                Double taxTotal = 0;

                int vendorId = 0;
                double discPer = 0;
                short discDay = 0;
                short netDay = 0;
                // The vendor lookup runs on a separate connection and throws
                // InvalidOperationException when no vendor has exactly that name; without a
                // VendorName key the vendor id and credit terms stay 0.
                if (billEntryMap.ContainsKey("VendorName"))
                {
                    vendorId = getVendorId(billEntryMap["VendorName"], "tVendor", password,
                    userName, companySaiFilePath, out discPer, out discDay, out netDay);
                }

                //Create Journal Entry Record
                var journalEntry = new NEXTPID.JournalEntry();
                // Single | rather than || so every setter runs even after one has returned true;
                // insertedJe ends true when any JE.* key is present, and a value that fails to
                // parse throws out of the export.
                insertedJe = SetFTDateFromMap(billEntryMap, "JE.dtASDate", x => journalEntry.dtASDate = x) | insertedJe;
                insertedJe = SetFTTimeFromMap(billEntryMap, "JE.tmASTime", x => journalEntry.tmASTime = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "JE.sASUserId", x => journalEntry.sASUserId = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "JE.sASOrgId", x => journalEntry.sASOrgId = x) | insertedJe;
                insertedJe = SetFTDateFromMap(billEntryMap, "JE.dtJourDate", x => journalEntry.dtJourDate = x) | insertedJe;
                insertedJe = SetShortFromMap(billEntryMap, "JE.nModule", x => journalEntry.nModule = x) | insertedJe;
                insertedJe = SetShortFromMap(billEntryMap, "JE.nType", x => journalEntry.nType = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "JE.sSource", x => journalEntry.sSource = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "JE.sComment", x => journalEntry.sComment = x) | insertedJe;
                insertedJe = SetIntFromMap(billEntryMap, "JE.lCurrncyId", x => journalEntry.lCurrncyId = x) | insertedJe;
                insertedJe = SetDoubleFromMap(billEntryMap, "JE.dExchRate", x => journalEntry.dExchRate = x) | insertedJe;
                insertedJe = SetIntFromMap(billEntryMap, "JE.lRecId", x => journalEntry.lRecId = x) | insertedJe;
                insertedJe = SetShortFromMap(billEntryMap, "JE.nPymtClass", x => journalEntry.nPymtClass = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "JE.sComment2", x => journalEntry.sComment2 = x) | insertedJe;
                insertedJe = SetFTDateFromMap(billEntryMap, "JE.dtCmt2Date", x => journalEntry.dtCmt2Date = x) | insertedJe;

                // The journal entry row is written only when at least one JE.* key was supplied;
                // otherwise no id is read and journalEntry.lId keeps its initial value, which the
                // account lines and tracking header then receive.
                if (insertedJe)
                {
                    IntPtr hRecord = IntPtr.Zero;
                    try
                    {
                        hRecord = Marshal.AllocHGlobal(Marshal.SizeOf(journalEntry));
                        short tbLinkNo = 0;
                        //Create an entry in tNxtPIds to get the next available id
                        journalEntry.lId = GetNextPIdFromTableId(documentId, 100, ref dbLinkNo, nextPIDs, ref tbLinkNo);
                        // The id is read before the insert and the stored counter is incremented
                        // only afterwards by UpdateNextPIdTableFromTableId, so with a stored next
                        // id of 57 this entry gets 57 and the counter becomes 58; an id of 0 or
                        // less stops the export.
                        if (journalEntry.lId <= 0)
                        {
                            throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                exception_integrations_Sage50Canada_UnableToGetNextPIdFormat, 100,
                                journalEntry.lId));
                        }
                        // The company id is fixed at 1 here, and the account lines built below
                        // receive the same 1.
                        journalEntry.lCompId = 1;
                        // The struct is marshaled only after lId and lCompId are set; anything
                        // changed on journalEntry later would not reach this buffer.
                        Marshal.StructureToPtr(journalEntry, hRecord, false);

                        //Open the table so we can insert stuff into the table
                        var wResult = wSDBOpenTable(dbLinkNo, ref tableJournalEntry, FLG_SHARED, ref tbLinkNo);
                        if (wResult != 0)
                        {
                            throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                exception_integrations_Sage50Canada_UnableToOpenTableFormat, tableJournalEntry,
                                Sage50CanadaApiError.DescribeWithLastError(wResult)));
                        }

                        //Section that actually inserts into the selected table
                        wResult = wSDBInsertRecord(dbLinkNo, tbLinkNo, hRecord);
                        if (wResult != 0)
                        {
                            throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                exception_integrations_Sage50Canada_UnableToInsertTableFormat, tableJournalEntry,
                                Sage50CanadaApiError.DescribeWithLastError(wResult)));
                        }

                        //Close the table
                        wResult = wSDBCloseTable(dbLinkNo, tbLinkNo);
                        if (wResult != 0)
                        {
                            throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                exception_integrations_Sage50Canada_UnableToCloseTableFormat, tableJournalEntry,
                                Sage50CanadaApiError.DescribeWithLastError(wResult)));
                        }

                        //Update TNxtPIds
                        UpdateNextPIdTableFromTableId(documentId, 100, ref dbLinkNo, nextPIDs, ref tbLinkNo);
                    }
                    finally
                    {
                        if (hRecord != IntPtr.Zero)
                        { Marshal.FreeHGlobal(hRecord); }
                    }
                }

                // Create JournalEntryAccount for each line item
                var journalEntryAccountItems = BuildJournalEntryAccountItems(1, journalEntry.lId, lineEntries);
                // BuildJournalEntryAccountItems returns null when no line carries a JEAcct.* key,
                // so this block and its table open are skipped; the buffer is sized from the first
                // item and reused for every row.
                if (journalEntryAccountItems != null)
                {
                    IntPtr hRecord = IntPtr.Zero;
                    try
                    {
                        hRecord = Marshal.AllocHGlobal(Marshal.SizeOf(journalEntryAccountItems[0]));

                        short tbLinkNo = 0;
                        var wResult = wSDBOpenTable(dbLinkNo, ref tableJournalEntryAccount, FLG_SHARED, ref tbLinkNo);
                        if (wResult != 0)
                        {
                            throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                exception_integrations_Sage50Canada_UnableToOpenTableFormat, tableJournalEntryAccount,
                                Sage50CanadaApiError.DescribeWithLastError(wResult)));
                        }

                        // Each row is marshaled into the same buffer and inserted in line order;
                        // the first failing insert throws, and the rows already written are left
                        // for the rollback.
                        foreach (var item in journalEntryAccountItems)
                        {
                            Marshal.StructureToPtr(item, hRecord, false);
                            wResult = wSDBInsertRecord(dbLinkNo, tbLinkNo, hRecord);
                            if (wResult != 0)
                            {
                                throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                    exception_integrations_Sage50Canada_UnableToInsertTableFormat,
                                    tableJournalEntryAccount,
                                    Sage50CanadaApiError.DescribeWithLastError(wResult)));
                            }
                        }

                        // Close the table
                        wResult = wSDBCloseTable(dbLinkNo, tbLinkNo);
                        if (wResult != 0)
                        {
                            throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                exception_integrations_Sage50Canada_UnableToCloseTableFormat,
                                tableJournalEntryAccount,
                                Sage50CanadaApiError.DescribeWithLastError(wResult)));
                        }
                    }
                    finally
                    {
                        if (hRecord != IntPtr.Zero)
                        { Marshal.FreeHGlobal(hRecord); }
                    }
                }

                //Create InventoryTracking Record
                var inventoryTracking = new NEXTPID.InventoryTracking();

                // The same insertedJe flag keeps accumulating, so after this block it is true if
                // any JE.* or IT.* key was present.
                insertedJe = SetIntFromMap(billEntryMap, "IT.lCurIdUsed", x => inventoryTracking.lCurIdUsed = x) | insertedJe;
                insertedJe = SetIntFromMap(billEntryMap, "IT.lChqId", x => inventoryTracking.lChqId = x) | insertedJe;
                insertedJe = SetIntFromMap(billEntryMap, "IT.lOrigPPId", x => inventoryTracking.lOrigPPId = x) | insertedJe;
                insertedJe = SetIntFromMap(billEntryMap, "IT.lPPId", x => inventoryTracking.lPPId = x) | insertedJe;
                insertedJe = SetIntFromMap(billEntryMap, "IT.lSoldBy", x => inventoryTracking.lSoldBy = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "IT.szSoldBy", x => inventoryTracking.szSoldBy = x) | insertedJe;
                insertedJe = SetIntFromMap(billEntryMap, "IT.lInvLocId", x => inventoryTracking.lInvLocId = x) | insertedJe;
                insertedJe = SetIntFromMap(billEntryMap, "IT.lCCTransId", x => inventoryTracking.lCCTransId = x) | insertedJe;
                insertedJe = SetIntFromMap(billEntryMap, "IT.lUGSAcctId", x => inventoryTracking.lUGSAcctId = x) | insertedJe;
                insertedJe = SetFTDateFromMap(billEntryMap, "IT.dtASDate", x => inventoryTracking.dtASDate = x) | insertedJe;
                insertedJe = SetFTDateFromMap(billEntryMap, "IT.dtJournal", x => inventoryTracking.dtJournal = x) | insertedJe;
                insertedJe = SetFTDateFromMap(billEntryMap, "IT.dtUsing", x => inventoryTracking.dtUsing = x) | insertedJe;
                insertedJe = SetFTTimeFromMap(billEntryMap, "IT.tmASTime", x => inventoryTracking.tmASTime = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "IT.sASUserId", x => inventoryTracking.sASUserId = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "IT.sASOrgId", x => inventoryTracking.sASOrgId = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "IT.sComment", x => inventoryTracking.sComment = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "IT.sSource1", x => inventoryTracking.sSource1 = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "IT.sSource2", x => inventoryTracking.sSource2 = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "IT.sSource3", x => inventoryTracking.sSource3 = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "IT.sRef", x => inventoryTracking.sRef = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "IT.sUser", x => inventoryTracking.sUser = x) | insertedJe;
                insertedJe = SetStringFromMap(billEntryMap, "IT.sOrgInvNum", x => inventoryTracking.sOrgInvNum = x) | insertedJe;
                insertedJe = SetShortFromMap(billEntryMap, "IT.nTsfIn", x => inventoryTracking.nTsfIn = x) | insertedJe;
                insertedJe = SetShortFromMap(billEntryMap, "IT.nJournal", x => inventoryTracking.nJournal = x) | insertedJe;
                insertedJe = SetShortFromMap(billEntryMap, "IT.nOrdType", x => inventoryTracking.nOrdType = x) | insertedJe;
                insertedJe = SetDoubleFromMap(billEntryMap, "IT.dExchRate", x => inventoryTracking.dExchRate = x) | insertedJe;
                insertedJe = SetDoubleFromMap(billEntryMap, "IT.dFreight", x => inventoryTracking.dFreight = x) | insertedJe;
                insertedJe = SetDoubleFromMap(billEntryMap, "IT.dInvAmt", x => inventoryTracking.dInvAmt = x) | insertedJe;
                insertedJe = SetDoubleFromMap(billEntryMap, "IT.dDiscAmt", x => inventoryTracking.dDiscAmt = x) | insertedJe;
                insertedJe = SetDoubleFromMap(billEntryMap, "IT.dPrePAmt", x => inventoryTracking.dPrePAmt = x) | insertedJe;
                insertedJe = SetDoubleFromMap(billEntryMap, "IT.dOrgInvFrt", x => inventoryTracking.dOrgInvFrt = x) | insertedJe;
                insertedJe = SetDoubleFromMap(billEntryMap, "IT.dDOInvAmt", x => inventoryTracking.dDOInvAmt = x) | insertedJe;
                insertedJe = SetDoubleFromMap(billEntryMap, "IT.dDOInvAmtF", x => inventoryTracking.dDOInvAmtF = x) | insertedJe;

                // insertedIt copies that combined flag; it later decides whether the tracking
                // header is written.
                var insertedIt = insertedJe;
                short itTbLinkNo = 0;
                // The tracking id is read now, before any line is built, because the tracking
                // lines, lots, tax rows and lookup rows all carry it; the counter for this table
                // id is incremented only when the header insert further down runs.
                int ITRecId = GetNextPIdFromTableId(documentId, 150, ref dbLinkNo, nextPIDs, ref itTbLinkNo);
                inventoryTracking.lId = ITRecId;
                // Vendor id and credit terms come from the vendor lookup, and lJourId links the
                // header to the journal entry id.
                inventoryTracking.lVenCusId = vendorId;
                inventoryTracking.lJourId = journalEntry.lId;
                inventoryTracking.fDiscPer = discPer;
                inventoryTracking.nDiscDay = discDay;
                inventoryTracking.nNetDay = netDay;

                // Create InventoryTrackingLine for each line item
                var inventoryTrackingLines = BuildInventoryTrackingLineItems(ITRecId, lineEntries);
                if (inventoryTrackingLines != null)
                {
                    IntPtr hRecordLines = IntPtr.Zero;
                    try
                    {
                        // The buffer is sized from the first line; every line is the same struct
                        // type and so has the same marshaled size.
                        hRecordLines = Marshal.AllocHGlobal(Marshal.SizeOf(inventoryTrackingLines[0]));

                        short tbLinkNo3 = 0;
                        var wResult = wSDBOpenTable(dbLinkNo, ref tableInventoryTrackingLine, FLG_SHARED, ref tbLinkNo3);
                        if (wResult != 0)
                        {
                            throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                exception_integrations_Sage50Canada_UnableToOpenTableFormat, tableInventoryTrackingLine,
                                Sage50CanadaApiError.DescribeWithLastError(wResult)));
                        }

                        foreach (var itLine in inventoryTrackingLines)
                        {
                            Marshal.StructureToPtr(itLine, hRecordLines, false);
                            wResult = wSDBInsertRecord(dbLinkNo, tbLinkNo3, hRecordLines);
                            if (wResult != 0)
                            {
                                throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                    exception_integrations_Sage50Canada_UnableToInsertTableFormat,
                                    tableInventoryTrackingLine,
                                    Sage50CanadaApiError.DescribeWithLastError(wResult)));
                            }
                        }

                        // Close the table
                        wResult = wSDBCloseTable(dbLinkNo, tbLinkNo3);
                        if (wResult != 0)
                        {
                            throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                exception_integrations_Sage50Canada_UnableToCloseTableFormat,
                                tableInventoryTrackingLine,
                                Sage50CanadaApiError.DescribeWithLastError(wResult)));
                        }

                        //create fake lot number here mode one lot forevery item in the invoice
                        insertInventoryLotRecords(dbLinkNo, inventoryTracking, inventoryTrackingLines,
                            documentId, nextPIDs);
                    }
                    finally
                    {
                        if (hRecordLines != IntPtr.Zero)
                        { Marshal.FreeHGlobal(hRecordLines); }
                    }
                }

                // Create InvoiceTrackingLookupLine for each item
                var invoiceTrackingLookUpLines = BuildInvoiceTrackingLookupLineItems(
                    inventoryTracking, lineEntries, dbLinkNo, out total,
                    out taxTotal, nextPIDs, journalEntry, documentId, password, userName, companySaiFilePath); //This calls Create TaxDetails

                // BuildInvoiceTrackingLookupLineItems, called just above, has already written tax
                // line rows, tax detail rows and tax totals through dbLinkNo and filled total and
                // taxTotal, so those writes happen even when it returns no lines. The lookup
                // header and lines follow only when at least one line was built.
                if (invoiceTrackingLookUpLines != null &&
                    invoiceTrackingLookUpLines.Length > 0)
                {
                    // The lookup header starts as a new struct; only the ITLU.* keys present in
                    // the map fill its fields.
                    NEXTPID.InvoiceTrackingLookup invoiceTrackingLookUp = new NEXTPID.InvoiceTrackingLookup();
                    // insertedJe keeps accumulating ITLU.* keys, so the header block below runs if
                    // any JE.*, IT.* or ITLU.* key was supplied.
                    insertedJe = SetIntFromMap(billEntryMap, "ITLU.lAcctId", x => invoiceTrackingLookUp.lAcctId = x) | insertedJe;
                    insertedJe = SetIntFromMap(billEntryMap, "ITLU.lAcctDptId", x => invoiceTrackingLookUp.lAcctDptId = x) | insertedJe;
                    insertedJe = SetIntFromMap(billEntryMap, "ITLU.lAddrId", x => invoiceTrackingLookUp.lAddrId = x) | insertedJe;
                    insertedJe = SetFTDateFromMap(billEntryMap, "ITLU.dtTSStart", x => invoiceTrackingLookUp.dtTSStart = x) | insertedJe;
                    insertedJe = SetFTDateFromMap(billEntryMap, "ITLU.dtTSEnd", x => invoiceTrackingLookUp.dtTSEnd = x) | insertedJe;
                    insertedJe = SetFTDateFromMap(billEntryMap, "ITLU.dtShipDate", x => invoiceTrackingLookUp.dtShipDate = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sName", x => invoiceTrackingLookUp.sName = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sAddress1", x => invoiceTrackingLookUp.sAddress1 = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sAddress2", x => invoiceTrackingLookUp.sAddress2 = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sAddress3", x => invoiceTrackingLookUp.sAddress3 = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sAddress4", x => invoiceTrackingLookUp.sAddress4 = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sAddress5", x => invoiceTrackingLookUp.sAddress5 = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sShipTo1", x => invoiceTrackingLookUp.sShipTo1 = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sShipTo2", x => invoiceTrackingLookUp.sShipTo2 = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sShipTo3", x => invoiceTrackingLookUp.sShipTo3 = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sShipTo4", x => invoiceTrackingLookUp.sShipTo4 = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sShipTo5", x => invoiceTrackingLookUp.sShipTo5 = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sShipTo6", x => invoiceTrackingLookUp.sShipTo6 = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sPONum", x => invoiceTrackingLookUp.sPONum = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sShpprName", x => invoiceTrackingLookUp.sShpprName = x) | insertedJe;
                    insertedJe = SetStringFromMap(billEntryMap, "ITLU.sTrackingN", x => invoiceTrackingLookUp.sTrackingN = x) | insertedJe;
                    insertedJe = SetShortFromMap(billEntryMap, "ITLU.nTSActSort", x => invoiceTrackingLookUp.nTSActSort = x) | insertedJe;
                    insertedJe = SetShortFromMap(billEntryMap, "ITLU.nLangPref", x => invoiceTrackingLookUp.nLangPref = x) | insertedJe;
                    insertedJe = SetDoubleFromMap(billEntryMap, "ITLU.dTotal", x => invoiceTrackingLookUp.dTotal = x) | insertedJe;

                    if (insertedJe)
                    {
                        IntPtr hRecordPtr = IntPtr.Zero;
                        try
                        {
                            hRecordPtr = Marshal.AllocHGlobal(
                                Marshal.SizeOf(invoiceTrackingLookUp));

                            short tbLinkNo2 = 0;

                            // The lookup header points at the tracking record id read earlier.
                            invoiceTrackingLookUp.lITRecId = inventoryTracking.lId;

                            // Do we have project data?
                            if (billEntryMap.ContainsKey("ProjectName"))
                            {
                                // A ProjectName matching no project makes getId throw
                                // InvalidOperationException and fails the export; a returned id of
                                // 0 or less leaves lProjId unset.
                                var projId = getId(billEntryMap["ProjectName"], "tProject", password,
                                    userName, companySaiFilePath);
                                if (projId > 0)
                                {
                                    invoiceTrackingLookUp.lProjId = projId;
                                }
                            }

                            //create new tVenTr and tVenTrDt records for the bill
                            if (!string.IsNullOrEmpty(inventoryTracking.sSource1))
                            {
                                // Vendor transaction rows are written only when IT.sSource1 was
                                // supplied. The transaction row gets the pre-tax total, its date
                                // row gets total plus tax, and the date row is linked through the
                                // id returned in VenTrId. tbLinkNo2 is passed by value, so the
                                // table links these helpers open do not change the one used
                                // further down.
                                int VenTrId = 0;
                                insertVendorTransactionRecord(dbLinkNo, tbLinkNo2, documentId, nextPIDs,
                                    inventoryTracking.sSource1, vendorId, total, out VenTrId,
                                    discPer, discDay, netDay, inventoryTracking.dtJournal);
                                insertVendorTransactionDateRecord(
                                    dbLinkNo, tbLinkNo2, documentId, nextPIDs,
                                    inventoryTracking.sSource1, VenTrId, total + taxTotal, inventoryTracking.dtJournal);
                            }

                            if (insertedIt)
                            {
                                IntPtr hRecordIT = IntPtr.Zero;
                                try
                                {
                                    // The invoice amount is overwritten with the pre-tax total
                                    // plus the tax total from the lookup lines, replacing any
                                    // IT.dInvAmt from the map: 30 and 3.6 give 33.6.
                                    inventoryTracking.dInvAmt = total + taxTotal;
                                    hRecordIT = Marshal.AllocHGlobal(Marshal.SizeOf(inventoryTracking));

                                    if (inventoryTracking.lId <= 0)
                                    {
                                        throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                            exception_integrations_Sage50Canada_UnableToGetNextPIdFormat,
                                            150, journalEntry.lId));
                                    }

                                    // Marshaled after dInvAmt is set, so the stored record carries
                                    // the computed amount.
                                    Marshal.StructureToPtr(inventoryTracking, hRecordIT, false);

                                    //Open the table so we can insert stuff into the table
                                    var wResult = wSDBOpenTable(dbLinkNo, ref tableInventoryTracking, FLG_SHARED,
                                        ref itTbLinkNo);

                                    if (wResult != 0)
                                    {
                                        throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                            exception_integrations_Sage50Canada_UnableToOpenTableFormat,
                                            tableInventoryTracking,
                                            Sage50CanadaApiError.DescribeWithLastError(wResult)));
                                    }

                                    wResult = wSDBInsertRecord(dbLinkNo, itTbLinkNo, hRecordIT);

                                    if (wResult != 0)
                                    {
                                        throw new Exception(string.Format(
                                            ResourceFiles.LocalizedResources.
                                            exception_integrations_Sage50Canada_UnableToInsertTableFormat,
                                            tableInventoryTracking,
                                            Sage50CanadaApiError.DescribeWithLastError(wResult)));
                                    }

                                    wResult = wSDBCloseTable(dbLinkNo, itTbLinkNo);

                                    if (wResult != 0)
                                    {
                                        throw new Exception(string.Format(
                                            ResourceFiles.LocalizedResources.
                                            exception_integrations_Sage50Canada_UnableToCloseTableFormat,
                                            tableInventoryTracking,
                                            Sage50CanadaApiError.DescribeWithLastError(wResult)));
                                    }

                                    // Completes the read-then-increment pair begun when ITRecId
                                    // was read.
                                    UpdateNextPIdTableFromTableId(documentId, 150, ref dbLinkNo, nextPIDs, ref itTbLinkNo);
                                }
                                finally
                                {
                                    if (hRecordIT != IntPtr.Zero)
                                    { Marshal.FreeHGlobal(hRecordIT); }
                                }
                            }

                            // The lookup header is marshaled only now, after lITRecId and lProjId
                            // have been set on it.
                            Marshal.StructureToPtr(invoiceTrackingLookUp,
                                hRecordPtr, false);

                            //Open the table so we can insert stuff into the table
                            var itLookUpResult = wSDBOpenTable(dbLinkNo, ref tableInvoiceTrackingLookUp, FLG_SHARED,
                                ref tbLinkNo2);
                            if (itLookUpResult != 0)
                            {
                                throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                    exception_integrations_Sage50Canada_UnableToOpenTableFormat,
                                    tableInvoiceTrackingLookUp,
                                    Sage50CanadaApiError.DescribeWithLastError(itLookUpResult)));
                            }

                            //Section that actually inserts into the selected table
                            itLookUpResult = wSDBInsertRecord(dbLinkNo, tbLinkNo2, hRecordPtr);
                            if (itLookUpResult != 0)
                            {
                                throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                    exception_integrations_Sage50Canada_UnableToInsertTableFormat,
                                    tableInvoiceTrackingLookUp,
                                    Sage50CanadaApiError.DescribeWithLastError(itLookUpResult)));
                            }

                            //Close the table
                            itLookUpResult = wSDBCloseTable(dbLinkNo, tbLinkNo2);
                            if (itLookUpResult != 0)
                            {
                                throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                    exception_integrations_Sage50Canada_UnableToCloseTableFormat,
                                    tableInvoiceTrackingLookUp,
                                    Sage50CanadaApiError.DescribeWithLastError(itLookUpResult)));
                            }
                        }
                        finally
                        {
                            if (hRecordPtr != IntPtr.Zero)
                            { Marshal.FreeHGlobal(hRecordPtr); }
                        }
                    }

                    //////////////////////////////////////////
                    //Start ITLULine Item
                    //////////////////////////////////////////
                    IntPtr hRecordPtr2 = IntPtr.Zero;
                    try
                    {
                        // Lookup lines are inserted whenever any were built, even when the header
                        // block above was skipped.
                        hRecordPtr2 = Marshal.AllocHGlobal(
                            Marshal.SizeOf(invoiceTrackingLookUpLines[0]));

                        short tbLinkNo2 = 0;
                        var wResult2 = wSDBOpenTable(dbLinkNo, ref tableInvoiceTrackingLookUpLine, FLG_SHARED,
                            ref tbLinkNo2);
                        if (wResult2 != 0)
                        {
                            throw new Exception(
                                string.Format(ResourceFiles.LocalizedResources.
                                exception_integrations_Sage50Canada_UnableToOpenTableFormat,
                                tableInvoiceTrackingLookUpLine,
                                Sage50CanadaApiError.DescribeWithLastError(wResult2)));
                        }

                        foreach (var itlLine in invoiceTrackingLookUpLines)
                        {
                            Marshal.StructureToPtr(itlLine, hRecordPtr2, false);
                            wResult2 = wSDBInsertRecord(dbLinkNo, tbLinkNo2, hRecordPtr2);
                            if (wResult2 != 0)
                            {
                                throw new Exception(
                                    string.Format(ResourceFiles.LocalizedResources.
                                    exception_integrations_Sage50Canada_UnableToInsertTableFormat,
                                    tableInvoiceTrackingLookUpLine,
                                    Sage50CanadaApiError.DescribeWithLastError(wResult2)));
                            }
                        }

                        // Close the table
                        wResult2 = wSDBCloseTable(dbLinkNo, tbLinkNo2);
                        if (wResult2 != 0)
                        {
                            throw new Exception(
                                string.Format(ResourceFiles.LocalizedResources.
                                exception_integrations_Sage50Canada_UnableToCloseTableFormat,
                                tableInvoiceTrackingLookUpLine,
                                Sage50CanadaApiError.DescribeWithLastError(wResult2)));
                        }
                    }
                    finally
                    {
                        if (hRecordPtr2 != IntPtr.Zero)
                        { Marshal.FreeHGlobal(hRecordPtr2); }
                    }
                }

                // committed is set before the result is checked, so a failed commit is not
                // followed by a rollback attempt in the catch block.
                beginResult = wSDBTransCommit(dbLinkNo);
                committed = true;
                if (beginResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToCommitTransactionFormat,
                        Sage50CanadaApiError.DescribeWithLastError(beginResult)));
                }

                // On success the link is closed here rather than in a finally; databaseIsOpen is
                // cleared first so the catch block does not close it again if this close reports
                // an error.
                var result = wSDBCloseDatabase(dbLinkNo);
                databaseIsOpen = false;
                if (result != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToCloseDatabaseFormat,
                        Sage50CanadaApiError.DescribeWithLastError(result)));
                }
            }
            catch (Exception)
            {
                // Rollback and close errors are swallowed so that the original exception is the
                // one rethrown; throw without an operand keeps its stack trace.
                if (databaseIsOpen)
                {
                    // If committed already, do not try to roll back. May cause further errors.
                    if (!committed)
                    {
                        try { wSDBTransRollback(dbLinkNo); }
                        catch (Exception) { /* ignore errors caused by rolling back empty transactions */ }
                    }

                    try { wSDBCloseDatabase(dbLinkNo); databaseIsOpen = false; }
                    catch (Exception) { }
                }
                throw; //rethrow cached exception
            }

            return new NEXTPID.ExportMultiLineAccountBasedBillResponse() { Success = true };
        }

        /// <summary>
        /// Converts key/value entries into a dictionary; a null list gives an empty map, and for a
        /// repeated key the first value is kept and later ones are ignored.
        /// </summary>
        private static Dictionary<string, string> ToMap(List<NEXTPID.Entry_String_String>
            entries)
        {
            var result = new Dictionary<string, string>();
            if (entries != null)
            {
                foreach (NEXTPID.Entry_String_String item in entries)
                {
                    if (!result.ContainsKey(item.Key)) {
                        result.Add(item.Key, item.Value);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// One map per line item in the same order; a null list gives an empty list, which the line
        /// builders treat as no lines.
        /// </summary>
        private static List<Dictionary<string, string>> ToLineMaps(List<List<NEXTPID.Entry_String_String>>
            lines)
        {
            var result = new List<Dictionary<string, string>>();
            if (lines != null)
            {
                foreach (var line in lines)
                {
                    result.Add(ToMap(line));
                }
            }

            return result;
        }

        /// <summary>
        /// Sets an int property on the populated model or returns false if nothing set
        /// </summary>
        /// <param name="map">Populated model data in the form of a map with a tag for a key name</param>
        /// <param name="tag">Key Name of the data entry</param>
        /// <param name="setter">Property setter - from caller to avoid reflection performance hit</param>
        /// <returns>True if any value is set, false if value is blank or not found</returns>
        private static bool SetIntFromMap(IDictionary<string, string> map, string tag, Action<int> setter)
        {
            string v;
            // Only a missing key returns false. A key present with blank text still reaches
            // int.Parse, which throws FormatException, and text outside the Int32 range throws
            // OverflowException.
            if (map.TryGetValue(tag, out v))
            {
                setter(int.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets an shortint property on the populated model or returns false if nothing set
        /// </summary>
        /// <param name="map">Populated model data in the form of a map with a tag for a key name</param>
        /// <param name="tag">Key Name of the data entry</param>
        /// <param name="setter">Property setter - from caller to avoid reflection performance hit</param>
        /// <returns>True if any value is set, false if value is blank or not found</returns>
        private static bool SetShortFromMap(IDictionary<string, string> map, string tag, Action<short> setter)
        {
            string v;
            if (map.TryGetValue(tag, out v))
            {
                // short.Parse accepts -32768 to 32767, so "40000" throws OverflowException.
                setter(short.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets a double property on the populated model or returns false if nothing set
        /// </summary>
        /// <param name="map">Populated model data in the form of a map with a tag for a key name</param>
        /// <param name="tag">Key Name of the data entry</param>
        /// <param name="setter">Property setter - from caller to avoid reflection performance hit</param>
        /// <returns>True if any value is set, false if value is blank or not found</returns>
        private static bool SetDoubleFromMap(IDictionary<string, string> map, string tag, Action<double> setter)
        {
            string v;
            if (map.TryGetValue(tag, out v))
            {
                // With the invariant culture "." is the decimal point and "," is read as a group
                // separator, so "12.5" parses as 12.5 and "12,5" as 125.
                setter(double.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets a string property on the populated model or returns false if nothing set
        /// </summary>
        /// <param name="map">Populated model data in the form of a map with a tag for a key name</param>
        /// <param name="tag">Key Name of the data entry</param>
        /// <param name="setter">Property setter - from caller to avoid reflection performance hit</param>
        /// <returns>True if any value is set, false if value is blank or not found</returns>
        private static bool SetStringFromMap(IDictionary<string, string> map, string tag, Action<string> setter)
        {
            string v;
            if (map.TryGetValue(tag, out v))
            {
                // Any present value is passed on as it is, including an empty string, and counts
                // as set.
                setter(v);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets a FT_DATE property on the populated model or returns false if nothing set
        /// </summary>
        /// <param name="map">Populated model data in the form of a map with a tag for a key name</param>
        /// <param name="tag">Key Name of the data entry</param>
        /// <param name="setter">Property setter - from caller to avoid reflection performance hit</param>
        /// <returns>True if any value is set, false if value is blank or not found</returns>
        private static bool SetFTDateFromMap(IDictionary<string, string> map, string tag, Action<NEXTPID.FT_DATE> setter)
        {
            string s;
            if (map.TryGetValue(tag, out s))
            {
                // Only the calendar date survives the conversion to FT_DATE, so any time of day in
                // the text is dropped.
                var dt = DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.RoundtripKind);
                setter(ConvertDateTimeToFTDate(dt));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets a FT_TIME property on the populated model or returns false if nothing set
        /// </summary>
        /// <param name="map">Populated model data in the form of a map with a tag for a key name</param>
        /// <param name="tag">Key Name of the data entry</param>
        /// <param name="setter">Property setter - from caller to avoid reflection performance hit</param>
        /// <returns>True if any value is set, false if value is blank or not found</returns>
        private static bool SetFTTimeFromMap(IDictionary<string, string> map, string tag, Action<NEXTPID.FT_TIME> setter)
        {
            string s;
            if (map.TryGetValue(tag, out s))
            {
                // Only hours, minutes, seconds and hundredths survive the conversion to FT_TIME;
                // the date part of the text is ignored.
                var dt = DateTime.Parse(s, System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.RoundtripKind);
                setter(ConvertDateTimeToFTTime(dt));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds account rows for the journal entry from JEAcct.* keys, returning null when there
        /// are no line maps or when no line had any JEAcct.* key.
        /// </summary>
        private static NEXTPID.JournalEntryAccount[] BuildJournalEntryAccountItems(int sage50CompanyId,
            int jeId, List<Dictionary<string, string>> lineItemMaps)
        {
            int lineItemCount = lineItemMaps.Count;
            if (lineItemCount == 0)
            { return null; }

            var result = new List<NEXTPID.JournalEntryAccount>();

            for (int i = 0; i < lineItemCount; i++)
            {
                var lineItemMap = lineItemMaps[i];
                bool set = false;
                NEXTPID.JournalEntryAccount jeAccount = new NEXTPID.JournalEntryAccount();
                // set starts false, so the condition depends only on the setters; single | runs
                // every setter on the line before deciding, and a line with no JEAcct.* key is
                // skipped.
                if (  set | SetIntFromMap(lineItemMap, "JEAcct.lJEntId", x => jeAccount.lJEntId = x)
                      | SetIntFromMap(lineItemMap, "JEAcct.lAcctId", x => jeAccount.lAcctId = x)
                      | SetIntFromMap(lineItemMap, "JEAcct.lAcctDptId", x => jeAccount.lAcctDptId = x)
                      | SetIntFromMap(lineItemMap, "JEAcct.lTarifCd", x => jeAccount.lTarifCd = x)
                      | SetDoubleFromMap(lineItemMap, "JEAcct.dAmountFor", x => jeAccount.dAmountFor = x)
                      | SetDoubleFromMap(lineItemMap, "JEAcct.dAmount", x => jeAccount.dAmount = x)
                      | SetShortFromMap(lineItemMap, "JEAcct.nLineNum", x => jeAccount.nLineNum = x)
                      | SetStringFromMap(lineItemMap, "JEAcct.szComment", x => jeAccount.szComment = x)
                ) {
                    jeAccount.lCompId = sage50CompanyId;
                    result.Add(jeAccount);
                }                

            }

            // Set lJEntId and line number on each line item
            for (int i = 0; i < result.Count; i++)
            {
                NEXTPID.JournalEntryAccount temp = result[i];
                temp.lJEntId = jeId;
                temp.nLineNum = (short)(i + 1);
                result[i] = temp;
            }

            return (result.Count == 0) ? null : result.ToArray();
        }

        /// <summary>
        /// Builds invoice lookup lines from ITLULine.* keys and, along the way, writes through
        /// dbLinkNo the tax rows for each line with a tax code and the tax totals per authority. It
        /// returns the pre-tax and tax totals through out parameters and null when no line had an
        /// ITLULine.* key.
        /// </summary>
        private static NEXTPID.InvoiceTrackingLookupLine[] BuildInvoiceTrackingLookupLineItems(
            NEXTPID.InventoryTracking it, List<Dictionary<string, string>> lineItemMaps,
            short dbLinkNo, out Double preTaxTotal, out Double taxTotal,
            string nextIdTableName, NEXTPID.JournalEntry je, Guid docId,
            string companyPassword, string companyUserName, string companySaiFilePath)
        {
            int lineItemCount = lineItemMaps.Count;
            Double gstTotal = 0;
            Double pstTotal = 0;
            preTaxTotal = 0;
            taxTotal = 0;
            if (lineItemCount == 0) { return null; }

            var result = new List<NEXTPID.InvoiceTrackingLookupLine>();
            for (int i = 0; i < lineItemCount; i++) {
                var lineItemMap = lineItemMaps[i];
                bool set = false;
                var itlLine = new NEXTPID.InvoiceTrackingLookupLine();
                bool setIt = set | SetDoubleFromMap(lineItemMap, "ITLULine.dOrdered", x => itlLine.dOrdered = x)
                        | SetDoubleFromMap(lineItemMap, "ITLULine.dRemaining", x => itlLine.dRemaining = x)
                        | SetDoubleFromMap(lineItemMap, "ITLULine.dPrice", x => itlLine.dPrice = x)
                        | SetDoubleFromMap(lineItemMap, "ITLULine.dDutyPer", x => itlLine.dDutyPer = x)
                        | SetDoubleFromMap(lineItemMap, "ITLULine.dDutyAmt", x => itlLine.dDutyAmt = x)
                        | SetDoubleFromMap(lineItemMap, "ITLULine.dBasePrice", x => itlLine.dBasePrice = x)
                        | SetDoubleFromMap(lineItemMap, "ITLULine.dLineDisc", x => itlLine.dLineDisc = x)
                        | SetDoubleFromMap(lineItemMap, "ITLULine.dVenRel", x => itlLine.dVenRel = x)
                        | SetDoubleFromMap(lineItemMap, "ITLULine.dDOQty", x => itlLine.dDOQty = x)
                        | SetShortFromMap(lineItemMap, "ITLULine.nLineNum", x => itlLine.nLineNum = x)
                        | SetShortFromMap(lineItemMap, "ITLULine.nUnitType", x => itlLine.nUnitType = x)
                        | SetShortFromMap(lineItemMap, "ITLULine.nLineFrom", x => itlLine.nLineFrom = x)
                        | SetStringFromMap(lineItemMap, "ITLULine.sItem", x => itlLine.sItem = x)
                        | SetStringFromMap(lineItemMap, "ITLULine.sUnits", x => itlLine.sUnits = x)
                        | SetStringFromMap(lineItemMap, "ITLULine.sDesc", x => itlLine.sDesc = x);
                // The line amount is quantity times price, for example 3 × 10 = 30, and it is
                // added to preTaxTotal for every line map; a line without those keys adds 0.
                Double lineTotal = itlLine.dOrdered * itlLine.dPrice;
                preTaxTotal = preTaxTotal + lineTotal;
                if (lineItemMap.ContainsKey("ITLULine.TaxCode"))
                {
                    int gst;
                    int pst;
                    int taxId;
                    int taxRev;
                    // The tax code lookup opens its own connection and returns whole-number rates
                    // per authority, used as percentages, so gst 5 and pst 7 mean 5% and 7%.
                    getTaxInfo(lineItemMap["ITLULine.TaxCode"], companyPassword, companyUserName, companySaiFilePath, out taxId, out taxRev, out gst, out pst);
                    // The tax line rows use the line number from the map, as it stood before the
                    // renumbering further down.
                    insertInvoiceTrackingLookupLineTaxRecord(gst, pst, itlLine.dOrdered* itlLine.dPrice, it.lId, itlLine.nLineNum, dbLinkNo);
                    itlLine.lTaxCode = taxId;
                    itlLine.lTaxRev = taxRev;
                    itlLine.dAmtInclTx = lineTotal;
                    // With a line amount of 30, gst 5 and pst 7: dTaxAmt = 30 × 12 / 100 = 3.6,
                    // gstTotal grows by 1.5 and pstTotal by 2.1; dividing by 100.0 keeps the
                    // fraction that integer division would lose.
                    itlLine.dTaxAmt = lineTotal * ((gst + pst) / 100.0);
                    taxTotal = taxTotal + itlLine.dTaxAmt;
                    gstTotal = gstTotal + (lineTotal * (gst / 100.0));
                    pstTotal = pstTotal + (lineTotal * (pst / 100.0));
                    // One tax detail row is written per taxed line, with the gst rate, the line
                    // amount and the gst plus pst totals accumulated so far; getFileVersion opens
                    // another connection on each call.
                    insertTaxDetailRecord(dbLinkNo, docId, nextIdTableName, it, je, gst, lineTotal,
                        gstTotal + pstTotal, taxId, taxRev, getFileVersion(companyPassword, companyUserName, companySaiFilePath));
                }

                if (setIt) { result.Add(itlLine); }
            }

            //add taxTotals
            if(gstTotal > 0) { insertInvoiceTrackingLookupTaxTotalRecord(dbLinkNo, 1, gstTotal, it.lId); }

            // Authority 1 carries the gst total and 2 the pst total, the same numbering getTaxInfo
            // reads; a total of 0 writes no row.
            if (pstTotal > 0) { insertInvoiceTrackingLookupTaxTotalRecord(dbLinkNo, 2, pstTotal, it.lId); }
            // Set recID and line number
            for (int i = 0; i < result.Count; i++)
            {
                NEXTPID.InvoiceTrackingLookupLine temp = result[i];
                // As with the account lines, the record id and line numbers are reassigned after
                // filtering, so line numbers run from 1 over the kept lines.
                temp.lITRecId = it.lId;
                temp.nLineNum = (short)(i + 1);
                result[i] = temp;
            }
            return (result.Count == 0) ? null : result.ToArray();
        }

        /// <summary>
        /// Builds tracking lines from ITLine.* keys, returning null when there are no line maps or
        /// no line had any ITLine.* key.
        /// </summary>
        private static NEXTPID.InventoryTrackingLine[] BuildInventoryTrackingLineItems(int lITRecId,
            List<Dictionary<string, string>> lineItemMaps)
        {
            int lineItemCount = lineItemMaps.Count;
            if (lineItemCount == 0) { return null; }

            var result = new List<NEXTPID.InventoryTrackingLine>();

            for (int i = 0; i < lineItemCount; i++)
            {
                var lineItemMap = lineItemMaps[i];
                bool set = false;
                var itLine = new NEXTPID.InventoryTrackingLine();
                if (  set | SetIntFromMap(lineItemMap, "ITLine.lInventId", x => itLine.lInventId = x)
                      | SetIntFromMap(lineItemMap, "ITLine.lAcctId", x => itLine.lAcctId = x)
                      | SetIntFromMap(lineItemMap, "ITLine.lAcctDptId", x => itLine.lAcctDptId = x)
                      | SetIntFromMap(lineItemMap, "ITLine.lInvLocId", x => itLine.lInvLocId = x)
                      | SetIntFromMap(lineItemMap, "ITLine.lPrcListId", x => itLine.lPrcListId = x)
                      | SetDoubleFromMap(lineItemMap, "ITLine.dQuantity", x => itLine.dQuantity = x)
                      | SetDoubleFromMap(lineItemMap, "ITLine.dRev", x => itLine.dRev = x)
                      | SetDoubleFromMap(lineItemMap, "ITLine.dPrice", x => itLine.dPrice = x)
                      | SetDoubleFromMap(lineItemMap, "ITLine.dAmt", x => itLine.dAmt = x)
                      | SetDoubleFromMap(lineItemMap, "ITLine.dCost", x => itLine.dCost = x)
                      | SetDoubleFromMap(lineItemMap, "ITLine.dBasePrice", x => itLine.dBasePrice = x)
                      | SetDoubleFromMap(lineItemMap, "ITLine.dLineDisc", x => itLine.dLineDisc = x)
                      | SetDoubleFromMap(lineItemMap, "ITLine.dOrgInvQty", x => itLine.dOrgInvQty = x)
                      | SetDoubleFromMap(lineItemMap, "ITLine.dOrgInvAmt", x => itLine.dOrgInvAmt = x)
                      | SetShortFromMap(lineItemMap, "ITLine.nLineNum", x => itLine.nLineNum = x)
                      | SetShortFromMap(lineItemMap, "ITLine.nTransFrom", x => itLine.nTransFrom = x)
                      | SetStringFromMap(lineItemMap, "ITLine.sSource", x => itLine.sSource = x)
                ) {
                    // Location is forced to 1 and nTransFrom to -1 after the setters run,
                    // overriding any ITLine.lInvLocId or ITLine.nTransFrom from the map.
                    itLine.lInvLocId = 1;
                    itLine.nTransFrom = -1;
                    result.Add(itLine);
                }
            }

            // Set recId and line number
            for (int i = 0; i < result.Count; i++)
            {
                NEXTPID.InventoryTrackingLine temp = result[i];
                // Same renumbering as the other builders: the tracking id is applied and line
                // numbers run from 1 over the kept lines.
                temp.lITRecId = lITRecId;
                temp.nLineNum = (short)(i + 1);
                result[i] = temp;
            }

            return (result.Count == 0) ? null : result.ToArray();
        }

        /// <summary>
        /// Returns the lId of the first row in tableName whose sName equals name exactly, throwing
        /// InvalidOperationException when no row comes back; a connection or open failure also ends
        /// in that exception, since ExecuteAdHocQuery then returns no rows.
        /// </summary>
        private static int getId(string name, string tableName, string companyPassword,
            string companyUserName, string companySaiFilePath)
        {
            // SQL with escaped name
            string sql = string.Format("SELECT lId FROM {0} WHERE sName = '{1}'", tableName, EscapeSqlStringValue(name));

            //Functions to access column values from the result records
            Func<IntPtr, string>[] getters = new Func<IntPtr, string>[] { (recordAddress) => {
                // The query selects only lId, so the row buffer, sized by typeof(int) to 4 bytes,
                // holds one Int32 at offset 0.
                return Marshal.ReadInt32(recordAddress).ToString();
           } };

            List<string[]> result = ExecuteAdHocQuery(companyPassword, companyUserName, companySaiFilePath, sql, getters, typeof(int));

            if (result == null || result.Count == 0)
            { throw new InvalidOperationException(string.Format("Sage 50 Canada Export failed: No record found in table '{0}' with name '{1}'. Please verify that the value exists in Sage 50 Canada.", tableName, name ?? "(null)")); }

            // When several rows share the name, the first one fetched is returned.
            return int.Parse(result[0][0]);
        }
        
        /// <summary>
        /// Accepts what bool.TryParse or an invariant double with NumberStyles.Float accepts:
        /// "true", "False", "12.5" and "-3e2" pass, while "1,000" fails because thousands
        /// separators are not allowed, and null or empty text fails too.
        /// </summary>
        private static bool IsLiteralValue(string value)
        {
            bool boolValue;
            double numberValue;
            return bool.TryParse(value, out boolValue) ||
                double.TryParse(value, System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out numberValue);
        }

        /// <summary>
        /// Doubles every single quote for embedding inside a '...' literal; null and empty text
        /// pass through unchanged, and string.Format writes a null argument as empty text, giving
        /// ''.
        /// </summary>
        private static string EscapeSqlStringValue(string value)
        {
            if (String.IsNullOrEmpty(value))
            {
               return value;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Looks up a vendor by exact name and returns its id, with its discount percent, discount
        /// days and net days through the out parameters. When no vendor matches it zeroes the out
        /// values and throws InvalidOperationException.
        /// </summary>
        private static int getVendorId(string name, string tableName, string companyPassword,
            string companyUserName, string companySaiFilePath, out double discPer,
            out short discDay, out short netDay)
        {
            // SQL with escaped name
            string sql = string.Format("SELECT lId, fDiscPay, nDiscDay, nNetDay FROM {0} WHERE sName = '{1}'",
                tableName, EscapeSqlStringValue(name));

            //Functions to access column values from the result records
            Func<IntPtr, string>[] getters = new Func<IntPtr, string>[] { (recordAddress) => {
                // Offsets follow VendorInfo with Pack = 1: lId at 0 (4 bytes), fDiscPay at 4 (8
                // bytes), nDiscDay at 12 and nNetDay at 14, 16 bytes in all, which is the buffer
                // size ExecuteAdHocQuery allocates from typeof(VendorInfo).
                return Marshal.ReadInt32(recordAddress).ToString();
            }, (recordAddress) => {
                var buffer = new byte[8];
                //offset of `fDiscPay` is 4
                Marshal.Copy(recordAddress + 4, buffer, 0, 8);
                // The double is passed back as text, formatted here and parsed again below, both
                // in the current culture.
                return BitConverter.ToDouble(buffer, 0).ToString();
            }, (recordAddress) => {
                //offset of `nDiscDay` is 12
                return Marshal.ReadInt16(recordAddress + 12).ToString();
            }, (recordAddress) => {
                //offset of `nNetDay` is 14
                return Marshal.ReadInt16(recordAddress + 14).ToString();
           } };

            List<string[]> result = ExecuteAdHocQuery(companyPassword, companyUserName, companySaiFilePath, sql, getters, typeof(VendorInfo));

            if (result == null || result.Count == 0)
            {
                discPer = 0;
                discDay = 0;
                netDay = 0;
                throw new InvalidOperationException(string.Format("Sage 50 Canada Export failed: No vendor found in table '{0}' with name '{1}'. Please verify that the vendor exists in Sage 50 Canada.", tableName, name ?? "(null)"));
            }

            // The first matching row wins when names repeat.
            var row = result[0];

            //Parses DiscPer
            discPer = double.Parse(row[1]);
            //parses DiscDay
            discDay = short.Parse(row[2]);
            //Parses NetDay
            netDay = short.Parse(row[3]);

            return int.Parse(row[0]);
        }

        /// <summary>
        /// Inserts one vendor transaction row on the caller's link and returns its new id through
        /// vendorTransactionId; the id comes from the next-id table under table id 43, and the
        /// counter is incremented after the insert.
        /// </summary>
        private static void insertVendorTransactionRecord(short dbLinkNo, short tbLinkNo,
            Guid docId, string nextIdTableName, string sSource,
            int vendorId, double preTaxTotal, out int vendorTransactionId, double discPer,
            short discDay, short netDay, NEXTPID.FT_DATE dtDate)
        {
            string tableVendorTransaction = "tVenTr";
            IntPtr hRecord = IntPtr.Zero;
            try
            {
                //This is P/A (Accounts Payable Invoices)
                var vendorTransaction = new NEXTPID.VendorTransaction();

                // tbLinkNo is this method's own copy, reused by reference for the next-id read,
                // the table open and the counter update in turn.
                vendorTransaction.lId = GetNextPIdFromTableId(docId, 43, ref dbLinkNo, nextIdTableName, ref tbLinkNo);
                vendorTransactionId = vendorTransaction.lId;
                vendorTransaction.sSource = sSource;
                vendorTransaction.lVenId = vendorId;
                // Transaction type 0 and currency id 1 are set as fixed values, and the amount
                // stored is the pre-tax total the caller passes.
                vendorTransaction.nTranType = 0;
                vendorTransaction.lCurrncyId = 1;
                vendorTransaction.dPreTaxAmt = preTaxTotal;
                vendorTransaction.dDiscPer = discPer; //Vendor Credit Term
                vendorTransaction.nDiscDay = discDay; //Vendor Credit Term
                vendorTransaction.nNetDay = netDay;   //Vendor Credit Term
                vendorTransaction.dtDate = dtDate;

                hRecord = Marshal.AllocHGlobal(Marshal.SizeOf(vendorTransaction));
                Marshal.StructureToPtr(vendorTransaction, hRecord, false);

                var wResult = wSDBOpenTable(dbLinkNo, ref tableVendorTransaction, FLG_SHARED,
                    ref tbLinkNo);
                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToOpenTableFormat,
                        tableVendorTransaction,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }

                wResult = wSDBInsertRecord(dbLinkNo, tbLinkNo, hRecord);
                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToInsertTableFormat,
                        tableVendorTransaction,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }

                wResult = wSDBCloseTable(dbLinkNo, tbLinkNo);
                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToCloseTableFormat,
                        tableVendorTransaction,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }

                //Update TNxtPIds
                UpdateNextPIdTableFromTableId(docId, 43, ref dbLinkNo, nextIdTableName, ref tbLinkNo);

            }
            finally
            {
                if (hRecord != IntPtr.Zero)
                { Marshal.FreeHGlobal(hRecord); }
            }
        }

        /// <summary>
        /// Inserts the matching date row. The vendorId parameter receives the caller's vendor
        /// transaction id and is stored as lVenTrId, and total is the tax-inclusive amount; the id
        /// comes from the next-id table under table id 44 and is incremented after the insert.
        /// </summary>
        private static void insertVendorTransactionDateRecord(short dbLinkNo, short tbLinkNo,
            Guid docId, string nextIdTableName, string sSource,
            int vendorId, double total, NEXTPID.FT_DATE dtDate)
        {
            string tableVendorTransactionDate = "tVenTrDt";
            IntPtr hRecord = IntPtr.Zero;
            try
            {
                var vendorTransactionDate = new NEXTPID.VendorTransactionDate();
                vendorTransactionDate.lId = GetNextPIdFromTableId(docId, 44, ref dbLinkNo, nextIdTableName, ref tbLinkNo);
                vendorTransactionDate.sSource = sSource;
                vendorTransactionDate.lVenTrId = vendorId;
                vendorTransactionDate.dAmount = total;
                vendorTransactionDate.dtDate = dtDate;

                hRecord = Marshal.AllocHGlobal(Marshal.SizeOf(vendorTransactionDate));
                Marshal.StructureToPtr(vendorTransactionDate, hRecord, false);
                var wResult = wSDBOpenTable(dbLinkNo, ref tableVendorTransactionDate, FLG_SHARED,
                    ref tbLinkNo);

                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToOpenTableFormat,
                        tableVendorTransactionDate,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }

                wResult = wSDBInsertRecord(dbLinkNo, tbLinkNo, hRecord);
                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToInsertTableFormat,
                        tableVendorTransactionDate,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }

                wResult = wSDBCloseTable(dbLinkNo, tbLinkNo);
                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToCloseTableFormat,
                        tableVendorTransactionDate,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }

                //Update TNxtPIds
                UpdateNextPIdTableFromTableId(docId, 44, ref dbLinkNo, nextIdTableName, ref tbLinkNo);
            }
            finally
            {
                if (hRecord != IntPtr.Zero)
                { Marshal.FreeHGlobal(hRecord); }
            }
        }

        /// <summary>
        /// Writes up to two tax rows for one invoice lookup line on one table link: a GST row when
        /// GST &gt; 0 and a PST row when PST &gt; 0, each with total × rate / 100 as its tax
        /// amount, so 30 at 7 gives 2.1.
        /// </summary>
        private static void insertInvoiceTrackingLookupLineTaxRecord(int GST, int PST, Double total,
            int recId, short lineNum, short dbLinkNo)
        {
            short tbLinkNo = 0;
            string tableInvoiceTrackingLookUpLineTaxDetail = "tITLULiT";
            IntPtr hRecord = IntPtr.Zero;
            // lTaxd starts at 1 and goes up after each row written, so the first row written gets
            // authority 1 and a second row gets 2.
            var lTaxd = 1;
            try
            {
                NEXTPID.InvoiceTrackingLookupLineTaxDetail itLuTaxd = new NEXTPID.InvoiceTrackingLookupLineTaxDetail();

                hRecord = Marshal.AllocHGlobal(Marshal.SizeOf(itLuTaxd));

                var wResult = wSDBOpenTable(dbLinkNo, ref tableInvoiceTrackingLookUpLineTaxDetail, FLG_SHARED,
                    ref tbLinkNo);
                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToOpenTableFormat,
                        tableInvoiceTrackingLookUpLineTaxDetail,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }

                if (GST > 0)
                {
                    itLuTaxd.lITRecId = recId;
                    itLuTaxd.nLineNum = lineNum;
                    itLuTaxd.dTaxAmt = total * (GST / 100.0);
                    itLuTaxd.lTaxAuth = lTaxd;

                    Marshal.StructureToPtr(itLuTaxd, hRecord, false);
                    wResult = wSDBInsertRecord(dbLinkNo, tbLinkNo, hRecord);
                    lTaxd++;
                }

                if (PST > 0)
                {
                    itLuTaxd.lITRecId = recId;
                    itLuTaxd.nLineNum = lineNum;
                    itLuTaxd.dTaxAmt = total * (PST / 100.0);
                    itLuTaxd.lTaxAuth = lTaxd;

                    Marshal.StructureToPtr(itLuTaxd, hRecord, false);
                    wResult = wSDBInsertRecord(dbLinkNo, tbLinkNo, hRecord);
                    lTaxd++;
                }

                // When both rates are 0 no row is inserted and wResult still holds the successful
                // open result, so the method just closes the table.
                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToInsertTableFormat,
                        tableInvoiceTrackingLookUpLineTaxDetail,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }

                // Close the table
                wResult = wSDBCloseTable(dbLinkNo, tbLinkNo);
                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToCloseTableFormat,
                        tableInvoiceTrackingLookUpLineTaxDetail,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }
            }
            finally
            {
                if (hRecord != IntPtr.Zero)
                { Marshal.FreeHGlobal(hRecord); }
            }
        }

        /// <summary>
        /// Inserts one link row tying a lot to a tracking line: the tracking id, the line number,
        /// the lot id and the line's quantity. It opens and closes its own table link on the
        /// caller's database link for each call.
        /// </summary>
        private static void insertInventoryLotDetailRelationshipRecord(short dbLinkNo,
            NEXTPID.InventoryTrackingLine itLine, Guid docId,
            int iLotId, NEXTPID.InventoryTracking it)
        {
            string tableInventoryLotDetailRelationship = "tITRLot";
            short tbLinkNo = 0;
            short wResult = 0;
            var dbRel = new NEXTPID.InventoryLotDetailRelationship();
            dbRel.lITRecId = it.lId;
            dbRel.nLineNum = itLine.nLineNum;
            dbRel.lLotId = iLotId;
            dbRel.dQty = itLine.dQuantity;
            wResult = wSDBOpenTable(dbLinkNo, ref tableInventoryLotDetailRelationship, FLG_SHARED,
                    ref tbLinkNo);

            if (wResult != 0)
            {
                throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                    exception_integrations_Sage50Canada_UnableToOpenTableFormat,
                    tableInventoryLotDetailRelationship,
                    Sage50CanadaApiError.DescribeWithLastError(wResult)));
            }
            IntPtr hRecord = IntPtr.Zero;
            // The buffer is freed right after the insert and before the result is checked, so the
            // throw below leaves no unmanaged memory behind.
            hRecord = Marshal.AllocHGlobal(Marshal.SizeOf(dbRel));
            Marshal.StructureToPtr(dbRel, hRecord, false);
            wResult = wSDBInsertRecord(dbLinkNo, tbLinkNo, hRecord);
            Marshal.FreeHGlobal(hRecord);
            if (wResult != 0)
            {
                throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                    exception_integrations_Sage50Canada_UnableToInsertTableFormat,
                    tableInventoryLotDetailRelationship,
                    Sage50CanadaApiError.DescribeWithLastError(wResult)));
            }
            wResult = wSDBCloseTable(dbLinkNo, tbLinkNo);

            if (wResult != 0)
            {
                throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                    exception_integrations_Sage50Canada_UnableToCloseTableFormat,
                    tableInventoryLotDetailRelationship,
                    Sage50CanadaApiError.DescribeWithLastError(wResult)));
            }
        }

        /// <summary>
        /// For each tracking line, creates a lot from the line's original invoice quantity and cost
        /// and from the tracking header's audit, journal and source fields. Lot ids come from the
        /// next-id table under table id 388.
        /// </summary>
        private static void insertInventoryLotRecords(short dbLinkNo,
            NEXTPID.InventoryTracking it, NEXTPID.InventoryTrackingLine[] itLines,
            Guid docId, string nextIdTableName)
        {
            var workdayId = 388;
            string tableLot = "tInvLot";
            short tbLinkNo = 0;
            short wResult = 0;
            foreach (var itLine in itLines)
            {
                var lot = new NEXTPID.InventoryLot();
                lot.lId = GetNextPIdFromTableId(docId, workdayId, ref dbLinkNo, nextIdTableName, ref tbLinkNo);
                lot.lInvLocId = itLine.lInvLocId;
                lot.dOrigQty = itLine.dOrgInvQty;
                lot.dQty = itLine.dOrgInvQty;
                lot.sASOrgId = it.sASOrgId;
                lot.sASUserId = it.sASUserId;
                lot.dUnitCost = itLine.dCost;
                // The lot value is unit cost times original quantity, so cost 2.5 and quantity 4
                // give 10; the original and current quantities both start at that quantity.
                lot.dValue = itLine.dCost * itLine.dOrgInvQty;
                lot.lOrigITId = it.lId;
                lot.dtASDate = it.dtASDate;
                lot.tmASTime = it.tmASTime;
                lot.nITJour = it.nJournal;
                lot.lJourNum = it.lJourId;
                lot.dtEntDate = it.dtJournal;
                lot.szSource = it.sSource1;
                lot.bTrfLoc = 0;
                // The link row is written before the lot row, using the lot id just read.
                insertInventoryLotDetailRelationshipRecord(dbLinkNo, itLine, docId, lot.lId, it);

                wResult = wSDBOpenTable(dbLinkNo, ref tableLot, FLG_SHARED,
                    ref tbLinkNo);

                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToOpenTableFormat,
                        tableLot,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }
                IntPtr hRecord = IntPtr.Zero;
                hRecord = Marshal.AllocHGlobal(Marshal.SizeOf(lot));
                Marshal.StructureToPtr(lot, hRecord, false);
                wResult = wSDBInsertRecord(dbLinkNo, tbLinkNo, hRecord);
                Marshal.FreeHGlobal(hRecord);
                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToInsertTableFormat,
                        tableLot,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }
            }


            wResult = wSDBCloseTable(dbLinkNo, tbLinkNo);

            if (wResult != 0)
            {
                throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                    exception_integrations_Sage50Canada_UnableToCloseTableFormat,
                    tableLot,
                    Sage50CanadaApiError.DescribeWithLastError(wResult)));
            }

            //Update TNxtPIds
            UpdateNextPIdTableFromTableId(docId, workdayId, ref dbLinkNo, nextIdTableName, ref tbLinkNo);
        }

        /// <summary>
        /// Writes one tax total row for an invoice lookup record and one tax authority; the caller
        /// passes 1 with the gst total and 2 with the pst total.
        /// </summary>
        private static void insertInvoiceTrackingLookupTaxTotalRecord(short dbLinkNo, int taxAuth, Double total,
            int recId)
        {
            short tbLinkNo = 0;
            string tableInvoiceTrackingLookUpLineTaxTotal = "tITLUToT";
            IntPtr hRecord = IntPtr.Zero;
            try
            {
                NEXTPID.InvoiceTrackingLookupTaxTotal itLuToT = new NEXTPID.InvoiceTrackingLookupTaxTotal();

                hRecord = Marshal.AllocHGlobal(Marshal.SizeOf(itLuToT));

                var wResult = wSDBOpenTable(dbLinkNo, ref tableInvoiceTrackingLookUpLineTaxTotal, FLG_SHARED,
                    ref tbLinkNo);
                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToOpenTableFormat,
                        tableInvoiceTrackingLookUpLineTaxTotal,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }


                // Fields are filled after the table opens and marshaled just before the insert.
                itLuToT.lTaxAuth = taxAuth;
                itLuToT.lITRecId = recId;
                itLuToT.dTaxAmt = total;
                Marshal.StructureToPtr(itLuToT, hRecord, false);
                wResult = wSDBInsertRecord(dbLinkNo, tbLinkNo, hRecord);

                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToInsertTableFormat,
                        tableInvoiceTrackingLookUpLineTaxTotal,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }

                // Close the table
                wResult = wSDBCloseTable(dbLinkNo, tbLinkNo);
                if (wResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToCloseTableFormat,
                        tableInvoiceTrackingLookUpLineTaxTotal,
                        Sage50CanadaApiError.DescribeWithLastError(wResult)));
                }
            }
            finally
            {
                if (hRecord != IntPtr.Zero)
                { Marshal.FreeHGlobal(hRecord); }
            }
        }

        /// <summary>
        /// Writes one tax detail row for a taxed line, taking source and date from the tracking
        /// header and comment, record id, module and journal id from the journal entry. The id
        /// comes from the next-id table under table id 126 and is incremented after the insert.
        /// </summary>
        private static void insertTaxDetailRecord(short dbLinkNo, Guid docId,
            string nextIdTableName, NEXTPID.InventoryTracking it,
            NEXTPID.JournalEntry je, int dRate, Double dTotal,
            Double dTaxAmt, int TaxCode, int TaxRev, int fileVersion)
        {
            var workdayId = 126;
            string tableTaxDetail = "tTaxDtl";
            short tbLinkNo = 0;
            short wResult = 0;
            NEXTPID.TaxDetail taxDetail = new NEXTPID.TaxDetail();
            taxDetail.lId = GetNextPIdFromTableId(docId, workdayId, ref dbLinkNo, nextIdTableName,
                ref tbLinkNo);
            taxDetail.lTaxAuth = 1;
            taxDetail.sComment = je.sComment;
            taxDetail.lRecId = je.lRecId;
            taxDetail.nModule = je.nModule;
            taxDetail.sSource = it.sSource1;
            taxDetail.dtDate = it.dtJournal;
            taxDetail.dRate = dRate;
            taxDetail.dTaxable = dTotal;
            taxDetail.dTotTax = dTaxAmt;
            // With dTotal 30, dRate 5 and dTaxAmt 3.6: dTax = 30 × 5 / 100 = 1.5 and the stored
            // dTotal = 33.6.
            taxDetail.dTax = (dTotal * (dRate / 100.0));
            taxDetail.dTotal = dTotal + dTaxAmt;
            taxDetail.lJourId = je.lId;
            taxDetail.lVersion = fileVersion;
            taxDetail.nReport = 1;
            // A zero rate sets status 2 and any other rate status 0.
            if(dRate == 0)
            {
                taxDetail.nStatus = 2;
            }
            else
            {
                taxDetail.nStatus = 0;
            }
            taxDetail.lTaxCode = TaxCode;
            taxDetail.lTaxRev = TaxRev;
            taxDetail.lTarifCd = 0;
            wResult = wSDBOpenTable(dbLinkNo, ref tableTaxDetail, FLG_SHARED,
                    ref tbLinkNo);

            if (wResult != 0)
            {
                throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                    exception_integrations_Sage50Canada_UnableToOpenTableFormat,
                    tableTaxDetail,
                    Sage50CanadaApiError.DescribeWithLastError(wResult)));
            }
            IntPtr hRecord = IntPtr.Zero;
            hRecord = Marshal.AllocHGlobal(Marshal.SizeOf(taxDetail));
            Marshal.StructureToPtr(taxDetail, hRecord, false);
            wResult = wSDBInsertRecord(dbLinkNo, tbLinkNo, hRecord);
            Marshal.FreeHGlobal(hRecord);
            if (wResult != 0)
            {
                throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                    exception_integrations_Sage50Canada_UnableToInsertTableFormat,
                    tableTaxDetail,
                    Sage50CanadaApiError.DescribeWithLastError(wResult)));
            }
            
            wResult = wSDBCloseTable(dbLinkNo, tbLinkNo);

            if (wResult != 0)
            {
                throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                    exception_integrations_Sage50Canada_UnableToCloseTableFormat,
                    tableTaxDetail,
                    Sage50CanadaApiError.DescribeWithLastError(wResult)));
            }

            //Update TNxtPIds
            UpdateNextPIdTableFromTableId(docId, workdayId, ref dbLinkNo, nextIdTableName, ref tbLinkNo);
        }

        /// <summary>
        /// Returns the Int16 at offset 4 of the first tFileVer row as an int. An empty result,
        /// including one caused by a connection or open failure, makes result[0] throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static int getFileVersion(string companyPassword, string companyUserName,
            string companySaiFilePath)
        {
            //We want the only record from this table
           string sql = "SELECT * FROM tFileVer";

            //Functions to access column values from the result records
            Func<IntPtr, string>[] getters = new Func<IntPtr, string>[] { (recordAddress) => {
                return Marshal.ReadInt16(recordAddress + 4).ToString();
           } };

            List<string[]> result = ExecuteAdHocQuery(companyPassword, companyUserName, companySaiFilePath, sql, getters, typeof(NEXTPID.FileVersion));

            string[] row = result[0];
            return int.Parse(row[0]);
        }

        /// <summary>
        /// Resolves a tax code to its id, its latest revision and its whole-number GST and PST
        /// rates. The first query keeps only rows at the code's highest lLastRev; the second reads
        /// the detail rows whose revision range includes that revision.
        /// </summary>
        private static void getTaxInfo(string taxCode, string companyPassword, string companyUserName,
            string companySaiFilePath, out int taxId, out int taxRev, out int gst, out int pst)
        {
            string sql = string.Format("SELECT * FROM tTaxCode WHERE sCode = '{0}'" +
                "AND lLastRev = (SELECT Max(lLastRev) FROM tTaxCode WHERE sCode = '{0}')", EscapeSqlStringValue(taxCode));
            Func<IntPtr, string>[] getters = new Func<IntPtr, string>[] { (recordAddress) => {
                return Marshal.ReadInt32(recordAddress).ToString();
           }, (recordAddress) => {
               // taxId is the Int32 at offset 0 and taxRev the Int32 at offset 204 of the TaxCode
               // row; when no row comes back, result[0] below throws ArgumentOutOfRangeException.
               return Marshal.ReadInt32(recordAddress + 204).ToString();
           } };

            var result = ExecuteAdHocQuery(companyPassword, companyUserName, companySaiFilePath, sql, getters, typeof(NEXTPID.TaxCode));

            var row = result[0];
            taxId = int.Parse(row[0]);
            taxRev = int.Parse(row[1]);

            sql = string.Format("SELECT * FROM tTxCdDtl WHERE lTaxId = '{0}'" +
                "AND lFirstRev <= '{1}' AND lLastRev>= '{1}'", taxId, taxRev);
            Func<IntPtr, string>[] getters2 = new Func<IntPtr, string>[] { (recordAddress) => {
                // Each detail row yields its authority number (Int32 at offset 4) and its rate
                // (double at offset 16), both as text.
                return Marshal.ReadInt32(recordAddress + 4).ToString();
           }, (recordAddress) => {
               var buffer = new byte[8];
               Marshal.Copy(recordAddress + 16, buffer, 0, 8);
               return BitConverter.ToDouble(buffer, 0).ToString();
           } };

            var result2 = ExecuteAdHocQuery(companyPassword, companyUserName, companySaiFilePath, sql, getters2, typeof(NEXTPID.TaxCodeDetail));
            gst = 0; pst = 0;
            // Authority "1" sets gst and "2" sets pst; other authorities are ignored, a later row
            // overwrites an earlier one for the same authority, and a missing authority leaves 0.
            // The rate text must be a whole number for int.Parse to accept it.
            foreach (var row2 in result2)
            {
                if (row2[0] == "1")//GST
                {
                    gst = int.Parse(row2[1]);
                }

                if (row2[0] == "2")//PST
                {
                    pst = int.Parse(row2[1]);
                }
            }
        }

        /// <summary>
        /// Encodes the date as a yyyyMMdd Int32 and packs it into FT_DATE through pLongToBcd, sized
        /// to the struct; the time of day is dropped. The read side, lBcdToLong followed by
        /// ParseExact, reverses this.
        /// </summary>
        private static NEXTPID.FT_DATE ConvertDateTimeToFTDate(System.DateTime date)
        {
            int sizeOfFT_DATE = Marshal.SizeOf(new NEXTPID.FT_DATE());
            int dateInt = int.Parse(date.ToString("yyyyMMdd"));
            return (NEXTPID.FT_DATE)Marshal.PtrToStructure(
                pLongToBcd(new byte[sizeOfFT_DATE], dateInt, (short)sizeOfFT_DATE), typeof(NEXTPID.FT_DATE));
        }

        /// <summary>
        /// Encodes HHmmssff, hours down to hundredths, so 13:45:21.07 becomes 13452107; a leading
        /// zero just gives a smaller number, so 09:05:00.00 becomes 9050000, which the decoders
        /// still split into 9, 5, 0, 0.
        /// </summary>
        private static NEXTPID.FT_TIME ConvertDateTimeToFTTime(System.DateTime time)
        {
            int sizeOfFT_TIME = Marshal.SizeOf(new NEXTPID.FT_TIME());
            int timeInt = int.Parse(time.ToString("HHmmssff"));
            return (NEXTPID.FT_TIME)Marshal.PtrToStructure(
                pLongToBcd(new byte[sizeOfFT_TIME], timeInt, (short)sizeOfFT_TIME), typeof(NEXTPID.FT_TIME));
        }

        /// <summary>
        /// Opens a database link and leaves it open; the caller owns closing it. It throws on a
        /// connection-manager error or a non-zero open result, and in both cases there is no link
        /// to close.
        /// </summary>
        private static void OpenDatabase(ref short dbLinkNo, string companySaiFilePath,
            string companyUserName, string companyPassword)
        {
            var temp = companySaiFilePath.ToLower();

            if (temp.EndsWith(".sai"))
            { temp = temp.Replace(".sai", ".saj"); }

            string host = string.Empty;
            string port = string.Empty;

            string appId = "Sage 50 Canada";
            string compId = "";
            var DbConnInfo = new DbConnInfo();

            ConnectionManagerError retVal = DbConnInfo.dbClient.GetConnectionInfo(
                        temp, ref host, ref port);

            if (retVal != ConnectionManagerError.None)
            {
                throw new Exception(string.Format("Connection error: {0}", retVal.ToString()));
            }

            var result = DbConnInfo.DB_SUCCESS = wSDBOpenDatabase(ref dbLinkNo, FLG_SHARED, ref appId,
                ref companyUserName, ref companyPassword, ref host, ref compId, ref port);
            if (result != 0)
            {
                throw new Exception(string.Format("Error opening database: {0}",
                    Sage50CanadaApiError.DescribeWithLastError(result)));
            }
        }

        /// <summary>
        /// Increments the stored next id for tableId by one after a record that used it has been
        /// inserted, and stamps the counter row with the current date and time. It opens and closes
        /// its own table link on the next-id table, and close errors are ignored.
        /// </summary>
        private static void UpdateNextPIdTableFromTableId(Guid docId, int tableId, ref short dbLinkNo, string nextIdTableName, ref short tbLinkNo)
        {
            wSDBOpenTable(dbLinkNo, ref nextIdTableName, FLG_SHARED, ref tbLinkNo);
            IntPtr hRecord = IntPtr.Zero;
            try
            {
                var nextPID = new NEXTPID.NextPIDs();
                // lId is the key written into the buffer so that the lock call can find the
                // counter row for this table id.
                nextPID.lId = tableId;

                hRecord = Marshal.AllocHGlobal(Marshal.SizeOf(nextPID));
                Marshal.StructureToPtr(nextPID, hRecord, false);

                // Key number 0 with no concurrency check; a non-zero result throws, and the
                // finally still closes the table and frees the buffer.
                var GetLockResult = wSDBGetLock(dbLinkNo, tbLinkNo, 0,
                    hRecord, false);

                if (GetLockResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToUpdateNextPIdLockFailedFormat,
                        tableId, Sage50CanadaApiError.DescribeWithLastError(GetLockResult)));
                }
                // The locked record is read back from the buffer so the increment starts from the
                // stored value: 57 becomes 58.
                nextPID = (NEXTPID.NextPIDs)Marshal.PtrToStructure(
                    hRecord, typeof(NEXTPID.NextPIDs));
                nextPID.dtASDate = CreateNewFTDate();
                nextPID.tmASTime = CreateNewFTTime();
                nextPID.lNextId = nextPID.lNextId + 1;

                Marshal.StructureToPtr(nextPID, hRecord, false);
                // Writes the incremented counter back through the same table link the lock used.
                var retVal = wSDBUpdateRecord(dbLinkNo, tbLinkNo, hRecord);
                if (retVal != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToUpdateNextPIdUpdateFailedFormat,
                        tableId, Sage50CanadaApiError.DescribeWithLastError(retVal)));
                }
            }
            finally
            {
                try
                {
                    var closeResult = wSDBCloseTable(dbLinkNo, tbLinkNo);
                    if (closeResult != 0)
                    {
                        throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                            exception_integrations_Sage50Canada_UnableToUpdateNextPIdCloseFailedFormat,
                            tableId, Sage50CanadaApiError.DescribeWithLastError(closeResult)));
                    }
                }
                catch (Exception) { /* ignore errors closing the table */ }

                if (hRecord != IntPtr.Zero)
                { Marshal.FreeHGlobal(hRecord); }
            }
        }

        /// <summary>
        /// Returns the stored next id for tableId without changing it; callers call
        /// UpdateNextPIdTableFromTableId after using the id, since another read before that returns
        /// the same value. The table is closed before returning, and the finally closes it only
        /// when that explicit close was not reached.
        /// </summary>
        private static int GetNextPIdFromTableId(Guid docId, int tableId, ref short dbLinkNo, string nextIdTableName, ref short tbLinkNo)
        {
            /* this is not actually efficient, but that's ok; we lock this file and then do the actual work */
            wSDBOpenTable(dbLinkNo, ref nextIdTableName, FLG_SHARED, ref tbLinkNo);
            var tableIsOpen = true;
            IntPtr hRecord = IntPtr.Zero;
            try
            {
                var nextPID = new NEXTPID.NextPIDs();
                nextPID.lId = tableId;

                hRecord = Marshal.AllocHGlobal(Marshal.SizeOf(nextPID));
                Marshal.StructureToPtr(nextPID, hRecord, false);

                var GetLockResult = wSDBGetLock(dbLinkNo, tbLinkNo, 0,
                    hRecord, false);
                if (GetLockResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToGetNextPIdLockFailedFormat,
                        tableId, Sage50CanadaApiError.DescribeWithLastError(GetLockResult)));
                }

                // The buffer stays readable after the table closes because it is this method's own
                // unmanaged memory, freed only in the finally.
                var closeResult = wSDBCloseTable(dbLinkNo, tbLinkNo);
                if (closeResult != 0)
                {
                    throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                        exception_integrations_Sage50Canada_UnableToGetNextPIdCloseFailedFormat,
                        tableId, Sage50CanadaApiError.DescribeWithLastError(closeResult)));
                }
                tableIsOpen = false;

                return ((NEXTPID.NextPIDs)Marshal.PtrToStructure(
                    hRecord, typeof(NEXTPID.NextPIDs))).lNextId;
            }
            finally
            {
                // Reached when the lock or the explicit close threw; a second close is attempted
                // and its errors are swallowed so the original exception propagates.
                if (tableIsOpen) {
                    try {
                        var closeResult = wSDBCloseTable(dbLinkNo, tbLinkNo);
                        tableIsOpen = false;
                        if (closeResult != 0)
                        {
                            throw new Exception(string.Format(ResourceFiles.LocalizedResources.
                                exception_integrations_Sage50Canada_UnableToGetNextPIdCloseFailedFormat,
                                tableId, Sage50CanadaApiError.DescribeWithLastError(closeResult)));
                        }
                    } catch (Exception) { /* ignore errors closing the table */ }
                }
            
                if (hRecord != IntPtr.Zero)
                { Marshal.FreeHGlobal(hRecord); }
            }
        }
                
        /// <summary>
        /// Current local date in FT_DATE form, used to stamp the counter row's audit date.
        /// </summary>
        private static NEXTPID.FT_DATE CreateNewFTDate()
        {
            int sizeOfFT_DATE = Marshal.SizeOf(new NEXTPID.FT_DATE());
            int date = int.Parse(DateTime.Now.ToString("yyyyMMdd"));
            return (NEXTPID.FT_DATE)Marshal.PtrToStructure(
                pLongToBcd(new byte[sizeOfFT_DATE], date, (short)sizeOfFT_DATE), typeof(NEXTPID.FT_DATE));
        }

        /// <summary>
        /// Current local time to hundredths in FT_TIME form, used for the counter row's audit time.
        /// </summary>
        private static NEXTPID.FT_TIME CreateNewFTTime()
        {
            int sizeOfFT_TIME = Marshal.SizeOf(new NEXTPID.FT_TIME());
            int time = int.Parse(DateTime.Now.ToString("HHmmssff"));
            return (NEXTPID.FT_TIME)Marshal.PtrToStructure(
                pLongToBcd(new byte[sizeOfFT_TIME], time, (short)sizeOfFT_TIME), typeof(NEXTPID.FT_TIME));
        }

        #endregion

        /// <summary>
        /// Row layout for the vendor query, used only to size the fetch buffer: Pack = 1 puts the
        /// fields at offsets 0, 4, 12 and 14 for 16 bytes in all, the offsets the getters in
        /// getVendorId read directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct VendorInfo
        {
            public int lId;
            public double fDiscPay;
            public short nDiscDay;
            public short nNetDay;
        }
    }
}
