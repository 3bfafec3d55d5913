/*
 * Data access for document version rows held as DocumentVersionFileCB entities, built on
 * EntitySpaces. Static checks decide whether a user may see a folder when a global doc type field
 * limits access, either one folder per query or many folders batched into UNION ALL commands.
 * LoadByFolderPaged turns a page into a row range for LoadByFolderRange. That method and
 * GetCountByFolder both build raw SQL that unions user, group and creator permissions before the
 * limiting-field join: one fills the collection with a numbered range and the other returns a
 * count. GenerateReport composes a dynamic query from a ReportTemplate and streams it page by page
 * to a report writer. The remaining members are typed query, enumeration and entity plumbing that
 * share one lazily built query field.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Text;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;

namespace Dravobex.ContentCentral.BusinessObjects
{	
	/// <summary>
	/// Typed EntitySpaces collection of DocumentVersionFileCB rows. The static access checks and
	/// the count return plain values, while the Load methods fill this instance. Serializable and
	/// XmlType let instances go through binary and XML serialization under the given type name.
	/// </summary>
	[Serializable]
	[XmlType("DocumentVersionFileCBCollection")]
	public class DocumentVersionFileCBCollection : esDocumentVersionFileCBCollection, IEnumerable<DocumentVersionFileCB>, System.Collections.IEnumerable
	{
        #region LimitingValuesSubquery constant
        /// <summary>
        /// Subquery that yields the FieldValue rows stored for one user. Both access checks paste
        /// it into their SQL as text, so every command that uses it must bind a parameter named
        /// accessLimitUserId.
        /// </summary>
        private const string LimitingValuesSubquery =
            "SELECT [UDTPLFV].[FieldValue] FROM [dbo].[UserDocTypePermissionLimitingFieldValue] [UDTPLFV] WHERE [UDTPLFV].[UserId] = @accessLimitUserId";
        #endregion


        #region UserCanAccessFolderWithGlobalIds() methods
        /// <summary>
        /// Works out administrator status itself and then defers to the overload below. The
        /// administrator lookup runs only when a global limiting field is given, and it reads
        /// userId.Value, so userId must carry a value in that case. With no field the flag stays
        /// false, which does not matter because the other overload returns true whenever no field
        /// is set.
        /// </summary>
        public static bool UserCanAccessFolderWithGlobalLimitingIds(Guid? userId, string folderPath, Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues)
        {
            bool userIsAdministrator = globalFieldIdToLimitAccess != null && User.IsAdministrator(userId.Value);
            return UserCanAccessFolderWithGlobalLimitingIds(userIsAdministrator, userId, folderPath, globalFieldIdToLimitAccess, accessLimitingFieldValues);
        }

        /// <summary>
        /// Returns true when no limiting field is set, when the user is an administrator, or when
        /// the caller's limiting value array is null or empty. Otherwise it asks the database
        /// whether any document in folderPath or below carries the global limiting field with a
        /// text value that is among the user's stored limiting values, and returns that answer. A
        /// missing user at that point raises ArgumentNullException.
        /// </summary>
        public static bool UserCanAccessFolderWithGlobalLimitingIds(bool userIsAdministrator, Guid? userId, string folderPath, Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues)
        {
            if (globalFieldIdToLimitAccess.HasValue && !userIsAdministrator)
            {
                if (accessLimitingFieldValues == null || accessLimitingFieldValues.Length == 0) { return true; }

                // get the document type field and permission metadata
                DocTypeField docTypeField = new DocTypeField();
                DocumentField documentField = new DocumentField();
                DocTypePermission docTypePermission = new DocTypePermission();
                DocumentS doc = new DocumentS();

                // make sure path ends with '\'
                string rootDocFolder = folderPath.Trim();
                // Adds a trailing backslash and then the LIKE wildcard, so "C:\Docs" becomes
                // "C:\Docs\%". That pattern matches documents in the folder itself and in every
                // subfolder, and the backslash keeps a sibling such as "C:\Docs2" from matching.
                if (!rootDocFolder.EndsWith(@"\")) { rootDocFolder += @"\"; }
                rootDocFolder += "%";

                // create the header
                esParameters esParams = new esParameters();

                StringBuilder sbSql = new StringBuilder();
                // TOP 1 1 stops at the first matching row and returns the constant 1, which
                // Convert.ToBoolean turns into true.
                sbSql.AppendFormat("SELECT TOP 1 1");
                sbSql.AppendFormat(" FROM [{0}]", doc.es.Source);

                // join to document, documentField and docTypeFields
                StringBuilder sbJoinClause = new StringBuilder();
                // Two inner joins walk from each document to its field values and from each value
                // to its doc type field definition, so only documents that have field rows take
                // part. The WHERE clause then keeps the rows of the global limiting field.
                sbJoinClause.AppendFormat(" INNER JOIN [{0}] ON [{0}].[{1}] = [{2}].[{3}]",
                                                                documentField.es.Source, DocumentField.ColumnNames.DocumentId,
                                                                doc.es.Source, DocumentS.ColumnNames.DocumentId);

                sbJoinClause.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                                                                docTypeField.es.Source,
                                                                documentField.es.Source, DocumentField.ColumnNames.DocTypeFieldId,
                                                                DocTypeField.ColumnNames.Id);

                // find document where limiting field exists
                StringBuilder sbWhereClause = new StringBuilder();
                // Table and column names go into the text through AppendFormat, and the field id,
                // folder pattern and user are bound as parameters. The @ names used here must
                // match the esParams entries added below.
                sbWhereClause.AppendFormat(" WHERE [{0}].[{1}] = @limitingGlobalDocTypeFieldId", docTypeField.es.Source, DocTypeField.ColumnNames.GlobalDocTypeFieldId);
                sbWhereClause.AppendFormat(" AND [{0}].[{1}] LIKE @rootDocFolder", doc.es.Source, DocumentS.ColumnNames.DocFolder);

                // where field value is limited for user
                if (userId == null) { throw new ArgumentNullException(nameof(userId), "A user is required to evaluate limiting field values."); }
                // The IN list is the shared subquery, so the comparison uses whatever limiting
                // values are stored for @accessLimitUserId when the query runs.
                sbWhereClause.AppendFormat(" AND [{0}].[{1}] IN ({2})", documentField.es.Source, DocumentField.ColumnNames.IndexFieldText, LimitingValuesSubquery);


                // query for a document with the selected field but user is not allowed to access that field value
                esParams.Add("accessLimitUserId", userId.Value);
                esParams.Add("rootDocFolder", rootDocFolder);
                esParams.Add("limitingGlobalDocTypeFieldId", globalFieldIdToLimitAccess);

                sbSql.Append(sbJoinClause).Append(sbWhereClause);
                DocumentVersionFileCBCollection dvfc = new DocumentVersionFileCBCollection();
                // A new collection is created only to reach ExecuteScalar; it is not loaded, and
                // its rows are never used.
                return Convert.ToBoolean(dvfc.ExecuteScalar(esQueryType.Text, sbSql.ToString(), esParams));
            }
            return true;
        }
        #endregion

        #region UserCanAccessFoldersWithGlobalLimitingIds()
        /// <summary>
        /// Number of folder paths folded into one command. Each batch binds one path parameter per
        /// non-null path plus two shared ones, so a full batch carries 402 parameters, below the
        /// 2100-parameter ceiling of a SQL Server command.
        /// </summary>
        private const int LimitingIdBatchSize = 400;

        /// <summary>
        /// Batch form of the single-folder check. Returns a case-insensitive map from each non-null
        /// input path to its result. The rule matches the overload above: every path is true when
        /// no limit applies, and otherwise a path is true only when its folder has a matching
        /// document. Null entries are skipped and never appear as keys. Paths that differ only in
        /// case share one key, and the later entry's result wins.
        /// </summary>
        public static Dictionary<string, bool> UserCanAccessFoldersWithGlobalLimitingIds(
            bool userIsAdministrator, Guid? userId, IList<string> folderPaths,
            Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues)
        {
            Dictionary<string, bool> canAccessByFolder = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            // Null or empty input returns an empty map without touching the database.
            if (folderPaths == null || folderPaths.Count == 0) { return canAccessByFolder; }

            // Gathers the same short-circuit conditions as the single-folder overload into one
            // flag. Administrator status must already be known here, because this method does no
            // lookup.
            bool limitsApply = globalFieldIdToLimitAccess.HasValue
                && !userIsAdministrator
                && accessLimitingFieldValues != null
                && accessLimitingFieldValues.Length > 0;

            if (!limitsApply)
            {
                // no limits apply, so the user can access every folder
                foreach (var path in folderPaths)
                {
                    if (path == null) { continue; }
                    canAccessByFolder[path] = true;
                }
                return canAccessByFolder;
            }

            // Limits apply now. Default everything to false (no access), then let the
            // actual document query decide which folders the user can access.
            foreach (var path in folderPaths)
            {
                if (path == null) { continue; }
                canAccessByFolder[path] = false;
            }

            var doc = new DocumentS();
            var documentField = new DocumentField();
            var docTypeField = new DocTypeField();

            // This check comes after the false defaults are written, so a missing user matters
            // only when limits apply, and then it throws before any command runs.
            if (userId == null) { throw new ArgumentNullException(nameof(userId), "A user is required to evaluate limiting field values."); }

            // Walks folderPaths in slices of LimitingIdBatchSize, one round trip per slice. With
            // 1000 paths the slices are [0,400), [400,800) and [800,1000).
            for (int batchStart = 0; batchStart < folderPaths.Count; batchStart += LimitingIdBatchSize)
            {
                int batchEnd = Math.Min(batchStart + LimitingIdBatchSize, folderPaths.Count);
                // indexes maps a row number inside this batch (the Idx column) back to a position
                // in folderPaths. Null paths are skipped before a slot is taken, so for the slice
                // ["A", null, "B"] starting at 0, Idx 0 maps to position 0 and Idx 1 maps to
                // position 2.
                var indexes = new List<int>(batchEnd - batchStart);
                var sb = new StringBuilder((batchEnd - batchStart) * 200);
                var parameters = new List<System.Data.SqlClient.SqlParameter>(batchEnd - batchStart + 2);

                // The shared field and user parameters are bound once per batch and are reused by
                // every SELECT in the UNION ALL.
                parameters.Add(new System.Data.SqlClient.SqlParameter("@limitingGlobalDocTypeFieldId", globalFieldIdToLimitAccess.Value));
                parameters.Add(new System.Data.SqlClient.SqlParameter("@accessLimitUserId", userId.Value));

                for (int i = batchStart; i < batchEnd; i++)
                {
                    string folderPath = folderPaths[i];
                    if (folderPath == null) { continue; }

                    // The parameter is numbered by indexes.Count taken before the Add. The Idx
                    // literal below uses the count after the Add minus one, so the two stay equal:
                    // @rootDocFolder0 goes with Idx 0, @rootDocFolder1 with Idx 1, and so on.
                    string pathParam = $"@rootDocFolder{indexes.Count}";
                    indexes.Add(i);

                    if (indexes.Count > 1) { sb.Append(" UNION ALL "); }
                    // Each folder contributes one SELECT that returns its batch slot and a 0 or 1
                    // flag. The flag comes from an EXISTS over the same joins and filters as the
                    // single-folder query. The SELECTs are chained with UNION ALL, and each row is
                    // already distinct through its Idx.
                    sb.Append($"SELECT {indexes.Count - 1} AS [Idx], "
                        + $"CASE WHEN EXISTS (SELECT 1 FROM [{doc.es.Source}] "
                        + $"INNER JOIN [{documentField.es.Source}] ON [{documentField.es.Source}].[{DocumentField.ColumnNames.DocumentId}] = [{doc.es.Source}].[{DocumentS.ColumnNames.DocumentId}] "
                        + $"INNER JOIN [{docTypeField.es.Source}] ON [{documentField.es.Source}].[{DocumentField.ColumnNames.DocTypeFieldId}] = [{docTypeField.es.Source}].[{DocTypeField.ColumnNames.Id}] "
                        + $"WHERE [{docTypeField.es.Source}].[{DocTypeField.ColumnNames.GlobalDocTypeFieldId}] = @limitingGlobalDocTypeFieldId "
                        + $"AND [{doc.es.Source}].[{DocumentS.ColumnNames.DocFolder}] LIKE {pathParam} "
                        + $"AND [{documentField.es.Source}].[{DocumentField.ColumnNames.IndexFieldText}] IN ({LimitingValuesSubquery})) "
                        + "THEN 1 ELSE 0 END AS [CanAccess]");

                    // Same trailing-backslash and wildcard normalization as the single-folder
                    // check, so both methods agree on which documents lie under a folder.
                    string rootDocFolder = folderPath.Trim();
                    if (!rootDocFolder.EndsWith(@"\")) { rootDocFolder += @"\"; }
                    rootDocFolder += "%";
                    parameters.Add(new System.Data.SqlClient.SqlParameter(pathParam, rootDocFolder));
                }

                // A slice made only of null paths builds no SQL, so no command is sent for it.
                if (indexes.Count == 0) { continue; }

                // Runs on a plain SqlConnection opened with the EntitySpaces default connection
                // string, which fits the SqlParameter list built above. The using blocks close the
                // reader and the connection even if the read throws.
                using (var conn = new System.Data.SqlClient.SqlConnection(esConfigSettings.DefaultConnection.ConnectionString))
                {
                    conn.Open();
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = sb.ToString();
                    // A fresh SqlParameter list is built for each batch. A SqlParameter can sit in
                    // only one command's collection at a time, so parameters are not carried from
                    // one batch to the next.
                    cmd.Parameters.AddRange(parameters.ToArray());

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Column 0 is the Idx slot and column 1 is the CanAccess flag. The
                            // range check guards the lookup into indexes, and the result
                            // overwrites the false default written earlier.
                            int idx = Convert.ToInt32(reader[0]);
                            bool canAccess = Convert.ToInt32(reader[1]) != 0;
                            if (idx >= 0 && idx < indexes.Count)
                            {
                                canAccessByFolder[folderPaths[indexes[idx]]] = canAccess;
                            }
                        }
                        reader.Close();
                    }
                    conn.Close();
                }
            }

            // Paths whose batch query found no match keep the false default.
            return canAccessByFolder;
        }
        #endregion

        #region LoadByFolder() by page/range methods
        /// <summary>
        /// Turns a one-based page into the inclusive row range that LoadByFolderRange expects. Page
        /// 3 with size 25 gives rows 51 through 75, and page 1 gives rows 1 through pageSize.
        /// </summary>
        public bool LoadByFolderPaged(Guid userId, Guid? documentId, string folderPath,
            int pageNumber, int pageSize,
            DocTypeFieldDataType orderDataType, string orderTable, string orderColumn, string orderCustom, bool orderDescending,
            bool hideWorkQueueDocuments, bool hideAPDocuments, bool includeCreator,
            Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems,
            params esQueryItem[] fieldsToReturn)
        {
            int firstRow = ((pageNumber - 1) * pageSize) + 1;
            int lastRow = pageNumber * pageSize;

            return this.LoadByFolderRange(userId, documentId, folderPath,
                firstRow, lastRow,
                orderDataType, orderTable, orderColumn, orderCustom, orderDescending,
                hideWorkQueueDocuments, hideAPDocuments, includeCreator,
                globalFieldIdToLimitAccess, accessLimitingFieldValues,
                columnFilters, columnInfoItems,
                fieldsToReturn);
        }

        /// <summary>
        /// Fills this collection with one range of current document versions stored directly in
        /// folderPath. The user must reach each row through a user or group permission, or through
        /// a creator permission when includeCreator is set, on a doc type whose permission has
        /// AllowDocSearch set. Rows are numbered by the requested sort inside a CTE, with the
        /// global limiting-field join and filter applied. Only rows numbered rowFirst through
        /// rowLast are kept, and the method returns the result of Load.
        /// </summary>
        public bool LoadByFolderRange(Guid userId, Guid? documentId, string folderPath,
            int rowFirst, int rowLast,
            DocTypeFieldDataType orderDataType, string orderTable, string orderColumn, string orderCustom, bool orderDescending,
            bool hideWorkQueueDocuments, bool hideAPDocuments, bool includeCreator, 
            Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems,
            params esQueryItem[] fieldsToReturn)
        {
            // get tables for joining
            DocTypeField docTypeField = new DocTypeField();
            DocumentField documentField = new DocumentField();
            DocTypePermission docTypePermission = new DocTypePermission();
            GroupMembership groupMembership = new GroupMembership();
            WorkQueueDocument workQueueDocument = new WorkQueueDocument();
            ApprovalProcessStep aps = new ApprovalProcessStep();
            ApprovalProcessStatus aprs = new ApprovalProcessStatus();
            DocumentPacketCompletion dpc = new DocumentPacketCompletion();

            // make sure path ends with '\'
            string path = folderPath.Trim();
            // The folder is matched with = further down, not LIKE, so the trailing backslash has
            // to match the stored DocFolder form exactly, and subfolders are not included.
            if (!path.EndsWith(@"\")) { path += @"\"; }

            // get the order string
            string orderDirection = "ASC";
            if (orderDescending)
                orderDirection = "DESC";

            // create the sort clause requirements
            bool orderByDocTypeField = orderTable == docTypeField.es.Source && orderColumn == DocTypeField.ColumnNames.Name;
            // These two values are sentinel column names, not real columns. With them, orderCustom
            // carries either an approval process id, parsed as a Guid below, or a value handed to
            // PacketCompletion.
            bool orderByApprovalProcessStatus = orderColumn == "OrderByApprovalProcessStatus";
            bool orderByPacketCompletion = orderColumn == "OrderByPacketCompletion";

            // create the parameter collection
            esParameters esParams = new esParameters();


            // header
            StringBuilder sbHeader = new StringBuilder();
            // The outer select lists only the requested columns, each qualified by the
            // collection's alias, and returns every column when none are given. Shortening the
            // builder by one character removes the comma left after the last column.
            if (fieldsToReturn != null && fieldsToReturn.Length > 0)
            {
                foreach (var item in fieldsToReturn)
                {
                    sbHeader.AppendFormat(" [{0}].[{1}],", this.es.Source, item.ToString());
                }
                sbHeader.Length = sbHeader.Length - 1;   // remove last comma
            }
            else
            {
                sbHeader.AppendFormat(" [{0}].*", this.es.Source);
            }
            StringBuilder sbHeaderInner = new StringBuilder();
            // Each inner SELECT returns all collection columns plus one or two computed sort
            // columns named AdmOrderByColumn and AdmOrderByColumn2. The ROW_NUMBER in the outer
            // query can therefore sort by these names whatever the sort's source was.
            sbHeaderInner.AppendFormat("SELECT DISTINCT [{0}].*,", this.es.Source);

            // create the sort clause
            if (orderByDocTypeField)
            {
                // For a field sort, the value comes from the aliased DocumentFieldForOrder join.
                // Numeric and Date fields sort on their typed columns, while text and any other
                // type sort on the index text concatenated with the memo text.
                switch (orderDataType)
                {
                    case DocTypeFieldDataType.Numeric:
                        sbHeaderInner.AppendFormat(" [DocumentFieldForOrder].[{1}] AS [AdmOrderByColumn]", documentField.es.Source, DocumentField.ColumnNames.IndexFieldNumeric);
                        break;
                    case DocTypeFieldDataType.Date:
                        sbHeaderInner.AppendFormat(" [DocumentFieldForOrder].[{1}] AS [AdmOrderByColumn]", documentField.es.Source, DocumentField.ColumnNames.IndexFieldDate);
                        break;
                    case DocTypeFieldDataType.Text:
                    default:
                        sbHeaderInner.AppendFormat(" [DocumentFieldForOrder].[{1}]+[DocumentFieldForOrder].[{2}] AS [AdmOrderByColumn]", documentField.es.Source, DocumentField.ColumnNames.IndexFieldText, DocumentField.ColumnNames.MemoFieldText);
                        break;
                }
            }
            else if (orderByPacketCompletion)
            {
                // Order by completion type, then base name.
                sbHeaderInner.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]",
                    dpc.es.Source, DocumentPacketCompletion.ColumnNames.CompletionType,
                    this.es.Source, DocumentVersionFileCB.ColumnNames.BaseName);
            }
            else if (orderByApprovalProcessStatus)
            {
                // Order by doc type name, then approval process status type.
                sbHeaderInner.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]",
                    this.es.Source, DocumentVersionFileCB.ColumnNames.DocTypeName,
                    aprs.es.Source, ApprovalProcessStatus.ColumnNames.StatusType);
            }
            else
            {
                // In the general case the caller's table and column become bracketed identifiers.
                // Each ] is doubled so the value stays inside its brackets, and null becomes
                // empty; for example, table Doc]X becomes [Doc]]X].
                sbHeaderInner.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", (orderTable ?? string.Empty).Replace("]", "]]"), (orderColumn ?? string.Empty).Replace("]", "]]"));
            }


            // from clause
            sbHeaderInner.AppendFormat(" FROM [{0}]", this.es.Source);

            // build the join clause
            StringBuilder sbJoinClause = new StringBuilder();
            // A field sort needs two joins: first the doc type's field definition with the
            // requested name, then that field's value for this document. Both are LEFT OUTER
            // joins, so documents without the field stay in the result with a null sort key.
            if (orderByDocTypeField)
            {
                // join to DocTypeField
                sbJoinClause.AppendFormat(" LEFT OUTER JOIN [{0}] AS [DocTypeFieldForOrder] ON [{1}].[{2}] = [DocTypeFieldForOrder].[{3}]",
                    docTypeField.es.Source,
                    this.es.Source, DocumentVersionFileCB.ColumnNames.DocTypeId,
                    DocTypeField.ColumnNames.DocTypeId);
                sbJoinClause.AppendFormat("  AND [DocTypeFieldForOrder].[{0}] = @docTypeFieldName", DocTypeField.ColumnNames.Name);
                // join to DocumentField (with field name)
                sbJoinClause.AppendFormat(" LEFT OUTER JOIN [{0}] AS [DocumentFieldForOrder] ON [DocTypeFieldForOrder].[{1}] = [DocumentFieldForOrder].[{2}] AND [{3}].[{4}] = [DocumentFieldForOrder].[{5}]",
                    documentField.es.Source,
                    DocTypeField.ColumnNames.Id, DocumentField.ColumnNames.DocTypeFieldId,
                    this.es.Source, DocumentVersionFileCB.ColumnNames.DocumentId, DocumentField.ColumnNames.DocumentId);
            }
            
            // join to DocTypePermission
            sbJoinClause.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                    docTypePermission.es.Source,
                    this.es.Source, DocumentVersionFileCB.ColumnNames.DocTypeId,
                    docTypePermission.es.Source, DocTypePermission.ColumnNames.DocTypeId);
            // AllowDocSearch sits in the ON clause, so a doc type with no searchable permission
            // still yields the row, but with null permission columns. The Type tests appended to
            // each union branch then drop that row.
            sbJoinClause.AppendFormat("  AND [{0}].[{1}] = 1",
                    docTypePermission.es.Source, DocTypePermission.ColumnNames.AllowDocSearch);

            // join to Groups, if filtering by group
            StringBuilder sbJoinClauseGroup = new StringBuilder();
            // Kept in a separate builder because only the group branch of the union joins group
            // membership; the user and creator branches leave it out.
            sbJoinClauseGroup.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                    groupMembership.es.Source,
                    docTypePermission.es.Source, DocTypePermission.ColumnNames.GroupId,
                    GroupMembership.ColumnNames.GroupId);
            sbJoinClauseGroup.AppendFormat("  AND [{0}].[{1}] IS NOT NULL",
                    groupMembership.es.Source, GroupMembership.ColumnNames.GroupId);


            // work queue - hide documents that are in the work queue, if requested
            if (hideWorkQueueDocuments)
            {
                // The left join, together with the IS NULL test added to the WHERE clause, keeps
                // only documents that have no work-queue row. The join must be in sbJoinClause
                // because the WHERE text refers to this table.
                sbJoinClause.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                        workQueueDocument.es.Source,
                                        this.es.Source, DocumentVersionFileCB.ColumnNames.DocumentId,
                                        workQueueDocument.es.Source, WorkQueueDocument.ColumnNames.DocumentId);
            }
            // approval process step
            if (hideAPDocuments)
            {
                // The same anti-join pattern drops documents that have an approval process step
                // row.
                sbJoinClause.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                        aps.es.Source,
                                        this.es.Source, DocumentVersionFileCB.ColumnNames.DocumentId,
                                        aps.es.Source, ApprovalProcessStep.ColumnNames.DocumentId);
            }

            // approval process status (join filtered on definition) for order-by-status
            if (orderByApprovalProcessStatus)
            {
                // The status join is limited to one approval process through @approvalProcessId,
                // so only that process's statuses feed the sort.
                sbJoinClause.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId",
                                        aprs.es.Source,
                                        this.es.Source, DocumentVersionFileCB.ColumnNames.DocumentId,
                                        ApprovalProcessStatus.ColumnNames.DocumentId,
                                        ApprovalProcessStatus.ColumnNames.ApprovalProcessId);
            }
            else if (orderByPacketCompletion)
            {
                // PacketCompletion builds its own join text and receives esParams, so any
                // parameters it needs are added to the same collection as the rest of the query's.
                sbJoinClause.Append(PacketCompletion.GetPacketCompletionJoin(esParams, orderCustom,
                                        this.es.Source, DocumentVersionFileCB.ColumnNames.DocumentId));
            }

            // create the where clause
            StringBuilder sbWhereClause = new StringBuilder();
            // The exact folder match and IsCurrent = 1 limit the set to current versions in this
            // one folder.
            sbWhereClause.AppendFormat("  WHERE [{0}].[{1}] = @path", this.es.Source, DocumentVersionFileCB.ColumnNames.DocFolder);
            sbWhereClause.AppendFormat("  AND [{0}].[{1}] = 1", this.es.Source, DocumentVersionFileCB.ColumnNames.IsCurrent);
            
            if (documentId != null)
            {
                sbWhereClause.AppendFormat("  AND [{0}].[{1}] = @documentId", this.es.Source, DocumentVersionFileCB.ColumnNames.DocumentId);
            }
            if (hideWorkQueueDocuments)
            {
                sbWhereClause.AppendFormat("  AND [{0}].[{1}] IS NULL", workQueueDocument.es.Source, WorkQueueDocument.ColumnNames.DocumentId);
            }
            if (hideAPDocuments)
            {
                sbWhereClause.AppendFormat(" AND [{0}].[{1}] IS NULL", aps.es.Source, ApprovalProcessStep.ColumnNames.DocumentId);
            }

            // column filters
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.BrowseCatalog, columnFilters, false, ref sbJoinClause,
                                            ref sbWhereClause, ref esParams, columnInfoItems);


            // three unions are needed - by user, by group, by creator
            StringBuilder sbFullQuery = new StringBuilder();
            // Each branch repeats the same header, joins and filters and differs only in the
            // permission test. The user branch needs a user permission naming @userId, the group
            // branch a group permission whose group has @userId as a member, and the creator
            // branch, present only when includeCreator is set, a creator permission on documents
            // created by @userId. UNION removes rows that qualify through more than one branch.
            sbFullQuery.AppendFormat(" {0} ", sbHeaderInner.ToString());
            sbFullQuery.AppendFormat(" {0} ", sbJoinClause.ToString());
            sbFullQuery.AppendFormat(" {0} ", sbWhereClause.ToString());
            // The permission type is compared with the enum member's name written in as a string
            // literal, so a branch matches only rows whose Type column holds that name.
            sbFullQuery.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] = @userId)",
                                        docTypePermission.es.Source, DocTypePermission.ColumnNames.Type, GuidType.User.ToString(), DocTypePermission.ColumnNames.UserId);
            sbFullQuery.AppendFormat(" UNION {0} ", sbHeaderInner.ToString());
            sbFullQuery.AppendFormat(" {0} ", sbJoinClause.ToString());
            sbFullQuery.AppendFormat(" {0} ", sbJoinClauseGroup.ToString());
            sbFullQuery.AppendFormat(" {0} ", sbWhereClause.ToString());
            sbFullQuery.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
                                    docTypePermission.es.Source, DocTypePermission.ColumnNames.Type, GuidType.Group.ToString(), groupMembership.es.Source, GroupMembership.ColumnNames.UserId);
            if (includeCreator)
            {
                sbFullQuery.AppendFormat(" UNION {0} ", sbHeaderInner.ToString());
                sbFullQuery.AppendFormat(" {0} ", sbJoinClause.ToString());
                sbFullQuery.AppendFormat(" {0} ", sbWhereClause.ToString());
                sbFullQuery.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
                                        docTypePermission.es.Source, DocTypePermission.ColumnNames.Type, GuidType.Creator.ToString(), this.es.Source, DocumentVersionFileCB.ColumnNames.CreatedByUserId);
            }
            

            // wrap all the queries for paging
            StringBuilder sbSql = new StringBuilder();
            // AppendFormat is called with an empty argument array, so this text and the two final
            // lines must contain no braces. A literal { or } would make the format call throw.
            sbSql.AppendFormat("WITH [DravobexRowWithStatement] AS (", new object[] { });  // just for consistency
            // add the ROW_NUMBER() window function to the output, need to get the actual sort direction too if using ROW_NUMBER()
            if (orderByApprovalProcessStatus || orderByPacketCompletion) {
                // Row numbers follow the computed sort columns, and the two-column sorts apply the
                // same direction to both keys.
                sbSql.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}, [AdmOrderByColumn2] {1}) AS [AdmRow]", sbHeader.ToString(), orderDirection);
            } else {
                sbSql.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}) AS [AdmRow]", sbHeader.ToString(), orderDirection);
            }

            // The union is wrapped twice. The innermost derived table gets the collection's own
            // name, so sbHeader's qualified column names and the limiting join can refer to it.
            // The SELECT DISTINCT layer around it gets the same alias for the outer SELECT.
            sbSql.AppendFormat(" FROM ( SELECT DISTINCT [{0}].*", this.es.Source);
            sbSql.AppendFormat(" FROM ( {0} )", sbFullQuery.ToString());
            sbSql.AppendFormat(" AS [{0}])", this.es.Source);
            sbSql.AppendFormat(" AS [{0}]", this.es.Source);

            // global doctype field restrictions
            sbSql.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(userId,
                globalFieldIdToLimitAccess,
                accessLimitingFieldValues,
                GridColumn.TypeOfGrid.BrowseCatalog,
                ref esParams));
            // The limiting-field join and WHERE text come from DocumentSCollection, which also
            // adds its parameters to esParams by reference. Both sit inside the CTE, so ROW_NUMBER
            // counts only documents that pass the limit, and the requested range holds no gaps.
            StringBuilder whereClauseLimitingField = new StringBuilder();
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(userId,
                globalFieldIdToLimitAccess,
                accessLimitingFieldValues,
                ref esParams, ref whereClauseLimitingField);
            sbSql.Append(whereClauseLimitingField.ToString());

            sbSql.Append(")");

            // select the wrapped query, apply the paging due to rownum
            sbSql.AppendFormat(" SELECT * FROM [DravobexRowWithStatement]", new object[] { });
            // BETWEEN includes both ends, which matches the inclusive range that LoadByFolderPaged
            // computes.
            sbSql.AppendFormat(" WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast", new object[] { });

            // Parameters are bound last. esParams already holds whatever the filter,
            // packet-completion and limiting helpers added, so their names must not clash with
            // path, userId, rowFirst, rowLast, approvalProcessId, docTypeFieldName or documentId.
            esParams.Add("path", path);
            esParams.Add("userId", userId);
            esParams.Add("rowFirst", rowFirst);
            esParams.Add("rowLast", rowLast);
            // orderCustom is read only for the special sorts, and new Guid throws FormatException
            // when it is not a valid Guid string.
            if (orderByApprovalProcessStatus) { esParams.Add("approvalProcessId", new Guid(orderCustom)); }
            if (orderByDocTypeField) { esParams.Add("docTypeFieldName", orderCustom); }
            if (documentId != null) { esParams.Add("documentId", documentId.Value); }

            return this.Load(esQueryType.Text, sbSql.ToString(), esParams);
        }
        #endregion

        #region Get number of documents in the desired folder (filtered by permissions) method
        /// <summary>
        /// Counts the rows LoadByFolderRange would number. It uses the same folder,
        /// current-version, hide, column-filter, permission-union and limiting-field rules, without
        /// sort columns or paging. The COUNT runs over a DISTINCT set, so a row reached through
        /// several permissions is counted once.
        /// </summary>
        public static int GetCountByFolder(Guid userId, Guid? documentId, string folderPath,
            bool hideWorkQueueDocuments, bool hideAPDocuments, bool includeCreator,
            Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            // get the table
            DocumentVersionFileCBCollection dvfc = new DocumentVersionFileCBCollection();
            DocTypePermission docTypePermission = new DocTypePermission();
            GroupMembership groupMembership = new GroupMembership();
            WorkQueueDocument workQueueDocument = new WorkQueueDocument();
            ApprovalProcessStep aps = new ApprovalProcessStep();

            // make sure path ends with '\'
            string path = folderPath.Trim();
            if (!path.EndsWith(@"\")) { path += @"\"; }

            // build the select clause
            StringBuilder sbSelectClause = new StringBuilder();
            // This select has no sort columns, so the joins below serve only the permission and
            // filter checks.
            sbSelectClause.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", dvfc.es.Source);

            // join to DocTypePermission
            StringBuilder sbJoinClause1 = new StringBuilder();
            sbJoinClause1.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                    docTypePermission.es.Source,
                    dvfc.es.Source, DocumentVersionFileCB.ColumnNames.DocTypeId,
                    DocTypePermission.ColumnNames.DocTypeId);
            sbJoinClause1.AppendFormat("  AND [{0}].[{1}] = 1",
                    docTypePermission.es.Source, DocTypePermission.ColumnNames.AllowDocSearch);

            // join to Groups, if filtering by group
            StringBuilder sbJoinClause2 = new StringBuilder();
            sbJoinClause2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                    groupMembership.es.Source,
                    docTypePermission.es.Source, DocTypePermission.ColumnNames.GroupId,
                    GroupMembership.ColumnNames.GroupId);
            sbJoinClause2.AppendFormat("  AND [{0}].[{1}] IS NOT NULL",
                    groupMembership.es.Source, GroupMembership.ColumnNames.GroupId);


            // work queue - hide documents that are in the work queue, if requested
            if (hideWorkQueueDocuments)
            {
                sbJoinClause1.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                        workQueueDocument.es.Source,
                                        dvfc.es.Source, DocumentVersionFileCB.ColumnNames.DocumentId,
                                        workQueueDocument.es.Source, WorkQueueDocument.ColumnNames.DocumentId);
            }
            // approval process step
            if (hideAPDocuments)
            {
                sbJoinClause1.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                        aps.es.Source,
                                        dvfc.es.Source, DocumentVersionFileCB.ColumnNames.DocumentId,
                                        aps.es.Source, ApprovalProcessStep.ColumnNames.DocumentId);
            }

            // build the where clause
            StringBuilder sbWhereClause = new StringBuilder();
            sbWhereClause.AppendFormat("  WHERE [{0}].[{1}] = @path", dvfc.es.Source, DocumentVersionFileCB.ColumnNames.DocFolder);
            sbWhereClause.AppendFormat("  AND [{0}].[{1}] = 1", dvfc.es.Source, DocumentVersionFileCB.ColumnNames.IsCurrent);
            if (documentId != null)
            {
                sbWhereClause.AppendFormat("  AND [{0}].[{1}] = @documentId", dvfc.es.Source, DocumentVersionFileCB.ColumnNames.DocumentId);
            }
            if (hideWorkQueueDocuments)
            {
                sbWhereClause.AppendFormat("  AND [{0}].[{1}] IS NULL", workQueueDocument.es.Source, WorkQueueDocument.ColumnNames.DocumentId);
            }
            if (hideAPDocuments)
            {
                sbWhereClause.AppendFormat(" AND [{0}].[{1}] IS NULL", aps.es.Source, ApprovalProcessStep.ColumnNames.DocumentId);
            }
            esParameters esParams = new esParameters();
            // Filter joins go into sbJoinClause1, which every union branch uses. Group membership
            // stays in sbJoinClause2 and is used by the group branch only.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.BrowseCatalog, columnFilters, false, ref sbJoinClause1,
                                            ref sbWhereClause, ref esParams, columnInfoItems);


            // three unions are needed - by user, by group, by creator
            StringBuilder sbFullQuery1 = new StringBuilder();
            sbFullQuery1.AppendFormat(" {0} ", sbSelectClause.ToString());
            sbFullQuery1.AppendFormat(" {0} ", sbJoinClause1.ToString());
            sbFullQuery1.AppendFormat(" {0} ", sbWhereClause.ToString());
            sbFullQuery1.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] = @userId)",
                                        docTypePermission.es.Source, DocTypePermission.ColumnNames.Type, GuidType.User.ToString(), DocTypePermission.ColumnNames.UserId);
            sbFullQuery1.AppendFormat(" UNION {0} ", sbSelectClause.ToString());
            sbFullQuery1.AppendFormat(" {0} ", sbJoinClause1.ToString());
            sbFullQuery1.AppendFormat(" {0} ", sbJoinClause2.ToString());
            sbFullQuery1.AppendFormat(" {0} ", sbWhereClause.ToString());
            sbFullQuery1.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
                                    docTypePermission.es.Source, DocTypePermission.ColumnNames.Type, GuidType.Group.ToString(), groupMembership.es.Source, GroupMembership.ColumnNames.UserId);
            if (includeCreator)
            {
                sbFullQuery1.AppendFormat(" UNION {0} ", sbSelectClause.ToString());
                sbFullQuery1.AppendFormat(" {0} ", sbJoinClause1.ToString());
                sbFullQuery1.AppendFormat(" {0} ", sbWhereClause.ToString());
                sbFullQuery1.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
                                        docTypePermission.es.Source, DocTypePermission.ColumnNames.Type, GuidType.Creator.ToString(), dvfc.es.Source, DocumentVersionFileCB.ColumnNames.CreatedByUserId);
            }


            // get the row count
            StringBuilder sbSql = new StringBuilder();
            // The closing parenthesis and alias added near the end close the SELECT DISTINCT
            // derived table opened here, because SQL Server requires an alias on every derived
            // table.
            sbSql.AppendFormat("SELECT COUNT(*)", new object[] { });
            sbSql.AppendFormat(" FROM (SELECT DISTINCT [{0}].*", dvfc.es.Source);
            sbSql.AppendFormat(" FROM ( {0} )", sbFullQuery1.ToString());
            sbSql.AppendFormat(" AS [{0}]", dvfc.es.Source);
            
            sbSql.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(userId,
                globalFieldIdToLimitAccess,
                accessLimitingFieldValues,
                GridColumn.TypeOfGrid.BrowseCatalog,
                ref esParams));
            StringBuilder whereClauseLimitingField = new StringBuilder();
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(userId,
                globalFieldIdToLimitAccess,
                accessLimitingFieldValues,
                ref esParams, ref whereClauseLimitingField);
            sbSql.Append(whereClauseLimitingField.ToString());

            sbSql.Append(")");
            sbSql.AppendFormat(" AS [{0}]", dvfc.es.Source);

            esParams.Add("path", path);
            esParams.Add("userId", userId);
            if (documentId != null) { esParams.Add("documentId", documentId.Value); }

            // COUNT(*) comes back as an int, which is unboxed with a direct cast.
            return (int)dvfc.ExecuteScalar(esQueryType.Text, sbSql.ToString(), esParams);
        }
        #endregion

        #region LoadByDocumentPaths() method method
        /// <summary>
        /// Loads the versions whose folder plus name equals any of the given full paths, binding
        /// each path as its own parameter. The list must not be empty, because the text after WHERE
        /// is made only of the path conditions. No IsCurrent test is applied, so every stored
        /// version that matches a path is loaded.
        /// </summary>
        public bool LoadByDocumentPaths(List<string> documentPaths)
        {
            // build the sql
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
            sbSql.Append(" WHERE");

            // isFirst is false until the first condition is written and true afterwards, so OR
            // goes before every condition except the first. For two paths the text becomes WHERE
            // (folder + name) = @documentPath0 OR (folder + name) = @documentPath1.
            bool isFirst = false;
            int i = 0;
            esParameters esParams = new esParameters();
            foreach (string path in documentPaths)
            {
                if (isFirst) { sbSql.Append(" OR"); } else { isFirst = true; }
                string paramName = "documentPath" + i.ToString();
                // The two columns are concatenated with no separator, so a path such as
                // "C:\Docs\a.pdf" matches only if the stored DocFolder ends with the backslash.
                sbSql.AppendFormat(" ([{0}].[{1}] + [{0}].[{2}]) = @{3}", 
                    this.es.Source, DocumentVersionFileCB.ColumnNames.DocFolder, DocumentVersionFileCB.ColumnNames.DocName, paramName);
                esParams.Add(paramName, path);
                i++;
            }
            return this.Load(esQueryType.Text, sbSql.ToString(), esParams);
        }
        #endregion

        #region Generate Report
        /// <summary>
        /// Builds one dynamic query from the template's filters and columns, then pages through its
        /// results and writes one CSV record per document through ReportGenerator.ReportWriter.
        /// Segment headers are added when a segment value changes. The filters combine as (doc type
        /// list OR catalog list) AND each field's matches AND the system-field matches AND
        /// IsCurrent. Any failure is logged and rethrown as a new Exception whose message holds the
        /// template name and the original message.
        /// </summary>
        public void GenerateReport(ReportTemplate reportTemplate)
        {
            // build common part of query
            DocumentVersionFileCBQuery pagingQuery = new DocumentVersionFileCBQuery("pagingQuery");
            // dvfcQuery is the inner query that holds the filters and columns. pagingQuery selects
            // everything from it and owns the ORDER BY and page settings. Distinct on the inner
            // query collapses rows that the joins repeat with identical selected values.
            DocumentVersionFileCBQuery dvfcQuery = new DocumentVersionFileCBQuery("DocumentVersionFilesCB");
            dvfcQuery.es.Distinct = true;
            dvfcQuery.Select(dvfcQuery.DocumentId);
            dvfcQuery.Select(dvfcQuery.DocTypeId);
            dvfcQuery.Select(dvfcQuery.DocFolder);
            dvfcQuery.Select(dvfcQuery.DocName);

            // doc type where clauses
            List<Guid> catalogIds = new List<Guid>();
            List<Guid> docTypeIds = new List<Guid>();
            dvfcQuery.es.DefaultConjunction = esConjunction.Or;
            // firstDTClause tracks the outer parenthesis shared by the doc type and catalog
            // groups: whichever group writes first opens it, and it closes after both.
            // firstOrConjunction opens the doc type group's own parenthesis. With the default
            // conjunction set to Or, doc types 1 and 2 plus catalog 9 give ((DocTypeId = 1 OR
            // DocTypeId = 2) OR (CatalogId = 9)).
            bool firstDTClause = true; bool firstOrConjunction = false;
            foreach (ReportFilterDocType reportFilterDocType in reportTemplate.ReportFilterDocTypeCollectionByReportTemplateId)
            {
                if (!docTypeIds.Contains(reportFilterDocType.DocTypeId.Value))
                {
                    if (firstDTClause) { firstDTClause = false; dvfcQuery.Where(dvfcQuery.esParenthesisOpen()); }
                    if (!firstOrConjunction) { dvfcQuery.Where(dvfcQuery.esParenthesisOpen()); firstOrConjunction = true; }
                    dvfcQuery.Where(dvfcQuery.DocTypeId == reportFilterDocType.DocTypeId.Value);
                }
                // Reads the catalog of the related doc type, and CatalogId.Value throws if it is
                // null.
                if (!catalogIds.Contains(reportFilterDocType.UpToDocTypeByDocTypeId.CatalogId.Value)) { catalogIds.Add(reportFilterDocType.UpToDocTypeByDocTypeId.CatalogId.Value); }
            }
            if (firstOrConjunction) { dvfcQuery.Where(dvfcQuery.esParenthesisClose()); }

            // catalog where clauses
            bool firstOrConjunction2 = false;
            foreach (ReportFilterCatalog reportFilterCatalog in reportTemplate.ReportFilterCatalogCollectionByReportTemplateId)
            {
                if (!catalogIds.Contains(reportFilterCatalog.CatalogId.Value))
                {
                    if (firstDTClause) { firstDTClause = false; dvfcQuery.Where(dvfcQuery.esParenthesisOpen()); }
                    if (!firstOrConjunction2) { dvfcQuery.Where(dvfcQuery.esParenthesisOpen()); firstOrConjunction2 = true; }
                    dvfcQuery.Where(dvfcQuery.CatalogId == reportFilterCatalog.CatalogId.Value);
                }
            }
            if (firstOrConjunction2) { dvfcQuery.Where(dvfcQuery.esParenthesisClose()); }
            if (!firstDTClause) { dvfcQuery.Where(dvfcQuery.esParenthesisClose()); }   // this is where it is to close the open paren for the doc type and catalog filter clauses
            // end of doc type where clauses

            // add the restrict any/all clauses for docTypeFields
            Dictionary<Guid, DocumentFieldQuery> docTypeFieldIdToDocumentFieldQueryMappings = new Dictionary<Guid, DocumentFieldQuery>();
            // firstParen marks the outer And group around all field filters, and firstParen2 marks
            // one field's own group, reset after each field. Inside a field's group the
            // conjunction is Or, and each new group opens with And. Matches on one field are
            // therefore ORed, and the fields are ANDed together.
            bool firstParen = true; bool firstParen2 = false; int docCount = 0;
            foreach (ReportFilterDocTypeField reportFilterDocTypeField in reportTemplate.ReportFilterDocTypeFieldCollectionByReportTemplateId)
            {
                DocTypeField docTypeField = new DocTypeField();
                // A field id that no longer loads is skipped completely: no group is opened, no
                // join is added and no mapping is stored.
                if (docTypeField.LoadByPrimaryKey(reportFilterDocTypeField.DocTypeFieldId.Value))
                {
                    if (firstParen)
                    {
                        firstParen = false;
                        dvfcQuery.es.DefaultConjunction = esConjunction.And;
                        dvfcQuery.Where(dvfcQuery.esParenthesisOpen());
                    }
                    if (!firstParen2)
                    {
                        dvfcQuery.es.DefaultConjunction = esConjunction.And;
                        dvfcQuery.Where(dvfcQuery.esParenthesisOpen());
                        dvfcQuery.es.DefaultConjunction = esConjunction.Or;
                        firstParen2 = true;
                    }
                    docCount++;
                    DocumentFieldQuery docFieldQry = new DocumentFieldQuery();
                    // Adds a join from the inner query to the field's values and returns the
                    // extended query. docFieldQry comes back through ref and provides the columns
                    // the match helpers filter on. docCount is the running count passed with each
                    // added join.
                    dvfcQuery = ReportGenerator.AddDocTypeFieldToQuery(
                            docCount, reportFilterDocTypeField.DocTypeFieldId.Value, docTypeField.DocTypeId, dvfcQuery, dvfcQuery.DocumentId, dvfcQuery.DocTypeId,
                            ref docFieldQry, true)
                        as DocumentVersionFileCBQuery;
                    foreach (ReportFilterDocTypeFieldMatch reportFilterDocTypeFieldMatch in reportFilterDocTypeField.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId)
                    {
                        // The field definition's data type picks the match helper. Text matches
                        // use the index and memo text, numeric matches use the index text column,
                        // and date matches use the date column. Any other type adds no condition.
                        switch (docTypeField.DataTypeEnum)
                        {
                            case DocTypeFieldDataType.Text:
                                dvfcQuery = ReportGenerator.AddTextMatchToQuery(
                                        reportFilterDocTypeFieldMatch.MatchType, reportFilterDocTypeFieldMatch.MatchValue, reportFilterDocTypeFieldMatch.MatchValue2,
                                        dvfcQuery, docFieldQry.IndexFieldText, docFieldQry.MemoFieldText)
                                    as DocumentVersionFileCBQuery;
                                break;
                            case DocTypeFieldDataType.Numeric:
                                dvfcQuery = ReportGenerator.AddNumericMatchToQuery(
                                        reportFilterDocTypeFieldMatch.MatchType, reportFilterDocTypeFieldMatch.MatchValue, reportFilterDocTypeFieldMatch.MatchValue2,
                                        dvfcQuery, docFieldQry.IndexFieldText)
                                    as DocumentVersionFileCBQuery;
                                break;
                            case DocTypeFieldDataType.Date:
                                dvfcQuery = ReportGenerator.AddDateMatchToQuery(
                                        reportFilterDocTypeFieldMatch.MatchType, reportFilterDocTypeFieldMatch.MatchValue, reportFilterDocTypeFieldMatch.MatchValue2,
                                        dvfcQuery, docFieldQry.IndexFieldDate)
                                    as DocumentVersionFileCBQuery;
                                break;
                        }
                    }
                    docTypeFieldIdToDocumentFieldQueryMappings.Add(reportFilterDocTypeField.DocTypeFieldId.Value, docFieldQry);
                }
                // Closes the field's own group only if it was opened, then resets the flag so the
                // next field opens a new group.
                if (firstParen2) dvfcQuery.Where(dvfcQuery.esParenthesisClose());
                firstParen2 = false;
            }
            if (!firstParen) { dvfcQuery.Where(dvfcQuery.esParenthesisClose()); }
            // The flags are reused for the system-field block. Here firstParen2 is never reset
            // inside the loop, so all system-field matches share one Or group.
            firstParen = true; firstParen2 = false;

            // add the where clause for the system fields
            foreach (ReportFilterSystemField reportFilterSystemField in reportTemplate.ReportFilterSystemFieldCollectionByReportTemplateId)
            {
                if (firstParen)
                {
                    firstParen = false;
                    dvfcQuery.es.DefaultConjunction = esConjunction.And;
                    dvfcQuery.Where(dvfcQuery.esParenthesisOpen());
                }
                if (!firstParen2)
                {
                    dvfcQuery.es.DefaultConjunction = esConjunction.And;
                    dvfcQuery.Where(dvfcQuery.esParenthesisOpen());
                    dvfcQuery.es.DefaultConjunction = esConjunction.Or;
                    firstParen2 = true;
                }
                switch (reportFilterSystemField.SystemFieldKeyEnum)
                {
                    // Only the creation-date system field adds conditions, each match testing
                    // DocCreatedUtc.
                    case ReportTemplate.ReportFilterSystemFieldKeyType.DateCreated:
                        foreach (ReportFilterSystemFieldMatch reportFilterSystemFieldMatch in reportFilterSystemField.ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId)
                        {
                            dvfcQuery = ReportGenerator.AddDateMatchToQuery(
                                    reportFilterSystemFieldMatch.MatchType, reportFilterSystemFieldMatch.MatchValue, reportFilterSystemFieldMatch.MatchValue2,
                                    dvfcQuery, dvfcQuery.DocCreatedUtc)
                                as DocumentVersionFileCBQuery;
                        }
                        break;
                }
            }
            if (firstParen2) dvfcQuery.Where(dvfcQuery.esParenthesisClose());
            if (!firstParen) { dvfcQuery.Where(dvfcQuery.esParenthesisClose()); }

            // add current filter...
            dvfcQuery.es.DefaultConjunction = esConjunction.And;
            // IsCurrent is joined with And to all the conditions above, so only current versions
            // appear.
            dvfcQuery.Where(dvfcQuery.esParenthesisOpen());
            dvfcQuery.Where(dvfcQuery.IsCurrent == true);
            dvfcQuery.Where(dvfcQuery.esParenthesisClose());


            // load the report columns
            reportTemplate.ReportColumnCollectionByReportTemplateId.Query.OrderBy(reportTemplate.ReportColumnCollectionByReportTemplateId.Query.ItemOrder.Ascending);
            // Columns are loaded in ItemOrder. The per-row loop below walks the same collection,
            // so each record's cells follow this order.
            reportTemplate.ReportColumnCollectionByReportTemplateId.Query.Load();

            // add columns to query
            foreach (ReportColumn reportColumn in reportTemplate.ReportColumnCollectionByReportTemplateId)
            {
                switch (reportColumn.TypeEnum)
                {
                    case ReportTemplate.ReportColumnType.Segment:
                        switch (reportColumn.SegmentTypeKeyEnum.Value)
                        {
                            case ReportTemplate.ReportSegmentType.Catalog:
                                dvfcQuery.Select(dvfcQuery.CatalogName.As(ReportGenerator.colSegment_CatalogName));
                                break;
                            case ReportTemplate.ReportSegmentType.DocType:
                                dvfcQuery.Select(dvfcQuery.DocTypeName.As(ReportGenerator.colSegment_DocTypeName));
                                break;
                            case ReportTemplate.ReportSegmentType.DocTypeField:
                                // A segment column on a doc type field reuses the filter join when
                                // one exists. Otherwise a new join is added, with its last
                                // argument false, and recorded in the mapping. The column alias
                                // ends with the join's alias, which is how the row loop finds the
                                // value again.
                                if (docTypeFieldIdToDocumentFieldQueryMappings.ContainsKey(reportColumn.DocTypeFieldId.Value))
                                {
                                    DocumentFieldQuery dfqCol = (DocumentFieldQuery)(docTypeFieldIdToDocumentFieldQueryMappings[reportColumn.DocTypeFieldId.Value]);
                                    dvfcQuery.Select(dfqCol.IndexFieldText.As(ReportGenerator.colSegment_DocTypeFieldText + dfqCol.es.JoinAlias));
                                }
                                else
                                {
                                    // need to add join to get field text below...
                                    DocTypeField docTypeField = new DocTypeField();
                                    if (docTypeField.LoadByPrimaryKey(reportColumn.DocTypeFieldId.Value))
                                    {
                                        DocumentFieldQuery docFieldQry = new DocumentFieldQuery();
                                        docCount++;
                                        dvfcQuery = ReportGenerator.AddDocTypeFieldToQuery(
                                                docCount, reportColumn.DocTypeFieldId.Value, docTypeField.DocTypeId, dvfcQuery, dvfcQuery.DocumentId, dvfcQuery.DocTypeId, ref docFieldQry, false)
                                            as DocumentVersionFileCBQuery;
                                        dvfcQuery.Select(docFieldQry.IndexFieldText.As(ReportGenerator.colSegment_DocTypeFieldText + docFieldQry.es.JoinAlias));
                                        docTypeFieldIdToDocumentFieldQueryMappings.Add(reportColumn.DocTypeFieldId.Value, docFieldQry);
                                    }
                                }
                                break;
                        }
                        break;

                    case ReportTemplate.ReportColumnType.ReportTypeRequired:
                        // ReportTypeKey is parsed as an enum member name, and Enum.Parse throws
                        // ArgumentException for a key that names no member.
                        ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired reportTypeReq =
                            (ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired), reportColumn.ReportTypeKey);
                        switch (reportTypeReq)
                        {
                            case ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired.DocumentName:
                                dvfcQuery.Select(dvfcQuery.BaseName.As(DocumentVersionFileCBQuery.colReportType_DocumentName));
                                break;
                        }
                        break;

                    case ReportTemplate.ReportColumnType.SystemField:
                        switch (reportColumn.SystemFieldTypeKeyEnum.Value)
                        {
                            case ReportTemplate.ReportColumnSystemField.Catalog:
                                dvfcQuery.Select(dvfcQuery.CatalogName.As(ReportGenerator.colSystemField_CatalogName));
                                break;
                            case ReportTemplate.ReportColumnSystemField.CatalogId:
                                dvfcQuery.Select(dvfcQuery.CatalogId.As(ReportGenerator.colSystemField_CatalogId));
                                break;
                            case ReportTemplate.ReportColumnSystemField.DocType:
                                dvfcQuery.Select(dvfcQuery.DocTypeName.As(ReportGenerator.colSystemField_DocTypeName));
                                break;
                            case ReportTemplate.ReportColumnSystemField.DocTypeId:
                                dvfcQuery.Select(dvfcQuery.DocTypeId.As(ReportGenerator.colSystemField_DocTypeId));
                                break;
                            case ReportTemplate.ReportColumnSystemField.DocumentCreationDate:
                                dvfcQuery.Select(dvfcQuery.DocCreatedUtc.As(ReportGenerator.colSystemField_DocumentCreationDate));
                                break;
                            case ReportTemplate.ReportColumnSystemField.DocumentCreator:
                                dvfcQuery.Select(dvfcQuery.CreatedByDomainUserName.As(ReportGenerator.colSystemField_DocumentCreator));
                                break;
                            case ReportTemplate.ReportColumnSystemField.DocumentFilename:
                                dvfcQuery.Select(dvfcQuery.DocName.As(ReportGenerator.colSystemField_DocumentFilename));
                                break;
                            case ReportTemplate.ReportColumnSystemField.DocumentFolder:
                                dvfcQuery.Select(dvfcQuery.DocFolder.As(ReportGenerator.colSystemField_DocumentFolder));
                                break;
                            case ReportTemplate.ReportColumnSystemField.DocumentId:
                                dvfcQuery.Select(dvfcQuery.DocumentId.As(ReportGenerator.colSystemField_DocumentId));
                                break;
                            case ReportTemplate.ReportColumnSystemField.DocumentModifiedDate:
                                dvfcQuery.Select(dvfcQuery.DocVersionCreatedUtc.As(ReportGenerator.colSystemField_DocumentModifiedDate));
                                break;
                            case ReportTemplate.ReportColumnSystemField.DocumentPath:
                                // The path is the folder and name concatenated in SQL, the same
                                // form that LoadByDocumentPaths compares against.
                                dvfcQuery.Select((dvfcQuery.DocFolder + dvfcQuery.DocName).As(ReportGenerator.colSystemField_DocumentPath));
                                break;
                            case ReportTemplate.ReportColumnSystemField.DocumentVersion:
                                // The version text is the major number cast to a string with ".0"
                                // appended, so major 3 becomes "3.0".
                                dvfcQuery.Select((dvfcQuery.VersionMajor.Cast(esCastType.String) + ".0").As(ReportGenerator.colSystemField_DocumentVersion));
                                break;
                            case ReportTemplate.ReportColumnSystemField.PagesCaptured:
                                dvfcQuery.Select(dvfcQuery.PagesCaptured.As(ReportGenerator.colSystemField_PagesCaptured));
                                break;
                        }
                        break;
                }
            }

            // order the query
            reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.OrderBy(reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.ItemOrder.Ascending);
            // Segments in ItemOrder define the report's sort. Each one adds an aliased column to
            // the inner query and an ascending ORDER BY on that alias to the paging query, because
            // the outer query can sort only on columns the inner one exposes.
            reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.Load();
            foreach (ReportSegment reportSegment in reportTemplate.ReportSegmentCollectionByReportTemplateId)
            {
                switch (reportSegment.TypeEnum)
                {
                    case ReportTemplate.ReportSegmentType.Catalog:
                        const string catalogFieldName = "catalogNameForOrderBy";
                        dvfcQuery.Select(dvfcQuery.CatalogName.As(catalogFieldName));
                        pagingQuery.OrderBy(catalogFieldName, esOrderByDirection.Ascending);
                        break;
                    case ReportTemplate.ReportSegmentType.DocType:
                        const string typeFieldName = "docTypeNameForOrderBy";
                        dvfcQuery.Select(dvfcQuery.DocTypeName.As(typeFieldName));
                        pagingQuery.OrderBy(typeFieldName, esOrderByDirection.Ascending);
                        break;
                    case ReportTemplate.ReportSegmentType.DocTypeField:
                        // A DocTypeField segment sorts only when its field already has a join in
                        // the mapping; otherwise it adds no sort key. The alias uses the Guid's N
                        // format, 32 hex digits without dashes, so each field gets its own alias.
                        if (reportSegment.DocTypeFieldId.HasValue && docTypeFieldIdToDocumentFieldQueryMappings.ContainsKey(reportSegment.DocTypeFieldId.Value))
                        {
                            string docFieldName = "docTypeFieldForOrderBy_" + reportSegment.DocTypeFieldId.Value.ToString("N");
                            dvfcQuery.Select(docTypeFieldIdToDocumentFieldQueryMappings[reportSegment.DocTypeFieldId.Value].IndexFieldText.As(docFieldName));
                            pagingQuery.OrderBy(docFieldName, esOrderByDirection.Ascending);
                        }
                        break;
                }
            }
            // always order by doc folder and doc name at the end of the segment ordering (so we have something to page on)
            const string folderFieldAlias = "docFolderForOrderBy"; const string nameFieldAlias = "docNameForOrderBy";
            // Folder and then name come last as tie-breakers, so rows that agree on every segment
            // value still keep a fixed order from page to page.
            dvfcQuery.Select(dvfcQuery.DocFolder.As(folderFieldAlias));
            pagingQuery.OrderBy(folderFieldAlias, esOrderByDirection.Ascending);
            dvfcQuery.Select(dvfcQuery.DocName.As(nameFieldAlias));
            pagingQuery.OrderBy(nameFieldAlias, esOrderByDirection.Ascending);

            // run the report
            DocumentVersionFileCBCollection dvfcReport = new DocumentVersionFileCBCollection();
            try
            {
                ReportGenerator.ReportWriter reportWriter = new ReportGenerator.ReportWriter(reportTemplate);
                ReportGenerator.SegmentValues lastSegmentValues = new ReportGenerator.SegmentValues();

                // set up the paging query
                pagingQuery.Select().From(dvfcQuery).As("pagingQuery");
                pagingQuery.es.PageNumber = 1;
                pagingQuery.es.PageSize = ReportGenerator.SQLPageSize;

                // write out the header records
                StringCollection headers = ReportGenerator.GenerateHeaderRecordInfo(reportTemplate, reportWriter, true);
                
                // The loop runs while Load reports rows and stops at the first empty page, with
                // PageNumber advanced at the end of each pass.
                while (dvfcReport.Load(pagingQuery))  // paging query gets the column set of the dvfcQuery...
                {
                    LogHelper.Log("Report Template: " + reportTemplate.Name + "; Page Number: " + pagingQuery.es.PageNumber.ToString(),
                        System.Diagnostics.TraceEventType.Verbose, "Workflow");

                    // create lookup table to allow determination of client-side custom DocTypeFields to use based on GlobalFieldId
                    Dictionary<Guid, Dictionary<Guid, Guid>> docTypeDocFieldMap = new Dictionary<Guid, Dictionary<Guid, Guid>>();

                    foreach (DocumentVersionFileCB dvf in dvfcReport)
                    {
                        // this is where we write one row at a time...
                        Guid docTypeId = dvf.DocTypeId.Value;
                        StringCollection colData = new StringCollection();

                        // Becomes true once any segment column of this row differs from the value
                        // kept in lastSegmentValues, which lasts across rows and pages. When it is
                        // true, the segment header can be written before this row's record.
                        bool writeSegmentHeaders = false;
                        foreach (ReportColumn reportColumn in reportTemplate.ReportColumnCollectionByReportTemplateId)
                        {
                            switch (reportColumn.TypeEnum)
                            {
                                case ReportTemplate.ReportColumnType.Segment:
                                    string segmentString = "";
                                    switch (reportColumn.SegmentTypeKeyEnum.Value)
                                    {
                                        case ReportTemplate.ReportSegmentType.Catalog:
                                            segmentString = dvf.GetColumn(ReportGenerator.colSegment_CatalogName).ToString();
                                            break;
                                        case ReportTemplate.ReportSegmentType.DocType:
                                            segmentString = dvf.GetColumn(ReportGenerator.colSegment_DocTypeName).ToString();
                                            break;
                                        case ReportTemplate.ReportSegmentType.DocTypeField:
                                            if (reportColumn.DocTypeFieldId.HasValue && docTypeFieldIdToDocumentFieldQueryMappings.ContainsKey(reportColumn.DocTypeFieldId.Value))
                                            {
                                                DocumentFieldQuery dfqCol = (DocumentFieldQuery)(docTypeFieldIdToDocumentFieldQueryMappings[reportColumn.DocTypeFieldId.Value]);
                                                segmentString = dvf.GetColumn(ReportGenerator.colSegment_DocTypeFieldText + dfqCol.es.JoinAlias).ToString();
                                            }
                                            break;
                                    }
                                    bool segmentValueUpdated = lastSegmentValues.IsValueUpdated(reportColumn.SegmentTypeKeyEnum.Value, reportColumn.DocTypeFieldId, segmentString);
                                    writeSegmentHeaders |= segmentValueUpdated;   // once true, just stays true
                                    colData.Add(segmentString);
                                    break;

                                case ReportTemplate.ReportColumnType.ReportTypeRequired:
                                    ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired reportTypeReq =
                                        (ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired), reportColumn.ReportTypeKey);
                                    switch (reportTypeReq)
                                    {
                                        case ReportTemplate.ReportColumnReportTypeDocumentsTypeRequired.DocumentName:
                                            colData.Add(dvf.GetColumn(DocumentVersionFileCBQuery.colReportType_DocumentName).ToString());
                                            break;
                                    }
                                    break;
                                case ReportTemplate.ReportColumnType.ReportType:
                                    ReportTemplate.ReportColumnReportTypeDocumentsType reportType =
                                        (ReportTemplate.ReportColumnReportTypeDocumentsType)Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeDocumentsType), reportColumn.ReportTypeKey);
                                    switch (reportType)
                                    {
                                        default:
                                            System.Diagnostics.Debug.Assert(false, "Some bug handling ReportTemplate.ReportColumnReportTypeDocumentsType in DocumentVersionFileCollection.GenerateReport.");
                                            colData.Add("");
                                            break;
                                    }
                                    break;

                                // Local field columns take one of two routes. With a field name,
                                // the field is looked up by name on the document's own doc type.
                                // Without one, the report field id is used directly if it belongs
                                // to a doc type, or else it is matched to this doc type's field
                                // through its global field id. A missing field or an empty value
                                // writes an empty cell.
                                case ReportTemplate.ReportColumnType.DocTypeField:
                                    // writes the local field value assuming the field exists
                                    if (!string.IsNullOrEmpty(reportColumn.DocTypeFieldName))
                                    {
                                        // do this by name...
                                        DocTypeField docTypeFieldForCol = new DocTypeField();
                                        if (docTypeFieldForCol.LoadByDocTypeAndName(dvf.UpToDocumentByDocumentId.DocTypeId.Value, reportColumn.DocTypeFieldName))
                                        {
                                            string docFieldValue = dvf.UpToDocumentByDocumentId.GetFieldData(docTypeFieldForCol.Id.Value);
                                            if (!string.IsNullOrEmpty(docFieldValue)) { colData.Add(docFieldValue); }
                                            else { colData.Add(""); }
                                        }
                                        else
                                        {
                                            colData.Add("");
                                        }
                                    }
                                    else
                                    {
                                        // The cache entry is filled once per doc type and field. A
                                        // failed global lookup stores nothing, so the lookup runs
                                        // again for the next row of that doc type, and the cell
                                        // stays empty.
                                        if (!docTypeDocFieldMap.ContainsKey(docTypeId)) { docTypeDocFieldMap.Add(docTypeId, new Dictionary<Guid, Guid>()); }
                                        if (!docTypeDocFieldMap[docTypeId].ContainsKey(reportColumn.DocTypeFieldId.Value))
                                        {
                                            if (reportColumn.UpToDocTypeFieldByDocTypeFieldId.DocTypeId != null)
                                            {
                                                // use as-is
                                                docTypeDocFieldMap[docTypeId].Add(reportColumn.DocTypeFieldId.Value, reportColumn.DocTypeFieldId.Value);
                                            }
                                            else
                                            {
                                                // option to use field where global field Id matches
                                                DocTypeField docTypeField = new DocTypeField();
                                                if (docTypeField.LoadByGlobalField(docTypeId, reportColumn.DocTypeFieldId.Value))
                                                {
                                                    docTypeDocFieldMap[docTypeId].Add(reportColumn.DocTypeFieldId.Value, docTypeField.Id.Value);  // this is actual dtf id
                                                }
                                            }
                                        }

                                        if (docTypeDocFieldMap[docTypeId].ContainsKey(reportColumn.DocTypeFieldId.Value))
                                        {
                                            string docFieldValue = string.Empty;
                                            // The document is loaded again for each row and cell,
                                            // and GetFieldData then reads the mapped field's
                                            // value.
                                            Document doc = new Document();
                                            if (doc.LoadByPrimaryKey(dvf.DocumentId.Value))
                                            {
                                                docFieldValue = doc.GetFieldData(docTypeDocFieldMap[docTypeId][reportColumn.DocTypeFieldId.Value]);
                                            }
                                            if (!string.IsNullOrEmpty(docFieldValue)) { colData.Add(docFieldValue); }
                                            else { colData.Add(""); }
                                        }
                                        else { colData.Add(""); }
                                    }
                                    break;

                                case ReportTemplate.ReportColumnType.SystemField:
                                    switch (reportColumn.SystemFieldTypeKeyEnum.Value)
                                    {
                                        case ReportTemplate.ReportColumnSystemField.Catalog:
                                            colData.Add(dvf.GetColumn(ReportGenerator.colSystemField_CatalogName).ToString());
                                            break;
                                        case ReportTemplate.ReportColumnSystemField.CatalogId:
                                            colData.Add(dvf.GetColumn(ReportGenerator.colSystemField_CatalogId).ToString());
                                            break;
                                        case ReportTemplate.ReportColumnSystemField.DocType:
                                            colData.Add(dvf.GetColumn(ReportGenerator.colSystemField_DocTypeName).ToString());
                                            break;
                                        case ReportTemplate.ReportColumnSystemField.DocTypeId:
                                            colData.Add(dvf.GetColumn(ReportGenerator.colSystemField_DocTypeId).ToString());
                                            break;
                                        case ReportTemplate.ReportColumnSystemField.DocumentCreationDate:
                                            // Date columns are cast to DateTime, converted with
                                            // ToLocalTime and formatted with
                                            // ReportGenerator.FullDateTimeFormat.
                                            colData.Add(((DateTime)dvf.GetColumn(ReportGenerator.colSystemField_DocumentCreationDate))
                                                .ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
                                        break;
                                        case ReportTemplate.ReportColumnSystemField.DocumentCreator:
                                            colData.Add(dvf.GetColumn(ReportGenerator.colSystemField_DocumentCreator).ToString());
                                            break;
                                        case ReportTemplate.ReportColumnSystemField.DocumentFilename:
                                            colData.Add(dvf.GetColumn(ReportGenerator.colSystemField_DocumentFilename).ToString());
                                            break;
                                        case ReportTemplate.ReportColumnSystemField.DocumentFolder:
                                            colData.Add(dvf.GetColumn(ReportGenerator.colSystemField_DocumentFolder).ToString());
                                            break;
                                        case ReportTemplate.ReportColumnSystemField.DocumentId:
                                            colData.Add(dvf.GetColumn(ReportGenerator.colSystemField_DocumentId).ToString());
                                            break;
                                        case ReportTemplate.ReportColumnSystemField.DocumentModifiedDate:
                                            colData.Add(((DateTime)dvf.GetColumn(ReportGenerator.colSystemField_DocumentModifiedDate))
                                                .ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
                                            break;
                                        case ReportTemplate.ReportColumnSystemField.DocumentPath:
                                            colData.Add(dvf.GetColumn(ReportGenerator.colSystemField_DocumentPath).ToString());
                                            break;
                                        case ReportTemplate.ReportColumnSystemField.DocumentVersion:
                                            colData.Add(dvf.GetColumn(ReportGenerator.colSystemField_DocumentVersion).ToString());
                                            break;
                                        case ReportTemplate.ReportColumnSystemField.PagesCaptured:
                                            colData.Add(dvf.GetColumn(ReportGenerator.colSystemField_PagesCaptured).ToString());
                                            break;
                                        default:
                                            Debug.Assert(false, "Some bug handling ReportTemplate.ReportColumnSystemField in DocumentVersionFileCollection.GenerateReport.");
                                            colData.Add("");
                                            break;
                                    }
                                    break;

                                // An unknown column type writes an empty cell so the record keeps
                                // one cell per column, and it asserts in debug builds.
                                default:
                                    colData.Add("");
                                    Debug.Assert(false, "Some bug handling ReportTemplate.ReportColumnType in DocumentVersionFileCollection.GenerateReport.");
                                    break;
                            }
                        }
                        
                        // write segment header if needed
                        if (reportTemplate.CreateSegmentHeaders.Value && writeSegmentHeaders)
                        {
                            // Segment headers are written only when the template asks for them and
                            // a segment value has changed, and the CSV header is repeated after
                            // each one.
                            reportWriter.WriteSegmentHeader(reportTemplate.ReportSegmentCollectionByReportTemplateId, lastSegmentValues);
                            reportWriter.WriteCSVHeader(headers, false);
                        }
                        reportWriter.WriteCSVRecord(colData);
                    }

                    // load next page...
                    pagingQuery.es.PageNumber++;
                    dvfcReport.Dispose();   // set internal data structures in collection to null to prevent out of memory... http://www.entityspaces.net/portal/ForumsandQA/ForumThreadDetails/tabid/76/forumid/8/threadid/1457/scope/posts/
                    // A new collection replaces the disposed one before the next Load.
                    dvfcReport = new DocumentVersionFileCBCollection();
                }

                // this will close the streams and do some item deletes
                reportWriter.CloseAndFinish();
            }
            catch(Exception ex)
            {
                // Only the original exception's message is carried into the new exception, and
                // reportWriter.CloseAndFinish is not called on this path.
                string errorMessage = String.Format(LocalizedResources.SR_ReportGenerator_Error_CannotCreateReport, reportTemplate.Name, ex.Message);
                LogHelper.Log(errorMessage, System.Diagnostics.TraceEventType.Error, "Workflow");
                throw new Exception(errorMessage);
            }
        }
        #endregion

        #region Constructor and conversion
        /// <summary>
        /// Nothing is set up here; the query is created on first use through Query or
        /// GetDynamicQuery.
        /// </summary>
        public DocumentVersionFileCBCollection()
        {
        }

        /// <summary>
        /// Copies the entities into a new List in enumeration order. The list and the collection
        /// share the entity objects but not their membership, and a null collection throws when
        /// enumerated.
        /// </summary>
        public static implicit operator List<DocumentVersionFileCB>(DocumentVersionFileCBCollection coll)
        {
            List<DocumentVersionFileCB> list = new List<DocumentVersionFileCB>();
            foreach (DocumentVersionFileCB entity in coll)
            {
                list.Add(entity);
            }
            return list;
        }
        #endregion

        #region Housekeeping methods
        /// <summary>
        /// Gives the base class the metadata from DocumentVersionFileCBMetadata.Meta().
        /// </summary>
        protected override IMetadata Meta
        {
            get
            {
                return DocumentVersionFileCBMetadata.Meta();
            }
        }

        /// <summary>
        /// Creates the typed query on first use and runs InitQuery on it once. It shares the query
        /// field with the Query property, so both return the same object until QueryReset or Load
        /// replaces it.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new DocumentVersionFileCBQuery();
                this.InitQuery(this.query);
            }
            return this.query;
        }

        /// <summary>
        /// Wraps one loaded DataRow in a typed entity, while CreateEntity below makes an empty one.
        /// </summary>
        protected override esEntity CreateEntityForCollection(System.Data.DataRow row)
        {
            return new DocumentVersionFileCB(row);
        }

        protected override esEntity CreateEntity()
        {
            return new DocumentVersionFileCB();
        }
        #endregion

        #region Query
        [System.ComponentModel.Browsable(false)]
        public DocumentVersionFileCBQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocumentVersionFileCBQuery();
                    this.InitQuery(this.query);
                }
                return this.query;
            }
        }

        /// <summary>
        /// Drops the stored query, so the next Query or GetDynamicQuery access builds a new one
        /// with no conditions left over.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Adopts a query built by the caller: it is stored, initialized against this collection
        /// and then loaded through the Query property, which now returns it. GenerateReport loads
        /// its paging query this way, on a new collection for each page.
        /// </summary>
        public bool Load(DocumentVersionFileCBQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }
        #endregion

        #region Entity access
        public DocumentVersionFileCB AddNew()
        {
            // AddNewEntity is cast with as, so the result is null if the base returns another
            // type.
            DocumentVersionFileCB entity = base.AddNewEntity() as DocumentVersionFileCB;
            return entity;
        }

        public DocumentVersionFileCB FindByPrimaryKey(Guid documentVersionId)
        {
            return base.FindByPrimaryKey(documentVersionId) as DocumentVersionFileCB;
        }

        /// <summary>
        /// Generic enumeration built on the non-generic enumerator. Items are cast with as, so an
        /// item that is not a DocumentVersionFileCB comes out as null instead of throwing.
        /// </summary>
        IEnumerator<DocumentVersionFileCB> IEnumerable<DocumentVersionFileCB>.GetEnumerator()
        {
            System.Collections.IEnumerable enumer = this;
            System.Collections.IEnumerator iterator = enumer.GetEnumerator();
            while (iterator.MoveNext())
            {
                yield return iterator.Current as DocumentVersionFileCB;
            }
        }
        #endregion

        /// <summary>
        /// Backing field for the lazily built query, shared by Query, GetDynamicQuery, Load and
        /// QueryReset.
        /// </summary>
        private DocumentVersionFileCBQuery query;
	}
}
