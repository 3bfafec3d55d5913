/*
 * Turns grid column filters into SQL JOIN and WHERE text plus named parameters for EntitySpaces
 * queries. CreateFilterClauses walks the filters, picks the table and column by column key and
 * grid type, and asks the GetSqlFilter* helpers for clause text; the helpers return values through
 * ref arguments and leave the parameter name in the clause with an @ prefix. Document-type field
 * filters go through GetSqlFilterJoinAndWhereClausesForDocTypeFieldColumn, which builds its own
 * joins with aliases numbered by filter position and adds its own parameters. Values always travel
 * as parameters; only table, column and alias names are formatted into the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Infragistics.Web.UI.GridControls;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
    #region GridColumn2 class

    /// <summary>
    /// Contains methods for handling grid columns
    /// </summary>
    public class GridColumn2
    {
        #region Public - CreateFilterClauses

        /// <summary>
        /// Appends to the caller's builders and parameter list; a filter whose key or condition
        /// type is not handled adds nothing.
        /// </summary>
        public static void CreateFilterClauses(
            GridColumn.TypeOfGrid        gridType,
            ColumnFilters          columnFilters,
            Boolean                isPostScan,
            ref StringBuilder      sbSqlJoins,
            ref StringBuilder      sbSqlWhere,
            ref esParameters       parms,
            GridColumn.ColumnInfoCollection columnInfoItems
            )
        {
            // These objects are created only to read their es.Source table names for the SQL text.
            Catalog                      catalogBus  = new Catalog();
            DocType                      docTypeBus  = new DocType();
            Document                     docBus      = new Document();
            DocumentVersion              ver         = new DocumentVersion();
            DocumentVersionFile          verFile     = new DocumentVersionFile();
            DocumentVersionFileCB        qCat        = new DocumentVersionFileCB();
            DocumentS                    qSearch     = new DocumentS();
            ApprovalProcess              aps         = new ApprovalProcess();
            ApprovalProcessStep          apsStep     = new ApprovalProcessStep();
            ApprovalProcessCompletion    apsComp     = new ApprovalProcessCompletion();
            WorkQueueDocument            queDoc      = new WorkQueueDocument();

            // Null filters leave the builders and parameters untouched.
            if (columnFilters != null)
            {
                // Counter starts at 1 for the first filter and makes document-type field aliases
                // and parameter names unique per filter.
                int  i = 0;
                // One list for all filters in this call, handed to each GridColumn join helper.
                List<String>        joinedTables = new List<String>();

                foreach (ColumnFilter2 cf in columnFilters)
                {
                    i++;

                    String      joinClause     = "";
                    String      whereClause    = "";
                    // Example: key "dtf_*Catalog" becomes parameter "fil_dtf_Catalog" once the
                    // asterisk is removed below.
                    String      parmName       = "fil_" + cf.ColumnKey;
                    parmName = parmName.Replace("*", "");
                    object      parmValue      = null;
                    object      parmValue2     = null;
                    // Set only by the named-column cases; system fields add their parameters
                    // inside the default branch and document-type fields inside their helper, so
                    // parameters are never added twice.
                    Boolean     isClauseCreated = false;
                    
                    #region Set source and value for column

                    // Each case also relies on the condition node type: a wrong node type makes
                    // the `as` cast null and the helper returns no clause.
                    switch (cf.ColumnKey)
                    {
                        // Catalog name comes from the browse view, the search view or the catalog
                        // table, depending on grid type.
                        case "dtf_*Catalog":
                        case "Catalog":
                            if (gridType == GridColumn.TypeOfGrid.BrowseCatalog)
                                whereClause = GridColumn2.GetSqlFilterWhereClauseForTextColumn(cf.Condition as RuleTextNode2, qCat.es.Source, "CatalogName", parmName, ref parmValue);
                            else
                            {
                                if (gridType == GridColumn.TypeOfGrid.FieldOnlySearch || gridType == GridColumn.TypeOfGrid.Searchv7)
                                    whereClause = GridColumn2.GetSqlFilterWhereClauseForTextColumn(cf.Condition as RuleTextNode2, qSearch.es.Source, "CatalogName", parmName, ref parmValue);
                                else whereClause = GridColumn2.GetSqlFilterWhereClauseForTextColumn(cf.Condition as RuleTextNode2, catalogBus.es.Source, "Name", parmName, ref parmValue);
                            }
                            // Recorded so the parameter set by the helper is added after the
                            // clause is appended.
                            isClauseCreated = !String.IsNullOrEmpty(whereClause);
                            break;

                        // Same source choice as the catalog case, for the document type name.
                        case "dtf_*DocType":
                        case "DocumentType":
                            if (gridType == GridColumn.TypeOfGrid.BrowseCatalog)
                                whereClause = GridColumn2.GetSqlFilterWhereClauseForTextColumn(cf.Condition as RuleTextNode2, qCat.es.Source, "DocTypeName", parmName, ref parmValue);
                            else
                            {
                                if (gridType == GridColumn.TypeOfGrid.FieldOnlySearch || gridType == GridColumn.TypeOfGrid.Searchv7)
                                    whereClause = GridColumn2.GetSqlFilterWhereClauseForTextColumn(cf.Condition as RuleTextNode2, qSearch.es.Source, "DocTypeName", parmName, ref parmValue);
                                else whereClause = GridColumn2.GetSqlFilterWhereClauseForTextColumn(cf.Condition as RuleTextNode2, docTypeBus.es.Source, "Name", parmName, ref parmValue);
                            }
                            isClauseCreated = !String.IsNullOrEmpty(whereClause);
                            break;

                        // Only approval and coding queues filter this column; other grids get no
                        // clause. The coding queue uses the literal alias t1, which the
                        // surrounding query must define.
                        case "DateReceived":
                            if ((gridType == GridColumn.TypeOfGrid.ApprovalQueue) || (gridType == GridColumn.TypeOfGrid.HistoryApprovalQueue))
                                whereClause = GridColumn2.GetSqlFilterWhereClauseForDateColumn(cf.Condition as RuleDateNode2, apsStep.es.Source, "CreatedUtc", parmName, ref parmValue, ref parmValue2, false, false);
                            else if (gridType == GridColumn.TypeOfGrid.CodingQueue)
                                whereClause = GridColumn2.GetSqlFilterWhereClauseForDateColumn(cf.Condition as RuleDateNode2, "t1", "CreatedUtc", parmName, ref parmValue, ref parmValue2, false, false);
                            isClauseCreated = !String.IsNullOrEmpty(whereClause);
                            break;

                        // Approval process name is filtered only for the two approval queue grid
                        // types; other grids get no clause.
                        case "ApprovalProcess":
                            if ((gridType == GridColumn.TypeOfGrid.ApprovalQueue) || (gridType == GridColumn.TypeOfGrid.HistoryApprovalQueue))
                                whereClause = GridColumn2.GetSqlFilterWhereClauseForTextColumn(cf.Condition as RuleTextNode2, aps.es.Source, "Name", parmName, ref parmValue);
                            else if (gridType == GridColumn.TypeOfGrid.HistoryApprovalQueue)
                                whereClause = GridColumn2.GetSqlFilterWhereClauseForTextColumn(cf.Condition as RuleTextNode2, apsComp.es.Source, "ApprovalProcessName", parmName, ref parmValue);
                            isClauseCreated = !String.IsNullOrEmpty(whereClause);
                            break;

                        // Keys not found in columnInfoItems are ignored.
                        default:
                            if (columnInfoItems.AllKeys.Contains(cf.ColumnKey))
                            {
                                GridColumn.ColumnInfo info = columnInfoItems.FromKey(cf.ColumnKey);
                                // Document-type fields get both a join and a where clause from the
                                // helper, which also adds their parameters.
                                if (info.FieldTypeEnum == GridColumn.TypeOfField.DocType)
                                    GetSqlFilterJoinAndWhereClausesForDocTypeFieldColumn(ref joinClause, ref whereClause, isPostScan, info.isMemoField, cf.Condition, gridType, info.DataType, info.OriginalKey, parms, i);
                                else if (info.FieldTypeEnum == GridColumn.TypeOfField.System)
                                {
                                    #region System field

                                    // Browse and search grids read system fields straight from
                                    // their views; other grids use the document tables and may
                                    // need joins.
                                    if (gridType == GridColumn.TypeOfGrid.BrowseCatalog)
                                    {
                                        switch (info.SystemFieldType.Value)
                                        {
                                            case SystemField.TypeOfField.DateCreated:
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForDateColumn(cf.Condition as RuleDateNode2, qCat.es.Source, "DocCreatedUtc", parmName, ref parmValue, ref parmValue2, false, false);
                                                break;
                                            case SystemField.TypeOfField.DateModified:
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForDateColumn(cf.Condition as RuleDateNode2, qCat.es.Source, "DocVersionCreatedUtc", parmName, ref parmValue, ref parmValue2, false, false);
                                                break;
                                            case SystemField.TypeOfField.FileSize:
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForNumericColumn(cf.Condition as RuleNumberNode2, qCat.es.Source, "FileSize", parmName, ref parmValue);
                                                break;
                                            case SystemField.TypeOfField.PagesCaptured:
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForNumericColumn(cf.Condition as RuleNumberNode2, qCat.es.Source, "PagesCaptured", parmName, ref parmValue);
                                                break;
                                            case SystemField.TypeOfField.VersionMajor:
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForNumericColumn(cf.Condition as RuleNumberNode2, qCat.es.Source, "VersionMajor", parmName, ref parmValue);
                                                break;
                                        }
                                    }
                                    else if (gridType == GridColumn.TypeOfGrid.FieldOnlySearch || gridType == GridColumn.TypeOfGrid.Searchv7)
                                    {
                                        switch (info.SystemFieldType.Value)
                                        {
                                            case SystemField.TypeOfField.DateCreated:
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForDateColumn(cf.Condition as RuleDateNode2, qSearch.es.Source, "DocCreatedUtc", parmName, ref parmValue, ref parmValue2, false, false);
                                                break;
                                            case SystemField.TypeOfField.DateModified:
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForDateColumn(cf.Condition as RuleDateNode2, qSearch.es.Source, "CurrentDocVersionCreatedUtc", parmName, ref parmValue, ref parmValue2, false, false);
                                                break;
                                            case SystemField.TypeOfField.FileSize:
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForNumericColumn(cf.Condition as RuleNumberNode2, qSearch.es.Source, "CurrentFileSize", parmName, ref parmValue);
                                                break;
                                            case SystemField.TypeOfField.PagesCaptured:
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForNumericColumn(cf.Condition as RuleNumberNode2, qSearch.es.Source, "CurrentPagesCaptured", parmName, ref parmValue);
                                                break;
                                            case SystemField.TypeOfField.VersionMajor:
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForNumericColumn(cf.Condition as RuleNumberNode2, qSearch.es.Source, "CurrentVersionMajor", parmName, ref parmValue);
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // Document table path: dates, sizes, pages and versions
                                        // live on different tables, so some cases add a join and
                                        // use its fixed alias.
                                        switch (info.SystemFieldType.Value)
                                        {
                                            case SystemField.TypeOfField.DateCreated:
                                                // The coding queue reads the post-scan document's
                                                // creation time instead of the document's.
                                                if (gridType == GridColumn.TypeOfGrid.CodingQueue)
                                                {
                                                    PostScanDocument postScan = new PostScanDocument();
                                                    whereClause = GridColumn2.GetSqlFilterWhereClauseForDateColumn(cf.Condition as RuleDateNode2, postScan.es.Source, "CreatedUtc", parmName, ref parmValue, ref parmValue2, false, false);
                                                }
                                                else whereClause = GridColumn2.GetSqlFilterWhereClauseForDateColumn(cf.Condition as RuleDateNode2, docBus.es.Source, "CreatedUtc", parmName, ref parmValue, ref parmValue2, false, false);
                                                break;

                                            case SystemField.TypeOfField.DateModified:
                                                // The join helper receives the shared joinedTables
                                                // list; the where clause uses alias fil_dv from that
                                                // join.
                                                joinClause = GridColumn.GetDocumentVersionToDocumentJoinClause(joinedTables);
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForDateColumn(cf.Condition as RuleDateNode2, "fil_dv", "CreatedUtc", parmName, ref parmValue, ref parmValue2, false, false);
                                                break;

                                            case SystemField.TypeOfField.FileSize:
                                                // File size comes from the version file table,
                                                // aliased fil_dvf.
                                                joinClause = GridColumn.GetDocumentVersionFileToDocumentVersionJoinClause(joinedTables);
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForNumericColumn(cf.Condition as RuleNumberNode2, "fil_dvf", "FileSize", parmName, ref parmValue);
                                                break;

                                            case SystemField.TypeOfField.PagesCaptured:
                                                joinClause = GridColumn.GetDocumentVersionToDocumentJoinClause(joinedTables);
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForNumericColumn(cf.Condition as RuleNumberNode2, "fil_dv", "PagesCaptured", parmName, ref parmValue);
                                                break;

                                            case SystemField.TypeOfField.VersionMajor:
                                                joinClause = GridColumn.GetDocumentVersionToDocumentJoinClause(joinedTables);
                                                whereClause = GridColumn2.GetSqlFilterWhereClauseForNumericColumn(cf.Condition as RuleNumberNode2, "fil_dv", "VersionMajor", parmName, ref parmValue);
                                                break;
                                        }
                                    }

                                    #endregion

                                    // System fields add their parameters here because
                                    // isClauseCreated stays false on this path; "_2" carries the
                                    // upper bound of a date Equals range.
                                    if (parmValue != null)
                                        parms.Add(parmName, parmValue);
                                    if (parmValue2 != null)
                                        parms.Add(parmName + "_2", parmValue2);
                                }
                            }
                            break;
                    }

                    #endregion

                    // Joins are appended in filter order, before any where text, so each clause
                    // can use the aliases its join created.
                    if (!String.IsNullOrEmpty(joinClause))
                        sbSqlJoins.Append(joinClause);
                    if (!String.IsNullOrEmpty(whereClause))
                    {
                        // The first clause opens with WHERE and later ones are ANDed; a caller
                        // passing a non-empty builder gets AND on the first clause too.
                        if (sbSqlWhere.Length == 0)
                            sbSqlWhere.Append(" WHERE");
                        else
                            sbSqlWhere.Append(" AND");
                        sbSqlWhere.Append(whereClause);
                    }
                    if (isClauseCreated)
                    {
                        if (parmValue != null)
                            parms.Add(parmName, parmValue);
                        if (parmValue2 != null)
                            parms.Add(parmName + "_2", parmValue2);
                    }
                }
            }
        }

        #endregion

        #region Public - GetSqlFilterXXXColumn

        /// <param name="parmName">The name of the parameter (e.g., "filter1").  Note: Do NOT include the at symbol (e.g., "@filter1")</param>
        public static String GetSqlFilterWhereClauseForTextColumn(
            RuleTextNode2 condition,
            String        source,
            String        parmName,
            ref object    parmValue
            )
        {
            // A null condition, including one whose `as` cast failed, yields no clause and leaves
            // parmValue unchanged.
            if (condition == null)
                return "";

            String clause = "";
            // {0} is the column expression and {1} the parameter name; a rule with no case leaves
            // the clause empty and the method returns "".
            switch (condition.Rule)
            {
                case TextFilterRules2.BeginsWith:
                    clause = " {0} LIKE @{1}";
                    // Example: BeginsWith "abc" gives " [T].[C] LIKE @p" with value "abc%".
                    parmValue = condition.Value + "%";
                    break;
                case TextFilterRules2.EndsWith:
                    clause = " {0} LIKE @{1}";
                    parmValue = "%" + condition.Value;
                    break;
                case TextFilterRules2.Contains:
                    clause = " {0} LIKE @{1}";
                    parmValue = "%" + condition.Value + "%";
                    break;
                case TextFilterRules2.DoesNotContain:
                    clause = " {0} NOT LIKE @{1}";
                    parmValue = "%" + condition.Value + "%";
                    break;
                case TextFilterRules2.Equals:
                    clause = " {0} = @{1}";
                    parmValue = condition.Value;
                    break;
                case TextFilterRules2.DoesNotEqual:
                    clause = " {0} != @{1}";
                    parmValue = condition.Value;
                    break;
                // Null rules treat an empty string like NULL and set no parameter value.
                case TextFilterRules2.IsNull:
                    clause = " ({0} IS NULL OR {0}  = '')";
                    break;
                case TextFilterRules2.IsNotNull:
                    clause = " ({0} IS NOT NULL AND {0} != '')";
                    break;
            }

            // String.Format repeats {0} wherever the column is used, as in the null checks.
            return String.Format(clause, source, parmName);
        }

        /// <summary>
        /// Wraps the table and column in brackets, e.g. "[T].[Name]", then uses the source-based
        /// overload.
        /// </summary>
        public static String GetSqlFilterWhereClauseForTextColumn(
            RuleTextNode2 condition,
            String        tableName,
            String        columnName,
            String        parmName,
            ref object    parmValue
            )
        {
            String source = String.Format("[{0}].[{1}]", tableName, columnName);
            return GetSqlFilterWhereClauseForTextColumn(condition, source, parmName, ref parmValue);
        }

        public static String GetSqlFilterWhereClauseForFilenameInFilePathTextColumn(
            RuleTextNode2 condition,
            String        tableName,
            String        columnName,
            String        parmName,
            ref object    parmValue
            )
        {
            // REVERSE plus CHARINDEX finds the last backslash and RIGHT keeps what follows; for
            // "C:\a\b.txt" CHARINDEX is 6, so RIGHT takes 5 characters, "b.txt".
            String source = String.Format("RIGHT([{0}].[{1}], CHARINDEX('\\', REVERSE([{0}].[{1}])) - 1)", tableName, columnName);
            return GetSqlFilterWhereClauseForTextColumn(condition, source, parmName, ref parmValue);
        }

        /// <param name="parmName">The name of the parameter (e.g., "filter1").  Note: Do NOT include the at symbol (e.g., "@filter1")</param>
        public static String GetSqlFilterWhereClauseForNumericColumn(
            RuleNumberNode2 condition,
            String          tableName,
            String          columnName,
            String          parmName,
            ref object      parmValue
            )
        {
            // No condition means no clause, as in the text helper.
            if (condition == null)
                return "";

            String clause = "";
            // {0} table, {1} column, {2} parameter name; unmatched rules return "".
            switch (condition.Rule)
            {
                case NumericFilterRules2.GreaterThan:
                    clause = " [{0}].[{1}] > @{2}";
                    // The decimal is boxed as the parameter value.
                    parmValue = (object)condition.Value;
                    break;
                case NumericFilterRules2.GreaterThanOrEqualTo:
                    clause = " [{0}].[{1}] >= @{2}";
                    parmValue = (object)condition.Value;
                    break;
                case NumericFilterRules2.LessThan:
                    clause = " [{0}].[{1}] < @{2}";
                    parmValue = (object)condition.Value;
                    break;
                case NumericFilterRules2.LessThanOrEqualTo:
                    clause = " [{0}].[{1}] <= @{2}";
                    parmValue = (object)condition.Value;
                    break;
                case NumericFilterRules2.Equals:
                    clause = " [{0}].[{1}] = @{2}";
                    parmValue = (object)condition.Value;
                    break;
                case NumericFilterRules2.DoesNotEqual:
                    clause = " [{0}].[{1}] != @{2}";
                    parmValue = (object)condition.Value;
                    break;
                // Null rules set no parameter value.
                case NumericFilterRules2.IsNull:
                    clause = " ([{0}].[{1}] IS NULL OR [{0}].[IndexFieldText] = '')";
                    break;
                case NumericFilterRules2.IsNotNull:
                    clause = " ([{0}].[{1}] IS NOT NULL AND [{0}].[IndexFieldText] != '')";
                    break;
            }

            return String.Format(clause, tableName, columnName, parmName);
        }

        /// <param name="parmName">The name of the parameter (e.g., "filter1").  Note: Do NOT include the at symbol (e.g., "@filter1")</param>
        public static String GetSqlFilterWhereClauseForDateColumn(
            RuleDateNode2  condition,
            String         tableName,
            String         columnName,
            String         parmName,
            ref object     parmValue, 
            ref object     parmValue2,
            Boolean        isDocTypeField, 
            Boolean        isPostScan
            )
        {
            // No condition means no clause and no parameter values.
            if (condition == null)
                return "";

            String clause = "";
            switch (condition.Rule)
            {
                case DateTimeFilterRules2.Before:
                    // A value equal to DateTime.MinValue.Date counts as no date entered, so
                    // comparison rules return no clause.
                    if (condition.Value == DateTime.MinValue.Date)
                        return "";
                    clause = " [{0}].[{1}] < @{2}";
                    // Before compares against midnight at the start of the chosen day, so any time
                    // on that day is excluded.
                    parmValue = new DateTime(condition.Value.Year, condition.Value.Month, condition.Value.Day);
                    break;
                case DateTimeFilterRules2.After:
                    if (condition.Value == DateTime.MinValue.Date)
                        return "";
                    clause = " [{0}].[{1}] > @{2}";
                    // After compares against 23:59:59 of the chosen day, so matches start on the
                    // following day.
                    parmValue = new DateTime(condition.Value.Year, condition.Value.Month, condition.Value.Day, 23, 59, 59);
                    break;
                case DateTimeFilterRules2.Equals:
                    if (condition.Value == DateTime.MinValue.Date)
                        return "";
                    // Equals spans a whole day: for day D, @p is D at midnight and @p_2 is
                    // 23:59:59 later, given a Value at midnight.
                    clause = " ([{0}].[{1}] >= @{2} AND [{0}].[{1}] <= @{3})";
                    parmValue = new DateTime(condition.Value.Year, condition.Value.Month, condition.Value.Day);
                    parmValue2 = condition.Value.AddHours(23).AddMinutes(59).AddSeconds(59);
                    break;
                case DateTimeFilterRules2.DoesNotEqual:
                    if (condition.Value == DateTime.MinValue.Date)
                        return "";
                    clause = " [{0}].[{1}] != @{2}";
                    parmValue = (object)condition.Value;
                    break;
                case DateTimeFilterRules2.IsNull:
                    // For document-type fields an empty text column also counts as null; post-scan
                    // rows use FieldText, others IndexFieldText.
                    clause = " ([{0}].[{1}] IS NULL";
                    if (isDocTypeField)
                    {
                        if (isPostScan)
                            clause += " OR [{0}].[FieldText] = ''";
                        else
                            clause += " OR [{0}].[IndexFieldText] = ''";
                    }
                    clause += ")";
                    break;
                case DateTimeFilterRules2.IsNotNull:
                    clause = " ([{0}].[{1}] IS NOT NULL";
                    if (isDocTypeField)
                    {
                        if (isPostScan)
                            clause += " AND [{0}].[FieldText] != ''";
                        else
                            clause += " AND [{0}].[IndexFieldText] != ''";
                    }
                    clause += ")";
                    break;
                // DATEADD over DATEDIFF from day 0 truncates both sides to midnight, so only the
                // day is compared, against the database server's current date minus one; no
                // parameters are set.
                case DateTimeFilterRules2.Yesterday:
                    clause = " DATEADD(dd, DATEDIFF(dd,0,[{0}].[{1}]), 0) = DATEADD(dd, DATEDIFF(dd,0,GETDATE()), 0) - 1";
                    break;
                case DateTimeFilterRules2.Today:
                    clause = " DATEADD(dd, DATEDIFF(dd,0,[{0}].[{1}]), 0) = DATEADD(dd, DATEDIFF(dd,0,GETDATE()), 0)";
                    break;
                case DateTimeFilterRules2.Tomorrow:
                    clause = " DATEADD(dd, DATEDIFF(dd,0,[{0}].[{1}]), 0) = DATEADD(dd, DATEDIFF(dd,0,GETDATE()), 0) + 1";
                    break;
            }

            // {3} becomes the "_2" name, matching the second parameter that callers add for the
            // Equals range.
            return String.Format(clause, tableName, columnName, parmName, parmName + "_2");
        }

        /// <summary>
        /// Returns the JOIN and WHERE clauses for the specified FilteringNode (i.e., condition).
        /// </summary>
        public static void GetSqlFilterJoinAndWhereClausesForDocTypeFieldColumn(
            ref String               sbSqlJoins, 
            ref String               sbSqlWhere, 
            Boolean                  isPostScan,
            Boolean                  isMemoField,
            IFilteringNode2          condition, 
            GridColumn.TypeOfGrid    gridType, 
            GridColumn.TypeOfData    dataType, 
            String                   docTypeFieldName,
            esParameters             parms,
            int                      index
            )
        {
            // Created only to read their table names.
            Document docBus         = new Document();
            PostScanDocument postScan = new PostScanDocument();
            DocType docTypeBus      = new DocType();
            DocTypeField dfBus      = new DocTypeField();
            DocumentField dfvBus     = new DocumentField();
            PostScanDocumentField psdf = new PostScanDocumentField();
            DocumentVersionFileCB cb    = new DocumentVersionFileCB();
            DocumentS qSearch = new DocumentS();

            // By default the field definition joins through the doc type table's Id and the values
            // through the document table's Id.
            String sourceSwitch     = docTypeBus.es.Source;
            String joinColumnSwitch = "Id";

            String sourceData     = docBus.es.Source;
            String joinColumnData = "Id";

            // Browse and search views carry DocTypeId and DocumentId on one row, so both joins
            // start from the view.
            if (gridType == GridColumn.TypeOfGrid.BrowseCatalog)
            {
                sourceSwitch = cb.es.Source;
                joinColumnSwitch = "DocTypeId";

                sourceData = cb.es.Source;
                joinColumnData = "DocumentId";
            }
            else if(gridType == GridColumn.TypeOfGrid.FieldOnlySearch || gridType == GridColumn.TypeOfGrid.Searchv7)
            {
                sourceSwitch = qSearch.es.Source;
                joinColumnSwitch = "DocTypeId";

                sourceData = qSearch.es.Source;
                joinColumnData = "DocumentId";
            }

            StringBuilder sbSqlJoin = new StringBuilder();
            // Example for index 2: aliases fil_dtf2 and fil_df2, parameters fil_dtfn2 for the
            // field name and fil_dtfv2 for the value.
            String switchSource = "fil_dtf" + index.ToString();
            String dataSource   = "fil_df" + index.ToString();
            String parmName  = "fil_dtfn" + index.ToString();
            // Holds the value parameter's name, not a value.
            String parmValue = "fil_dtfv" + index.ToString();
            // INNER JOIN keeps only rows whose document type has a field with the given name,
            // matched through @fil_dtfnN.
            sbSqlJoin.AppendFormat(" INNER JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{1}].[{5}] = @{6}",
            dfBus.es.Source, switchSource, sourceSwitch, joinColumnSwitch, "DocTypeId", "Name", parmName);
            // LEFT JOIN keeps documents with no stored value for the field, so the null rules can
            // still match them; post-scan rows join on the post-scan document Id.
            if (isPostScan)
            {
                sbSqlJoin.AppendFormat(" LEFT JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{5}].[{6}] = [{1}].[{7}]",
                    psdf.es.Source, dataSource, switchSource, "Id", "DocTypeFieldId", postScan.es.Source, "Id", "PostScanDocumentId");
            }
            else
            {
                sbSqlJoin.AppendFormat(" LEFT JOIN [{0}] AS [{1}] ON [{2}].[{3}] = [{1}].[{4}] AND [{5}].[{6}] = [{1}].[{7}]",
                    dfvBus.es.Source, dataSource, switchSource, "Id", "DocTypeFieldId", sourceData, joinColumnData, "DocumentId");
            }
            // Cleared so a condition that yields no clause leaves the where text empty.
            sbSqlWhere = "";

            object parmValueObject  = null;
            object parmValue2Object = null;
            // Data type picks the value column: post-scan tables use Field* columns, others
            // IndexField*, and memo text fields use MemoFieldText.
            switch (dataType)
            {
                case GridColumn.TypeOfData.Numeric:
                    if (isPostScan)
                    {
                        sbSqlWhere = GridColumn2.GetSqlFilterWhereClauseForNumericColumn(
                            condition as RuleNumberNode2, dataSource, "FieldNumeric", parmValue, ref parmValueObject);
                    }
                    else
                    {
                        sbSqlWhere = GridColumn2.GetSqlFilterWhereClauseForNumericColumn(
                            condition as RuleNumberNode2, dataSource, "IndexFieldNumeric", parmValue, ref parmValueObject);
                    }
                    break;

                case GridColumn.TypeOfData.Date:
                    if (isPostScan)
                    {
                        // The true flags make date null checks also test the field's text column.
                        sbSqlWhere = GridColumn2.GetSqlFilterWhereClauseForDateColumn(
                            condition as RuleDateNode2, dataSource, "FieldDate", parmValue, ref parmValueObject, ref parmValue2Object, true, true);
                    }
                    else
                    {
                        sbSqlWhere = GridColumn2.GetSqlFilterWhereClauseForDateColumn(
                            condition as RuleDateNode2, dataSource, "IndexFieldDate", parmValue, ref parmValueObject, ref parmValue2Object, true, false);
                    }
                    break;

                case GridColumn.TypeOfData.Text:
                // Any other data type is filtered as text.
                default:
                    if (isPostScan)
                    {
                        sbSqlWhere = GridColumn2.GetSqlFilterWhereClauseForTextColumn(
                           condition as RuleTextNode2, dataSource, "FieldText", parmValue, ref parmValueObject);
                    }
                    else
                    {
                        String columnName = isMemoField ? "MemoFieldText" : "IndexFieldText";
                        sbSqlWhere = GridColumn2.GetSqlFilterWhereClauseForTextColumn(
                           condition as RuleTextNode2, dataSource, columnName, parmValue, ref parmValueObject);
                    }
                    break;
            }

            // With no where clause the caller's join text is left as passed and no parameters are
            // added.
            if (String.IsNullOrEmpty(sbSqlWhere))
                return;

            // The field name parameter is added whenever a clause exists; the value parameters
            // only when the helper set them.
            parms.Add(parmName, docTypeFieldName);
            if (parmValueObject != null)
                parms.Add(parmValue, parmValueObject);
            if (parmValue2Object != null)
                parms.Add(parmValue + "_2", parmValue2Object);

            // The join is handed back only after a clause was produced, so a join is never emitted
            // without its parameters.
            sbSqlJoins = sbSqlJoin.ToString();
        }

        #endregion
    }

    #endregion
}
