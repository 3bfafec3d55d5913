/*
 * Builds hand-written T-SQL against the approval step table. It uses that SQL to fill this
 * EntitySpaces collection or to return counts, document id sets and per-user tallies. Most queries
 * keep only the latest step of each document and approval process pair: a row survives when its
 * CreatedUtc equals the largest CreatedUtc of its pair. The three paged loaders and their count
 * twins share one shape: a UNION derived table of the rows a user may see, a join builder, a where
 * builder and, for loaders, a two-CTE row-number page cut. Values reach the server as named @
 * parameters; the text holds only names, enum names and sort expressions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects;
using System.Text;
using QueryType = EntitySpaces.Interfaces.esQueryType;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Instance loaders fill this collection itself. The static helpers create a throwaway
	/// collection or entity mostly to borrow es.Source, the step table name, and its Load,
	/// ExecuteScalar or ExecuteNonQuery. The generic IEnumerable implementation lets callers
	/// iterate ApprovalProcessStep entities directly.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("ApprovalProcessStepCollection")]
    public class ApprovalProcessStepCollection : esApprovalProcessStepCollection, System.Collections.Generic.IEnumerable<ApprovalProcessStep>
    {
        public enum DirectionType
        {
            Rejection,
            Approval
        }

        /// <summary>
        /// Used as a custom order table to signify a sort by the previous approval process member.
        /// </summary>
        public const string OrderByPrevMember = "OrderByPrevMember";

        /// <summary>
        /// Used as a custom order table to signify a sort by the next approval process member.
        /// </summary>
        public const string OrderByNextMember = "OrderByNextMember";

        /// <summary>
        /// Used as a custom order table/column to signify the computed column sort, where sort
        /// is based on the ApprovalProcessStep.CreatedUtc plus the ApprovalProcess.DeadlineMultiplier
        /// * ApprovalProcess.DeadlineIntervalInMinutes
        /// </summary>
        public const string OrderByProcessDeadline = "OrderByProcessDeadline";

        /// <summary>
        /// Used as a custom order table/column to signify the computed column sort, where sort
        /// is based on the ApprovalProcessStep.CreatedUtc plus the ApprovalProcessMember.DeadlineMultiplier
        /// * ApprovalProcessMember.DeadlineIntervalInMinutes
        /// </summary>
        public const string OrderByMemberDeadline = "OrderByMemberDeadline";

        /// <summary>
        /// Used as a custom order table/column to signify the computed column sort, where sort
        /// is based on a few column values and special logic.
        /// </summary>
        public const string OrderByProcessDirection = "OrderByProcessDirection";

        #region Load By User Paged
        /// <summary>
        /// This is the EntitySpaces query shared by GetDynamicQuery, the Query property and
        /// Load(ApprovalProcessStepQuery). It is created lazily on first access. QueryReset sets it
        /// back to null so the next access builds a fresh one. The SQL-string loaders in this class
        /// never read or set it.
        /// </summary>
        private ApprovalProcessStepQuery query;

        /// <summary>
        /// Loads a collection of ApprovalProcessStep from the database. Loads a paged list of queued
        /// approval processes for the most recent step for each document.
        /// </summary>
        public bool LoadByUserPaged(System.Guid userId, Guid? documentId, int pageNumber, int pageSize,
            DocTypeFieldDataType orderDataType, string orderTable, string orderColumn, string orderCustom,
            bool orderDescending, Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            // These entity instances are never loaded; each one only lends its es.Source table
            // name to the SQL text. The batch built below has three parts. CTE [Keys] keeps the
            // first pageNumber * pageSize visible latest steps with their sort values and row
            // number. CTE [SelectedKeys] keeps the last pageSize of those. The final SELECT
            // returns that page in row-number order.
            ApprovalProcessMember _qapm = new ApprovalProcessMember();
            ApprovalProcess _qap = new ApprovalProcess();
            ApprovalProcessStepCompletion _qapsc = new ApprovalProcessStepCompletion();
            ApprovalProcessStatus _qaps = new ApprovalProcessStatus();
            DocumentPacketCompletion _qdpc = new DocumentPacketCompletion();
            DocumentVersion _qdv = new DocumentVersion();
            DocumentVersionFile _qdvf = new DocumentVersionFile();
            DocType _qdt = new DocType();
            Catalog _qc = new Catalog();
            GroupMembership _qgm = new GroupMembership();
            DocTypeField _qdtf = new DocTypeField();
            DocumentField _qdf = new DocumentField();
            Document _qd = new Document();

            // Get a list of IDs for users that this user is a substitute for, if any.
            Guid[] substitutedForUserIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
            // The placeholder list embedded in every IN clause below comes from
            // substitutedForUserIds. The values added by Common.AddUserIdInClauseParamValues near
            // the end come from the same array. The two calls must keep receiving the same array,
            // or the placeholder names will not line up with their values.
            string substitutedForUserInClauseParams = Common.GetUserIdInClauseParams(substitutedForUserIds);

            // Get order flags.
            bool orderByDocTypeField = ((orderTable == _qdtf.es.Source) && (orderColumn == "Name"));
            // The next and previous member flags only add a join. Their sort column comes from the
            // generic else branch as [OrderByNextMember].[orderColumn] or
            // [OrderByPrevMember].[orderColumn]. That reference resolves against the alias of the
            // same name added to subSql2. The other flags each match a distinct orderColumn value,
            // so at most one of them is set.
            bool orderByNextMember = (orderTable == OrderByNextMember);
            bool orderByPrevMember = (orderTable == OrderByPrevMember);
            bool orderByMemberDeadline = ((orderTable == this.es.Source) && (orderColumn == OrderByMemberDeadline));
            bool orderByStatus = (orderColumn == "OrderByApprovalProcessStatus");
            bool orderByCompletion = (orderColumn == "OrderByPacketCompletion");
            bool orderByDirection = ((orderTable == this.es.Source) && (orderColumn == "Direction"));

            // Sort direction.
            string direction = "ASC";
            // The only text that reaches QueuePageOrder.StepRowNumber as the sort direction is the
            // literal ASC or DESC chosen here, never caller text.
            if (orderDescending)
                direction = "DESC";

            // Build the SQL query.
            esParameters dynamicSqlParams = new esParameters();
            string sql = "";

            // The whole statement is one string, so both CTE names stay in scope for the final
            // SELECT. TOP keeps pageNumber * pageSize rows. For example, page 3 with 20 rows per
            // page keeps 60 rows here before the later cut takes the last 20.
            sql = "WITH [Keys] AS (";
            sql += string.Format("SELECT TOP (@pageNumber * @pageSize) [{0}].*", this.es.Source);
            // pageNumber and pageSize are sent as parameters. The server evaluates them in both
            // TOP expressions and in the AdmRow comparison of [SelectedKeys].
            dynamicSqlParams.Add("pageNumber", pageNumber);
            dynamicSqlParams.Add("pageSize", pageSize);

            // If we need to order by the field of a DocType, sort orderTable is the table name for
            // whatever type of field the DocType has. Find out what it is here.
            string orderColumnName = String.Empty;   // The SQL ORDER BY column.
            // The second sort expression stays empty for the Numeric, Date and Text field sorts
            // and for the generic column. In those cases no [AdmOrderByColumn2] is selected.
            string orderColumn2Name = String.Empty;  // Additional optional SQL ORDER BY column.
            if (orderByDocTypeField)
            {
                // The column order depends on the field type.
                switch (orderDataType)
                {
                    // A DocType field sort reads from the DocumentField row joined for the field
                    // whose name arrives in orderCustom. Numeric and Date use their typed index
                    // columns, so values order by number or date rather than by text.
                    case DocTypeFieldDataType.Numeric:
                        orderColumnName = String.Format(" [{0}].[{1}]", _qdf.es.Source, DocumentField.ColumnNames.IndexFieldNumeric);
                        break;
                    case DocTypeFieldDataType.Date:
                        orderColumnName = String.Format(" [{0}].[{1}]", _qdf.es.Source, DocumentField.ColumnNames.IndexFieldDate);
                        break;
                    case DocTypeFieldDataType.Text:
                    // Text and any other data type sort on the index text concatenated with the
                    // memo text. Two documents with the same index text are therefore ordered by
                    // their memo text.
                    default:
                        orderColumnName = String.Format(" ([{0}].[{1}]+[{0}].[{2}])", _qdf.es.Source, DocumentField.ColumnNames.IndexFieldText, DocumentField.ColumnNames.MemoFieldText);
                        break;
                }
            }
            else if (orderByCompletion)
            {
                // The column order depends on the type of completion.
                orderColumnName = String.Format(" [{0}].[{1}]", _qdpc.es.Source, DocumentPacketCompletion.ColumnNames.CompletionType);
                // For a completion sort, the primary key is the completion type from the
                // DocumentPacketCompletion join that PacketCompletion.GetPacketCompletionJoin adds
                // later. Rows with equal completion type fall back to the file base name of the
                // joined document version.
                orderColumn2Name = String.Format(" [{0}].[{1}]", _qdvf.es.Source, DocumentVersionFile.ColumnNames.BaseName);
            }
            else if (orderByStatus)
            {
                // A status sort orders first by DocType name, then by the status type of the
                // ApprovalProcessStatus row. That row is joined for the approval process whose id
                // is passed in orderCustom.
                orderColumnName = String.Format(" [{0}].[{1}]", _qdt.es.Source, DocType.ColumnNames.Name);
                orderColumn2Name = String.Format(" [{0}].[{1}]", _qaps.es.Source, ApprovalProcessStatus.ColumnNames.StatusType);
            }
            else if (orderByDirection)
            {
                // The Direction column maps to a rank: Rejected is 0, Approved is 1, New is 2 and
                // any other value is NULL. Ascending therefore lists rejected, then approved, then
                // new, and SQL Server places NULL ranks before all of them. Equal ranks are
                // ordered by approval process name.
                orderColumnName = " CASE Direction WHEN 'Approved' THEN 1 WHEN 'Rejected' THEN 0 WHEN 'New' THEN 2 END";
                orderColumn2Name = String.Format(" [{0}].[{1}]", _qap.es.Source, ApprovalProcess.ColumnNames.Name);
            }
            else if (orderByMemberDeadline)
            {
                // The member deadline is CreatedUtc plus DeadlineMultiplier *
                // DeadlineIntervalInMinutes minutes. For example, a multiplier of 3 and an
                // interval of 60 move a step created at 08:00 to 11:00. Equal deadlines fall back
                // to CreatedUtc.
                orderColumnName = String.Format(" DATEADD(\"mi\", ([{0}].[{1}] * [{0}].[{2}]), [{3}].[{4}])", _qapm.es.Source, ApprovalProcessMember.ColumnNames.DeadlineMultiplier, ApprovalProcessMember.ColumnNames.DeadlineIntervalInMinutes, this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc);
                orderColumn2Name = String.Format(" [{0}].[{1}]", this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc);
            }
            else
            {
                // This is the generic sort column, formatted from caller text. A null table or
                // column becomes an empty name. Each ] is doubled so the whole value stays inside
                // one bracketed identifier. For example, table Document and column Title give
                // [Document].[Title], and a]b becomes [a]]b].
                orderColumnName = String.Format(" [{0}].[{1}]", (orderTable ?? string.Empty).Replace("]", "]]"), (orderColumn ?? string.Empty).Replace("]", "]]"));
            }
            // The sort expressions are also selected as [AdmOrderByColumn] and, when present,
            // [AdmOrderByColumn2]. Because [SelectedKeys] and the final SELECT use *, these values
            // travel into the rows loaded by the collection.
            sql += String.Format(", {0} AS [AdmOrderByColumn]", orderColumnName);
            if (!string.IsNullOrEmpty(orderColumn2Name))
            {
                sql += String.Format(", {0} AS [AdmOrderByColumn2]", orderColumn2Name);
            }
            // QueuePageOrder.StepRowNumber appends the ranking built from direction, the table
            // name, the field-sort flag and both sort expressions. [SelectedKeys] cuts the page on
            // [Keys].[AdmRow], so the select list of [Keys] has to supply that column.
            sql += QueuePageOrder.StepRowNumber(direction, this.es.Source, orderByDocTypeField, orderColumnName, orderColumn2Name);

            // first subquery to handle joining this user and all of the substitutes of this user
            // at the same time
            sql += " FROM (";

            // Each UNION branch selects only step columns, so every branch yields whole step rows.
            // UNION drops rows reached more than once. For example, a group step reached through
            // two of the substituted users' memberships appears only once.
            string subqueryBase = String.Format(" SELECT [{0}].* FROM [{0}]", this.es.Source);
            // Each step is joined to its approval process member so the branches can test the
            // member's Type, UserId, GroupId and routing type.
            string subqueryJoins = String.Format(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qapm.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMember.ColumnNames.Id);

            // include USER people
            sql += subqueryBase;
            // These joins sit inside each branch. Columns of the joined member table are not
            // selected, so they cannot be seen outside the UNION.
            sql += subqueryJoins;
            // This branch covers direct assignment: the member Type is User and the member's own
            // UserId is one of the substituted-for ids. Enum values are formatted into the text as
            // quoted names, so the comparison only matches stored text equal to the enum name.
            sql += String.Format(" WHERE ([{0}].[{1}] = '{2}' AND [{0}].[{3}] IN ({4}))", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Type, ApprovalProcessMember.MemberType.User, ApprovalProcessMember.ColumnNames.UserId, substitutedForUserInClauseParams);

            // include GROUP people
            sql += " UNION";
            // The group branch adds the group membership and completion joins on top of the same
            // base and member join.
            sql += subqueryBase;
            sql += subqueryJoins;
            // Every membership of the member's group becomes a row. The IN test below can
            // therefore match any of the ids through that group.
            sql += String.Format("LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qgm.es.Source, _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupId, GroupMembership.ColumnNames.GroupId);
            // Completions are joined only when the completing user is the same group member. A
            // NULL completion UserId below therefore means that member has not completed this
            // step.
            sql += String.Format("LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}] ", _qapsc.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.Id, ApprovalProcessStepCompletion.ColumnNames.ApprovalProcessStepId, _qgm.es.Source, GroupMembership.ColumnNames.UserId, ApprovalProcessStepCompletion.ColumnNames.UserId);
            // The group branch requires member Type Group and a membership held by one of the ids.
            // It then applies one of the routing rules that follow.
            sql += String.Format(" WHERE ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5})", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Type, ApprovalProcessMember.MemberType.Group, _qgm.es.Source, GroupMembership.ColumnNames.UserId, substitutedForUserInClauseParams);
            // Multi routing keeps the step for every group member who has no completion row for it
            // yet, so each member sees it until they act.
            sql += String.Format("    AND (([{0}].[{1}] = '{2}' AND [{3}].[{4}] IS NULL)", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupMemberRoutingType, ApprovalProcessMember.GroupRoutingType.Multi, _qapsc.es.Source, ApprovalProcessStepCompletion.ColumnNames.UserId);
            // Review routing keeps the step when no user is set on the step. The next line also
            // keeps it when the step's user is one of the ids.
            sql += String.Format("     OR ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IS NULL)", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupMemberRoutingType, ApprovalProcessMember.GroupRoutingType.Review, this.es.Source, ApprovalProcessStep.ColumnNames.UserId);
            sql += String.Format("     OR ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupMemberRoutingType, ApprovalProcessMember.GroupRoutingType.Review, this.es.Source, ApprovalProcessStep.ColumnNames.UserId, substitutedForUserInClauseParams);
            // Single routing keeps the step only when the step's own UserId is one of the ids. The
            // closing parentheses end the routing OR group and the branch's WHERE.
            sql += String.Format("     OR ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))))", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupMemberRoutingType, ApprovalProcessMember.GroupRoutingType.Single, this.es.Source, ApprovalProcessStep.ColumnNames.UserId, substitutedForUserInClauseParams);

            // include creator
            sql += " UNION";
            sql += subqueryBase;
            sql += subqueryJoins;
            // Creator members match on the step's own UserId, not the member's UserId. A creator
            // step therefore appears only to the user recorded on that step or to their
            // substitutes.
            sql += String.Format(" WHERE ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Type, ApprovalProcessMember.MemberType.Creator, this.es.Source, ApprovalProcessStep.ColumnNames.UserId, substitutedForUserInClauseParams);

            // The UNION is wrapped as a derived table aliased with this.es.Source, the step
            // table's own name. Every later join, sort expression and filter written against that
            // name binds to the visible rows only.
            sql += String.Format(") AS [{0}]", this.es.Source);

            // second subquery to get the rest of the joins to resolve filter clauses
            StringBuilder subSql2 = new StringBuilder();
            // The member join is repeated outside the UNION because member columns are needed by
            // the deadline sort and the filters.
            subSql2.Append(subqueryJoins);
            // Inner joins to process, document, doc type and catalog drop any step whose chain up
            // to a catalog is incomplete.
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qap.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessId, ApprovalProcess.ColumnNames.Id);
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qd.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.Id);
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdt.es.Source, _qd.es.Source, Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qc.es.Source, _qdt.es.Source, DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);
            // The latest version is left-joined, so documents without a matching version still
            // appear, with NULL version and file columns.
            subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdv.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, DocumentVersion.ColumnNames.DocumentId);
            // The joined version has VersionMinor 0 and the highest VersionMajor of its document.
            // For example, versions 1.0, 2.0 and 2.1 join 2.0. If no minor-0 row carries the top
            // major number, no version is joined.
            subSql2.AppendFormat("  AND [{0}].[{1}] = (SELECT MAX([DocumentVersion2].[{1}]) FROM [{0}] AS [DocumentVersion2] WHERE [{0}].[{2}] = [DocumentVersion2].[{2}] AND [{0}].[{3}] = 0)", _qdv.es.Source, DocumentVersion.ColumnNames.VersionMajor, DocumentVersion.ColumnNames.DocumentId, DocumentVersion.ColumnNames.VersionMinor);
            // Every DocumentVersionFile row of the joined version is joined, giving one result row
            // per file.
            subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdvf.es.Source, _qdv.es.Source, DocumentVersion.ColumnNames.Id, DocumentVersionFile.ColumnNames.DocumentVersionId);

            // include apb process status if necessary
            if (orderByStatus)
            {
                // The @approvalProcessId value comes from orderCustom. It is added to the
                // parameters only when orderByStatus is set, the same condition that writes this
                // join.
                subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId", _qaps.es.Source, _qd.es.Source, Document.ColumnNames.Id, ApprovalProcessStatus.ColumnNames.DocumentId, ApprovalProcessStatus.ColumnNames.ApprovalProcessId);
            }

            // include packet completion if necessary
            if (orderByCompletion)
            {
                // GetPacketCompletionJoin receives dynamicSqlParams and orderCustom, so any
                // parameters its join text needs land on the same list that is sent with the
                // query.
                subSql2.Append(PacketCompletion.GetPacketCompletionJoin(dynamicSqlParams, orderCustom));
            }

            // Add sql for doc field if necessary.
            if (orderByDocTypeField)
            {
                // Every DocTypeField of the document's type is joined here, then narrowed to one
                // field by the @docTypeFieldName predicate. DocumentField is left-joined, so a
                // document with no value for that field still appears, with a NULL sort key.
                subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", _qdtf.es.Source, _qdt.es.Source, DocType.ColumnNames.Id, _qdtf.es.Source, DocTypeField.ColumnNames.DocTypeId);
                subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = [{7}].[{8}]", _qdf.es.Source, _qdtf.es.Source, DocTypeField.ColumnNames.Id, _qdf.es.Source, DocumentField.ColumnNames.DocTypeFieldId, _qd.es.Source, Document.ColumnNames.Id, _qdf.es.Source, DocumentField.ColumnNames.DocumentId);
            }

            // Add sql for "next member" if needed.
            if (orderByNextMember)
            {
                // The member table is joined under the alias OrderByNextMember, matching the
                // OrderByNextMember constant. The generic sort column
                // [OrderByNextMember].[orderColumn] reads from this alias. The subquery correlates
                // on ApprovalProcessId and Position + 1.
                subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] AS [OrderByNextMember] ON [OrderByNextMember].[{1}] =", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Id);
                subSql2.AppendFormat("  (SELECT [OrderByNextMember2].[{0}] FROM [{1}] AS [OrderByNextMember2] WHERE [OrderByNextMember2].[{2}] = [OrderByNextMember].[{2}] AND [OrderByNextMember2].[{3}] = ([OrderByNextMember].[{3}] + 1))", ApprovalProcessMember.ColumnNames.Id, _qapm.es.Source, ApprovalProcessMember.ColumnNames.ApprovalProcessId, ApprovalProcessMember.ColumnNames.Position);
            }

            // Add sql for "prev member" if needed.
            if (orderByPrevMember)
            {
                // This join works like the next-member join, with the alias OrderByPrevMember and
                // Position - 1. It is read by the generic sort column when orderTable is
                // OrderByPrevMember.
                subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] AS [OrderByPrevMember] ON [OrderByPrevMember].[{1}] =", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Id);
                subSql2.AppendFormat("  (SELECT [OrderByPrevMember2].[{0}] FROM [{1}] AS [OrderByPrevMember2] WHERE [OrderByPrevMember2].[{2}] = [OrderByPrevMember].[{2}] AND [OrderByPrevMember2].[{3}] = ([OrderByPrevMember].[{3}] - 1))", ApprovalProcessMember.ColumnNames.Id, _qapm.es.Source, ApprovalProcessMember.ColumnNames.ApprovalProcessId, ApprovalProcessMember.ColumnNames.Position);
            }

            // include limited access to documents by field value
            subSql2.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                GridColumn.TypeOfGrid.ApprovalQueue, ref dynamicSqlParams, null));

            // Predicates are kept apart from joins in subSql3 so the helpers below can add to
            // both. When the two are concatenated, every join still comes before the WHERE text.
            StringBuilder subSql3 = new StringBuilder();

            // this is the where clause for the "only get last step for each document/approval process pair"
            subSql3.AppendFormat(" WHERE [{0}].[{1}] = (SELECT MAX([ApprovalProcessStep2].[{1}]) FROM [{0}] AS [ApprovalProcessStep2] WHERE [{0}].[{2}] = [ApprovalProcessStep2].[{2}] AND [{0}].[{3}] = [ApprovalProcessStep2].[{3}])", this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc, ApprovalProcessStep.ColumnNames.DocumentId, ApprovalProcessStep.ColumnNames.ApprovalProcessId);

            // limited access to documents by field value
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                ref dynamicSqlParams, ref subSql3);
            // CreateFilterClauses can append joins to subSql2, predicates to subSql3 and values to
            // dynamicSqlParams. It must run before both builders are appended to sql.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.ApprovalQueue,
                columnFilters, false,
                ref subSql2, ref subSql3, ref dynamicSqlParams, columnInfoItems);

            // Add sql to limit results to a particular document.
            if (documentId.HasValue)
            {
                // @documentId narrows the queue to one document. Its value is added near the end
                // under the same HasValue test.
                subSql3.AppendFormat("  AND [{0}].[{1}] = @documentId", this.es.Source, ApprovalProcessStep.ColumnNames.DocumentId);
            }

            // Add sql to filter to a particular doc type field.
            if (orderByDocTypeField)
            {
                // A leading WHERE or an AND is written depending on whether subSql3 already holds
                // text.
                if (subSql3.Length == 0)
                {
                    subSql3.Append(" WHERE ");
                }
                else
                {
                    subSql3.Append(" AND ");
                }
                subSql3.AppendFormat(" [{0}].[{1}] = @docTypeFieldName", _qdtf.es.Source, DocTypeField.ColumnNames.Name);
            }

            // Joins follow the derived table and precede the where text. String concatenation
            // calls ToString on each builder here.
            sql += subSql2;     // join
            sql += subSql3;     // where

            // ByRowNumber(null) orders [Keys], which decides which rows TOP keeps: the first
            // pageNumber * pageSize by row number.
            sql += QueuePageOrder.ByRowNumber(null);
            sql += "),";

            // [SelectedKeys] keeps rows whose AdmRow is past the previous pages. For example, page
            // 3 with size 20 keeps AdmRow > 40 and TOP 20 gives rows 41 to 60. Page 1 keeps AdmRow
            // > 0.
            sql += "[SelectedKeys] AS (";
            sql += "SELECT TOP (@pageSize)";
            sql += " [Keys].*";
            sql += " FROM [Keys]";
            sql += string.Format(" WHERE [Keys].[{0}] > ((@pageNumber - 1) * @pageSize)",
                "AdmRow");
            sql += QueuePageOrder.ByRowNumber("Keys");
            sql += ")";

            // A CTE's ordering does not carry over to the outer result, so the final SELECT orders
            // by row number again.
            sql += "SELECT [SelectedKeys].* FROM [SelectedKeys]";
            sql += QueuePageOrder.ByRowNumber("SelectedKeys");

            // user id dynamic sql parameters
            Common.AddUserIdInClauseParamValues(dynamicSqlParams, substitutedForUserIds);

            // additional dynamic sql parameters
            if (documentId.HasValue)
            {
                // Values for @documentId, @approvalProcessId and @docTypeFieldName are added under
                // the same conditions that wrote their placeholders. Each placeholder therefore
                // gets exactly one value.
                dynamicSqlParams.Add("documentId", documentId.Value);
            }
            // new Guid(orderCustom) throws when orderCustom is null or not GUID text. That happens
            // before any query is sent.
            if (orderByStatus)
            {
                // if ordering by status, orderCustom is actually the approvalProcessId
                dynamicSqlParams.Add("approvalProcessId", new Guid(orderCustom));
            }
            if (orderByDocTypeField)
            {
                // For a DocType field sort, orderCustom carries the field name, which is matched
                // against DocTypeField.Name.
                dynamicSqlParams.Add("docTypeFieldName", orderCustom);
            }

            // base.Load runs the raw SQL through EntitySpaces and fills this collection with the
            // page's rows, including every column the final SELECT returns.
            return base.Load(QueryType.SQL, sql.ToString(), dynamicSqlParams);
        }
        #endregion

        #region Non-collection static methods used in place of counts of collections
        /// <summary>
        /// Returns an integer count of ApprovalProcessStep entries in the database. Gets a
        /// count of queued approval processes for the most recent step for each document.
        /// The count is of number of rows, not number of distinct DocumentIds.
        /// </summary>
        public static int GetCountByUser(System.Guid userId, Guid? documentId, Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            // Run with deadlock retry.
            return SqlDeadlockRetry.Execute(() =>
            {
                // The core method builds all of its objects, SQL and parameters per call and only
                // reads. The retry wrapper can therefore run it again from scratch after a
                // deadlock. The two strings are passed to SqlDeadlockRetry along with it.
                return GetCountByUserCore(userId, documentId, globalFieldIdToLimitAccess, accessLimitingFieldValues, columnFilters, columnInfoItems);
            }, "ApprovalProcessStepCollection.GetCountByUser", "Workflow");
        }

        /// <summary>
        /// Core approval queue count logic used by GetCountByUser.
        /// </summary>
        private static int GetCountByUserCore(System.Guid userId, Guid? documentId, Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            // This builds the same visibility UNION as LoadByUserPaged, wrapped in SELECT COUNT(*)
            // with no sort, row-number or page CTEs. The collection instance supplies the table
            // name and ExecuteScalar.
            ApprovalProcessStepCollection _qapsc = new ApprovalProcessStepCollection();
            ApprovalProcessMember _qapm = new ApprovalProcessMember();
            ApprovalProcessStepCompletion _qapscc = new ApprovalProcessStepCompletion();
            ApprovalProcess _qap = new ApprovalProcess();
            GroupMembership _qgm = new GroupMembership();
            DocumentVersion _qdv = new DocumentVersion();
            DocumentVersionFile _qdvf = new DocumentVersionFile();
            Document _qd = new Document();
            DocType _qdt = new DocType();
            Catalog _qc = new Catalog();

            // Get a list of IDs for users that this user is a substitute for, if any.
            Guid[] substitutedForUserIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
            // The placeholders and the values added by Common.AddUserIdInClauseParamValues both
            // come from substitutedForUserIds and must stay paired.
            string substitutedForUserInClauseParams = Common.GetUserIdInClauseParams(substitutedForUserIds);


            StringBuilder query1 = new StringBuilder();

            // the output of this union query has to be a single column, thus we select count(*) and union
            // the results of each individual subquery
            query1.Append("SELECT COUNT(*)");
            // The user, group and creator branches below match LoadByUserPaged rule for rule. A
            // change to visibility there has to be repeated here or the count will not match the
            // pages.
            query1.Append(" FROM (");

            // first subquery to handle joining this user and all of the substitutes of this user
            // at the same time
            string subqueryBase = String.Format(" SELECT [{0}].* FROM [{0}]", _qapsc.es.Source);
            // Each branch joins steps to their member so the Type, UserId and routing tests can
            // run inside the UNION.
            string subqueryJoins = String.Format(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qapm.es.Source, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMember.ColumnNames.Id);

            // include USER people
            query1.Append(subqueryBase);
            query1.Append(subqueryJoins);
            query1.Append(String.Format(" WHERE ([{0}].[{1}] = '{2}' AND [{0}].[{3}] IN ({4}))", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Type, ApprovalProcessMember.MemberType.User, ApprovalProcessMember.ColumnNames.UserId, substitutedForUserInClauseParams));

            // include GROUP people
            query1.Append(" UNION");
            query1.Append(subqueryBase);
            query1.Append(subqueryJoins);
            // Group memberships and that member's own completions are joined as in
            // LoadByUserPaged. A NULL completion user means the member has not completed the step.
            query1.Append(String.Format("LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qgm.es.Source, _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupId, GroupMembership.ColumnNames.GroupId));
            query1.Append(String.Format("LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}] ", _qapscc.es.Source, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.Id, ApprovalProcessStepCompletion.ColumnNames.ApprovalProcessStepId, _qgm.es.Source, GroupMembership.ColumnNames.UserId, ApprovalProcessStepCompletion.ColumnNames.UserId));
            query1.Append(String.Format(" WHERE ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5})", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Type, ApprovalProcessMember.MemberType.Group, _qgm.es.Source, GroupMembership.ColumnNames.UserId, substitutedForUserInClauseParams));
            query1.Append(String.Format("    AND (([{0}].[{1}] = '{2}' AND [{3}].[{4}] IS NULL)", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupMemberRoutingType, ApprovalProcessMember.GroupRoutingType.Multi, _qapscc.es.Source, ApprovalProcessStepCompletion.ColumnNames.UserId));
            query1.Append(String.Format("     OR ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IS NULL)", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupMemberRoutingType, ApprovalProcessMember.GroupRoutingType.Review, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.UserId));
            query1.Append(String.Format("     OR ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupMemberRoutingType, ApprovalProcessMember.GroupRoutingType.Review, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.UserId, substitutedForUserInClauseParams));
            query1.Append(String.Format("     OR ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))))", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupMemberRoutingType, ApprovalProcessMember.GroupRoutingType.Single, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.UserId, substitutedForUserInClauseParams));

            // include creator
            query1.Append(" UNION");
            query1.Append(subqueryBase);
            query1.Append(subqueryJoins);
            query1.Append(String.Format(" WHERE ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Type, ApprovalProcessMember.MemberType.Creator, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.UserId, substitutedForUserInClauseParams));

            // The derived table takes this collection's table name as its alias, so the joins in
            // query2 and the filter helpers bind to the visible rows.
            query1.Append(String.Format(") AS [{0}]", _qapsc.es.Source));

            // second subquery to get the rest of the joins to resolve filter clauses

            StringBuilder query2 = new StringBuilder();
            // query2 holds the process, document, doc type and catalog joins needed for filtering.
            // Steps whose chain to a catalog is incomplete are not counted.
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qap.es.Source, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessId, ApprovalProcess.ColumnNames.Id);
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qd.es.Source, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.Id);
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdt.es.Source, _qd.es.Source, Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qc.es.Source, _qdt.es.Source, DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);            // include limited access to documents by field value
            // dynamicSqlParams is created only now. The access-limit and filter helpers add to it
            // by ref, and the user id and document values are added last.
            EntitySpaces.Interfaces.esParameters dynamicSqlParams = new EntitySpaces.Interfaces.esParameters();
            query2.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                GridColumn.TypeOfGrid.ApprovalQueue, ref dynamicSqlParams, null));

            StringBuilder query3 = new StringBuilder();

            // this is the where clause for the "only get last step for each document/approval process pair"
            query3.AppendFormat(" WHERE [{0}].[{1}] = (SELECT MAX([ApprovalProcessStep2].[{1}]) FROM [{0}] AS [ApprovalProcessStep2] WHERE [{0}].[{2}] = [ApprovalProcessStep2].[{2}] AND [{0}].[{3}] = [ApprovalProcessStep2].[{3}])", _qapsc.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc, ApprovalProcessStep.ColumnNames.DocumentId, ApprovalProcessStep.ColumnNames.ApprovalProcessId);

            // limited access to documents by field value
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                ref dynamicSqlParams, ref query3);

            // The document predicate extends the latest-step WHERE with AND. Its value is added
            // below under the same test.
            if (documentId.HasValue)
            {
                query3.AppendFormat(" AND [{0}].[{1}] = @documentId", _qapsc.es.Source, ApprovalProcessStep.ColumnNames.DocumentId);
            }

            // Column filters use the same ApprovalQueue grid type as LoadByUserPaged, so counts
            // and pages filter alike.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.ApprovalQueue, columnFilters, false, ref query2, ref query3, ref dynamicSqlParams, columnInfoItems);

            query1.Append(query2);
            query1.Append(query3);

            // User id values are added after every helper has run. Their placeholder names come
            // from the same array used when the text was built.
            Common.AddUserIdInClauseParamValues(dynamicSqlParams, substitutedForUserIds);
            if (documentId.HasValue)
            {
                dynamicSqlParams.Add("documentId", documentId.Value);
            }

            // COUNT(*) comes back as a boxed int, so the direct cast unboxes it. The result counts
            // joined rows after all filters.
            return (int)_qapsc.ExecuteScalar(QueryType.SQL, query1.ToString(), dynamicSqlParams);
        }
        #endregion

        #region LoadCurrentStepsByDocument
        /// <summary>
        /// Fills the collection with the latest step of every approval process the document has
        /// steps in. That is one row per document and process pair, or more when steps of a pair
        /// share the same CreatedUtc.
        /// </summary>
        public bool LoadCurrentByDocument(System.Guid documentId)
        {
            System.Text.StringBuilder query = new System.Text.StringBuilder();

            // t1 and t2 are two aliases of the same table. The correlated MAX can then compare
            // each row with every step of its own pair.
            query.AppendFormat("SELECT [t1].* FROM [{0}] AS [t1]", this.es.Source);
            query.AppendFormat(" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStep.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", this.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStep.ColumnNames.DocumentId);
            query.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStep.ColumnNames.ApprovalProcessId);
            // The document predicate sits on the outer query. The MAX subquery still groups by
            // both DocumentId and ApprovalProcessId, so each process the document is in keeps its
            // own latest step.
            query.AppendFormat("  AND [t1].[{0}] = @documentId", ApprovalProcessStep.ColumnNames.DocumentId);

            EntitySpaces.Interfaces.esParameters parameters = new EntitySpaces.Interfaces.esParameters();
            parameters.Add("documentId", documentId);

            // Passing documentId as a parameter keeps the SQL text the same for every document.
            return base.Load(QueryType.SQL, query.ToString(), parameters);
        }
        #endregion

        #region GetCountByDocumentAndUser
        /// <summary>
        /// Counts the latest steps of one document that belong to the user or to anyone they
        /// substitute for. It returns an int from COUNT(*), with no retry wrapper.
        /// </summary>
        public static int GetCountByDocumentAndUser(System.Guid documentId, System.Guid userId)
        {
            ApprovalProcessStepCollection _qapscClt = new ApprovalProcessStepCollection();
            ApprovalProcessMember _qapm = new ApprovalProcessMember();
            ApprovalProcessStepCompletion _qapscc = new ApprovalProcessStepCompletion();
            GroupMembership _qgm = new GroupMembership();

            // Get a list of IDs for users that this user is a substitute for, if any.
            Guid[] substitutedForUserIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
            string substitutedForUserInClauseParams = Common.GetUserIdInClauseParams(substitutedForUserIds);

            StringBuilder query = new StringBuilder();

            // Build the SQL query
            query.AppendFormat("SELECT COUNT(*) FROM [{0}] AS [t1]", _qapscClt.es.Source);
            // Each step is joined to its member so the member's UserId, GroupId and routing type
            // can be tested.
            query.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]", _qapm.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, _qapm.es.Source, ApprovalProcessMember.ColumnNames.Id);
            // The membership join is a left join, so steps of User members keep a row with NULL
            // membership columns and can still match on the member's UserId.
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", _qgm.es.Source, _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupId, _qgm.es.Source, GroupMembership.ColumnNames.GroupId);
            // Completions are joined only for the group member's own user. A NULL completion user
            // below means that member has no matching completion row.
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}] AND [{4}].[{5}] = [{6}].[{7}]", _qapscc.es.Source, ApprovalProcessStepCompletion.ColumnNames.Id, _qapscc.es.Source, ApprovalProcessStepCompletion.ColumnNames.ApprovalProcessStepId, _qgm.es.Source, GroupMembership.ColumnNames.UserId, _qapscc.es.Source, ApprovalProcessStepCompletion.ColumnNames.UserId);
            // The latest-step test uses the same correlated MAX over t2 as the other queries.
            query.AppendFormat(" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStep.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", _qapscClt.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStep.ColumnNames.DocumentId);
            query.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStep.ColumnNames.ApprovalProcessId);
            // The first alternative matches when the member's UserId is one of the ids, whatever
            // the member type.
            query.AppendFormat("  AND ([{0}].[{1}] IN ({2})", _qapm.es.Source, ApprovalProcessMember.ColumnNames.UserId, substitutedForUserInClauseParams);
            // The second alternative matches a group membership held by one of the ids, where that
            // member has no completion row yet.
            query.AppendFormat("   OR ([{0}].[{1}] IN ({4}) AND [{2}].[{3}] IS NULL", _qgm.es.Source, GroupMembership.ColumnNames.UserId, _qapscc.es.Source, ApprovalProcessStepCompletion.ColumnNames.UserId, substitutedForUserInClauseParams);
            // Multi routing keeps every such group step. Single routing also needs the step's own
            // UserId to be one of the ids. The closing parentheses end both alternatives.
            query.AppendFormat("    AND ([{0}].[{1}] = '{2}' OR ([{0}].[{1}] = '{3}' AND [t1].[{4}] IN ({5})))))",
                _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupMemberRoutingType, ApprovalProcessMember.GroupRoutingType.Multi, ApprovalProcessMember.GroupRoutingType.Single, ApprovalProcessStep.ColumnNames.UserId, substitutedForUserInClauseParams);
            // The document filter is applied last, so only latest steps of this document are
            // counted.
            query.AppendFormat("  AND [t1].[{0}] = @documentId", ApprovalProcessStep.ColumnNames.DocumentId);

            EntitySpaces.Interfaces.esParameters dynamicSqlParams = new EntitySpaces.Interfaces.esParameters();
            dynamicSqlParams.Add("documentId", documentId);

            Common.AddUserIdInClauseParamValues(dynamicSqlParams, substitutedForUserIds);

            // The result is a boxed int from COUNT(*). The count is of joined rows, so one step
            // reached through several memberships adds more than one.
            return (int)_qapscClt.ExecuteScalar(QueryType.SQL, query.ToString(), dynamicSqlParams);
        }
        #endregion

        #region Load By Admin Paged
        /// <summary>
        /// Loads a collection of ApprovalProcessStep from the database. Loads a paged list of queued
        /// approval processes for the most recent step for each document accessible to the queried admin.
        /// </summary>
        public bool LoadByAdminPaged(System.Guid userId, Guid? documentId, int pageNumber, int pageSize,
            DocTypeFieldDataType orderDataType, string orderTable, string orderColumn,
            string orderCustom, bool orderDescending, ColumnFilters2 columnFilters,
            GridColumn.ColumnInfoCollection columnInfoItems,
            params esQueryItem[] fieldsToReturn)
        {
            // The query follows the same CTE and UNION shape as LoadByUserPaged. Visibility comes
            // from administrator status or DocTypePermission flags instead of process membership.
            ApprovalProcessMember _qapm = new ApprovalProcessMember();
            User _q = new User();
            // The user is loaded by primary key so UserSubstitute works from a full User entity.
            // adminForUsers then drives both the administrator shortcut and the IN placeholders.
            _q.LoadByPrimaryKey(userId);
            ApprovalProcess _qap = new ApprovalProcess();
            DocumentVersion _qdv = new DocumentVersion();
            DocumentVersionFile _qdvf = new DocumentVersionFile();
            DocType _qdt = new DocType();
            Catalog _qc = new Catalog();
            DocTypePermission _qdtp = new DocTypePermission();
            GroupMembership _qgm = new GroupMembership();
            DocTypeField _qdtf = new DocTypeField();
            DocumentField _qdf = new DocumentField();
            Document _qd = new Document();
            ApprovalProcessStatus _qaps = new ApprovalProcessStatus();
            DocumentPacketCompletion _qdpc = new DocumentPacketCompletion();

            // Get a list of users that this user is acting as admin for.
            User[] adminForUsers = UserSubstitute.GetUsersForWhichUserIsSubstitute(_q);
            // The placeholder list is built from User entities here. The values added by
            // AddUserIdInClauseParamValues near the end come from the same adminForUsers array.
            string adminForUserInClauseParams = Common.GetUserIdInClauseParams(adminForUsers);

            // Get order flags.
            bool orderByDocTypeField = ((orderTable == _qdtf.es.Source) && (orderColumn == "Name"));
            bool orderByNextMember = (orderTable == OrderByNextMember);
            bool orderByPrevMember = (orderTable == OrderByPrevMember);
            bool orderByMemberDeadline = ((orderTable == this.es.Source) && (orderColumn == OrderByMemberDeadline));
            bool orderByStatus = (orderColumn == "OrderByApprovalProcessStatus");
            // Unlike LoadByUserPaged, the admin loader also recognises the process deadline sort,
            // which is chosen by orderTable alone.
            bool orderByProcessDeadline = (orderTable == OrderByProcessDeadline);
            bool orderByCompletion = (orderColumn == "OrderByPacketCompletion");
            bool orderByDirection = ((orderTable == this.es.Source) && (orderColumn == "Direction"));

            // Sort direction.
            string direction = "ASC";
            if (orderDescending)
                direction = "DESC";

            // Build the SQL query.
            esParameters dynamicSqlParams = new esParameters();
            string sql = "";

            // The paging works as in LoadByUserPaged: [Keys] keeps pageNumber * pageSize ranked
            // rows and [SelectedKeys] keeps the last pageSize of them.
            sql = "WITH [Keys] AS (";
            sql += string.Format("SELECT TOP (@pageNumber * @pageSize) [{0}].*", this.es.Source);
            dynamicSqlParams.Add("pageNumber", pageNumber);
            dynamicSqlParams.Add("pageSize", pageSize);

            // If we need to order by the field of a DocType, sort orderTable is the table name for
            // whatever type of field the DocType has. Find out what it is here.
            string orderColumnName = String.Empty;   // The SQL ORDER BY column.
            string orderColumn2Name = String.Empty;  // Additional optional SQL ORDER BY column.
            if (orderByDocTypeField)
            {
                // The column order depends on the field type.
                switch (orderDataType)
                {
                    case DocTypeFieldDataType.Numeric:
                        orderColumnName = String.Format(" [{0}].[{1}]", _qdf.es.Source, DocumentField.ColumnNames.IndexFieldNumeric);
                        break;
                    case DocTypeFieldDataType.Date:
                        orderColumnName = String.Format(" [{0}].[{1}]", _qdf.es.Source, DocumentField.ColumnNames.IndexFieldDate);
                        break;
                    case DocTypeFieldDataType.Text:
                    default:
                        orderColumnName = String.Format(" ([{0}].[{1}]+[{0}].[{2}])", _qdf.es.Source, DocumentField.ColumnNames.IndexFieldText, DocumentField.ColumnNames.MemoFieldText);
                        break;
                }
            }
            else if (orderByCompletion)
            {
                // The column order depends on the type of completion.
                orderColumnName = String.Format(" [{0}].[{1}]", _qdpc.es.Source, DocumentPacketCompletion.ColumnNames.CompletionType);
                orderColumn2Name = String.Format(" [{0}].[{1}]", _qdvf.es.Source, DocumentVersionFile.ColumnNames.BaseName);
            }
            else if (orderByStatus)
            {
                orderColumnName = String.Format(" [{0}].[{1}]", _qdt.es.Source, DocType.ColumnNames.Name);
                orderColumn2Name = String.Format(" [{0}].[{1}]", _qaps.es.Source, ApprovalProcessStatus.ColumnNames.StatusType);
            }
            else if (orderByDirection)
            {
                orderColumnName = " CASE Direction WHEN 'Approved' THEN 1 WHEN 'Rejected' THEN 0 WHEN 'New' THEN 2 END";
                orderColumn2Name = String.Format(" [{0}].[{1}]", _qap.es.Source, ApprovalProcess.ColumnNames.Name);
            }
            else if (orderByMemberDeadline)
            {
                orderColumnName = String.Format(" DATEADD(\"mi\", ([{0}].[{1}] * [{0}].[{2}]), [{3}].[{4}])", _qapm.es.Source, ApprovalProcessMember.ColumnNames.DeadlineMultiplier, ApprovalProcessMember.ColumnNames.DeadlineIntervalInMinutes, this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc);
                orderColumn2Name = String.Format(" [{0}].[{1}]", this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc);
            }
            else if (orderByProcessDeadline)
            {
                // The process deadline is CreatedUtc plus the approval process's
                // DeadlineMultiplier * DeadlineIntervalInMinutes minutes. For example, 2 * 720
                // puts a step created at 06:00 at 06:00 the next day. Equal deadlines fall back to
                // CreatedUtc.
                orderColumnName = String.Format(" DATEADD(\"mi\", ([{0}].[{1}] * [{0}].[{2}]), [{3}].[{4}])", _qap.es.Source, ApprovalProcess.ColumnNames.DeadlineMultiplier, ApprovalProcess.ColumnNames.DeadlineIntervalInMinutes, this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc);
                orderColumn2Name = String.Format(" [{0}].[{1}]", this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc);
            }
            else
            {
                // The generic sort column is escaped exactly as in LoadByUserPaged. Table and
                // column names arrive from the caller, so every ] is doubled.
                orderColumnName = String.Format(" [{0}].[{1}]", (orderTable ?? string.Empty).Replace("]", "]]"), (orderColumn ?? string.Empty).Replace("]", "]]"));
            }
            sql += String.Format(", {0} AS [AdmOrderByColumn]", orderColumnName);
            if (!string.IsNullOrEmpty(orderColumn2Name))
            {
                sql += String.Format(", {0} AS [AdmOrderByColumn2]", orderColumn2Name);
            }
            // The ranking fragment comes from QueuePageOrder.StepRowNumber with the same arguments
            // as the user loader. [SelectedKeys] later cuts on its AdmRow column.
            sql += QueuePageOrder.StepRowNumber(direction, this.es.Source, orderByDocTypeField, orderColumnName, orderColumn2Name);

            sql += " FROM (";

            // first subquery to handle joining this user's admin list into the resulting set to
            // refine
            string subqueryBase = String.Format(" SELECT [{0}].* FROM [{0}]", this.es.Source);
            // If any user in adminForUsers is an administrator, the derived table is every step
            // row with no permission filter. Otherwise four UNION branches grant rows through
            // DocTypePermission. An empty array takes the permission path.
            if (Enumerable.Any(adminForUsers, x => x.IsAdministrator()))
            {   // Admin gets everything

                // The administrator path has no joins inside the derived table. Every step row,
                // for every document and process, enters the later joins and the latest-step
                // filter.
                sql += subqueryBase;
            }
            else
            {   // Query AP admin and doc type admin as individual queries. Then do a final output by
                // query with the union

                string subqueryJoins = String.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qd.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.Id);
                // A permission row is joined for the document's type. With several permission rows
                // per type, each becomes a separate row, and UNION removes the duplicates.
                string subqueryJoins2 = String.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdtp.es.Source, _qd.es.Source, Document.ColumnNames.DocTypeId, DocTypePermission.ColumnNames.DocTypeId);
                // This join links a permission granted to a group with that group's members. It is
                // used only by the two group branches.
                string subqueryJoins3 = String.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qgm.es.Source, _qdtp.es.Source, DocTypePermission.ColumnNames.GroupId, GroupMembership.ColumnNames.GroupId);

                // include USER people
                sql += subqueryBase;
                sql += subqueryJoins;
                sql += subqueryJoins2;
                // The first branch needs a permission on the document's type held directly by one
                // of the users, with AllowDocTypeAdmin set to 1.
                sql += String.Format(" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))", _qdtp.es.Source, DocTypePermission.ColumnNames.AllowDocTypeAdmin, _qdtp.es.Source, DocTypePermission.ColumnNames.UserId, adminForUserInClauseParams);

                sql += " UNION";

                sql += subqueryBase;
                sql += subqueryJoins;
                sql += subqueryJoins2;
                // The second branch needs the same direct permission with
                // AllowApprovalProcessAdmin set to 1. Either flag alone is enough to see the step.
                sql += String.Format(" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))", _qdtp.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessAdmin, _qdtp.es.Source, DocTypePermission.ColumnNames.UserId, adminForUserInClauseParams);

                // include GROUP people
                sql += " UNION";

                sql += subqueryBase;
                sql += subqueryJoins;
                sql += subqueryJoins2;
                sql += subqueryJoins3;
                // The third branch covers group grants: a permission whose group has one of the
                // users as a member, with AllowDocTypeAdmin set to 1.
                sql += String.Format(" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))", _qdtp.es.Source, DocTypePermission.ColumnNames.AllowDocTypeAdmin, _qgm.es.Source, GroupMembership.ColumnNames.UserId, adminForUserInClauseParams);

                sql += " UNION";

                sql += subqueryBase;
                sql += subqueryJoins;
                sql += subqueryJoins2;
                sql += subqueryJoins3;
                // The fourth branch covers group grants with AllowApprovalProcessAdmin set to 1.
                // UNION merges all four branches into distinct step rows.
                sql += String.Format(" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))", _qdtp.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessAdmin, _qgm.es.Source, GroupMembership.ColumnNames.UserId, adminForUserInClauseParams);
            }

            // Aliasing the derived table with the step table name makes the joins and filters
            // below apply to the permitted rows.
            sql += String.Format(") AS [{0}]", this.es.Source);

            // second subquery to get the rest of the joins to resolve filter clauses
            StringBuilder subSql2 = new StringBuilder(8096);
            // The admin UNION never joins members, so the member join needed by the deadline sort
            // and the filters lives only here.
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qapm.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMember.ColumnNames.Id);
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qap.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessId, ApprovalProcess.ColumnNames.Id);
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qd.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.Id);
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdt.es.Source, _qd.es.Source, Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qc.es.Source, _qdt.es.Source, DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);
            subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdv.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, DocumentVersion.ColumnNames.DocumentId);
            // The version join matches LoadByUserPaged: the minor-0 version whose major number is
            // the highest for the document, left-joined so documents without one stay in.
            subSql2.AppendFormat("  AND [{0}].[{1}] = (SELECT MAX([DocumentVersion2].[{1}]) FROM [{0}] AS [DocumentVersion2] WHERE [{0}].[{2}] = [DocumentVersion2].[{2}] AND [{0}].[{3}] = 0)", _qdv.es.Source, DocumentVersion.ColumnNames.VersionMajor, DocumentVersion.ColumnNames.DocumentId, DocumentVersion.ColumnNames.VersionMinor);
            subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdvf.es.Source, _qdv.es.Source, DocumentVersion.ColumnNames.Id, DocumentVersionFile.ColumnNames.DocumentVersionId);

            // include apb process status if necessary
            if (orderByStatus)
            {
                subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId", _qaps.es.Source, _qd.es.Source, Document.ColumnNames.Id, ApprovalProcessStatus.ColumnNames.DocumentId, ApprovalProcessStatus.ColumnNames.ApprovalProcessId);
            }

            // include packet completion if necessary
            if (orderByCompletion)
            {
                subSql2.Append(PacketCompletion.GetPacketCompletionJoin(dynamicSqlParams, orderCustom));
            }

            // Add sql for doc field if necessary.
            if (orderByDocTypeField)
            {
                subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", _qdtf.es.Source, _qdt.es.Source, DocType.ColumnNames.Id, _qdtf.es.Source, DocTypeField.ColumnNames.DocTypeId);
                subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = [{7}].[{8}]", _qdf.es.Source, _qdtf.es.Source, DocTypeField.ColumnNames.Id, _qdf.es.Source, DocumentField.ColumnNames.DocTypeFieldId, _qd.es.Source, Document.ColumnNames.Id, _qdf.es.Source, DocumentField.ColumnNames.DocumentId);
            }

            // Add sql for "next member" if needed.
            if (orderByNextMember)
            {
                subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] AS [OrderByNextMember] ON [OrderByNextMember].[{1}] =", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Id);
                subSql2.AppendFormat("  (SELECT [OrderByNextMember2].[{0}] FROM [{1}] AS [OrderByNextMember2] WHERE [OrderByNextMember2].[{2}] = [OrderByNextMember].[{2}] AND [OrderByNextMember2].[{3}] = ([OrderByNextMember].[{3}] + 1))", ApprovalProcessMember.ColumnNames.Id, _qapm.es.Source, ApprovalProcessMember.ColumnNames.ApprovalProcessId, ApprovalProcessMember.ColumnNames.Position);
            }

            // Add sql for "prev member" if needed.
            if (orderByPrevMember)
            {
                subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] AS [OrderByPrevMember] ON [OrderByPrevMember].[{1}] =", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Id);
                subSql2.AppendFormat("  (SELECT [OrderByPrevMember2].[{0}] FROM [{1}] AS [OrderByPrevMember2] WHERE [OrderByPrevMember2].[{2}] = [OrderByPrevMember].[{2}] AND [OrderByPrevMember2].[{3}] = ([OrderByPrevMember].[{3}] - 1))", ApprovalProcessMember.ColumnNames.Id, _qapm.es.Source, ApprovalProcessMember.ColumnNames.ApprovalProcessId, ApprovalProcessMember.ColumnNames.Position);
            }

            // subSql3 starts with the latest-step WHERE. The MAX subquery reads the whole step
            // table, not just the permitted rows.
            StringBuilder subSql3 = new StringBuilder(8096);

            // this is the where clause for the "only get last step for each document/approval process pair"
            subSql3.AppendFormat(" WHERE [{0}].[{1}] = (SELECT MAX([ApprovalProcessStep2].[{1}]) FROM [{0}] AS [ApprovalProcessStep2] WHERE [{0}].[{2}] = [ApprovalProcessStep2].[{2}] AND [{0}].[{3}] = [ApprovalProcessStep2].[{3}])", this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc, ApprovalProcessStep.ColumnNames.DocumentId, ApprovalProcessStep.ColumnNames.ApprovalProcessId);

            if (documentId.HasValue)
            {
                subSql3.AppendFormat("  AND [{0}].[{1}] = @documentId", this.es.Source, ApprovalProcessStep.ColumnNames.DocumentId);
            }

            // Column filters use the AdminApprovalQueue grid type, and GetCountByAdminCore uses
            // the same one, so counts and pages filter alike.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.AdminApprovalQueue, columnFilters, false, ref subSql2, ref subSql3, ref dynamicSqlParams, columnInfoItems);

            // Add sql to filter to a particular doc type field.
            if (orderByDocTypeField)
            {
                // A leading WHERE or an AND is written depending on whether subSql3 already has
                // text.
                if (subSql3.Length == 0)
                {
                    subSql3.Append(" WHERE ");
                }
                else
                {
                    subSql3.Append(" AND ");
                }
                subSql3.AppendFormat(" [{0}].[{1}] = @docTypeFieldName", _qdtf.es.Source, DocTypeField.ColumnNames.Name);
            }

            sql += subSql2;     // join
            sql += subSql3;     // where

            // [Keys] is ordered by row number so TOP keeps the right pageNumber * pageSize rows.
            sql += QueuePageOrder.ByRowNumber(null);
            sql += "),";

            sql += "[SelectedKeys] AS (";
            sql += "SELECT TOP (@pageSize)";
            sql += " [Keys].*";
            sql += " FROM [Keys]";
            // The page cut is the same arithmetic as the user loader. For example, page 2 with
            // size 50 keeps AdmRow 51 to 100.
            sql += string.Format(" WHERE [Keys].[{0}] > ((@pageNumber - 1) * @pageSize)",
                "AdmRow");
            sql += QueuePageOrder.ByRowNumber("Keys");
            sql += ")";

            sql += "SELECT [SelectedKeys].* FROM [SelectedKeys]";
            sql += QueuePageOrder.ByRowNumber("SelectedKeys");

            // The same adminForUsers array that produced the placeholder names supplies their
            // values.
            Common.AddUserIdInClauseParamValues(dynamicSqlParams, adminForUsers);

            if (documentId.HasValue)
            {
                dynamicSqlParams.Add("documentId", documentId.Value);
            }
            // orderCustom must be GUID text when sorting by status. Otherwise the Guid constructor
            // throws before the query runs.
            if (orderByStatus)
            {
                // if ordering by status, orderCustom is actually the approvalProcessId
                dynamicSqlParams.Add("approvalProcessId", new Guid(orderCustom));
            }
            if (orderByDocTypeField)
            {
                dynamicSqlParams.Add("docTypeFieldName", orderCustom);
            }

            // base.Load runs the batch and fills this collection with the page of permitted latest
            // steps.
            return base.Load(QueryType.SQL, sql.ToString(), dynamicSqlParams);
        }
        #endregion

        #region GetCountByAdmin
        /// <summary>
        /// Returns an integer count of ApprovalProcessStep entries in the database. Gets a
        /// count of queued approval processes for the most recent step for each document.
        /// </summary>
        public static int GetCountByAdmin(System.Guid userId, Guid? documentId, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            // Run with deadlock retry.
            return SqlDeadlockRetry.Execute(() =>
            {
                // The retry wrapper reruns the core from scratch after a deadlock. The core only
                // reads and creates all of its state per call.
                return GetCountByAdminCore(userId, documentId, columnFilters, columnInfoItems);
            }, "ApprovalProcessStepCollection.GetCountByAdmin", "Workflow");
        }

        /// <summary>
        /// Core admin queue count logic used by GetCountByAdmin.
        /// </summary>
        private static int GetCountByAdminCore(System.Guid userId, Guid? documentId, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            // This is the count twin of LoadByAdminPaged. It uses the same administrator shortcut,
            // the same four permission branches and the same filters, with no sort, version or
            // ranking joins.
            ApprovalProcessStepCollection _qapsc = new ApprovalProcessStepCollection();
            ApprovalProcessMember _qapm = new ApprovalProcessMember();
            ApprovalProcess _qap = new ApprovalProcess();
            User _q = new User();
            // The user entity is loaded first because
            // UserSubstitute.GetUsersForWhichUserIsSubstitute takes a User, not an id.
            _q.LoadByPrimaryKey(userId);
            DocType _qdt = new DocType();
            Catalog _qc = new Catalog();
            DocTypePermission _qdtp = new DocTypePermission();
            GroupMembership _qgm = new GroupMembership();
            DocumentVersion _qdv = new DocumentVersion();
            DocumentVersionFile _qdvf = new DocumentVersionFile();
            Document _qd = new Document();

            // Get a list of users that this user is acting as admin for.
            User[] adminForUsers = UserSubstitute.GetUsersForWhichUserIsSubstitute(_q);
            // The placeholders built here and the values added by AddUserIdInClauseParamValues
            // both come from adminForUsers.
            string adminForUserInClauseParams = Common.GetUserIdInClauseParams(adminForUsers);


            StringBuilder query1 = new StringBuilder();

            // the output of this union query has to be a single column, thus we select count(*) and union
            // the results of each individual subquery
            query1.Append("SELECT COUNT(*)");
            query1.Append(" FROM (");

            // first subquery to handle joining this user's admin list into the resulting set to
            // refine
            string subqueryBase = String.Format(" SELECT [{0}].* FROM [{0}]", _qapsc.es.Source);
            // Any administrator in adminForUsers counts every latest step that passes the joins
            // and filters below.
            if (Enumerable.Any(adminForUsers, x => x.IsAdministrator()))
            {   // Admin gets everything

                // On the administrator path the derived table is the whole step table.
                query1.Append(subqueryBase);
            }
            else
            {   // Query AP admin and doc type admin as individual queries. Then do a final output by
                // query with the union

                string subqueryJoins = String.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qd.es.Source, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.Id);
                // The document type permission join is shared by all four branches. The group
                // membership join that follows is added only to the group branches.
                string subqueryJoins2 = String.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdtp.es.Source, _qd.es.Source, Document.ColumnNames.DocTypeId, DocTypePermission.ColumnNames.DocTypeId);
                string subqueryJoins3 = String.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qgm.es.Source, _qdtp.es.Source, DocTypePermission.ColumnNames.GroupId, GroupMembership.ColumnNames.GroupId);

                // include USER people
                query1.Append(subqueryBase);
                query1.Append(subqueryJoins);
                query1.Append(subqueryJoins2);
                query1.Append(String.Format(" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))", _qdtp.es.Source, DocTypePermission.ColumnNames.AllowDocTypeAdmin, _qdtp.es.Source, DocTypePermission.ColumnNames.UserId, adminForUserInClauseParams));

                query1.Append(" UNION");

                query1.Append(subqueryBase);
                query1.Append(subqueryJoins);
                query1.Append(subqueryJoins2);
                query1.Append(String.Format(" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))", _qdtp.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessAdmin, _qdtp.es.Source, DocTypePermission.ColumnNames.UserId, adminForUserInClauseParams));

                // include GROUP people
                query1.Append(" UNION");

                query1.Append(subqueryBase);
                query1.Append(subqueryJoins);
                query1.Append(subqueryJoins2);
                query1.Append(subqueryJoins3);
                query1.Append(String.Format(" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))", _qdtp.es.Source, DocTypePermission.ColumnNames.AllowDocTypeAdmin, _qgm.es.Source, GroupMembership.ColumnNames.UserId, adminForUserInClauseParams));

                query1.Append(" UNION");

                query1.Append(subqueryBase);
                query1.Append(subqueryJoins);
                query1.Append(subqueryJoins2);
                query1.Append(subqueryJoins3);
                query1.Append(String.Format(" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))", _qdtp.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessAdmin, _qgm.es.Source, GroupMembership.ColumnNames.UserId, adminForUserInClauseParams));
            }

            // The derived table is aliased with the step table's name so query2 and the filter
            // helpers bind to it.
            query1.Append(String.Format(") AS [{0}]", _qapsc.es.Source));


            // second subquery to get the rest of the joins to resolve filter clauses
            StringBuilder query2 = new StringBuilder();
            // The member join comes first because the admin UNION does not join members and the
            // filters may need member columns.
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qapm.es.Source, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMember.ColumnNames.Id);
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qap.es.Source, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessId, ApprovalProcess.ColumnNames.Id);
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qd.es.Source, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.Id);
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdt.es.Source, _qd.es.Source, Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qc.es.Source, _qdt.es.Source, DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);


            StringBuilder query3 = new StringBuilder();

            // this is the where clause for the "only get last step for each document/approval process pair"
            query3.AppendFormat(" WHERE [{0}].[{1}] = (SELECT MAX([ApprovalProcessStep2].[{1}]) FROM [{0}] AS [ApprovalProcessStep2] WHERE [{0}].[{2}] = [ApprovalProcessStep2].[{2}] AND [{0}].[{3}] = [ApprovalProcessStep2].[{3}])", _qapsc.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc, ApprovalProcessStep.ColumnNames.DocumentId, ApprovalProcessStep.ColumnNames.ApprovalProcessId);

            // The parameter list is created after the where text is started. The document value
            // and user ids are added after the filter helper has run.
            EntitySpaces.Interfaces.esParameters dynamicSqlParams = new EntitySpaces.Interfaces.esParameters();
            
            if (documentId.HasValue)
            {
                query3.AppendFormat(" AND [{0}].[{1}] = @documentId", _qapsc.es.Source, ApprovalProcessStep.ColumnNames.DocumentId);
            }

            // Column filters use AdminApprovalQueue, matching LoadByAdminPaged.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.AdminApprovalQueue, columnFilters, false, ref query2, ref query3, ref dynamicSqlParams, columnInfoItems);

            query1.Append(query2);
            query1.Append(query3);

            // The same adminForUsers array supplies the values for the IN placeholders written in
            // the permission branches.
            Common.AddUserIdInClauseParamValues(dynamicSqlParams, adminForUsers);
            if (documentId.HasValue)
            {
                dynamicSqlParams.Add("documentId", documentId.Value);
            }

            // COUNT(*) returns a boxed int, and the cast unboxes it.
            return (int)_qapsc.ExecuteScalar(QueryType.SQL, query1.ToString(), dynamicSqlParams);
        }
        #endregion

        #region Load By Review Paged
        /// <summary>
        /// Loads a collection of ApprovalProcessStep from the database. Loads a paged list of queued
        /// approval processes for the most recent step for each document accessible to the queried user
        /// who has review access permission. Full admins should use LoadByAdminPaged.
        /// </summary>
        public bool LoadByReviewPaged(System.Guid userId, Guid? catalogId, Guid? docTypeId, Guid? documentId,
            int pageNumber, int pageSize,
            DocTypeFieldDataType orderDataType, string orderTable, string orderColumn,
            string orderCustom, bool orderDescending, ColumnFilters2 columnFilters,
            GridColumn.ColumnInfoCollection columnInfoItems,
            params esQueryItem[] fieldsToReturn)
        {
            // Rows come from DocTypePermission with AllowApprovalProcessReview set, held directly
            // or through a group. There is no administrator shortcut, so every caller goes through
            // the permission test.
            ApprovalProcessMember _qapm = new ApprovalProcessMember();
            User _q = new User();
            _q.LoadByPrimaryKey(userId);
            ApprovalProcess _qap = new ApprovalProcess();
            DocumentVersion _qdv = new DocumentVersion();
            DocumentVersionFile _qdvf = new DocumentVersionFile();
            DocType _qdt = new DocType();
            Catalog _qc = new Catalog();
            DocTypePermission _qdtp = new DocTypePermission();
            GroupMembership _qgm = new GroupMembership();
            DocTypeField _qdtf = new DocTypeField();
            DocumentField _qdf = new DocumentField();
            Document _qd = new Document();
            ApprovalProcessStatus _qaps = new ApprovalProcessStatus();
            DocumentPacketCompletion _qdpc = new DocumentPacketCompletion();

            // Get a list of users that this user is acting as reviewer for.
            User[] substitutedForUsers = UserSubstitute.GetUsersForWhichUserIsSubstitute(_q);
            // The placeholders and the values added near the end both come from
            // substitutedForUsers.
            string substitutedForUserInClauseParams = Common.GetUserIdInClauseParams(substitutedForUsers);

            // Some reusable constants.
            int firstRow = ((pageNumber - 1) * pageSize) + 1;
            int lastRow = pageNumber * pageSize;

            // Get order flags.
            bool orderByDocTypeField = ((orderTable == _qdtf.es.Source) && (orderColumn == "Name"));
            bool orderByNextMember = (orderTable == OrderByNextMember);
            bool orderByPrevMember = (orderTable == OrderByPrevMember);
            bool orderByMemberDeadline = ((orderTable == this.es.Source) && (orderColumn == OrderByMemberDeadline));
            bool orderByStatus = (orderColumn == "OrderByApprovalProcessStatus");
            // The process deadline sort is recognised here as in the admin loader.
            bool orderByProcessDeadline = (orderTable == OrderByProcessDeadline);
            bool orderByCompletion = (orderColumn == "OrderByPacketCompletion");
            bool orderByDirection = ((orderTable == this.es.Source) && (orderColumn == "Direction"));

            // Sort direction.
            string direction = "ASC";
            if (orderDescending)
                direction = "DESC";

            // Build the SQL query.
            esParameters dynamicSqlParams = new esParameters();
            string sql = "";

            sql = "WITH [Keys] AS (";
            sql += string.Format("SELECT TOP (@pageNumber * @pageSize) [{0}].*", this.es.Source);
            dynamicSqlParams.Add("pageNumber", pageNumber);
            dynamicSqlParams.Add("pageSize", pageSize);

            // If we need to order by the field of a DocType, sort orderTable is the table name for
            // whatever type of field the DocType has. Find out what it is here.
            string orderColumnName = String.Empty;   // The SQL ORDER BY column.
            string orderColumn2Name = String.Empty;  // Additional optional SQL ORDER BY column.
            if (orderByDocTypeField)
            {
                // The column order depends on the field type.
                switch (orderDataType)
                {
                    case DocTypeFieldDataType.Numeric:
                        orderColumnName = String.Format(" [{0}].[{1}]", _qdf.es.Source, DocumentField.ColumnNames.IndexFieldNumeric);
                        break;
                    case DocTypeFieldDataType.Date:
                        orderColumnName = String.Format(" [{0}].[{1}]", _qdf.es.Source, DocumentField.ColumnNames.IndexFieldDate);
                        break;
                    case DocTypeFieldDataType.Text:
                    default:
                        orderColumnName = String.Format(" ([{0}].[{1}]+[{0}].[{2}])", _qdf.es.Source, DocumentField.ColumnNames.IndexFieldText, DocumentField.ColumnNames.MemoFieldText);
                        break;
                }
            }
            else if (orderByCompletion)
            {
                // The column order depends on the type of completion.
                orderColumnName = String.Format(" [{0}].[{1}]", _qdpc.es.Source, DocumentPacketCompletion.ColumnNames.CompletionType);
                orderColumn2Name = String.Format(" [{0}].[{1}]", _qdvf.es.Source, DocumentVersionFile.ColumnNames.BaseName);
            }
            else if (orderByStatus)
            {
                orderColumnName = String.Format(" [{0}].[{1}]", _qdt.es.Source, DocType.ColumnNames.Name);
                orderColumn2Name = String.Format(" [{0}].[{1}]", _qaps.es.Source, ApprovalProcessStatus.ColumnNames.StatusType);
            }
            else if (orderByDirection)
            {
                orderColumnName = " CASE Direction WHEN 'Approved' THEN 1 WHEN 'Rejected' THEN 0 WHEN 'New' THEN 2 END";
                orderColumn2Name = String.Format(" [{0}].[{1}]", _qap.es.Source, ApprovalProcess.ColumnNames.Name);
            }
            else if (orderByMemberDeadline)
            {
                orderColumnName = String.Format(" DATEADD(\"mi\", ([{0}].[{1}] * [{0}].[{2}]), [{3}].[{4}])", _qapm.es.Source, ApprovalProcessMember.ColumnNames.DeadlineMultiplier, ApprovalProcessMember.ColumnNames.DeadlineIntervalInMinutes, this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc);
                orderColumn2Name = String.Format(" [{0}].[{1}]", this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc);
            }
            else if (orderByProcessDeadline)
            {
                // The process deadline is CreatedUtc plus the process's DeadlineMultiplier *
                // DeadlineIntervalInMinutes minutes, with CreatedUtc breaking ties.
                orderColumnName = String.Format(" DATEADD(\"mi\", ([{0}].[{1}] * [{0}].[{2}]), [{3}].[{4}])", _qap.es.Source, ApprovalProcess.ColumnNames.DeadlineMultiplier, ApprovalProcess.ColumnNames.DeadlineIntervalInMinutes, this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc);
                orderColumn2Name = String.Format(" [{0}].[{1}]", this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc);
            }
            else
            {
                orderColumnName = String.Format(" [{0}].[{1}]", (orderTable ?? string.Empty).Replace("]", "]]"), (orderColumn ?? string.Empty).Replace("]", "]]"));
            }
            sql += String.Format(", {0} AS [AdmOrderByColumn]", orderColumnName);
            if (!string.IsNullOrEmpty(orderColumn2Name))
            {
                sql += String.Format(", {0} AS [AdmOrderByColumn2]", orderColumn2Name);
            }
            // The ranking comes from QueuePageOrder.StepRowNumber. [SelectedKeys] cuts on its
            // AdmRow column.
            sql += QueuePageOrder.StepRowNumber(direction, this.es.Source, orderByDocTypeField, orderColumnName, orderColumn2Name);

            sql += " FROM (";

            // first subquery to handle joining this user's reviewer list into the resulting set to
            // refine
            string subqueryBase = String.Format(" SELECT [{0}].* FROM [{0}]", this.es.Source);
            {	// Query doc type review for users and for groups as individual queries. Then do a final output by
                // query with the union

                string subqueryJoins = String.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qd.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.Id);
                // A permission row is joined for the document's type. The group membership join
                // after it is used only by the group branch.
                string subqueryJoins2 = String.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdtp.es.Source, _qd.es.Source, Document.ColumnNames.DocTypeId, DocTypePermission.ColumnNames.DocTypeId);
                string subqueryJoins3 = String.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qgm.es.Source, _qdtp.es.Source, DocTypePermission.ColumnNames.GroupId, GroupMembership.ColumnNames.GroupId);

                // include USER people
                sql += subqueryBase;
                sql += subqueryJoins;
                sql += subqueryJoins2;
                // The direct branch keeps steps whose document type grants
                // AllowApprovalProcessReview to one of the users.
                sql += String.Format(" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))", _qdtp.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessReview, _qdtp.es.Source, DocTypePermission.ColumnNames.UserId, substitutedForUserInClauseParams);

                // include GROUP people
                sql += " UNION";

                sql += subqueryBase;
                sql += subqueryJoins;
                sql += subqueryJoins2;
                sql += subqueryJoins3;
                // The group branch keeps steps whose document type grants review to a group that
                // has one of the users as a member. UNION removes steps found by both branches.
                sql += String.Format(" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))", _qdtp.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessReview, _qgm.es.Source, GroupMembership.ColumnNames.UserId, substitutedForUserInClauseParams);
            }

            // The derived table takes the step table's name as its alias so later joins and
            // filters bind to the reviewable rows.
            sql += String.Format(") AS [{0}]", this.es.Source);

            // second subquery to get the rest of the joins to resolve filter clauses
            StringBuilder subSql2 = new StringBuilder(8096);
            // The member, process, document, doc type, catalog, version and file joins match
            // LoadByAdminPaged.
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qapm.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMember.ColumnNames.Id);
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qap.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessId, ApprovalProcess.ColumnNames.Id);
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qd.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.Id);
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdt.es.Source, _qd.es.Source, Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qc.es.Source, _qdt.es.Source, DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);
            subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdv.es.Source, this.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, DocumentVersion.ColumnNames.DocumentId);
            subSql2.AppendFormat("  AND [{0}].[{1}] = (SELECT MAX([DocumentVersion2].[{1}]) FROM [{0}] AS [DocumentVersion2] WHERE [{0}].[{2}] = [DocumentVersion2].[{2}] AND [{0}].[{3}] = 0)", _qdv.es.Source, DocumentVersion.ColumnNames.VersionMajor, DocumentVersion.ColumnNames.DocumentId, DocumentVersion.ColumnNames.VersionMinor);
            subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdvf.es.Source, _qdv.es.Source, DocumentVersion.ColumnNames.Id, DocumentVersionFile.ColumnNames.DocumentVersionId);

            // include apb process status if necessary
            if (orderByStatus)
            {
                subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId", _qaps.es.Source, _qd.es.Source, Document.ColumnNames.Id, ApprovalProcessStatus.ColumnNames.DocumentId, ApprovalProcessStatus.ColumnNames.ApprovalProcessId);
            }

            // include packet completion if necessary
            if (orderByCompletion)
            {
                subSql2.Append(PacketCompletion.GetPacketCompletionJoin(dynamicSqlParams, orderCustom));
            }

            // Add sql for doc field if necessary.
            if (orderByDocTypeField)
            {
                subSql2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", _qdtf.es.Source, _qdt.es.Source, DocType.ColumnNames.Id, _qdtf.es.Source, DocTypeField.ColumnNames.DocTypeId);
                subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = [{7}].[{8}]", _qdf.es.Source, _qdtf.es.Source, DocTypeField.ColumnNames.Id, _qdf.es.Source, DocumentField.ColumnNames.DocTypeFieldId, _qd.es.Source, Document.ColumnNames.Id, _qdf.es.Source, DocumentField.ColumnNames.DocumentId);
            }

            // Add sql for "next member" if needed.
            if (orderByNextMember)
            {
                subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] AS [OrderByNextMember] ON [OrderByNextMember].[{1}] =", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Id);
                subSql2.AppendFormat("  (SELECT [OrderByNextMember2].[{0}] FROM [{1}] AS [OrderByNextMember2] WHERE [OrderByNextMember2].[{2}] = [OrderByNextMember].[{2}] AND [OrderByNextMember2].[{3}] = ([OrderByNextMember].[{3}] + 1))", ApprovalProcessMember.ColumnNames.Id, _qapm.es.Source, ApprovalProcessMember.ColumnNames.ApprovalProcessId, ApprovalProcessMember.ColumnNames.Position);
            }

            // Add sql for "prev member" if needed.
            if (orderByPrevMember)
            {
                subSql2.AppendFormat(" LEFT OUTER JOIN [{0}] AS [OrderByPrevMember] ON [OrderByPrevMember].[{1}] =", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Id);
                subSql2.AppendFormat("  (SELECT [OrderByPrevMember2].[{0}] FROM [{1}] AS [OrderByPrevMember2] WHERE [OrderByPrevMember2].[{2}] = [OrderByPrevMember].[{2}] AND [OrderByPrevMember2].[{3}] = ([OrderByPrevMember].[{3}] - 1))", ApprovalProcessMember.ColumnNames.Id, _qapm.es.Source, ApprovalProcessMember.ColumnNames.ApprovalProcessId, ApprovalProcessMember.ColumnNames.Position);
            }

            StringBuilder subSql3 = new StringBuilder(8096);

            // this is the where clause for the "only get last step for each document/approval process pair"
            subSql3.AppendFormat(" WHERE [{0}].[{1}] = (SELECT MAX([ApprovalProcessStep2].[{1}]) FROM [{0}] AS [ApprovalProcessStep2] WHERE [{0}].[{2}] = [ApprovalProcessStep2].[{2}] AND [{0}].[{3}] = [ApprovalProcessStep2].[{3}])", this.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc, ApprovalProcessStep.ColumnNames.DocumentId, ApprovalProcessStep.ColumnNames.ApprovalProcessId);

            if (documentId.HasValue)
            {
                subSql3.AppendFormat("  AND [{0}].[{1}] = @documentId", this.es.Source, ApprovalProcessStep.ColumnNames.DocumentId);
            }

            // Filters use the AdminApprovalQueue grid type, which GetCountByReview uses as well.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.AdminApprovalQueue, columnFilters, false, ref subSql2, ref subSql3, ref dynamicSqlParams, columnInfoItems);

            // Add sql to filter to a particular doc type field.
            if (orderByDocTypeField)
            {
                if (subSql3.Length == 0)
                {
                    subSql3.Append(" WHERE ");
                }
                else
                {
                    subSql3.Append(" AND ");
                }
                subSql3.AppendFormat(" [{0}].[{1}] = @docTypeFieldName", _qdtf.es.Source, DocTypeField.ColumnNames.Name);
            }

            sql += subSql2;     // join
            sql += subSql3;     // where

            sql += QueuePageOrder.ByRowNumber(null);
            sql += "),";

            sql += "[SelectedKeys] AS (";
            sql += "SELECT TOP (@pageSize)";
            sql += " [Keys].*";
            sql += " FROM [Keys]";
            sql += string.Format(" WHERE [Keys].[{0}] > ((@pageNumber - 1) * @pageSize)",
                "AdmRow");
            sql += QueuePageOrder.ByRowNumber("Keys");
            sql += ")";

            sql += "SELECT [SelectedKeys].* FROM [SelectedKeys]";
            sql += QueuePageOrder.ByRowNumber("SelectedKeys");

            // The values for the review IN placeholders come from the same substitutedForUsers
            // array.
            Common.AddUserIdInClauseParamValues(dynamicSqlParams, substitutedForUsers);

            if (documentId.HasValue)
            {
                dynamicSqlParams.Add("documentId", documentId.Value);
            }
            if (orderByStatus)
            {
                // if ordering by status, orderCustom is actually the approvalProcessId
                dynamicSqlParams.Add("approvalProcessId", new Guid(orderCustom));
            }
            if (orderByDocTypeField)
            {
                dynamicSqlParams.Add("docTypeFieldName", orderCustom);
            }

            // base.Load fills this collection with the page of reviewable latest steps.
            return base.Load(QueryType.SQL, sql.ToString(), dynamicSqlParams);
        }
        #endregion

        #region GetCountByReview
        /// <summary>
        /// Returns an integer count of ApprovalProcessStep entries in the database. Gets a
        /// count of queued approval processes for the most recent step for each document.
        /// </summary>
        public static int GetCountByReview(System.Guid userId, Guid? catalogId, Guid? docTypeId, Guid? documentId, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            // This is the count twin of LoadByReviewPaged. It is called directly, without the
            // SqlDeadlockRetry wrapper used by GetCountByUser and GetCountByAdmin.
            ApprovalProcessStepCollection _qapsc = new ApprovalProcessStepCollection();
            ApprovalProcessMember _qapm = new ApprovalProcessMember();
            ApprovalProcess _qap = new ApprovalProcess();
            User _q = new User();
            _q.LoadByPrimaryKey(userId);
            DocType _qdt = new DocType();
            Catalog _qc = new Catalog();
            DocTypePermission _qdtp = new DocTypePermission();
            GroupMembership _qgm = new GroupMembership();
            DocumentVersion _qdv = new DocumentVersion();
            DocumentVersionFile _qdvf = new DocumentVersionFile();
            Document _qd = new Document();

            // Get a list of users that this user is acting as reviewer for.
            User[] substitutedForUsers = UserSubstitute.GetUsersForWhichUserIsSubstitute(_q);
            // The placeholders and the values added by AddUserIdInClauseParamValues both come from
            // substitutedForUsers.
            string substitutedForUserInClauseParams = Common.GetUserIdInClauseParams(substitutedForUsers);


            StringBuilder query1 = new StringBuilder();

            // the output of this union query has to be a single column, thus we select count(*) and union
            // the results of each individual subquery
            query1.Append("SELECT COUNT(*)");
            query1.Append(" FROM (");

            // first subquery to handle joining this user's reviewer list into the resulting set to
            // refine
            string subqueryBase = String.Format(" SELECT [{0}].* FROM [{0}]", _qapsc.es.Source);

            {	// Query doc type review for users and for groups as individual queries. Then do a final output by
                // query with the union

                string subqueryJoins = String.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qd.es.Source, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.Id);
                // Permissions are joined for the document's type. The group membership join is
                // used only by the group branch.
                string subqueryJoins2 = String.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdtp.es.Source, _qd.es.Source, Document.ColumnNames.DocTypeId, DocTypePermission.ColumnNames.DocTypeId);
                string subqueryJoins3 = String.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qgm.es.Source, _qdtp.es.Source, DocTypePermission.ColumnNames.GroupId, GroupMembership.ColumnNames.GroupId);

                // include USER people
                query1.Append(subqueryBase);
                query1.Append(subqueryJoins);
                query1.Append(subqueryJoins2);
                query1.Append(String.Format(" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))", _qdtp.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessReview, _qdtp.es.Source, DocTypePermission.ColumnNames.UserId, substitutedForUserInClauseParams));

                // include GROUP people
                query1.Append(" UNION");

                query1.Append(subqueryBase);
                query1.Append(subqueryJoins);
                query1.Append(subqueryJoins2);
                query1.Append(subqueryJoins3);
                // The group branch counts steps visible through a reviewing group's membership.
                // UNION removes steps also found by the direct branch.
                query1.Append(String.Format(" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))", _qdtp.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessReview, _qgm.es.Source, GroupMembership.ColumnNames.UserId, substitutedForUserInClauseParams));
            }

            query1.Append(String.Format(") AS [{0}]", _qapsc.es.Source));


            // second subquery to get the rest of the joins to resolve filter clauses
            StringBuilder query2 = new StringBuilder();
            // The process, document, doc type and catalog joins are inner joins, so steps missing
            // any of them are not counted.
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qap.es.Source, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessId, ApprovalProcess.ColumnNames.Id);
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qd.es.Source, _qapsc.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.Id);
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qdt.es.Source, _qd.es.Source, Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            query2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", _qc.es.Source, _qdt.es.Source, DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);


            StringBuilder query3 = new StringBuilder();

            // this is the where clause for the "only get last step for each document/approval process pair"
            query3.AppendFormat(" WHERE [{0}].[{1}] = (SELECT MAX([ApprovalProcessStep2].[{1}]) FROM [{0}] AS [ApprovalProcessStep2] WHERE [{0}].[{2}] = [ApprovalProcessStep2].[{2}] AND [{0}].[{3}] = [ApprovalProcessStep2].[{3}])", _qapsc.es.Source, ApprovalProcessStep.ColumnNames.CreatedUtc, ApprovalProcessStep.ColumnNames.DocumentId, ApprovalProcessStep.ColumnNames.ApprovalProcessId);

            EntitySpaces.Interfaces.esParameters dynamicSqlParams = new EntitySpaces.Interfaces.esParameters();

            if (documentId.HasValue)
            {
                query3.AppendFormat(" AND [{0}].[{1}] = @documentId", _qapsc.es.Source, ApprovalProcessStep.ColumnNames.DocumentId);
            }

            // Filters use AdminApprovalQueue, the same grid type as the paged review loader.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.AdminApprovalQueue, columnFilters, false, ref query2, ref query3, ref dynamicSqlParams, columnInfoItems);

            query1.Append(query2);
            query1.Append(query3);

            Common.AddUserIdInClauseParamValues(dynamicSqlParams, substitutedForUsers);
            if (documentId.HasValue)
            {
                dynamicSqlParams.Add("documentId", documentId.Value);
            }

            // The result is the COUNT(*) int, unboxed.
            return (int)_qapsc.ExecuteScalar(QueryType.SQL, query1.ToString(), dynamicSqlParams);
        }
        #endregion

        #region GetCountByApprovalProcessMember
        /// <summary>
        /// Returns an integer count of ApprovalProcessStep rows for a particular approval process member.
        /// </summary>
        public static int GetCountByApprovalProcessMember(Guid memberId, bool onlyIncludeDocTypeOfAP, Guid? stepUserId = null)
        {
            // Counts latest steps whose member is memberId. It can also require the document's
            // type to match the process's type, and the step's user to match stepUserId.
            ApprovalProcessStepCollection _qapsc = new ApprovalProcessStepCollection();
            ApprovalProcessMember _qapm = new ApprovalProcessMember();
            ApprovalProcess _qap = new ApprovalProcess();
            Document _qd = new Document();

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*) FROM [{0}] AS [t1]", _qapsc.es.Source);
            // The member join lets the WHERE test the member's Id. The count covers any member
            // type.
            query.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]", _qapm.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, _qapm.es.Source, ApprovalProcessMember.ColumnNames.Id);

            // if filter is used, the t1.ApprovalProcessId = t3.Id and t1.DocumentId = d.Id and
            // t3.DocTypeId = d.DocTypId inner joins are added
            if (onlyIncludeDocTypeOfAP)
            {
                // The filter joins the process as t3 and the document as d. A step is counted only
                // when the document's DocTypeId equals the process's DocTypeId, so steps on
                // documents of other types drop out.
                query.AppendFormat(" INNER JOIN [{0}] AS [t3] ON [t3].[{1}] = [t1].[{2}]", _qap.es.Source, ApprovalProcess.ColumnNames.Id, ApprovalProcessStep.ColumnNames.ApprovalProcessId);
                // Both conditions sit in the inner join itself, so a step whose document or
                // process is missing is excluded as well.
                query.AppendFormat(" INNER JOIN [{0}] AS [d] ON [d].[{1}] = [t1].[{2}] AND [d].[{3}] = [t3].[{4}]", _qd.es.Source, Document.ColumnNames.Id, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.DocTypeId, ApprovalProcess.ColumnNames.DocTypeId);
            }

            // Only the latest step of each document and process pair is counted.
            query.AppendFormat(" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStep.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", _qapsc.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStep.ColumnNames.DocumentId);
            query.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStep.ColumnNames.ApprovalProcessId);
            query.AppendFormat("  AND [{0}].[{1}] = @memberId", _qapm.es.Source, ApprovalProcessMember.ColumnNames.Id);
            if (stepUserId.HasValue)
            {
                // With stepUserId set, only steps assigned to that user count. Steps with a NULL
                // UserId never match the equality.
                query.AppendFormat("  AND [t1].[{0}] = @userId", ApprovalProcessStep.ColumnNames.UserId);
            }


            EntitySpaces.Interfaces.esParameters dynamicSqlParams = new EntitySpaces.Interfaces.esParameters();
            dynamicSqlParams.Add("memberId", memberId);
            if (stepUserId.HasValue)
            {
                dynamicSqlParams.Add("userId", stepUserId.Value);
            }

            // ExecuteScalar returns the boxed COUNT(*) int.
            return (int)_qapsc.ExecuteScalar(QueryType.SQL, query.ToString(), dynamicSqlParams);
        }

        /// <summary>
        /// Returns pairs of approval process member current step user and number of doucments assigned to that user.
        /// </summary>
        public static List<KeyValuePair<Guid, int>> GetCurrentStepUserCountsByApprovalProcessMember(Guid memberId, bool onlyIncludeDocTypeOfAP)
        {
            // Returns one pair per user currently holding a latest step of this member, with the
            // number of such steps. It reads through raw ADO.NET rather than EntitySpaces.
            ApprovalProcessStepCollection qCurrentApprovalProcessStepCollectionJoinedToUsers = new ApprovalProcessStepCollection();
            ApprovalProcessMember qApprovalProcessMember = new ApprovalProcessMember();
            ApprovalProcess qApprovalProcess = new ApprovalProcess();
            Document qDocument = new Document();

            // Gets doc counts for only the current step user of the same member id.  Can be filtered
            // to doc type of the AP.  If no user is, the count for that group member type is the same as
            // GetCountByApprovalProcessMember.

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            // UserId and COUNT(*) are selected under fixed aliases. The reader below reads them by
            // position: column 0 is the user id, column 1 is the total.
            query.AppendFormat("SELECT [t1].[{0}] AS [UserId], COUNT(*) AS [Total] FROM [{1}] AS [t1]", ApprovalProcessStep.ColumnNames.UserId, qCurrentApprovalProcessStepCollectionJoinedToUsers.es.Source);
            query.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]", qApprovalProcessMember.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, qApprovalProcessMember.es.Source, ApprovalProcessMember.ColumnNames.Id);

            // if filter is used, the t1.ApprovalProcessId = t3.Id and t1.DocumentId = d.Id and
            // t3.DocTypeId = d.DocTypId inner joins are added
            if (onlyIncludeDocTypeOfAP)
            {
                query.AppendFormat(" INNER JOIN [{0}] AS [t3] ON [t3].[{1}] = [t1].[{2}]", qApprovalProcess.es.Source, ApprovalProcess.ColumnNames.Id, ApprovalProcessStep.ColumnNames.ApprovalProcessId);
                // As in GetCountByApprovalProcessMember, this join keeps only steps whose document
                // type equals the process's DocTypeId.
                query.AppendFormat(" INNER JOIN [{0}] AS [d] ON [d].[{1}] = [t1].[{2}] AND [d].[{3}] = [t3].[{4}]", qDocument.es.Source, Document.ColumnNames.Id, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.DocTypeId, ApprovalProcess.ColumnNames.DocTypeId);
            }

            query.AppendFormat(" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStep.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", qCurrentApprovalProcessStepCollectionJoinedToUsers.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStep.ColumnNames.DocumentId);
            query.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStep.ColumnNames.ApprovalProcessId);
            query.AppendFormat("  AND [{0}].[{1}] = @memberId", qApprovalProcessMember.es.Source, ApprovalProcessMember.ColumnNames.Id);
            // Steps without a user are excluded, so an unassigned latest step adds nothing to any
            // pair.
            query.AppendFormat("  AND [t1].[{0}] IS NOT NULL", ApprovalProcessStep.ColumnNames.UserId);

            // Grouping by the step's user produces one row per user with that user's latest-step
            // count.
            query.AppendFormat(" GROUP BY [t1].[{0}]", ApprovalProcessStep.ColumnNames.UserId);
            // Ordering by user id makes the list come back in a stable order.
            query.AppendFormat(" ORDER BY [t1].[{0}]", ApprovalProcessStep.ColumnNames.UserId);

            List<KeyValuePair<Guid, int>> groupIdDocCounts = new List<KeyValuePair<Guid, int>>();

            // ExecuteScalar would return only the first cell, so a reader is opened on the
            // EntitySpaces default connection string. The using blocks dispose the connection,
            // command and reader on every exit path.
            using (SqlConnection dbConnection = new SqlConnection(
                esConfigSettings.DefaultConnection.ConnectionString))
            {
                dbConnection.Open();
                using (SqlCommand cmd = dbConnection.CreateCommand())
                {
                    cmd.CommandText = query.ToString();
                    // The timeout is 120 seconds for this command.
                    cmd.CommandTimeout = 120;
                    // This query has only @memberId as a parameter, so it is added directly as a
                    // SqlParameter.
                    cmd.Parameters.Add(new SqlParameter("@memberId", memberId));
                    using (var dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // The IS NOT NULL predicate already excludes NULL users. This check
                            // skips any NULL that still reaches the reader instead of letting
                            // GetGuid throw.
                            if (!dr.IsDBNull(0))
                                groupIdDocCounts.Add(new KeyValuePair<Guid, int>(dr.GetGuid(0), dr.GetInt32(1)));
                        }
                    }
                }
            }
            
            // An empty list means no latest step of this member has a user assigned.
            return groupIdDocCounts;
        }
        #endregion

        #region GetCountByDocument
        /// <summary>
        /// Returns an integer count of ApprovalProcessStep rows for a particular document.
        /// </summary>
        public static int GetCountByDocument(System.Guid documentId)
        {
            // Counts the latest steps of one document, one per approval process it is in, plus any
            // extra rows whose CreatedUtc ties for a pair.
            ApprovalProcessStepCollection _qapsc = new ApprovalProcessStepCollection();

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*) FROM [{0}] AS [t1]", _qapsc.es.Source);
            // The correlated MAX over t2 selects the latest step per document and process pair.
            // The outer predicate then limits the count to one document.
            query.AppendFormat(" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStep.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", _qapsc.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStep.ColumnNames.DocumentId);
            query.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStep.ColumnNames.ApprovalProcessId);
            query.AppendFormat("  AND [t1].[{0}] = @documentId", ApprovalProcessStep.ColumnNames.DocumentId);

            EntitySpaces.Interfaces.esParameters dynamicSqlParams = new EntitySpaces.Interfaces.esParameters();
            dynamicSqlParams.Add("documentId", documentId);

            // COUNT(*) returns a boxed int, and the cast unboxes it.
            return (int)_qapsc.ExecuteScalar(QueryType.SQL, query.ToString(), dynamicSqlParams);
        }
        #endregion

        #region GetDocumentIdsOnLatestStep
        /// <summary>
        /// Bulk lookup of the documents in the supplied collection that are currently on the latest
        /// step in any approval process (i.e., have a corresponding ApprovalProcessStep row).
        /// Documents not in the supplied collection are ignored. "Latest step" means the row with
        /// the maximum CreatedUtc per (DocumentId, ApprovalProcessId) pair.
        /// </summary>
        /// <param name="documentIds">List of document ids to check. Duplicates and empty collections are handled.</param>
        /// <param name="batchSize">SQL IN-clause batch size (typically 1000, cap at 2000 to stay under SQL Server parameter limits).</param>
        /// <returns>A HashSet of document ids that have at least one latest-step approval process step.</returns>
        public static HashSet<Guid> GetDocumentIdsOnLatestStep(IEnumerable<Guid> documentIds, int batchSize = 1000)
        {
            // Overload without a query timeout or cancellation.
            return GetDocumentIdsOnLatestStep(documentIds, batchSize, null, default(CancellationToken));
        }

        /// <summary>
        /// Cancelable variant of GetDocumentIdsOnLatestStep. When timeoutSeconds has a value each
        /// batch is loaded through BoundedSqlQuery.Load with that timeout (seconds); otherwise the
        /// default collection load applies. cancellationToken is checked before any work starts;
        /// a triggered token throws OperationCanceledException.
        /// </summary>
        public static HashSet<Guid> GetDocumentIdsOnLatestStep(IEnumerable<Guid> documentIds, int batchSize, int? timeoutSeconds, CancellationToken cancellationToken)
        {
            // The range is checked before the token and the input. A bad batch size therefore
            // throws ArgumentOutOfRangeException even when cancellation was already requested or
            // documentIds is null.
            if (batchSize < 1 || batchSize > 2000)
            {
                throw new ArgumentOutOfRangeException("batchSize");
            }

            // Cancellation is tested here before any query. After that, the token is only passed
            // on to BoundedSqlQuery.Load when a timeout is given.
            cancellationToken.ThrowIfCancellationRequested();

            HashSet<Guid> documentIdsOnLatestStep = new HashSet<Guid>();
            // A null input returns an empty set without touching the database.
            if (documentIds == null) return documentIdsOnLatestStep;

            // Duplicates are removed before batching so they do not use up parameter slots.
            List<Guid> ids = documentIds.Distinct().ToList();
            // An empty or all-duplicate input still returns an empty set without a query.
            if (ids.Count == 0) return documentIdsOnLatestStep;

            // Each pass handles up to batchSize ids. For example, 2500 ids with batchSize 1000 run
            // three queries, at offsets 0, 1000 and 2000, with 1000, 1000 and 500 ids.
            for (int offset = 0; offset < ids.Count; offset += batchSize)
            {
                // Skip and Take copy out this pass's slice of the distinct list.
                List<Guid> batch = ids.Skip(offset).Take(batchSize).ToList();

                // A new collection per batch keeps one batch's rows separate from the next. Only
                // the shared HashSet gathers results.
                ApprovalProcessStepCollection _qapsc = new ApprovalProcessStepCollection();

                System.Text.StringBuilder query = new System.Text.StringBuilder();
                // DISTINCT returns each document once even when it is on the latest step of
                // several processes.
                query.AppendFormat("SELECT DISTINCT [t1].[{0}] FROM [{1}] AS [t1]", ApprovalProcessStep.ColumnNames.DocumentId, _qapsc.es.Source);
                query.AppendFormat(" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStep.ColumnNames.CreatedUtc);
                query.AppendFormat("   FROM [{0}] AS [t2]", _qapsc.es.Source);
                query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStep.ColumnNames.DocumentId);
                query.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStep.ColumnNames.ApprovalProcessId);
                // The IN list is filled with one @pN placeholder per id in this batch.
                query.AppendFormat("  AND [t1].[{0}] IN (", ApprovalProcessStep.ColumnNames.DocumentId);

                esParameters dynamicSqlParams = new esParameters();
                // The placeholder name written into the text and the parameter name added here use
                // the same index i, so @p0 carries batch[0].
                for (int i = 0; i < batch.Count; i++)
                {
                    if (i > 0) query.Append(",");
                    query.AppendFormat("@p{0}", i);
                    dynamicSqlParams.Add("p" + i.ToString(), batch[i]);
                }
                query.Append(")");

                // With a timeout, the batch is loaded through BoundedSqlQuery.Load with that many
                // seconds and the token, and the result is handed to the collection through
                // OnQueryLoaded.
                if (timeoutSeconds.HasValue)
                {
                    // Bounded load with the per-call timeout (seconds).
                    _qapsc.OnQueryLoaded(BoundedSqlQuery.Load(
                        query.ToString(), dynamicSqlParams, timeoutSeconds.Value, cancellationToken));
                }
                else
                {
                    // Without a timeout, the collection's own SQL load runs with its default
                    // settings.
                    _qapsc.Load(QueryType.SQL, query.ToString(), dynamicSqlParams);
                }
                if (_qapsc.Count > 0)
                {
                    foreach (ApprovalProcessStep step in _qapsc)
                    {
                        // Only the DocumentId column is selected, so each entity carries just that
                        // value. Null ids are skipped.
                        if (step.DocumentId.HasValue) documentIdsOnLatestStep.Add(step.DocumentId.Value);
                    }
                }
            }

            // The set holds every input id that has a latest-step row in some process. Ids without
            // any step are simply absent.
            return documentIdsOnLatestStep;
        }
        #endregion

        #region GetCountByGroup
        /// <summary>
        /// Returns an integer count of ApprovalProcessStep rows for a particular group.
        /// </summary>
        public static int GetCountByGroup(System.Guid groupId)
        {
            // Counts latest steps whose member belongs to the given group, regardless of routing
            // type.
            ApprovalProcessStepCollection _qapsc = new ApprovalProcessStepCollection();
            ApprovalProcessMember _qapm = new ApprovalProcessMember();

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*) FROM [{0}] AS [t1]", _qapsc.es.Source);
            query.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", _qapm.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMember.ColumnNames.Id);
            query.AppendFormat(" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStep.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", _qapsc.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStep.ColumnNames.DocumentId);
            query.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStep.ColumnNames.ApprovalProcessId);
            // The group test is on the member's GroupId, so steps of User or Creator members with
            // no group never count.
            query.AppendFormat("  AND [{0}].[{1}] = @groupId", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupId);

            EntitySpaces.Interfaces.esParameters dynamicSqlParams = new EntitySpaces.Interfaces.esParameters();
            dynamicSqlParams.Add("groupId", groupId);

            // COUNT(*) returns a boxed int, and the cast unboxes it.
            return (int)_qapsc.ExecuteScalar(QueryType.SQL, query.ToString(), dynamicSqlParams);
        }
        #endregion

        #region GetCountBySingleUserGroupAndNotUser
        /// <summary>
        /// Returns an integer count of ApprovalProcessStep rows for a particular group not having a particular user.
        /// </summary>
        public static int GetCountBySingleUserGroupAndNotUser(System.Guid groupId, System.Guid userId)
        {
            // Counts latest steps of Single-routed members of the group whose assigned user is not
            // userId.
            ApprovalProcessStepCollection _qapsc = new ApprovalProcessStepCollection();
            ApprovalProcessMember _qapm = new ApprovalProcessMember();

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*) FROM [{0}] AS [t1]", _qapsc.es.Source);
            query.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", _qapm.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMember.ColumnNames.Id);
            query.AppendFormat(" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStep.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", _qapsc.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStep.ColumnNames.DocumentId);
            query.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStep.ColumnNames.ApprovalProcessId);
            query.AppendFormat("  AND [{0}].[{1}] = @groupId", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupId);
            // The routing type is compared to the parameter value set below, the Single enum name.
            query.AppendFormat("  AND [{0}].[{1}] = @routingType", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupMemberRoutingType);
            // NOT (UserId = @userId) is unknown for a NULL UserId, so steps with no assigned user
            // are not counted either.
            query.AppendFormat("  AND NOT [t1].[{0}] = @userId", ApprovalProcessStep.ColumnNames.UserId);

            EntitySpaces.Interfaces.esParameters dynamicSqlParams = new EntitySpaces.Interfaces.esParameters();
            dynamicSqlParams.Add("groupId", groupId);
            // Enum names are sent as text parameters because the routing column is compared as
            // stored text.
            dynamicSqlParams.Add("routingType", ApprovalProcessMember.GroupRoutingType.Single.ToString());
            dynamicSqlParams.Add("userId", userId);

            return (int)_qapsc.ExecuteScalar(QueryType.SQL, query.ToString(), dynamicSqlParams);
        }
        #endregion

        #region GetCountByMultiUserGroupWithSingleUserRequirements
        /// <summary>
        /// Returns an integer count of ApprovalProcessStep rows for a particular group.
        /// </summary>
        public static int GetCountByMultiUserGroupWithSingleUserRequirements(System.Guid groupId)
        {
            // Counts latest steps of Multi-routed members of the group whose process needs only a
            // single approval and a single rejection.
            ApprovalProcessStepCollection _qapsc = new ApprovalProcessStepCollection();
            ApprovalProcessMember _qapm = new ApprovalProcessMember();
            ApprovalProcess _qap = new ApprovalProcess();

            System.Text.StringBuilder query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*) FROM [{0}] AS [t1]", _qapsc.es.Source);
            query.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", _qapm.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMember.ColumnNames.Id);
            // The process join lets the WHERE read the process's ApprovalRequirement and
            // RejectionRequirement.
            query.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", _qap.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessId, ApprovalProcess.ColumnNames.Id);
            query.AppendFormat(" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStep.ColumnNames.CreatedUtc);
            query.AppendFormat("   FROM [{0}] AS [t2]", _qapsc.es.Source);
            query.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", ApprovalProcessStep.ColumnNames.DocumentId);
            query.AppendFormat("    AND [t1].[{0}] = [t2].[{0}])", ApprovalProcessStep.ColumnNames.ApprovalProcessId);
            query.AppendFormat("  AND [{0}].[{1}] = @groupId", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupId);
            query.AppendFormat("  AND [{0}].[{1}] = @routingType", _qapm.es.Source, ApprovalProcessMember.ColumnNames.GroupMemberRoutingType);
            // Both requirement columns must equal the Single enum names sent as parameters below.
            query.AppendFormat("  AND [{0}].[{1}] = @approvalRequirementType", _qap.es.Source, ApprovalProcess.ColumnNames.ApprovalRequirement);
            query.AppendFormat("  AND [{0}].[{1}] = @rejectionRequirementType", _qap.es.Source, ApprovalProcess.ColumnNames.RejectionRequirement);

            EntitySpaces.Interfaces.esParameters dynamicSqlParams = new EntitySpaces.Interfaces.esParameters();
            dynamicSqlParams.Add("groupId", groupId);
            // Multi routing together with Single requirements is the combination this count
            // measures.
            dynamicSqlParams.Add("routingType", ApprovalProcessMember.GroupRoutingType.Multi.ToString());
            dynamicSqlParams.Add("approvalRequirementType", ApprovalProcess.ApprovalRequirementType.Single.ToString());
            dynamicSqlParams.Add("rejectionRequirementType", ApprovalProcess.RejectionRequirementType.Single.ToString());

            return (int)_qapsc.ExecuteScalar(QueryType.SQL, query.ToString(), dynamicSqlParams);
        }
        #endregion

        /// <summary>
        /// Deletes every step row for one approval process and one document, not only the latest.
        /// The statement runs immediately through ExecuteNonQuery without loading any entities.
        /// </summary>
        public static void DeleteByApprovalProcessAndDocument(System.Guid approvalProcessId, System.Guid docId)
        {
            ApprovalProcessStepCollection qApsc = new ApprovalProcessStepCollection();

            StringBuilder query = new StringBuilder();

            // Build the SQL query

            query.AppendFormat("DELETE FROM [{0}]", qApsc.es.Source);
            // Both predicates must match, so steps of the same document under other processes stay
            // in place.
            query.AppendFormat(" WHERE [{0}].[{1}] = @approvalProcessId", qApsc.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessId);
            query.AppendFormat("  AND [{0}].[{1}] = @docId", qApsc.es.Source, ApprovalProcessStep.ColumnNames.DocumentId);

            EntitySpaces.Interfaces.esParameters dynamicSqlParams = new EntitySpaces.Interfaces.esParameters();
            dynamicSqlParams.Add("docId", docId);
            dynamicSqlParams.Add("approvalProcessId", approvalProcessId);

            // The statement runs at once, outside any transaction managed in this method.
            qApsc.ExecuteNonQuery(QueryType.SQL, query.ToString(), dynamicSqlParams);
        }

        /// <summary>
        /// Batch-loads multiple ApprovalProcessStep rows by their IDs in a single DB call.
        /// </summary>
        public static ApprovalProcessStepCollection LoadByIdsBatch(List<Guid> ids)
        {
            // Loads every step whose Id is in the list with one SELECT and returns a new
            // collection. A null or empty list returns an empty collection without a query.
            ApprovalProcessStepCollection coll = new ApprovalProcessStepCollection();
            if (ids == null || ids.Count == 0) return coll;

            // A new entity only lends its es.Source table name.
            string src = new ApprovalProcessStep().es.Source;
            System.Text.StringBuilder query = new System.Text.StringBuilder();
            query.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (", src, ApprovalProcessStep.ColumnNames.Id);

            esParameters parameters = new esParameters();
            // Each id becomes its own @pN placeholder. The same index names the parameter, so @p0
            // carries ids[0]. A repeated id still returns its row once, since IN matches each row
            // at most once.
            for (int i = 0; i < ids.Count; i++)
            {
                if (i > 0) query.Append(",");
                query.AppendFormat("@p{0}", i);
                parameters.Add("p" + i.ToString(), ids[i]);
            }
            query.Append(")");

            // Load runs the SQL and fills coll with the matching step rows.
            coll.Load(QueryType.SQL, query.ToString(), parameters);
            return coll;
        }

        /// <summary>
        /// Gets the earliest ApprovalProcessStep CreatedUtc for each (ApprovalProcessId, DocumentId) pair
        /// across a batch of documents in a single DB call.
        /// </summary>
        public static Dictionary<Tuple<Guid, Guid>, DateTime> GetFirstStepCreatedUtcByDocumentsBatch(List<Guid> documentIds)
        {
            // The key is (ApprovalProcessId, DocumentId), and the value is the earliest CreatedUtc
            // among that pair's steps.
            Dictionary<Tuple<Guid, Guid>, DateTime> result = new Dictionary<Tuple<Guid, Guid>, DateTime>();
            // A null or empty list returns an empty dictionary without a query.
            if (documentIds == null || documentIds.Count == 0) return result;

            // Passing the ids through a HashSet removes duplicates so each document falls into
            // exactly one batch.
            List<Guid> distinctIds = new List<Guid>(new HashSet<Guid>(documentIds));
            string src = new ApprovalProcessStep().es.Source;
            // A fixed 1000 keeps each batch's parameter count well under SQL Server's limit of
            // 2100 per request.
            const int batchSize = 1000;

            for (int offset = 0; offset < distinctIds.Count; offset += batchSize)
            {
                // batchCount covers the last partial batch. For example, 2300 distinct ids give
                // 1000, 1000 and 300.
                int batchCount = Math.Min(batchSize, distinctIds.Count - offset);

                System.Text.StringBuilder query = new System.Text.StringBuilder();
                // MIN over CreatedUtc per pair gives the first step's time. A document under two
                // processes yields two entries.
                query.AppendFormat("SELECT [{0}], [{1}], MIN([{2}]) FROM [{3}] WHERE [{1}] IN (",
                    ApprovalProcessStep.ColumnNames.ApprovalProcessId,
                    ApprovalProcessStep.ColumnNames.DocumentId,
                    ApprovalProcessStep.ColumnNames.CreatedUtc, src);

                // This loop writes only the placeholder names. Their values are attached to the
                // command by the matching loop below.
                for (int j = 0; j < batchCount; j++)
                {
                    if (j > 0) query.Append(",");
                    query.AppendFormat("@p{0}", j);
                }
                query.Append(")");
                query.AppendFormat(" GROUP BY [{0}], [{1}]",
                    ApprovalProcessStep.ColumnNames.ApprovalProcessId,
                    ApprovalProcessStep.ColumnNames.DocumentId);

                // Each batch opens and disposes its own connection on the EntitySpaces default
                // connection string.
                using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(
                    esConfigSettings.DefaultConnection.ConnectionString))
                {
                    conn.Open();
                    using (System.Data.SqlClient.SqlCommand cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = query.ToString();
                        cmd.CommandTimeout = 120;
                        // Parameter @pj carries distinctIds[offset + j], the same index used when
                        // the placeholder text was written.
                        for (int j = 0; j < batchCount; j++)
                        {
                            cmd.Parameters.Add(new System.Data.SqlClient.SqlParameter("@p" + j.ToString(), distinctIds[offset + j]));
                        }
                        using (System.Data.SqlClient.SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // Rows with a NULL process, document or time are skipped, so
                                // GetGuid and GetDateTime never see NULL.
                                if (!dr.IsDBNull(0) && !dr.IsDBNull(1) && !dr.IsDBNull(2))
                                {
                                    // Each document sits in one batch and each pair is grouped
                                    // once, so the indexer never overwrites an entry from another
                                    // batch.
                                    result[Tuple.Create(dr.GetGuid(0), dr.GetGuid(1))] = dr.GetDateTime(2);
                                }
                            }
                        }
                    }
                }
            }
            // Documents without any step simply have no entries in the dictionary.
            return result;
        }

        #region ApprovalProcessStepCollection MetaData

        /// <summary>
        /// EntitySpaces reads table and column metadata for this collection from
        /// ApprovalProcessStepMetadata.
        /// </summary>
        protected override IMetadata Meta
        {
            get { return ApprovalProcessStepMetadata.Meta(); }
        }

        #endregion

        /// <summary>
        /// EntitySpaces asks for the dynamic query through this override. It creates and
        /// initialises the shared query field on first use, just as the Query property does.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                query = new ApprovalProcessStepQuery();
                this.InitQuery(query);
            }
            return query;
        }

        /// <summary>
        /// EntitySpaces calls this for each loaded DataRow, so every element of the collection is
        /// an ApprovalProcessStep built on that row.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new ApprovalProcessStep(row);
        }

        /// <summary>
        /// This supplies a new, empty ApprovalProcessStep when the base class needs a fresh entity,
        /// such as in AddNewEntity.
        /// </summary>
        protected override esEntity CreateEntity()
        {
            return new ApprovalProcessStep();
        }

        #region Query Logic

        /// <summary>
        /// The getter lazily builds a query bound to this collection through InitQuery. Later calls
        /// return the same object until QueryReset or Load(query) replaces it.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ApprovalProcessStepQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    query = new ApprovalProcessStepQuery();
                    this.InitQuery(query);
                }
                return query;
            }
        }

        /// <summary>
        /// Clearing the field makes the next Query or GetDynamicQuery access build a fresh query
        /// with no leftover conditions.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// The caller's query replaces the shared field and is bound to this collection before
        /// loading.
        /// </summary>
        public bool Load(ApprovalProcessStepQuery query)
        {
            this.query = query;
            // InitQuery must run before Load so the passed query is attached to this collection.
            // The Query getter then returns it unchanged because the field is no longer null.
            this.InitQuery(this.query);
            return Query.Load();
        }

        #endregion

        #region IEnumerable<ApprovalProcessStep> Members

        /// <summary>
        /// Generic enumeration walks the non-generic enumerator.
        /// </summary>
        System.Collections.Generic.IEnumerator<ApprovalProcessStep> System.Collections.Generic.IEnumerable<ApprovalProcessStep>.GetEnumerator()
        {
            IEnumerable iterator = this as IEnumerable;
            // The as cast yields null for any element that is not an ApprovalProcessStep instead
            // of throwing.
            foreach (object obj in iterator)
                yield return obj as ApprovalProcessStep;
        }
        #endregion

        /// <summary>
        /// AddNew hides the base method and returns the new entity typed as ApprovalProcessStep.
        /// The as cast yields null for any other entity type.
        /// </summary>
        new public ApprovalProcessStep AddNew()
        {
            ApprovalProcessStep entity = base.AddNewEntity() as ApprovalProcessStep;
            return entity;
        }

        /// <summary>
        /// This hides the base lookup and types its result. A key with no matching entity, or an
        /// entity of another type, yields null.
        /// </summary>
        new public ApprovalProcessStep FindByPrimaryKey(System.Guid id)
        {
            return base.FindByPrimaryKey(id) as ApprovalProcessStep;
        }

        /// <summary>
        /// The conversion builds a new list on every call. Adding or removing items in the list
        /// does not change the collection, but the entities are the same objects. Converting a null
        /// collection throws, since foreach needs an instance.
        /// </summary>
        public static implicit operator List<ApprovalProcessStep>(ApprovalProcessStepCollection coll)
        {
            List<ApprovalProcessStep> list = new List<ApprovalProcessStep>();
            // Items are copied in the collection's enumeration order.
            foreach (ApprovalProcessStep emp in coll)
                list.Add(emp);
            return list;
        }
    }
}
