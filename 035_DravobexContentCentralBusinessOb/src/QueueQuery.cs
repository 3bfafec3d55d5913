/*
 * Turns a grid's requested sort column and JSON filter model into a validated QueueQuery for one
 * queue type. Resolve loads the queue's master columns, merges any scoped columns, parses the
 * filters against that list, then keeps the requested sort column if it exists and is
 * SQL-sortable, otherwise the queue's fixed default ordering. ApplyRequiredTextFilters may run
 * afterwards to force text-equality filters over what the client sent. Bad client input throws
 * QueueQueryException, while an empty value box only drops that filter. CultureScope switches the
 * thread's culture and restores it on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// The validated ordering and filtering for one queue query, resolved from a grid's current UI state.
    /// </summary>
    public sealed class QueueQuery
    {
        /// <summary>
        /// Instances come only from Resolve, directly or through Default.
        /// </summary>
        private QueueQuery() { }

        /// <summary>Which queue this query is for.</summary>
        public GridColumn.TypeOfGrid GridType { get; private set; }

        /// <summary>The columns the query may sort and filter on.</summary>
        public GridColumn.ColumnInfoCollection Columns { get; private set; }

        /// <summary>Key of the sorted column.</summary>
        public string SortKey { get; private set; }

        /// <summary>Physical table of the sorted column.</summary>
        public string OrderTable { get; private set; }

        /// <summary>Physical column of the sorted column.</summary>
        public string OrderColumn { get; private set; }

        /// <summary>Original key of the sorted column when it is a document field. Null otherwise.</summary>
        public string OrderCustom { get; private set; }

        /// <summary>True when the order is descending.</summary>
        public bool Descending { get; private set; }

        /// <summary>Data type of the sorted column.</summary>
        public DocTypeFieldDataType OrderDataType { get; private set; }

        /// <summary>Filters to apply to the query. Empty when none were usable.</summary>
        public ColumnFilters2 Filters { get; private set; }

        /// <summary>True when any filter applies.</summary>
        public bool HasFilters { get { return Filters != null && Filters.Count > 0; } }

        /// <summary>
        /// Resolves a sortable grid's requested order into validated ordering clause components.
        /// </summary>
        /// <param name="scopedColumns">Columns added to the queue's own columns when not already present.</param>
        /// <param name="currentUserEmail">The current user's email address, used by the "equalsCurrentUserEmail" filter.</param>
        public static QueueQuery Resolve(GridColumn.TypeOfGrid gridType, string sortColumn, bool descending, string filterModelJson, IEnumerable<GridColumn.ColumnInfo> scopedColumns = null, string currentUserEmail = null)
        {
            // Matching is by Key, never by reference
            GridColumn.ColumnInfoCollection columns = GridColumn.GetMasterGridColumnInfoByGridType(gridType);

            // A scoped column is added only when no column with the same key exists, compared
            // case-insensitively, so a master column wins over a scoped one with the same key;
            // null entries are skipped.
            if (scopedColumns != null)
            {
                foreach (GridColumn.ColumnInfo column in scopedColumns)
                {
                    if (column != null && FindColumn(columns, column.Key) == null)
                    {
                        columns.Add(column);
                    }
                }
            }

            // Filters are parsed before the sort is chosen, so a bad filter model throws before
            // any ordering is resolved. ParseFilters never returns null, which
            // ApplyRequiredTextFilters relies on.
            QueueQuery query = new QueueQuery
            {
                GridType = gridType,
                Columns = columns,
                Filters = ParseFilters(gridType, columns, filterModelJson, currentUserEmail)
            };

            GridColumn.ColumnInfo sortInfo = null;

            // An unknown or unsortable sort column is not an error: sortInfo ends up null and the
            // default ordering is used, unlike filters, which throw.
            if (!String.IsNullOrWhiteSpace(sortColumn))
            {
                sortInfo = FindColumn(columns, sortColumn);

                if (sortInfo != null && !sortInfo.IsSQLSortable)
                {
                    sortInfo = null;
                }
            }

            if (sortInfo != null)
            {
                query.SortKey = sortInfo.Key;
                query.OrderTable = sortInfo.DataTable;
                query.OrderColumn = sortInfo.DataColumn;
                query.OrderDataType = ToFieldDataType(sortInfo.DataType);
                // Only document type fields carry OrderCustom, set to the column's OriginalKey;
                // every other column leaves it null.
                query.OrderCustom = (sortInfo.FieldTypeEnum == GridColumn.TypeOfField.DocType) ? sortInfo.OriginalKey : null;
                query.Descending = descending;
            }
            else
            {
                // OrderCustom stays null on this path. DefaultSort throws for grid types it has no
                // entry for, so those grids need a valid sort column to resolve.
                SortDefault defaults = DefaultSort(gridType);

                query.SortKey = defaults.Key;
                query.OrderTable = defaults.Table;
                query.OrderColumn = defaults.Column;
                query.OrderDataType = defaults.DataType;
                query.Descending = defaults.Descending;
            }

            return query;
        }

        /// <summary>
        /// Appends equality conditions on text columns, replacing any filter the caller supplied for the
        /// same column. Run after Resolve.
        /// </summary>
        public static void ApplyRequiredTextFilters(QueueQuery query, IDictionary<string, string> requiredFilters)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }
            if (requiredFilters == null || requiredFilters.Count == 0)
            {
                return;
            }

            foreach (KeyValuePair<string, string> required in requiredFilters)
            {
                GridColumn.ColumnInfo column = FindColumn(query.Columns, required.Key);

                // Only text columns are accepted here; unlike ParseFilters, the sortable and
                // order-only checks are not applied.
                if (column == null || column.DataType != GridColumn.TypeOfData.Text)
                {
                    throw new QueueQueryException(string.Format(
                        "The {0} queue cannot be scoped by '{1}'.", query.GridType, required.Key));
                }

                // Any filter the client sent for the same column is dropped first,
                // case-insensitively. For example, a client "Catalog contains x" is replaced by
                // "Catalog equals" the required value. A null required value becomes an equality
                // with the empty string.
                query.Filters.RemoveAll(filter => string.Equals(filter.ColumnKey, column.Key, StringComparison.OrdinalIgnoreCase));
                query.Filters.Add(new ColumnFilter2
                {
                    ColumnKey = column.Key,
                    DataType = GridColumn.TypeOfData.Text,
                    Condition = new RuleTextNode2
                    {
                        Rule = TextFilterRules2.Equals,
                        Value = required.Value ?? string.Empty
                    }
                });
            }
        }

        /// <summary>The fully-default query for a sortable grid.</summary>
        public static QueueQuery Default(GridColumn.TypeOfGrid gridType)
        {
            // No sort column and no filter JSON, so the result is the grid's DefaultSort with an
            // empty Filters collection.
            return Resolve(gridType, null, false, null, null, null);
        }

        /// <summary>
        /// Returns the first column whose Key matches case-insensitively, or null when there is
        /// none or the collection has no items.
        /// </summary>
        private static GridColumn.ColumnInfo FindColumn(GridColumn.ColumnInfoCollection columns, string key)
        {
            if (columns == null || columns.Items == null)
            {
                return null;
            }
            return columns.Items.FirstOrDefault(c => string.Equals(c.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Every data type other than Numeric and Date is ordered as Text.
        /// </summary>
        private static DocTypeFieldDataType ToFieldDataType(GridColumn.TypeOfData dataType)
        {
            switch (dataType)
            {
                case GridColumn.TypeOfData.Numeric:
                    return DocTypeFieldDataType.Numeric;
                case GridColumn.TypeOfData.Date:
                    return DocTypeFieldDataType.Date;
                default:
                    return DocTypeFieldDataType.Text;
            }
        }

        /// <summary>
        /// Maps the caller's JSON column-filter model onto validated filter conditions.
        ///
        /// An unreadable model fails the query; a filter node whose criteria cannot be read, or a filter
        /// type the column's data type cannot express, fails it too; a set condition that builds no node
        /// is dropped.
        /// </summary>
        private static ColumnFilters2 ParseFilters(GridColumn.TypeOfGrid gridType, GridColumn.ColumnInfoCollection columns, string filterModelJson, string currentUserEmail)
        {
            // An empty collection is returned rather than null when no filter model was sent.
            ColumnFilters2 filters = new ColumnFilters2();

            if (string.IsNullOrWhiteSpace(filterModelJson))
            {
                return filters;
            }

            Dictionary<string, QueueColumnFilter> model;
            try
            {
                // The JSON keys are column keys and each value is one column's filter. Newtonsoft
                // matches property names case-insensitively, so "filterType" fills FilterType.
                model = JsonConvert.DeserializeObject<Dictionary<string, QueueColumnFilter>>(filterModelJson);
            }
            catch (Exception ex)
            {
                throw new QueueQueryException("The queue filter could not be read.", ex);
            }
            if (model == null || model.Count == 0)
            {
                return filters;
            }

            // Every entry is checked; a single unknown or unfilterable column fails the whole
            // query.
            foreach (KeyValuePair<string, QueueColumnFilter> entry in model)
            {
                GridColumn.ColumnInfo column = FindColumn(columns, entry.Key);

                if (column == null)
                {
                    throw new QueueQueryException(string.Format(
                        "The {0} queue has no column '{1}' to filter on.", gridType, entry.Key));
                }
                // Order-only columns can still be sorted on, but they are refused as filters.
                if (!column.IsSQLSortable || IsOrderOnly(gridType, column.Key))
                {
                    throw new QueueQueryException(string.Format("The column '{0}' cannot be filtered.", column.Key));
                }

                // A null condition means the filter had no usable value, so it is skipped without
                // error.
                IFilteringNode2 condition = BuildCondition(column, entry.Value, currentUserEmail);
                if (condition != null)
                {
                    filters.Add(new ColumnFilter2 { ColumnKey = column.Key, DataType = column.DataType, Condition = condition });
                }
            }

            return filters;
        }

        private static IFilteringNode2 BuildCondition(GridColumn.ColumnInfo column, QueueColumnFilter filter, string currentUserEmail)
        {
            // A filter with no operator type yields no condition and is dropped by the caller.
            if (filter == null || string.IsNullOrEmpty(filter.Type))
            {
                return null;
            }

            // This operator takes its value from the signed-in user rather than the client. It is
            // valid only on a text document-type field, with filterType absent or "text", and with
            // every value and date box empty.
            if (string.Equals(filter.Type, "equalsCurrentUserEmail", StringComparison.OrdinalIgnoreCase))
            {
                if (column.FieldTypeEnum != GridColumn.TypeOfField.DocType
                    || column.DataType != GridColumn.TypeOfData.Text
                    || (filter.FilterType != null && filter.FilterType != "text")
                    || filter.Filter != null || filter.FilterTo != null
                    || filter.DateFrom != null || filter.DateTo != null)
                {
                    throw new QueueQueryException("My email address can only filter a text document field without an entered value.");
                }

                if (string.IsNullOrWhiteSpace(currentUserEmail))
                {
                    throw new QueueQueryException("Your account has no email address. Ask your administrator to add one, or choose a different filter.");
                }

                return new RuleTextNode2
                {
                    Rule = TextFilterRules2.Equals,
                    Value = currentUserEmail.Trim()
                };
            }

            // Any data type other than Numeric or Date goes through the text builder.
            switch (column.DataType)
            {
                case GridColumn.TypeOfData.Numeric:
                    return BuildNumericCondition(column, filter);
                case GridColumn.TypeOfData.Date:
                    return BuildDateCondition(column, filter);
                default:
                    return BuildTextCondition(column, filter);
            }
        }

        private static RuleTextNode2 BuildTextCondition(GridColumn.ColumnInfo column, QueueColumnFilter filter)
        {
            // The mapping functions return All for any operator they don't know, and that is
            // treated here as unsupported.
            TextFilterRules2 rule = MapTextRule(filter.Type);
            if (rule == TextFilterRules2.All)
            {
                throw UnsupportedOperator(column, filter.Type);
            }

            // The blank and notblank operators need no operand. Any other operator with an empty
            // Filter produces no node.
            bool isOperandless = rule == TextFilterRules2.IsNull || rule == TextFilterRules2.IsNotNull;
            if (!isOperandless && string.IsNullOrEmpty(filter.Filter))
            {
                return null;
            }

            // Operandless rules get an empty string Value when Filter is null.
            return new RuleTextNode2 { Rule = rule, Value = filter.Filter ?? string.Empty };
        }

        private static RuleNumberNode2 BuildNumericCondition(GridColumn.ColumnInfo column, QueueColumnFilter filter)
        {
            NumericFilterRules2 rule = MapNumericRule(filter.Type);
            if (rule == NumericFilterRules2.All)
            {
                throw UnsupportedOperator(column, filter.Type);
            }

            bool isOperandless = rule == NumericFilterRules2.IsNull || rule == NumericFilterRules2.IsNotNull;

            decimal value;
            // TryParse uses the current thread culture. For example, "12.5" gives 12.5m, while
            // "abc" with equals returns null and the filter is dropped. With blank, the value
            // falls back to 0.
            if (!decimal.TryParse(filter.Filter, out value))
            {
                if (!isOperandless)
                {
                    return null;
                }
                value = 0m;
            }

            return new RuleNumberNode2 { Rule = rule, Value = value };
        }

        private static RuleDateNode2 BuildDateCondition(GridColumn.ColumnInfo column, QueueColumnFilter filter)
        {
            DateTimeFilterRules2 rule = MapDateRule(filter.Type);
            if (rule == DateTimeFilterRules2.All)
            {
                throw UnsupportedOperator(column, filter.Type);
            }

            bool isOperandless = rule == DateTimeFilterRules2.IsNull || rule == DateTimeFilterRules2.IsNotNull;

            // DateFrom is preferred and Filter is the fallback; FilterTo and DateTo are not read.
            // MapDateRule has no range operator, so "inRange" throws as unsupported.
            string fromText = !string.IsNullOrEmpty(filter.DateFrom) ? filter.DateFrom : filter.Filter;

            DateTime value;
            // Parsing uses the current thread culture. An unparseable date drops the filter unless
            // the rule is blank or notblank, which gets DateTime.MinValue.
            if (!DateTime.TryParse(fromText, out value))
            {
                if (!isOperandless)
                {
                    return null;
                }
                value = DateTime.MinValue;
            }

            // The node is built with the month/day/year format string below.
            return new RuleDateNode2(CalendarDateFormat) { Rule = rule, Value = value };
        }

        private const string CalendarDateFormat = "MM/dd/yyyy";

        /// <summary>
        /// The message quotes the raw operator string as the client sent it.
        /// </summary>
        private static QueueQueryException UnsupportedOperator(GridColumn.ColumnInfo column, string agType)
        {
            return new QueueQueryException(string.Format(
                "'{0}' is not a filter this queue can apply to the {1} column.", agType, column.Key));
        }

        /// <summary>
        /// Matching is on the lower-cased operator, so "notEqual" and "NOTEQUAL" map alike. Null
        /// becomes the empty string and maps to All.
        /// </summary>
        private static TextFilterRules2 MapTextRule(string agType)
        {
            switch ((agType ?? string.Empty).ToLowerInvariant())
            {
                case "contains":    return TextFilterRules2.Contains;
                case "notcontains": return TextFilterRules2.DoesNotContain;
                case "equals":      return TextFilterRules2.Equals;
                case "notequal":    return TextFilterRules2.DoesNotEqual;
                case "startswith":  return TextFilterRules2.BeginsWith;
                case "endswith":    return TextFilterRules2.EndsWith;
                case "blank":       return TextFilterRules2.IsNull;
                case "notblank":    return TextFilterRules2.IsNotNull;
                default:            return TextFilterRules2.All;
            }
        }

        private static NumericFilterRules2 MapNumericRule(string agType)
        {
            switch ((agType ?? string.Empty).ToLowerInvariant())
            {
                case "equals":             return NumericFilterRules2.Equals;
                case "notequal":           return NumericFilterRules2.DoesNotEqual;
                case "lessthan":           return NumericFilterRules2.LessThan;
                case "lessthanorequal":    return NumericFilterRules2.LessThanOrEqualTo;
                case "greaterthan":        return NumericFilterRules2.GreaterThan;
                case "greaterthanorequal": return NumericFilterRules2.GreaterThanOrEqualTo;
                case "blank":              return NumericFilterRules2.IsNull;
                case "notblank":           return NumericFilterRules2.IsNotNull;
                default:                   return NumericFilterRules2.All;
            }
        }

        /// <summary>
        /// Only strict before and after are offered for dates; "lessThanOrEqual" and
        /// "greaterThanOrEqual" fall to All and are rejected.
        /// </summary>
        private static DateTimeFilterRules2 MapDateRule(string agType)
        {
            switch ((agType ?? string.Empty).ToLowerInvariant())
            {
                case "equals":      return DateTimeFilterRules2.Equals;
                case "notequal":    return DateTimeFilterRules2.DoesNotEqual;
                case "lessthan":    return DateTimeFilterRules2.Before;
                case "greaterthan": return DateTimeFilterRules2.After;
                case "blank":       return DateTimeFilterRules2.IsNull;
                case "notblank":    return DateTimeFilterRules2.IsNotNull;
                default:            return DateTimeFilterRules2.All;
            }
        }

        /// <summary>
        /// Keys are compared case-sensitively, but the caller passes the matched column's own Key,
        /// so the client's casing does not matter.
        /// </summary>
        private static bool IsOrderOnly(GridColumn.TypeOfGrid gridType, string columnKey)
        {
            switch (gridType)
            {
                case GridColumn.TypeOfGrid.AdminCodingQueue:
                    return columnKey == "User";
                case GridColumn.TypeOfGrid.WorkQueue:
                    return columnKey == "Expiration";
                case GridColumn.TypeOfGrid.AdminWorkQueue:
                    return columnKey == "Expiration" || columnKey == "UserGroup";
                case GridColumn.TypeOfGrid.ApprovalQueue:
                    return columnKey == "Deadline" || columnKey == "PrevMember" || columnKey == "NextMember";
                case GridColumn.TypeOfGrid.AdminApprovalQueue:
                case GridColumn.TypeOfGrid.ReviewApprovalQueue:
                    return columnKey == "MemberDeadline" || columnKey == "ProcessDeadline" ||
                        columnKey == "PrevMember" || columnKey == "NextMember" || columnKey == "Required" ||
                        columnKey == "RejectionsRequired";
                case GridColumn.TypeOfGrid.SignatureQueue:
                case GridColumn.TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                    return columnKey == "DateReceived";
                default:
                    return false;
            }
        }

        /// <summary>
        /// Each table name is read from a new instance of the queue's entity type.
        /// </summary>
        private static SortDefault DefaultSort(GridColumn.TypeOfGrid gridType)
        {
            switch (gridType)
            {
                case GridColumn.TypeOfGrid.CodingQueue:
                case GridColumn.TypeOfGrid.AdminCodingQueue:
                    return new SortDefault
                    {
                        Key = "DateCaptured",
                        Table = (new PostScanDocument()).es.Source,
                        Column = "CreatedUtc",
                        Descending = false,
                        DataType = DocTypeFieldDataType.Date
                    };
                case GridColumn.TypeOfGrid.WorkQueue:
                case GridColumn.TypeOfGrid.AdminWorkQueue:
                    return new SortDefault
                    {
                        Key = "DateReceived",
                        Table = (new WorkQueueDocument()).es.Source,
                        Column = "CreatedUtc",
                        Descending = true,
                        DataType = DocTypeFieldDataType.Date
                    };
                case GridColumn.TypeOfGrid.ApprovalQueue:
                case GridColumn.TypeOfGrid.AdminApprovalQueue:
                case GridColumn.TypeOfGrid.ReviewApprovalQueue:
                    // The approval user queue uses the "Deadline" key and the admin and review
                    // queues use "MemberDeadline"; all three order on OrderByMemberDeadline as
                    // text.
                    return new SortDefault
                    {
                        Key = (gridType == GridColumn.TypeOfGrid.ApprovalQueue) ? "Deadline" : "MemberDeadline",
                        Table = (new ApprovalProcessStep()).es.Source,
                        Column = "OrderByMemberDeadline",
                        Descending = false,
                        DataType = DocTypeFieldDataType.Text
                    };
                case GridColumn.TypeOfGrid.SignatureQueue:
                case GridColumn.TypeOfGrid.SignatureQueueDocsAwaitingSignatures:
                    return new SortDefault
                    {
                        Key = "Document",
                        Table = (new DocumentVersionFile()).es.Source,
                        Column = "BaseName",
                        Descending = false,
                        DataType = DocTypeFieldDataType.Text
                    };
                // Any other grid type has no default ordering, so Resolve fails for it when no
                // usable sort column was requested.
                default:
                    throw new QueueQueryException(string.Format("No default ordering is defined for the {0} grid.", gridType));
            }
        }

        /// <summary>
        /// One column's filter as the grid serialises it in its filter model.
        /// filterType is the filter panel tab, type the operator constant, filter/filterTo the value
        /// boxes and dateFrom/dateTo the date boxes.
        /// </summary>
        public sealed class QueueColumnFilter
        {
            public string FilterType { get; set; }
            public string Type { get; set; }
            public string Filter { get; set; }
            public string FilterTo { get; set; }
            public string DateFrom { get; set; }
            public string DateTo { get; set; }
        }

        /// <summary>
        /// Holds one grid's default ordering as read by Resolve; there is no OrderCustom, since
        /// defaults never sort on a document field.
        /// </summary>
        private struct SortDefault
        {
            public string Key;
            public string Table;
            public string Column;
            public bool Descending;
            public DocTypeFieldDataType DataType;
        }
    }

    /// <summary>
    /// Raised when a queue query authored by a web client cannot be honoured.
    /// </summary>
    public class QueueQueryException : Exception
    {
        public QueueQueryException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Used to wrap the JSON reader's exception when the filter model cannot be deserialised.
        /// </summary>
        public QueueQueryException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
    /// <summary>
    /// Restores the thread cultures saved at construction when disposed, so it belongs in a using
    /// block. Dispose writes to the thread that runs it, so it should run on the creating thread.
    /// </summary>
    public class CultureScope : IDisposable
    {  
        bool alreadyDisposed = false;

        //Sets the current thread to a specific culture. The original thread culture is kept
        //so we can restore it when the instance of the CultureScope class 
        //gets disposed.
        private System.Globalization.CultureInfo _culture;
        private System.Globalization.CultureInfo _uiCulture;

        /// <summary>
        /// Accepts a Nullable Language enumeration.  The System Language will be used if not specified.
        /// </summary>
        public CultureScope(Language? language)
        {
            _culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            _uiCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            if (language.HasValue)
            {
                // CurrentCulture gets a specific culture from CreateSpecificCulture, since a
                // neutral name such as "en" is turned into a specific one such as "en-US". The UI
                // culture is created from the name as given.
                string cultureName = language.Value.ToCultureString();
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(cultureName);
                System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(cultureName);
            }
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The alreadyDisposed flag makes a second Dispose a no-op, so the cultures are restored at
        /// most once.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (alreadyDisposed) return;

            // The cultures are restored only on an explicit Dispose; the finalizer path skips
            // this, because it runs on the finalizer thread and would set that thread's cultures
            // instead.
            if (isDisposing)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = _culture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = _uiCulture;
            }

            alreadyDisposed = true;
        }

        // Destructor invokes Dispose with
        // isDisposing as false.
        ~CultureScope()
        {
            Dispose(false);
        }
        #endregion
    }
}
