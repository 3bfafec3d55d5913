/*
 * Reads document checkout rows from the database through the EntitySpaces collection base, mostly
 * by building raw T-SQL text and loading the result. LoadByUserPaged and GetCountByUser both join
 * each checkout through its document version, version file, document, doc type and catalog rows,
 * keep only one version row per document, and pass a shared esParameters set through the grid
 * filter and access-limiting helpers, which append their own joins and conditions. The paged
 * loader also adds joins that depend on the chosen sort, and numbers the rows with ROW_NUMBER
 * inside a WITH clause. The remaining members are EntitySpaces plumbing around a cached query
 * object, which Query, GetDynamicQuery and Load share and QueryReset clears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using EntitySpaces.Interfaces;
using BarVision = Dravobex.Selmetec.BarVision;
using EntitySpaces.Core;



namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// Typed collection of DocumentCheckedOut entities that adds per-user paging, counting and
    /// batch lookup by document id to the generated base collection.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType("DocumentCheckedOutCollection")]
    public class DocumentCheckedOutCollection : esDocumentCheckedOutCollection, System.Collections.Generic.IEnumerable<DocumentCheckedOut>
    {
        /// <summary>
        /// Cached query object, created on first use by Query or GetDynamicQuery, replaced by
        /// Load(query) and cleared by QueryReset.
        /// </summary>
        private DocumentCheckedOutQuery query;

        /// <summary>
        /// Before loading every row, sets the order to user ascending and then checkout time
        /// descending, so each user's newest checkout comes first within that user's rows.
        /// </summary>
        public override bool LoadAll()
        {
            this.Query.OrderBy(this.Query.UserId.Ascending, this.Query.CheckedOutUtc.Descending);
            return base.LoadAll();
        }

        /// <summary>
        /// Builds one T-SQL statement whose inner WITH query selects, joins, filters and numbers
        /// the user's checkouts, then loads only the rows whose number falls in the requested page.
        /// orderCustom carries the extra sort argument: a GUID string for the approval sort, a
        /// field name for the field sort, or the value passed to the packet completion join.
        /// </summary>
        public bool LoadByUserPaged(Guid userId, Guid? documentId, int pageNumber, int pageSize, DocTypeFieldDataType orderDataType, string orderTable, string orderColumn, string orderCustom, bool orderDescending, Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems, params esQueryItem[] fieldsToReturn)
        {
            DocumentVersionFile versionFileItem = new DocumentVersionFile();
            DocumentVersion versionItem = new DocumentVersion();
            DocType docTypeItem = new DocType();
            Catalog catalogItem = new Catalog();
            DocTypeField fieldItem = new DocTypeField();
            DocumentField indexItem = new DocumentField();
            Document documentItem = new Document();
            ApprovalProcessStatus approvalProcessStatusItem = new ApprovalProcessStatus();
            DocumentPacketCompletion completionItem = new DocumentPacketCompletion();

            // pageNumber is 1-based: pageNumber 3 with pageSize 20 gives rowFirst 41 and rowLast
            // 60, which the final BETWEEN treats as inclusive.
            int rowFirst = (((pageNumber - 1) * pageSize) + 1);
            int rowLast = (pageNumber * pageSize);

            // The field sort is chosen only when the caller names the DocTypeField table and its
            // Name column; the actual field name to sort by then comes from orderCustom.
            bool orderByField = (((orderTable == fieldItem.es.Source) && (orderColumn == DocTypeFieldMetadata.ColumnNames.Name)));
            bool orderByApprovalProcessStatus = (orderColumn == "OrderByApprovalProcessStatus");
            bool orderByCompletion = (orderColumn == "OrderByPacketCompletion");
            string direction = "ASC";
            if (orderDescending) { direction = "DESC"; }

            // The version table is aliased as t1 in the joins below, so a sort on that table must
            // use the alias.
            if (orderTable == versionItem.es.Source) { orderTable = "t1"; }

            esParameters parms = new esParameters();

            StringBuilder columns = new StringBuilder();
            // With explicit fields, each is qualified with the checkout table and followed by a
            // comma, and the last comma is trimmed; otherwise every checkout column is selected.
            if ((fieldsToReturn != null) && (fieldsToReturn.Length > 0))
            {
                foreach (esQueryItem fieldToReturn in fieldsToReturn)
                {
                    columns.AppendFormat(" [{0}].[{1}],", base.es.Source, fieldToReturn.ToString());
                }
                columns.Length = (columns.Length - 1);
            }
            else
            {
                columns.AppendFormat(" [{0}].*", base.es.Source);
            }

            // with statement
            StringBuilder withClauseSql = new StringBuilder();
            withClauseSql.Append("WITH [DravobexRowWithStatement] AS (");
            if (orderByField == true)
            {
                // Numeric and date fields sort on their typed index column; text and any other
                // type sort on the index text concatenated with the memo text.
                switch (orderDataType)
                {
                    case DocTypeFieldDataType.Numeric:
                        withClauseSql.AppendFormat
                        (
                        "SELECT {0}, ROW_NUMBER() OVER (ORDER BY [{1}].[{2}] {3}) AS [AdmRow] FROM [{4}]",
                        columns.ToString(), indexItem.es.Source, DocumentFieldMetadata.ColumnNames.IndexFieldNumeric, direction, base.es.Source
                        );
                        break;
                    case DocTypeFieldDataType.Date:
                        withClauseSql.AppendFormat
                        (
                        "SELECT {0}, ROW_NUMBER() OVER (ORDER BY [{1}].[{2}] {3}) AS [AdmRow] FROM [{4}]",
                        columns.ToString(), indexItem.es.Source, DocumentFieldMetadata.ColumnNames.IndexFieldDate, direction, base.es.Source
                        );
                        break;
                    case DocTypeFieldDataType.Text:
                    default:
                        withClauseSql.AppendFormat
                        (
                        "SELECT {0}, ROW_NUMBER() OVER (ORDER BY [{1}].[{2}]+[{1}].[{3}] {4}) AS [AdmRow] FROM [{5}]",
                        columns.ToString(), indexItem.es.Source, DocumentFieldMetadata.ColumnNames.IndexFieldText, DocumentFieldMetadata.ColumnNames.MemoFieldText, direction, base.es.Source
                        );
                        break;
                }
            }
            else if (orderByCompletion)
            {
                // Sorts on completion type and then file base name, both in the same direction;
                // the completion table is joined further down through PacketCompletion.
                withClauseSql.AppendFormat(
                    "SELECT {0}, ROW_NUMBER() OVER (ORDER BY ", columns.ToString());
                withClauseSql.AppendFormat(
                    " [{0}].[{1}] {2}, [{3}].[{4}] {2}) AS [AdmRow] FROM [{5}]",
                    completionItem.es.Source, DocumentPacketCompletionMetadata.ColumnNames.CompletionType,
                    direction,
                    versionFileItem.es.Source, DocumentVersionFileMetadata.ColumnNames.BaseName,
                    base.es.Source);
            }
            else if (orderByApprovalProcessStatus == true)
            {
                // Sorts by doc type name and then approval status type, both in the requested
                // direction; the status table is left-joined below for one approval process.
                withClauseSql.AppendFormat
                (
                "SELECT {0}, ROW_NUMBER() OVER (ORDER BY [{1}].[{2}] {3}, [{4}].[{5}] {3}) AS [AdmRow] FROM [{6}]",
                columns.ToString(), docTypeItem.es.Source, DocTypeMetadata.ColumnNames.Name, direction,
                approvalProcessStatusItem.es.Source, ApprovalProcessStatusMetadata.ColumnNames.StatusType, base.es.Source
                );
            }
            else
            {
                // Any closing bracket in the caller's table or column name is doubled, which is
                // how SQL Server escapes it inside a bracketed identifier.
                string safeOrderTable = (orderTable == null) ? null : orderTable.Replace("]", "]]");
                string safeOrderColumn = (orderColumn == null) ? null : orderColumn.Replace("]", "]]");
                withClauseSql.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [{1}].[{2}] {3}) AS [AdmRow] FROM [{4}]",
                    columns.ToString(), safeOrderTable, safeOrderColumn, direction, base.es.Source);
            }

            // from clause
            StringBuilder fromClauseSql = new StringBuilder();
            // t1 is the version row for the checked-out document; the file, document, doc type and
            // catalog joins all hang off it, and being inner joins they drop any checkout lacking
            // one of these rows.
            fromClauseSql.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", versionItem.es.Source, base.es.Source, DocumentCheckedOutMetadata.ColumnNames.DocumentId, DocumentCheckedOutMetadata.ColumnNames.DocumentId);
            fromClauseSql.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]", versionFileItem.es.Source, DocumentVersionMetadata.ColumnNames.Id, versionFileItem.es.Source, DocumentVersionFileMetadata.ColumnNames.DocumentVersionId);
            fromClauseSql.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]", documentItem.es.Source, DocumentVersionMetadata.ColumnNames.DocumentId, documentItem.es.Source, DocumentMetadata.ColumnNames.Id);
            fromClauseSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docTypeItem.es.Source, documentItem.es.Source, DocumentMetadata.ColumnNames.DocTypeId, docTypeItem.es.Source, DocTypeMetadata.ColumnNames.Id);
            fromClauseSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", catalogItem.es.Source, docTypeItem.es.Source, DocTypeMetadata.ColumnNames.CatalogId, catalogItem.es.Source, CatalogMetadata.ColumnNames.Id);
            if (orderByApprovalProcessStatus == true)
            {
                // Left join, so documents with no status row for the given approval process stay
                // in the result with a null status, which still takes a place in the sort.
                fromClauseSql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId", approvalProcessStatusItem.es.Source,
                    documentItem.es.Source, DocumentMetadata.ColumnNames.Id,
                    ApprovalProcessStatusMetadata.ColumnNames.DocumentId,
                    ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessId);
            }
            else if (orderByCompletion)
            {
                // The packet completion join is produced by PacketCompletion from orderCustom and
                // receives the same parameter set that is passed to the statement.
                fromClauseSql.Append(PacketCompletion.GetPacketCompletionJoin(parms, orderCustom));
            }
            if (orderByField == true)
            {
                // The inner join to DocTypeField, together with the name condition added to the
                // where clause, keeps only documents whose doc type defines the named field; the
                // left join to DocumentField then supplies that document's value, or null if it
                // has none.
                fromClauseSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", fieldItem.es.Source, docTypeItem.es.Source, DocTypeMetadata.ColumnNames.Id, fieldItem.es.Source, DocTypeFieldMetadata.ColumnNames.DocTypeId);
                fromClauseSql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = [{7}].[{8}]", indexItem.es.Source, fieldItem.es.Source, DocTypeFieldMetadata.ColumnNames.Id, indexItem.es.Source, DocumentFieldMetadata.ColumnNames.DocTypeFieldId, base.es.Source, DocumentCheckedOutMetadata.ColumnNames.DocumentId, indexItem.es.Source, DocumentFieldMetadata.ColumnNames.DocumentId);
            }

            // where clause
            StringBuilder whereClauseSql = new StringBuilder();
            // The version condition matches t1 only when its minor number is 0 and its major
            // number equals the highest major number stored for that document.
            whereClauseSql.AppendFormat(" WHERE [{0}].[{1}] = @userId", base.es.Source, DocumentCheckedOutMetadata.ColumnNames.UserId);
            whereClauseSql.AppendFormat("  AND [t1].[{0}] = (", DocumentVersionMetadata.ColumnNames.VersionMajor);
            whereClauseSql.AppendFormat("   SELECT MAX([t2].{0})", DocumentVersionMetadata.ColumnNames.VersionMajor);
            whereClauseSql.AppendFormat("   FROM [{0}] AS [t2]", versionItem.es.Source);
            whereClauseSql.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", DocumentVersionMetadata.ColumnNames.DocumentId);
            whereClauseSql.AppendFormat("    AND [t1].[{0}] = 0)", DocumentVersionMetadata.ColumnNames.VersionMinor);
            if (documentId.HasValue)
            {
                whereClauseSql.AppendFormat("  AND [{0}].[{1}] = @documentId", base.es.Source, DocumentCheckedOutMetadata.ColumnNames.DocumentId);
            }

            if (orderByField == true)
            {
                whereClauseSql.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldName", fieldItem.es.Source, DocTypeFieldMetadata.ColumnNames.Name);
            }

            // The grid filter and access-limiting helpers receive the builders and parameters by
            // reference and may append joins, conditions and parameters, so they run after the
            // fixed clauses and before the builders are joined into one string.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.CheckedOut, columnFilters, false, ref fromClauseSql, ref whereClauseSql, ref parms, columnInfoItems);

            fromClauseSql.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess, accessLimitingFieldValues, GridColumn.TypeOfGrid.CheckedOut, ref parms, null));
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess, accessLimitingFieldValues, ref parms, ref whereClauseSql);

            // The joins and conditions go inside the WITH parentheses, so ROW_NUMBER is computed
            // after filtering and the page numbers run without gaps.
            withClauseSql.Append(fromClauseSql);
            withClauseSql.Append(whereClauseSql);
            withClauseSql.Append(")");

            // main select
            withClauseSql.Append("SELECT * FROM [DravobexRowWithStatement]");
            withClauseSql.Append("WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");

            // The statement's own parameters are added after the helpers have added theirs, into
            // the same set.
            parms.Add("userId", userId);
            if (documentId.HasValue) { parms.Add("documentId", documentId.Value); }
            parms.Add("rowFirst", rowFirst);
            parms.Add("rowLast", rowLast);

            if (orderByApprovalProcessStatus == true)
            {
                // Throws a FormatException when orderCustom is not in a GUID format, before any
                // query is run.
                parms.Add("approvalProcessId", new Guid(orderCustom));
            }
            if (orderByField == true)
            {
                parms.Add("docTypeFieldName", orderCustom);
            }

            return (base.Load(esQueryType.SQL, withClauseSql.ToString(), parms));
        }

        /// <summary>
        /// Returns how many checkouts the user has under the same version rule, grid filters and
        /// access limits as the paged query, without any of the sort-dependent joins or the
        /// field-name condition.
        /// </summary>
        public static int GetCountByUser(Guid userId, Guid? documentId, Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            DocumentCheckedOutCollection coll = new DocumentCheckedOutCollection();
            ApprovalProcessStep stepItem = new ApprovalProcessStep();
            DocumentVersionFile versionFileItem = new DocumentVersionFile();
            DocumentVersion versionItem = new DocumentVersion();
            Document documentItem = new Document();
            DocType docTypeItem = new DocType();
            Catalog catalogItem = new Catalog();

            // command text
            StringBuilder sql = new StringBuilder();
            // Counts rows from the checkout table after the joins and conditions below are
            // appended; the version joins here follow the same path as in the paged query.
            sql.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);

            // from clause
            StringBuilder fromClauseSql = new StringBuilder();
            fromClauseSql.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", versionItem.es.Source, coll.es.Source, DocumentCheckedOutMetadata.ColumnNames.DocumentId, DocumentCheckedOutMetadata.ColumnNames.DocumentId);
            fromClauseSql.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]", versionFileItem.es.Source, DocumentVersionMetadata.ColumnNames.Id, versionFileItem.es.Source, DocumentVersionFileMetadata.ColumnNames.DocumentVersionId);
            fromClauseSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", documentItem.es.Source, coll.es.Source, DocumentCheckedOutMetadata.ColumnNames.DocumentId, documentItem.es.Source, DocumentMetadata.ColumnNames.Id);
            fromClauseSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docTypeItem.es.Source, documentItem.es.Source, DocumentMetadata.ColumnNames.DocTypeId, docTypeItem.es.Source, DocTypeMetadata.ColumnNames.Id);
            fromClauseSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", catalogItem.es.Source, docTypeItem.es.Source, DocTypeMetadata.ColumnNames.CatalogId, catalogItem.es.Source, CatalogMetadata.ColumnNames.Id);

            // where clause
            StringBuilder whereClauseSql = new StringBuilder();
            whereClauseSql.AppendFormat(" WHERE [{0}].[{1}] = @userId", coll.es.Source, DocumentCheckedOutMetadata.ColumnNames.UserId);
            whereClauseSql.AppendFormat("  AND [t1].[{0}] = (", DocumentVersionMetadata.ColumnNames.VersionMajor);
            whereClauseSql.AppendFormat("   SELECT MAX([t2].{0})", DocumentVersionMetadata.ColumnNames.VersionMajor);
            whereClauseSql.AppendFormat("   FROM [{0}] AS [t2]", versionItem.es.Source);
            whereClauseSql.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", DocumentVersionMetadata.ColumnNames.DocumentId);
            whereClauseSql.AppendFormat("    AND [t1].[{0}] = 0)", DocumentVersionMetadata.ColumnNames.VersionMinor);
            if (documentId.HasValue)
            {
                whereClauseSql.AppendFormat("  AND [{0}].[{1}] = @documentId", coll.es.Source, DocumentCheckedOutMetadata.ColumnNames.DocumentId);
            }

            // parameters
            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();

            // Called with the same grid type and arguments as the paged query so the filter
            // clauses it adds match the paged view's filters.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.CheckedOut, columnFilters, false, ref fromClauseSql, ref whereClauseSql, ref parms, columnInfoItems);

            fromClauseSql.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess, accessLimitingFieldValues, GridColumn.TypeOfGrid.CheckedOut, ref parms, null));
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess, accessLimitingFieldValues, ref parms, ref whereClauseSql);

            sql.Append(fromClauseSql);
            sql.Append(whereClauseSql);

            parms.Add("userId", userId);
            if (documentId.HasValue) { parms.Add("documentId", documentId.Value); }

            // get the count
            return ((int)coll.ExecuteScalar(esQueryType.SQL, sql.ToString(), parms));
        }

        // *************************************************************************

        public static DocumentCheckedOutCollection LoadByDocumentIdsBatch(List<Guid> documentIds)
        {
            DocumentCheckedOutCollection result = new DocumentCheckedOutCollection();
            if (documentIds == null || documentIds.Count == 0)
                return result;

            string tableName = new DocumentCheckedOut().es.Source;
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (",
                tableName, DocumentCheckedOutMetadata.ColumnNames.DocumentId);
            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            // Each id gets its own parameter, so three ids produce IN (@p0,@p1,@p2) with p0, p1
            // and p2 bound in list order.
            for (int i = 0; i < documentIds.Count; i++)
            {
                if (i > 0) sql.Append(",");
                sql.AppendFormat("@p{0}", i);
                parms.Add("p" + i, documentIds[i]);
            }
            sql.Append(")");

            result.Load(esQueryType.SQL, sql.ToString(), parms);
            return result;
        }

        // *************************************************************************

        public DocumentCheckedOutCollection() : base() { }

        // to list
        public static implicit operator List<DocumentCheckedOut>(DocumentCheckedOutCollection coll)
        {
            var list = new List<DocumentCheckedOut>();
            foreach (DocumentCheckedOut item in coll)
                list.Add(item);
            return list;
        }

        /// <summary>
        /// Supplies the generated metadata that the base collection uses for table and column
        /// information.
        /// </summary>
        protected override IMetadata Meta
        {
            get
            {
                return DocumentCheckedOutMetadata.Meta();
            }
        }

        /// <summary>
        /// Returns the cached query, creating and initialising one on first call so that Query and
        /// the base class share one instance.
        /// </summary>
        override protected esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new DocumentCheckedOutQuery();
                this.InitQuery(query);
            }
            return this.query;
        }

        /// <summary>
        /// Wraps an already-loaded data row in an entity, which the base collection uses when it
        /// fills itself.
        /// </summary>
        override protected esEntity CreateEntityForCollection(DataRow row)
        {
            return new DocumentCheckedOut(row);
        }

        override protected esEntity CreateEntity()
        {
            return new DocumentCheckedOut();
        }

        /// <summary>
        /// Hidden from design-time property browsers; creates and initialises the cached query on
        /// first access so callers can add conditions before loading.
        /// </summary>
        [BrowsableAttribute(false)]
        public DocumentCheckedOutQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocumentCheckedOutQuery();
                    base.InitQuery(this.query);
                }
                return query;
            }
        }

        /// <summary>
        /// Dropping the cached query makes the next access to Query build a new one without
        /// previous conditions or ordering.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's, binds it to this collection, and then loads
        /// through it.
        /// </summary>
        public bool Load(DocumentCheckedOutQuery query)
        {
            this.query = query;
            base.InitQuery(this.query);
            return this.Query.Load();
        }

        /// <summary>
        /// The as cast gives null if the base creates an entity of another type.
        /// </summary>
        public DocumentCheckedOut AddNew()
        {
            DocumentCheckedOut entity = base.AddNewEntity() as DocumentCheckedOut;
            return entity;
        }

        /// <summary>
        /// The as cast gives null, not an exception, when the base result is not a
        /// DocumentCheckedOut.
        /// </summary>
        public DocumentCheckedOut FindByPrimaryKey(Guid id)
        {
            return base.FindByPrimaryKey(id) as DocumentCheckedOut;
        }

        #region IEnumerable<DocumentCheckedOut> Members
        /// <summary>
        /// Walks the non-generic enumerator and casts each item with as, so any item of another
        /// type comes out as null.
        /// </summary>
        IEnumerator<DocumentCheckedOut> System.Collections.Generic.IEnumerable<DocumentCheckedOut>.GetEnumerator()
        {
            System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
            System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();
            while (enumerator.MoveNext())
                yield return enumerator.Current as DocumentCheckedOut;
        }
        #endregion
    }

    /// <summary>
    /// Query type for the checkout table; the alias constructor sets the name used when the query
    /// takes part in a join.
    /// </summary>
    [Serializable]
    public class DocumentCheckedOutQuery : esDocumentCheckedOutQuery
    {
        public DocumentCheckedOutQuery() : base() { }
        public DocumentCheckedOutQuery(string joinAlias) { this.es.JoinAlias = joinAlias; }
    }

    /// <summary>
    /// Query type for the document field table with the same two constructors; the alias one sets
    /// the join alias.
    /// </summary>
    [Serializable]
    public class DocumentFieldQuery : esDocumentFieldQuery
    {
        public DocumentFieldQuery() : base() { }
        public DocumentFieldQuery(string joinAlias) { this.es.JoinAlias = joinAlias; }
    }
}
