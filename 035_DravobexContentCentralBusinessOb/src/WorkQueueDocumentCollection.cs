using System;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

using System.Diagnostics;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections.Specialized;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Typed collection of WorkQueueDocument entities; the XmlType attribute fixes its XML element
	/// name, and the generic IEnumerable implementation lets foreach and LINQ see typed items
	/// instead of plain objects.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("WorkQueueDocumentCollection")]
	public class WorkQueueDocumentCollection : esWorkQueueDocumentCollection, System.Collections.Generic.IEnumerable<WorkQueueDocument>
	{
		public WorkQueueDocumentCollection()
		{
		}
		/// <summary>
		/// Sentinel value for orderColumn: only when orderTable is also this table's source do the
		/// paged loads sort by the computed due time instead of a real column.
		/// </summary>
		public const string OrderByExpiration = "OrderByExpiration";
		/// <summary>
		/// Sentinel for orderColumn that sorts by the assignee's domain user name, or the group
		/// name when no user is joined; LoadByAdminPaged also uses it as the alias of the assignee
		/// column it always selects.
		/// </summary>
		public const string AssigneeName = "AssigneeName";

		/// <summary>
		/// Keeps one row per document: the newest eligible assignment by CreatedUtc, with Id DESC
		/// breaking ties so the choice is deterministic. It reads #DravobexEligibleWorkQueue, so it
		/// only works in the same batch, after BuildEligibleAssignmentsSql has filled that table.
		/// </summary>
		internal const string LatestEligibleAssignmentPredicate =
			" WHERE [t1].[Id] IN (SELECT eligible.Id FROM (SELECT Id, ROW_NUMBER() OVER (PARTITION BY DocumentId ORDER BY CreatedUtc DESC, Id DESC) AS AssignmentRank FROM #DravobexEligibleWorkQueue) eligible WHERE eligible.AssignmentRank = 1)";

		/// <summary>
		/// Backing field shared by Query, GetDynamicQuery and Load(query); it is created on first
		/// use and set back to null by QueryReset, so all three see the same object until then.
		/// </summary>
		private WorkQueueDocumentQuery query;

        #region LoadExpiredByPage

        /// <summary>
        /// Loads the oldest expired rows with no exclusions, using the current UTC time as the
        /// cutoff.
        /// </summary>
        public bool LoadExpiredByPage(int pageSize)
        {
            return LoadExpiredByPage(pageSize, null);
        }

        /// <summary>
        /// Selects rows whose expiry time has passed, numbers them oldest first by CreatedUtc
        /// inside a CTE and returns the first pageSize of them. Rows whose Id is in the list are
        /// left out, so repeated calls can move past rows the caller names instead of using an
        /// offset.
        /// </summary>
        public bool LoadExpiredByPage(int pageSize, List<Guid> whereIdIsNotInThisList)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" WITH [DravobexRowWithStatement] AS (");
            // Numbering by CreatedUtc ascending means the page always holds the rows that have
            // waited longest among those still eligible.
            sql.AppendFormat(" SELECT [{0}].*, ROW_NUMBER() OVER (ORDER BY [WorkQueueDocument].[CreatedUtc]) AS [AdmRow] FROM [{0}]", this.es.Source, WorkQueueDocument.ColumnNames.CreatedUtc);
            // Rows with an empty ExpirationInterval never count as expired and are skipped.
            sql.AppendFormat(" WHERE [{0}].[{1}] != ''", this.es.Source, WorkQueueDocument.ColumnNames.ExpirationInterval);
            sql.AppendFormat("  AND [{0}].[{1}] <=", this.es.Source, WorkQueueDocument.ColumnNames.CreatedUtc);
            // A row is expired once interval times multiplier minutes have passed since
            // CreatedUtc. Example: interval 30 and multiplier 4 give 120 minutes, so a row created
            // at 10:00 qualifies when @processDateTime is 12:00 or later, because 12:00 minus 120
            // minutes is 10:00.
            sql.AppendFormat("   DATEADD(\"mi\", -([{0}].[{1}] * [{0}].[{2}]), @processDateTime)", this.es.Source, WorkQueueDocument.ColumnNames.ExpirationIntervalInMinutes, WorkQueueDocument.ColumnNames.ExpirationMultiplier);

            esParameters parms = new esParameters();
            // The cutoff is read once here, so every row in this call is judged against the same
            // instant.
            parms.Add("processDateTime", DateTime.UtcNow);
            parms.Add("pageSize", pageSize);

            if (whereIdIsNotInThisList != null)
            {
                // Only the first 1000 IDs become exclusions; with 1500 IDs in the list, the last
                // 500 are not excluded and those rows can still come back.
                int idCount = 0;
                foreach (Guid id in whereIdIsNotInThisList)
                {
                    if (idCount >= 1000)
                    {
                        break;
                    }

                    // Each excluded ID gets its own parameter, excludeId0, excludeId1 and so on,
                    // so GUID values are bound rather than written into the SQL text.
                    string paramName = "excludeId" + idCount.ToString();
                    sql.AppendFormat("  AND [{0}].[{1}] <> @{2}", this.es.Source, WorkQueueDocument.ColumnNames.Id, paramName);
                    parms.Add(paramName, id);

                    idCount ++;
                }
            }

            // The page always starts at row 1; exclusions, not an offset, move the caller forward.
            // With pageSize 0 the range 1 to 0 is empty and nothing loads.
            sql.Append(") SELECT * FROM [DravobexRowWithStatement] WHERE [AdmRow] BETWEEN 1 AND @pageSize");

            return this.Load(esQueryType.SQL, sql.ToString(), parms);
        }

        #endregion LoadExpiredByPage

        #region LoadByDocument

        /// <summary>
        /// Load entities for the specified document
        /// </summary>
        public bool LoadByDocument(Guid documentId)
        {
            // Adds an equality filter to this collection's shared Query and loads through it, so
            // the loaded rows replace whatever the collection held.
            this.Query.Where(this.Query.DocumentId.Equal(documentId));
            return this.Query.Load();
        }

        #endregion

		#region LoadByDocumentAndGroup

		public bool LoadByDocumentAndGroup(Guid documentId, Guid groupId)
		{
			// Both conditions must hold: the row must belong to the document and be assigned to
			// that group.
			this.Query.Where(this.Query.And(this.Query.DocumentId.Equal(documentId), this.Query.GroupId.Equal(groupId)));

			return this.Query.Load();
		}

		#endregion

		#region LoadAllByDocumentAndUser

		/// <summary>
		/// Loads the document's rows that the user, or anyone they substitute for, owns directly,
		/// or reaches through group membership when none of those users has a completion recorded.
		/// Only the document's version with the highest major number and minor number 0 is joined.
		/// </summary>
		public bool LoadAllByDocumentAndUser(Guid documentId, Guid userId)
		{
			// The user's own ID plus the IDs of users they stand in for; every IN list in the
			// statement is built from this array.
			Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);

			DocumentVersion docVer = new DocumentVersion();
			Document doc = new Document();
			DocType dt = new DocType();
			DocTypePermission dp = new DocTypePermission();
			GroupMembership grpMbr = new GroupMembership();
			WorkQueueDocumentCompletion wqdc = new WorkQueueDocumentCompletion();

			// The IN-list placeholder names are generated once and reused in three places;
			// AddUserIdInClauseParamValues below binds values for the same array, so both must be
			// fed the same userIds.
			string userIdListParamNames = Common.GetUserIdInClauseParams(userIds);

			StringBuilder sql = new StringBuilder();
			sql.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
			// DocumentVersion is aliased t1 so the correlated MAX subquery can tell the outer
			// version row from its own t2 rows.
			sql.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", docVer.es.Source, this.es.Source, WorkQueueDocument.ColumnNames.DocumentId, DocumentVersion.ColumnNames.DocumentId);
			sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", doc.es.Source, this.es.Source, WorkQueueDocument.ColumnNames.DocumentId, Document.ColumnNames.Id);
			sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", grpMbr.es.Source, this.es.Source, WorkQueueDocument.ColumnNames.GroupId, GroupMembership.ColumnNames.GroupId);
			sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]", dp.es.Source, doc.es.Source, Document.ColumnNames.DocTypeId, DocTypePermission.ColumnNames.DocTypeId, grpMbr.es.Source, GroupMembership.ColumnNames.GroupId, GroupMembership.ColumnNames.GroupId);
			// Completion rows are joined only for the listed users, so a NULL completion UserId
			// means none of them has completed this work queue row.
			sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] IN ({5})", wqdc.es.Source, this.es.Source, WorkQueueDocument.ColumnNames.Id, WorkQueueDocumentCompletion.ColumnNames.WorkQueueDocumentId, WorkQueueDocumentCompletion.ColumnNames.UserId, userIdListParamNames);
			sql.AppendFormat(" WHERE [{0}].[{1}] = @documentId", this.es.Source, WorkQueueDocument.ColumnNames.DocumentId);
			// Keeps a version row only when its major number is the highest for the document and
			// its minor number is 0; the VersionMinor test refers to t1, so it filters the outer
			// row, not the subquery.
			sql.AppendFormat("  AND [t1].[{0}] = (", DocumentVersion.ColumnNames.VersionMajor);
			sql.AppendFormat("   SELECT MAX([t2].[{0}])", DocumentVersion.ColumnNames.VersionMajor);
			sql.AppendFormat("   FROM [{0}] AS [t2]", docVer.es.Source);
			sql.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", DocumentVersion.ColumnNames.DocumentId);
			sql.AppendFormat("    AND [t1].[{0}] = 0)", DocumentVersion.ColumnNames.VersionMinor);
			// A row qualifies when it is assigned directly to one of the listed users, or when one
			// of them belongs to the assigned group and no completion by the listed users was
			// joined.
			sql.AppendFormat("  AND ([{0}].[{1}] IN ({2})", this.es.Source, WorkQueueDocument.ColumnNames.UserId, userIdListParamNames);
			sql.AppendFormat("   OR ([{0}].[{1}] IN ({4}) AND [{2}].[{3}] IS NULL))", grpMbr.es.Source, GroupMembership.ColumnNames.UserId, wqdc.es.Source, WorkQueueDocumentCompletion.ColumnNames.UserId, userIdListParamNames);

			esParameters parms = new esParameters();

			Common.AddUserIdInClauseParamValues(parms, userIds);
			parms.Add("userId", userId);
			parms.Add("documentId", documentId);

			return this.Load(esQueryType.SQL, sql.ToString(), parms);
		}

		#endregion


		#region WorkQueueDocument counting

		/// <summary>
		/// Counts every row for the document regardless of user, group or completion; CountAll
		/// turns the query into COUNT(*), and the int cast expects ExecuteScalar to return that
		/// count as an int.
		/// </summary>
		public static int GetCountByDocument(Guid documentId)
		{
			// The bracketed string passed here is the alias the query uses for this table.
			WorkQueueDocumentQuery query = new WorkQueueDocumentQuery("[wqd]");

			query.Where(query.DocumentId == documentId);
			query.es.CountAll = true;

			return (int)query.ExecuteScalar();
		}

		#endregion

        #region Read query helpers

        /// <summary>
        /// Same lookup with no command timeout and no cancellation; batchSize defaults to 1000.
        /// </summary>
        public static HashSet<Guid> GetDocumentIdsWithRows(
            IEnumerable<Guid> documentIds,
            int batchSize = 1000)
        {
            return GetDocumentIdsWithRows(documentIds, batchSize, null, default(System.Threading.CancellationToken));
        }

        /// <summary>
        /// Returns the subset of the given document IDs that have at least one work queue row,
        /// querying in batches of batchSize IDs. The result is empty, never null, when the input is
        /// null or empty.
        /// </summary>
        public static HashSet<Guid> GetDocumentIdsWithRows(
            IEnumerable<Guid> documentIds,
            int batchSize,
            int? timeoutSeconds,
            System.Threading.CancellationToken cancellationToken)
        {
            // Each ID in a batch becomes one parameter, and 2000 stays below SQL Server's limit of
            // 2100 parameters per request; 0 or negative sizes would also make the loop below
            // never advance.
            if (batchSize < 1 || batchSize > 2000)
                throw new ArgumentOutOfRangeException("batchSize");
            // Cancellation is checked once before any work; after this the token is only handed to
            // the database call on the timeout path.
            cancellationToken.ThrowIfCancellationRequested();

            HashSet<Guid> result = new HashSet<Guid>();
            if (documentIds == null)
                return result;

            // Duplicates are removed first so no ID is sent twice. Example: 2500 distinct IDs with
            // batchSize 1000 run three queries, at offsets 0, 1000 and 2000, carrying 1000, 1000
            // and 500 parameters.
            List<Guid> ids = documentIds.Distinct().ToList();
            if (ids.Count == 0)
                return result;

            for (int offset = 0; offset < ids.Count; offset += batchSize)
            {
                List<Guid> batch = ids.Skip(offset).Take(batchSize).ToList();
                // A fresh collection per batch keeps earlier batches' rows out of this batch's
                // results.
                var query = new WorkQueueDocumentCollection();
                StringBuilder sql = new StringBuilder();
                sql.AppendFormat(
                    "SELECT DISTINCT [{0}] FROM [{1}] WHERE [{0}] IN (",
                    WorkQueueDocument.ColumnNames.DocumentId,
                    query.es.Source);
                esParameters ps = new esParameters();
                for (int i = 0; i < batch.Count; i++)
                {
                    if (i > 0)
                        sql.Append(",");

                    // Placeholders restart at @p0 in every batch because each batch is sent as its
                    // own command.
                    sql.AppendFormat("@p{0}", i);
                    ps.Add("p" + i, batch[i]);
                }

                sql.Append(")");
                // With a timeout the SQL runs through BoundedSqlQuery with the token, and its
                // result is handed to OnQueryLoaded to fill the collection; without one the
                // collection's normal Load runs it.
                if (timeoutSeconds.HasValue)
                    query.OnQueryLoaded(BoundedSqlQuery.Load(
                        sql.ToString(),
                        ps,
                        timeoutSeconds.Value,
                        cancellationToken));
                else
                    query.Load(esQueryType.SQL, sql.ToString(), ps);
                if (query.Count > 0)
                {
                    foreach (WorkQueueDocument wqd in query)
                    {
                        // Rows with a NULL DocumentId are skipped; the HashSet absorbs any ID seen
                        // in more than one row.
                        if (wqd.DocumentId.HasValue)
                            result.Add(wqd.DocumentId.Value);
                    }
                }
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Returns the opening statements of a batch that fills #DravobexEligibleWorkQueue with the
        /// Id, DocumentId and CreatedUtc of every assignment the listed users can act on.
        /// LatestEligibleAssignmentPredicate and the closing DROP TABLE must follow in the same
        /// command, since the temp table lives only in that session.
        /// </summary>
        internal static string BuildEligibleAssignmentsSql(
            string userIdParameters,
            bool documentScoped = false)
        {
            // When documentScoped is true both halves of the UNION are restricted to @documentId,
            // so the caller must then bind a documentId parameter.
            string docClause = documentScoped
                ? " AND w.DocumentId = @documentId"
                : string.Empty;

            // The first half takes rows assigned directly to a listed user; the second takes group
            // rows where a listed user is a member and that same member has no completion row.
            // UNION drops rows that qualify both ways. SET NOCOUNT ON keeps row-count messages of
            // these setup statements out of the result stream, and the clustered index follows the
            // DocumentId, CreatedUtc DESC, Id DESC order that the ranking partitions and sorts by.
            return
                "SET NOCOUNT ON; " +
                "SELECT w.Id, w.DocumentId, w.CreatedUtc INTO #DravobexEligibleWorkQueue FROM [WorkQueueDocument] w " +
                "WHERE w.UserId IN (" + userIdParameters + ")" + docClause + " " +
                "UNION " +
                "SELECT w.Id, w.DocumentId, w.CreatedUtc FROM [WorkQueueDocument] w " +
                "INNER JOIN [GroupMembership] gm ON gm.GroupId = w.GroupId " +
                "AND gm.UserId IN (" + userIdParameters + ") " +
                "WHERE NOT EXISTS (SELECT 1 FROM [WorkQueueDocumentCompletion] c " +
                "WHERE c.WorkQueueDocumentId = w.Id AND c.UserId = gm.UserId)" + docClause + "; " +
                "CREATE CLUSTERED INDEX IX_DravobexEligibleWorkQueue ON #DravobexEligibleWorkQueue(DocumentId, CreatedUtc DESC, Id DESC); ";
        }

		/// <summary>
		/// Doubles every closing bracket so a name can sit inside [ ] without ending it early; for
		/// example a]b becomes a]]b. Null comes back as null.
		/// </summary>
		private static string EscapeSqlIdentifier(string identifier)
		{
			return identifier == null ? identifier : identifier.Replace("]", "]]");
		}

		#region WorkQueueDocument loading

		/// <summary>
		/// Loads one page of the user's work queue: the newest eligible assignment per document,
		/// limited to the latest major version, optional catalog, doc type or document filters,
		/// field-value access limits and grid column filters. Rows are numbered with ROW_NUMBER
		/// over the chosen sort value and only rows rowFirst to rowLast are returned.
		/// fieldsToReturn narrows the selected columns; with none, all columns of this table come
		/// back.
		/// </summary>
		public bool LoadByUserPaged(Guid userId, Guid? catalogId, Guid? docTypeId, Guid? documentId, int pageNumber, int pageSize, DocTypeFieldDataType orderDataType, string orderTable, string orderColumn, string orderCustom, bool orderDescending, Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems, params esQueryItem[] fieldsToReturn)
		{
			// The user's own ID plus those of users they substitute for; these feed the
			// eligibility temp table through the IN-list parameters.
			Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);

			DocumentVersion docVer = new DocumentVersion();
			DocumentVersionFile docVerFile = new DocumentVersionFile();
			Document doc = new Document();
			User user = new User();
			Group grp = new Group();
			DocType dt = new DocType();
			Catalog cat = new Catalog();
			DocTypePermission dp = new DocTypePermission();
			GroupMembership grpMbr = new GroupMembership();
			WorkQueueDocumentCompletion wqdc = new WorkQueueDocumentCompletion();
			DocTypeField dtf = new DocTypeField();
			DocumentField docFld = new DocumentField();
			ApprovalProcessStatus stat = new ApprovalProcessStatus();
			DocumentPacketCompletion dpc = new DocumentPacketCompletion();

			// Pages are 1-based. Example: pageNumber 3 with pageSize 25 gives rowFirst 51 and
			// rowLast 75; pageNumber 1 gives rows 1 to 25.
			int rowFirst = ( ( pageNumber - 1 ) * pageSize ) + 1;
			int rowLast = ( pageNumber * pageSize );

			string userIdListParamNames = Common.GetUserIdInClauseParams(userIds);

			// Only one sort mode is used: the chain below checks doc type field, packet
			// completion, approval status, assignee and expiration in that order, and anything
			// else sorts by orderTable and orderColumn directly.
			bool orderByDocTypeField = ( orderTable == dtf.es.Source && orderColumn == DocTypeField.ColumnNames.Name );
			bool orderByExpiration = ( orderTable == this.es.Source && orderColumn == OrderByExpiration );
			bool orderByApprovalProcessStatus = ( orderColumn == "OrderByApprovalProcessStatus" );
			bool orderByAssigneeName = ( orderColumn == AssigneeName );
			bool orderByPacketCompletion = ( orderColumn == "OrderByPacketCompletion" );

			string sortDirection = "ASC";
			if ( orderDescending )
			{
				sortDirection = "DESC";
			}

			// Real table names are mapped to the aliases of the inner query, where this table is
			// t1 and DocumentVersion is t3; other table names are used as they come.
			if ( orderTable == this.es.Source )
			{
				orderTable = "t1";
			}
			else if ( orderTable == docVer.es.Source )
			{
				orderTable = "t3";
			}

			esParameters parms = new esParameters();

			string catalogClause = "";
			string docTypeClause = "";
			// The catalog filter takes precedence: when both IDs are set, only the catalog clause
			// is built. Guid.Empty counts the same as no value.
			if ( catalogId.HasValue && catalogId.Value != Guid.Empty )
			{
				catalogClause = String.Format(" AND [{0}].[{1}] = @catalogId", dt.es.Source, DocType.ColumnNames.CatalogId);
			}
			else if ( docTypeId.HasValue && docTypeId.Value != Guid.Empty )
			{
				docTypeClause = String.Format(" AND [{0}].[{1}] = @docTypeId", doc.es.Source, Document.ColumnNames.DocTypeId);
			}

			StringBuilder sqlQueryItems = new StringBuilder();
			// Requested columns are qualified with this table's source name, which resolves
			// because the inner query is aliased with that same name when the CTE closes; the
			// trailing comma left by the loop is then cut off.
			if ( fieldsToReturn != null && fieldsToReturn.Length > 0 )
			{
				foreach ( esQueryItem fieldItem in fieldsToReturn )
				{
					sqlQueryItems.AppendFormat(" [{0}].[{1}],", this.es.Source, fieldItem.ToString());
				}

				sqlQueryItems.Length = sqlQueryItems.Length - 1;
			}
			else
			{
				sqlQueryItems.AppendFormat(" [{0}].*", this.es.Source);
			}

			// The batch starts with the statements that fill #DravobexEligibleWorkQueue; the CTE
			// after them reads that table through LatestEligibleAssignmentPredicate, so both parts
			// must stay in this one command.
			StringBuilder sql = new StringBuilder(BuildEligibleAssignmentsSql(userIdListParamNames, documentId.HasValue));
			sql.Append("WITH [DravobexRowWithStatement] AS (");
			// Approval status and packet completion sorts have a second key, so ties on
			// AdmOrderByColumn are broken by AdmOrderByColumn2 in the same direction.
			if ( orderByApprovalProcessStatus || orderByPacketCompletion )
			{
				sql.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}, [AdmOrderByColumn2] {1}) AS [AdmRow]", sqlQueryItems.ToString(), sortDirection);
			}
			else
			{
				sql.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}) AS [AdmRow]", sqlQueryItems.ToString(), sortDirection);
			}
			// DISTINCT over the t1 columns plus the sort value collapses rows that the joins
			// repeat with identical values.
			sql.Append(" FROM (SELECT DISTINCT [t1].*,");
			if ( orderByDocTypeField )
			{
				// Sorting by a document type field picks the value column for its data type:
				// numeric and date use their typed columns, and text or any other type sorts by
				// the text and memo values joined together.
				switch (orderDataType)
				{
					case DocTypeFieldDataType.Numeric:
						sql.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", docFld.es.Source, DocumentField.ColumnNames.IndexFieldNumeric);
						break;

					case DocTypeFieldDataType.Date:
						sql.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", docFld.es.Source, DocumentField.ColumnNames.IndexFieldDate);
						break;

					case DocTypeFieldDataType.Text:
					default:
						sql.AppendFormat(" [{0}].[{1}]+[{0}].[{2}] AS [AdmOrderByColumn]", docFld.es.Source, DocumentField.ColumnNames.IndexFieldText, DocumentField.ColumnNames.MemoFieldText);
						break;
				}
			}
			else if ( orderByPacketCompletion )
			{
				sql.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]", dpc.es.Source, DocumentPacketCompletion.ColumnNames.CompletionType, docVerFile.es.Source, DocumentVersionFile.ColumnNames.BaseName);
			}
			else if ( orderByApprovalProcessStatus )
			{
				sql.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]", dt.es.Source, DocType.ColumnNames.Name, stat.es.Source, ApprovalProcessStatus.ColumnNames.StatusType);
			}
			else if ( orderByAssigneeName )
			{
				// Sorts by the assigned user's domain user name when a user is joined, else by the
				// group name, else NULL.
				sql.AppendFormat(" (CASE WHEN [{0}].[{1}] IS NOT NULL THEN [{0}].[{1}] WHEN [{2}].[{3}] IS NOT NULL THEN [{2}].[{3}] END) AS [AdmOrderByColumn]", user.es.Source, User.ColumnNames.DomainUserName, grp.es.Source, Group.ColumnNames.Name);
			}
			else if ( orderByExpiration )
			{
				// The sort key is the due time, CreatedUtc plus multiplier times interval minutes.
				// Example: created 08:00 with multiplier 24 and interval 60 gives 1440 minutes, so
				// the key is 08:00 the next day.
				sql.AppendFormat(" DATEADD(\"mi\", ([t1].[{0}] * [t1].[{1}]), [t1].[{2}]) AS [AdmOrderByColumn], [t1].[{2}] AS [AdmOrderByColumn2]", WorkQueueDocument.ColumnNames.ExpirationMultiplier, WorkQueueDocument.ColumnNames.ExpirationIntervalInMinutes, WorkQueueDocument.ColumnNames.CreatedUtc);
			}
			else
			{
				// Any other sort uses the caller's table and column as bracketed identifiers,
				// escaped so a closing bracket in either name cannot end the identifier.
				sql.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", EscapeSqlIdentifier(orderTable), EscapeSqlIdentifier(orderColumn));
			}
			sql.AppendFormat(" FROM [{0}] AS [t1]", this.es.Source);


			StringBuilder sqlJoins = new StringBuilder();
			// t3 is the version row that the latest-major-version filter below narrows;
			// DocumentVersionFile is outer-joined so a version without a file row still appears.
			sqlJoins.AppendFormat(" INNER JOIN [{0}] AS [t3] ON [t1].[{1}] = [t3].[{2}]", docVer.es.Source, WorkQueueDocument.ColumnNames.DocumentId, DocumentVersion.ColumnNames.DocumentId);
			sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [t3].[{1}] = [{2}].[{3}]", docVerFile.es.Source, DocumentVersion.ColumnNames.Id, docVerFile.es.Source, DocumentVersionFile.ColumnNames.DocumentVersionId);
			// Document, DocType and Catalog are inner joins, so a row whose document, type or
			// catalog cannot be found is dropped.
			sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", doc.es.Source, WorkQueueDocument.ColumnNames.DocumentId, Document.ColumnNames.Id);
			sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", dt.es.Source, doc.es.Source, Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
			sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", cat.es.Source, dt.es.Source, DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);

			if ( orderByApprovalProcessStatus )
			{
				// Only status rows for the approval process given by @approvalProcessId are
				// joined, and that value is parsed from orderCustom further down.
				sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId", stat.es.Source, doc.es.Source, Document.ColumnNames.Id, ApprovalProcessStatus.ColumnNames.DocumentId, ApprovalProcessStatus.ColumnNames.ApprovalProcessId);
			}
			else if ( orderByPacketCompletion )
			{
				// Only relevant for packet grid
				sqlJoins.Append(PacketCompletion.GetPacketCompletionJoin(parms, orderCustom));
			}

			// User and Group are both outer-joined so a row assigned to either one keeps its
			// assignee name for the assignee sort.
			sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", user.es.Source, WorkQueueDocument.ColumnNames.UserId, User.ColumnNames.Id);
			sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", grp.es.Source, WorkQueueDocument.ColumnNames.GroupId, Group.ColumnNames.Id);

			if ( orderByDocTypeField  )
			{
				// The DocTypeField join is narrowed to one field by @docTypeFieldName in the WHERE
				// clause; DocumentField is outer-joined so documents with no value for that field
				// stay, sorting on NULL.
				sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtf.es.Source, dt.es.Source, DocType.ColumnNames.Id, dtf.es.Source, DocTypeField.ColumnNames.DocTypeId);
				sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = [{7}].[{8}]", docFld.es.Source, dtf.es.Source, DocTypeField.ColumnNames.Id, docFld.es.Source, DocumentField.ColumnNames.DocTypeFieldId, doc.es.Source, Document.ColumnNames.Id, docFld.es.Source, DocumentField.ColumnNames.DocumentId);
			}

			// The access-limiting helper returns extra join text and may add its own parameters,
			// which is why parms is passed by reference.
			sqlJoins.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess, accessLimitingFieldValues, GridColumn.TypeOfGrid.WorkQueue, ref parms, "t1"));

			StringBuilder sqlWhere = new StringBuilder();
			// The eligibility predicate comes first because it opens the WHERE clause; every later
			// condition is appended with AND.
			sqlWhere.Append(LatestEligibleAssignmentPredicate);
			// Keeps only a version row whose major number is the highest for the document and
			// whose own minor number is 0.
			sqlWhere.AppendFormat("  AND [t3].[{0}] = (", DocumentVersion.ColumnNames.VersionMajor);
			sqlWhere.AppendFormat("   SELECT MAX([t4].[{0}])", DocumentVersion.ColumnNames.VersionMajor);
			sqlWhere.AppendFormat("   FROM [{0}] AS [t4]", docVer.es.Source);
			sqlWhere.AppendFormat("   WHERE [t3].[{0}] = [t4].[{0}]", DocumentVersion.ColumnNames.DocumentId);
			sqlWhere.AppendFormat("    AND [t3].[{0}] = 0)", DocumentVersion.ColumnNames.VersionMinor);

			if (documentId.HasValue)
			{
				// When given, this repeats the document filter already applied while filling the
				// temp table.
				sqlWhere.AppendFormat("  AND [t1].[{0}] = @documentId", WorkQueueDocument.ColumnNames.DocumentId);
			}

			if ( orderByDocTypeField  )
			{
				sqlWhere.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldName", dtf.es.Source, DocTypeField.ColumnNames.Name);
			}

			DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess, accessLimitingFieldValues, ref parms, ref sqlWhere);
			// CreateFilterClauses can add joins, conditions and parameters, so it must run before
			// sqlJoins and sqlWhere are copied into sql.
			GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.WorkQueue, columnFilters, false, ref sqlJoins, ref sqlWhere, ref parms, columnInfoItems);

			// At most one of these two is non-empty, since the catalog test above wins over the
			// doc type test.
			sqlWhere.Append(catalogClause);
			sqlWhere.Append(docTypeClause);

			sql.Append(sqlJoins);
			sql.Append(sqlWhere);

			// Closes the inner query under this table's source name, which is what the qualified
			// column list refers to, and then closes the CTE.
			sql.AppendFormat(") AS [{0}])", this.es.Source);

			sql.Append("SELECT * FROM [DravobexRowWithStatement]");
			// Returns only the rows whose number falls inside the requested page, inclusive at
			// both ends.
			sql.Append("WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");

			// Binds the user ID values under the same placeholder names that were written into the
			// temp table statements.
			Common.AddUserIdInClauseParamValues(parms, userIds);
			if (documentId.HasValue)
			{
				parms.Add("documentId", documentId.Value);
			}
			if ( catalogId.HasValue && catalogId.Value != Guid.Empty )
			{
				parms.Add("catalogId", catalogId.Value);
			}
			if ( docTypeId.HasValue && docTypeId.Value != Guid.Empty )
			{
				parms.Add("docTypeId", docTypeId.Value);
			}
			parms.Add("rowFirst", rowFirst);
			parms.Add("rowLast", rowLast);
			if ( orderByApprovalProcessStatus )
			{
				// When sorting by approval status, orderCustom must hold a GUID string; new Guid
				// throws FormatException otherwise.
				parms.Add("approvalProcessId", new Guid(orderCustom));
			}
			if ( orderByDocTypeField  )
			{
				// When sorting by a document type field, orderCustom carries the field name that
				// picks which field's value to sort by.
				parms.Add("docTypeFieldName", orderCustom);
			}

			// Dropping the temp table at the end of the batch lets a later call on the same
			// session create it again with SELECT INTO, which fails if the table already exists.
			sql.Append("; DROP TABLE #DravobexEligibleWorkQueue;");

			return this.Load(esQueryType.SQL, sql.ToString(), parms);
		}

		/// <summary>
		/// Runs the count through SqlDeadlockRetry under the given operation name and Workflow log
		/// category; the core rebuilds all SQL and parameters on each call, so a retry starts from
		/// scratch.
		/// </summary>
		public static int GetCountByUser(Guid userId, Guid? catalogId, Guid? docTypeId, Guid? documentId, Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
		{
			return SqlDeadlockRetry.Execute(
				() => GetCountByUserCore(userId, catalogId, docTypeId, documentId, globalFieldIdToLimitAccess, accessLimitingFieldValues, columnFilters, columnInfoItems),
				"WorkQueueDocumentCollection.GetCountByUser",
				LogCategories.Workflow);
		}

		/// <summary>
		/// Counts the user's eligible rows with the same eligibility predicate,
		/// latest-major-version filter, document, access-limiting, column, catalog and doc type
		/// filters as LoadByUserPaged, but without DISTINCT and without the joins that only serve
		/// sorting.
		/// </summary>
		private static int GetCountByUserCore(Guid userId, Guid? catalogId, Guid? docTypeId, Guid? documentId, Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
		{
			Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);

			WorkQueueDocumentCollection wqdc = new WorkQueueDocumentCollection();
			DocumentVersion docVer = new DocumentVersion();
			DocumentVersionFile docVerFile = new DocumentVersionFile();
			Document doc = new Document();

			DocTypePermission dp = new DocTypePermission();
			GroupMembership grpMbr = new GroupMembership();
			WorkQueueDocumentCompletion wqdc2 = new WorkQueueDocumentCompletion();
			Catalog cat = new Catalog();
			DocType dt = new DocType();

			string userIdListParamNames = Common.GetUserIdInClauseParams(userIds);

			string catalogClause = "";
			string docTypeClause = "";
			if ( catalogId.HasValue && catalogId.Value != Guid.Empty )
			{
				catalogClause = String.Format(" AND [{0}].[{1}] = @catalogId", dt.es.Source, DocType.ColumnNames.CatalogId);
			}
			else if ( docTypeId.HasValue && docTypeId.Value != Guid.Empty )
			{
				docTypeClause = String.Format(" AND [{0}].[{1}] = @docTypeId", doc.es.Source, Document.ColumnNames.DocTypeId);
			}

			// The count batch also starts by filling #DravobexEligibleWorkQueue, which
			// LatestEligibleAssignmentPredicate then reads.
			StringBuilder sql = new StringBuilder(BuildEligibleAssignmentsSql(userIdListParamNames, documentId.HasValue));
			sql.AppendFormat("SELECT COUNT(*) FROM [{0}] AS [t1]", wqdc.es.Source);

			StringBuilder sqlJoins = new StringBuilder();
			sqlJoins.AppendFormat(" INNER JOIN [{0}] AS [t3] ON [t1].[{1}] = [t3].[{2}]", docVer.es.Source, WorkQueueDocument.ColumnNames.DocumentId, DocumentVersion.ColumnNames.DocumentId);
			sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [t3].[{1}] = [{2}].[{3}]", docVerFile.es.Source, DocumentVersion.ColumnNames.Id, docVerFile.es.Source, DocumentVersionFile.ColumnNames.DocumentVersionId);
			sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", doc.es.Source, WorkQueueDocument.ColumnNames.DocumentId, Document.ColumnNames.Id);
			sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", dt.es.Source, doc.es.Source, Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
			sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", cat.es.Source, dt.es.Source, DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);

			esParameters parms = new esParameters();
			sqlJoins.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess, accessLimitingFieldValues, GridColumn.TypeOfGrid.WorkQueue, ref parms, "t1"));

			StringBuilder sqlWhere = new StringBuilder();
			sqlWhere.Append(LatestEligibleAssignmentPredicate);
			sqlWhere.AppendFormat("  AND [t3].[{0}] = (", DocumentVersion.ColumnNames.VersionMajor);
			sqlWhere.AppendFormat("   SELECT MAX([t4].[{0}])", DocumentVersion.ColumnNames.VersionMajor);
			sqlWhere.AppendFormat("   FROM [{0}] AS [t4]", docVer.es.Source);
			sqlWhere.AppendFormat("   WHERE [t3].[{0}] = [t4].[{0}]", DocumentVersion.ColumnNames.DocumentId);
			sqlWhere.AppendFormat("    AND [t3].[{0}] = 0)", DocumentVersion.ColumnNames.VersionMinor);

			if (documentId.HasValue)
			{
				sqlWhere.AppendFormat("  AND [t1].[{0}] = @documentId", WorkQueueDocument.ColumnNames.DocumentId);
			}

			DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess, accessLimitingFieldValues, ref parms, ref sqlWhere);
			GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.WorkQueue, columnFilters, false, ref sqlJoins, ref sqlWhere, ref parms, columnInfoItems);

			// These two are appended in the opposite order from LoadByUserPaged, which makes no
			// difference since at most one is non-empty.
			sqlWhere.Append(docTypeClause);
			sqlWhere.Append(catalogClause);

			sql.Append(sqlJoins);
			sql.Append(sqlWhere);

			Common.AddUserIdInClauseParamValues(parms, userIds);
			if (documentId.HasValue)
			{
				parms.Add("documentId", documentId.Value);
			}
			if ( catalogId.HasValue && catalogId.Value != Guid.Empty )
			{
				parms.Add("catalogId", catalogId.Value);
			}
			if ( docTypeId.HasValue && docTypeId.Value != Guid.Empty )
			{
				parms.Add("docTypeId", docTypeId.Value);
			}

			sql.Append("; DROP TABLE #DravobexEligibleWorkQueue;");
			// SELECT INTO and CREATE INDEX return no result set, so the first value ExecuteScalar
			// reads is the COUNT(*).
			return (int) wqdc.ExecuteScalar(esQueryType.SQL, sql.ToString(), parms);
		}

		/// <summary>
		/// Returns true when the document has a work queue row the user or their substitutes can
		/// act on, directly or through a group member with no completion recorded.
		/// </summary>
		public static bool WorkQueueDocumentExistsForUser(Guid documentId, Guid userId)
		{
			WorkQueueDocumentCollection wqdc = new WorkQueueDocumentCollection();

			Document doc = new Document();
			DocTypePermission dp = new DocTypePermission();
			GroupMembership grpMbr = new GroupMembership();
			WorkQueueDocumentCompletion wqdc2 = new WorkQueueDocumentCompletion();

			Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
			string userIdListParamNames = Common.GetUserIdInClauseParams(userIds);

			StringBuilder sql = new StringBuilder();
			sql.AppendFormat("SELECT COUNT(*) FROM [{0}] AS [t1]", wqdc.es.Source);
			// The outer row counts only when its Id equals the newest qualifying row for the same
			// document picked by the correlated TOP 1 subquery.
			sql.AppendFormat(" WHERE [t1].[{0}] = (", WorkQueueDocument.ColumnNames.Id);
			sql.AppendFormat("   SELECT TOP 1 [t2].[{0}]", WorkQueueDocument.ColumnNames.Id);
			sql.AppendFormat("   FROM [{0}] AS [t2]", wqdc.es.Source);
			sql.AppendFormat("   INNER JOIN [{0}] AS [Document2] ON [t1].[{1}] = [Document2].[{2}]", doc.es.Source, WorkQueueDocument.ColumnNames.DocumentId, Document.ColumnNames.Id);
			sql.AppendFormat("   LEFT OUTER JOIN [{0}] ON [t2].[{1}] = [{0}].[{2}]", grpMbr.es.Source, WorkQueueDocument.ColumnNames.GroupId, GroupMembership.ColumnNames.GroupId);
			// Completions are matched to the same member that made the group row qualify, not to
			// any listed user.
			sql.AppendFormat("   LEFT OUTER JOIN [{0}] ON [t2].[{1}] = [{0}].[{2}] AND [{0}].[{3}] = [{4}].[{5}]", wqdc2.es.Source, WorkQueueDocument.ColumnNames.Id, WorkQueueDocumentCompletion.ColumnNames.WorkQueueDocumentId, WorkQueueDocumentCompletion.ColumnNames.UserId, grpMbr.es.Source, GroupMembership.ColumnNames.UserId);
			sql.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", WorkQueueDocument.ColumnNames.DocumentId);
			sql.AppendFormat("    AND ([t2].[{0}] IN ({1})", WorkQueueDocument.ColumnNames.UserId, userIdListParamNames);
			sql.AppendFormat("     OR ([{0}].[{1}] IN ({4}) AND [{2}].[{3}] IS NULL))", grpMbr.es.Source, GroupMembership.ColumnNames.UserId, wqdc2.es.Source, WorkQueueDocumentCompletion.ColumnNames.UserId, userIdListParamNames);
			// Newest first by CreatedUtc, so TOP 1 yields the most recent qualifying assignment.
			sql.AppendFormat("   ORDER BY [t2].[{0}] DESC)", WorkQueueDocument.ColumnNames.CreatedUtc);
			sql.AppendFormat("  AND [t1].[{0}] = @documentId", WorkQueueDocument.ColumnNames.DocumentId);

			esParameters parms = new esParameters();
			parms.Add("documentId", documentId);
			Common.AddUserIdInClauseParamValues(parms, userIds);

			// Any positive count means a qualifying row exists.
			return ( (int)wqdc.ExecuteScalar(esQueryType.SQL, sql.ToString(), parms) > 0 );
		}

		/// <summary>
		/// Loads one page of work queue rows for an administrator view: no eligibility temp table,
		/// so rows assigned to anyone are included, limited to the latest major version, optional
		/// catalog or doc type, grid filters and, for non-administrators, doc type permissions.
		/// Sorting and paging work as in LoadByUserPaged, and an AssigneeName column is always
		/// added.
		/// </summary>
		public bool LoadByAdminPaged(Guid userId, Guid? catalogId, Guid? docTypeId, int pageNumber, int pageSize, DocTypeFieldDataType orderDataType, string orderTable, string orderColumn, string orderCustom, bool orderDescending, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems, params esQueryItem[] fieldsToReturn)
		{
			DocumentVersion docVer = new DocumentVersion();
			DocumentVersionFile docVerFile = new DocumentVersionFile();
			User user = new User();
				// The user entity is loaded because the substitute lookup and the administrator
				// test below work on User objects rather than IDs.
				user.LoadByPrimaryKey(userId);
			Group grp = new Group();
			Document doc = new Document();
			DocType dt = new DocType();
			Catalog cat = new Catalog();
			DocTypePermission dp = new DocTypePermission();
			GroupMembership grpMbr = new GroupMembership();
			WorkQueueDocumentCompletion wqdc = new WorkQueueDocumentCompletion();
			DocTypeField dtf = new DocTypeField();
			DocumentField docFld = new DocumentField();
			ApprovalProcessStatus stat = new ApprovalProcessStatus();
			DocumentPacketCompletion dpc = new DocumentPacketCompletion();

			// The user plus the users they substitute for; their IDs fill the permission IN lists.
			User[] users = UserSubstitute.GetUsersForWhichUserIsSubstitute(user);
			string userIdListParamNames = Common.GetUserIdInClauseParams(users);

			// Same 1-based paging as LoadByUserPaged: pageNumber 2 with pageSize 50 gives rows 51
			// to 100.
			int rowFirst = ( ( pageNumber - 1 ) * pageSize ) + 1;
			int rowLast = ( pageNumber * pageSize );

			bool orderByDocTypeField = ( orderTable == dtf.es.Source && orderColumn == DocTypeField.ColumnNames.Name );
			bool orderByExpiration = ( orderTable == this.es.Source && orderColumn == OrderByExpiration );
			bool orderByApprovalProcessStatus = ( orderColumn == "OrderByApprovalProcessStatus" );
			bool orderByAssigneeName = ( orderColumn == AssigneeName );
			bool orderByPacketCompletion = ( orderColumn == "OrderByPacketCompletion" );

			string sortDirection = "ASC";
			if ( orderDescending )
			{
				sortDirection = "DESC";
			}

			if ( orderTable == this.es.Source )
			{
				orderTable = "t1";
			}
			else if ( orderTable == docVer.es.Source )
			{
				orderTable = "t3";
			}

			esParameters parms = new esParameters();

			string catalogClause = "";
			string docTypeClause = "";
			if ( catalogId.HasValue && catalogId.Value != Guid.Empty )
			{
				catalogClause = String.Format(" AND [{0}].[{1}] = @catalogId", dt.es.Source, DocType.ColumnNames.CatalogId);
			}
			else if ( docTypeId.HasValue && docTypeId.Value != Guid.Empty )
			{
				docTypeClause = String.Format(" AND [{0}].[{1}] = @docTypeId", doc.es.Source, Document.ColumnNames.DocTypeId);
			}

			string permissionsClause = "";
			// If any of the users is an administrator no permission filter is applied, so that
			// user sees every row.
			if ( ! users.Any(x => x.IsAdministrator()) )
			{
				// A row passes when a joined permission allows doc type admin or work queue admin
				// and that permission is granted to one of the users directly or through a group
				// they belong to.
				permissionsClause = String.Format(" AND (([{0}].[{1}] = 1 OR [{0}].[{2}] = 1) AND ([{3}].[{4}] IN ({7}) OR [{5}].[{6}] IN ({7})))",
					dp.es.Source, DocTypePermission.ColumnNames.AllowDocTypeAdmin, DocTypePermission.ColumnNames.AllowWorkQueueAdmin, dp.es.Source, DocTypePermission.ColumnNames.UserId, grpMbr.es.Source, GroupMembership.ColumnNames.UserId, userIdListParamNames);
			}

			StringBuilder sqlQueryItems = new StringBuilder();
			if ( fieldsToReturn != null && fieldsToReturn.Length > 0 )
			{
				foreach ( esQueryItem fieldItem in fieldsToReturn )
				{
					sqlQueryItems.AppendFormat(" [{0}].[{1}],", this.es.Source, fieldItem.ToString());
				}

				sqlQueryItems.Length = sqlQueryItems.Length - 1;
			}
			else
			{
				sqlQueryItems.AppendFormat(" [{0}].*", this.es.Source);
			}

			StringBuilder sql = new StringBuilder();
			sql.Append("WITH [DravobexRowWithStatement] AS (");
			if ( orderByApprovalProcessStatus || orderByPacketCompletion )
			{
				sql.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}, [AdmOrderByColumn2] {1}) AS [AdmRow]", sqlQueryItems.ToString(), sortDirection);
			}
			else
			{
				sql.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}) AS [AdmRow]", sqlQueryItems.ToString(), sortDirection);
			}
			sql.Append(" FROM (SELECT DISTINCT [t1].*,");
			if ( orderByDocTypeField )
			{
				switch (orderDataType)
				{
					case DocTypeFieldDataType.Numeric:
						sql.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", docFld.es.Source, DocumentField.ColumnNames.IndexFieldNumeric);
						break;

					case DocTypeFieldDataType.Date:
						sql.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", docFld.es.Source, DocumentField.ColumnNames.IndexFieldDate);
						break;

					case DocTypeFieldDataType.Text:
					default:
						sql.AppendFormat(" [{0}].[{1}]+[{0}].[{2}] AS [AdmOrderByColumn]", docFld.es.Source, DocumentField.ColumnNames.IndexFieldText, DocumentField.ColumnNames.MemoFieldText);
						break;
				}
			}
			else if ( orderByPacketCompletion )
			{
				sql.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]", dpc.es.Source, DocumentPacketCompletion.ColumnNames.CompletionType, docVerFile.es.Source, DocumentVersionFile.ColumnNames.BaseName);
			}
			else if ( orderByApprovalProcessStatus )
			{
				sql.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]", dt.es.Source, DocType.ColumnNames.Name, stat.es.Source, ApprovalProcessStatus.ColumnNames.StatusType);
			}
			else if ( orderByAssigneeName )
			{
				sql.AppendFormat(" (CASE WHEN [{0}].[{1}] IS NOT NULL THEN [{0}].[{1}] WHEN [{2}].[{3}] IS NOT NULL THEN [{2}].[{3}] END) AS [AdmOrderByColumn]", user.es.Source, User.ColumnNames.DomainUserName, grp.es.Source, Group.ColumnNames.Name);
			}
			else if ( orderByExpiration )
			{
				sql.AppendFormat(" DATEADD(\"mi\", ([t1].[{0}] * [t1].[{1}]), [t1].[{2}]) AS [AdmOrderByColumn], [t1].[{2}] AS [AdmOrderByColumn2]", WorkQueueDocument.ColumnNames.ExpirationMultiplier, WorkQueueDocument.ColumnNames.ExpirationIntervalInMinutes, WorkQueueDocument.ColumnNames.CreatedUtc);
			}
			else
			{
				sql.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", EscapeSqlIdentifier(orderTable), EscapeSqlIdentifier(orderColumn));
			}
			// The assignee name is selected under the alias AssigneeName using SQL Server's alias
			// = expression form, whatever the sort mode.
			sql.AppendFormat(", [{0}] = (CASE WHEN [{1}].[{2}] IS NOT NULL THEN [{1}].[{2}] WHEN [{3}].[{4}] IS NOT NULL THEN [{3}].[{4}] END)", AssigneeName, user.es.Source, User.ColumnNames.DomainUserName, grp.es.Source, Group.ColumnNames.Name);
			sql.AppendFormat(" FROM [{0}] AS [t1]", this.es.Source);

			StringBuilder sqlJoins = new StringBuilder();
			sqlJoins.AppendFormat(" INNER JOIN [{0}] AS [t3] ON [t1].[{1}] = [t3].[{2}]", docVer.es.Source, WorkQueueDocument.ColumnNames.DocumentId, DocumentVersion.ColumnNames.DocumentId);
			sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [t3].[{1}] = [{2}].[{3}]", docVerFile.es.Source, DocumentVersion.ColumnNames.Id, docVerFile.es.Source, DocumentVersionFile.ColumnNames.DocumentVersionId);
			sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", doc.es.Source, WorkQueueDocument.ColumnNames.DocumentId, Document.ColumnNames.Id);
			sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", dt.es.Source, doc.es.Source, Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
			sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", cat.es.Source, dt.es.Source, DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);
			if ( orderByApprovalProcessStatus )
			{
				sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId", stat.es.Source, doc.es.Source, Document.ColumnNames.Id, ApprovalProcessStatus.ColumnNames.DocumentId, ApprovalProcessStatus.ColumnNames.ApprovalProcessId);
			}
			else if ( orderByPacketCompletion )
			{
				// Only relevant for packet grid
				sqlJoins.Append(PacketCompletion.GetPacketCompletionJoin(parms, orderCustom));
			}

			sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", user.es.Source, WorkQueueDocument.ColumnNames.UserId, User.ColumnNames.Id);
			sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", grp.es.Source, WorkQueueDocument.ColumnNames.GroupId, Group.ColumnNames.Id);
			// The permission and membership joins are added only when the permission clause is in
			// use, since only that clause reads them.
			if ( ! String.IsNullOrEmpty(permissionsClause) )
			{
				sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dp.es.Source, dt.es.Source, DocType.ColumnNames.Id, dp.es.Source, DocTypePermission.ColumnNames.DocTypeId);
				sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", grpMbr.es.Source, dp.es.Source, DocTypePermission.ColumnNames.GroupId, grpMbr.es.Source, GroupMembership.ColumnNames.GroupId);
			}

			if ( orderByDocTypeField )
			{
				sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtf.es.Source, dt.es.Source, DocType.ColumnNames.Id, dtf.es.Source, DocTypeField.ColumnNames.DocTypeId);
				sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = [{7}].[{8}]", docFld.es.Source, dtf.es.Source, DocTypeField.ColumnNames.Id, docFld.es.Source, DocumentField.ColumnNames.DocTypeFieldId, doc.es.Source, Document.ColumnNames.Id, docFld.es.Source, DocumentField.ColumnNames.DocumentId);
			}

			StringBuilder sqlWhere = new StringBuilder();
			// No eligibility predicate here, so this latest-version test opens the WHERE clause
			// and every later part starts with AND.
			sqlWhere.AppendFormat(" WHERE [t3].[{0}] = (", DocumentVersion.ColumnNames.VersionMajor);
			sqlWhere.AppendFormat("   SELECT MAX([t4].[{0}])", DocumentVersion.ColumnNames.VersionMajor);
			sqlWhere.AppendFormat("   FROM [{0}] AS [t4]", docVer.es.Source);
			sqlWhere.AppendFormat("   WHERE [t3].[{0}] = [t4].[{0}]", DocumentVersion.ColumnNames.DocumentId);
			sqlWhere.AppendFormat("    AND [t3].[{0}] = 0)", DocumentVersion.ColumnNames.VersionMinor);
			sqlWhere.Append(permissionsClause);
			sqlWhere.Append(docTypeClause);
			sqlWhere.Append(catalogClause);
			if ( orderByDocTypeField )
			{
				sqlWhere.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldName", dtf.es.Source, DocTypeField.ColumnNames.Name);
			}

			// Grid column filters go last and may extend joins, conditions and parameters.
			GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.WorkQueue, columnFilters, false, ref sqlJoins, ref sqlWhere, ref parms, columnInfoItems);

			sql.Append(sqlJoins);
			sql.Append(sqlWhere);
			sql.AppendFormat(") AS [{0}])", this.es.Source);

			sql.Append("SELECT * FROM [DravobexRowWithStatement]");
			sql.Append("WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");

			if (catalogId.HasValue && catalogId.Value != Guid.Empty)
			{
				parms.Add("catalogId", (Guid)catalogId);
			}
			if (docTypeId.HasValue && docTypeId.Value != Guid.Empty)
			{
				parms.Add("docTypeId", (Guid)docTypeId);
			}
			// Binds the user IDs behind the permission IN lists; the names match because both come
			// from the same users array.
			Common.AddUserIdInClauseParamValues(parms, users);
			parms.Add("rowFirst", rowFirst);
			parms.Add("rowLast", rowLast);
			if ( orderByApprovalProcessStatus )
			{
				parms.Add("approvalProcessId", new Guid(orderCustom));
			}
			if ( orderByDocTypeField  )
			{
				parms.Add("docTypeFieldName", orderCustom);
			}

			return this.Load(esQueryType.SQL, sql.ToString(), parms);
		}

		/// <summary>
		/// Runs the administrator count through SqlDeadlockRetry with its own operation name; each
		/// attempt rebuilds the query.
		/// </summary>
		public static int GetCountByAdmin(Guid userId, Guid? catalogId, Guid? docTypeId, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
		{
			return SqlDeadlockRetry.Execute(
				() => GetCountByAdminCore(userId, catalogId, docTypeId, columnFilters, columnInfoItems),
				"WorkQueueDocumentCollection.GetCountByAdmin",
				LogCategories.Workflow);
		}

		/// <summary>
		/// Counts DISTINCT rows under the same joins, permission rule and catalog or doc type
		/// filter as LoadByAdminPaged, without the sort-only joins. The WHERE clause is assembled
		/// by hand because there may be no condition at all.
		/// </summary>
		private static int GetCountByAdminCore(Guid userId, Guid? catalogId, Guid? docTypeId, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
		{
			WorkQueueDocumentCollection wqdc = new WorkQueueDocumentCollection();
			DocumentVersion docVer = new DocumentVersion();
			DocumentVersionFile docVerFile = new DocumentVersionFile();
			Document doc = new Document();
			User user = new User();
			user.LoadByPrimaryKey(userId);
			Catalog cat = new Catalog();
			DocType dt = new DocType();
			DocTypePermission dp = new DocTypePermission();
			GroupMembership grpMbr = new GroupMembership();

			User[] users = UserSubstitute.GetUsersForWhichUserIsSubstitute(user);
			string userIdListParamNames = Common.GetUserIdInClauseParams(users);

			string catalogClause = "";
			string docTypeClause = "";
			if ( catalogId.HasValue && catalogId.Value != Guid.Empty )
			{
				// These clauses have no leading AND because the code below decides where WHERE and
				// AND go.
				catalogClause = String.Format(" [{0}].[{1}] = @catalogId", dt.es.Source, DocType.ColumnNames.CatalogId);
			}
			else if ( docTypeId.HasValue && docTypeId.Value != Guid.Empty )
			{
				docTypeClause = String.Format(" [{0}].[{1}] = @docTypeId", doc.es.Source, Document.ColumnNames.DocTypeId);
			}

			string permissionsClause = "";
			if ( ! users.Any(x => x.IsAdministrator()) )
			{
				permissionsClause = String.Format(" (([{0}].[{1}] = 1 OR [{0}].[{2}] = 1) AND ([{3}].[{4}] IN ({7}) OR [{5}].[{6}] IN ({7})))",
					dp.es.Source, DocTypePermission.ColumnNames.AllowDocTypeAdmin, DocTypePermission.ColumnNames.AllowWorkQueueAdmin, dp.es.Source, DocTypePermission.ColumnNames.UserId, grpMbr.es.Source, GroupMembership.ColumnNames.UserId, userIdListParamNames);
			}

			StringBuilder sql = new StringBuilder();
			sql.AppendFormat("SELECT COUNT(*)");
			sql.AppendFormat(" FROM (SELECT DISTINCT [t1].*");
			sql.AppendFormat(" FROM [{0}] AS [t1]", wqdc.es.Source);

			StringBuilder sqlJoins = new StringBuilder();
			sqlJoins.AppendFormat(" INNER JOIN [{0}] AS [t3] ON [t1].[{1}] = [t3].[{2}]", docVer.es.Source, WorkQueueDocument.ColumnNames.DocumentId, DocumentVersion.ColumnNames.DocumentId);
			sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [t3].[{1}] = [{2}].[{3}]", docVerFile.es.Source, DocumentVersion.ColumnNames.Id, docVerFile.es.Source, DocumentVersionFile.ColumnNames.DocumentVersionId);
			sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", doc.es.Source, WorkQueueDocument.ColumnNames.DocumentId, Document.ColumnNames.Id);
			sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", dt.es.Source, doc.es.Source, Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
			sqlJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", cat.es.Source, dt.es.Source, DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);
			if ( ! String.IsNullOrEmpty(permissionsClause) )
			{
				sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dp.es.Source, dt.es.Source, DocType.ColumnNames.Id, dp.es.Source, DocTypePermission.ColumnNames.DocTypeId);
				sqlJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", grpMbr.es.Source, dp.es.Source, DocTypePermission.ColumnNames.GroupId, grpMbr.es.Source, GroupMembership.ColumnNames.GroupId);
			}

			StringBuilder sqlWhere = new StringBuilder();
			// WHERE is written only when at least one clause exists; an administrator with no
			// catalog or doc type gets no WHERE from these clauses.
			if ( ! String.IsNullOrEmpty(permissionsClause)  || ! String.IsNullOrEmpty(docTypeClause)  || ! String.IsNullOrEmpty(catalogClause) )
			{
				sqlWhere.Append(" WHERE ");
			}
			sqlWhere.Append(permissionsClause);
			// Only one of catalogClause and docTypeClause can be set, so at most one AND is added.
			// Example: a non-administrator with a catalog filter gives WHERE, the permission test,
			// AND, then the catalog test.
			if ( ! String.IsNullOrEmpty(permissionsClause) && ! String.IsNullOrEmpty(catalogClause) )
			{
				sqlWhere.Append(" AND ");
			}
			if ( ! String.IsNullOrEmpty(permissionsClause) && ! String.IsNullOrEmpty(docTypeClause) )
			{
				sqlWhere.Append(" AND ");
			}
			sqlWhere.Append(docTypeClause);
			sqlWhere.Append(catalogClause);


			// The grid filter helper adds its parameters to this collection, and the catalog, doc
			// type and user ID values are added after it.
			esParameters parmValues = new esParameters();
			GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.WorkQueue, columnFilters, false, ref sqlJoins, ref sqlWhere, ref parmValues, columnInfoItems);

			sql.Append(sqlJoins);
			sql.Append(sqlWhere);
			// The derived table needs an alias in SQL Server; COUNT(*) then counts the distinct
			// rows inside it.
			sql.AppendFormat(" ) AS [{0}]", wqdc.es.Source);

			if (catalogId.HasValue && catalogId.Value != Guid.Empty)
			{
				parmValues.Add("catalogId", (Guid)catalogId);
			}
			if (docTypeId.HasValue && docTypeId.Value != Guid.Empty)
			{
				parmValues.Add("docTypeId", (Guid)docTypeId);
			}
			Common.AddUserIdInClauseParamValues(parmValues, users);

			return (int)wqdc.ExecuteScalar(esQueryType.SQL, sql.ToString(), parmValues);
		}

		/// <summary>
		/// Deletes every work queue row assigned directly to the user; group rows are untouched.
		/// </summary>
		public static void DeleteByUser(Guid userId)
		{
			WorkQueueDocumentCollection wqdc = new WorkQueueDocumentCollection();

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("DELETE FROM [{0}]", wqdc.es.Source);
			sb.AppendFormat(" WHERE [{0}].[{1}] = @userId", wqdc.es.Source, WorkQueueDocument.ColumnNames.UserId);

			esParameters parms = new esParameters();
			parms.Add("userId", userId);

			wqdc.ExecuteNonQuery(esQueryType.SQL, sb.ToString(), parms);
		}

		/// <summary>
		/// Deletes every work queue row assigned to the group.
		/// </summary>
		public static void DeleteByGroup(Guid groupId)
		{
			WorkQueueDocumentCollection wqdc = new WorkQueueDocumentCollection();

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("DELETE FROM [{0}]", wqdc.es.Source);
			sb.AppendFormat(" WHERE [{0}].[{1}] = @groupId", wqdc.es.Source, WorkQueueDocument.ColumnNames.GroupId);

			esParameters parms = new esParameters();
			parms.Add("groupId", groupId);

			wqdc.ExecuteNonQuery(esQueryType.SQL, sb.ToString(), parms);
		}

		/// <summary>
		/// Deletes every work queue row for the document, whoever it is assigned to.
		/// </summary>
		public static void DeleteByDocument(Guid documentId)
		{
			WorkQueueDocumentCollection wqdc = new WorkQueueDocumentCollection();

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("DELETE FROM [{0}]", wqdc.es.Source);
			sb.AppendFormat(" WHERE [{0}].[{1}] = @documentId", wqdc.es.Source, WorkQueueDocument.ColumnNames.DocumentId);

			esParameters parms = new esParameters();
			parms.Add("documentId", documentId);

			wqdc.ExecuteNonQuery(esQueryType.SQL, sb.ToString(), parms);
		}
		#endregion

		/// <summary>
		/// Builds a DISTINCT query of work queue documents narrowed by the template's doc type,
		/// catalog, field, system field and arrival filters, adds the columns its report columns
		/// and segments need, then reads it page by page through pagingQuery. Each row becomes a
		/// string collection in report column order, written as a CSV record, with segment headers
		/// and a repeated CSV header when a segment value changes.
		/// </summary>
		public void GenerateReport(ReportTemplate reportTemplate)
		{
			// Outer query that wraps the DISTINCT query as a subquery; the segment and name sort
			// orders are placed on it so paging follows them.
			WorkQueueDocumentQuery pagingQuery = new WorkQueueDocumentQuery("pagingQuery");

			// First, we identify the set of documents in the work queue that apply.
			// We need this to avoid issues where a given document can be listed in the work queue more than once.....
			WorkQueueDocumentQuery documentsInWorkQueueQuery = new WorkQueueDocumentQuery("DocumentsInWorkQueue");
			// DISTINCT applies to the whole selected row, so every column added later takes part
			// in removing duplicates.
			documentsInWorkQueueQuery.es.Distinct = true;
			documentsInWorkQueueQuery.JoinDocumentVersion();

			// Note: Select ONLY the Document ID. We need this "DISTINCT" to happen on the Document ID.
			documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.DocumentId);

			List<Guid> catalogsInvolved = new List<Guid>();
			List<Guid> docTypesInvolved = new List<Guid>();

			// Next, we add any filters that the report template may have.
			documentsInWorkQueueQuery.es.DefaultConjunction = esConjunction.Or;

			#region Report Filter doctypes
			// Doc type and catalog filters share one outer parenthesis; inside it, doc type
			// conditions form one OR group and catalog conditions another, and the two groups are
			// also joined with OR.
			bool inFirstDocTypeGroup = true;
			bool firstDocTypeGroupStarted = false;

			foreach (ReportFilterDocType rfDocType in reportTemplate.ReportFilterDocTypeCollectionByReportTemplateId)
			{
				if ( ! docTypesInvolved.Contains(rfDocType.DocTypeId.Value) )
				{
					if ( inFirstDocTypeGroup )
					{
						inFirstDocTypeGroup = false;
						documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Open));
					}
					if ( ! firstDocTypeGroupStarted )
					{
						documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Open));
						firstDocTypeGroupStarted = true;
					}

					// Each doc type condition is ORed with the others in the current group.
					documentsInWorkQueueQuery.Where(documentsInWorkQueueQuery.QueryDocType.Id == rfDocType.DocTypeId.Value);
				}

				// The doc type's catalog is recorded so a catalog filter that repeats it is
				// skipped and does not widen the results.
				if ( ! catalogsInvolved.Contains(rfDocType.UpToDocTypeByDocTypeId.CatalogId.Value) )
				{
					catalogsInvolved.Add(rfDocType.UpToDocTypeByDocTypeId.CatalogId.Value);
				}
			}
			if ( firstDocTypeGroupStarted )
			{
				documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Close));
			}
			#endregion

			#region Report Filter catalogs
			bool firstCatalogGroupStarted = false;

			foreach ( ReportFilterCatalog rfCatalog in reportTemplate.ReportFilterCatalogCollectionByReportTemplateId )
			{
				// Example: a doc type filter X in catalog A plus catalog filters A and B give
				// (DocType = X) OR (Catalog = B), since catalog A is already covered.
				if ( ! catalogsInvolved.Contains(rfCatalog.CatalogId.Value) )
				{
					if ( inFirstDocTypeGroup )
					{
						inFirstDocTypeGroup = false;
						documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Open));
					}
					if ( ! firstCatalogGroupStarted )
					{
						documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Open));
						firstCatalogGroupStarted = true;
					}

					documentsInWorkQueueQuery.Where(documentsInWorkQueueQuery.QueryCatalog.Id == rfCatalog.CatalogId.Value);
				}
			}

			if ( firstCatalogGroupStarted )
			{
				documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Close));
			}

			// Closes the outer group only if one of the loops opened it.
			if ( ! inFirstDocTypeGroup )
			{
				documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Close));
			}
			#endregion

			#region Report Filter field match
			// Maps each DocTypeFieldId to its joined DocumentFieldQuery so columns and segments
			// can reuse the join instead of adding another.
			Dictionary<Guid,DocumentFieldQuery> docTypeFields = new Dictionary<Guid, DocumentFieldQuery>();

			// Field filters form one group joined with AND to the earlier conditions; each field
			// gets its own subgroup, the subgroups are ANDed together, and the matches inside one
			// field are ORed.
			bool inFirstFieldGroup = true;
			bool firstFieldGroupStarted = false;
			int joinCount = 0;

			foreach (ReportFilterDocTypeField rfDocTypeField in reportTemplate.ReportFilterDocTypeFieldCollectionByReportTemplateId)
			{
				DocTypeField docTypeField = new DocTypeField();
				// A field filter whose field cannot be loaded is skipped and adds no subgroup.
				if ( docTypeField.LoadByPrimaryKey(rfDocTypeField.DocTypeFieldId.Value) )
				{
					if ( inFirstFieldGroup )
					{
						inFirstFieldGroup = false;
						documentsInWorkQueueQuery.es.DefaultConjunction = esConjunction.And;
						documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Open));
					}

					if ( ! firstFieldGroupStarted )
					{
						// The conjunction is set to AND just while the opening parenthesis is
						// added, so the subgroup is ANDed to what came before, then set back to OR
						// for the matches inside it.
						documentsInWorkQueueQuery.es.DefaultConjunction = esConjunction.And;
						documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Open));
						documentsInWorkQueueQuery.es.DefaultConjunction = esConjunction.Or;
						firstFieldGroupStarted = true;
						documentsInWorkQueueQuery.JoinDocument();
					}

					// joinCount numbers each field join so AddDocTypeFieldToQuery can tell the
					// joins apart.
					joinCount ++;
					DocumentFieldQuery joinedDocFieldQuery = new DocumentFieldQuery();
					// The helper returns the query it extended; the as cast keeps the typed query
					// for the calls that follow.
					documentsInWorkQueueQuery = ReportGenerator.AddDocTypeFieldToQuery(joinCount, rfDocTypeField.DocTypeFieldId.Value, docTypeField.DocTypeId, documentsInWorkQueueQuery, documentsInWorkQueueQuery.QueryDocument.Id, documentsInWorkQueueQuery.QueryDocType.Id, ref joinedDocFieldQuery, true) as WorkQueueDocumentQuery;

					foreach (ReportFilterDocTypeFieldMatch rfDocTypeFieldMatch in rfDocTypeField.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId)
					{
						// Each match is added against the column for the field's data type; other
						// data types add no match.
						switch (docTypeField.DataTypeEnum)
						{
							case DocTypeFieldDataType.Text:
								documentsInWorkQueueQuery = ReportGenerator.AddTextMatchToQuery(rfDocTypeFieldMatch.MatchType, rfDocTypeFieldMatch.MatchValue, rfDocTypeFieldMatch.MatchValue2, documentsInWorkQueueQuery, joinedDocFieldQuery.IndexFieldText, joinedDocFieldQuery.MemoFieldText) as WorkQueueDocumentQuery;
								break;

							case DocTypeFieldDataType.Numeric:
								documentsInWorkQueueQuery = ReportGenerator.AddNumericMatchToQuery(rfDocTypeFieldMatch.MatchType, rfDocTypeFieldMatch.MatchValue, rfDocTypeFieldMatch.MatchValue2, documentsInWorkQueueQuery, joinedDocFieldQuery.IndexFieldText) as WorkQueueDocumentQuery;
								break;

							case DocTypeFieldDataType.Date:
								documentsInWorkQueueQuery = ReportGenerator.AddDateMatchToQuery(rfDocTypeFieldMatch.MatchType, rfDocTypeFieldMatch.MatchValue, rfDocTypeFieldMatch.MatchValue2, documentsInWorkQueueQuery, joinedDocFieldQuery.IndexFieldDate) as WorkQueueDocumentQuery;
								break;

						}
					}
					// Each DocTypeFieldId may appear only once among the template's field filters,
					// since Dictionary.Add throws ArgumentException on a repeated key.
					docTypeFields.Add(rfDocTypeField.DocTypeFieldId.Value, joinedDocFieldQuery);
				}
				if ( firstFieldGroupStarted )
				{
					documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Close));
				}
				// Resetting the flag makes the next field open a new subgroup, which is what ANDs
				// separate fields together.
				firstFieldGroupStarted = false;
			}
			if ( ! inFirstFieldGroup )
			{
				documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Close));
			}
			#endregion

			#region Report Filter system field match
			// System fields use the same AND-then-OR pattern, but the inner flag is not reset
			// inside the loop, so all system fields share one subgroup and their matches are ORed.
			// Only DateCreated adds conditions, matched against the document's CreatedUtc.
			bool startSystemFieldGroup = true;
			bool systemFieldGroupStarted = false;

			foreach (ReportFilterSystemField rfSystemField in reportTemplate.ReportFilterSystemFieldCollectionByReportTemplateId)
			{
				if ( startSystemFieldGroup )
				{
					startSystemFieldGroup = false;
					documentsInWorkQueueQuery.es.DefaultConjunction = esConjunction.And;
					documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Open));
				}

				if ( ! systemFieldGroupStarted )
				{
					documentsInWorkQueueQuery.es.DefaultConjunction = esConjunction.And;
					documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Open));
					documentsInWorkQueueQuery.es.DefaultConjunction = esConjunction.Or;
					systemFieldGroupStarted = true;
				}

				switch (rfSystemField.SystemFieldKeyEnum)
				{
					case ReportTemplate.ReportFilterSystemFieldKeyType.DateCreated:
						documentsInWorkQueueQuery.JoinDocument();
						foreach (ReportFilterSystemFieldMatch rfFieldMatch in rfSystemField.ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId)
						{
							documentsInWorkQueueQuery = ReportGenerator.AddDateMatchToQuery(rfFieldMatch.MatchType, rfFieldMatch.MatchValue, rfFieldMatch.MatchValue2, documentsInWorkQueueQuery, documentsInWorkQueueQuery.QueryDocument.CreatedUtc) as WorkQueueDocumentQuery;
						}
						break;
				}
			}
			if ( systemFieldGroupStarted )
			{
				documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Close));
			}
			systemFieldGroupStarted = false;	// to be safe

			if ( ! startSystemFieldGroup )
			{
				documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Close));
			}
			#endregion

			#region Report Filter work queue arrival match
			// Arrival filters follow the same single-subgroup pattern; ArrivalHour matches are
			// tested against the work queue row's CreatedUtc by time.
			bool startWorkQueueArrivalGroup = true;
			bool workQueueArrivalGroupStarted = false;

			foreach (ReportFilterWorkQueueArrival rfWorkQueueArrival in reportTemplate.ReportFilterWorkQueueArrivalCollectionByReportTemplateId)
			{
				if ( startWorkQueueArrivalGroup )
				{
					startWorkQueueArrivalGroup = false;
					documentsInWorkQueueQuery.es.DefaultConjunction = esConjunction.And;
					documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Open));
				}

				if ( ! workQueueArrivalGroupStarted )
				{
					documentsInWorkQueueQuery.es.DefaultConjunction = esConjunction.And;
					documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Open));
					documentsInWorkQueueQuery.es.DefaultConjunction = esConjunction.Or;
					workQueueArrivalGroupStarted = true;
				}

				switch (rfWorkQueueArrival.WorkQueueArrivalKeyEnum)
				{
					case ReportTemplate.ReportFilterWorkQueueArrivalKeyType.ArrivalHour:
						foreach (ReportFilterWorkQueueArrivalMatch rfArrivalMatch in rfWorkQueueArrival.ReportFilterWorkQueueArrivalMatchCollectionByReportFilterWorkQueueArrivalId)
						{
							documentsInWorkQueueQuery = ReportGenerator.AddTimeMatchToQuery(rfArrivalMatch.MatchType, rfArrivalMatch.MatchValue, rfArrivalMatch.MatchValue2, documentsInWorkQueueQuery, documentsInWorkQueueQuery.CreatedUtc) as WorkQueueDocumentQuery;
						}
						break;
				}
			}
			if ( workQueueArrivalGroupStarted )
			{
				documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Close));
			}
			workQueueArrivalGroupStarted = false;	// to be safe

			if ( ! startWorkQueueArrivalGroup )
			{
				documentsInWorkQueueQuery.Where(new esWhereItem(esParenthesis.Close));
			}
			#endregion

			#region Add report column that are required for various reasons
			// Columns are loaded in ItemOrder, and this same ordered collection later decides the
			// order of cells in each row.
			reportTemplate.ReportColumnCollectionByReportTemplateId.Query.OrderBy(reportTemplate.ReportColumnCollectionByReportTemplateId.Query.ItemOrder.Ascending);
			reportTemplate.ReportColumnCollectionByReportTemplateId.Query.Load();

			foreach (ReportColumn rCol in reportTemplate.ReportColumnCollectionByReportTemplateId)
			{
				switch (rCol.TypeEnum)
				{
					#region Column type = Segment
					case ReportTemplate.ReportColumnType.Segment:
						switch (rCol.SegmentTypeKeyEnum.Value)
						{
							case ReportTemplate.ReportSegmentType.Catalog:
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryCatalog.Name.As(ReportGenerator.colSegment_CatalogName));
								break;

							case ReportTemplate.ReportSegmentType.DocType:
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocType.Name.As(ReportGenerator.colSegment_DocTypeName));
								break;

							case ReportTemplate.ReportSegmentType.DocTypeField:
								// Has the field been joined already...?
								if ( docTypeFields.ContainsKey(rCol.DocTypeFieldId.Value) )
								{
									// Update the Select() to include the right database field value...
									DocumentFieldQuery joinedDocFieldQuery = docTypeFields[rCol.DocTypeFieldId.Value];
									// The alias carries the join alias so several field columns
									// get distinct names, and the row loop rebuilds the same name
									// to read the value back.
									documentsInWorkQueueQuery.Select(joinedDocFieldQuery.IndexFieldText.As(ReportGenerator.colSegment_DocTypeFieldText + joinedDocFieldQuery.es.JoinAlias));
								}
								else
								{
									DocTypeField docTypeField = new DocTypeField();
									if ( docTypeField.LoadByPrimaryKey(rCol.DocTypeFieldId.Value) )
									{
										DocumentFieldQuery joinedDocFieldQuery = new DocumentFieldQuery();
										joinCount ++;
										// A field used only as a column gets its own join here and
										// is recorded so segments and rows can find it.
										documentsInWorkQueueQuery = ReportGenerator.AddDocTypeFieldToQuery(joinCount, rCol.DocTypeFieldId.Value, docTypeField.DocTypeId, documentsInWorkQueueQuery, documentsInWorkQueueQuery.QueryDocument.Id, documentsInWorkQueueQuery.QueryDocType.Id, ref joinedDocFieldQuery, false) as WorkQueueDocumentQuery;

										// ....Update the Select() to include the right database field value...
										documentsInWorkQueueQuery.Select(joinedDocFieldQuery.IndexFieldText.As(ReportGenerator.colSegment_DocTypeFieldText + joinedDocFieldQuery.es.JoinAlias));

										docTypeFields.Add(rCol.DocTypeFieldId.Value, joinedDocFieldQuery);
									}
								}
								break;
						}
						break;
					#endregion

					#region Column type = ReportTypeRequired
					case ReportTemplate.ReportColumnType.ReportTypeRequired:
						// Enum.Parse throws if ReportTypeKey is not a name in this enum, so the
						// key must match one of its values exactly.
						ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired reportColumnReportTypeWorkQueueDocumentsTypeRequired = (ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired) Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired), rCol.ReportTypeKey);
						switch (reportColumnReportTypeWorkQueueDocumentsTypeRequired)
						{
							case ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired.DocumentName:
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocumentVersionFile.BaseName.As(WorkQueueDocumentQuery.colReportType_DocumentName));
								break;

							case ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired.WorkQueueOwnerType:
								// We simply look at the Type column because it is a string containing User or Group
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.Type.As(WorkQueueDocumentQuery.colReportType_WorkQueueOwnerType));
								break;

							case ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired.WorkQueueOwner:
								// We select both columns because we need to know whether to pick from User vs Group
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryUser.DomainUserName.As(WorkQueueDocumentQuery.colReportType_WorkQueueOwnerUser));
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryGroup.Name.As(WorkQueueDocumentQuery.colReportType_WorkQueueOwnerGroup));
								break;
						}
						break;
					#endregion

					#region Column type = ReportType
					case ReportTemplate.ReportColumnType.ReportType:
						ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType reportColumnReportTypeWorkQueueDocumentsType = (ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType) Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType), rCol.ReportTypeKey);
						switch ( reportColumnReportTypeWorkQueueDocumentsType )
						{
							case ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType.Arrival:
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.CreatedUtc.As(WorkQueueDocumentQuery.colReportType_ArrivalDateTime));
								break;
						}
						break;
					#endregion

					#region Column type = SystemField
					case ReportTemplate.ReportColumnType.SystemField:
						// Each system field case adds the join it needs and selects under a fixed
						// alias that the row loop reads back with GetColumn.
						ReportTemplate.ReportColumnSystemField systemFieldType = rCol.SystemFieldTypeKeyEnum.Value;
						switch (systemFieldType)
						{
							case ReportTemplate.ReportColumnSystemField.Catalog:
								documentsInWorkQueueQuery.JoinCatalog();
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryCatalog.Name.As(ReportGenerator.colSystemField_CatalogName));
								break;

							case ReportTemplate.ReportColumnSystemField.CatalogId:
								documentsInWorkQueueQuery.JoinCatalog();
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryCatalog.Id.As(ReportGenerator.colSystemField_CatalogId));
								break;

							case ReportTemplate.ReportColumnSystemField.DocType:
								documentsInWorkQueueQuery.JoinDocType();
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocType.Name.As(ReportGenerator.colSystemField_DocTypeName));
								break;

							case ReportTemplate.ReportColumnSystemField.DocTypeId:
								documentsInWorkQueueQuery.JoinDocType();
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocType.Id.As(ReportGenerator.colSystemField_DocTypeId));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentCreationDate:
								documentsInWorkQueueQuery.JoinDocument();
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocument.CreatedUtc.As(ReportGenerator.colSystemField_DocumentCreationDate));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentCreator:
								documentsInWorkQueueQuery.JoinDocument();
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocument.CreatedByDomainUserName.As(ReportGenerator.colSystemField_DocumentCreator));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentFilename:
								documentsInWorkQueueQuery.JoinDocumentVersionFile();
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocumentVersionFile.DocName.As(ReportGenerator.colSystemField_DocumentFilename));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentFolder:
								documentsInWorkQueueQuery.JoinDocumentFolder();
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocumentFolder.DocFolder.As(ReportGenerator.colSystemField_DocumentFolder));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentId:
								documentsInWorkQueueQuery.JoinDocument();
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocument.Id.As(ReportGenerator.colSystemField_DocumentId));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentModifiedDate:
								documentsInWorkQueueQuery.JoinDocumentVersion();
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocumentVersion.CreatedUtc.As(ReportGenerator.colSystemField_DocumentModifiedDate));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentPath:
								documentsInWorkQueueQuery.JoinDocumentVersionFile();
								documentsInWorkQueueQuery.JoinDocumentFolder();
								// The path is the folder text followed directly by the file name.
								documentsInWorkQueueQuery.Select((documentsInWorkQueueQuery.QueryDocumentFolder.DocFolder + documentsInWorkQueueQuery.QueryDocumentVersionFile.DocName).As(ReportGenerator.colSystemField_DocumentPath));
								break;

							case ReportTemplate.ReportColumnSystemField.DocumentVersion:
								documentsInWorkQueueQuery.JoinDocumentVersion();
								// Shown as major.minor, for example 3 and 0 give 3.0.
								documentsInWorkQueueQuery.Select((documentsInWorkQueueQuery.QueryDocumentVersion.VersionMajor.Cast(EntitySpaces.Interfaces.esCastType.String) + "." + documentsInWorkQueueQuery.QueryDocumentVersion.VersionMinor.Cast(EntitySpaces.Interfaces.esCastType.String)).As(ReportGenerator.colSystemField_DocumentVersion));
								break;

							case ReportTemplate.ReportColumnSystemField.PagesCaptured:
								documentsInWorkQueueQuery.JoinDocumentVersion();
								documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocumentVersion.PagesCaptured.As(ReportGenerator.colSystemField_PagesCaptured));
								break;
						}
						break;
					#endregion
				}
			}
			#endregion

			#region Report segments
			// Header records...?
			reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.OrderBy(reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.ItemOrder.Ascending);
			// Segments are loaded in ItemOrder and their sort clauses are added in that order, so
			// rows group by the first segment, then the next.
			reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.Load();

			foreach (ReportSegment rSeg in reportTemplate.ReportSegmentCollectionByReportTemplateId)
			{
				switch ( rSeg.TypeEnum )
				{
					case ReportTemplate.ReportSegmentType.Catalog:
						string alias_catalogName2 = "catalogNameForOrderBy";
						documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryCatalog.Name.As(alias_catalogName2));
						pagingQuery.OrderBy(alias_catalogName2, EntitySpaces.Interfaces.esOrderByDirection.Ascending);
						break;

					case ReportTemplate.ReportSegmentType.DocType:
						string alias_docTypeName = "docTypeNameForOrderBy";
						documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocType.Name.As(alias_docTypeName));
						pagingQuery.OrderBy(alias_docTypeName, EntitySpaces.Interfaces.esOrderByDirection.Ascending);
						break;

					case ReportTemplate.ReportSegmentType.DocTypeField:
						if ( rSeg.DocTypeFieldId.HasValue )
						{
							// Has the field been joined already...?
							if ( docTypeFields.ContainsKey(rSeg.DocTypeFieldId.Value) )
							{
								// The N format gives 32 hex digits without hyphens, so each field
								// gets its own valid alias.
								string alias_docTypeField = "docTypeFieldForOrderBy_" + rSeg.DocTypeFieldId.Value.ToString("N");

								// Update the Select() to include the right database field value...
								documentsInWorkQueueQuery.Select(docTypeFields[rSeg.DocTypeFieldId.Value].IndexFieldText.As(alias_docTypeField));
								pagingQuery.OrderBy(alias_docTypeField, EntitySpaces.Interfaces.esOrderByDirection.Ascending);
							}
						}
						break;
				}
			}
			#endregion

			// Folder name and then document name are the last sort keys, after any segments.
			string alias_docFolderName = "docFolderForOrderBy";
			documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocumentFolder.DocFolder.As(alias_docFolderName));
			pagingQuery.OrderBy(alias_docFolderName, EntitySpaces.Interfaces.esOrderByDirection.Ascending);

			string alias_docName = "docNameForOrderBy";
			documentsInWorkQueueQuery.Select(documentsInWorkQueueQuery.QueryDocumentVersionFile.DocName.As(alias_docName));
			pagingQuery.OrderBy(alias_docName, EntitySpaces.Interfaces.esOrderByDirection.Ascending);

			// Now, do the paging...
			WorkQueueDocumentCollection pagingCollection = new WorkQueueDocumentCollection();
			try
			{
				ReportGenerator.ReportWriter reportWriter = new ReportGenerator.ReportWriter(reportTemplate);

				ReportGenerator.SegmentValues segmentValues = new ReportGenerator.SegmentValues();

				// Fetch the data in a paged fashion....
				pagingQuery.Select().From(documentsInWorkQueueQuery).As("pagingQuery");
				// Paging starts at page 1, and the loop increments the number after each page.
				pagingQuery.es.PageNumber = 1;
				pagingQuery.es.PageSize = ReportGenerator.SQLPageSize;

				// The header line is built once and reused whenever it is written again after a
				// segment header.
				StringCollection headerLine = ReportGenerator.GenerateHeaderRecordInfo(reportTemplate, reportWriter, true);

				// The loop ends at the first page that loads no rows.
				while ( pagingCollection.Load(pagingQuery) )
				{
					LogHelper.Log("Report Template: " + reportTemplate.Name + "; Page Number: " + pagingQuery.es.PageNumber.ToString(), System.Diagnostics.TraceEventType.Verbose, LogCategories.Workflow);
					// The field resolution cache is rebuilt for each page.
					Dictionary<Guid,Dictionary<Guid,Guid>> docTypeFieldsByDocType = new Dictionary<Guid,Dictionary<Guid,Guid>>();

					foreach ( WorkQueueDocument wqDocument in pagingCollection )
					{
						// Reads the document's type through the related Document; this value keys
						// the field resolution cache.
						Guid documentDocTypeId = wqDocument.UpToDocumentByDocumentId.DocTypeId.Value;

						#region Prepare report row for this document
						StringCollection sColRow = new System.Collections.Specialized.StringCollection();

						// A row's segment change flag and its document cache start empty; the
						// document is loaded at most once per row.
						bool segmentValueUpdated = false;
						Document cachedDoc = null;
						bool docSearched = false;

						foreach ( ReportColumn reportColumn in reportTemplate.ReportColumnCollectionByReportTemplateId )
						{
							switch (reportColumn.TypeEnum)
							{
								case ReportTemplate.ReportColumnType.Segment:
									string iCell = "";
									switch (reportColumn.SegmentTypeKeyEnum.Value)
									{
										case ReportTemplate.ReportSegmentType.Catalog:
											iCell = wqDocument.GetColumn(ReportGenerator.colSegment_CatalogName).ToString();
											break;

										case ReportTemplate.ReportSegmentType.DocType:
											iCell = wqDocument.GetColumn(ReportGenerator.colSegment_DocTypeName).ToString();
											break;

										case ReportTemplate.ReportSegmentType.DocTypeField:
											if ( reportColumn.DocTypeFieldId.HasValue )
											{
												if ( docTypeFields.ContainsKey(reportColumn.DocTypeFieldId.Value) )
												{
													iCell = wqDocument.GetColumn(ReportGenerator.colSegment_DocTypeFieldText + docTypeFields[reportColumn.DocTypeFieldId.Value].es.JoinAlias).ToString();
												}
											}
											break;
									}

									// IsValueUpdated compares this segment's value with what
									// segmentValues last recorded; a change in any segment column
									// marks the row.
									bool segmentValueUpdatedForThisColumn = segmentValues.IsValueUpdated(reportColumn.SegmentTypeKeyEnum.Value, reportColumn.DocTypeFieldId, iCell);
									segmentValueUpdated = segmentValueUpdated || segmentValueUpdatedForThisColumn;

									sColRow.Add(iCell);

									break;

								case ReportTemplate.ReportColumnType.ReportTypeRequired:
									switch ((ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired) Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired), reportColumn.ReportTypeKey))
									{
										case ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired.DocumentName:
											sColRow.Add(wqDocument.GetColumn(WorkQueueDocumentQuery.colReportType_DocumentName).ToString());
											break;

										case ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired.WorkQueueOwnerType:
											sColRow.Add(wqDocument.GetColumn(WorkQueueDocumentQuery.colReportType_WorkQueueOwnerType).ToString());
											break;

										case ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsTypeRequired.WorkQueueOwner:
											// DBNull.ToString gives an empty string, so a row with
											// no user falls back to the group name.
											string workQueueOwnerName = wqDocument.GetColumn(WorkQueueDocumentQuery.colReportType_WorkQueueOwnerUser).ToString();
											if ( string.IsNullOrEmpty(workQueueOwnerName) )
											{
												workQueueOwnerName = wqDocument.GetColumn(WorkQueueDocumentQuery.colReportType_WorkQueueOwnerGroup).ToString();
											}
											sColRow.Add(workQueueOwnerName);

											break;
										
										default:
											sColRow.Add("");
											break;
									}
									break;
								
								case ReportTemplate.ReportColumnType.ReportType:
									ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType reportColumnReportTypeWorkQueueDocumentsType = (ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType) Enum.Parse(typeof(ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType), reportColumn.ReportTypeKey);
									switch ( reportColumnReportTypeWorkQueueDocumentsType )
									{
										case ReportTemplate.ReportColumnReportTypeWorkQueueDocumentsType.Arrival:
											// Arrival is stored as UTC and written in local time
											// with the report's date format.
											sColRow.Add(((DateTime)wqDocument.GetColumn(WorkQueueDocumentQuery.colReportType_ArrivalDateTime)).ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
											break;

										default:
											sColRow.Add("");
											break;
									};
									break;
								
								case ReportTemplate.ReportColumnType.DocTypeField:
									// There are two types of DocTypeField columns...
									// (1) by field name that immediately identifies the field by document type; and
									// (2) by field ID (called "GlobalField ID" in UI terms) where the FirstFieldAssignment resolves the issue...
									if ( ! string.IsNullOrEmpty(reportColumn.DocTypeFieldName) )
									{
										// Option (1) -- field name immediately identifies the field by document type
										DocTypeField resolvedDocTypeField = new DocTypeField();
										// Option 1 looks the field up by the row's doc type and
										// the column's field name for every row; a name not found
										// gives an empty cell.
										if ( resolvedDocTypeField.LoadByDocTypeAndName(wqDocument.UpToDocumentByDocumentId.DocTypeId.Value, reportColumn.DocTypeFieldName) )
										{
											string cellData = wqDocument.UpToDocumentByDocumentId.GetFieldData(resolvedDocTypeField.Id.Value, (string)null);
											if ( ! string.IsNullOrEmpty(cellData) )
											{
												sColRow.Add(cellData);
											}
											else
											{
												sColRow.Add("");	// because the document may not have any data in this field
											}
										}
										else
										{
											sColRow.Add("");
										}
									}
									else
									{
										// Option (2) -- FirstFieldAssignmentId has the actual Doctype Field ID
										if ( ! docTypeFieldsByDocType.ContainsKey(documentDocTypeId) )
										{
											docTypeFieldsByDocType.Add(documentDocTypeId, new Dictionary<Guid, Guid>());
										}

										// Option 2 resolves the global field to this doc type's
										// field once per doc type and page, then reuses the
										// result.
										if ( ! docTypeFieldsByDocType[documentDocTypeId].ContainsKey(reportColumn.DocTypeFieldId.Value) )
										{
											// Lookup this field by document type...
											if ( reportColumn.UpToDocTypeFieldByDocTypeFieldId.DocTypeId.HasValue )
											{
												// It's already the right (destination) field ID...
												docTypeFieldsByDocType[documentDocTypeId].Add(reportColumn.DocTypeFieldId.Value, reportColumn.DocTypeFieldId.Value);
											}
											else
											{
												// Resolve the destination field ID...
												DocTypeField resolvedDocTypeField = new DocTypeField();
												// If no field of this doc type maps to the global
												// field, no entry is stored and the cell stays
												// empty.
												if ( resolvedDocTypeField.LoadByGlobalField(documentDocTypeId, reportColumn.DocTypeFieldId.Value) )
												{
													docTypeFieldsByDocType[documentDocTypeId].Add(reportColumn.DocTypeFieldId.Value, resolvedDocTypeField.Id.Value);
												}
											}
										}

										// Resolve the cell data...
										if ( docTypeFieldsByDocType[documentDocTypeId].ContainsKey(reportColumn.DocTypeFieldId.Value) )
										{
											string fieldCellData = string.Empty;

											// The Document is loaded at most once per row, even
											// with several field columns.
											if ( ! docSearched )
											{
												docSearched = true;

												Document iDoc = new Document();
												if ( iDoc.LoadByPrimaryKey(wqDocument.DocumentId.Value) )
												{
													cachedDoc = iDoc;
												}
											}
											if ( cachedDoc != null )
											{
												fieldCellData = cachedDoc.GetFieldData(docTypeFieldsByDocType[documentDocTypeId][reportColumn.DocTypeFieldId.Value], (string)null);
											}

											if ( ! string.IsNullOrEmpty(fieldCellData) )
											{
												sColRow.Add(fieldCellData);
											}
											else
											{
												sColRow.Add("");	// because the document may not have any data in this field
											}
										}
										else
										{
											sColRow.Add("");
										}
									}

									break;
								
								case ReportTemplate.ReportColumnType.SystemField:
									switch (reportColumn.SystemFieldTypeKeyEnum.Value)
									{
										case ReportTemplate.ReportColumnSystemField.Catalog:
											sColRow.Add(wqDocument.GetColumn(ReportGenerator.colSystemField_CatalogName).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.CatalogId:
											sColRow.Add(wqDocument.GetColumn(ReportGenerator.colSystemField_CatalogId).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocType:
											sColRow.Add(wqDocument.GetColumn(ReportGenerator.colSystemField_DocTypeName).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocTypeId:
											sColRow.Add(wqDocument.GetColumn(ReportGenerator.colSystemField_DocTypeId).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentCreationDate:
											sColRow.Add(((DateTime)wqDocument.GetColumn(ReportGenerator.colSystemField_DocumentCreationDate)).ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentCreator:
											sColRow.Add(wqDocument.GetColumn(ReportGenerator.colSystemField_DocumentCreator).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentFilename:
											sColRow.Add(wqDocument.GetColumn(ReportGenerator.colSystemField_DocumentFilename).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentFolder:
											sColRow.Add(wqDocument.GetColumn(ReportGenerator.colSystemField_DocumentFolder).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentId:
											sColRow.Add(wqDocument.GetColumn(ReportGenerator.colSystemField_DocumentId).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentModifiedDate:
											sColRow.Add(((DateTime)wqDocument.GetColumn(ReportGenerator.colSystemField_DocumentModifiedDate)).ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentPath:
											sColRow.Add(wqDocument.GetColumn(ReportGenerator.colSystemField_DocumentPath).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.DocumentVersion:
											sColRow.Add(wqDocument.GetColumn(ReportGenerator.colSystemField_DocumentVersion).ToString());
											break;

										case ReportTemplate.ReportColumnSystemField.PagesCaptured:
											sColRow.Add(wqDocument.GetColumn(ReportGenerator.colSystemField_PagesCaptured).ToString());
											break;

										default:
											sColRow.Add("");
											break;
									}
									break;

								default:
									sColRow.Add("");
									break;
							}
						}
						#endregion

						// Okay, segment header record and report row are ready; output them....
						if ( reportTemplate.CreateSegmentHeaders.Value && segmentValueUpdated )
						{
							// Is a segment header row needed...?
							reportWriter.WriteSegmentHeader(reportTemplate.ReportSegmentCollectionByReportTemplateId, segmentValues);

							// Either was columns is displayed; so display the CSV header row again....
							reportWriter.WriteCSVHeader(headerLine, false);
						}

						// Write the report row...
						reportWriter.WriteCSVRecord(sColRow);
					}

					// Next segment to page...
					pagingQuery.es.PageNumber ++;
					// The page's collection is disposed and replaced so the next page starts
					// empty.
					pagingCollection.Dispose();
					pagingCollection = new WorkQueueDocumentCollection();
				}

				// The writer is finished only after every page has been written.
				reportWriter.CloseAndFinish();
			}
			catch (Exception ex)
			{
				// Any failure while building, reading or writing is formatted with the template
				// name and the original message, logged at Error level and rethrown as a new
				// Exception carrying that text.
				string error = String.Format(ResourceFiles.LocalizedResources.SR_ReportGenerator_Error_CannotCreateReport, reportTemplate.Name, ex.Message);

				LogHelper.Log(error, System.Diagnostics.TraceEventType.Error, LogCategories.Workflow);

				throw new Exception(error);
			}
		}

		public static WorkQueueDocumentCollection LoadByIdsBatch(List<Guid> ids)
		{
			WorkQueueDocumentCollection result = new WorkQueueDocumentCollection();
			if ( ids == null || ids.Count == 0 ) return result;

			// The Id property's column name comes from metadata so the SQL uses the stored column
			// name; if no column is found an empty collection is returned.
			esColumnMetadata col = WorkQueueDocumentMetadata.Meta().Columns.FindByPropertyName("Id");
			if ( col == null ) return result;

			string tableName = WorkQueueDocumentMetadata.Meta().Source;

			StringBuilder sql = new StringBuilder();
			sql.AppendFormat(
				"SELECT * FROM [{0}] WHERE [{1}] IN (",
				tableName, col.Name);

			esParameters parms = new esParameters();
			for ( int i = 0; i < ids.Count; i++ )
			{
				if ( i > 0 ) sql.Append(",");
				sql.AppendFormat("@p{0}", i);
				parms.Add("p" + i, ids[i]);
			}
			sql.Append(")");
			result.Load(esQueryType.SQL, sql.ToString(), parms);

			return result;
		}

		/// <summary>
		/// Copies the collection's entity references into a new List in enumeration order.
		/// </summary>
		public static implicit operator List<WorkQueueDocument>(WorkQueueDocumentCollection coll)
		{
			List<WorkQueueDocument> list = new List<WorkQueueDocument>();

			foreach ( WorkQueueDocument entity in coll )
			{
				list.Add(entity);
			}

			return list;
		}

		#region Housekeeping methods

		protected override IMetadata Meta
		{
			get
			{
				return WorkQueueDocumentMetadata.Meta();
			}
		}

		/// <summary>
		/// Hands the base class the same lazily created query that Query exposes.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if ( this.query == null )
			{
				this.query = new WorkQueueDocumentQuery();
				this.InitQuery(this.query);
			}
			return this.query;
		}

		/// <summary>
		/// Wraps each loaded DataRow in a WorkQueueDocument entity.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new WorkQueueDocument(row);
		}

		protected override esEntity CreateEntity()
		{
			return new WorkQueueDocument();
		}

		#endregion

		[System.ComponentModel.Browsable(false)]
		public WorkQueueDocumentQuery Query
		{
			get
			{
				// InitQuery runs once when the query is created, before it is first used.
				if ( this.query == null )
				{
					this.query = new WorkQueueDocumentQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}

		/// <summary>
		/// Setting the field to null makes the next Query access build a fresh query.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// The given query replaces the shared one, so later Query calls return it; it is
		/// initialized before loading.
		/// </summary>
		public bool Load(WorkQueueDocumentQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		public WorkQueueDocument AddNew()
		{
			// The base class creates the entity, and the as cast returns null if it is not a
			// WorkQueueDocument.
			WorkQueueDocument entity = base.AddNewEntity() as WorkQueueDocument;
			return entity;
		}

		public WorkQueueDocument FindByPrimaryKey(Guid id)
		{
			// Returns null when the base lookup finds nothing or its result is not a
			// WorkQueueDocument.
			return base.FindByPrimaryKey(id) as WorkQueueDocument;
		}

		/// <summary>
		/// Adapts the non-generic enumerator, casting each item with as, so an item that is not a
		/// WorkQueueDocument yields null.
		/// </summary>
		IEnumerator<WorkQueueDocument> IEnumerable<WorkQueueDocument>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = this;
			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();

			while ( iterator.MoveNext() )
			{
				yield return iterator.Current as WorkQueueDocument;
			}
		}
	}
}
