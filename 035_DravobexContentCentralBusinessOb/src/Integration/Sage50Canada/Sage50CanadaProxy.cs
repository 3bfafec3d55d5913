/*
 * Each public call follows one path: it builds a request object, QueueTaskAndWait turns it into
 * XML with XmlSerializer and saves it as an IntegrationServiceTask row, and then reads that row
 * again by Id until the service sets TaskComplete or the time limit passes. A completed row's
 * TaskResult XML is then read back into the response type that matches the request. The only state
 * an instance holds is the application id and two time limits, so results are never kept between
 * calls. Each call blocks its thread while it waits. The accounting structs are fixed-width,
 * byte-packed layouts, so a field's offset is the sum of the widths of the fields before it.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Dravobex.ContentCentral.BusinessObjects.Integration.Sage50Canada
{
    /// <summary>
    /// Queues Sage 50 Canada work as IntegrationServiceTask rows for the integration service and
    /// waits for the result; also holds the request/response types passed as XML and the record
    /// layouts of the accounting tables the broker reads and writes.
    /// </summary>
    public class Sage50CanadaProxy
    {
        /// <summary>
        /// Every task this proxy queues carries this id. It is set in the constructor and not
        /// changed anywhere else here.
        /// </summary>
        private Guid _integrationApplicationId { get; set; }

        /// <summary>
        /// The connection test waits up to 60 seconds and polls once a second. The list and lookup
        /// calls below wait 15 seconds and poll every 250 ms. Either way that is about 60 reads of
        /// the task row at most.
        /// </summary>
        private TimeSpan _testTimeout = TimeSpan.FromSeconds(60);
        private TimeSpan _serviceTimeout = TimeSpan.FromSeconds(15);

        public Sage50CanadaProxy(Guid integrationApplicationId)
        {
            _integrationApplicationId = integrationApplicationId;
        }

        /// <summary>
        /// The serializer is built for the object's runtime type, so a request is written with its
        /// own public properties. A null obj throws at GetType before anything is written. Because
        /// the text goes to a StringWriter, the XML declaration names utf-16 as the encoding.
        /// </summary>
        public string GetObjectAsXml(object obj)
        {
            System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(obj.GetType());

            string xmlString;
            using (StringWriter stringWriter = new StringWriter())
            {
                mySerializer.Serialize(stringWriter, obj);
                xmlString = stringWriter.ToString();
            }
            return xmlString;
        }

        /// <summary>
        /// The XML root must be what XmlSerializer expects for T, or Deserialize throws
        /// InvalidOperationException. A null xml makes the StringReader constructor throw
        /// ArgumentNullException.
        /// </summary>
        public T GetObjectFromXml<T>(string xml)
        {
            System.Xml.Serialization.XmlSerializer mySerializer = new System.Xml.Serialization.XmlSerializer(typeof(T));

            T obj;
            using (StringReader stringReader = new StringReader(xml))
            {
                obj = (T)mySerializer.Deserialize(stringReader);
            }
            return obj;
        }

        /// <summary>
        /// Saves the task and polls it until the service marks it complete or the time limit
        /// passes; returns the completed task, or null on timeout or when the row disappears.
        /// </summary>
        private IntegrationServiceTask QueueTaskAndWait(IntegrationServiceTask.TaskType taskType, object request, TimeSpan timeout, TimeSpan pollInterval)
        {
            IntegrationServiceTask task = new IntegrationServiceTask();
            task.IntegrationApplicationId = _integrationApplicationId;
            task.TaskEnum = taskType;
            // The request is stored as XML text. The service reads it from this column and answers
            // in TaskResult.
            task.TaskRequest = GetObjectAsXml(request);
            // Save has to come before the loop, because polling finds the row again only through
            // the Id that the save gives it.
            task.Save();

            Guid taskId = task.Id.Value;
            // The deadline is measured from the row's CreatedUtc, not from the time polling
            // starts.
            DateTime taskCreatedUtc = task.CreatedUtc.Value;

            // The loop runs while now is earlier than CreatedUtc plus the timeout. Example: a row
            // created at time t with the 15 s limit is polled until t + 15 s. After that the
            // method returns null, even if the service finishes a moment later.
            while (taskCreatedUtc > DateTime.UtcNow.Subtract(timeout))
            {
                // A new object is loaded on each pass, so nothing from the previous read carries
                // over into this check.
                task = new IntegrationServiceTask();
                if (!task.LoadByPrimaryKey(taskId))
                {
                    // If the row is gone, the loop ends at once and the caller gets the same null
                    // as on a timeout.
                    break;
                }
                // If the row's TaskComplete is null, reading .Value throws
                // InvalidOperationException instead of waiting.
                if (task.TaskComplete.Value)
                {
                    return task;
                }

                // *** Service hasn't processed/completed our request - take a nap
                System.Threading.Thread.Sleep(pollInterval);
            }
            // Null covers both a timeout and a missing row. On a timeout the queued row is left in
            // the table.
            return null;
        }

        #region Connection Test (ConnectionTestRequest)

        public class ConnectionTestRequest
        {
            /// <summary>
            /// Written into the request XML as given. This class adds no time zone handling.
            /// </summary>
            public DateTime RequestTimeUtc { get; set; }

            /// <summary>
            /// The token goes out in the request and may come back in the response. TestConnection
            /// returns the response without comparing the two.
            /// </summary>
            public string Token { get; set; }
        }

        public class ConnectionTestResponse
        {
            public ConnectionTestResponse()
            {
                // The response returned on a timeout or an empty result therefore reports failure,
                // with a null Token and a null TestMessage.
                TestSucceeded = false;
            }

            public string Token { get; set; }

            public bool TestSucceeded { get; set; }

            public string TestMessage { get; set; }
        }

        /// <summary>
        /// Uses the 60 s limit with 1 s polls, so the caller's thread can sleep for a full minute
        /// before it gets a failed response.
        /// </summary>
        public ConnectionTestResponse TestConnection(DateTime requestTimeUtc, string token)
        {
            IntegrationServiceTask task = QueueTaskAndWait(IntegrationServiceTask.TaskType.TestConnection,
                new ConnectionTestRequest { RequestTimeUtc = requestTimeUtc, Token = token },
                _testTimeout, TimeSpan.FromSeconds(1));

            // Timeout, a missing row or an empty result all give a failed test with no message.
            if (task == null || String.IsNullOrEmpty(task.TaskResult))
            {
                return new ConnectionTestResponse();
            }
            // A completed task with a non-empty result is read back as the service wrote it,
            // whether it reports success or failure.
            return GetObjectFromXml<ConnectionTestResponse>(task.TaskResult);
        }

        #endregion

        #region List Data Retrieval (RetrieveListDataRequest)

        public class RetrieveListDataRequest
        {
            public string ResourceName { get; set; }

            /// <summary>
            /// GetListData fills this from its propertyName parameter.
            /// </summary>
            public string ResourceField { get; set; }

            public int MaxToReturn { get; set; }

            /// <summary>
            /// When the caller leaves out filter and the matching flag, both stay null in the
            /// request.
            /// </summary>
            public string Filter { get; set; }

            public bool? UseContainsStyleMatching { get; set; }
        }

        public class RetrieveListDataResponse
        {
            public RetrieveListDataResponse()
            {
                // When the reply XML has no ListData element, this empty array stays, so callers
                // get an empty array rather than null.
                ListData = new string[0];
            }

            public string[] ListData { get; set; }
        }

        /// <summary>
        /// The result is whatever the service returned, in its order. No limit on maxToReturn is
        /// enforced here, and the value is simply passed on.
        /// </summary>
        public string[] GetListData(string resourceName, string propertyName, int maxToReturn, string filter = null, bool? useContainsStyleMatching = null)
        {
            IntegrationServiceTask task = QueueTaskAndWait(IntegrationServiceTask.TaskType.RetrieveListData,
                new RetrieveListDataRequest
                {
                    ResourceName = resourceName,
                    ResourceField = propertyName,
                    MaxToReturn = maxToReturn,
                    Filter = filter,
                    UseContainsStyleMatching = useContainsStyleMatching
                },
                _serviceTimeout, TimeSpan.FromMilliseconds(250));

            // On timeout the caller gets an empty array and the pending task is left in place.
            if (task == null)
            {
                // A new empty array is returned, which gives the same result as a completed task
                // with no list data.
                return new string[0];
            }
            // This is reached only when the service has marked the task complete, and TaskResult
            // is then read as RetrieveListDataResponse.
            return GetObjectFromXml<RetrieveListDataResponse>(task.TaskResult).ListData;
        }

        #endregion

        #region Perform Lookup (PerformLookupRequest)

        public class LookupMatchEntry
        {
            /// <summary>
            /// Nullable, so an entry can name a property without being tied to a document type
            /// field.
            /// </summary>
            public Guid? DocTypeFieldId { get; set; }

            public string PropertyName { get; set; }

            public string PropertyValue { get; set; }

            /// <summary>
            /// The comparison uses the operator enum of DocTypeFieldExternalLookupItem, and its
            /// value is written into the XML with the rest of the entry.
            /// </summary>
            public DocTypeFieldExternalLookupItem.OperatorType ComparisonOperator { get; set; }
        }

        public class PerformLookupRequest
        {
            public string ResourceName { get; set; }

            public int MaxToReturn { get; set; }

            public List<LookupMatchEntry> MatchEntries { get; set; }

            /// <summary>
            /// The properties the service should return for each matching record. Each one becomes
            /// a key in PerformLookup's result dictionaries.
            /// </summary>
            public List<string> ReturnPropertyNames { get; set; }
        }

        public class Entry_String_String
        {
            /// <summary>
            /// XmlSerializer needs a public parameterless constructor to build each entry while
            /// reading.
            /// </summary>
            public Entry_String_String()
            {
            }

            public Entry_String_String(string key, string value)
            {
                Key = key;
                Value = value;
            }

            public string Key { get; set; }

            public string Value { get; set; }

            /// <summary>
            /// Dictionary is not XML-serializable, so pairs travel as a list of Key/Value entries.
            /// </summary>
            public static List<Entry_String_String> GetListFromDictionary(Dictionary<string, string> source)
            {
                List<Entry_String_String> retList = new List<Entry_String_String>();
                // The entries follow the dictionary's enumeration order, so no particular key
                // order should be expected.
                foreach (KeyValuePair<string, string> entry in source)
                {
                    retList.Add(new Entry_String_String(entry.Key, entry.Value));
                }
                return retList;
            }

            /// <summary>
            /// The new dictionary uses the default case-sensitive string comparer. A duplicate key
            /// in the list throws ArgumentException, and a null key throws ArgumentNullException.
            /// </summary>
            public static Dictionary<string, string> ConvertListToDictionary(List<Entry_String_String> source)
            {
                Dictionary<string, string> retDict = new Dictionary<string, string>();
                foreach (Entry_String_String entry in source)
                {
                    retDict.Add(entry.Key, entry.Value);
                }
                return retDict;
            }
        }

        public class PerformLookupResponse
        {
            public PerformLookupResponse()
            {
                // Starts as an empty list, so PerformLookup has a list to walk even when the reply
                // carries no results.
                LookupResults = new List<List<Entry_String_String>>();
            }

            public List<List<Entry_String_String>> LookupResults { get; set; }
        }

        /// <summary>
        /// Returns one dictionary for each result row, in the order the service sent them. A
        /// timeout gives an empty list, the same as a lookup that matched nothing.
        /// </summary>
        public List<Dictionary<string, string>> PerformLookup(string resourceName, List<LookupMatchEntry> matchEntries, List<string> returnPropertyNames, int maxToReturn)
        {
            List<Dictionary<string, string>> retList = new List<Dictionary<string, string>>();

            IntegrationServiceTask task = QueueTaskAndWait(IntegrationServiceTask.TaskType.PerformLookup,
                new PerformLookupRequest
                {
                    ResourceName = resourceName,
                    MaxToReturn = maxToReturn,
                    MatchEntries = matchEntries,
                    ReturnPropertyNames = returnPropertyNames
                },
                _serviceTimeout, TimeSpan.FromMilliseconds(250));

            if (task != null)
            {
                PerformLookupResponse response = GetObjectFromXml<PerformLookupResponse>(task.TaskResult);
                foreach (List<Entry_String_String> entries in response.LookupResults)
                {
                    // Each inner list becomes a separate dictionary, so the same key may appear in
                    // different rows but must not appear twice within one row.
                    retList.Add(Entry_String_String.ConvertListToDictionary(entries));
                }
            }
            return retList;
        }

        #endregion

        #region Account-Based Bill Export (ExportAccountBasedBillRequest)

        /// <summary>
        /// Header values keyed "JE.x", "IT.x" or "ITLU.x" (plus VendorName, ProjectName) and one
        /// list of "JEAcct.x", "ITLine.x" and "ITLULine.x" values per bill line.
        /// </summary>
        public class ExportAccountBasedBillRequest
        {
            /// <summary>
            /// Kept as a string, not a Guid, in this request.
            /// </summary>
            public string DocumentId { get; set; }

            public List<Entry_String_String> FieldValues { get; set; }

            /// <summary>
            /// One inner list of pairs for each bill line, in line order, so line n's values sit at
            /// index n.
            /// </summary>
            public List<List<Entry_String_String>> LineItems { get; set; }
        }

        public class ExportMultiLineAccountBasedBillResponse
        {
            /// <summary>
            /// Defaults to false, so a reply that leaves out Success reads as a failure.
            /// </summary>
            public bool Success { get; set; }

            public string StatusMessage { get; set; }
        }

        #endregion

        #region Accounting records

        /// <summary>
        /// Return codes of the accounting database calls; DBS_SUCCESS (0) is success and every other
        /// value an error, as the broker checks them.
        /// </summary>
        public enum ApiReturnCode
        {
            /// <summary>
            /// Checks should compare against DBS_SUCCESS, not against any one error, since every
            /// other value counts as an error.
            /// </summary>
            DBS_SUCCESS = 0,
            DBS_DD_INCONSISTENT = 1,
            DBS_BAD_DATABASE = 2,
            DBS_DATABASE_VERSION = 3,
            DBS_CONNECT_ERROR = 4,
            DBS_DATABASE_CONFIG = 5,
            DBS_BAD_DATABASE_SPEC = 6,
            DBS_DATABASE_NOT_STARTED = 7,
            DBS_TOO_MANY_LINKS = 8,
            DBS_INVALID_LINK_TYPE = 9,
            DBS_INVALID_LINK = 10,
            DBS_MEMORY = 11,
            DBS_DISK_FULL = 12,
            DBS_NOT_ALLOWED = 13,
            DBS_INVALID_HANDLE = 14,
            DBS_INVALID_FLAGS = 15,
            DBS_TOO_MANY_OPEN_TABLES = 16,
            DBS_ACCESS_DENIED = 17,
            DBS_NOT_IN_TRANSACTION = 18,
            DBS_ACTIVE_TRANSACTION = 19,
            DBS_LOCKED = 20,
            DBS_NOT_FOUND = 21,
            DBS_DEADLOCK = 22,
            DBS_CONFLICT = 23,
            DBS_RECORD_NOT_LOCKED = 24,
            DBS_KEY_CHANGED = 25,
            DBS_DUPLICATE_KEY = 26,
            /// <summary>
            /// This value and DBS_ACCESS_DENIED (17) are separate numbers with nearly the same
            /// name, so match on the numeric code.
            /// </summary>
            DBS_ACCESSDENIED = 27,
            DBS_BAD_USERID = 28,
            DBS_BAD_PW = 29,
            DBS_NOT_SUPPORTED = 30,
            DBS_TOO_MANY_LOCKS = 31,
            DBS_TABLE_NOT_FOUND = 32,
            DBS_TABLE_EXISTS = 33,
            DBS_CORRUPT_DATABASE = 34
        }

        /// <summary>One tJourEnt row.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct JournalEntry
        {
            /// <summary>
            /// With Pack = 1 nothing is padded. In this row lCompId is at 4, dtASDate at 8,
            /// tmASTime at 13, sASUserId at 18, sSource at 43, sComment at 63 and dExchRate at 143,
            /// and the whole row is 238 bytes.
            /// </summary>
            public int lId;
            public int lCompId;
            public FT_DATE dtASDate;
            public FT_TIME tmASTime;
            /// <summary>
            /// A ByValTStr field is an inline character buffer SizeConst wide. Under the default
            /// ANSI setting that is one byte per character, so this field takes exactly 8 bytes.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string sASUserId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string sASOrgId;
            public FT_DATE dtJourDate;
            public short nModule;
            public short nType;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sSource;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sComment;
            public int lCurrncyId;
            public double dExchRate;
            public int lRecId;
            public short nPymtClass;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sComment2;
            public FT_DATE dtCmt2Date;
        }

        /// <summary>One tJEntAct row (a journal entry line).</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct JournalEntryAccount
        {
            /// <summary>
            /// The offsets are lJEntId at 4, nLineNum at 8, lAcctId at 10, dAmountFor at 22,
            /// dAmount at 30 and szComment at 38, for a 114-byte row. Changing any field's type or
            /// order shifts every field after it.
            /// </summary>
            public int lCompId;
            public int lJEntId;
            public short nLineNum;
            public int lAcctId;
            public int lAcctDptId;
            public int lTarifCd;
            public double dAmountFor;
            public double dAmount;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string szComment;
        }

        /// <summary>One tITRec row (the purchase header).</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct InventoryTracking
        {
            /// <summary>
            /// The first eight ints take bytes 0 to 31. szSoldBy fills 32 to 83, and lInvLocId
            /// starts at 84.
            /// </summary>
            public int lId;
            public int lVenCusId;
            public int lJourId;
            public int lCurIdUsed;
            public int lChqId;
            public int lOrigPPId;
            public int lPPId;
            public int lSoldBy;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 52)]
            public string szSoldBy;
            public int lInvLocId;
            public int lCCTransId;
            public int lUGSAcctId;
            public FT_DATE dtASDate;
            public FT_DATE dtJournal;
            public FT_DATE dtUsing;
            public FT_TIME tmASTime;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string sASUserId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string sASOrgId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sComment;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sSource1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sSource2;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sSource3;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sRef;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sUser;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sOrgInvNum;
            public short nTsfIn;
            public short nJournal;
            public short nOrdType;
            public short nDiscDay;
            public short nNetDay;
            public double fDiscPer;
            public double dExchRate;
            public double dFreight;
            public double dInvAmt;
            public double dDiscAmt;
            public double dPrePAmt;
            public double dOrgInvFrt;
            public double dDOInvAmt;
            public double dDOInvAmtF;
        }

        /// <summary>One tITRLine row.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct InventoryTrackingLine
        {
            /// <summary>
            /// The offsets are nLineNum at 4, lInventId at 6, lAcctId at 10, lPrcListId at 22 and
            /// dQuantity at 26. The short at 4 moves every later field off a four-byte boundary,
            /// which Pack = 1 allows.
            /// </summary>
            public int lITRecId;
            public short nLineNum;
            public int lInventId;
            public int lAcctId;
            public int lAcctDptId;
            public int lInvLocId;
            public int lPrcListId;
            public double dQuantity;
            public double dRev;
            public double dPrice;
            public double dAmt;
            public double dCost;
            public double dBasePrice;
            public double dLineDisc;
            public double dOrgInvQty;
            public double dOrgInvAmt;
            public short nTransFrom;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sSource;
        }

        /// <summary>One tITLU row (the invoice header seen in lookups).</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct InvoiceTrackingLookup
        {
            /// <summary>
            /// The five ints take bytes 0 to 19. The three dates start at 20, 25 and 30, and sName
            /// starts at 35.
            /// </summary>
            public int lITRecId;
            public int lProjId;
            public int lAcctId;
            public int lAcctDptId;
            public int lAddrId;
            public FT_DATE dtTSStart;
            public FT_DATE dtTSEnd;
            public FT_DATE dtShipDate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 52)]
            public string sName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sAddress1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sAddress2;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sAddress3;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sAddress4;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sAddress5;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sShipTo1;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sShipTo2;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sShipTo3;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sShipTo4;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sShipTo5;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sShipTo6;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sPONum;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string sShpprName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string sTrackingN;
            public short nTSActSort;
            public short nLangPref;
            public double dTotal;
        }

        /// <summary>One tITLULi row.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct InvoiceTrackingLookupLine
        {
            public int lITRecId;
            public short nLineNum;
            public double dOrdered;
            public double dRemaining;
            public double dPrice;
            public double dDutyPer;
            public double dDutyAmt;
            public double dBasePrice;
            public double dLineDisc;
            public double dVenRel;
            public double dDOQty;
            public short nUnitType;
            public short nLineFrom;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 52)]
            public string sItem;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
            public string sUnits;
            /// <summary>
            /// At 256 bytes, this is the widest text field in any of these rows.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string sDesc;
            public int lTaxCode;
            public int lTaxRev;
            public double dAmtInclTx;
            public double dTaxAmt;
        }

        /// <summary>One tITLULiT row (tax per invoice line and authority).</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct InvoiceTrackingLookupLineTaxDetail
        {
            public int lITRecId;
            /// <summary>
            /// At two bytes this makes lTaxAuth start at 6, and the row is 18 bytes.
            /// </summary>
            public short nLineNum;
            public int lTaxAuth;
            public double dTaxAmt;
        }

        /// <summary>One tITLUToT row (tax total per invoice and authority).</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct InvoiceTrackingLookupTaxTotal
        {
            public int lITRecId;
            public int lTaxAuth;
            public double dTaxAmt;
        }

        /// <summary>One tVendor row; the first four columns keep the order getVendorId reads.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Vendor
        {
            /// <summary>
            /// The offsets are fDiscPay at 4, nDiscDay at 12, nNetDay at 14 and sName at 16, for a
            /// 68-byte row.
            /// </summary>
            public int lId;
            public double fDiscPay;
            public short nDiscDay;
            public short nNetDay;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 52)]
            public string sName;
        }

        /// <summary>One tVenTr row.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VendorTransaction
        {
            public int lId;
            public int lVenId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sSource;
            public short nTranType;
            public int lCurrncyId;
            public double dPreTaxAmt;
            public double dDiscPer;
            public short nDiscDay;
            public short nNetDay;
            public FT_DATE dtDate;
        }

        /// <summary>One tVenTrDt row.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct VendorTransactionDate
        {
            public int lId;
            public int lVenTrId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sSource;
            public double dAmount;
            public FT_DATE dtDate;
        }

        /// <summary>One tInvLot row.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct InventoryLot
        {
            public int lId;
            public int lInvLocId;
            public double dOrigQty;
            public double dQty;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string sASOrgId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string sASUserId;
            public double dUnitCost;
            public double dValue;
            public int lOrigITId;
            public FT_DATE dtASDate;
            public FT_TIME tmASTime;
            public short nITJour;
            public int lJourNum;
            public FT_DATE dtEntDate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string szSource;
            public short bTrfLoc;
        }

        /// <summary>One tITRLot row (links a tracking line to its lot).</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct InventoryLotDetailRelationship
        {
            public int lITRecId;
            public short nLineNum;
            /// <summary>
            /// lLotId starts at 6, after the two-byte line number.
            /// </summary>
            public int lLotId;
            public double dQty;
        }

        /// <summary>One tTaxDtl row.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TaxDetail
        {
            public int lId;
            public int lTaxAuth;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 76)]
            public string sComment;
            public int lRecId;
            public short nModule;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sSource;
            public FT_DATE dtDate;
            public double dRate;
            public double dTaxable;
            public double dTotTax;
            public double dTax;
            public double dTotal;
            public int lJourId;
            public int lVersion;
            public short nReport;
            public short nStatus;
            public int lTaxCode;
            public int lTaxRev;
            public int lTarifCd;
        }

        /// <summary>One tTaxCode row; the broker reads lId at offset 0 and lLastRev at offset 204.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TaxCode
        {
            /// <summary>
            /// The stated offset works out like this: lId takes 0 to 3, sCode 4 to 7 and sDesc 8 to
            /// 203, so lLastRev lands at 204. Changing either SizeConst would move that offset.
            /// </summary>
            public int lId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 4)]
            public string sCode;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 196)]
            public string sDesc;
            public int lLastRev;
        }

        /// <summary>One tTxCdDtl row; the broker reads lTaxAuth at offset 4 and dRate at offset 16.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TaxCodeDetail
        {
            /// <summary>
            /// Four ints put dRate at 16, and the row is 24 bytes.
            /// </summary>
            public int lTaxId;
            public int lTaxAuth;
            public int lFirstRev;
            public int lLastRev;
            public double dRate;
        }

        /// <summary>One tFileVer row; the broker reads the version at offset 4.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FileVersion
        {
            /// <summary>
            /// lId takes four bytes, so nVersion starts at 4 and the row is 6 bytes.
            /// </summary>
            public int lId;
            public short nVersion;
        }

        /// <summary>One tNxtPIds row: the next free id of one table.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct NextPIDs
        {
            /// <summary>
            /// Two ints followed by a 5-byte date and a 5-byte time make an 18-byte row.
            /// </summary>
            public int lId;
            public int lNextId;
            public FT_DATE dtASDate;
            public FT_TIME tmASTime;
        }

        /// <summary>Packed BCD date (yyyyMMdd) as the accounting database stores it.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FT_DATE
        {
            /// <summary>
            /// Five bytes in all. Each byte after sign holds two decimal digits, so the two year
            /// bytes together give the four year digits.
            /// </summary>
            public byte sign;
            public byte yearone;
            public byte yeartwo;
            public byte month;
            public byte day;
        }

        /// <summary>Packed BCD time (HHmmssff) as the accounting database stores it.</summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FT_TIME
        {
            /// <summary>
            /// Also five bytes. The last byte, despite its name, holds the ff digits that end the
            /// HHmmssff layout.
            /// </summary>
            public byte sign;
            public byte hour;
            public byte minute;
            public byte second;
            public byte millisecond;
        }

        #endregion
    }
}
