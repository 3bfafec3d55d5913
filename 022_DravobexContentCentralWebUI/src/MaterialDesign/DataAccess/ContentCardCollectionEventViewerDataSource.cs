/*
 * Serves the event viewer grid: it turns the current user's log entries into content cards, using
 * filter and sort state saved in the session. The constructor runs InitMetadata, which reads that
 * state, derives the selected action from the action filter, and builds the display columns for
 * that action. It then records which columns can be filtered or sorted and with which operators.
 * GetTotalFiles and GetContentCardsByPage both use GetFilterDateFilters and BuildQuery, so the
 * count and the pages come from the same filters; only the page method adds ordering. ApplyFilter
 * and ApplySort hand new choices to EventViewerPresenter and do not touch this instance's fields.
 */
using Dravobex.ASPNET.Controls.MaterialDesign.Base;
using Dravobex.ASPNET.Controls.MaterialDesign.Components;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.GridColumn;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Controls;
using static Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.FilterPresenter;
using static Dravobex.ContentCentral.WebUI.MaterialDesign.Controls.SortPresenter;
using Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess.Base;
using Dravobex.ContentCentral.WebUI.MaterialDesign.Utility;
using Dravobex.ContentCentral.WebUI.Model.Utility;
using Dravobex.ContentCentral.WebUI.Properties;
using Dravobex.ContentCentral.WebUI.Users;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dravobex.ContentCentral.WebUI.MaterialDesign.DataAccess
{
    /// <summary>
    /// All filter, sort and column state is fixed once, in the constructor. A changed filter or
    /// sort only takes effect in an instance built after the new values are in the session.
    /// </summary>
    public class ContentCardCollectionEventViewerDataSource : LocalContentCardCollectionDataSource, IFilterableDataSource, ISortableDataSource
    {
        #region Member Variables
        /// <summary>
        /// Holds exactly two entries, the Action and CreatedUtc columns, taken from the display
        /// fields by SetupFilterableFieldsAndRestrictions.
        /// </summary>
        private ColumnInfoCollection _fieldsForFilteringOrSorting;
        /// <summary>
        /// Never null after construction. When the session has no sort, ColumnInfoKey is empty and
        /// Descending is true, which GetContentCardsByPage treats as newest CreatedUtc first.
        /// </summary>
        private SortPresenter.DataOrder _sortOrder;
        /// <summary>
        /// Either the filters from the session or a single "Action equals Login" filter.
        /// GetFilterDateFilters reads the CreatedUtc entries from here on every query.
        /// </summary>
        private ColumnFilters2 _filters;
        /// <summary>
        /// Keyed by column key. It holds one entry for Action and one for CreatedUtc, each listing
        /// the operators the filter UI may offer.
        /// </summary>
        private Dictionary<string, FilterRestrictions> _filterRestrictions;
        /// <summary>
        /// Holds an ActionType name as text, such as "All" or "Login". It decides both the
        /// displayed columns and the Action condition in BuildQuery.
        /// </summary>
        private string _action; // Current action
        /// <summary>
        /// Column keys compared against ColumnFilter2.ColumnKey,
        /// SortPresenter.DataOrder.ColumnInfoKey and ColumnInfo.Key.
        /// </summary>
        private const string ColumnKeyAction = "dtf_Action";
        private const string ColumnKeyCreatedUtc = "dtf_CreatedUtc";
        private const string ColumnKeyUser = "dtf_UserId";
        /// <summary>
        /// Cached so that GetLogEntryFieldValueByField can find LogEntry properties by column name
        /// through reflection.
        /// </summary>
        private readonly Type _logEntryType = typeof(LogEntry);
        #endregion
        #region Constructor
        /// <summary>
        /// Instantiates this event viewer data source.
        /// </summary>
        /// <param name="page">The parent, consuming page.</param>
        /// <param name="currentUser">The current user.</param>
        /// <param name="sessionState">The current Http Session State.</param>
        public ContentCardCollectionEventViewerDataSource(Page page, User currentUser, HttpSessionState sessionState) : base(page, currentUser, sessionState, null)
        {
            // This must run in the constructor: the Filters, SortOrder and
            // FieldsForFilteringOrSorting properties and both query methods read fields that
            // InitMetadata fills.
            InitMetadata();
        }
        #endregion
        #region IFilterableDataSource Implementation
        /// <summary>
        /// The filters that should be applied.
        /// </summary>
        public ColumnFilters2 Filters
        {
            get { return _filters; }
        }
        /// <summary>
        /// The valid operators and value choices available for each filterable field.
        /// </summary>
        public Dictionary<string, FilterRestrictions> FilterRestrictions
        {
            get { return _filterRestrictions; }
        }
        /// <summary>
        /// Indicates if a filter is applied or not.
        /// </summary>
        public bool IsFilterApplied
        {
            // A collection with zero entries counts as not filtered, the same as null.
            get { return Filters != null && Filters.Count >= 1; }
        }
        #endregion
        #region ISortableDataSource Implementation
        /// <summary>
        /// The sort order that should be applied.
        /// </summary>
        public SortPresenter.DataOrder SortOrder
        {
            get { return _sortOrder; }
        }
        /// <summary>
        /// The fields that may be applied a filter or sort.
        /// </summary>
        public ColumnInfoCollection FieldsForFilteringOrSorting
        {
            get { return _fieldsForFilteringOrSorting; }
        }
        /// <summary>
        /// Indicates if a sort is applied or not.
        /// </summary>
        public bool IsSortApplied
        {
            // The default sort built in InitMetadata has an empty key, so this reports false even
            // though pages are still ordered by CreatedUtc descending.
            get { return _sortOrder != null && !String.IsNullOrEmpty(_sortOrder.ColumnInfoKey); }
        }
        #endregion
        #region Metadata
        /// <summary>
        /// Initializes the metadata of this data source
        /// </summary>
        private void InitMetadata()
        {
            ColumnFilters2 filtersFromSession;
            List<SortPresenter.DataOrder> sortFromSession;
            // Stays true unless the session holds a sort list with at least one entry, so an empty
            // saved list also falls back to the default order.
            bool defaultSort = true;
            // Try to get filters from the session, else default to the login action
            if (GetFilterFromSession(_sessionState, out filtersFromSession))
            {
                _filters = filtersFromSession;
                // Only the first filter on the Action column is used. Any further Action filters
                // stay in _filters but do not affect _action.
                var actionColumnFilter = _filters.FirstOrDefault(x => x.ColumnKey == ColumnKeyAction);
                // Saved filters without an Action condition mean every action. The condition value
                // is cast straight to string, so it must be an ActionType name for the Enum.Parse
                // in CreateFieldsForLogTable to succeed.
                _action = (actionColumnFilter == null) ? LogEntry.ActionType.All.ToString() : (string)actionColumnFilter.Condition.Value;
            }
            else
            {
                // With no saved filters, the viewer opens on login events only. The filter object
                // and _action are set together so the UI shows the same filter the query applies.
                _filters = new ColumnFilters2(new[] { new ColumnFilter2()
                {
                    ColumnKey = ColumnKeyAction,
                    Condition = new RuleTextNode2 { Rule = TextFilterRules2.Equals, Value = LogEntry.ActionType.Login.ToString() },
                    DataType = TypeOfData.Text
                } });
                _action = LogEntry.ActionType.Login.ToString();
            }
            // Try to get sort order from the session, else default (descending)
            if (GetSortFromSession(_sessionState, out sortFromSession) &&
                sortFromSession.Count >= 1)
            {
                defaultSort = false;
                // Only the first saved sort column is used. Any others in the list are ignored.
                _sortOrder = sortFromSession[0];
            }
            if (defaultSort)
            {
                // An empty key makes GetContentCardsByPage fall through to ordering by CreatedUtc.
                _sortOrder = new SortPresenter.DataOrder { ColumnInfoKey = String.Empty, Descending = true };
            }
            // The column set depends on the action, so _action must be settled before this call.
            // For example, "Search" yields Date, IP address, Action, Catalogs and Search string.
            var fieldsForTableCollection = CreateFieldsForLogTable(_action);
            // Setup the display columns
            InitializeFields(fieldsForTableCollection, fieldsForTableCollection);
            // This has to follow InitializeFields, because it looks up the Action and CreatedUtc
            // columns in Fields.Items.
            SetupFilterableFieldsAndRestrictions();
        }
        /// <summary>
        /// Builds the list of filterable and sortable fields and the allowed operators and values
        /// for each.
        /// </summary>
        private void SetupFilterableFieldsAndRestrictions()
        {
            // Setup the filterable/sortable fields
            _fieldsForFilteringOrSorting = new ColumnInfoCollection();
            // First throws InvalidOperationException if no display field has this key. Every
            // column set from CreateFieldsForLogTable includes Action and CreatedUtc, so this
            // lookup relies on those ColumnInfo objects carrying the dtf_ keys.
            _fieldsForFilteringOrSorting.Add(Fields.Items.First(x => x.Key == ColumnKeyAction));
            _fieldsForFilteringOrSorting.Add(Fields.Items.First(x => x.Key == ColumnKeyCreatedUtc));
            // Setup the valid filtering operators and value choices available for the filterable fields
            _filterRestrictions = new Dictionary<string, FilterRestrictions>();
            var actionAllowedValuesCollection = new NameValueCollection();
            // The false argument is passed straight to the helper. The pairs it returns supply
            // both the display text and the enum value for the Action dropdown.
            var activityTypesAndNames = EnumExtensionMethods.GetAllValuesAndNames<LogEntry.ActionType>(false);
            foreach (var activityTypeAndName in activityTypesAndNames)
            {
                // Each entry is keyed by the pair's Value, with the enum member's name as the
                // entry's value. That name is the text that later arrives back as the Action
                // filter value in InitMetadata.
                actionAllowedValuesCollection.Add(activityTypeAndName.Value, activityTypeAndName.Key.ToString());
            }
            // Action filters allow only an exact match against the listed action names, which
            // keeps _action parseable by Enum.Parse.
            _filterRestrictions.Add(ColumnKeyAction, new FilterRestrictions
            {
                // Filter by action
                AllowedMatchTypes = new Enum[]
                {
                    TextFilterRules2.Equals
                },
                AllowedValues = actionAllowedValuesCollection
            });
            // No AllowedValues are given, so dates are free input. The three operators match the
            // three arrays that GetFilterDateFilters extracts; any other date rule would be
            // ignored by BuildQuery.
            _filterRestrictions.Add(ColumnKeyCreatedUtc, new FilterRestrictions
            {
                // Filter by date - on scalar field
                AllowedMatchTypes = new Enum[]
                {
                    DateTimeFilterRules2.Equals,
                    DateTimeFilterRules2.OnOrBefore,
                    DateTimeFilterRules2.OnOrAfter,
                }
            });
        }
        #endregion
        #region Filter/Sort Methods
        /// <summary>
        /// Attempts to get a filter.
        /// </summary>
        /// <param name="session">The current Http Session State.</param>
        /// <param name="columnFilters">The filters to return.</param>
        /// <returns>A boolean indicating if the filters were retrieved.</returns>
        public static bool GetFilterFromSession(HttpSessionState session, out ColumnFilters2 columnFilters)
        {
            // Returns false when the session holds no filters under this key or holds an object of
            // another type.
            return GetFilterOrSortFromSessionInternal(session, WebSessionKeys.WebSession_EventViewer_ColumnFilters, out columnFilters);
        }
        /// <summary>
        /// Attempts to get a sort.
        /// </summary>
        /// <param name="session">The current Http Session State.</param>
        /// <param name="sortedColumns">The sorted columns to return.</param>
        /// <returns>A boolean indicating if the sort was retrieved.</returns>
        public static bool GetSortFromSession(HttpSessionState session, out List<SortPresenter.DataOrder> sortedColumns)
        {
            // The out list can be empty even when this returns true, which is why InitMetadata
            // also checks Count.
            return GetFilterOrSortFromSessionInternal(session, WebSessionKeys.WebSession_EventViewer_SortedColumns, out sortedColumns);
        }
        /// <summary>
        /// Shared reader for both session keys. It never throws: a missing entry, a null session or
        /// a failed cast all return false with dataOut null.
        /// </summary>
        private static bool GetFilterOrSortFromSessionInternal<TOut>(HttpSessionState session, string sessionKey, out TOut dataOut) where TOut : class
        {
            bool success = false;
            // An out parameter must be assigned on every path, including when the session access
            // throws before the cast.
            dataOut = null;
            try
            {
                // Indexing a null session throws NullReferenceException, which the empty catch
                // below turns into a false result.
                var obj = session[sessionKey];
                if (obj != null)
                {
                    // A direct cast rather than as, so an object of the wrong type throws
                    // InvalidCastException and ends up as false instead of silently returning null
                    // with true.
                    dataOut = (TOut)obj;
                    success = true;
                }
            }
            catch { }
            // The catch can be reached after a partial assignment, so the out value is reset to
            // null whenever the result is false.
            if (!success)
            {
                dataOut = null;
            }
            return success;
        }
        /// <summary>
        /// Builds the grid columns for one action. Every action gets Date, IP address and Action;
        /// the switch adds the columns that action's entries use. Actions without a case, and there
        /// is no default branch, keep just those three.
        /// </summary>
        protected ColumnInfoCollection CreateFieldsForLogTable(string action)
        {
            var logColumns = new ColumnInfoCollection();
            var log = new LogEntryCollection();
            // Every column points at the same query source, taken from a throwaway
            // LogEntryCollection, and names a LogEntry property in its last argument.
            // GetLogEntryFieldValueByField reads that property by reflection.
            var queryTableSource = log.es.Source;
            // CreatedUtc is the only column typed as Date. That type is what makes
            // GetLogEntryFieldValueByField format it as a local date.
            ColumnInfo c = new ColumnInfo(TypeOfField.Grid, "CreatedUtc", TypeOfData.Date, null, queryTableSource, "CreatedUtc");
            c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Date;
            logColumns.Add(c);
            c = new ColumnInfo(TypeOfField.Grid, "IPAddress", TypeOfData.Text, null, queryTableSource, "IPAddress");
            c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_IPAddress;
            logColumns.Add(c);
            // Common to everything
            c = new ColumnInfo(TypeOfField.Grid, "Action", TypeOfData.Text, null, queryTableSource, "Action");
            c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Action;
            logColumns.Add(c);
            // Enum.Parse is case-sensitive here and throws ArgumentException for text that is not
            // a member name, so _action must hold an exact ActionType name.
            switch ((LogEntry.ActionType)Enum.Parse(typeof(LogEntry.ActionType), action))
            {
                // "All" shows the union of the columns used by every specific action below. This
                // wide table is why GetContentCardsByPage widens the page for this action.
                case LogEntry.ActionType.All:
                    // Status
                    c = new ColumnInfo(TypeOfField.Grid, "LoginStatus", TypeOfData.Text, null, queryTableSource, "LoginStatus");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_LoginStatus;
                    logColumns.Add(c);
                    // User Agent
                    c = new ColumnInfo(TypeOfField.Grid, "LoginUserAgent", TypeOfData.Text, null, queryTableSource, "LoginUserAgent");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_UserAgent;
                    logColumns.Add(c);
                    // Search Catalogs
                    c = new ColumnInfo(TypeOfField.Grid, "SearchCatalogs", TypeOfData.Text, null, queryTableSource, "SearchCatalogs");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Catalogs;
                    logColumns.Add(c);
                    // Search String
                    c = new ColumnInfo(TypeOfField.Grid, "SearchString", TypeOfData.Text, null, queryTableSource, "SearchString");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_SearchString;
                    logColumns.Add(c);
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    // File Id
                    c = new ColumnInfo(TypeOfField.Grid, "QCardId", TypeOfData.Numeric, null, queryTableSource, "QCardId");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Id;
                    logColumns.Add(c);
                    // Request Duration
                    c = new ColumnInfo(TypeOfField.Grid, "CodingTime", TypeOfData.Text, null, queryTableSource, "CodingTime");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_CodingTime;
                    logColumns.Add(c);
                    // Recipients
                    c = new ColumnInfo(TypeOfField.Grid, "EmailRcpt", TypeOfData.Text, null, queryTableSource, "EmailRcpt");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Recipients;
                    logColumns.Add(c);
                    // Subject
                    c = new ColumnInfo(TypeOfField.Grid, "EmailSubj", TypeOfData.Text, null, queryTableSource, "EmailSubj");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Subject;
                    logColumns.Add(c);
                    // Message Body
                    c = new ColumnInfo(TypeOfField.Grid, "EmailBody", TypeOfData.Text, null, queryTableSource, "EmailBody");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_MessageBody;
                    logColumns.Add(c);
                    // Details
                    c = new ColumnInfo(TypeOfField.Grid, "Details", TypeOfData.Text, null, queryTableSource, "Details");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Details;
                    logColumns.Add(c);
                    break;
                // Login rows add status and user agent. This is the column set used when the
                // session has no saved filter.
                case LogEntry.ActionType.Login:
                    // Status
                    c = new ColumnInfo(TypeOfField.Grid, "LoginStatus", TypeOfData.Text, null, queryTableSource, "LoginStatus");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_LoginStatus;
                    logColumns.Add(c);
                    // User Agent
                    c = new ColumnInfo(TypeOfField.Grid, "LoginUserAgent", TypeOfData.Text, null, queryTableSource, "LoginUserAgent");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_UserAgent;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.Search:
                    // Search Catalogs
                    c = new ColumnInfo(TypeOfField.Grid, "SearchCatalogs", TypeOfData.Text, null, queryTableSource, "SearchCatalogs");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Catalogs;
                    logColumns.Add(c);
                    // Search String
                    c = new ColumnInfo(TypeOfField.Grid, "SearchString", TypeOfData.Text, null, queryTableSource, "SearchString");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_SearchString;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.PropertiesUpdate:
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.ApplyLink:
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.DeleteLink:
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.ConvertLink:
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.Restore:
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.Move:
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.Delete:
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.Email:
                    // Recipients
                    c = new ColumnInfo(TypeOfField.Grid, "EmailRcpt", TypeOfData.Text, null, queryTableSource, "EmailRcpt");
                    // The email cases use the Recipient_s resource for this header, while the All
                    // case uses Recipients.
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Recipient_s;
                    logColumns.Add(c);
                    // Subject
                    c = new ColumnInfo(TypeOfField.Grid, "EmailSubj", TypeOfData.Text, null, queryTableSource, "EmailSubj");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Subject;
                    logColumns.Add(c);
                    // Message Body
                    c = new ColumnInfo(TypeOfField.Grid, "EmailBody", TypeOfData.Text, null, queryTableSource, "EmailBody");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_MessageBody;
                    logColumns.Add(c);
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.EmailLink:
                    // Recipients
                    c = new ColumnInfo(TypeOfField.Grid, "EmailRcpt", TypeOfData.Text, null, queryTableSource, "EmailRcpt");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Recipient_s;
                    logColumns.Add(c);
                    // Subject
                    c = new ColumnInfo(TypeOfField.Grid, "EmailSubj", TypeOfData.Text, null, queryTableSource, "EmailSubj");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Subject;
                    logColumns.Add(c);
                    // Message Body
                    c = new ColumnInfo(TypeOfField.Grid, "EmailBody", TypeOfData.Text, null, queryTableSource, "EmailBody");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_MessageBody;
                    logColumns.Add(c);
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.DownloadDoc:
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.PrintLabels:
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.Capture:
                    // File Id
                    c = new ColumnInfo(TypeOfField.Grid, "QCardId", TypeOfData.Numeric, null, queryTableSource, "QCardId");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Id;
                    logColumns.Add(c);
                    // Request Duration
                    c = new ColumnInfo(TypeOfField.Grid, "CodingTime", TypeOfData.Text, null, queryTableSource, "CodingTime");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_CodingTime;
                    logColumns.Add(c);
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.FileAdd:
                    // File Id
                    c = new ColumnInfo(TypeOfField.Grid, "QCardId", TypeOfData.Numeric, null, queryTableSource, "QCardId");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Id;
                    logColumns.Add(c);
                    // Request Duration
                    c = new ColumnInfo(TypeOfField.Grid, "CodingTime", TypeOfData.Text, null, queryTableSource, "CodingTime");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_CodingTime;
                    logColumns.Add(c);
                    // Document Path
                    c = new ColumnInfo(TypeOfField.Grid, "DocumentPath", TypeOfData.Text, null, queryTableSource, "DocumentPath");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_DocumentPath;
                    logColumns.Add(c);
                    break;
                case LogEntry.ActionType.FolderIndexes:
                    // File Id
                    c = new ColumnInfo(TypeOfField.Grid, "QCardId", TypeOfData.Numeric, null, queryTableSource, "QCardId");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Id;
                    logColumns.Add(c);
                    // Request Duration
                    c = new ColumnInfo(TypeOfField.Grid, "CodingTime", TypeOfData.Text, null, queryTableSource, "CodingTime");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_CodingTime;
                    logColumns.Add(c);
                    break;
                // Exception entries only add the Details column.
                case LogEntry.ActionType.ExceptionEx:
                    // Exception Type
                    c = new ColumnInfo(TypeOfField.Grid, "Details", TypeOfData.Text, null, queryTableSource, "Details");
                    c.LocalizedHeader = Dravobex.ContentCentral.WebUI.Properties.Resources.user_EventViewer_Column_Details;
                    logColumns.Add(c);
                    break;
            }
            // The order of additions is the display order of the card fields, since
            // GetContentCardsByPage walks Fields.Items in sequence.
            return logColumns;
        }
        #endregion
        #region LocalContentCardCollectionDataSource Implementation
        /// <summary>
        /// Gets the total number of files. Typically used by consumers to display pageable results.
        /// </summary>
        /// <returns>The total number of files.</returns>
        public override int GetTotalFiles()
        {
            // Uses the same date filters and action and user conditions as GetContentCardsByPage,
            // so the total matches what paging can reach.
            LogEntryCollection log = new LogEntryCollection();
            DateTime[] equalsDatesLocal;
            DateTime[] afterDatesLocal;
            DateTime[] beforeDatesLocal;
            GetFilterDateFilters(out equalsDatesLocal, out afterDatesLocal, out beforeDatesLocal);
            BuildQuery(log, _action, equalsDatesLocal, afterDatesLocal, beforeDatesLocal);
            // The count comes from the loaded collection, so every matching row is fetched rather
            // than counted in the query. No ordering is added because it does not change the
            // count.
            log.Query.Load();
            return log.Count;
        }
        /// <summary>
        /// Gets the content cards by page. Typically used by the consumer to display content.
        /// </summary>
        /// <param name="pageNumber">The current page number (zero based), in a pageable result set. Typically passed by calling <see cref="GetTotalFiles"/>/(your pagesize).</param>
        /// <param name="pageSize">Your page size.</param>
        /// <param name="distinctThumbnailPathsFromDataset">An empty dictionary that will be populated with the thumbnail paths. Used to async re-request thumbnails that weren't generated yet.</param>
        /// <returns>An list of content cards for the current page number.</returns>
        public override List<ContentCard> GetContentCardsByPage(int pageNumber, int pageSize, ref Dictionary<Guid, string> distinctThumbnailPathsFromDataset)
        {
            // The distinctThumbnailPathsFromDataset dictionary is not filled by this method.
            List<ContentCard> cardsList = new List<ContentCard>();
            LogEntryCollection log = new LogEntryCollection();
            // A local copy of _action, compared after the loop to decide whether to widen the
            // page.
            var actionToCreateTarget = _action;
            DateTime[] equalsDatesLocal;
            DateTime[] afterDatesLocal;
            DateTime[] beforeDatesLocal;
            GetFilterDateFilters(out equalsDatesLocal, out afterDatesLocal, out beforeDatesLocal);
            BuildQuery(log, _action, equalsDatesLocal, afterDatesLocal, beforeDatesLocal);
            // Only the Action key selects the Action column. Every other key, including the empty
            // default, orders by CreatedUtc.
            var sortColumnBase = _sortOrder.ColumnInfoKey == ColumnKeyAction ? log.Query.Action : log.Query.CreatedUtc;
            // The direction is independent of the column. The default sort therefore shows the
            // newest entries first.
            var orderColumn = _sortOrder.Descending ? sortColumnBase.Descending : sortColumnBase.Ascending;
            log.Query.OrderBy(orderColumn);
            // All matching rows are loaded and paging happens in memory afterwards.
            log.Query.Load();
            // The page number is zero based. For example, pageNumber 2 with pageSize 25 skips 50
            // rows and takes rows 51 to 75; a page beyond the end yields no cards.
            foreach (var item in log.Skip(pageNumber * pageSize).Take(pageSize))
            {
                // Each card is a new user control loaded from the wrapper path and attached to the
                // current page.
                var card = MaterialDesignUserControlWrapper.GetMaterialDesignUserControlByPageAndWrapperVirtualPath<ContentCard>(_page, "~/MaterialDesign/UserControlWrappers/ContentCardWrapper.ascx");
                // The card ID is derived from the log entry's Guid. Id.Value throws if the entry
                // has no Id.
                card.ID = ComponentHelper.GetContentCardIdForGuid(item.Id.Value);
                string value;
                // One metadata entry per display column, in column order, so each card lines up
                // with the headers built by CreateFieldsForLogTable.
                foreach (var field in Fields.Items)
                {
                    value = GetLogEntryFieldValueByField(item, field);
                    AddMetadataToCard(field, value, card);
                }
                cardsList.Add(card);
            }
            // The widening style is only needed once per response. It is attached only to the
            // first card of the first page when the "All" column set is shown and there is at
            // least one card.
            if (actionToCreateTarget == LogEntry.ActionType.All.ToString() &&
                pageNumber == 0 &&
                cardsList.Count >= 1)
            {
                // Widen the content area so that all columns fit.
                int searchDetailsCardWidth = 2160;
                // The braces are doubled because string.Format treats single braces as
                // placeholders. {0} is replaced by the width, 2160, for the container, the pager
                // and their minimum widths, and horizontal scrolling is allowed on the body.
                cardsList[0].Controls.Add(new Literal { Text = string.Format(@"
    <style type=""text/css"">
        #__contentcontainer
        {{
            min-width:{0}px;
            width:{0}px;
        }}
        body
        {{
            overflow-x:auto;
        }}
        #__contentpager
        {{
            min-width:{0}px;
            width:{0}px;
        }}
    </style>
", searchDetailsCardWidth) });
            }
            return cardsList;
        }
        /// <summary>
        /// Splits the CreatedUtc filters by rule into three arrays. The Where checks ColumnKey
        /// first, so the rule and condition casts only run on date filters. Filters on other
        /// columns produce nothing here.
        /// </summary>
        private void GetFilterDateFilters(out DateTime[] equalsDatesLocal, out DateTime[] fromDatesLocal, out DateTime[] toDatesLocal)
        {
            // Get the on/from/to dates
            equalsDatesLocal = _filters.Where(x => x.ColumnKey == ColumnKeyCreatedUtc && (DateTimeFilterRules2)x.Condition.Rule == DateTimeFilterRules2.Equals).Select(x => ((RuleDateNode2)x.Condition).Value).ToArray();
            // On-or-after filters land in the array that callers pass to BuildQuery as
            // afterDatesLocal.
            fromDatesLocal = _filters.Where(x => x.ColumnKey == ColumnKeyCreatedUtc && (DateTimeFilterRules2)x.Condition.Rule == DateTimeFilterRules2.OnOrAfter).Select(x => ((RuleDateNode2)x.Condition).Value).ToArray();
            // On-or-before filters land in the array that callers pass to BuildQuery as
            // beforeDatesLocal.
            toDatesLocal = _filters.Where(x => x.ColumnKey == ColumnKeyCreatedUtc && (DateTimeFilterRules2)x.Condition.Rule == DateTimeFilterRules2.OnOrBefore).Select(x => ((RuleDateNode2)x.Condition).Value).ToArray();
        }
        /// <summary>
        /// Adds all conditions to the query without loading it. Each Where call adds another
        /// condition that must also hold, so several dates of one kind narrow the result further.
        /// </summary>
        private void BuildQuery(LogEntryCollection log, string action, DateTime[] equalsDatesLocal, DateTime[] afterDatesLocal, DateTime[] beforeDatesLocal)
        {
            // handle the action filter
            if (action != LogEntry.ActionType.All.ToString())
            {
                // Capture is handled apart from the other actions: it matches any action text
                // containing FileAdd, not text starting with "Capture".
                if (action == LogEntry.ActionType.Capture.ToString())
                {
                    log.Query.Where(log.Query.Action.Like("%" + LogEntry.ActionType.FileAdd.ToString() + "%"));
                }
                else
                {
                    // A prefix match, so "Email" also matches any action text that begins with
                    // Email, such as EmailLink.
                    log.Query.Where(log.Query.Action.Like(action + "%"));
                }
            }
            // Only get our entries
            log.Query.Where(log.Query.UserId.Equal(_currentUser.Id.Value));
            // Filter dates are treated as the user's local time and converted to UTC, because the
            // column stores UTC. For example, local midnight at UTC+2 becomes 22:00 UTC on the
            // previous day.
            Func<DateTime, DateTime> processDateItem = dtLocal =>
            {
                // SpecifyKind replaces any existing kind without shifting the clock value, so
                // ToUniversalTime always applies the server's local offset.
                dtLocal = DateTime.SpecifyKind(dtLocal, DateTimeKind.Local);
                return dtLocal.ToUniversalTime();
            };
            // Check for exact date matches
            foreach (var itemDt in equalsDatesLocal)
            {
                var itemDtUtc = processDateItem(itemDt);
                // An exact date becomes a window from the converted instant to one day later, with
                // both ends inclusive.
                log.Query.Where(log.Query.CreatedUtc.GreaterThanOrEqual(itemDtUtc));
                log.Query.Where(log.Query.CreatedUtc.LessThanOrEqual(itemDtUtc.AddDays(1)));
            }
            // Check for exact from date matches
            foreach (var itemDt in afterDatesLocal)
            {
                var itemDtUtc = processDateItem(itemDt);
                // The lower bound is one day after the converted instant. With a local-midnight
                // value, rows from the start of the following day onward match.
                log.Query.Where(log.Query.CreatedUtc.GreaterThanOrEqual(itemDtUtc.AddDays(1)));
            }
            // Check for exact to date matches
            foreach (var itemDt in beforeDatesLocal)
            {
                var itemDtUtc = processDateItem(itemDt);
                // The bound is strict and placed at the converted instant itself. With a
                // local-midnight value, it keeps only rows before that day begins.
                log.Query.Where(log.Query.CreatedUtc.LessThan(itemDtUtc));
            }
        }
        /// <summary>
        /// Reads one column's value from a log entry as display text.
        /// </summary>
        private string GetLogEntryFieldValueByField(LogEntry logEntry, ColumnInfo field)
        {
            // GetProperty looks up the property named by the column's DataColumn. A name with no
            // matching property gives null, and the GetValue call then throws.
            var value = _logEntryType.GetProperty(field.DataColumn).GetValue(logEntry);
            string result;
            switch (field.DataType)
            {
                case TypeOfData.Date:
                    // Date columns must hold a non-null DateTime. The stored UTC value is shifted
                    // to server local time before the base class formats it.
                    result = GetDateAsString((DateTimeOffset)((DateTime)value).ToLocalTime());
                    break;
                default:
                    result = Convert.ToString(value);
                    break;
            }
            // A null value passes through Convert.ToString as an empty string, so it reaches the
            // non-breaking space branch below.
            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }
            else
            {
                // A non-breaking space entity is returned instead of an empty string, so an empty
                // value still renders as visible cell content.
                return "&nbsp;";
            }
        }
        #endregion
        #region IFilterableDataSource Implementation
        public void ApplyFilter(ColumnFilters2 columnFilters)
        {
            // Only forwards the filters. This instance keeps its current _filters and _action
            // until a new data source reads them back from the session.
            EventViewerPresenter.ApplyFilter(columnFilters);
        }
        #endregion
        #region ISortableDataSource Implementation
        public void ApplySort(List<SortPresenter.DataOrder> sortedColumns, bool isSavingCatalogSort)
        {
            // isSavingCatalogSort is not passed on. Only the column list goes to the presenter.
            EventViewerPresenter.ApplySort(sortedColumns);
        }
        /// <summary>
        /// Indicates if the view (UI) allows catalog-level sorting.
        /// </summary>
        public bool AllowCatalogLevelSort
        {
            // Always true for the event viewer.
            get { return true; }
        }
        #endregion
    }
}
