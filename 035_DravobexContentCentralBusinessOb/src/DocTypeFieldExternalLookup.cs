/*
 * Runs a document-type field lookup against an external data source and turns the matched records
 * into values keyed by destination document-type field id. PerformLookup is the entry point: it
 * logs the incoming lookup values, checks that the lookup is enabled and that the license edition
 * allows it, and may skip the query when inputs are blank. It then dispatches by data source type
 * to an ODBC query or to one of several integration services. Each branch builds its query or
 * filters from the lookup items (inputs) and select items (outputs), fetches records, and passes
 * them to ProcessLookupResults, which applies MaxResults and field formatting. Line-item results
 * come back per line row, along with a handler that merges them into the caller's line item
 * values. The class is also an EntitySpaces entity with lazily loaded children and parents, and
 * nested wrappers read and write the per-source settings XML kept in the DataSourceSpecific
 * column.
 */
using Dravobex.ContentCentral.BusinessObjects.Integration;
using Dravobex.ContentCentral.BusinessObjects.Integration.Epicor.API;
using Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.CustomReports;
using Dravobex.ContentCentral.BusinessObjects.Licensing;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using Dravobex.NetExt.Data.Odbc;
using static Dravobex.ContentCentral.BusinessObjects.DocumentPropertiesCommon;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.Dynamic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using WorkdayFieldValue = Dravobex.ContentCentral.BusinessObjects.Integration.Workday.API.ServiceOperationFieldValue;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Entity for one external lookup definition: its lookup items supply input values, arranged in
    /// numbered groups starting at group 0, and its select items name the external columns whose
    /// values are copied into destination document-type fields. Columns such as Enabled,
    /// MaxResults, WorkflowOnly, ExternalTableName and DataSourceSpecific are read as entity
    /// properties throughout.
    /// </summary>
    [Serializable]
    public class DocTypeFieldExternalLookup : esDocTypeFieldExternalLookup
    {
        // The following constants and variables are used by the
        // read-only .DataSourceSpecificXXX classes

        private const string sXmlSectionEpicor = "Epicor";
        /// <summary>
        /// Root element names for the settings XML stored in the DataSourceSpecific column; the
        /// nested wrapper classes write a root name when saving and ignore XML whose root name
        /// differs from the one they check.
        /// </summary>
        private const string sXmlSectionQuickBooksOnline = "QuickBooksOnline";
        private const string sXmlSectionSage50Canada = "Sage50Canada";
        private const string sXmlSectionSage50 = "Sage50";
        private const string sXmlSectionQuickBooksDesktop = "QuickBooksDesktop";
        private const string sXmlSectionWorkday = "Workday";

        /// <summary>
        /// Each read of one of these properties builds a new wrapper that parses DataSourceSpecific
        /// again, so edits must be made on a single instance and written back with that instance's
        /// SaveToColumn. Edits to a wrapper that is then discarded are lost, and a wrapper does not
        /// see later changes to the column.
        /// </summary>
        public DataSourceSpecificEpicorIntegration DataSourceSpecificAsEpicorIntegration
        {
            get { return new DataSourceSpecificEpicorIntegration(this); }
        }
        public DataSourceSpecificQuickBooksOnlineIntegration DataSourceSpecificAsQuickBooksOnlineIntegration
        {
            get { return new DataSourceSpecificQuickBooksOnlineIntegration(this); }
        }
        public DataSourceSpecificSage50CanadaIntegration DataSourceSpecificAsSage50CanadaIntegration
        {
            get { return new DataSourceSpecificSage50CanadaIntegration(this); }
        }
        public DataSourceSpecificSage50Integration DataSourceSpecificAsSage50Integration
        {
            get { return new DataSourceSpecificSage50Integration(this); }
        }
        public DataSourceSpecificQuickBooksDesktopIntegration DataSourceSpecificAsQuickBooksDesktopIntegration
        {
            get { return new DataSourceSpecificQuickBooksDesktopIntegration(this); }
        }
        public DataSourceSpecificWorkdayIntegration DataSourceSpecificAsWorkdayIntegration
        {
            get { return new DataSourceSpecificWorkdayIntegration(this); }
        }

        // End of: The following constants and variables are used by the read-only .DataSourceSpecificXXX classes


        // Constants for ExternalLookupItem.Type

        public const string ValueTypeStatic = "Static";
        public const string ValueTypeField = "Field";



        /// <summary>
        /// Event log source used when a lookup branch catches an unexpected exception; each write
        /// is itself wrapped in an empty catch, so a failure to write the entry never reaches the
        /// caller.
        /// </summary>
        private const string EventSourceName = "AdmCCDataSourceLookup";

        /// <summary>
        /// Cache behind ExternalDataSourceName; the empty string means the name has not been loaded
        /// yet.
        /// </summary>
        private string externalDataSourceName = "";                              //$0000000453 for Performance Issues

        /// <summary>
        /// Log text for the current PerformLookup call. PerformLookup replaces it at the start of
        /// each call, and the Create...Query methods append the generated query to it through a
        /// null-conditional call, so it stays null when a query is built on an instance that has
        /// never run PerformLookup. Because this is instance state, PerformLookup calls on the same
        /// instance must not overlap.
        /// </summary>
        private System.Text.StringBuilder logMessage;

        /// <summary>
        /// Backing fields for the lazily loaded child collections in the Hierarchical region; each
        /// is null until first read and is set back to null by assigning null to the matching
        /// property.
        /// </summary>
        private DocTypeFieldExternalLookupItemCollection _DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId;
        private DocTypeFieldExternalLookupSelectItemCollection _DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId;
        private WorkflowActionCollection _WorkflowActionCollectionByDocTypeFieldExternalLookupId;
        /// <summary>
        /// Query object shared by Query, GetDynamicQuery and Load; QueryReset drops it so the next
        /// access builds a fresh one.
        /// </summary>
        private DocTypeFieldExternalLookupQuery query;

        /// <summary>
        /// Name of the linked external data source, used only in log text. It is read once from the
        /// database by ExternalDataSourceId and then cached. A source whose name is empty is read
        /// again on every access, because the empty string is also the not-loaded marker.
        /// </summary>
        private string ExternalDataSourceName                                   //$0000000453 for Performance Issues
        {
            get
            {
                if (externalDataSourceName.Length == 0)
                {
                    ExternalDataSource eds = new ExternalDataSource();
                    // ExternalDataSourceId must be set, since .Value throws when it is null.
                    eds.LoadByPrimaryKey(ExternalDataSourceId.Value);
                    externalDataSourceName = eds.Name;
                }

                return externalDataSourceName;
            }
        }

        public DocTypeFieldExternalLookup()
        {
        }

        /// <summary>
        /// Builds the entity over an existing DataRow through the base constructor, without a
        /// database read.
        /// </summary>
        public DocTypeFieldExternalLookup(DataRow row)
            : base(row)
        {
        }

        /// <summary>
        /// Sets defaults after the base call: a new lookup is disabled, has no document type or
        /// data source yet (Guid.Empty rather than null), keeps a single match through MaxResults
        /// 1, overwrites existing values inside the UI but not outside it, and is not limited to
        /// workflows.
        /// </summary>
        public override void AddNew()
        {
            // Call super's AddNew()
            base.AddNew();

            // Set some defaults needed by the UI in the management page
            this.DocTypeId = Guid.Empty;
            this.Enabled = false;
            this.ExternalDataSourceId = Guid.Empty;
            this.ExternalTableName = "";
            this.ExternalTableSchema = null;
            this.ItemOrder = 0;
            this.OverwriteFieldDataInsideUI = true;
            this.OverwriteFieldDataOutsideUI = false;
            this.MaxResults = 1;
            this.WorkflowOnly = false;
        }

        /// <summary>
        /// Callback attached to a lookup result that merges line-item results into the caller's
        /// current line item values, which are keyed by document-type field id and then by row
        /// index. PerformLookup supplies either
        /// PerformLookupOdbc_CreateUpdateLineItemResultsHandler or
        /// PerformLookupEpicorIntegration_CreateUpdateLineItemResultsHandler, and both
        /// implementations in this class return true.
        /// </summary>
        public delegate bool CreateUpdateLineItemResultsHandler(bool fromLookupUI, DocTypeFieldExternalLookup dtfExternalLookup, Dictionary<Guid, LineItemsFieldValuesByRowIndex> currentLineItemFieldsAndValues, DocTypeFieldExternalLookupCollection.ILookupResultWithPossibilities lookupResults);

        /// <summary>
        /// Runs this lookup for one document and returns the header matches plus, for line items,
        /// one list of matches per line row. fieldsAndValues holds header field values and
        /// lineItemFieldsAndValues holds line item values by row. fromLookupUI selects which bypass
        /// settings apply, and docId only changes the log text. Failures inside most branches are
        /// logged and produce empty results instead of exceptions, and a verbose log entry
        /// describing the inputs, the query and the results is written before every return.
        /// </summary>
        public DocTypeFieldExternalLookupCollection.ILookupResultWithPossibilities PerformLookup(Dictionary<Guid, string> fieldsAndValues, Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues, bool fromLookupUI, Guid docId)
        {
            #region Preliminary Work
            // Start with empty results, so the early returns below and a failed branch still
            // produce empty arrays rather than nulls.
            List<Dictionary<Guid, string>> retLookupResult = new List<Dictionary<Guid, string>>();
            List<Dictionary<Guid, string>>[] retLineItemsLookupResult = { };

            // Add a new LogItem
            logMessage = new StringBuilder();
            // The log line starts with the document id when one is given, then the data source
            // name, which may cost one database read through ExternalDataSourceName.
            if (docId != Guid.Empty)
            {
                logMessage.Append(string.Format("PerformLookup for document = {0} from {1} where ", docId, ExternalDataSourceName));
            }
            else
            {
                logMessage.Append(string.Format("PerformLookup from {0} where ", ExternalDataSourceName));
            }

            if (fromLookupUI)
            {
                logMessage.Append("UI = True, ");
            }
            else
            {
                logMessage.Append("UI = False, ");
            }

            // Set when any Field-type lookup item has no entry in the supplied values, or has only
            // null or empty values; the bypass settings below test it.
            bool blankLookupFieldValues = false;
            bool first = true;

            // Only Field-type lookup items are logged and checked for blanks here; Static and
            // Group items are skipped. Items from every group are loaded, not just group 0.
            DocTypeFieldExternalLookupItemCollection dtfelItems = new DocTypeFieldExternalLookupItemCollection();
            dtfelItems.LoadByDocTypeFieldExternalLookup(Id.Value);
            foreach (DocTypeFieldExternalLookupItem dtfelItem in dtfelItems)
            {
                if (!first) logMessage.Append(", ");
                first = false;

                if (dtfelItem.TypeEnum == DocTypeFieldExternalLookupItem.LookupType.Field)
                {
                    // Get the display name of this lookup item
                    DocTypeField dtfItem = new DocTypeField();
                    dtfItem.LoadByPrimaryKey(dtfelItem.DocTypeFieldId.Value);
                    // Decides which input dictionary holds this field: line item fields are looked
                    // up in lineItemFieldsAndValues and all others in fieldsAndValues.
                    // IsLineItem.Value throws if the column is null.
                    bool isLineItem = dtfItem.IsLineItem.Value;

                    bool hasValue = isLineItem
                        ? lineItemFieldsAndValues.ContainsKey(dtfelItem.DocTypeFieldId.Value)
                        : fieldsAndValues.ContainsKey(dtfelItem.DocTypeFieldId.Value);

                    // A line item field contributes the values of all its rows, and a header field
                    // contributes exactly one value. The field counts as blank only when every
                    // value is null or empty: rows of "" and null make it blank, but rows of ""
                    // and "7" do not. A field with no entry at all also counts as blank and is
                    // logged as <null>.
                    if (hasValue)
                    {
                        // Get the value(s) of this lookup item
                        string[] vals = isLineItem
                            ? lineItemFieldsAndValues[dtfelItem.DocTypeFieldId.Value].GetAllValuesByRowIndex().Select(x => x.Value).ToArray()
                            : new string[] { fieldsAndValues[dtfelItem.DocTypeFieldId.Value] };

                        // Determine if all of the values are null or empty
                        if (vals.All(x => string.IsNullOrEmpty(x)))
                        {
                            blankLookupFieldValues = true;
                        }

                        // Line item values are logged comma-joined in the order
                        // GetAllValuesByRowIndex returns them; header values are logged as <null>,
                        // <blank> or the actual text.
                        if (isLineItem)
                        {
                            // Append the result to the log message
                            logMessage.Append(string.Format("{0} = {1}", dtfItem.Name, string.Join(",", vals)));
                        }
                        else
                        {
                            string val = vals[0];
                            if (val == null)
                            {
                                // Append the result to the log message
                                logMessage.Append(string.Format("{0} = <null>", dtfItem.Name));
                            }
                            else if (val.Length > 0)
                            {
                                // Append the result to the log message
                                logMessage.Append(string.Format("{0} = {1}", dtfItem.Name, val));
                            }
                            else
                            {
                                // Append the result to the log message
                                logMessage.Append(string.Format("{0} = <blank>", dtfItem.Name));
                            }
                        }
                    }
                    else
                    {
                        // Trip the flag indicating the field in question wasn't present.
                        blankLookupFieldValues = true;
                        // Append the result to the log message
                        logMessage.Append(string.Format("{0} = <null>", dtfItem.Name));
                    }
                }
            }
            #endregion

            #region Security Checks
            // The enabled and edition checks come after the input logging, so the verbose log
            // still records what was asked for. Both checks return empty header and line item
            // results with no line item handler attached.
            if (!this.Enabled.Value)
            {
                // This lookup is not enabled, return erorr message
                logMessage.Append(" Error - External lookup not enabled.");
                LogHelper.Log(logMessage.ToString(), TraceEventType.Verbose, "ODBC");
                return new DocTypeFieldExternalLookupCollection.LookupResult(
                        null,
                        null,
                        retLookupResult.ToArray(),
                        retLineItemsLookupResult?.Select(x => x.ToArray())?.ToArray() ?? new Dictionary<Guid, string>[0][],
                        null
                    );
            }

            // A Workgroup edition license rejects every lookup, whatever the data source type.
            var usrLic = new UserLicense();
            if (usrLic.Edition == ContentCentralEdition.Workgroup)
            {
                // Lookup not permitted in Workgroup Edition (CC-2.0)
                logMessage.Append(" Error - External lookup not valid in Workgroup Edition.");
                LogHelper.Log(logMessage.ToString(), TraceEventType.Verbose, "ODBC");
                return new DocTypeFieldExternalLookupCollection.LookupResult(
                        null,
                        null,
                        retLookupResult.ToArray(),
                        retLineItemsLookupResult?.Select(x => x.ToArray())?.ToArray() ?? new Dictionary<Guid, string>[0][],
                        null
                    );
            }

            #endregion

            // Read through the lazy parent reference, which is cached on this instance after the
            // first load.
            ExternalDataSource eds = this.UpToExternalDataSourceByExternalDataSourceId;
            // Stays null unless a branch below produces line item results that need merging into
            // the caller's rows.
            CreateUpdateLineItemResultsHandler createUpdateLineItemResultsHandler = null;


            // Check system settings to see if Bypass LookupItems with Blank Values INSIDE the UI
            // is set to true
            var fieldLookupSettings = new XmlKeyedSection.FieldLookupSettings();
            // Bypass is decided separately for lookups started from the UI and from elsewhere. For
            // example, with only the inside-UI setting on, a UI call with a blank input skips the
            // query, while a background call with the same input still runs it. A bypassed lookup
            // logs the reason and returns empty results.
            if (fieldLookupSettings.BypassLookupOnEmptyLookupItemsInsideUI && fromLookupUI && blankLookupFieldValues)
            {
                // Append the result to the log message
                logMessage.Append(" Lookup Bypassed per System Setting - One or more lookup items have a null or empty value.");
            }
            else if (fieldLookupSettings.BypassLookupOnEmptyLookupItemsOutsideUI && !fromLookupUI && blankLookupFieldValues)
            {
                // Append the result to the log message
                logMessage.Append(" Lookup Bypassed per System Setting - One or more lookup items have a null or empty value.");
            }
            else
            {
                // Do the Lookup

                string logCommandText = "";
                // Filled by the branches with the executed command text and parameter details; the
                // ODBC branch uses them in its own error log entry.
                List<string> logParams = new List<string>();
                try
                {
                    // Each branch returns the header matches. Only PerformLookupOdbc,
                    // PerformLookupWorkdayIntegration and PerformLookupEpicorIntegration fill line
                    // item results; the other branches receive fresh empty dictionaries and lists
                    // in which to collect their match properties. A data source type without a
                    // case here leaves the empty results in place.
                    switch (eds.DataSourceTypeEnum)
                    {
                        case ExternalDataSourceType.Odbc:
                            // Line rows are queried only when a Field-type lookup item points at a
                            // line item field; PerformLookupOdbc makes that choice.
                            retLookupResult = PerformLookupOdbc(fieldsAndValues, lineItemFieldsAndValues, eds, out retLineItemsLookupResult, out logCommandText, logParams);
                            // The ODBC merge handler is attached only when at least one line row
                            // was looked up; a header-only ODBC lookup leaves it null.
                            if (retLineItemsLookupResult != null && retLineItemsLookupResult.Length > 0)
                                createUpdateLineItemResultsHandler = PerformLookupOdbc_CreateUpdateLineItemResultsHandler;
                            break;
                        case ExternalDataSourceType.WorkdayIntegration:
                            // No merge handler is attached for this branch, so its line item
                            // results reach the caller without a
                            // CreateUpdateLineItemResultsHandler.
                            retLookupResult = PerformLookupWorkdayIntegration(fieldsAndValues, lineItemFieldsAndValues, eds, out retLineItemsLookupResult, out logCommandText, logParams);
                            break;
                        case ExternalDataSourceType.QuickBooksDesktopIntegration:
                            retLookupResult = PerformLookupQuickBooksDesktopIntegration(fieldsAndValues, eds, new Dictionary<string, string>(), new List<string>(), new Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?>(), out logCommandText, logParams);
                            break;
                        case ExternalDataSourceType.Sage50Integration:
                            retLookupResult = PerformLookupSage50Integration(fieldsAndValues, eds, new Dictionary<string, string>(), new List<string>(), new Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType>(), out logCommandText, logParams);
                            break;
                        case ExternalDataSourceType.QuickBooksOnlineIntegration:
                            retLookupResult = PerformLookupQuickBooksOnlineIntegration(fieldsAndValues, eds, new Dictionary<string, string>(), new List<string>(), new Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType>(), out logCommandText, logParams);
                            break;
                        case ExternalDataSourceType.Sage50CanadaIntegration:
                            retLookupResult = PerformLookupSage50CanadaIntegration(fieldsAndValues, eds, new Dictionary<string, string>(), new List<string>(), new Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType>(), out logCommandText, logParams);
                            break;
                        case ExternalDataSourceType.Epicor:
                            // This handler is attached whether or not any line item results came
                            // back.
                            retLookupResult = PerformLookupEpicorIntegration(fieldsAndValues, lineItemFieldsAndValues, eds, out retLineItemsLookupResult, out logCommandText, logParams);
                            createUpdateLineItemResultsHandler = PerformLookupEpicorIntegration_CreateUpdateLineItemResultsHandler;
                            break;
                    }
                }
                catch (Exception exc)
                {
                    // Of the branches, only the ODBC one lets exceptions escape, because it
                    // rethrows ODBC errors after logging them. PerformLookupOdbc sets its out
                    // array to null before querying, and an out argument aliases the caller's
                    // variable, so retLineItemsLookupResult can be null after a failure. The
                    // null-conditional conversion on return handles that case.
                    try
                    {
                        string source = EventSourceName;
                        EventLog.WriteEntry(source, exc.ToString(), EventLogEntryType.Error);
                    }
                    catch
                    {
                    }
                }

                // Update the LogItem for each LookupItem - Can't do earlier because we didn't know lookup succeed or not.
                logMessage.Append(string.Format("; Results of query are: ", ExternalDataSourceName));
                // Results are logged only after the query, listing every destination field for
                // each returned header row; line item rows are not logged. The select items are
                // reloaded from the database for every result row.
                first = true;

                foreach (Dictionary<Guid, string> retLookupResultItem in retLookupResult)
                {
                    // Update the LogItem for each LookupItem
                    DocTypeFieldExternalLookupSelectItemCollection dtfelseItems = new DocTypeFieldExternalLookupSelectItemCollection();
                    dtfelseItems.LoadByDocTypeFieldExternalLookupId(Id.Value);
                    foreach (DocTypeFieldExternalLookupSelectItem dtfelseItem in dtfelseItems)
                    {
                        if (!first) logMessage.Append(", ");
                        first = false;

                        // Get the display name of this select item
                        DocTypeField dtfItem = new DocTypeField();
                        dtfItem.LoadByPrimaryKey(dtfelseItem.DestinationDocTypeFieldId.Value);

                        // Get the value of this value
                        if (retLookupResultItem.ContainsKey(dtfelseItem.DestinationDocTypeFieldId.Value))
                        {
                            // A destination field that is absent from the row is logged as <null>,
                            // the same as a null value.
                            string val = retLookupResultItem[dtfelseItem.DestinationDocTypeFieldId.Value];

                            if (val == null)
                            {
                                // Append the result to the log message
                                logMessage.Append(string.Format("{0} = <null>", dtfItem.Name));
                            }
                            else if (val.Length > 0)
                            {
                                // Append the result to the log message
                                logMessage.Append(string.Format("{0} = {1}", dtfItem.Name, val));
                            }
                            else
                            {
                                // Append the result to the log message
                                logMessage.Append(string.Format("{0} = <blank>", dtfItem.Name));
                            }
                        }
                        else
                        {
                            // Append the result to the log message
                            logMessage.Append(string.Format("{0} = <null>", dtfItem.Name));
                        }
                    }
                }
            }

            // Write the Complete LogItem
            string logMessageCategory = null;
            // The log category follows the data source type; a type without a case here is logged
            // with a null category.
            switch (eds.DataSourceTypeEnum)
            {
                case ExternalDataSourceType.Odbc:
                    logMessageCategory = "ODBC";
                    break;
                case ExternalDataSourceType.WorkdayIntegration:
                    logMessageCategory = "WorkdayIntegration";
                    break;
                case ExternalDataSourceType.QuickBooksDesktopIntegration:
                    logMessageCategory = "QuickBooksDesktopIntegration";
                    break;
                case ExternalDataSourceType.Sage50Integration:
                    logMessageCategory = "Sage50Integration";
                    break;
                case ExternalDataSourceType.QuickBooksOnlineIntegration:
                    logMessageCategory = "QuickBooksOnlineIntegration";
                    break;
                case ExternalDataSourceType.Epicor:
                    logMessageCategory = "EpicorIntegration";
                    break;
            }
            LogHelper.Log(logMessage.ToString(), TraceEventType.Verbose, logMessageCategory);


            // Header matches become an array of dictionaries, and each line row's list becomes its
            // own array; a null line item array becomes an empty one. The chosen merge handler is
            // carried on the result object.
            return new DocTypeFieldExternalLookupCollection.LookupResult(
                    null,
                    null,
                    retLookupResult.ToArray(),
                    retLineItemsLookupResult?.Select(x => x.ToArray())?.ToArray() ?? new Dictionary<Guid, string>[0][],
                    null
                )
            { CreateUpdateLineItemResultsHandler = createUpdateLineItemResultsHandler };
        }

        #region WorkdayIntegration
        /// <summary>
        /// Runs a report lookup through LoadFromWorkdayIntegration, which returns filtered header
        /// records or, when line item inputs take part, one filtered record array per line row. The
        /// header records and each line row's records are converted separately by
        /// ProcessLookupResults, so MaxResults applies per row. Any exception is written to the
        /// event log and produces empty header and line item results.
        /// </summary>
        private List<Dictionary<Guid, string>> PerformLookupWorkdayIntegration(Dictionary<Guid, string> fieldsAndValues, Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues, ExternalDataSource eds, out List<Dictionary<Guid, string>>[] retLineItems, out string logCommandText, List<string> logParams)
        {
            logCommandText = null;

            List<Dictionary<Guid, string>> retLookupResult;

            try
            {
                var dsSpecific = this.DataSourceSpecificAsWorkdayIntegration;

                List<String> selectFieldNames;
                ExpandoObject[][] resultLineItems;
                var lookupResults = LoadFromWorkdayIntegration(fieldsAndValues, lineItemFieldsAndValues, out selectFieldNames, out resultLineItems);

                // resultCount, currentResultIndex and valueGetter_IsForLineItemIndex are captured
                // by both lambdas and reset between passes, so the same two delegates serve the
                // header pass and every line pass.
                var resultCount = 0;
                var currentResultIndex = -1;
                int? valueGetter_IsForLineItemIndex = null;

                // Advances the shared cursor before testing it, so the first call moves from -1 to
                // record 0; with 2 records the calls return true, true, then false.
                Func<object[], bool> moveToNextResultHandler = results =>
                {
                    return ++currentResultIndex < resultCount;
                };
                // Reads the property named by the select field at the same position.
                // selectFieldNames was filled from the select items in collection order, which is
                // also the order ProcessLookupResults uses for its index. The line index tells the
                // helper which line row the value belongs to, and it is null during the header
                // pass.
                Func<object[], int, string> valueGetter = (results, selectIndex) =>
                {
                    var value = Integration.Util.GetObjectPropertyValueAsString(results[currentResultIndex], selectFieldNames[selectIndex], valueGetter_IsForLineItemIndex);
                    return value;
                };

                // A null result, for example when no integration application is configured, gives
                // an empty header list rather than an error.
                if (lookupResults == null)
                    retLookupResult = new List<Dictionary<Guid, string>>();
                else
                {
                    // All header records are counted up front; ProcessLookupResults still stops at
                    // MaxResults.
                    resultCount = lookupResults.Length;
                    retLookupResult = this.ProcessLookupResults<object[]>(lookupResults, moveToNextResultHandler, valueGetter);
                }

                var retLineItemsLookupResult = new List<List<Dictionary<Guid, string>>>();
                if (resultLineItems != null)
                {
                    // GetUpperBound(0) + 1 is the length of the outer array, which has one entry
                    // per line row.
                    var lineItemCount = resultLineItems.GetUpperBound(0) + 1;
                    if (lineItemCount > 0)
                    {
                        resultCount = resultLineItems[0].Length;
                        for (int lineIndex = 0; lineIndex < lineItemCount; lineIndex++)
                        {
                            // Rewind the cursor and tag the getter with this row before converting
                            // the row's records.
                            currentResultIndex = -1;
                            valueGetter_IsForLineItemIndex = lineIndex;

                            var lineRetLookupResult = this.ProcessLookupResults<object[]>(resultLineItems[lineIndex], moveToNextResultHandler, valueGetter);
                            retLineItemsLookupResult.Add(lineRetLookupResult);
                        }
                    }
                }
                // An empty array when there were no line item results, never null on success.
                retLineItems = retLineItemsLookupResult.ToArray();
            }
            catch (Exception exc)
            {
                retLookupResult = new List<Dictionary<Guid, string>>();
                retLineItems = new List<Dictionary<Guid, string>>[0];

                try
                {
                    string source = EventSourceName;
                    EventLog.WriteEntry(source, exc.ToString(), EventLogEntryType.Error);
                }
                catch { }
            }

            return retLookupResult;
        }
        #endregion

        #region QuickBooksDesktopIntegration
        /// <summary>
        /// Builds the match properties and return property names through
        /// CreateQuickBooksDesktopIntegrationQuery, then calls the proxy with the resource type
        /// name, those collections and MaxResults. The query text itself is not sent; the proxy
        /// receives only the filled collections. Exceptions are written to the event log and
        /// produce an empty result.
        /// </summary>
        private List<Dictionary<Guid, string>> PerformLookupQuickBooksDesktopIntegration(Dictionary<Guid, string> fieldsAndValues, ExternalDataSource eds, Dictionary<string, string> matchPropertyNamesAndValues, List<string> returnPropertyNames, Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?> comparisonOperatorsByMatchPropertyName, out string logCommandText, List<string> logParams)
        {
            logCommandText = null;

            List<Dictionary<Guid, string>> retLookupResult;

            try
            {
                var dsSpecific = this.DataSourceSpecificAsQuickBooksDesktopIntegration;

                var forDisplayOnly = false;
                // Fills matchPropertyNamesAndValues, comparisonOperatorsByMatchPropertyName and
                // returnPropertyNames, which the caller passes in empty; the returned text is kept
                // only in a local variable.
                var logCommandTextQbd = CreateQuickBooksDesktopIntegrationQuery(dsSpecific, fieldsAndValues, matchPropertyNamesAndValues, returnPropertyNames, comparisonOperatorsByMatchPropertyName, forDisplayOnly);

                var proxy = new Integration.QuickBooksDesktop.QuickBooksDesktopProxy(dsSpecific.IntegrationApplicationId);
                var lookupResults = proxy.PerformLookup(dsSpecific.ResourceTypeName, matchPropertyNamesAndValues, comparisonOperatorsByMatchPropertyName, returnPropertyNames, this.MaxResults.Value);

                var resultCount = lookupResults.Count;
                var currentResultIndex = -1;

                Func<List<Dictionary<string, string>>, bool> moveToNextResultHandler = results =>
                {
                    return ++currentResultIndex < resultCount;
                };
                // Takes the value at the select item's position within the record, which relies on
                // each record's dictionary listing its properties in returnPropertyNames order.
                Func<List<Dictionary<string, string>>, int, string> valueGetter = (results, selectIndex) =>
                {
                    var value = results[currentResultIndex].ElementAt(selectIndex).Value;
                    return value;
                };

                retLookupResult = this.ProcessLookupResults(lookupResults, moveToNextResultHandler, valueGetter);
            }
            catch (Exception exc)
            {
                retLookupResult = new List<Dictionary<Guid, string>>();

                try
                {
                    string source = EventSourceName;
                    EventLog.WriteEntry(source, exc.ToString(), EventLogEntryType.Error);
                }
                catch { }
            }

            return retLookupResult;
        }
        #endregion

        #region QuickBooksOnlineIntegration
        /// <summary>
        /// Unlike the other integration branches, this one sends the generated query text.
        /// CreateQuickBooksOnlineIntegrationQuery writes the escaped match values inline, and the
        /// service executes the statement and returns one dictionary per record. Exceptions are
        /// written to the event log and produce an empty result.
        /// </summary>
        private List<Dictionary<Guid, string>> PerformLookupQuickBooksOnlineIntegration(Dictionary<Guid, string> fieldsAndValues, ExternalDataSource eds, Dictionary<string, string> matchPropertyNamesAndValues, List<string> returnPropertyNames, Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType> comparisonOperatorsByMatchPropertyName, out string logCommandText, List<string> logParams)
        {
            logCommandText = null;

            List<Dictionary<Guid, string>> retLookupResult;

            try
            {
                var dsSpecific = this.DataSourceSpecificAsQuickBooksOnlineIntegration;

                var forDisplayOnly = false;
                var query = CreateQuickBooksOnlineIntegrationQuery(dsSpecific, fieldsAndValues, matchPropertyNamesAndValues, returnPropertyNames, comparisonOperatorsByMatchPropertyName, forDisplayOnly);

                var proxy = new Integration.QuickBooksOnline(dsSpecific.IntegrationApplicationId);
                var lookupResults = proxy.ExecuteQuery(query, returnPropertyNames.ToArray());

                var resultCount = lookupResults.Length;
                var currentResultIndex = -1;

                Func<Dictionary<string, string>[], bool> moveToNextResultHandler = results =>
                {
                    return ++currentResultIndex < resultCount;
                };
                // Select item i maps to returnPropertyNames[i]; a record that lacks that property
                // yields an empty string.
                Func<Dictionary<string, string>[], int, string> valueGetter = (results, selectIndex) =>
                {
                    var value = results[currentResultIndex];
                    var fieldName = returnPropertyNames[selectIndex];
                    return value.ContainsKey(fieldName) ? value[fieldName] : "";
                };

                retLookupResult = this.ProcessLookupResults(lookupResults, moveToNextResultHandler, valueGetter);
            }
            catch (Exception exc)
            {
                retLookupResult = new List<Dictionary<Guid, string>>();

                try
                {
                    string source = EventSourceName;
                    EventLog.WriteEntry(source, exc.ToString(), EventLogEntryType.Error);
                }
                catch { }
            }

            return retLookupResult;
        }
        #endregion

        #region Sage50CanadaIntegration
        /// <summary>
        /// Builds match entries and return property names through
        /// CreateSage50CanadaIntegrationQuery, copies the entries into the caller's dictionaries,
        /// and passes them to the proxy with a result limit of 1. Exceptions are written to the
        /// event log and produce an empty result.
        /// </summary>
        private List<Dictionary<Guid, string>> PerformLookupSage50CanadaIntegration(Dictionary<Guid, string> fieldsAndValues, ExternalDataSource eds, Dictionary<string, string> matchPropertyNamesAndValues, List<string> returnPropertyNames, Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType> comparisonOperatorsByMatchPropertyName, out string logCommandText, List<string> logParams)
        {
            logCommandText = null;

            List<Dictionary<Guid, string>> retLookupResult;

            try
            {
                var dsSpecific = this.DataSourceSpecificAsSage50CanadaIntegration;

                var forDisplayOnly = false;
                List<Integration.Sage50Canada.Sage50CanadaProxy.LookupMatchEntry> matchProperties = new List<Integration.Sage50Canada.Sage50CanadaProxy.LookupMatchEntry>();
                var query = CreateSage50CanadaIntegrationQuery(dsSpecific, fieldsAndValues, matchProperties, returnPropertyNames, forDisplayOnly);
                // Both dictionaries are keyed by property name, so two lookup items on the same
                // external column make Add throw, and the catch below turns that into an empty
                // result.
                foreach (var matchProp in matchProperties)
                {
                    matchPropertyNamesAndValues.Add(matchProp.PropertyName, matchProp.PropertyValue);
                    comparisonOperatorsByMatchPropertyName.Add(matchProp.PropertyName, matchProp.ComparisonOperator);
                }

                var proxy = new Integration.Sage50Canada.Sage50CanadaProxy(dsSpecific.IntegrationApplicationId);
                var lookupResults = proxy.PerformLookup(dsSpecific.ResourceTypeName, matchProperties, returnPropertyNames, 1);

                var resultCount = lookupResults.Count;
                var currentResultIndex = -1;

                Func<List<Dictionary<string, string>>, bool> moveToNextResultHandler = results =>
                {
                    return ++currentResultIndex < resultCount;
                };
                Func<List<Dictionary<string, string>>, int, string> valueGetter = (results, selectIndex) =>
                {
                    var value = results.Select(x => x.ElementAt(selectIndex).Value).FirstOrDefault();
                    return value;
                };

                retLookupResult = this.ProcessLookupResults(lookupResults, moveToNextResultHandler, valueGetter);
            }
            catch (Exception exc)
            {
                retLookupResult = new List<Dictionary<Guid, string>>();

                try
                {
                    string source = EventSourceName;
                    EventLog.WriteEntry(source, exc.ToString(), EventLogEntryType.Error);
                }
                catch { }
            }

            return retLookupResult;
        }
        #endregion

        #region Sage50Integration
        /// <summary>
        /// Same flow as PerformLookupSage50CanadaIntegration, using CreateSage50IntegrationQuery
        /// and the Sage50 proxy: the match entries are built, copied into the caller's dictionaries
        /// and sent with a result limit of 1, and exceptions are logged and produce an empty
        /// result.
        /// </summary>
        private List<Dictionary<Guid, string>> PerformLookupSage50Integration(Dictionary<Guid, string> fieldsAndValues, ExternalDataSource eds, Dictionary<string, string> matchPropertyNamesAndValues, List<string> returnPropertyNames, Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType> comparisonOperatorsByMatchPropertyName, out string logCommandText, List<string> logParams)
        {
            logCommandText = null;

            List<Dictionary<Guid, string>> retLookupResult;

            try
            {
                var dsSpecific = this.DataSourceSpecificAsSage50Integration;

                var forDisplayOnly = false;
                List<Integration.Sage50.Sage50Proxy.LookupMatchEntry> matchProperties = new List<Integration.Sage50.Sage50Proxy.LookupMatchEntry>();
                var query = CreateSage50IntegrationQuery(dsSpecific, fieldsAndValues, matchProperties, returnPropertyNames, forDisplayOnly);
                foreach (var matchProp in matchProperties)
                {
                    matchPropertyNamesAndValues.Add(matchProp.PropertyName, matchProp.PropertyValue);
                    comparisonOperatorsByMatchPropertyName.Add(matchProp.PropertyName, matchProp.ComparisonOperator);
                }

                var proxy = new Integration.Sage50.Sage50Proxy(dsSpecific.IntegrationApplicationId);
                var lookupResults = proxy.PerformLookup(dsSpecific.ResourceTypeName, matchProperties, returnPropertyNames, 1);

                var resultCount = lookupResults.Count;
                var currentResultIndex = -1;

                Func<List<Dictionary<string, string>>, bool> moveToNextResultHandler = results =>
                {
                    return ++currentResultIndex < resultCount;
                };
                Func<List<Dictionary<string, string>>, int, string> valueGetter = (results, selectIndex) =>
                {
                    var value = results.Select(x => x.ElementAt(selectIndex).Value).FirstOrDefault();
                    return value;
                };

                retLookupResult = this.ProcessLookupResults(lookupResults, moveToNextResultHandler, valueGetter);
            }
            catch (Exception exc)
            {
                retLookupResult = new List<Dictionary<Guid, string>>();

                try
                {
                    string source = EventSourceName;
                    EventLog.WriteEntry(source, exc.ToString(), EventLogEntryType.Error);
                }
                catch { }
            }

            return retLookupResult;
        }
        #endregion

        #region EpicorIntegration
        /// <summary>
        /// Runs the lookup through LoadFromEpicorIntegration. That method returns header records
        /// for header resource types, or, for line item resource types, one single-record array per
        /// returned record, and each of those becomes one line row. Values come from a select
        /// item's StaticValue or from the named property of the record. Exceptions are logged and
        /// produce empty results.
        /// </summary>
        private List<Dictionary<Guid, string>> PerformLookupEpicorIntegration(
            Dictionary<Guid, string> fieldsAndValues,
            Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues,
            ExternalDataSource eds,
            out List<Dictionary<Guid, string>>[] retLineItems,
            out string logCommandText,
            List<string> logParams)
        {
            logCommandText = null;

            List<Dictionary<Guid, string>> retLookupResult;

            try
            {
                List<DocTypeFieldExternalLookupSelectItem> selectItems;
                var dsSpecific = this.DataSourceSpecificAsEpicorIntegration;

                ExpandoObject[][] resultLineItems;
                var lookupResults = LoadFromEpicorIntegration(fieldsAndValues, lineItemFieldsAndValues, out selectItems, out resultLineItems);

                var resultCount = 0;
                var currentResultIndex = -1;
                int? valueGetter_IsForLineItemIndex = null;

                Func<object[], bool> moveToNextResultHandler = results =>
                {
                    return ++currentResultIndex < resultCount;
                };
                // selectIndex is a position in selectItems, which follows the same collection
                // order that ProcessLookupResults walks, so each destination field gets its own
                // item's static value or column.
                Func<object[], int, string> valueGetter = (results, selectIndex) =>
                {
                    var selectItem = selectItems[selectIndex];

                    string value;
                    if (selectItem.Type == ValueTypeStatic)
                        value = selectItem.StaticValue;
                    else
                        value = Integration.Util.GetObjectPropertyValueAsString(results[currentResultIndex], selectItem.ExternalValueColumn, valueGetter_IsForLineItemIndex);
                    return value;
                };

                if (lookupResults == null)
                    retLookupResult = new List<Dictionary<Guid, string>>();
                else
                {
                    resultCount = lookupResults.Length;
                    retLookupResult = this.ProcessLookupResults<object[]>(lookupResults, moveToNextResultHandler, valueGetter);
                }

                var retLineItemsLookupResult = new List<List<Dictionary<Guid, string>>>();
                if (resultLineItems != null)
                {
                    var lineItemCount = resultLineItems.GetUpperBound(0) + 1;
                    if (lineItemCount > 0)
                    {
                        resultCount = resultLineItems[0].Length;
                        for (int lineIndex = 0; lineIndex < lineItemCount; lineIndex++)
                        {
                            currentResultIndex = -1;
                            valueGetter_IsForLineItemIndex = lineIndex;

                            var lineRetLookupResult = this.ProcessLookupResults<object[]>(resultLineItems[lineIndex], moveToNextResultHandler, valueGetter);
                            retLineItemsLookupResult.Add(lineRetLookupResult);
                        }
                    }
                }
                retLineItems = retLineItemsLookupResult.ToArray();
            }
            catch (Exception exc)
            {
                retLookupResult = new List<Dictionary<Guid, string>>();
                retLineItems = new List<Dictionary<Guid, string>>[0];

                try
                {
                    string source = EventSourceName;
                    EventLog.WriteEntry(source, exc.ToString(), EventLogEntryType.Error);
                }
                catch { }
            }

            return retLookupResult;
        }

        /// <summary>
        /// Writes the first match of each ODBC line item lookup row into the current line item values
        /// </summary>
        private bool PerformLookupOdbc_CreateUpdateLineItemResultsHandler(bool fromLookupUI, DocTypeFieldExternalLookup dtfExternalLookup, Dictionary<Guid, LineItemsFieldValuesByRowIndex> currentLineItemFieldsAndValues, DocTypeFieldExternalLookupCollection.ILookupResultWithPossibilities lookupResults)
        {
            var lookupResultRows = lookupResults.PossibleLineItemValuesNeedingUserIntervention;
            if (lookupResultRows == null || lookupResultRows.Length == 0)
                return true;

            // Ensure that all rows get an initial value
            var len = lookupResultRows.GetUpperBound(0) + 1;
            foreach (var colVals in currentLineItemFieldsAndValues)
            {
                while (colVals.Value.Count < len)
                {
                    colVals.Value.SetValue(colVals.Value.Count, string.Empty);
                }
            }

            for (int lrIndex = 0; lrIndex < len; lrIndex++)
            {
                var lookupResultReturnsForCurrentRow = lookupResultRows[lrIndex];
                // A row with no match is skipped and keeps its current values.
                if (lookupResultReturnsForCurrentRow == null || lookupResultReturnsForCurrentRow.Length == 0)
                    continue;

                // Only the first match of each row is used
                var lookupResultReturnedFields = lookupResultReturnsForCurrentRow[0];
                foreach (var lurf in lookupResultReturnedFields)
                {
                    var dtfId = lurf.Key;
                    var newFieldValue = lurf.Value;

                    // A destination field for which the caller had no column gets a new column,
                    // padded with empty strings up to this row.
                    if (!currentLineItemFieldsAndValues.ContainsKey(dtfId))
                        currentLineItemFieldsAndValues[dtfId] = new LineItemsFieldValuesByRowIndex();

                    var filedValuesForRows = currentLineItemFieldsAndValues[dtfId];

                    // Ensure that each row has a value (blank string) for the columns being performed by the lookup
                    while (filedValuesForRows.Count <= lrIndex)
                    {
                        filedValuesForRows.SetValue(filedValuesForRows.Count, string.Empty);
                    }

                    filedValuesForRows.SetValue(lrIndex, newFieldValue);
                }
            }

            return true;
        }

        /// <summary>
        /// Matches each returned line to an existing row and appends unmatched lines after the
        /// existing rows. An empty cell is always filled, while a non-empty cell follows the
        /// inside-UI and outside-UI overwrite settings.
        /// </summary>
        private bool PerformLookupEpicorIntegration_CreateUpdateLineItemResultsHandler(bool fromLookupUI, DocTypeFieldExternalLookup dtfExternalLookup, Dictionary<Guid, LineItemsFieldValuesByRowIndex> currentLineItemFieldsAndValues, DocTypeFieldExternalLookupCollection.ILookupResultWithPossibilities lookupResults)
        {
            // Line items are matched by their "line item type" and their "line row number" - the first two select items (by item order).
            // A matching existing row is updated, otherwise a new row is appended.

            var selItems = dtfExternalLookup.DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId.Where(x => x.ItemOrder <= 1).OrderBy(x => x.ItemOrder).ToArray();
            var epicorLineItemTypeDtfId = selItems[0].DestinationDocTypeFieldId.Value;
            var epicorLineRowNumDtfId = selItems[1].DestinationDocTypeFieldId.Value;

            var lookupResultRows = lookupResults.PossibleLineItemValuesNeedingUserIntervention;

            // Rows are counted from the first column in the dictionary, on the assumption that all
            // columns are equally long.
            var existingRowCnt = currentLineItemFieldsAndValues.Any() ? currentLineItemFieldsAndValues.First().Value.Count : 0;

            if (fromLookupUI && existingRowCnt == 1)
            {
                // When coming from the UI there may be a single, completely empty row - in that case
                // there really aren't any existing rows
                var cellValues = currentLineItemFieldsAndValues.Select(x => x.Value.GetValueByRowIndex(0)).ToArray();
                var everyCellIsEmpty = cellValues.All(x => string.IsNullOrEmpty(x));
                if (everyCellIsEmpty)
                    existingRowCnt = 0;
            }

            // New rows are numbered from here; for example, with two existing rows the first
            // unmatched line goes to row 2 and the next to row 3.
            var nextNewRowIndex = existingRowCnt;

            foreach (var lookupResultRow in lookupResultRows)
            {
                // Only the first match of each line row is used; each row from
                // LoadFromEpicorIntegration wraps a single record.
                var lookupResultLineItemRow = lookupResultRow[0];

                var foundRowIndex = PerformLookupEpicorIntegration_CreateUpdateLineItemResultsHandler_FindExistingRow(epicorLineItemTypeDtfId, epicorLineRowNumDtfId, lookupResultLineItemRow, currentLineItemFieldsAndValues);

                int rowIndex;
                if (!foundRowIndex.HasValue)
                {
                    // No matching row - add a new one
                    rowIndex = nextNewRowIndex++;
                    // Claim the new row in every existing column with null before writing, so
                    // columns the lookup does not return still have an entry at that index.
                    foreach (var kv in currentLineItemFieldsAndValues)
                        kv.Value.SetValue(rowIndex, null);
                }
                else
                    rowIndex = foundRowIndex.Value;

                // Do an update of the line item returned
                foreach (var row in lookupResultLineItemRow)
                {
                    var docTypeFieldId = row.Key;
                    var updatedRowValue = row.Value;

                    // A field with no column yet gets a new column filled with null for rows 0
                    // through rowIndex.
                    if (!currentLineItemFieldsAndValues.TryGetValue(docTypeFieldId, out var curFieldValues))
                    {
                        curFieldValues = currentLineItemFieldsAndValues[docTypeFieldId] = new LineItemsFieldValuesByRowIndex();

                        // Ensure that each row has a value for the columns being performed by the lookup
                        for (int ii = 0; ii <= rowIndex; ii++)
                            curFieldValues.SetValue(ii, null);
                    }

                    // A non-empty cell is overwritten outside the UI only when
                    // OverwriteFieldDataOutsideUI is true, and inside the UI only when
                    // OverwriteFieldDataInsideUI is true. For example, a background lookup with
                    // the outside setting off keeps an existing "42" and writes nothing.
                    if (!string.IsNullOrEmpty(curFieldValues.GetValueByRowIndex(rowIndex)))
                    {
                        // CC-3.5 add OverwriteFieldData for inside vs. outside
                        if (fromLookupUI || !dtfExternalLookup.OverwriteFieldDataOutsideUI.Value)
                        {
                            if (!fromLookupUI)
                                continue;
                            if (!dtfExternalLookup.OverwriteFieldDataInsideUI.Value) // Preserve the existing value!
                                continue;
                        }
                    }
                    curFieldValues.SetValue(rowIndex, updatedRowValue);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the index of the first row whose line type value and line row number value both
        /// equal those of the returned line, or null when no row does. Both keys must be present in
        /// the returned line because they are read through the indexer; ProcessLookupResults adds
        /// an entry for every select item, so they are.
        /// </summary>
        private static int? PerformLookupEpicorIntegration_CreateUpdateLineItemResultsHandler_FindExistingRow(Guid epicorLineItemTypeDtfId, Guid epicorLineRowNumDtfId, Dictionary<Guid, string> lookupResultLineItemRow, Dictionary<Guid, LineItemsFieldValuesByRowIndex> currentLineItemFieldsAndValues)
        {
            // Collects every row index of the given column whose value equals fieldValue by
            // ordinal string equality; a column absent from the dictionary yields no rows.
            int[] GetLineNumbersForValue(Guid dtfId, string fieldValue)
            {
                var rowNumsWithValue = new List<int>();
                if (currentLineItemFieldsAndValues.TryGetValue(dtfId, out var fieldValues))
                {
                    foreach (var kv in fieldValues.GetAllValuesByRowIndex())
                    {
                        if (kv.Value == fieldValue)
                            rowNumsWithValue.Add(kv.Key);
                    }
                }

                return rowNumsWithValue.ToArray();
            }

            // Work out the row type (eg sales order)
            var itemTypeRowNumbers = GetLineNumbersForValue(epicorLineItemTypeDtfId, lookupResultLineItemRow[epicorLineItemTypeDtfId]);
            var existingRowWithLineRowNum = GetLineNumbersForValue(epicorLineRowNumDtfId, lookupResultLineItemRow[epicorLineRowNumDtfId]);

            // Example: the line type is found in rows 0 and 2 and the row number in rows 2 and 3,
            // so the first type row present in both is 2. The cast to int? lets row 0 count as a
            // match, while no match gives null.
            var foundRowIndex = itemTypeRowNumbers.Select(x => (int?)x).FirstOrDefault(x => existingRowWithLineRowNum.Contains(x.Value));

            return foundRowIndex == default ? null : foundRowIndex;
        }
        #endregion

        #region ODBC
        /// <summary>
        /// Chooses between one query for the header and one query per line row, depending on
        /// whether any Field-type lookup item points at a line item field. Header results are
        /// returned, and per-row results go out through retLineItems. retLineItems is set to null
        /// first, and the caller sees that value if a query throws.
        /// </summary>
        private List<Dictionary<Guid, string>> PerformLookupOdbc(Dictionary<Guid, string> fieldsAndValues, Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues, ExternalDataSource eds, out List<Dictionary<Guid, string>>[] retLineItems, out string logCommandText, List<string> logParams)
        {
            logCommandText = null;
            List<Dictionary<Guid, string>> retLookupResult = new List<Dictionary<Guid, string>>();
            retLineItems = null;

            var dtfelItemCollection = new DocTypeFieldExternalLookupItemCollection();
            dtfelItemCollection.LoadByDocTypeFieldExternalLookup(this.Id.Value);
            var lineItemTypesToLookupCnt = 0;
            foreach (DocTypeFieldExternalLookupItem item in dtfelItemCollection)
            {
                if (item.TypeEnum != DocTypeFieldExternalLookupItem.LookupType.Field)
                    continue;

                DocTypeField dtf = new DocTypeField();
                dtf.LoadByPrimaryKey(item.DocTypeFieldId.Value);
                if (! dtf.IsLineItem.Value)
                    continue;

                lineItemTypesToLookupCnt++;
            }

            // No line item inputs: a single query runs with row index -1 and no line item results
            // are produced.
            if (lineItemTypesToLookupCnt == 0)
            {
                // Normal lookup performed only once for each lookup item for a single row
                retLookupResult = ExecuteOdbcLookupForSingleRow(fieldsAndValues, null, -1, eds, out logCommandText, logParams);
                retLineItems = null;
            }
            else if (lineItemFieldsAndValues != null && lineItemFieldsAndValues.Count > 0)
            {
                // Perform the lookup once for each line item row
                var maxRowCount = lineItemFieldsAndValues.Max(kvp => kvp.Value.Count);

                retLookupResult = new List<Dictionary<Guid, string>>();
                var retLookupResultPerKeyValue = new List<List<Dictionary<Guid, string>>>();
                for (int ii = 0; ii < maxRowCount; ii++)
                {
                    // Each row's query works on a copy of the header values with that row's line
                    // item values laid over them, so one row's values never carry into the next.
                    var fieldsAndValuesContext = new Dictionary<Guid, string>(fieldsAndValues);

                    // For each included "related" line items
                    foreach (var lineItems in lineItemFieldsAndValues)
                    {
                        if (lineItems.Value.Count > ii)
                            fieldsAndValuesContext[lineItems.Key] = lineItems.Value.GetValueByRowIndex(ii);
                    }

                    var lookupResults = ExecuteOdbcLookupForSingleRow(fieldsAndValuesContext, lineItemFieldsAndValues, ii, eds, out var rowLogCommandText, logParams);

                    // Only the first row's command text is kept for the error log.
                    if (ii == 0)
                        logCommandText = rowLogCommandText;

                    retLookupResultPerKeyValue.Add(lookupResults);
                }

                retLineItems = retLookupResultPerKeyValue.ToArray();
            }
            else
            {
                // Line item inputs are configured but the caller supplied no line values, so no
                // query runs and both results are empty.
                retLineItems = new List<Dictionary<Guid, string>>[0]; // NO data returned but this is not an error that stops execution
            }

            return retLookupResult;
        }

        /// <summary>
        /// Turns fetched records into one dictionary per record, keyed by destination field id,
        /// with one entry per select item even when the value is empty. The caller supplies how to
        /// advance and how to read the value at an index. selectItemToQueryOrdinal, given only by
        /// the ODBC path, maps select item ids to column ordinals, because duplicate columns are
        /// selected only once. Values are trimmed, nulls become empty strings, and dates and
        /// formatted text are rewritten using the destination field's format.
        /// </summary>
        private List<Dictionary<Guid, string>> ProcessLookupResults<TResults>(TResults results, Func<TResults,bool> moveToNextResultHandler, Func<TResults, int, string> valueGetter, Dictionary<Guid, int> selectItemToQueryOrdinal = null)
        {
            List<Dictionary<Guid, string>> retLookupResult = new List<Dictionary<Guid, string>>();

            // Stop when we have MaxResults (or if MaxResults is less than 1, go unlimited)
            int lookupResultCnt = 0;

            // The select items are read from the database only if at least one record arrives.
            var dtfelseItemsLazy = new Lazy<DocTypeFieldExternalLookupSelectItemCollection>(() =>
                {
                    var dctx = new DocTypeFieldExternalLookupSelectItemCollection();
                    dctx.LoadByDocTypeFieldExternalLookupId(Id.Value);
                    return dctx;
                });

            var isOds = selectItemToQueryOrdinal != null;

            // Stops at the end of the records or after MaxResults records, and a MaxResults below
            // 1 means no limit. With MaxResults 3 and 5 records, 3 dictionaries are produced. The
            // advance handler runs before the count test, so at the stop it has already moved onto
            // one record that goes unused.
            while (moveToNextResultHandler.Invoke(results) && (lookupResultCnt < (this.MaxResults.Value) || this.MaxResults.Value < 1))
            {
                lookupResultCnt++;

                // Put query results into LookupResult array - add even empty rows to allow for potential content mapping based on column ordering
                var dtfelseItems = dtfelseItemsLazy.Value;
                var len = dtfelseItems.Count;
                // The Add below throws if two select items share a destination field.
                var lookupResultCntAdd = new Dictionary<Guid, string>();
                for (var i = 0; i < len; i++)
                {
                    var dctsItem = dtfelseItems[i];
                    // The index is position i in the select item collection, or the query ordinal
                    // for ODBC. With items X on column A, Y on B and Z on A, the ordinals are 0, 1
                    // and 0.
                    var currentItemSelectIndex = isOds ? selectItemToQueryOrdinal[dctsItem.Id.Value] : i;

                    var val = valueGetter.Invoke(results, currentItemSelectIndex);

                    //Start of CC-3.4 Restored fix for HDMS-83
                    // if no value found, normalize value to string.Empty
                    if (string.IsNullOrEmpty(val)) // some fields return null; so we need to handle that in
                    {
                        val = string.Empty;
                    }
                    val = val.Trim();

                    // Determine the _type_ of lookup item
                    DocTypeField dtf = new DocTypeField();
                    // The destination field is loaded from the database for every select item of
                    // every record.
                    dtf.LoadByPrimaryKey(dctsItem.DestinationDocTypeFieldId.Value);

                    // Convert the value into the representation of the field format
                    if (dtf.Format.Length > 0)
                    {
                        // Only fields with a format are converted: a non-empty date value is
                        // parsed with the format and written back in that same format, and text
                        // values go through DateHelper.RemoveEditing with the format.
                        if (dtf.DataTypeEnum == DocTypeFieldDataType.Date && !string.IsNullOrEmpty(val))
                        {
                            val = DateHelper.ParseAsDate(val, dtf.Format).ToString(dtf.Format);
                        }
                        else if (dtf.DataTypeEnum == DocTypeFieldDataType.Text)
                        {
                            val = DateHelper.RemoveEditing(val, dtf.Format);
                        }
                    }
                    //End of CC-3.4 Restored fix for HDMS-83

                    lookupResultCntAdd.Add(dctsItem.DestinationDocTypeFieldId.Value, val);
                }
                retLookupResult.Add(lookupResultCntAdd);
            }

            return retLookupResult;
        }

        /// <summary>
        /// Builds the parameterized SQL for one row and fills the caller's lists: values and
        /// fieldNames get one entry per ? placeholder, selectFieldNames gets the distinct select
        /// columns, and selectItemToQueryOrdinal gets each select item's column ordinal. With
        /// forDisplayOnly, values are written into the text as readable labels instead of ?. The
        /// lookup needs at least one select item, because the row limit is read through the first
        /// one.
        /// </summary>
        public string CreateOdbcQuery(OdbcDataSourceCommand odsCmd, Dictionary<Guid, string> fieldsAndValues, Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues, int lineItemRowIndex, List<string> values, List<string> fieldNames, List<string> selectFieldNames, Dictionary<Guid, int> selectItemToQueryOrdinal, bool forDisplayOnly)
        {
            var dctSelItems = new DocTypeFieldExternalLookupSelectItemCollection();
            dctSelItems.LoadByDocTypeFieldExternalLookupId(Id.Value);

            var prefetchedSelectFields = new List<string>();
            // Columns already in selectFieldNames reuse their ordinal; only new columns join the
            // select clause.
            foreach (DocTypeFieldExternalLookupSelectItem dctsi in dctSelItems)
            {
                // Prepare the column name included in the select clause
                var selField = odsCmd.FormatColumnIdentifier(dctsi.ExternalValueColumn);

                // Insert the select field name and index into the select ordinal lookup
                if (selectFieldNames.Contains(selField))
                    selectItemToQueryOrdinal.Add(dctsi.Id.Value, selectFieldNames.IndexOf(selField));

                else
                {
                    selectItemToQueryOrdinal.Add(dctsi.Id.Value, selectFieldNames.Count);
                    selectFieldNames.Add(selField);
                    prefetchedSelectFields.Add(selField);
                }
            }

            // Create the prefetched select clause
            var queryColumns = "";
            // The trims turn "A, B, " into "A, B".
            foreach (var slctfld in prefetchedSelectFields)
                queryColumns = queryColumns + slctfld + ", ";
            queryColumns = queryColumns.Trim().Trim(',').Trim();

            // The command object applies its own identifier quoting to the schema and table names.
            var queryTableName = odsCmd.FormatTableIdentifier(new TableInfo(this.ExternalTableSchema, this.ExternalTableName));

            // Build the query
            var query = new StringBuilder();

            var maxResults = dctSelItems[0].UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.MaxResults.Value;
            // These command types take no TOP or FIRST clause. Oracle, DB2400, MySQL and
            // PostgreSQL commands get a limit added further down, while InformixDataSourceCommand
            // and MicrosoftDynamicsNavOdbcDataSourceCommand get no limit in the text and rely on
            // ProcessLookupResults stopping at MaxResults.
            if (odsCmd is OracleOdbcDataSourceCommand || odsCmd is MySQLOdbcDataSourceCommand || odsCmd is PostgreSqlDataSourceCommand
                || odsCmd is DB2400SqlDataSourceCommand || odsCmd is InformixDataSourceCommand || odsCmd is MicrosoftDynamicsNavOdbcDataSourceCommand)
                query.AppendFormat("SELECT {0} FROM {1}", queryColumns, queryTableName);
            else
            {
                var topOrFirst = odsCmd is FirebirdOdbcDataSourceCommand ? "FIRST" : "TOP";

                // WorkflowOnly lookups are capped at one row here, e.g. SELECT TOP 1 A, B FROM T;
                // otherwise MaxResults 5 gives SELECT TOP 5 A, B FROM T.
                if (WorkflowOnly.Value)
                    query.AppendFormat("SELECT {0} 1 {1} FROM {2}", topOrFirst, queryColumns, queryTableName);
                else
                    query.AppendFormat("SELECT {0} {1} {2} FROM {3}", topOrFirst, maxResults.ToString("D0"), queryColumns, queryTableName);
            }

            // Whether empty inputs are dropped from group 0 comes from the first lookup item of
            // the whole lookup, and it defaults to true when there is no such item or its setting
            // is null. Nested groups use their own Group item's setting instead.
            var dtfelItem = new DocTypeFieldExternalLookupItem();
            var ignoreEmptyFields = true;
            if (dtfelItem.LoadFirstByDocTypeFieldExternalLookup(Id.Value))
            {
                if (dtfelItem.IgnoreEmptyFields.HasValue)
                    ignoreEmptyFields = dtfelItem.IgnoreEmptyFields.Value;
            }

            // whereUsed is passed by reference through every nested group, so the WHERE keyword is
            // written only once.
            var whereUsed = false;
            query.Append(CreateOdbcQueryByGroup(0, ref whereUsed, ignoreEmptyFields, odsCmd,
                fieldsAndValues, lineItemFieldsAndValues, lineItemRowIndex, values, fieldNames, forDisplayOnly, out var similarityOrderExpressions));

            // Oracle limits rows through rownum: MaxResults 5 adds rownum < 6, joined with AND
            // when a WHERE clause already exists.
            if (odsCmd is OracleOdbcDataSourceCommand)
                query.AppendFormat(whereUsed ? " AND rownum < {0}" : " WHERE rownum < {0}", (maxResults + 1).ToString("D0"));

            // Similarity scores come first in the sort, descending, followed by the selected
            // columns; without them the rows are ordered by the selected columns alone.
            if (similarityOrderExpressions?.Count > 0)
            {
                var similarityOrderItems = string.Join(", ", similarityOrderExpressions);

                // ensure that the similarity is the primary sort key
                similarityOrderItems += ", " + queryColumns;

                query.AppendFormat(" ORDER BY {0}", similarityOrderItems);
            }
            else
            {
                query.AppendFormat(" ORDER BY {0}", queryColumns);
            }

            // These dialects take their row limit after the ORDER BY clause.
            if (odsCmd is DB2400SqlDataSourceCommand)
                query.AppendFormat(" FETCH FIRST {0} ROWS ONLY", maxResults.ToString("D0"));
            else if (odsCmd is MySQLOdbcDataSourceCommand || odsCmd is PostgreSqlDataSourceCommand)
                query.AppendFormat(" LIMIT {0}", maxResults.ToString("D0"));

            // The final text is appended to the PerformLookup log when a lookup is in progress.
            var queryString = query.ToString();

            // Log query
            logMessage?.Append($" DataSource = {ExternalDataSourceName}, Query = {queryString}");

            return queryString;
        }

        /// <summary>
        /// Builds the condition text for one group of lookup items and, recursively, for the groups
        /// that its Group items point to. Each Field or Static item adds one condition, and the
        /// item's BooleanForQuery joins it to the previous condition in the same group.
        /// similarityOrderExpressions returns the ORDER BY expressions for SIMILAR_TO items of this
        /// group only.
        /// </summary>
        private string CreateOdbcQueryByGroup(int group, ref bool whereUsed, bool? ignoreEmptyFields, OdbcDataSourceCommand odsCmd,
            Dictionary<Guid, string> fieldsAndValues, Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues, int lineItemRowIndex, List<string> lookupFieldValues, List<string> lookupFieldNames, bool forDisplayOnly, out List<string> similarityOrderExpressions)
        {
            var retCondClause = new StringBuilder();
            similarityOrderExpressions = new List<string>();

            DocTypeFieldExternalLookupItemCollection dtfelItems = new DocTypeFieldExternalLookupItemCollection();
            dtfelItems.LoadByDocTypeFieldExternalLookupAndGroup(Id.Value, group);

            // Counts the conditions added in this group so the first one gets no leading boolean;
            // Group items do not advance the count.
            int cnt = 0;
            foreach (DocTypeFieldExternalLookupItem dtfelItem in dtfelItems)
            {
                string val = "";

                DocTypeField dtf;
                List<string> clauseSidecarDetail;

                switch (dtfelItem.TypeEnum)
                {
                    case DocTypeFieldExternalLookupItem.LookupType.Field:

                        // Get the display name of this lookup item
                        dtf = dtfelItem.UpToDocTypeFieldByDocTypeFieldId;

                        // Get the value of this lookup item
                        if (forDisplayOnly)
                        {
                            // For display, the value is a label naming the source field rather
                            // than its data.
                            val = LocalizedResources.SR_FieldColon + dtf.Name;
                        }
                        else
                        {
                            // A line item field takes the value of the requested row; a row index
                            // of -1, or a row past the end of the column, gives an empty value.
                            // When lineItemFieldsAndValues lacks the field, the header dictionary
                            // is tried instead.
                            if (dtf.IsLineItem.Value && lineItemFieldsAndValues != null)
                            {
                                if (lineItemFieldsAndValues.ContainsKey(dtf.Id.Value))
                                {
                                    if (lineItemRowIndex >= 0)
                                    {
                                        var rowsValue = lineItemFieldsAndValues[dtf.Id.Value];
                                        if (lineItemRowIndex < rowsValue.Count)
                                            val = rowsValue.GetValueByRowIndex(lineItemRowIndex);
                                        else // bug fix for imported documents not populating all rows values
                                            val = string.Empty;
                                    }
                                    else // bug fix for imported documents not populating all rows values
                                        val = string.Empty;
                                }
                                else if (fieldsAndValues.ContainsKey(dtf.Id.Value))
                                {
                                    val = fieldsAndValues[dtf.Id.Value];
                                }
                            }
                            else
                            {
                                if (fieldsAndValues.ContainsKey(dtf.Id.Value))
                                {
                                    val = fieldsAndValues[dtf.Id.Value];
                                }
                            }
                        }
                        break;
                    case DocTypeFieldExternalLookupItem.LookupType.Static:
                        // Get the value of this lookup item
                        val = dtfelItem.StaticValue;
                        break;
                    // A Group item inlines the conditions of the group that its NewGroup names,
                    // sharing whereUsed and the value lists. Its own IgnoreEmptyFields controls
                    // blank handling inside that group, and an empty result adds nothing.
                    case DocTypeFieldExternalLookupItem.LookupType.Group:
                        var newGroup = dtfelItem.NewGroup;
                        var newGroupQuery = CreateOdbcQueryByGroup(newGroup.Value, ref whereUsed, dtfelItem.IgnoreEmptyFields, odsCmd,
                            fieldsAndValues, lineItemFieldsAndValues, lineItemRowIndex, lookupFieldValues, lookupFieldNames, forDisplayOnly, out clauseSidecarDetail);

                        if (string.IsNullOrEmpty(newGroupQuery))
                            continue;

                        // When conditions already exist, the nested text is wrapped, giving for
                        // example " WHERE A = ? AND (B = ? OR C = ?)". When the nested text comes
                        // first, it is appended unwrapped and carries the WHERE keyword itself.
                        var isNested = retCondClause.Length > 0;
                        if (isNested)
                            retCondClause.Append(" " + dtfelItem.BooleanForQuery + " (");

                        retCondClause.Append(newGroupQuery);

                        if (!isNested)
                            continue;

                        retCondClause.Append(")");
                        continue;
                }

                // Bug Fix D00000038675 - Null value returned from managed code function
                // throws an exception from PerformLookupWithFieldValues
                if (val == null) val = "";

                // An empty value drops the whole condition, and its placeholder, when
                // ignoreEmptyFields is true; when the setting is false or null, the condition
                // compares against an empty string.
                if (string.IsNullOrEmpty(val) && ignoreEmptyFields.HasValue && ignoreEmptyFields.Value)
                    continue;

                // LIKE matches anywhere in the column: "abc" becomes "%abc%".
                if (dtfelItem.OperatorEnum == DocTypeFieldExternalLookupItem.OperatorType.LIKE)
                {
                    val = "%" + val + "%";
                }

                // Display text wraps each value in braces, for example {%abc%}.
                if (forDisplayOnly)
                {
                    val = "{" + val + "}";
                }

                // Build Value and FieldName Lists
                lookupFieldValues.Add(val);
                // Values and names are added in placeholder order, which the executor relies on
                // when binding positional ? parameters.
                lookupFieldNames.Add(dtfelItem.ExternalColumn);

                // Prepare the value for insertion into the query text
                var formattedField = odsCmd.FormatColumnIdentifier(dtfelItem.ExternalColumn);

                // The first condition anywhere in the query writes WHERE; later conditions in this
                // group are joined by the item's boolean.
                if (!whereUsed)
                {
                    retCondClause.Append(" WHERE "); whereUsed = true;
                }
                else if (cnt > 0)
                {
                    retCondClause.AppendFormat(" {0} ", dtfelItem.BooleanForQuery);
                }
                // SIMILAR_TO calls the database function dbo.TextSimilarityPercentThreshold and
                // keeps rows whose score reaches the item's effective threshold; the same call,
                // sorted descending, is added to the ORDER BY list.
                if (dtfelItem.OperatorEnum == DocTypeFieldExternalLookupItem.OperatorType.SIMILAR_TO)
                {
                    var similarityThreshold = dtfelItem.GetEffectiveSimilarityThreshold();

                    if (forDisplayOnly)
                        retCondClause.AppendFormat("dbo.TextSimilarityPercentThreshold({0}, {1}, {2}) >= {2}", formattedField, val, similarityThreshold);
                    else
                        retCondClause.AppendFormat("dbo.TextSimilarityPercentThreshold({0}, ?, {1}) >= {1}", formattedField, similarityThreshold);

                    if (forDisplayOnly)
                        similarityOrderExpressions.Add($"dbo.TextSimilarityPercentThreshold({formattedField}, {val}, {similarityThreshold}) DESC");
                    else
                    {
                        similarityOrderExpressions.Add($"dbo.TextSimilarityPercentThreshold({formattedField}, ?, {similarityThreshold}) DESC");

                        // A second copy of the value is recorded because the ORDER BY expression
                        // carries its own ? placeholder.
                        lookupFieldValues.Add(val);
                        lookupFieldNames.Add(dtfelItem.ExternalColumn);
                    }
                }
                else
                {
                    // Other operators use the command's own SQL spelling of the operator, from
                    // GetOperatorForQuery.
                    if (forDisplayOnly)
                        retCondClause.AppendFormat("{0} {1} {2}", formattedField, dtfelItem.GetOperatorForQuery(odsCmd), val);
                    else
                        retCondClause.AppendFormat("{0} {1} ?", formattedField, dtfelItem.GetOperatorForQuery(odsCmd));
                }

                cnt++;
            }

            return retCondClause.ToString();
        }

        /// <summary>
        /// Runs one ODBC query and converts the reader's rows through ProcessLookupResults. ODBC
        /// errors are logged with the command text and parameters, then rethrown. Any other
        /// exception goes to the event log, and the method returns whatever results exist, normally
        /// an empty list.
        /// </summary>
        private List<Dictionary<Guid, string>> ExecuteOdbcLookupForSingleRow(Dictionary<Guid, string> fieldsAndValues
            , Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues, int lineItemRowIndex
            , ExternalDataSource eds, out string logCommandText, List<string> logParams)
        {
            logCommandText = null;

            List<Dictionary<Guid, string>> retLookupResult = new List<Dictionary<Guid, string>>();

            try
            {
                // Prepare to do the query
                List<string> fieldNames = new List<string>();
                List<string> values = new List<string>();
                List<string> selectFieldNames = new List<string>();

                // Connection details come from the external data source row.
                var odsDs = new OdbcDataSource(eds.OdbcDsn, eds.OdbcUsername, eds.OdbcPassword, eds.UseBracketedConnectionString.Value);
                var odsCmd = odsDs.CreateOdbcDataSourceCommand();

                // Make our query
                var selectItemToQueryOrdinal = new Dictionary<Guid, int>();
                // forDisplayOnly is false, so the text uses ? placeholders and values holds one
                // entry per placeholder.
                string queryString = this.CreateOdbcQuery(odsCmd, fieldsAndValues, lineItemFieldsAndValues, lineItemRowIndex, values, fieldNames, selectFieldNames, selectItemToQueryOrdinal, false);

                using (var odsConn = odsDs.GetConnection())
                using (var odsCommand = odsConn.CreateCommand())
                {
                    odsCommand.CommandText = queryString;
                    // Measured in seconds, as with any ADO.NET CommandTimeout.
                    odsCommand.CommandTimeout = 120;

                    // FoxPro parameters are typed from the table's column types. Numeric columns
                    // get the value converted to double, which throws for text that is not a
                    // number; the outer catch then logs the error and returns an empty result.
                    if (odsCmd is FoxProOdbcDataSourceCommand)
                    {
                        var foxProCmd = odsCmd as FoxProOdbcDataSourceCommand;

                        // One parameter per value, typed by looking up the matching entry of
                        // fieldNames; the two lists stay parallel because CreateOdbcQueryByGroup
                        // adds to them together.
                        for (int index = values.Count, i = 0; i < index; i++)
                        {
                            var tableInfo = new TableInfo(this.ExternalTableSchema, this.ExternalTableName);

                            var value = values[i];
                            var fieldName = fieldNames[i];

                            OdbcType odbcType = foxProCmd.GetOdbcType(tableInfo, fieldName);
                            OdbcParameter odbcParam = odsCommand.Parameters.Add("", odbcType);
                            if (odbcType.Equals(OdbcType.Numeric))
                            {
                                odbcParam.Value = Convert.ToDouble(value);
                                odbcParam.DbType = DbType.Double;
                            }
                            else
                            {
                                odbcParam.Value = value;
                                odbcParam.DbType = foxProCmd.GetDbType(odbcType);
                            }
                        }
                    }
                    else if (odsCmd is TextOdbcDataSourceCommand)
                    {
                        // Text-file sources bind the strings unchanged, except that an NVarChar
                        // value of 254 to 2000 characters is bound as NText: a 300-character value
                        // becomes NText, while a 2500-character value stays NVarChar.
                        foreach (string value in values)
                        {
                            OdbcParameter odbcParam = odsCommand.Parameters.AddWithValue("", value);
                            if (odbcParam.OdbcType == OdbcType.NVarChar && value.Length >= 254 && value.Length <= 2000)
                                odbcParam.OdbcType = OdbcType.NText;
                        }
                    }
                    else
                    {
                        foreach (var value in values)
                        {
                            // Line breaks are removed from the parameter values
                            var value2 = value.Replace("\r", "").Replace("\n", "");

                            odsCommand.Parameters.AddWithValue("", value2);
                        }
                    }

                    // Parameter details are collected for the error log, and any failure while
                    // describing them is ignored.
                    try
                    {
                        logCommandText = odsCommand.CommandText;
                        foreach (OdbcParameter item in odsCommand.Parameters)
                        {
                            logParams.Add("; (Parameter Details) DbType = " + item.DbType.ToString() + "; OdbcType = " + item.OdbcType.ToString() + "; Value = " + item.Value?.ToString());
                        }

                    }
                    catch { }

                    // The connection opens once; only executing and reading the command is
                    // retried.
                    odsConn.Open();
                    var cnt = 1;
                    // Up to eight attempts: after each of the first seven OdbcExceptions the loop
                    // waits 250 ms and tries again, and the eighth failure is rethrown. The
                    // counter starts at 1 and is compared before it is incremented, so the eighth
                    // failure finds it at 8.
                    while (true)
                    {
                        try
                        {
                            // KeyInfo asks the provider for column and key metadata along with the
                            // rows.
                            using (var odsReader = odsCommand.ExecuteReader(CommandBehavior.KeyInfo))
                            {
                                Func<OdbcDataReader, bool> moveToNextResultHandler = reader =>
                                {
                                    return reader.Read();
                                };
                                // Reads by ordinal; a database null becomes an empty string
                                // through DBNull's ToString.
                                Func<OdbcDataReader, int, string> valueGetter = (results, selectIndex) =>
                                {
                                    return results.GetValue(selectIndex).ToString();
                                };

                                retLookupResult = this.ProcessLookupResults(odsReader, moveToNextResultHandler, valueGetter, selectItemToQueryOrdinal);
                            }
                            break;
                        }
                        catch (OdbcException)
                        {
                            // Retry a few times before giving up
                            if (cnt++ == 8)
                                throw;

                            Thread.Sleep(250);
                        }
                    }
                }
            }
            catch (OdbcException exc)
            {
                // The error is logged twice, first the exception itself and then a verbose entry
                // with the command text and parameter details, before it is rethrown to
                // PerformLookup.
                LogHelper.Log(exc, "ODBC");
                try
                {
                    var errMsg = string.Format("ODBC Exception from: (CommandText) [{0}]", logCommandText);
                    foreach (var param in logParams) { errMsg += param; }
                    LogHelper.Log(errMsg, TraceEventType.Verbose, "ODBC");
                }
                catch { }
                throw;
            }
            catch (Exception exc)
            {
                // Anything else, such as a failed numeric conversion of a FoxPro parameter, is
                // written to the event log and not rethrown.
                try
                {
                    string source = EventSourceName;
                    EventLog.WriteEntry(source, exc.ToString(), EventLogEntryType.Error);
                }
                catch
                {
                }
            }

            return retLookupResult;
        }
        #endregion

        /// <summary>
        /// Display name built from the data source name, the table name and, when lookup items
        /// exist, the first item's external column, for example Src::Vendors::VendorId. Reading it
        /// may load the data source and the lookup item collection.
        /// </summary>
        public string Name
        {
            get
            {
                var name = $"{UpToExternalDataSourceByExternalDataSourceId.Name}::{ExternalTableName}";
                if (this.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId != null &&
                    this.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId.Count > 0)
                    name = $"{name}::{this.DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId[0].ExternalColumn}";
                return name;
            }
        }

        /// <summary>
        /// Writes the message, then one verbose line per supplied field in the form name = value,
        /// loading each field's name from the database.
        /// </summary>
        private void LogLookup(string message, Dictionary<Guid, string> fieldsAndValues)
        {
            LogHelper.Log(message, TraceEventType.Verbose, "ODBC");

            // dump off the fields and values
            foreach (KeyValuePair<Guid, string> fieldAndValue in fieldsAndValues)
            {
                DocTypeField dtf = new DocTypeField();
                dtf.LoadByPrimaryKey(fieldAndValue.Key);
                LogHelper.Log(string.Format("    {0} = {1}", dtf.Name, fieldAndValue.Value), TraceEventType.Verbose, "ODBC");
            }
        }

        #region Workday Methods

        /// <summary>
        /// Reports whether any lookup on a data source of type WorkdayIntegration stores the given
        /// integration application id in its settings XML. The SQL join narrows rows by data source
        /// type, and the id is compared in memory after each row's XML is parsed.
        /// </summary>
        public static bool DoAnyReferenceWorkdayIntegrationApplicationId(Guid integrationApplicationId)
        {
            var dctxs = new DocTypeFieldExternalLookupCollection();

            var query = new DocTypeFieldExternalLookupQuery("[dtfel]");
            var eds = new ExternalDataSourceQuery("[eds]");
            query.InnerJoin(eds).On(query.ExternalDataSourceId == eds.Id);
            query.Where(eds.DataSourceType.Equal(ExternalDataSourceType.WorkdayIntegration.ToString()));
            dctxs.Load(query);

            foreach (DocTypeFieldExternalLookup dctx in dctxs)
            {
                var dsSpecific = dctx.DataSourceSpecificAsWorkdayIntegration;
                if (dsSpecific.IntegrationApplicationId == integrationApplicationId)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Same search, but also requires the Report service type and a Service string equal to
        /// reportIdAsString; the comparison is ordinal, so letter case and format must match the
        /// stored text exactly.
        /// </summary>
        public static bool DoAnyReferenceWorkdayIntegrationCustomReport(Guid integrationApplicationId, string reportIdAsString)
        {
            var dctxs = new DocTypeFieldExternalLookupCollection();

            var query = new DocTypeFieldExternalLookupQuery("[dtfel]");
            var eds = new ExternalDataSourceQuery("[eds]");
            query.InnerJoin(eds).On(query.ExternalDataSourceId == eds.Id);
            query.Where(eds.DataSourceType.Equal(ExternalDataSourceType.WorkdayIntegration.ToString()));
            dctxs.Load(query);

            foreach (DocTypeFieldExternalLookup dctx in dctxs)
            {
                var dsSpecific = dctx.DataSourceSpecificAsWorkdayIntegration;
                if (dsSpecific.IntegrationApplicationId == integrationApplicationId
                    && dsSpecific.ServiceType == (int)IntegrationApplication.Workday.ServiceType.Report
                    && dsSpecific.Service == reportIdAsString)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the query through CreateGenericIntegrationQuery, using the service name and the
        /// connection name setting, and returns the select columns in selectFieldNames. For
        /// display, a report's stored id is replaced by the report's name, and Service must then
        /// parse as a Guid.
        /// </summary>
        public string CreateWorkdayIntegrationQuery(DataSourceSpecificWorkdayIntegration workdayIntegration, Dictionary<Guid, string> fieldsAndValues, Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues, List<string> selectFieldNames, DocTypeFieldExternalLookupCollection.LookupSelection<string> lookupFieldSelections, DocTypeFieldExternalLookupCollection.LookupSelection<LineItemsFieldValuesByRowIndex> lookupLineItemFieldSelections, bool forDisplayOnly)
        {
            var objectName = workdayIntegration.Service;
            if (forDisplayOnly && workdayIntegration.ServiceType == (int)IntegrationApplication.Workday.ServiceType.Report)
            {
                var report = Integration.Workday.Workday.GetReportFromDatabaseById(workdayIntegration.IntegrationApplicationId, Guid.Parse(workdayIntegration.Service));
                objectName = report.Name;
            }

            var selectItems = new List<DocTypeFieldExternalLookupSelectItem>();
            var query = CreateGenericIntegrationQuery(workdayIntegration.IntegrationApplicationId, IntegrationApplication.Workday.Key.ConnectionName.ToString(), objectName, fieldsAndValues, lineItemFieldsAndValues, selectItems, lookupFieldSelections, lookupLineItemFieldSelections, forDisplayOnly);
            selectFieldNames.AddRange(selectItems.Select(x => x.ExternalValueColumn));

            return query;
        }

        #endregion
        #region Epicor Methods

        /// <summary>
        /// Sets isLineItemType to true when the resource type's metadata attribute marks it as a
        /// line item resource; a resource type without metadata counts as a header resource. The
        /// query itself comes from CreateGenericIntegrationQuery.
        /// </summary>
        public string CreateEpicorIntegrationQuery(DataSourceSpecificEpicorIntegration epicorIntegration, Dictionary<Guid, string> fieldsAndValues, Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues, List<DocTypeFieldExternalLookupSelectItem> selectFieldNames, DocTypeFieldExternalLookupCollection.LookupSelection<string> lookupFieldSelections, DocTypeFieldExternalLookupCollection.LookupSelection<LineItemsFieldValuesByRowIndex> lookupLineItemFieldSelections, bool forDisplayOnly, out bool isLineItemType)
        {
            // Check whether the ResourceType is for LineItem
            var lineInfoSelect = Integration.Epicor.Epicor.GetKnownResourceTypeByName(epicorIntegration.ResourceTypeName);
            var epicorMetadata = Integration.Epicor.Epicor.GetEpicorClassMetadata<ServiceOperationMetadataAttribute>(lineInfoSelect);

            isLineItemType = epicorMetadata != null && epicorMetadata.IsLineItem;

            var query = CreateGenericIntegrationQuery(epicorIntegration.IntegrationApplicationId, IntegrationApplication.Epicor.Key.ConnectionName.ToString(), epicorIntegration.ResourceTypeName, fieldsAndValues, lineItemFieldsAndValues, selectFieldNames, lookupFieldSelections, lookupLineItemFieldSelections, forDisplayOnly);
            return query;
        }
        #endregion
        #region Query Methods
        /// <summary>
        /// Builds a statement of the form SELECT cols FROM [connection].[object] WHERE ... FETCH
        /// FIRST n ROWS ONLY, and fills selectItemsOut with every select item and the lookup
        /// selections with the group-0 inputs. The callers in this class use the select items and
        /// selections, while the text goes to the log. At least one select item is required,
        /// because the row limit is read through the first one.
        /// </summary>
        public string CreateGenericIntegrationQuery(Guid integrationApplicationId, string connectionNameSettingsKey, string objectName, Dictionary<Guid, string> fieldsAndValues, Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues, List<DocTypeFieldExternalLookupSelectItem> selectItemsOut, DocTypeFieldExternalLookupCollection.LookupSelection<string> lookupFieldSelections, DocTypeFieldExternalLookupCollection.LookupSelection<LineItemsFieldValuesByRowIndex> lookupLineItemFieldSelections, bool forDisplayOnly)
        {
            var dctSelItems = new DocTypeFieldExternalLookupSelectItemCollection();
            dctSelItems.LoadByDocTypeFieldExternalLookupId(Id.Value);

            var selectedFields = "";
            foreach (DocTypeFieldExternalLookupSelectItem dctsi in dctSelItems)
            {
                selectItemsOut.Add(dctsi);

                // Field items select their column, and static items select a quoted literal, so a
                // StaticValue of ABC becomes 'ABC'.
                var item = dctsi.Type == ValueTypeField ? dctsi.ExternalValueColumn : "'" + dctsi.StaticValue + "'";
                selectedFields = selectedFields + item + ", ";
            }

            selectedFields = selectedFields.Trim().Trim(',').Trim();

            var integrationApp = IntegrationApplicationKeyValuePair.GetSettingByIntegrationApplicationAndKey(integrationApplicationId, connectionNameSettingsKey);
            // The object is addressed through the connection name stored in the integration
            // application's settings, for example [Conn].[Invoices].
            var query = $"[{integrationApp.ValueString}].[{objectName}]";

            // Build the query
            var sb = new StringBuilder();

            var maxResults = dctSelItems[0].UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.MaxResults.Value;

            sb.Append("SELECT " + selectedFields);
            sb.Append(" FROM " + query);
            sb.Append(this.CreateGenericIntegrationQueryByGroup(fieldsAndValues, lineItemFieldsAndValues, lookupFieldSelections, lookupLineItemFieldSelections, forDisplayOnly));
            sb.AppendFormat(" FETCH FIRST {0} ROWS ONLY", maxResults.ToString("D0"));

            var queryString = sb.ToString();

            // Log query
            logMessage?.Append($" DataSource = {ExternalDataSourceName}, Query = {queryString}");

            return queryString;
        }
        /// <summary>
        /// Collects the group-0 lookup items into the two selections and writes a matching WHERE
        /// text. Header values go to lookupFieldSelections as strings, and line item fields go to
        /// lookupLineItemFieldSelections with their whole row collection, which is null when the
        /// caller supplied none. lineItemFieldsAndValues must not be null when a line item field is
        /// configured and forDisplayOnly is false.
        /// </summary>
        private string CreateGenericIntegrationQueryByGroup(Dictionary<Guid, string> fieldsAndValues, Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues, DocTypeFieldExternalLookupCollection.LookupSelection<string> lookupFieldSelections, DocTypeFieldExternalLookupCollection.LookupSelection<LineItemsFieldValuesByRowIndex> lookupLineItemFieldSelections, bool forDisplayOnly)
        {
            var integrationConnectionSettings = new DocTypeFieldExternalLookupItemCollection();
            integrationConnectionSettings.LoadByDocTypeFieldExternalLookupAndGroup(Id.Value, 0);

            var whereClause = "";
            var cnt = 0;
            foreach (DocTypeFieldExternalLookupItem dtfelItem in integrationConnectionSettings)
            {
                LineItemsFieldValuesByRowIndex lineItemVal = null;
                var isLineItem = false;
                string val = "";

                switch (dtfelItem.TypeEnum)
                {
                    case DocTypeFieldExternalLookupItem.LookupType.Field:

                        // Get the display name of this lookup item
                        var dtf = dtfelItem.UpToDocTypeFieldByDocTypeFieldId;
                        isLineItem = dtf.IsLineItem.Value;

                        // Get the value of this lookup item
                        if (forDisplayOnly)
                        {
                            val = LocalizedResources.SR_FieldColon + dtf.Name;
                        }
                        else if (isLineItem)
                        {
                            // The whole row collection is kept; the LoadFrom methods later split
                            // it into per-row filters.
                            if (lineItemFieldsAndValues.ContainsKey(dtf.Id.Value))
                                lineItemVal = lineItemFieldsAndValues[dtf.Id.Value];
                        }
                        else if (fieldsAndValues.ContainsKey(dtf.Id.Value))
                        {
                            val = fieldsAndValues[dtf.Id.Value];
                        }
                        break;
                    case DocTypeFieldExternalLookupItem.LookupType.Static:
                        // Get the value of this lookup item
                        val = dtfelItem.StaticValue;
                        break;
                    // Group items are skipped, so only group-0 inputs reach the integration query.
                    case DocTypeFieldExternalLookupItem.LookupType.Group:
                        continue;
                }

                // Bug Fix D00000038675 - Null value returned from managed code function
                // throws an exception from PerformLookupWithFieldValues
                if (val == null) val = "";

                if (forDisplayOnly)
                {
                    val = "{" + val + "}";
                }

                // Build Value and FieldName Lists
                var propName = dtfelItem.ExternalColumn;
                // The three lists of each selection stay parallel: index i of the names, values
                // and operators describes the same lookup item.
                if (isLineItem)
                {
                    lookupLineItemFieldSelections.lookupFieldValues.Add(lineItemVal);
                    lookupLineItemFieldSelections.lookupFieldNames.Add(propName);
                    lookupLineItemFieldSelections.comparisonOperators.Add(dtfelItem.OperatorEnum);
                }
                else
                {
                    lookupFieldSelections.lookupFieldValues.Add(val);
                    lookupFieldSelections.lookupFieldNames.Add(propName);
                    lookupFieldSelections.comparisonOperators.Add(dtfelItem.OperatorEnum);
                }

                // The first item writes WHERE and later items are joined by their boolean; a line
                // item condition appears with a single ? even though it carries many row values.
                if (cnt == 0)
                {
                    whereClause = whereClause + " WHERE ";
                }
                else if (cnt > 0)
                {
                    whereClause = whereClause + String.Format(" {0} ", dtfelItem.BooleanForQuery);
                }

                if (forDisplayOnly)
                    whereClause = whereClause + $"{propName} {dtfelItem.GetOperatorForWorkdayQuery()} {val}";
                else
                    whereClause = whereClause + $"{propName} {dtfelItem.GetOperatorForWorkdayQuery()} ?";

                cnt++;
            }

            return whereClause;
        }
        #endregion
        #region QuickBooksDesktop Methods

        /// <summary>
        /// Fills returnPropertyNames from the select items and, for each group-0 input, records its
        /// value and operator keyed by external column, with the WHERE text using
        /// GetOperatorForQuickBooksDesktopQuery. Nested groups are skipped. The returned text has
        /// the form SELECT cols FROM [company].[resource] WHERE ... FETCH FIRST n ROWS ONLY, and
        /// the lookup path only logs it.
        /// </summary>
        public string CreateQuickBooksDesktopIntegrationQuery(DataSourceSpecificQuickBooksDesktopIntegration qbdIntegration, Dictionary<Guid, string> fieldsAndValues, Dictionary<string, string> matchPropertyNamesAndValues, List<string> returnPropertyNames, Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType?> comparisonOperatorsByMatchPropertyName, bool forDisplayOnly)
        {
            var dctSelItems = new DocTypeFieldExternalLookupSelectItemCollection();
            dctSelItems.LoadByDocTypeFieldExternalLookupId(Id.Value);
            foreach (DocTypeFieldExternalLookupSelectItem dctsi in dctSelItems)
            {
                returnPropertyNames.Add(dctsi.ExternalValueColumn);
            }


            var integrationApp = new IntegrationApplication();
            integrationApp.LoadByPrimaryKey(qbdIntegration.IntegrationApplicationId);
            var integrationCompany = IntegrationApplicationKeyValuePair.GetSettingByIntegrationApplicationAndKey(qbdIntegration.IntegrationApplicationId, IntegrationApplication.QuickBooksDesktop_Key.Company.ToString());

            var query = $"[{integrationCompany.ValueString}].[{qbdIntegration.ResourceTypeName}]";

            // Build the query
            var sb = new StringBuilder();

            // The row limit is read through the first select item, so at least one must exist.
            var maxResults = dctSelItems[0].UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.MaxResults.Value;

            sb.Append("SELECT " + string.Join(", ", returnPropertyNames.ToArray()));
            sb.Append(" FROM " + query);

            var integrationConnectionSettings = new DocTypeFieldExternalLookupItemCollection();
            integrationConnectionSettings.LoadByDocTypeFieldExternalLookupAndGroup(Id.Value, 0);
            var whereClause = "";
            var cnt = 0;
            foreach (DocTypeFieldExternalLookupItem dtfelItem in integrationConnectionSettings)
            {
                string val = "";

                switch (dtfelItem.TypeEnum)
                {
                    case DocTypeFieldExternalLookupItem.LookupType.Field:

                        // Get the display name of this lookup item
                        var dtf = dtfelItem.UpToDocTypeFieldByDocTypeFieldId;

                        // Get the value of this lookup item
                        if (forDisplayOnly)
                        {
                            val = LocalizedResources.SR_FieldColon + dtf.Name;
                        }
                        else
                        {
                            if (fieldsAndValues.ContainsKey(dtf.Id.Value))
                                val = fieldsAndValues[dtf.Id.Value];
                        }
                        break;
                    case DocTypeFieldExternalLookupItem.LookupType.Static:
                        // Get the value of this lookup item
                        val = dtfelItem.StaticValue;
                        break;
                    case DocTypeFieldExternalLookupItem.LookupType.Group:
                        continue;
                }

                // Bug Fix D00000038675 - Null value returned from managed code function
                // throws an exception from PerformLookupWithFieldValues
                if (val == null) val = "";

                if (forDisplayOnly)
                {
                    val = "{" + val + "}";
                }

                // Build Value and FieldName Lists
                matchPropertyNamesAndValues.Add(dtfelItem.ExternalColumn, val);
                // Both dictionaries are keyed by external column, so two group-0 items on the same
                // column make Add throw.
                comparisonOperatorsByMatchPropertyName.Add(dtfelItem.ExternalColumn, dtfelItem.OperatorEnum);

                var formattedField = dtfelItem.ExternalColumn;

                if (cnt == 0)
                {
                    whereClause = whereClause + " WHERE ";
                }
                else if (cnt > 0)
                {
                    whereClause = whereClause + String.Format(" {0} ", dtfelItem.BooleanForQuery);
                }

                if (forDisplayOnly)
                    whereClause = whereClause + $"{formattedField} {dtfelItem.GetOperatorForQuickBooksDesktopQuery()} {val}";
                else
                    whereClause = whereClause + $"{formattedField} {dtfelItem.GetOperatorForQuickBooksDesktopQuery()} ?";

                cnt++;
            }

            sb.Append(whereClause);
            sb.AppendFormat(" FETCH FIRST {0} ROWS ONLY", maxResults.ToString("D0"));

            var queryString = sb.ToString();

            // Log query
            logMessage?.Append($" DataSource = {ExternalDataSourceName}, Query = {queryString}");

            return queryString;
        }

        #endregion
        #region QuickBooksOnline Methods

        /// <summary>
        /// Builds a statement of the form SELECT * FROM resource WHERE col op 'value' STARTPOSITION
        /// 1 MAXRESULTS n, with values written inline and escaped, and fills the match dictionaries
        /// and return property names. Only group-0 items are used. Each item's OperatorEnum must be
        /// set, because .Value throws when it is null.
        /// </summary>
        public string CreateQuickBooksOnlineIntegrationQuery(DataSourceSpecificQuickBooksOnlineIntegration qboIntegration, Dictionary<Guid, string> fieldsAndValues, Dictionary<string, string> matchPropertyNamesAndValues, List<string> returnPropertyNames, Dictionary<string, DocTypeFieldExternalLookupItem.OperatorType> comparisonOperatorsByMatchPropertyName, bool forDisplayOnly)
        {
            var dctSelItems = new DocTypeFieldExternalLookupSelectItemCollection();
            dctSelItems.LoadByDocTypeFieldExternalLookupId(Id.Value);
            foreach (DocTypeFieldExternalLookupSelectItem dctsi in dctSelItems)
            {
                returnPropertyNames.Add(dctsi.ExternalValueColumn);
            }


            var integrationApp = new IntegrationApplication();
            integrationApp.LoadByPrimaryKey(qboIntegration.IntegrationApplicationId);
            var integrationCompany = IntegrationApplicationKeyValuePair.GetSettingByIntegrationApplicationAndKey(qboIntegration.IntegrationApplicationId, IntegrationApplication.QuickBooksOnline_Key.Company.ToString());

            // Build the query
            var sb = new StringBuilder(64);

            var maxResults = dctSelItems[0].UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.MaxResults.Value;

            // All properties are requested; the return property names decide later which of them
            // become values.
            sb.Append("SELECT *");
            sb.Append(" FROM " + qboIntegration.ResourceTypeName);

            var integrationConnectionSettings = new DocTypeFieldExternalLookupItemCollection();
            integrationConnectionSettings.LoadByDocTypeFieldExternalLookupAndGroup(Id.Value, 0);
            var whereClause = new StringBuilder();
            var cnt = 0;
            foreach (DocTypeFieldExternalLookupItem dtfelItem in integrationConnectionSettings)
            {
                string val = "";

                switch (dtfelItem.TypeEnum)
                {
                    case DocTypeFieldExternalLookupItem.LookupType.Field:

                        // Get the display name of this lookup item
                        var dtf = dtfelItem.UpToDocTypeFieldByDocTypeFieldId;

                        // Get the value of this lookup item
                        if (forDisplayOnly)
                        {
                            val = LocalizedResources.SR_FieldColon + dtf.Name;
                        }
                        else
                        {
                            if (fieldsAndValues.ContainsKey(dtf.Id.Value))
                                val = fieldsAndValues[dtf.Id.Value];
                        }
                        break;
                    case DocTypeFieldExternalLookupItem.LookupType.Static:
                        // Get the value of this lookup item
                        val = dtfelItem.StaticValue;
                        break;
                    case DocTypeFieldExternalLookupItem.LookupType.Group:
                        continue;
                }

                // Bug Fix D00000038675 - Null value returned from managed code function
                // throws an exception from PerformLookupWithFieldValues
                if (val == null) val = "";
                // Backslash, single quote and percent are each escaped with a backslash, in that
                // order, so the backslashes added for quotes are not doubled again: O'Neil becomes
                // O\'Neil and 5% becomes 5\%.
                var valEscaped = val.Replace(@"\", @"\\").Replace("'", @"\'").Replace("%", @"\%");

                // The wildcard percent signs are added after escaping, so they stay wildcards: abc
                // becomes %abc%. The unescaped value gets them too, for the match dictionary.
                if (dtfelItem.OperatorEnum == DocTypeFieldExternalLookupItem.OperatorType.LIKE)
                {
                    val = "%" + val + "%";
                    valEscaped = "%" + valEscaped + "%";
                }

                if (forDisplayOnly)
                {
                    val = "{" + val + "}";
                }

                // Build Value and FieldName Lists
                matchPropertyNamesAndValues.Add(dtfelItem.ExternalColumn, val);
                comparisonOperatorsByMatchPropertyName.Add(dtfelItem.ExternalColumn, dtfelItem.OperatorEnum.Value);

                var formattedField = dtfelItem.ExternalColumn;

                if (cnt == 0)
                {
                    whereClause.Append(" WHERE ");
                }
                else if (cnt > 0)
                {
                    whereClause.AppendFormat(" {0} ", dtfelItem.BooleanForQuery);
                }

                // Display text shows the braced, unescaped value, while the real query quotes the
                // escaped value.
                if (forDisplayOnly)
                    whereClause.AppendFormat("{0} {1} {2}", formattedField, dtfelItem.GetOperatorForQuickBooksOnlineQuery(), val);
                else
                    whereClause.AppendFormat("{0} {1} '{2}'", formattedField, dtfelItem.GetOperatorForQuickBooksOnlineQuery(), valEscaped);

                cnt++;
            }

            sb.Append(whereClause);
            // Paging always starts at the first record and is capped at MaxResults.
            sb.AppendFormat(" STARTPOSITION 1 MAXRESULTS {0}", maxResults.ToString("D0"));

            var queryString = sb.ToString();

            // Log query
            logMessage?.Append($" DataSource = {ExternalDataSourceName}, Query = {queryString}");

            return queryString;
        }

        #endregion
        #region Sage50Canada Methods

        /// <summary>
        /// Builds match entries for the group-0 inputs and return property names from the select
        /// items, and writes SELECT cols FROM table WHERE ... FETCH FIRST n ROWS ONLY for the log.
        /// </summary>
        public string CreateSage50CanadaIntegrationQuery(DataSourceSpecificSage50CanadaIntegration sage50CanadaIntegration, Dictionary<Guid, string> fieldsAndValues, List<Integration.Sage50Canada.Sage50CanadaProxy.LookupMatchEntry> matchProperties, List<string> returnPropertyNames, bool forDisplayOnly)
        {
            var dctSelItems = new DocTypeFieldExternalLookupSelectItemCollection();
            dctSelItems.LoadByDocTypeFieldExternalLookupId(Id.Value);
            foreach (DocTypeFieldExternalLookupSelectItem dctsi in dctSelItems)
            {
                returnPropertyNames.Add(dctsi.ExternalValueColumn);
            }


            var integrationApp = new IntegrationApplication();
            integrationApp.LoadByPrimaryKey(sage50CanadaIntegration.IntegrationApplicationId);

            var sourceTable = string.Empty;
            // Only two resource type names map to fixed table names; any other name throws
            // NotSupportedException before the query is built.
            switch (sage50CanadaIntegration.ResourceTypeName)
            {
                case "PurchaseOrder":
                    sourceTable = "tPurOrdr";
                    break;
                case "SalesOrderLine":
                    sourceTable = "tSOLine";
                    break;
                default:
                    throw new NotSupportedException();
            }

            // Build the query
            var sb = new StringBuilder();

            var maxResults = dctSelItems[0].UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.MaxResults.Value;

            sb.Append("SELECT " + string.Join(", ", returnPropertyNames.ToArray()));
            sb.Append(" FROM " + sourceTable);

            var integrationConnectionSettings = new DocTypeFieldExternalLookupItemCollection();
            integrationConnectionSettings.LoadByDocTypeFieldExternalLookupAndGroup(Id.Value, 0);
            var whereClause = "";
            var cnt = 0;
            foreach (DocTypeFieldExternalLookupItem dtfelItem in integrationConnectionSettings)
            {
                // Field items record their source field id on the match entry, and static items
                // leave it null.
                Guid? docTypeFieldId = null;
                string val = "";

                switch (dtfelItem.TypeEnum)
                {
                    case DocTypeFieldExternalLookupItem.LookupType.Field:

                        // Get the display name of this lookup item
                        var dtf = dtfelItem.UpToDocTypeFieldByDocTypeFieldId;
                        docTypeFieldId = dtf.Id.Value;

                        // Get the value of this lookup item
                        if (forDisplayOnly)
                        {
                            val = LocalizedResources.SR_FieldColon + dtf.Name;
                        }
                        else
                        {
                            if (fieldsAndValues.ContainsKey(dtf.Id.Value))
                                val = fieldsAndValues[dtf.Id.Value];
                        }
                        break;
                    case DocTypeFieldExternalLookupItem.LookupType.Static:
                        // Get the value of this lookup item
                        val = dtfelItem.StaticValue;
                        break;
                    case DocTypeFieldExternalLookupItem.LookupType.Group:
                        continue;
                }

                // Bug Fix D00000038675 - Null value returned from managed code function
                // throws an exception from PerformLookupWithFieldValues
                if (val == null) val = "";

                if (forDisplayOnly)
                {
                    val = "{" + val + "}";
                }
                
                // Build Value and FieldName Lists
                matchProperties.Add(new Integration.Sage50Canada.Sage50CanadaProxy.LookupMatchEntry() { DocTypeFieldId = docTypeFieldId, ComparisonOperator = dtfelItem.OperatorEnum.Value, PropertyName = dtfelItem.ExternalColumn, PropertyValue = val });

                var formattedField = dtfelItem.ExternalColumn;

                if (cnt == 0)
                {
                    whereClause = whereClause + " WHERE ";
                }
                else if (cnt > 0)
                {
                    whereClause = whereClause + String.Format(" {0} ", dtfelItem.BooleanForQuery);
                }

                if (forDisplayOnly)
                    whereClause = whereClause + $"{formattedField} {dtfelItem.GetOperatorForSage50Query()} {val}";
                else
                    whereClause = whereClause + $"{formattedField} {dtfelItem.GetOperatorForSage50Query()} ?";

                cnt++;
            }

            sb.Append(whereClause);
            sb.AppendFormat(" FETCH FIRST {0} ROWS ONLY", maxResults.ToString("D0"));

            var queryString = sb.ToString();

            // Log query
            logMessage?.Append($" DataSource = {ExternalDataSourceName}, Query = {queryString}");

            return queryString;
        }

        #endregion
        #region Sage50 Methods

        /// <summary>
        /// Same construction as CreateSage50CanadaIntegrationQuery, except that the source is
        /// [company].[resource], taken from the integration application's company name setting,
        /// rather than a fixed table map.
        /// </summary>
        public string CreateSage50IntegrationQuery(DataSourceSpecificSage50Integration sage50Integration, Dictionary<Guid, string> fieldsAndValues, List<Integration.Sage50.Sage50Proxy.LookupMatchEntry> matchProperties, List<string> returnPropertyNames, bool forDisplayOnly)
        {
            var dctSelItems = new DocTypeFieldExternalLookupSelectItemCollection();
            dctSelItems.LoadByDocTypeFieldExternalLookupId(Id.Value);
            foreach (DocTypeFieldExternalLookupSelectItem dctsi in dctSelItems)
            {
                returnPropertyNames.Add(dctsi.ExternalValueColumn);
            }


            var integrationApp = new IntegrationApplication();
            integrationApp.LoadByPrimaryKey(sage50Integration.IntegrationApplicationId);
            var integrationCompany = IntegrationApplicationKeyValuePair.GetSettingByIntegrationApplicationAndKey(sage50Integration.IntegrationApplicationId, IntegrationApplication.Sage50.Key.CompanyName.ToString());

            // The company name setting must exist for the integration application, because
            // ValueString is read from it directly.
            var query = $"[{integrationCompany.ValueString}].[{sage50Integration.ResourceTypeName}]";

            // Build the query
            var sb = new StringBuilder();

            var maxResults = dctSelItems[0].UpToDocTypeFieldExternalLookupByDocTypeFieldExternalLookupId.MaxResults.Value;

            sb.Append("SELECT " + string.Join(", ", returnPropertyNames.ToArray()));
            sb.Append(" FROM " + query);

            var integrationConnectionSettings = new DocTypeFieldExternalLookupItemCollection();
            integrationConnectionSettings.LoadByDocTypeFieldExternalLookupAndGroup(Id.Value, 0);
            var whereClause = "";
            var cnt = 0;
            foreach (DocTypeFieldExternalLookupItem dtfelItem in integrationConnectionSettings)
            {
                Guid? docTypeFieldId = null;
                string val = "";

                switch (dtfelItem.TypeEnum)
                {
                    case DocTypeFieldExternalLookupItem.LookupType.Field:

                        // Get the display name of this lookup item
                        var dtf = dtfelItem.UpToDocTypeFieldByDocTypeFieldId;
                        docTypeFieldId = dtf.Id.Value;

                        // Get the value of this lookup item
                        if (forDisplayOnly)
                        {
                            val = LocalizedResources.SR_FieldColon + dtf.Name;
                        }
                        else
                        {
                            if (fieldsAndValues.ContainsKey(dtf.Id.Value))
                                val = fieldsAndValues[dtf.Id.Value];
                        }
                        break;
                    case DocTypeFieldExternalLookupItem.LookupType.Static:
                        // Get the value of this lookup item
                        val = dtfelItem.StaticValue;
                        break;
                    case DocTypeFieldExternalLookupItem.LookupType.Group:
                        continue;
                }

                // Bug Fix D00000038675 - Null value returned from managed code function
                // throws an exception from PerformLookupWithFieldValues
                if (val == null) val = "";

                if (forDisplayOnly)
                {
                    val = "{" + val + "}";
                }

                // Build Value and FieldName Lists
                matchProperties.Add(new Integration.Sage50.Sage50Proxy.LookupMatchEntry() { DocTypeFieldId = docTypeFieldId, ComparisonOperator = dtfelItem.OperatorEnum.Value, PropertyName = dtfelItem.ExternalColumn, PropertyValue = val });

                var formattedField = dtfelItem.ExternalColumn;

                if (cnt == 0)
                {
                    whereClause = whereClause + " WHERE ";
                }
                else if (cnt > 0)
                {
                    whereClause = whereClause + String.Format(" {0} ", dtfelItem.BooleanForQuery);
                }

                if (forDisplayOnly)
                    whereClause = whereClause + $"{formattedField} {dtfelItem.GetOperatorForSage50Query()} {val}";
                else
                    whereClause = whereClause + $"{formattedField} {dtfelItem.GetOperatorForSage50Query()} ?";

                cnt++;
            }

            sb.Append(whereClause);
            sb.AppendFormat(" FETCH FIRST {0} ROWS ONLY", maxResults.ToString("D0"));

            var queryString = sb.ToString();

            // Log query
            logMessage?.Append($" DataSource = {ExternalDataSourceName}, Query = {queryString}");

            return queryString;
        }

        #endregion

        #region ExecuteLookup Methods

        /// <summary>
        /// Executes the configured report and filters its rows in memory. Inputs with EQ or LIKE
        /// become report prompts and, together with line item inputs, equals and contains filters.
        /// Without line item inputs the result is one filtered array; with them, resultLineItems
        /// holds one filtered array per line row and the header result is null. Returns null with
        /// no line items when the data source type differs or no integration application is set.
        /// </summary>
        private ExpandoObject[] LoadFromWorkdayIntegration(Dictionary<Guid, string> fieldsAndValues, Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues, out List<String> selectFieldNames, out ExpandoObject[][] resultLineItems)
        {
            var dctsItems = new DocTypeFieldExternalLookupSelectItemCollection();
            dctsItems.LoadByDocTypeFieldExternalLookupId(Id.Value);
            var eds = this.UpToExternalDataSourceByExternalDataSourceId;

            ExpandoObject[] results = null;
            selectFieldNames = new List<string>();
            resultLineItems = null;
            if (eds.DataSourceTypeEnum == ExternalDataSourceType.WorkdayIntegration)
            {
                var workdayIntegration = this.DataSourceSpecificAsWorkdayIntegration;
                // Guid.Empty means no integration application was configured, so nothing is
                // fetched and null is returned.
                if (workdayIntegration.IntegrationApplicationId != Guid.Empty)
                {
                    var serviceType = (IntegrationApplication.Workday.ServiceType)workdayIntegration.ServiceType;
                    switch (serviceType)
                    {
                        // Only report lookups are implemented; the Service type throws, and
                        // PerformLookupWorkdayIntegration logs the exception.
                        case IntegrationApplication.Workday.ServiceType.Service:
                            throw new NotSupportedException();
                        case IntegrationApplication.Workday.ServiceType.Report:
                            {
                                var lookupFieldSelections = new DocTypeFieldExternalLookupCollection.LookupSelection<string>();
                                var lookupLineItemFieldSelections = new DocTypeFieldExternalLookupCollection.LookupSelection<LineItemsFieldValuesByRowIndex>();
                                var forDisplayOnly = false;
                                var reportId = Guid.Parse(workdayIntegration.Service);
                                var integrationApplicationId = workdayIntegration.IntegrationApplicationId;
                                // Service holds the report id as a Guid string. The query built
                                // next is used only for what it fills in: the select field names
                                // and the lookup selections.
                                var report = Integration.Workday.Workday.GetReportFromDatabaseById(integrationApplicationId, reportId);

                                // Create Query (also collects the select field names and the lookup selections)
                                CreateWorkdayIntegrationQuery(workdayIntegration, fieldsAndValues, lineItemFieldsAndValues, selectFieldNames, lookupFieldSelections, lookupLineItemFieldSelections, forDisplayOnly);

                                // Pass the "equals" and "like" header values to the report as prompts
                                var reportPrompts = new Dictionary<string, WorkdayFieldValue>();
                                {
                                    // Header inputs with EQ or LIKE become report prompts keyed by
                                    // column name, so two such inputs on one column make Add
                                    // throw; inputs with other operators are not passed to the
                                    // report.
                                    var names = lookupFieldSelections.lookupFieldNames;
                                    var vals = lookupFieldSelections.lookupFieldValues;
                                    var ops = lookupFieldSelections.comparisonOperators;
                                    for (int i = 0; i < names.Count; i++)
                                    {
                                        var fieldValue = WorkdayFieldValue.FromRawValue((string)vals[i], null);
                                        var op = ops[i];
                                        if (op == DocTypeFieldExternalLookupItem.OperatorType.EQ || op == DocTypeFieldExternalLookupItem.OperatorType.LIKE)
                                            reportPrompts.Add(names[i], fieldValue);
                                    }
                                }

                                // Execute the report
                                var reportOutput = ReportRest.ExecuteReport(workdayIntegration.IntegrationApplicationId, report, reportPrompts);

                                var equalsFilters = new List<KeyValuePair<string, WorkdayFieldValue>>();
                                var containsFilters = new List<KeyValuePair<string, WorkdayFieldValue>>();
                                var lineItemEqualsFilters = new List<List<KeyValuePair<string, WorkdayFieldValue>>>();
                                var lineItemContainsFilters = new List<List<KeyValuePair<string, WorkdayFieldValue>>>();

                                // Collect the filters for the header and the line item fields
                                foreach (var isLineItem in new[] { false, true })
                                {
                                    // Header inputs and then line item inputs are turned into
                                    // filters; only EQ and LIKE produce a filter, and other
                                    // operators are ignored.
                                    DocTypeFieldExternalLookupCollection.ILookupSelection selection = lookupFieldSelections;
                                    if (isLineItem)
                                        selection = lookupLineItemFieldSelections;

                                    var names = selection.lookupFieldNames;
                                    var vals = selection.lookupFieldValues;
                                    var ops = selection.comparisonOperators;

                                    for (int i = 0; i < names.Count; i++)
                                    {
                                        List<KeyValuePair<string, WorkdayFieldValue>> lineItemFilter = null;
                                        var filter = default(KeyValuePair<string, WorkdayFieldValue>);
                                        // A line item input becomes one filter per row, in row
                                        // index order, all under the same column name.
                                        if (isLineItem)
                                            lineItemFilter = ((LineItemsFieldValuesByRowIndex)vals[i]).GetAllValuesByRowIndex().OrderBy(x => x.Key)
                                                .Select(x => new KeyValuePair<string, WorkdayFieldValue>(names[i], WorkdayFieldValue.FromRawValue(x.Value, null))).ToList();
                                        else
                                            filter = new KeyValuePair<string, WorkdayFieldValue>(names[i], WorkdayFieldValue.FromRawValue((string)vals[i], null));

                                        switch (ops[i])
                                        {
                                            // Each line item input adds one real list to one of
                                            // the two line lists and an empty list to the other,
                                            // keeping the lists parallel; the empty ones are
                                            // dropped when rows are assembled.
                                            case DocTypeFieldExternalLookupItem.OperatorType.EQ:
                                                if (isLineItem)
                                                {
                                                    lineItemEqualsFilters.Add(lineItemFilter);
                                                    lineItemContainsFilters.Add(new List<KeyValuePair<string, WorkdayFieldValue>>());
                                                }
                                                else
                                                    equalsFilters.Add(filter);
                                                break;
                                            case DocTypeFieldExternalLookupItem.OperatorType.LIKE:
                                                if (isLineItem)
                                                {
                                                    lineItemEqualsFilters.Add(new List<KeyValuePair<string, WorkdayFieldValue>>());
                                                    lineItemContainsFilters.Add(lineItemFilter);
                                                }
                                                else
                                                    containsFilters.Add(filter);
                                                break;
                                        }
                                    }
                                }

                                // Filter the result
                                if (lookupLineItemFieldSelections.lookupFieldNames.Count == 0)
                                {
                                    // No line item inputs: the whole report output is filtered by
                                    // the header filters, with no row index.
                                    results = Integration.Workday.API.CustomReports.Util.FilterOutputDataForEqualsAndContainsOperators<ExpandoObject>(reportOutput.Data, equalsFilters, containsFilters, null);
                                    resultLineItems = null;
                                }
                                else
                                {
                                    // The number of line rows comes from the first line item
                                    // column the caller supplied, so that dictionary must not be
                                    // empty here.
                                    var lineItemRowCnt = lineItemFieldsAndValues.First().Value.Count;
                                    results = null;

                                    var filteredLineItems = new List<ExpandoObject[]>();
                                    for (int i = 0; i < lineItemRowCnt; i++)
                                    {
                                        // Combine the header filters with the line item filters of the current row
                                        var rowEqualsFilters = lineItemEqualsFilters.Where(x => x.Count > 0).Select(x => x[i]);
                                        var rowContainsFilters = lineItemContainsFilters.Where(x => x.Count > 0).Select(x => x[i]);

                                        var rowEqualsFiltersComplete = equalsFilters.Concat(rowEqualsFilters).ToList();
                                        var rowContainsFiltersComplete = containsFilters.Concat(rowContainsFilters).ToList();

                                        // The row index is passed along with that row's filters.
                                        var filterLineItem = Integration.Workday.API.CustomReports.Util.FilterOutputDataForEqualsAndContainsOperators<ExpandoObject>(reportOutput.Data, rowEqualsFiltersComplete, rowContainsFiltersComplete, i);

                                        filteredLineItems.Add(filterLineItem);
                                    }

                                    resultLineItems = filteredLineItems.ToArray();
                                }
                            }
                            break;
                    }
                }
            }

            return results;
        }
        /// <summary>
        /// Queries the configured resource over REST, using the EQ and LIKE header inputs as
        /// where-clause properties. Header resource types return the records as the header result.
        /// Line item resource types return a null header result and one single-record array per
        /// record, so every record becomes a line row. Returns null, with no line items, when the
        /// data source type differs or no integration application is set.
        /// </summary>
        private ExpandoObject[] LoadFromEpicorIntegration(Dictionary<Guid, string> fieldsAndValues, Dictionary<Guid, LineItemsFieldValuesByRowIndex> lineItemFieldsAndValues, out List<DocTypeFieldExternalLookupSelectItem> selectFieldNames, out ExpandoObject[][] resultLineItems)
        {
            var dctsItems = new DocTypeFieldExternalLookupSelectItemCollection();
            dctsItems.LoadByDocTypeFieldExternalLookupId(Id.Value);
            var eds = this.UpToExternalDataSourceByExternalDataSourceId;

            selectFieldNames = new List<DocTypeFieldExternalLookupSelectItem>();
            resultLineItems = null;
            if (eds.DataSourceTypeEnum != ExternalDataSourceType.Epicor)
                return null;

            ExpandoObject[] results = null;
            var epicorIntegration = this.DataSourceSpecificAsEpicorIntegration;
            if (epicorIntegration.IntegrationApplicationId == Guid.Empty)
                return null;

            var lookupFieldSelections = new DocTypeFieldExternalLookupCollection.LookupSelection<string>();
            var lookupLineItemFieldSelections = new DocTypeFieldExternalLookupCollection.LookupSelection<LineItemsFieldValuesByRowIndex>();
            var forDisplayOnly = false;
            var integrationApplicationId = epicorIntegration.IntegrationApplicationId;

            // Create Query (also collects the select items and the lookup selections)
            CreateEpicorIntegrationQuery(epicorIntegration, fieldsAndValues, lineItemFieldsAndValues, selectFieldNames, lookupFieldSelections, lookupLineItemFieldSelections, forDisplayOnly, out var isLineItemType);
            // Line item resource types need at least two select items, the row identifier first
            // and the line number second; when either is absent, a localized message naming the
            // resource type is thrown.
            if (isLineItemType)
            {
                if (selectFieldNames.Count < 1)
                    throw new Exception(string.Format(LocalizedResources.exception_integrations_Epicor_LineItemSysRowIDFieldNotSetFormat,
                        epicorIntegration.ResourceTypeName));
                if (selectFieldNames.Count < 2)
                    throw new Exception(string.Format(LocalizedResources.exception_integrations_Epicor_LineItemLineNumberFieldNotSetFormat,
                        epicorIntegration.ResourceTypeName));
            }

            // The "equals" and "like" header values form the where clause of the lookup
            var whereClauseProperties = new Dictionary<string, string>();
            {
                // Header inputs with EQ or LIKE become the where-clause properties, keyed by
                // column name, so a repeated column makes Add throw.
                var names = lookupFieldSelections.lookupFieldNames;
                var vals = lookupFieldSelections.lookupFieldValues;
                var ops = lookupFieldSelections.comparisonOperators;
                for (int i = 0; i < names.Count; i++)
                {
                    var keyPairVal = new KeyValuePair<string, string>(names[i], (string)vals[i]);
                    var op = ops[i];
                    if (op == DocTypeFieldExternalLookupItem.OperatorType.EQ || op == DocTypeFieldExternalLookupItem.OperatorType.LIKE)
                        whereClauseProperties.Add(keyPairVal.Key, keyPairVal.Value);
                }
            }

            var epicorSettings = new IntegrationApplication.Epicor.SettingsReadOnly(integrationApplicationId);
            var restClient = RestClient.Create(epicorSettings);
            var lookupResults = restClient.PerformLookup(epicorIntegration.ResourceTypeName, whereClauseProperties, 0);

            var equalsFilters = new List<KeyValuePair<string, string>>();
            var lineItemEqualsFilters = new List<List<KeyValuePair<string, string>>>();
            var lineItemContainsFilters = new List<List<KeyValuePair<string, string>>>();

            // Only the "equals" comparison operator is supported here
            foreach (var isLineItem in new[] { false, true })
            {
                DocTypeFieldExternalLookupCollection.ILookupSelection selection = lookupFieldSelections;
                if (isLineItem)
                    selection = lookupLineItemFieldSelections;

                var names = selection.lookupFieldNames;
                var vals = selection.lookupFieldValues;
                var ops = selection.comparisonOperators;

                for (int i = 0; i < names.Count; i++)
                {
                    List<KeyValuePair<string, string>> lineItemFilter = null;
                    var filter = default(KeyValuePair<string, string>);
                    if (isLineItem)
                        lineItemFilter = ((LineItemsFieldValuesByRowIndex)vals[i]).GetAllValuesByRowIndex().OrderBy(x => x.Key)
                            .Select(x => new KeyValuePair<string, string>(names[i], x.Value)).ToList();
                    else
                        filter = new KeyValuePair<string, string>(names[i], (string)vals[i]);

                    // Every header and line item input must use EQ; any other operator, LIKE
                    // included, throws NotSupportedException here, after the REST call has already
                    // run.
                    if (ops[i] != DocTypeFieldExternalLookupItem.OperatorType.EQ)
                        throw new NotSupportedException(string.Format("The comparison operator {0} has not been implemented.", ops[i]));

                    if (isLineItem)
                    {
                        lineItemEqualsFilters.Add(lineItemFilter);
                        lineItemContainsFilters.Add(new List<KeyValuePair<string, string>>());
                    }
                    else
                        equalsFilters.Add(filter);
                }
            }

            // Wrapping each record in its own array makes every returned record a separate line
            // row in PerformLookupEpicorIntegration.
            if (isLineItemType)
            {
                results = null;
                resultLineItems = lookupResults.Select(x => new[] { x }).ToArray();
            }
            else
            {
                results = lookupResults;
                resultLineItems = null;
            }

            return results;
        }
        #endregion

        #region Hierarchical

        /// <summary>
        /// Lazily loads this lookup's lookup items on first read, on the same connection name, and
        /// registers the collection for the post-save pass so that new items receive this lookup's
        /// id. For an entity without an Id, the collection stays empty and unfiltered. Assigning
        /// null drops the cached collection, and any other value throws.
        /// </summary>
        [XmlIgnore]
        public DocTypeFieldExternalLookupItemCollection DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId
        {
            get
            {
                if (this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId == null)
                {
                    this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId = new DocTypeFieldExternalLookupItemCollection();
                    this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId", this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId);

                    // The foreign key hookup gives items added to the collection later this
                    // lookup's id.
                    if (this.Id.HasValue)
                    {
                        this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId.Query.Where(this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId.Query.DocTypeFieldExternalLookupId == this.Id);
                        this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId.Query.Load();

                        // Auto-hookup Foreign Keys
                        this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId.fks.Add("DocTypeFieldExternalLookupId", this.Id);
                    }
                }

                return this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if (this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId != null)
                {
                    this.RemovePostSave("DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId");
                    this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId = null;
                    this.OnPropertyChanged("DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId");
                }
            }
        }

        /// <summary>
        /// Same lazy pattern for the select items, which define the output columns and destination
        /// fields.
        /// </summary>
        [XmlIgnore]
        public DocTypeFieldExternalLookupSelectItemCollection DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId
        {
            get
            {
                if (this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId == null)
                {
                    this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId = new DocTypeFieldExternalLookupSelectItemCollection();
                    this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId", this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId);

                    if (this.Id.HasValue)
                    {
                        this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId.Query.Where(this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId.Query.DocTypeFieldExternalLookupId == this.Id);
                        this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId.Query.Load();

                        // Auto-hookup Foreign Keys
                        this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId.fks.Add("DocTypeFieldExternalLookupId", this.Id);
                    }
                }

                return this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if (this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId != null)
                {
                    this.RemovePostSave("DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId");
                    this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId = null;
                    this.OnPropertyChanged("DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId");
                }
            }
        }

        /// <summary>
        /// Same lazy pattern for the workflow actions that reference this lookup.
        /// </summary>
        [XmlIgnore]
        public WorkflowActionCollection WorkflowActionCollectionByDocTypeFieldExternalLookupId
        {
            get
            {
                if (this._WorkflowActionCollectionByDocTypeFieldExternalLookupId == null)
                {
                    this._WorkflowActionCollectionByDocTypeFieldExternalLookupId = new WorkflowActionCollection();
                    this._WorkflowActionCollectionByDocTypeFieldExternalLookupId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPostSave("WorkflowActionCollectionByDocTypeFieldExternalLookupId", this._WorkflowActionCollectionByDocTypeFieldExternalLookupId);

                    if (this.Id.HasValue)
                    {
                        this._WorkflowActionCollectionByDocTypeFieldExternalLookupId.Query.Where(this._WorkflowActionCollectionByDocTypeFieldExternalLookupId.Query.DocTypeFieldExternalLookupId == this.Id);
                        this._WorkflowActionCollectionByDocTypeFieldExternalLookupId.Query.Load();

                        // Auto-hookup Foreign Keys
                        this._WorkflowActionCollectionByDocTypeFieldExternalLookupId.fks.Add("DocTypeFieldExternalLookupId", this.Id);
                    }
                }

                return this._WorkflowActionCollectionByDocTypeFieldExternalLookupId;
            }

            set
            {
                if (value != null) throw new Exception("'value' Must be null");

                if (this._WorkflowActionCollectionByDocTypeFieldExternalLookupId != null)
                {
                    this.RemovePostSave("WorkflowActionCollectionByDocTypeFieldExternalLookupId");
                    this._WorkflowActionCollectionByDocTypeFieldExternalLookupId = null;
                    this.OnPropertyChanged("WorkflowActionCollectionByDocTypeFieldExternalLookupId");
                }
            }
        }

        /// <summary>
        /// Loads the parent document type on first read when DocTypeId is set, and registers it for
        /// the pre-save pass. Setting it copies the parent's Id into DocTypeId, or clears both on
        /// null, and raises PropertyChanged only when the reference actually changes.
        /// </summary>
        [XmlIgnore]
        public DocType UpToDocTypeByDocTypeId
        {
            get
            {
                if (this._UpToDocTypeByDocTypeId == null && this.DocTypeId.HasValue)
                {
                    this._UpToDocTypeByDocTypeId = new DocType();
                    this._UpToDocTypeByDocTypeId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
                    this._UpToDocTypeByDocTypeId.Query.Where(this._UpToDocTypeByDocTypeId.Query.Id == this.DocTypeId);
                    this._UpToDocTypeByDocTypeId.Query.Load();
                }

                return this._UpToDocTypeByDocTypeId;
            }

            set
            {
                this.RemovePreSave("UpToDocTypeByDocTypeId");

                bool changed = !object.ReferenceEquals(this._UpToDocTypeByDocTypeId, value);

                if (value == null)
                {
                    this.DocTypeId = null;
                    this._UpToDocTypeByDocTypeId = null;
                }
                else
                {
                    this.DocTypeId = value.Id;
                    this._UpToDocTypeByDocTypeId = value;
                    this.SetPreSave("UpToDocTypeByDocTypeId", this._UpToDocTypeByDocTypeId);
                }

                if (changed)
                {
                    this.OnPropertyChanged("UpToDocTypeByDocTypeId");
                }
            }
        }

        /// <summary>
        /// Same pattern for the external data source; PerformLookup and the LoadFrom methods read
        /// the data source through this property.
        /// </summary>
        [XmlIgnore]
        public ExternalDataSource UpToExternalDataSourceByExternalDataSourceId
        {
            get
            {
                if (this._UpToExternalDataSourceByExternalDataSourceId == null && this.ExternalDataSourceId.HasValue)
                {
                    this._UpToExternalDataSourceByExternalDataSourceId = new ExternalDataSource();
                    this._UpToExternalDataSourceByExternalDataSourceId.es.Connection.Name = this.es.Connection.Name;
                    this.SetPreSave("UpToExternalDataSourceByExternalDataSourceId", this._UpToExternalDataSourceByExternalDataSourceId);
                    this._UpToExternalDataSourceByExternalDataSourceId.Query.Where(this._UpToExternalDataSourceByExternalDataSourceId.Query.Id == this.ExternalDataSourceId);
                    this._UpToExternalDataSourceByExternalDataSourceId.Query.Load();
                }

                return this._UpToExternalDataSourceByExternalDataSourceId;
            }

            set
            {
                this.RemovePreSave("UpToExternalDataSourceByExternalDataSourceId");

                bool changed = !object.ReferenceEquals(this._UpToExternalDataSourceByExternalDataSourceId, value);

                if (value == null)
                {
                    this.ExternalDataSourceId = null;
                    this._UpToExternalDataSourceByExternalDataSourceId = null;
                }
                else
                {
                    this.ExternalDataSourceId = value.Id;
                    this._UpToExternalDataSourceByExternalDataSourceId = value;
                    this.SetPreSave("UpToExternalDataSourceByExternalDataSourceId", this._UpToExternalDataSourceByExternalDataSourceId);
                }

                if (changed)
                {
                    this.OnPropertyChanged("UpToExternalDataSourceByExternalDataSourceId");
                }
            }
        }

        /// <summary>
        /// Exposes the three child collections as bindable properties, each with a prototype item
        /// describing its element type.
        /// </summary>
        protected override List<esPropertyDescriptor> GetHierarchicalProperties()
        {
            var props = new List<esPropertyDescriptor>();

            props.Add(new esPropertyDescriptor(this, "DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId", typeof(DocTypeFieldExternalLookupItemCollection), new DocTypeFieldExternalLookupItem()));
            props.Add(new esPropertyDescriptor(this, "DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId", typeof(DocTypeFieldExternalLookupSelectItemCollection), new DocTypeFieldExternalLookupSelectItem()));
            props.Add(new esPropertyDescriptor(this, "WorkflowActionCollectionByDocTypeFieldExternalLookupId", typeof(WorkflowActionCollection), new WorkflowAction()));

            return props;
        }

        /// <summary>
        /// Used internally for retrieving AutoIncrementing keys
        /// during hierarchical PreSave.
        /// </summary>
        protected override void ApplyPreSaveKeys()
        {
            // After the parent entities are saved, copies their Ids into the foreign key columns
            // so that keys generated for new parents are picked up; this is skipped for a deleted
            // entity.
            if (!this.es.IsDeleted && this._UpToDocTypeByDocTypeId != null)
            {
                this.DocTypeId = this._UpToDocTypeByDocTypeId.Id;
            }
            if (!this.es.IsDeleted && this._UpToExternalDataSourceByExternalDataSourceId != null)
            {
                this.ExternalDataSourceId = this._UpToExternalDataSourceByExternalDataSourceId.Id;
            }
        }

        /// <summary>
        /// Used internally for retrieving AutoIncrementing keys
        /// during hierarchical PostSave.
        /// </summary>
        protected override void ApplyPostSaveKeys()
        {
            // After this entity is saved, gives its Id to newly added children in each loaded
            // collection; collections that were never read are skipped.
            if (this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId != null)
            {
                foreach (DocTypeFieldExternalLookupItem obj in this._DocTypeFieldExternalLookupItemCollectionByDocTypeFieldExternalLookupId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.DocTypeFieldExternalLookupId = this.Id;
                    }
                }
            }
            if (this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId != null)
            {
                foreach (DocTypeFieldExternalLookupSelectItem obj in this._DocTypeFieldExternalLookupSelectItemCollectionByDocTypeFieldExternalLookupId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.DocTypeFieldExternalLookupId = this.Id;
                    }
                }
            }
            if (this._WorkflowActionCollectionByDocTypeFieldExternalLookupId != null)
            {
                foreach (WorkflowAction obj in this._WorkflowActionCollectionByDocTypeFieldExternalLookupId)
                {
                    if (obj.es.IsAdded)
                    {
                        obj.DocTypeFieldExternalLookupId = this.Id;
                    }
                }
            }
        }

        /// <summary>
        /// Used internally for retrieving AutoIncrementing keys
        /// during hierarchical PostOneToOneSave.
        /// </summary>
        protected override void ApplyPostOneSaveKeys()
        {
        }

        #endregion

        #region Query Logic

        /// <summary>
        /// EntitySpaces metadata describing this entity's table and columns.
        /// </summary>
        protected override IMetadata Meta
        {
            get { return DocTypeFieldExternalLookupMetadata.Meta(); }
        }

        /// <summary>
        /// Returns the same query object as Query, creating and initializing it only once.
        /// </summary>
        protected override esDocTypeFieldExternalLookupQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new DocTypeFieldExternalLookupQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        [Browsable(false)]
        public DocTypeFieldExternalLookupQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocTypeFieldExternalLookupQuery();
                    this.InitQuery(this.query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// The next Query access builds a new query, discarding any conditions set on the old one.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the stored query with the given one, initializes it for this entity and returns
        /// the result of loading it.
        /// </summary>
        public bool Load(DocTypeFieldExternalLookupQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion

        #region DataSourceSpecific classes

        /// <summary>
        /// Typed view of the DataSourceSpecific XML for an ExternalDataSourceType.Epicor source,
        /// holding the integration application id and the resource type name. The constructor
        /// parses the owner's column, and SaveToColumn writes the current properties back as XML,
        /// which reaches the database only when the owner entity is saved.
        /// </summary>
        public class DataSourceSpecificEpicorIntegration
        {
            private const string sXmlKeyIntegrationApplicationId = "IntegrationApplicationId";
            private const string sXmlKeyResourceTypeName = "ResourceTypeName";

            private DocTypeFieldExternalLookup _docTypeFieldExternalLookup;

            public DataSourceSpecificEpicorIntegration(DocTypeFieldExternalLookup docTypeFieldExternalLookup)
            {
                _docTypeFieldExternalLookup = docTypeFieldExternalLookup;
                Init(_docTypeFieldExternalLookup.DataSourceSpecific);
            }

            private void Init(string dataSourceSpecificXml)
            {
                // An empty column, or XML with a different root, leaves IntegrationApplicationId
                // at Guid.Empty and ResourceTypeName null; LoadFromEpicorIntegration treats
                // Guid.Empty as not configured.
                if (string.IsNullOrEmpty(dataSourceSpecificXml))
                    return;

                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(dataSourceSpecificXml);
                var root = xmlDoc.DocumentElement;
                if (root.Name != sXmlSectionEpicor)
                    return;

                // Both child elements must be present, since a missing element gives a null node
                // and reading InnerText then throws; the id must also be a valid Guid.
                IntegrationApplicationId = Guid.Parse(root[sXmlKeyIntegrationApplicationId].InnerText);
                ResourceTypeName = root[sXmlKeyResourceTypeName].InnerText;
            }

            public void SaveToColumn()
            {
                _docTypeFieldExternalLookup.DataSourceSpecific = GetXml();
            }

            /// <summary>
            /// Produces the root element with one child per property, in the form
            /// &lt;Epicor&gt;&lt;IntegrationApplicationId&gt;id&lt;/IntegrationApplicationId&gt;&lt;ResourceTypeName&gt;name&lt;/ResourceTypeName&gt;&lt;/Epicor&gt;.
            /// </summary>
            private string GetXml()
            {
                var xmlDoc = new XmlDocument();
                XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionEpicor, "");
                xmlDoc.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyIntegrationApplicationId, "");
                node.InnerText = IntegrationApplicationId.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyResourceTypeName, "");
                node.InnerText = ResourceTypeName;
                xmlDoc.DocumentElement.AppendChild(node);

                return xmlDoc.OuterXml;
            }

            public Guid IntegrationApplicationId { get; set; }
            public string ResourceTypeName { get; set; }
        }

        /// <summary>
        /// Settings wrapper for an ExternalDataSourceType.QuickBooksOnlineIntegration source, with
        /// the same two properties, parsing rules and XML layout under its own root element.
        /// </summary>
        public class DataSourceSpecificQuickBooksOnlineIntegration
        {
            private const string sXmlKeyIntegrationApplicationId = "IntegrationApplicationId";
            private const string sXmlKeyResourceTypeName = "ResourceTypeName";

            private DocTypeFieldExternalLookup _docTypeFieldExternalLookup;

            public DataSourceSpecificQuickBooksOnlineIntegration(DocTypeFieldExternalLookup docTypeFieldExternalLookup)
            {
                _docTypeFieldExternalLookup = docTypeFieldExternalLookup;
                Init(_docTypeFieldExternalLookup.DataSourceSpecific);
            }

            private void Init(string dataSourceSpecificXml)
            {
                if (string.IsNullOrEmpty(dataSourceSpecificXml))
                    return;

                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(dataSourceSpecificXml);
                var root = xmlDoc.DocumentElement;
                if (root.Name != sXmlSectionQuickBooksOnline)
                    return;

                IntegrationApplicationId = Guid.Parse(root[sXmlKeyIntegrationApplicationId].InnerText);
                ResourceTypeName = root[sXmlKeyResourceTypeName].InnerText;
            }

            public void SaveToColumn()
            {
                _docTypeFieldExternalLookup.DataSourceSpecific = GetXml();
            }

            private string GetXml()
            {
                var xmlDoc = new XmlDocument();
                XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionQuickBooksOnline, "");
                xmlDoc.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyIntegrationApplicationId, "");
                node.InnerText = IntegrationApplicationId.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyResourceTypeName, "");
                node.InnerText = ResourceTypeName;
                xmlDoc.DocumentElement.AppendChild(node);

                return xmlDoc.OuterXml;
            }

            public Guid IntegrationApplicationId { get; set; }
            public string ResourceTypeName { get; set; }
        }

        /// <summary>
        /// Settings wrapper for an ExternalDataSourceType.Sage50CanadaIntegration source, with the
        /// same two properties and the same parse and save steps as the other two-property
        /// wrappers.
        /// </summary>
        public class DataSourceSpecificSage50CanadaIntegration
        {
            private const string sXmlKeyIntegrationApplicationId = "IntegrationApplicationId";
            private const string sXmlKeyResourceTypeName = "ResourceTypeName";

            private DocTypeFieldExternalLookup _docTypeFieldExternalLookup;

            public DataSourceSpecificSage50CanadaIntegration(DocTypeFieldExternalLookup docTypeFieldExternalLookup)
            {
                _docTypeFieldExternalLookup = docTypeFieldExternalLookup;
                Init(_docTypeFieldExternalLookup.DataSourceSpecific);
            }

            private void Init(string dataSourceSpecificXml)
            {
                if (string.IsNullOrEmpty(dataSourceSpecificXml))
                    return;

                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(dataSourceSpecificXml);
                var root = xmlDoc.DocumentElement;
                if (root.Name != sXmlSectionSage50)
                    return;

                IntegrationApplicationId = Guid.Parse(root[sXmlKeyIntegrationApplicationId].InnerText);
                ResourceTypeName = root[sXmlKeyResourceTypeName].InnerText;
            }

            public void SaveToColumn()
            {
                _docTypeFieldExternalLookup.DataSourceSpecific = GetXml();
            }

            private string GetXml()
            {
                var xmlDoc = new XmlDocument();
                XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionSage50, "");
                xmlDoc.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyIntegrationApplicationId, "");
                node.InnerText = IntegrationApplicationId.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyResourceTypeName, "");
                node.InnerText = ResourceTypeName;
                xmlDoc.DocumentElement.AppendChild(node);

                return xmlDoc.OuterXml;
            }

            public Guid IntegrationApplicationId { get; set; }
            public string ResourceTypeName { get; set; }
        }

        /// <summary>
        /// Settings wrapper for an ExternalDataSourceType.Sage50Integration source, with the same
        /// two properties, parsing rules and XML layout.
        /// </summary>
        public class DataSourceSpecificSage50Integration
        {
            private const string sXmlKeyIntegrationApplicationId = "IntegrationApplicationId";
            private const string sXmlKeyResourceTypeName = "ResourceTypeName";

            private DocTypeFieldExternalLookup _docTypeFieldExternalLookup;

            public DataSourceSpecificSage50Integration(DocTypeFieldExternalLookup docTypeFieldExternalLookup)
            {
                _docTypeFieldExternalLookup = docTypeFieldExternalLookup;
                Init(_docTypeFieldExternalLookup.DataSourceSpecific);
            }

            private void Init(string dataSourceSpecificXml)
            {
                if (string.IsNullOrEmpty(dataSourceSpecificXml))
                    return;

                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(dataSourceSpecificXml);
                var root = xmlDoc.DocumentElement;
                if (root.Name != sXmlSectionSage50)
                    return;

                IntegrationApplicationId = Guid.Parse(root[sXmlKeyIntegrationApplicationId].InnerText);
                ResourceTypeName = root[sXmlKeyResourceTypeName].InnerText;
            }

            public void SaveToColumn()
            {
                _docTypeFieldExternalLookup.DataSourceSpecific = GetXml();
            }

            private string GetXml()
            {
                var xmlDoc = new XmlDocument();
                XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionSage50, "");
                xmlDoc.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyIntegrationApplicationId, "");
                node.InnerText = IntegrationApplicationId.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyResourceTypeName, "");
                node.InnerText = ResourceTypeName;
                xmlDoc.DocumentElement.AppendChild(node);

                return xmlDoc.OuterXml;
            }

            public Guid IntegrationApplicationId { get; set; }
            public string ResourceTypeName { get; set; }
        }

        /// <summary>
        /// Settings wrapper for an ExternalDataSourceType.QuickBooksDesktopIntegration source, with
        /// the same two properties, parsing rules and XML layout under its own root element.
        /// </summary>
        public class DataSourceSpecificQuickBooksDesktopIntegration
        {
            private const string sXmlKeyIntegrationApplicationId = "IntegrationApplicationId";
            private const string sXmlKeyResourceTypeName = "ResourceTypeName";

            private DocTypeFieldExternalLookup _docTypeFieldExternalLookup;

            public DataSourceSpecificQuickBooksDesktopIntegration(DocTypeFieldExternalLookup docTypeFieldExternalLookup)
            {
                _docTypeFieldExternalLookup = docTypeFieldExternalLookup;
                Init(_docTypeFieldExternalLookup.DataSourceSpecific);
            }

            private void Init(string dataSourceSpecificXml)
            {
                if (string.IsNullOrEmpty(dataSourceSpecificXml))
                    return;

                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(dataSourceSpecificXml);
                var root = xmlDoc.DocumentElement;
                if (root.Name != sXmlSectionQuickBooksDesktop)
                    return;

                IntegrationApplicationId = Guid.Parse(root[sXmlKeyIntegrationApplicationId].InnerText);
                ResourceTypeName = root[sXmlKeyResourceTypeName].InnerText;
            }

            public void SaveToColumn()
            {
                _docTypeFieldExternalLookup.DataSourceSpecific = GetXml();
            }

            private string GetXml()
            {
                var xmlDoc = new XmlDocument();
                XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionQuickBooksDesktop, "");
                xmlDoc.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyIntegrationApplicationId, "");
                node.InnerText = IntegrationApplicationId.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyResourceTypeName, "");
                node.InnerText = ResourceTypeName;
                xmlDoc.DocumentElement.AppendChild(node);

                return xmlDoc.OuterXml;
            }

            public Guid IntegrationApplicationId { get; set; }
            public string ResourceTypeName { get; set; }
        }

        /// <summary>
        /// Settings wrapper for an ExternalDataSourceType.WorkdayIntegration source with four
        /// properties: the integration application id, the service type as an integer cast to
        /// IntegrationApplication.Workday.ServiceType, the service (a report id as a Guid string
        /// for reports), and the service operation.
        /// </summary>
        public class DataSourceSpecificWorkdayIntegration
        {
            private const string sXmlKeyIntegrationApplicationId = "IntegrationApplicationId";
            private const string sXmlKeyServiceType = "ServiceType";
            private const string sXmlKeyService = "Service";
            private const string sXmlKeyServiceOperation = "ServiceOperation";

            private DocTypeFieldExternalLookup _docTypeFieldExternalLookup;

            public DataSourceSpecificWorkdayIntegration(DocTypeFieldExternalLookup docTypeFieldExternalLookup)
            {
                _docTypeFieldExternalLookup = docTypeFieldExternalLookup;
                Init(_docTypeFieldExternalLookup.DataSourceSpecific);
            }

            private void Init(string dataSourceSpecificXml)
            {
                if (string.IsNullOrEmpty(dataSourceSpecificXml))
                    return;

                var xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(dataSourceSpecificXml);
                var root = xmlDoc.DocumentElement;
                if (root.Name != sXmlSectionWorkday)
                    return;

                IntegrationApplicationId = Guid.Parse(root[sXmlKeyIntegrationApplicationId].InnerText);
                // All four child elements are required on read, and ServiceType must parse as an
                // integer.
                ServiceType = Convert.ToInt32(root[sXmlKeyServiceType].InnerText);
                Service = root[sXmlKeyService].InnerText;
                ServiceOperation = root[sXmlKeyServiceOperation].InnerText;
            }

            public void SaveToColumn()
            {
                _docTypeFieldExternalLookup.DataSourceSpecific = GetXml();
            }

            private string GetXml()
            {
                var xmlDoc = new XmlDocument();
                XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlSectionWorkday, "");
                xmlDoc.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyIntegrationApplicationId, "");
                node.InnerText = IntegrationApplicationId.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyServiceType, "");
                node.InnerText = ServiceType.ToString();
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyService, "");
                node.InnerText = Service;
                xmlDoc.DocumentElement.AppendChild(node);

                node = xmlDoc.CreateNode(XmlNodeType.Element, sXmlKeyServiceOperation, "");
                node.InnerText = ServiceOperation;
                xmlDoc.DocumentElement.AppendChild(node);

                return xmlDoc.OuterXml;
            }

            public Guid IntegrationApplicationId { get; set; }
            public int ServiceType { get; set; }
            public string Service { get; set; }
            public string ServiceOperation { get; set; }
        }

        #endregion
    }
}
