/*
 * Loads, saves and bulk-modifies Document rows, but most of the code builds one paged T-SQL query
 * that lists the documents of a packet a user may see. Save persists the collection and then, for
 * each newly added document, saves its current major version and that version's file, passing each
 * generated Id on to the next row. The paged loader reads sort settings from the packet template
 * and has the private Build* helpers append CASE-based sort key columns, AdmOrderByColumn,
 * AdmOrderByColumn2 and AdmOrderByColumn3, to a shared SELECT. It then repeats that SELECT for
 * user, group and creator permissions with UNION ALL and numbers the rows with ROW_NUMBER to cut
 * out one page. The helpers must run in column order, because each later helper appends a
 * comma-led column after the one before it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EntitySpaces.Interfaces;
using System.Xml;
using nk = System.Xml.Serialization;
using EntitySpaces.Core;
using System.Threading;

namespace Dravobex.ContentCentral.BusinessObjects
{
    [System.Serializable]
    [System.Xml.Serialization.XmlType("DocumentCollection")]
    public partial class DocumentCollection : esDocumentCollection, System.Collections.Generic.IEnumerable<Document>
    {
        /// <summary>
        /// Sort keys that stand in for a missing field value: '00000' sorts before and 'ZZZZZ'
        /// after ordinary digit and letter text in ascending order. Which one is used depends on
        /// the nulls-last flag and the sort direction.
        /// </summary>
        private const string PACKET_SORT_NULLS_FIRST_SENTINEL = "00000";
        private const string PACKET_SORT_NULLS_LAST_SENTINEL = "ZZZZZ";
        /// <summary>
        /// Zero-padded width for ItemOrder values, so that text comparison follows numeric order: 7
        /// becomes '000007' and sorts before 12, which becomes '000012'.
        /// </summary>
        private const string ITEM_ORDER_FORMAT = "000000";
        /// <summary>
        /// Used for doc types that have no ItemOrder case, so they sort after every padded number
        /// in ascending order.
        /// </summary>
        private const string ITEM_ORDER_ELSE_SENTINEL = "ZZZZZZ";
        /// <summary>
        /// Lead characters of AdmOrderByColumn3: ascending final-sort values start with '0' and
        /// descending ones with '1', which keeps the two encodings in separate ranges, and 'Z'
        /// marks documents without a final sort so they sort after both.
        /// </summary>
        private const string FINAL_SORT_ASC_PREFIX = "0";
        private const string FINAL_SORT_DESC_PREFIX = "1";
        private const string FINAL_SORT_NO_SORT = "Z";
        /// <summary>
        /// Stands in for a missing final-sort field value and places such documents after most real
        /// values within their prefix group.
        /// </summary>
        private const string FINAL_SORT_NULL_SUFFIX = "ZZZZZ";

        private DocumentQuery query;

        #region Save functions

        /// <summary>
        /// Saves the collection first so that each new document has its generated Id. For documents
        /// flagged isNew it then saves the current major version with that Id, and finally points
        /// the version's file, full-text and thumbnail rows at the version's new Id before saving
        /// the file. Each Id.Value read depends on the save before it having produced that key.
        /// </summary>
        public override void Save()
        {
            base.Save();
            foreach (Document doc in this)
            {
                if (doc.isNew == true)
                {
                    // Clearing the flag means a second Save on the same collection skips the
                    // version and file of this document.
                    doc.isNew = false;
                    doc.CurrentVersionMajor.DocumentId = doc.Id.Value;
                    doc.CurrentVersionMajor.Save();
                    doc.CurrentVersionMajor.NewVersionFile.DocumentVersionId = doc.CurrentVersionMajor.Id.Value;
                    doc.CurrentVersionMajor.NewVersionFile.DocumentVersionFullText.DocumentVersionId = doc.CurrentVersionMajor.Id.Value;
                    doc.CurrentVersionMajor.NewVersionFile.DocumentVersionThumbnail.DocumentVersionId = doc.CurrentVersionMajor.Id.Value;
                    doc.CurrentVersionMajor.NewVersionFile.Save();
                }
            }
        }

        #endregion

        /// <summary>
        /// Load documents by a list of IDs.
        /// </summary>
        /// <param name="ids">List of document IDs to load</param>
        /// <returns>DocumentCollection containing all loaded documents</returns>
        public static DocumentCollection LoadByIdsBatch(List<Guid> ids)
        {
            // Runs with no timeout, so the load goes through the collection's own Load, and with
            // no cancellation.
            return LoadByIdsBatch(ids, null, CancellationToken.None);
        }

        public static DocumentCollection LoadByIdsBatch(
            List<Guid> ids,
            int? timeoutSeconds,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            DocumentCollection collection = new DocumentCollection();

            if (ids == null || ids.Count == 0)
                return collection;

            // Build IN clause with parameterized queries
            string tableName = new Document().es.Source;
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (",
                tableName,
                DocumentMetadata.ColumnNames.Id);

            EntitySpaces.Interfaces.esParameters parameters = new EntitySpaces.Interfaces.esParameters();
            for (int i = 0; i < ids.Count; i++)
            {
                // A comma goes before every placeholder except the first, so no trailing comma
                // needs trimming.
                if (i > 0) sql.Append(",");
                sql.AppendFormat("@p{0}", i);
                parameters.Add("p" + i, ids[i]);
            }
            sql.Append(")");

            if (timeoutSeconds.HasValue)
            {
                collection.OnQueryLoaded(
                    BoundedSqlQuery.Load(
                        sql.ToString(),
                        parameters,
                        timeoutSeconds.Value,
                        cancellationToken));
            }
            else
            {
                collection.Load(EntitySpaces.Interfaces.esQueryType.Text, sql.ToString(), parameters);
            }

            return collection;
        }

        /// <summary>
        /// Deletes all documents of one doc type 50 rows at a time and repeats the DELETE until a
        /// pass affects no rows; 120 matching rows take four passes (50, 50, 20, then 0).
        /// </summary>
        public static void DeleteByDocType(Guid docTypeId)
        {
            DocumentCollection c = new DocumentCollection();
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("DELETE TOP(50) FROM [{0}]", c.es.Source);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId", c.es.Source, DocumentMetadata.ColumnNames.DocTypeId);
            // Loops needed to avoid SQL timeout due to hundreds of thousands of records
            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            parms.Add("docTypeId", docTypeId);
            // Starts at 1 only so the loop body runs at least once; after that, the affected-row
            // count from ExecuteNonQuery drives the loop.
            int rows = 1;
            while (rows != 0)
            {
                rows = c.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text, sql.ToString(), parms);
            }
        }

        /// <summary>
        /// Sets CreatedByUserId to NULL on every document created by the given user in a single
        /// UPDATE and leaves the documents in place; unlike DeleteByDocType it runs once, with no
        /// batching.
        /// </summary>
        public static void ClearCreatedByUserId(Guid userId)
        {
            DocumentCollection c = new DocumentCollection();
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("UPDATE [{0}]", c.es.Source);
            sql.AppendFormat(" SET [{0}].[{1}] = NULL", c.es.Source, DocumentMetadata.ColumnNames.CreatedByUserId);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @userId", c.es.Source, DocumentMetadata.ColumnNames.CreatedByUserId);
            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            parms.Add("userId", userId);
            c.ExecuteNonQuery(EntitySpaces.Interfaces.esQueryType.Text, sql.ToString(), parms);
        }

        /// <summary>
        /// Forwards with preferRequestedOrder false, so the packet-template primary and final sorts
        /// stay in effect wherever the template defines them.
        /// </summary>
        public bool LoadByPacketAndUserAndPermissionPaged(Packet packet, Guid userId, string permission,
            int pageNumber, int pageSize, DocTypeFieldDataType orderDataType, string orderTable,
            string orderColumn, string orderCustom, bool orderDescending, bool hideWorkQueueDocuments, bool hideAPDocuments,
            ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems,
            params esQueryItem[] fieldsToReturn)
        {
            return LoadByPacketAndUserAndPermissionPaged(packet, userId, permission,
                pageNumber, pageSize, orderDataType, orderTable,
                orderColumn, orderCustom, orderDescending, hideWorkQueueDocuments, hideAPDocuments,
                columnFilters, columnInfoItems, false, fieldsToReturn);
        }

        /// <summary>
        /// Loads one page of the documents in a packet on which userId, or the users for whom
        /// userId is a substitute, hold permission, and returns the result of Load. pageNumber
        /// counts from 1. orderColumn selects the ordering mode: the DocTypeField Name column with
        /// orderTable set to the DocTypeField table orders by a field whose name is in orderCustom;
        /// 'OrderByApprovalProcessStatus' means orderCustom holds an approval process Guid;
        /// 'OrderByPacketCompletion' hands orderCustom to the packet completion join. Any other
        /// value orders by orderTable.orderColumn or by the template's packet sorts.
        /// </summary>
        public bool LoadByPacketAndUserAndPermissionPaged(Packet packet, Guid userId, string permission,
            int pageNumber, int pageSize, DocTypeFieldDataType orderDataType, string orderTable,
            string orderColumn, string orderCustom, bool orderDescending, bool hideWorkQueueDocuments, bool hideAPDocuments,
            ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems,
            bool preferRequestedOrder,
            params esQueryItem[] fieldsToReturn)
        {
            // These ids become the user-id IN list. The placeholder names are built from this
            // array here, and their values are bound from the same array near the end by
            // AddUserIdInClauseParamValues.
            Guid[] ids = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);

            // These blank instances only supply their es.Source table names for the SQL text.
            DocumentVersionFile dvf = new DocumentVersionFile();
            DocumentVersion dv = new DocumentVersion();
            PacketTemplate pt = new PacketTemplate();
            PacketTemplateDocType ptdt = new PacketTemplateDocType();
            DocumentPacketCompletion dpc = new DocumentPacketCompletion();
            DocType dt = new DocType();
            Catalog c = new Catalog();
            DocTypePermission dtp = new DocTypePermission();
            GroupMembership gm = new GroupMembership();
            DocTypeField dtf = new DocTypeField();
            DocumentField df = new DocumentField();
            ApprovalProcessStatus aps = new ApprovalProcessStatus();
            WorkQueueDocument wqd = new WorkQueueDocument();
            ApprovalProcessStep aprocStep = new ApprovalProcessStep();
            // Inclusive row bounds for ROW_NUMBER: page 3 with a pageSize of 20 gives rows 41 to
            // 60.
            int rowFirst = (pageNumber - 1) * pageSize + 1;
            int rowLast = pageNumber * pageSize;
            // The branches below test key-field mode first, then packet completion or status. The
            // two quoted names are markers compared against orderColumn, not real columns.
            bool orderByKeyField = (orderTable == dtf.es.Source && orderColumn == DocTypeFieldMetadata.ColumnNames.Name);
            bool orderByStatus = (orderColumn == "OrderByApprovalProcessStatus");
            bool orderByPacketCompletion = (orderColumn == "OrderByPacketCompletion");
            // Direction of the requested order, passed on to BuildPacketOrderByClause.
            string nullIntOrderStrA = "ASC";
            if (orderDescending == true)
            {
                nullIntOrderStrA = "DESC";
            }
            // DocumentVersion is joined under the alias t1 below, so a requested order on that
            // table must name the alias.
            if (orderTable == dv.es.Source)
            {
                orderTable = "t1";
            }
            string strInClause = Common.GetUserIdInClauseParams(ids);
            EntitySpaces.Interfaces.esParameters parameters = new EntitySpaces.Interfaces.esParameters();

            // Check to see if there's a final sort doc type in any of the packet template/doc type definitions
            bool jdPerformingFinalSort = false;
            PacketTemplateDocTypeCollection jdPtdtSortCollected = new PacketTemplateDocTypeCollection();
            // Any doc type in the template with a non-empty FinalSortDocTypeFieldId turns the
            // final sort on, and the first such doc type ends the scan.
            jdPtdtSortCollected.LoadByPacketTemplate(packet.PacketTemplateId);
            foreach (PacketTemplateDocType jdPtdtSortItem in jdPtdtSortCollected)
            {
                if (jdPtdtSortItem.FinalSortDocTypeFieldId.HasValue && jdPtdtSortItem.FinalSortDocTypeFieldId.Value != Guid.Empty)
                {
                    jdPerformingFinalSort = true;
                    break;
                }
            }

            // Check to see if there's a primary or secondary packet sort in effect
            bool jdPerformingPacketPrimarySort = false;
            Guid? jdPrimarySortGlobalFieldId = null;
            bool jdPrimarySortNullsLast = false;
            string jdPrimarySortDirection = "ASC";
            Guid? jdSecondarySortGlobalFieldId = null;
            bool jdSecondarySortNullsLast = false;
            string jdSecondarySortDirection = "ASC";
            PacketTemplate jdPtSortInfo = new PacketTemplate();

            // The primary sort applies only if the template loads and names a non-empty primary
            // global field. The secondary sort is read only in that case and becomes null when it
            // is absent or empty. Directions are reduced to 'ASC' or 'DESC', and a missing
            // nulls-last flag counts as false.
            if (jdPtSortInfo.LoadByPrimaryKey(packet.PacketTemplateId))
            {
                if (jdPtSortInfo.PrimarySortGlobalFieldId.HasValue && 
                    jdPtSortInfo.PrimarySortGlobalFieldId.Value != Guid.Empty)
                {
                    jdPerformingPacketPrimarySort = true;
                    jdPrimarySortGlobalFieldId = jdPtSortInfo.PrimarySortGlobalFieldId;
                    jdPrimarySortNullsLast = jdPtSortInfo.PrimarySortNullsLast ?? false;
                    jdPrimarySortDirection = NormalizePacketSortDirection(jdPtSortInfo.PrimarySortDirection);
                    
                    jdSecondarySortGlobalFieldId = jdPtSortInfo.SecondarySortGlobalFieldId.HasValue && 
                                                     jdPtSortInfo.SecondarySortGlobalFieldId.Value != Guid.Empty 
                                                 ? jdPtSortInfo.SecondarySortGlobalFieldId 
                                                 : null;
                    jdSecondarySortNullsLast = jdPtSortInfo.SecondarySortNullsLast ?? false;
                    jdSecondarySortDirection = NormalizePacketSortDirection(jdPtSortInfo.SecondarySortDirection);
                }
            }

            // A caller that asks for its own order turns off both packet-template sorts, so the
            // requested column decides the order.
            if (preferRequestedOrder)
            {
                jdPerformingPacketPrimarySort = false;
                jdPerformingFinalSort = false;
            }

            // Column list of the outermost SELECT: each requested field qualified by the Document
            // alias, or all columns. The loop leaves a trailing comma, which is cut by shortening
            // the builder by one character.
            StringBuilder jdStrCommonSelect = new StringBuilder();
            if (fieldsToReturn != null && fieldsToReturn.Length > 0)
            {
                foreach (esQueryItem item in fieldsToReturn)
                {
                    jdStrCommonSelect.AppendFormat(" [{0}].[{1}],", this.es.Source, item.ToString());
                }
                jdStrCommonSelect.Length -= 1;
            }
            else
            {
                jdStrCommonSelect.AppendFormat(" [{0}].*", this.es.Source);
            }
            StringBuilder sqlCommonSelect = new StringBuilder();
            // The inner SELECT always returns every Document column plus the sort-key columns. It
            // ends in a comma, so the first column appended after it must not start with one.
            sqlCommonSelect.AppendFormat("SELECT [{0}].*,",
                this.es.Source);
            // Key-field mode takes the sort value from the DocumentField row of the named field,
            // reading the column that matches the field's data type.
            if (orderByKeyField == true)
            {
                switch (orderDataType)
                {
                    case DocTypeFieldDataType.Numeric:
                        sqlCommonSelect.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]",
                            df.es.Source, DocumentFieldMetadata.ColumnNames.IndexFieldNumeric);
                        break;
                    case DocTypeFieldDataType.Date:
                        sqlCommonSelect.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]",
                            df.es.Source, DocumentFieldMetadata.ColumnNames.IndexFieldDate);
                        break;
                    case DocTypeFieldDataType.Text:
                    default:
                        // Text and any other data type sort on the index text followed by the memo
                        // text.
                        sqlCommonSelect.AppendFormat(" [{0}].[{1}]+[{0}].[{2}] AS [AdmOrderByColumn]",
                            df.es.Source, DocumentFieldMetadata.ColumnNames.IndexFieldText, DocumentFieldMetadata.ColumnNames.MemoFieldText);
                        break;
                }
                if (packet != null)
                {
                    // The version file's BaseName is the second sort column; the third column
                    // holds the final sort or the constant 'Z'.
                    sqlCommonSelect.AppendFormat(", [{0}].[{1}] AS [AdmOrderByColumn2]",
                        dvf.es.Source, DocumentVersionFileMetadata.ColumnNames.BaseName);
                    if (jdPerformingFinalSort)
                    {
                        PacketTemplateDocTypeCollection ptdtSortCollected = new PacketTemplateDocTypeCollection();
                        ptdtSortCollected.LoadByPacketTemplate(packet.PacketTemplateId);
                        this.BuildPacketFinalSort(sqlCommonSelect, ptdtSortCollected);
                    }
                    else
                    {
                        sqlCommonSelect.AppendFormat(", '{0}' AS [AdmOrderByColumn3]", FINAL_SORT_NO_SORT);
                    }
                }
                else if (jdPerformingFinalSort)
                {
                    sqlCommonSelect.AppendFormat(", [{0}].[{1}] AS [AdmOrderByColumn2]",
                        dvf.es.Source, DocumentVersionFileMetadata.ColumnNames.BaseName);
                }
            }
            else if (orderByPacketCompletion)
            {
                // Completion mode sorts by the completion type from the packet completion join,
                // then by the file's base name.
                sqlCommonSelect.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]",
                    dpc.es.Source, DocumentPacketCompletionMetadata.ColumnNames.CompletionType,
                    dvf.es.Source, DocumentVersionFileMetadata.ColumnNames.BaseName);
            }
            else if (orderByStatus == true)
            {
                // Status mode sorts by doc type name, then by the status type from the approval
                // process status left join. That status type is null for documents with no status
                // in the process.
                sqlCommonSelect.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]",
                    dt.es.Source, DocTypeMetadata.ColumnNames.Name,
                    aps.es.Source, ApprovalProcessStatusMetadata.ColumnNames.StatusType);
            }
            else
            {
                // Default mode loads the template's doc types again for the CASE builders, which
                // write one WHEN per doc type.
                PacketTemplateDocTypeCollection ptdtSortCollected = new PacketTemplateDocTypeCollection();
                ptdtSortCollected.LoadByPacketTemplate(packet.PacketTemplateId);

                // Template sort: AdmOrderByColumn holds the primary field, AdmOrderByColumn2 holds
                // the secondary field or ItemOrder, and AdmOrderByColumn3 holds the final sort.
                // When a secondary field takes column 2, ItemOrder moves to the front of column 3.
                if (jdPerformingPacketPrimarySort)
                {
                    this.BuildPacketPrimarySort(sqlCommonSelect, jdPrimarySortGlobalFieldId.Value, 
                        jdPrimarySortNullsLast, jdPrimarySortDirection, ptdtSortCollected);
                    this.BuildPacketSecondarySort(sqlCommonSelect, jdSecondarySortGlobalFieldId, 
                        jdSecondarySortNullsLast, jdSecondarySortDirection, ptdtSortCollected);
                    
                    if (jdPerformingFinalSort || jdSecondarySortGlobalFieldId.HasValue)
                    {
                        this.BuildPacketFinalSort(sqlCommonSelect, ptdtSortCollected, jdSecondarySortGlobalFieldId.HasValue);
                    }
                    else
                    {
                        sqlCommonSelect.AppendFormat(", '{0}' AS [AdmOrderByColumn3]", FINAL_SORT_NO_SORT);
                    }
                }
                else
                {
                    // Plain requested order: the table and column are bracketed, with any ']'
                    // doubled, so a name cannot close its bracket early.
                    sqlCommonSelect.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]",
                        (orderTable ?? string.Empty).Replace("]", "]]"), (orderColumn ?? string.Empty).Replace("]", "]]"));
                    if (jdPerformingFinalSort)
                    {
                        this.BuildPacketFinalSort(sqlCommonSelect, ptdtSortCollected);
                    }
                    else
                    {
                        // Without a final sort, the constant 'Z' fills AdmOrderByColumn2.
                        sqlCommonSelect.Append(", 'Z' AS [AdmOrderByColumn2]");
                    }
                }
            }
            sqlCommonSelect.AppendFormat(" FROM [{0}]", this.es.Source);

            StringBuilder subSql = new StringBuilder();
            // Joins the document's versions as t1, their files, the doc type and the catalog;
            // these inner joins drop documents that lack any of them.
            subSql.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]",
                dv.es.Source, this.es.Source, DocumentMetadata.ColumnNames.Id, DocumentVersionMetadata.ColumnNames.DocumentId);
            subSql.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]",
                dvf.es.Source, DocumentVersionMetadata.ColumnNames.Id, dvf.es.Source, DocumentVersionFileMetadata.ColumnNames.DocumentVersionId);
            subSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                dt.es.Source, this.es.Source, DocumentMetadata.ColumnNames.DocTypeId, dt.es.Source, DocTypeMetadata.ColumnNames.Id);
            subSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                c.es.Source, dt.es.Source, DocTypeMetadata.ColumnNames.CatalogId, c.es.Source, CatalogMetadata.ColumnNames.Id);
            if (orderByStatus == true)
            {
                // @approvalProcessId sits in the join condition rather than in WHERE, so documents
                // with no status in that process stay in the result with nulls.
                subSql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId",
                    aps.es.Source, this.es.Source, DocumentMetadata.ColumnNames.Id, ApprovalProcessStatusMetadata.ColumnNames.DocumentId, ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessId);
            }
            else if (orderByPacketCompletion)
            {
                // The completion join text may add its own entries to parameters, which is why the
                // shared collection is passed in.
                subSql.Append(PacketCompletion.GetPacketCompletionJoin(parameters, orderCustom));
            }
            // PacketTemplateDocType and PacketTemplate limit documents to doc types the template
            // includes. KeyDocTypeField and KeyDocumentField then find each document's value for
            // the template's key field through its global field link.
            subSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                ptdt.es.Source, dt.es.Source, DocTypeMetadata.ColumnNames.Id, ptdt.es.Source, PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId);
            subSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                pt.es.Source, ptdt.es.Source, PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId, pt.es.Source, PacketTemplateMetadata.ColumnNames.Id);
            subSql.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]",
                dtf.es.Source, pt.es.Source, PacketTemplateMetadata.ColumnNames.KeyDocTypeFieldId, DocTypeFieldMetadata.ColumnNames.Id);
            subSql.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]",
                dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Id, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId);
            subSql.AppendFormat(" INNER JOIN [{0}] AS [KeyDocumentField] ON [KeyDocTypeField].[{1}] = [KeyDocumentField].[{2}] AND [{3}].[{4}] = [KeyDocumentField].[{5}]",
                df.es.Source, DocTypeFieldMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocTypeFieldId, this.es.Source, DocumentMetadata.ColumnNames.Id, DocumentFieldMetadata.ColumnNames.DocumentId);
            // Permission rows and, for group permissions, group members are left joined here; each
            // UNION branch below decides which permission kind applies.
            subSql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                dtp.es.Source, dt.es.Source, DocTypeMetadata.ColumnNames.Id, dtp.es.Source, DocTypePermissionMetadata.ColumnNames.DocTypeId);
            subSql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                gm.es.Source, dtp.es.Source, DocTypePermissionMetadata.ColumnNames.GroupId, gm.es.Source, GroupMembershipMetadata.ColumnNames.GroupId);
            if (orderByKeyField)
            {
                // Key-field mode joins every field of the doc type with its value for this
                // document, and the @docTypeFieldName filter in WHERE keeps only the named field.
                subSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    dtf.es.Source, dt.es.Source, DocTypeMetadata.ColumnNames.Id, dtf.es.Source, DocTypeFieldMetadata.ColumnNames.DocTypeId);
                subSql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = [{7}].[{8}]",
                    df.es.Source, dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Id, df.es.Source, DocumentFieldMetadata.ColumnNames.DocTypeFieldId,
                    this.es.Source, DocumentMetadata.ColumnNames.Id, df.es.Source, DocumentFieldMetadata.ColumnNames.DocumentId);
            }
            // This left join, together with the IS NULL test added to WHERE, keeps only documents
            // with no work queue entry. The same pattern hides documents that have approval
            // process steps.
            if (hideWorkQueueDocuments)
            {
                subSql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    wqd.es.Source, this.es.Source, DocumentMetadata.ColumnNames.Id, wqd.es.Source, WorkQueueDocumentMetadata.ColumnNames.DocumentId);
            }
            if (hideAPDocuments)
            {
                subSql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                   aprocStep.es.Source, this.es.Source, DocumentMetadata.ColumnNames.Id, aprocStep.es.Source, ApprovalProcessStepMetadata.ColumnNames.DocumentId);
            }

            StringBuilder whereClause = new StringBuilder();
            whereClause.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", pt.es.Source, PacketTemplateMetadata.ColumnNames.Id);
            // The key match compares the stored checksum first and then the full text, so a
            // CHECKSUM collision cannot let another packet's document through. Multi-line key
            // fields use the memo columns and memo collation; other key fields use the index
            // columns and index collation.
            if (packet.UpToPacketTemplateByPacketTemplateId.UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.Value == true)
            {
                whereClause.AppendFormat("  AND [KeyDocumentField].[{0}] = CHECKSUM(@keyFieldValue COLLATE " + FieldStorageSql.MemoCollation + ")",
                    DocumentFieldMetadata.ColumnNames.MemoFieldTextEqualityChecksum);
                whereClause.AppendFormat("  AND [KeyDocumentField].[{0}] = @keyFieldValue",
                    DocumentFieldMetadata.ColumnNames.MemoFieldText);
            }
            else
            {
                whereClause.AppendFormat("  AND [KeyDocumentField].[{0}] = CHECKSUM(@keyFieldValue COLLATE " + FieldStorageSql.IndexCollation + ")",
                    DocumentFieldMetadata.ColumnNames.IndexFieldTextEqualityChecksum);
                whereClause.AppendFormat("  AND [KeyDocumentField].[{0}] = @keyFieldValue",
                    DocumentFieldMetadata.ColumnNames.IndexFieldText);
            }
            // Keeps only version rows that have the document's highest major version and a minor
            // version of 0.
            whereClause.AppendFormat("  AND [t1].[{0}] = (",
                DocumentVersionMetadata.ColumnNames.VersionMajor);
            whereClause.AppendFormat("   SELECT MAX([t2].{0})",
                DocumentVersionMetadata.ColumnNames.VersionMajor);
            whereClause.AppendFormat("   FROM [{0}] AS [t2]",
                dv.es.Source);
            whereClause.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]",
                DocumentVersionMetadata.ColumnNames.DocumentId);
            whereClause.AppendFormat("    AND [t1].[{0}] = 0)",
                DocumentVersionMetadata.ColumnNames.VersionMinor);
            // The permission name is used as a column of DocTypePermission that must equal 1,
            // bracketed with any ']' doubled.
            whereClause.AppendFormat("  AND [{0}].[{1}] = 1",
                dtp.es.Source, (permission ?? string.Empty).Replace("]", "]]"));
            if (orderByKeyField == true)
            {
                whereClause.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldName",
                    dtf.es.Source, DocTypeFieldMetadata.ColumnNames.Name);
            }
            if (hideWorkQueueDocuments)
            {
                whereClause.AppendFormat("  AND [{0}].[{1}] IS NULL",
                    wqd.es.Source, WorkQueueDocumentMetadata.ColumnNames.DocumentId);
            }
            if (hideAPDocuments)
            {
                whereClause.AppendFormat(" AND [{0}].[{1}] IS NULL",
                    aprocStep.es.Source, ApprovalProcessStepMetadata.ColumnNames.DocumentId);
            }

            // Grid filters can add joins to subSql, conditions to whereClause and values to
            // parameters. All three are passed by ref, and this must happen before the UNION text
            // is assembled from them.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.PacketSearch, columnFilters, false,
               ref subSql, ref whereClause, ref parameters, columnInfoItems);

            // Adds the packet's field-value access limits for userId to the WHERE clause.
            DocumentSCollection.AppendPacketLimitingAccessByFieldValue(userId, packet, ref parameters, ref whereClause);

            // The same select, joins and filters are repeated three times, and each branch adds
            // one permission kind: a user permission for one of the ids, a group permission
            // through a membership of one of them, or a creator permission where one of them
            // created the document. UNION ALL keeps duplicates, and the SELECT DISTINCT below
            // removes identical rows.
            StringBuilder subSqlSelect = new StringBuilder();
            subSqlSelect.AppendFormat(" {0} ", sqlCommonSelect.ToString());
            subSqlSelect.AppendFormat(" {0} ", subSql.ToString());
            subSqlSelect.AppendFormat(" {0} ", whereClause.ToString());
            subSqlSelect.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] IN ({4}))",
                dtp.es.Source, DocTypePermissionMetadata.ColumnNames.Type, GuidType.User.ToString(),
                DocTypePermissionMetadata.ColumnNames.UserId, strInClause);
            subSqlSelect.AppendFormat(" UNION ALL {0} ", sqlCommonSelect.ToString());
            subSqlSelect.AppendFormat(" {0} ", subSql.ToString());
            subSqlSelect.AppendFormat(" {0} ", whereClause.ToString());
            subSqlSelect.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))",
                dtp.es.Source, DocTypePermissionMetadata.ColumnNames.Type, GuidType.Group.ToString(), gm.es.Source,
                GroupMembershipMetadata.ColumnNames.UserId, strInClause);
            subSqlSelect.AppendFormat(" UNION ALL {0} ", sqlCommonSelect.ToString());
            subSqlSelect.AppendFormat(" {0} ", subSql.ToString());
            subSqlSelect.AppendFormat(" {0} ", whereClause.ToString());
            subSqlSelect.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))",
                dtp.es.Source, DocTypePermissionMetadata.ColumnNames.Type, GuidType.Creator.ToString(), this.es.Source,
                DocumentMetadata.ColumnNames.CreatedByUserId, strInClause);

            StringBuilder finalSelect = new StringBuilder();
            // The CTE numbers the distinct rows in the order given by BuildPacketOrderByClause;
            // the outer query keeps rows rowFirst to rowLast, sorted by that number.
            finalSelect.AppendFormat("WITH [DravobexRowWithStatement] AS (", new object[] { });
            string orderByClause = BuildPacketOrderByClause(
                orderByKeyField,
                jdPerformingPacketPrimarySort,
                orderByStatus,
                orderByPacketCompletion,
                jdPerformingFinalSort,
                jdSecondarySortGlobalFieldId.HasValue,
                nullIntOrderStrA,
                jdPrimarySortDirection,
                jdSecondarySortDirection);
            finalSelect.AppendFormat("SELECT {0}, ROW_NUMBER() OVER ({1}) AS [AdmRow]",
                jdStrCommonSelect.ToString(), orderByClause
                );
            // The union is wrapped as a derived table named like the Document table, so
            // [Document].* and the qualified outer column list resolve against it, Adm columns
            // included.
            finalSelect.AppendFormat(" FROM ( SELECT DISTINCT [{0}].*", this.es.Source);
            finalSelect.AppendFormat(" FROM ( {0} )", subSqlSelect.ToString());
            finalSelect.AppendFormat(" AS [{0}])", this.es.Source);
            finalSelect.AppendFormat(" AS [{0}])", this.es.Source);
            finalSelect.AppendFormat(" SELECT * FROM [DravobexRowWithStatement]", new object[] { });
            finalSelect.AppendFormat(" WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast", new object[] { });
            finalSelect.AppendFormat(" ORDER BY [AdmRow]", new object[] { });
            // RECOMPILE makes SQL Server compile a fresh plan on each run, which suits the
            // changing query text and parameter values.
            finalSelect.Append(" OPTION (RECOMPILE)");

            // packet search parameters
            Common.AddUserIdInClauseParamValues(parameters, ids);
            // The packet's key field value is compared with the key document field in WHERE;
            // rowFirst and rowLast bound the page.
            parameters.Add("packetTemplateId", packet.PacketTemplateId);
            parameters.Add("keyFieldValue", packet.PacketTemplateKeyFieldValue);
            parameters.Add("userId", userId);
            parameters.Add("rowFirst", rowFirst);
            parameters.Add("rowLast", rowLast);
            if (orderByStatus == true)
            {
                // new Guid throws a FormatException when orderCustom is not a Guid, and this
                // happens before any query runs.
                parameters.Add("approvalProcessId", new Guid(orderCustom));
            }
            if (orderByKeyField)
            {
                // The field name that the key-field WHERE clause matches.
                parameters.Add("docTypeFieldName", orderCustom);
            }
            // The bool from Load is returned unchanged.
            return this.Load(esQueryType.Text, finalSelect.ToString(), parameters);
        }

        /// <summary>
        /// Appends AdmOrderByColumn as a CASE on the document's doc type. For each template doc
        /// type whose field maps to the primary global field, the value is that field's
        /// IndexFieldText for the document, or the null sentinel when it has none. Doc types with
        /// no mapped field, or whose field lookup throws, fall to ELSE and get the sentinel. An
        /// empty Guid or a null argument throws before anything is appended.
        /// </summary>
        private void BuildPacketPrimarySort(StringBuilder sqlCommonSelect, Guid primarySortGlobalFieldId,
            bool nullsLast, string sortDirection, PacketTemplateDocTypeCollection ptdtColl)
        {
            if (sqlCommonSelect == null)
                throw new ArgumentNullException("sqlCommonSelect", "SQL builder cannot be null");
            if (primarySortGlobalFieldId == Guid.Empty)
                throw new ArgumentException("Primary sort global field ID cannot be empty", "primarySortGlobalFieldId");
            if (ptdtColl == null)
                throw new ArgumentNullException("ptdtColl", "Document type collection cannot be null");

            // The sentinel is chosen by final position, not by raw string. Ascending with nulls
            // last uses 'ZZZZZ'; descending with nulls last uses '00000', which lands last once
            // the column is read in descending order.
            bool nullsLastPerDirection = (sortDirection == "DESC") ? !nullsLast : nullsLast;
            string nullSentinel = nullsLastPerDirection ? PACKET_SORT_NULLS_LAST_SENTINEL : PACKET_SORT_NULLS_FIRST_SENTINEL;

            sqlCommonSelect.Append(" CASE ");
            int caseCount = 0;
            
            foreach (PacketTemplateDocType ptdt in ptdtColl)
            {
                if (ptdt.DocTypeId.HasValue)
                {
                    DocTypeFieldCollection dtfOrderByColl = new DocTypeFieldCollection();
                    try
                    {
                        // Use the primary sort global field ID to find document type specific fields
                        if (dtfOrderByColl.LoadByDocTypeAndGlobalField(ptdt.DocTypeId.Value, primarySortGlobalFieldId))
                        {
                            // If a doc type has several mapped fields, only the first one is used.
                            if (dtfOrderByColl.Count > 0 && dtfOrderByColl[0].Id.HasValue)
                            {
                                Guid dtfId = dtfOrderByColl[0].Id.Value;
                                // The doc type and field Guids are written into the SQL as
                                // 'D'-format literals, and the table and column names here are
                                // fixed rather than taken from metadata.
                                sqlCommonSelect.AppendFormat(
                                    "WHEN [Document].[DocTypeId] = '{0}' THEN COALESCE((SELECT [IndexFieldText] FROM [DocumentField] WHERE [DocTypeFieldId] = '{1}' AND [DocumentId] = [Document].[Id]), '{2}') ",
                                    ptdt.DocTypeId.Value.ToString("D"),
                                    dtfId.ToString("D"),
                                    nullSentinel);
                                caseCount++;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Skip this document type if there's an error loading field information
                        // This ensures we don't break the entire sort operation due to one problematic doc type
                    }
                }
            }

            // ELSE gives the same sentinel, so documents of unmatched doc types sort together with
            // documents that have no value.
            sqlCommonSelect.AppendFormat("ELSE '{0}' END AS [AdmOrderByColumn]", nullSentinel);

        }

        /// <summary>
        /// Appends AdmOrderByColumn2 after the primary column. Without a secondary field it orders
        /// doc types by the template's ItemOrder; with one, it works like BuildPacketPrimarySort
        /// using the secondary field, direction and nulls flag.
        /// </summary>
        private void BuildPacketSecondarySort(StringBuilder sqlCommonSelect, Guid? secondarySortGlobalFieldId,
            bool nullsLast, string sortDirection, PacketTemplateDocTypeCollection ptdtColl)
        {
            if (sqlCommonSelect == null)
                throw new ArgumentNullException("sqlCommonSelect", "SQL builder cannot be null");
            if (ptdtColl == null)
                throw new ArgumentNullException("ptdtColl", "Document type collection cannot be null");

            // If no secondary sort field specified, default to ItemOrder sorting
            if (!secondarySortGlobalFieldId.HasValue)
            {
                sqlCommonSelect.Append(", CASE ");
                int caseCountDefault = 0;
                foreach (PacketTemplateDocType ptdt in ptdtColl)
                {
                    if (ptdt.DocTypeId.HasValue)
                    {
                        // FORMAT pads ItemOrder to six digits, so 12 becomes '000012'. The ELSE
                        // value 'ZZZZZZ' places doc types outside the template after all of these.
                        sqlCommonSelect.AppendFormat("WHEN [Document].[DocTypeId] = '{0}' THEN FORMAT({1}, '{2}') ",
                            ptdt.DocTypeId.Value.ToString("D"),
                            ptdt.ItemOrder, ITEM_ORDER_FORMAT);
                        caseCountDefault++;
                    }
                }
                sqlCommonSelect.AppendFormat("ELSE '{0}' END AS [AdmOrderByColumn2]", ITEM_ORDER_ELSE_SENTINEL);
                return;
            }

            // An empty Guid is rejected only here, after the no-value case has already returned.
            if (secondarySortGlobalFieldId.HasValue && secondarySortGlobalFieldId.Value == Guid.Empty)
                throw new ArgumentException("Secondary sort global field ID cannot be empty GUID", "secondarySortGlobalFieldId");

            // Same direction flip as in the primary sort: DESC with nulls last picks '00000'.
            bool nullsLastPerDirection = (sortDirection == "DESC") ? !nullsLast : nullsLast;
            string nullSentinel = nullsLastPerDirection ? PACKET_SORT_NULLS_LAST_SENTINEL : PACKET_SORT_NULLS_FIRST_SENTINEL;

            sqlCommonSelect.Append(", CASE ");
            int caseCount = 0;

            foreach (PacketTemplateDocType ptdt in ptdtColl)
            {
                if (ptdt.DocTypeId.HasValue)
                {
                    DocTypeFieldCollection dtfOrderByColl = new DocTypeFieldCollection();
                    try
                    {
                        // Use the secondary sort global field ID to find document type specific fields
                        if (dtfOrderByColl.LoadByDocTypeAndGlobalField(ptdt.DocTypeId.Value, secondarySortGlobalFieldId.Value))
                        {
                            if (dtfOrderByColl.Count > 0 && dtfOrderByColl[0].Id.HasValue)
                            {
                                Guid dtfId = dtfOrderByColl[0].Id.Value;
                                sqlCommonSelect.AppendFormat(
                                    "WHEN [Document].[DocTypeId] = '{0}' THEN COALESCE((SELECT [IndexFieldText] FROM [DocumentField] WHERE [DocTypeFieldId] = '{1}' AND [DocumentId] = [Document].[Id]), '{2}') ",
                                    ptdt.DocTypeId.Value.ToString("D"),
                                    dtfId.ToString("D"),
                                    nullSentinel);
                                caseCount++;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Skip this document type if there's an error loading field information
                        // This ensures we don't break the entire sort operation due to one problematic doc type
                    }
                }
            }

            sqlCommonSelect.AppendFormat("ELSE '{0}' END AS [AdmOrderByColumn2]", nullSentinel);

        }

        /// <summary>
        /// Appends AdmOrderByColumn3, a text key that orders within each doc type by that doc
        /// type's final-sort field. Each value starts with an optional 'ItemOrder:' key, then '0'
        /// for ascending or '1' for descending, then the encoded value. performingFinalSort records
        /// whether any final-sort WHEN was written; when neither it nor includeItemOrder is set,
        /// only the constant 'Z' text is appended.
        /// </summary>
        private void BuildPacketFinalSort(StringBuilder sqlCommonSelect, PacketTemplateDocTypeCollection ptdtColl, bool includeItemOrder = false)
        {
            if (sqlCommonSelect == null)
                throw new ArgumentNullException("sqlCommonSelect", "SQL builder cannot be null");
            if (ptdtColl == null)
                throw new ArgumentNullException("ptdtColl", "Document type collection cannot be null");

            sqlCommonSelect.Append(", CASE ");
            bool performingFinalSort = false;
            foreach (PacketTemplateDocType ptdt in ptdtColl)
            {
                if (ptdt.DocTypeId.HasValue)
                {
                    // With includeItemOrder, each key begins with the six-digit ItemOrder and a
                    // colon: 3 gives '000003:', and a missing ItemOrder becomes '999999:'. Because
                    // the item order comes first, doc types are grouped by it before any field
                    // value is compared.
                    string itemOrderKey = includeItemOrder ?
                        ptdt.ItemOrder.GetValueOrDefault(999999).ToString(ITEM_ORDER_FORMAT, System.Globalization.CultureInfo.InvariantCulture) + ":"
                        : string.Empty;
                    if (ptdt.FinalSortDocTypeFieldId.HasValue == true &&
                        ptdt.FinalSortDocTypeFieldId.Value != Guid.Empty)
                    {
                        performingFinalSort = true;
                        string finalSortDir = NormalizePacketSortDirection(ptdt.FinalSortDir);

                        string nullFinalSortSuffix = FINAL_SORT_NULL_SUFFIX;

                        // Ascending: '0' plus the value, or 'ZZZZZ' when the document has no
                        // value; a value of 'Smith' gives '0Smith'.
                        if (finalSortDir == "ASC")
                        {
                            sqlCommonSelect.AppendFormat(
                                "WHEN [Document].[DocTypeId] = '{0}' THEN '{1}{2}' + COALESCE((SELECT [IndexFieldText] FROM [DocumentField] WHERE [DocTypeFieldId] = '{3}' AND [DocumentId] = [Document].[Id]), '{4}') ",
                                ptdt.DocTypeId.Value.ToString("D"),
                                itemOrderKey,
                                FINAL_SORT_ASC_PREFIX,
                                ptdt.FinalSortDocTypeFieldId.Value.ToString("D"),
                                nullFinalSortSuffix);
                        }
                        else
                        {
                            // Descending inverts only the first character: 10000 minus its ASCII
                            // code, padded to four digits, is placed before the value. 'Apple'
                            // (65) becomes '19935Apple' and 'Zebra' (90) becomes '19910Zebra',
                            // which puts Zebra first in ascending text order. Characters after the
                            // first still compare ascending. A missing value gives '1ZZZZZ', which
                            // sorts after those digit-led keys.
                            sqlCommonSelect.AppendFormat(
                                "WHEN [Document].[DocTypeId] = '{0}' THEN '{1}{2}' + CASE WHEN (SELECT [IndexFieldText] FROM [DocumentField] WHERE [DocTypeFieldId] = '{3}' AND [DocumentId] = [Document].[Id]) IS NULL THEN '{4}' ELSE FORMAT(10000 - ASCII(LEFT((SELECT [IndexFieldText] FROM [DocumentField] WHERE [DocTypeFieldId] = '{5}' AND [DocumentId] = [Document].[Id]), 1)), '0000') + (SELECT [IndexFieldText] FROM [DocumentField] WHERE [DocTypeFieldId] = '{6}' AND [DocumentId] = [Document].[Id]) END ",
                                ptdt.DocTypeId.Value.ToString("D"),
                                itemOrderKey,
                                FINAL_SORT_DESC_PREFIX,
                                ptdt.FinalSortDocTypeFieldId.Value.ToString("D"),
                                nullFinalSortSuffix,
                                ptdt.FinalSortDocTypeFieldId.Value.ToString("D"),
                                ptdt.FinalSortDocTypeFieldId.Value.ToString("D"));
                        }
                    }
                    else if (includeItemOrder)
                    {
                        // Doc types without a final sort still get their item-order key followed
                        // by 'Z', so they keep their ItemOrder position and sort after '0' and '1'
                        // keys that share the same prefix.
                        sqlCommonSelect.AppendFormat("WHEN [Document].[DocTypeId] = '{0}' THEN '{1}{2}' ",
                                ptdt.DocTypeId.Value.ToString("D"),
                                itemOrderKey,
                                FINAL_SORT_NO_SORT);
                    }
                }
            }
            if (performingFinalSort || includeItemOrder)
            {
                // Use sentinel value for unmatched documents to ensure they sort to end
                sqlCommonSelect.AppendFormat("ELSE '{0}' END AS [AdmOrderByColumn3]", FINAL_SORT_NO_SORT);

            }
            else
            {
                sqlCommonSelect.AppendFormat("'{0}' AS [AdmOrderByColumn3]",
                    FINAL_SORT_NO_SORT);
            }
        }

        /// <summary>
        /// Maps 'DESC' in any casing to 'DESC', and everything else, null and empty included, to
        /// 'ASC', so later checks only need to compare with the exact string 'DESC'.
        /// </summary>
        internal static string NormalizePacketSortDirection(string direction)
        {
            return string.Equals(direction, "DESC", StringComparison.OrdinalIgnoreCase) ? "DESC" : "ASC";
        }
    }
}
