/*
 * Builds raw SQL text for the document version table and runs it through the EntitySpaces
 * collection's Load and ExecuteScalar, taking table and column names from each entity's es.Source
 * and the metadata ColumnNames. Static helpers return a new collection, a count or an inventory
 * object, while instance loaders fill this collection in place. Several queries select "current
 * major" rows: minor version 0 at the highest major of a document. The permission-filtered loader
 * and counter share one join list and where clause across three UNION branches (user, group and
 * creator permission), then page or count the distinct versions. The remaining members connect the
 * collection to its lazily built query object and its entity factory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	
	/// <summary>
	/// Immutable pair of totals returned by GetSemanticDocumentInventory; the private setters fix
	/// both values at construction.
	/// </summary>
	public sealed class SemanticDocumentInventory
	{
		public SemanticDocumentInventory(long documents, long pages)
		{
			this.Documents = documents;
			this.Pages = pages;
		}

		public long Documents { get; private set; }
		public long Pages { get; private set; }
	}

	[Serializable]
	[XmlType("DocumentVersionCollection")]
	public class DocumentVersionCollection : esDocumentVersionCollection
		, IEnumerable<DocumentVersion>
	{
		/// <summary>
		/// Runs two separate scalar queries over one shared FROM/WHERE fragment. The derived table
		/// finds, per document, the highest major among its minor-0 rows. Joining back on both
		/// document and major picks the rows at that major, and the outer minor = 0 filter keeps
		/// only the major row itself.
		/// </summary>
		public static SemanticDocumentInventory GetSemanticDocumentInventory()
		{
			// The entity is created only to read its table name.
			var version = new DocumentVersion();
			string table = version.es.Source;
			string fromWhere = string.Format(
@"
FROM [{0}] AS [SemanticVersion]
INNER JOIN (
    SELECT [{1}], MAX([{2}]) AS [CurrentMajor]
    FROM [{0}]
    WHERE [{3}] = 0
    GROUP BY [{1}]
) AS [SemanticCurrent]
    ON [SemanticCurrent].[{1}] = [SemanticVersion].[{1}]
    AND [SemanticCurrent].[CurrentMajor] = [SemanticVersion].[{2}]
WHERE [SemanticVersion].[{3}] = 0",
				table,
				DocumentVersionMetadata.ColumnNames.DocumentId,
				DocumentVersionMetadata.ColumnNames.VersionMajor,
				DocumentVersionMetadata.ColumnNames.VersionMinor);

			// COUNT_BIG returns bigint, which Convert.ToInt64 takes without narrowing; when no
			// rows match it returns 0.
			long documentCount = Convert.ToInt64(new DocumentVersionCollection()
				.ExecuteScalar(
					esQueryType.Text,
					"SELECT COUNT_BIG(*) " + fromWhere));
			// A version whose PagesCaptured is 0, negative or NULL counts as one page, since NULL
			// > 0 is not true and falls to ELSE 1. For example, rows with 5, 0 and NULL give 5 + 1
			// + 1 = 7. COALESCE turns the NULL SUM of an empty set into 0.
			long pageCount = Convert.ToInt64(new DocumentVersionCollection()
				.ExecuteScalar(
					esQueryType.Text,
					string.Format(
						@"SELECT COALESCE(SUM(CAST(CASE WHEN [SemanticVersion].[{0}] > 0 THEN [SemanticVersion].[{0}] ELSE 1 END AS bigint)), 0) ",
						DocumentVersionMetadata.ColumnNames.PagesCaptured) + fromWhere));

			return new SemanticDocumentInventory(documentCount, pageCount);
		}

		/// <summary>
		/// Keyset paging: fills this collection with up to pageSize current-major versions whose
		/// document type belongs to catalogId, ordered by version Id. Pass the last Id of the
		/// previous page as afterVersionId to continue; pass null for the first page. Returns the
		/// result of Load.
		/// </summary>
		public bool LoadCurrentMajorsByCatalogAfter(
			Guid catalogId,
			Guid? afterVersionId,
			int pageSize)
		{
			// pageSize is bound to TOP, so it must lie in 1..1000. For example, 0 or 1001 throws
			// before any SQL is built.
			if (pageSize < 1 || pageSize > 1000)
				throw new ArgumentOutOfRangeException("pageSize");

			var version = new DocumentVersion();
			var document = new Document();
			var docType = new DocType();
			var sql = new StringBuilder();
			sql.Append("SELECT TOP (@pageSize) ");
			sql.AppendFormat("[{0}].* ", version.es.Source);
			sql.AppendFormat("FROM [{0}] ", version.es.Source);
			sql.AppendFormat("INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] ",
				document.es.Source, version.es.Source, DocumentVersionMetadata.ColumnNames.DocumentId, DocumentMetadata.ColumnNames.Id);
			sql.AppendFormat("INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] ",
				docType.es.Source, document.es.Source, DocumentMetadata.ColumnNames.DocTypeId, DocTypeMetadata.ColumnNames.Id);
			sql.AppendFormat("WHERE [{0}].[{1}] = @catalogId ",
				docType.es.Source, DocTypeMetadata.ColumnNames.CatalogId);
			// The cursor condition is added only when a value exists, matching the conditional
			// parameter added further down; the SQL text and the parameter list must stay in step.
			if (afterVersionId.HasValue)
				sql.AppendFormat("AND [{0}].[{1}] > @afterVersionId ",
					version.es.Source, DocumentVersionMetadata.ColumnNames.Id);
			sql.AppendFormat("AND [{0}].[{1}] = 0 ",
				version.es.Source, DocumentVersionMetadata.ColumnNames.VersionMinor);
			// This correlated subquery finds the highest major among minor-0 rows of the same
			// document. Combined with the minor = 0 filter, it keeps only each document's current
			// major row.
			sql.AppendFormat("AND [{0}].[{1}] = (SELECT MAX([CurrentVersion].[{1}]) FROM [{0}] AS [CurrentVersion] ",
				version.es.Source, DocumentVersionMetadata.ColumnNames.VersionMajor);
			sql.AppendFormat("WHERE [CurrentVersion].[{0}] = [{1}].[{0}] AND [CurrentVersion].[{2}] = 0)",
				DocumentVersionMetadata.ColumnNames.DocumentId, version.es.Source, DocumentVersionMetadata.ColumnNames.VersionMinor);
			// Ordering by Id matches the > @afterVersionId cursor, so each page starts after the
			// last Id of the one before.
			sql.AppendFormat(" ORDER BY [{0}].[{1}]",
				version.es.Source, DocumentVersionMetadata.ColumnNames.Id);

			var parameters = new esParameters();
			parameters.Add("catalogId", catalogId);
			parameters.Add("pageSize", pageSize);
			if (afterVersionId.HasValue)
				parameters.Add("afterVersionId", afterVersionId.Value);

			return this.Load(esQueryType.Text, sql.ToString(), parameters);
		}

		/// <summary>
		/// Load DocumentVersion rows by a list of primary key IDs efficiently using a single SQL query.
		/// </summary>
		public static DocumentVersionCollection LoadByIdsBatch(List<Guid> ids)
		{
			// Null or empty input returns an empty collection without querying the database.
			var col = new DocumentVersionCollection();
			if (ids == null || ids.Count == 0)
				return col;

			string table = new DocumentVersion().es.Source;
			var sql = new StringBuilder();
			sql.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (", table, DocumentVersionMetadata.ColumnNames.Id);
			var parms = new esParameters();
			// Each id gets its own named parameter, so three ids produce IN (@p0,@p1,@p2).
			// Duplicate ids still match each row once. SQL Server caps a command at 2100
			// parameters, which bounds the list length.
			for (int i = 0; i < ids.Count; i++)
			{
				if (i > 0) sql.Append(",");
				sql.AppendFormat("@p{0}", i);
				parms.Add("p" + i, ids[i]);
			}
			sql.Append(")");
			col.Load(esQueryType.Text, sql.ToString(), parms);
			return col;
		}

		/// <summary>
		/// Load the major DocumentVersion rows (minor version 0) for the supplied documents without
		/// materializing their retained minor revisions.
		/// </summary>
		public static DocumentVersionCollection LoadMajorsByDocumentIdsBatch(
			List<Guid> documentIds)
		{
			// Null or empty input returns an empty collection without a query.
			var col = new DocumentVersionCollection();
			if (documentIds == null || documentIds.Count == 0)
				return col;

			var version = new DocumentVersion();
			var sql = new StringBuilder();
			sql.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (", version.es.Source,
				DocumentVersionMetadata.ColumnNames.DocumentId);
			var parms = new esParameters();
			// Builds the same @p0, @p1, … parameter list as LoadByIdsBatch, here matched against
			// DocumentId.
			for (int i = 0; i < documentIds.Count; i++)
			{
				if (i > 0) sql.Append(",");
				sql.AppendFormat("@p{0}", i);
				parms.Add("p" + i, documentIds[i]);
			}
			// Every minor-0 row of each listed document is returned, one per major, not only the
			// highest. For example, versions 1.0, 1.1 and 2.0 yield 1.0 and 2.0.
			sql.AppendFormat(") AND [{0}] = 0",
				DocumentVersionMetadata.ColumnNames.VersionMinor);
			col.Load(esQueryType.Text, sql.ToString(), parms);
			return col;
		}

		/// <summary>
		/// Doubles each closing bracket so a name can sit inside [ ]. For example, a]b becomes
		/// a]]b, which SQL Server reads back as a]b; null stays null.
		/// </summary>
		private static string QuoteIdentifierPart(string name)
		{
			return name == null ? null : name.Replace("]", "]]");
		}

		// 6.1.16916 (09-09-2014): Added support for SortDirection
		public bool LoadAllVersionsByUserPaged(
			Guid docId, System.Guid userId, GridColumn.TypeOfGrid? gridType, int pageNumber, int pageSize,
			string orderTable, string orderColumn, string orderCustom, bool orderDescending,
			ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems,
			params esQueryItem[] fieldsToReturn)
		{
			#region Init variables
			// Fills this collection with one page of the versions of docId that pass the
			// view-permission check. Permission rows are matched against the ids returned here,
			// which are bound as an IN-list in every UNION branch.
			Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
			DocumentVersionFile dvf = new DocumentVersionFile();
			Document doc = new Document();
			DocType dt = new DocType();
			Catalog c = new Catalog();
			DocTypePermission dtp = new DocTypePermission();
			GroupMembership gm = new GroupMembership();
			ApprovalProcessStatus aps = new ApprovalProcessStatus();
			DocumentPacketCompletion dpc = new DocumentPacketCompletion();
			// Pages start at 1: pageNumber 3 with pageSize 20 gives ROW_NUMBER values 41 to 60
			// inclusive.
			int rowFirst = ((pageNumber - 1) * pageSize) + 1;
			int rowLast = (pageNumber * pageSize);
			string orderDirection = "ASC";
			if (orderDescending)
				orderDirection = "DESC";
			// These two special orderColumn values switch to sort keys from joined tables instead
			// of orderTable/orderColumn. Approval status sorts by document type name, then status
			// type. Packet completion sorts by completion type, then file base name.
			bool orderColumnIsApprovalProcessStatus =
				(orderColumn == "OrderByApprovalProcessStatus");
			bool orderColumnIsPacketCompletion =
				(orderColumn == "OrderByPacketCompletion");
			string secondarySortColumn = "";
			// Sorting by major version on this table adds the minor version as a second key, so
			// 2.0, 2.1 and 2.2 keep their order within a major.
			if ((orderTable == this.es.Source) && (orderColumn == "VersionMajor"))
				secondarySortColumn = DocumentVersionMetadata.ColumnNames.VersionMinor;
			// The caller's table and column names are bracket-escaped before being formatted into
			// the SQL. secondarySortColumn comes from metadata and is inserted as is.
			string safeOrderTable = QuoteIdentifierPart(orderTable);
			string safeOrderColumn = QuoteIdentifierPart(orderColumn);

			string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);
			string sColumns = "";
			// An explicit field list limits the columns read from the numbered rows; otherwise
			// every column of this table is returned. The loop leaves a trailing comma, which
			// Substring removes.
			if (fieldsToReturn != null && fieldsToReturn.Length > 0)
			{
				foreach (esQueryItem fieldName in fieldsToReturn)
				{
					sColumns += string.Format(" [{0}].[{1}],", this.es.Source, fieldName);
				}
				sColumns = sColumns.Substring(0, (sColumns.Length - 1));
			}
			else
				sColumns = string.Format(" [{0}].*", es.Source);

			esParameters parms = new esParameters();
			#endregion

			StringBuilder sb;
			StringBuilder sbJoin;
			StringBuilder sbWhere;
			StringBuilder sb1;
			StringBuilder sb8;

			#region Build queries
			// Each branch exposes its sort keys under the fixed aliases AdmOrderByColumn and, when
			// there is a second key, AdmOrderByColumn2, so the outer ROW_NUMBER can name them.
			// This if/else chain must stay in the same order as the one in the ROW_NUMBER block.
			sb = new StringBuilder();
			if (secondarySortColumn != "")
				sb.AppendFormat("SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [AdmOrderByColumn], [{1}].[{3}] AS [AdmOrderByColumn2]", es.Source, safeOrderTable, safeOrderColumn, secondarySortColumn);
			else if (orderColumnIsPacketCompletion)
				sb.AppendFormat("SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [AdmOrderByColumn], [{3}].[{4}] AS [AdmOrderByColumn2]",
					es.Source, dpc.es.Source, DocumentPacketCompletionMetadata.ColumnNames.CompletionType,
					dvf.es.Source, DocumentVersionFileMetadata.ColumnNames.BaseName);
			else if (orderColumnIsApprovalProcessStatus)
                sb.AppendFormat("SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [AdmOrderByColumn], [{3}].[{4}] AS [AdmOrderByColumn2]",
                    es.Source, dt.es.Source, DocTypeMetadata.ColumnNames.Name, aps.es.Source, ApprovalProcessStatusMetadata.ColumnNames.StatusType);
			else
                sb.AppendFormat("SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [AdmOrderByColumn]", es.Source, safeOrderTable, safeOrderColumn);
            sb.AppendFormat("FROM [{0}]", es.Source);

			// One join list serves all three UNION branches. The file, permission and
			// group-membership joins can produce several rows for one version; the outer SELECT
			// DISTINCT of version columns reduces these to one row per version.
			sbJoin = new StringBuilder();
			sbJoin.AppendFormat(
					" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
					dvf.es.Source, es.Source,
					DocumentVersionMetadata.ColumnNames.Id,
					dvf.es.Source,
					DocumentVersionFileMetadata.ColumnNames.DocumentVersionId
				);
			sbJoin.AppendFormat(
					" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
					doc.es.Source, es.Source,
					DocumentVersionMetadata.ColumnNames.DocumentId,
					doc.es.Source,
					DocumentMetadata.ColumnNames.Id
				);
			sbJoin.AppendFormat(
					" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
					dt.es.Source, doc.es.Source,
					DocumentMetadata.ColumnNames.DocTypeId,
					dt.es.Source,
					DocTypeMetadata.ColumnNames.Id
				);
			sbJoin.AppendFormat(
					" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
					c.es.Source, dt.es.Source,
					DocTypeMetadata.ColumnNames.CatalogId,
					c.es.Source,
					CatalogMetadata.ColumnNames.Id
				);
			sbJoin.AppendFormat(
				" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
				dtp.es.Source, doc.es.Source,
				DocumentMetadata.ColumnNames.DocTypeId,
				dtp.es.Source,
				DocTypePermissionMetadata.ColumnNames.DocTypeId
			);
			sbJoin.AppendFormat(
				" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
				gm.es.Source, dtp.es.Source,
				DocTypePermissionMetadata.ColumnNames.GroupId,
				gm.es.Source,
				GroupMembershipMetadata.ColumnNames.GroupId
			);
			// The approval status join is limited to the process whose id comes from orderCustom.
			// A document with no status row for that process still appears, with a NULL second
			// sort key. For packet completion, the join text comes from PacketCompletion, which
			// receives parms and orderCustom.
			if (orderColumnIsApprovalProcessStatus)
                sbJoin.AppendFormat(
                    " LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId",
                    aps.es.Source, doc.es.Source,
                    DocumentMetadata.ColumnNames.Id,
                    ApprovalProcessStatusMetadata.ColumnNames.DocumentId,
                    ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessId
                );
			else if (orderColumnIsPacketCompletion)
				sbJoin.Append(PacketCompletion.GetPacketCompletionJoin(parms, orderCustom));

			// The base filter keeps versions of docId whose permission row allows viewing. In the
			// approval-queue grid, a permission to view in the approval queue also qualifies. The
			// parenthesis opened here closes after the optional OR, keeping the OR inside the AND.
			sbWhere = new StringBuilder();
			sbWhere.AppendFormat(" WHERE [{0}].[{1}] = @docId",
					doc.es.Source,
					DocumentMetadata.ColumnNames.Id
				);
			sbWhere.AppendFormat("  AND ([{0}].[{1}] = 1",
					dtp.es.Source,
					DocTypePermissionMetadata.ColumnNames.AllowDocView
				);
			if (gridType == GridColumn.TypeOfGrid.ApprovalQueue)
				sbWhere.AppendFormat("   OR [{0}].[{1}] = 1",
						dtp.es.Source,
						DocTypePermissionMetadata.ColumnNames.AllowDocViewInApprovalQueue
					);
            sbWhere.Append(")");
			// Grid column filters are appended to the join and where builders and their parameters
			// to parms, all by reference. This happens before the builders are copied into the
			// three branches.
			GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.AllVersions, columnFilters, false,
				ref sbJoin, ref sbWhere, ref parms, columnInfoItems);

			// The three branches differ only in how the permission row applies. User type matches
			// its UserId, Group type matches a group member's UserId, and Creator type matches the
			// document creator, each against the same id list. UNION removes rows repeated across
			// branches.
			sb1 = new StringBuilder();
			sb1.AppendFormat(" {0} ", sb.ToString());
			sb1.AppendFormat(" {0} ", sbJoin.ToString());
			sb1.AppendFormat(" {0} ", sbWhere.ToString());
			sb1.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] IN ({4}))",
				dtp.es.Source, DocTypePermissionMetadata.ColumnNames.Type, GuidType.User.ToString(),
				DocTypePermissionMetadata.ColumnNames.UserId, userIdInClauseParams);

			sb1.AppendFormat(" UNION {0} ", sb.ToString());
			sb1.AppendFormat(" {0} ", sbJoin.ToString());
			sb1.AppendFormat(" {0} ", sbWhere.ToString());
			sb1.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))",
				dtp.es.Source, DocTypePermissionMetadata.ColumnNames.Type, GuidType.Group.ToString(),
				gm.es.Source, GroupMembershipMetadata.ColumnNames.UserId, userIdInClauseParams);

			sb1.AppendFormat(" UNION {0} ", sb.ToString());
			sb1.AppendFormat(" {0} ", sbJoin.ToString());
			sb1.AppendFormat(" {0} ", sbWhere.ToString());
			sb1.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))",
				dtp.es.Source, DocTypePermissionMetadata.ColumnNames.Type, GuidType.Creator.ToString(),
				doc.es.Source, DocumentMetadata.ColumnNames.CreatedByUserId, userIdInClauseParams);
			#endregion

			#region Build query including ROW_NUMBER
			// A CTE numbers the distinct permitted versions by the aliased sort keys in the chosen
			// direction; the final SELECT keeps only the rows from @rowFirst to @rowLast.
			sb8 = new StringBuilder();
			sb8.AppendFormat("WITH [DravobexRowWithStatement] AS (");
			if (secondarySortColumn != "")
				sb8.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}, [AdmOrderByColumn2] {1}) AS [AdmRow]", sColumns, orderDirection);
			else if (orderColumnIsPacketCompletion)
                sb8.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}, [AdmOrderByColumn2] {1}) AS [AdmRow]", sColumns, orderDirection);
			else if (orderColumnIsApprovalProcessStatus)
                sb8.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}, [AdmOrderByColumn2] {1}) AS [AdmRow]", sColumns, orderDirection);
			else
                sb8.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}) AS [AdmRow]", sColumns, orderDirection);
			sb8.AppendFormat(" FROM ( SELECT DISTINCT [{0}].*", es.Source);
			sb8.AppendFormat(" FROM ( {0} )", sb1.ToString());
			sb8.AppendFormat(" AS [{0}])", es.Source);
			sb8.AppendFormat(" AS [{0}])", es.Source);
			sb8.AppendFormat(" SELECT * FROM [DravobexRowWithStatement]");
			sb8.AppendFormat(" WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");
			#endregion
			
			// Parameters are added after the text is complete. Their names must match placeholders
			// used above, including the user id IN-list built by Common.
			Common.AddUserIdInClauseParamValues(parms, userIds);
			parms.Add("docId", docId);
			parms.Add("userId", userId);
			parms.Add("rowFirst", rowFirst);
			parms.Add("rowLast", rowLast);
			// When sorting by approval status, orderCustom must be a Guid string; otherwise new
			// Guid throws before the query runs.
			if (orderColumnIsApprovalProcessStatus)
                parms.Add("approvalProcessId", new Guid(orderCustom));
			return this.Load(esQueryType.Text, sb8.ToString(), parms);
		}

		/// <summary>
		/// Load the highest-major DocumentVersion row for each of the given document IDs in a single SQL query
		/// using a grouped MAX subquery.
		/// </summary>
		public static DocumentVersionCollection LoadCurrentMajorsByDocumentIds(List<Guid> documentIds)
		{
			// Null or empty input returns an empty collection without a query.
			var col = new DocumentVersionCollection();
			if (documentIds == null || documentIds.Count == 0)
				return col;

			string tableName = new DocumentVersion().es.Source;
			var inClause = new System.Text.StringBuilder();
			var parms = new esParameters();
			// One parameter set serves both the grouped subquery and the outer filter, since
			// inList is used in both places.
			for (int i = 0; i < documentIds.Count; i++)
			{
				if (i > 0) inClause.Append(",");
				inClause.AppendFormat("@p{0}", i);
				parms.Add("p" + i, documentIds[i]);
			}
			string inList = inClause.ToString();

			var sb = new System.Text.StringBuilder();
			sb.AppendFormat("SELECT [t1].* FROM [{0}] AS [t1]", tableName);
			// Unlike the inventory query, this MAX includes minor revisions. A document with 2.0,
			// 3.0 and 3.1 yields 3.0, while one with only 2.0 and 3.1 yields no row.
			sb.AppendFormat(" INNER JOIN (SELECT [{0}], MAX([{1}]) AS [MaxMajor] FROM [{2}]",
				DocumentVersionMetadata.ColumnNames.DocumentId,
				DocumentVersionMetadata.ColumnNames.VersionMajor,
				tableName);
			sb.AppendFormat(" WHERE [{0}] IN ({1}) GROUP BY [{0}]) AS [m]",
				DocumentVersionMetadata.ColumnNames.DocumentId, inList);
			sb.AppendFormat(" ON [t1].[{0}] = [m].[{0}] AND [t1].[{1}] = [m].[MaxMajor]",
				DocumentVersionMetadata.ColumnNames.DocumentId,
				DocumentVersionMetadata.ColumnNames.VersionMajor);
			sb.AppendFormat(" WHERE [t1].[{0}] = 0 AND [t1].[{1}] IN ({2})",
				DocumentVersionMetadata.ColumnNames.VersionMinor,
				DocumentVersionMetadata.ColumnNames.DocumentId, inList);

			col.Load(esQueryType.Text, sb.ToString(), parms);
			return col;
		}

		/// <summary>
		/// Loads every version row of docId whose ActionType is the literal 'Annotations'. The
		/// table and column names are written directly rather than read from metadata.
		/// </summary>
		public bool LoadAllAnnotationVersions(Guid docId)
		{
			StringBuilder sb = new StringBuilder();
			esParameters parms = new esParameters();
			sb.AppendLine("select * from DocumentVersion");
			sb.AppendLine("where ActionType = 'Annotations'");
			sb.AppendLine("and DocumentId = @docId");
			parms.Add("docId", docId);
			return this.Load(esQueryType.Text, sb.ToString(), parms);
		}

		/// <summary>
		/// Builds the same joins and three permission branches as the paged loader, without sort
		/// columns, the approval-queue alternative or paging, and returns how many distinct
		/// versions pass.
		/// </summary>
		public static int GetCountByUser(Guid docId, System.Guid userId, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
		{
			#region Init variables
			Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
			// dvc supplies the table name and also runs the final scalar query.
			DocumentVersionCollection dvc = new DocumentVersionCollection();
			DocumentVersionFile dvf = new DocumentVersionFile();
			Document doc = new Document();
			DocType dt = new DocType();
			Catalog c = new Catalog();
			DocTypePermission dtp = new DocTypePermission();
			GroupMembership gm = new GroupMembership();

			string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);
			#endregion
			#region Build initial query
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]",
					dvc.es.Source
				);

			StringBuilder sbJoin = new StringBuilder();
			sbJoin.AppendFormat(
					" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
					dvf.es.Source, dvc.es.Source,
					DocumentVersionMetadata.ColumnNames.Id,
					dvf.es.Source,
					DocumentVersionFileMetadata.ColumnNames.DocumentVersionId
				);
			sbJoin.AppendFormat(
					" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
					doc.es.Source, dvc.es.Source,
					DocumentVersionMetadata.ColumnNames.DocumentId,
					doc.es.Source,
					DocumentMetadata.ColumnNames.Id
				);
			sbJoin.AppendFormat(
					" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
					dt.es.Source, doc.es.Source,
					DocumentMetadata.ColumnNames.DocTypeId,
					dt.es.Source,
					DocTypeMetadata.ColumnNames.Id
				);
			sbJoin.AppendFormat(
					" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
					c.es.Source, dt.es.Source,
					DocTypeMetadata.ColumnNames.CatalogId,
					c.es.Source,
					CatalogMetadata.ColumnNames.Id
				);
			sbJoin.AppendFormat(
				" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
				dtp.es.Source, doc.es.Source,
				DocumentMetadata.ColumnNames.DocTypeId,
				dtp.es.Source,
				DocTypePermissionMetadata.ColumnNames.DocTypeId
			);
			sbJoin.AppendFormat(
				" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
				gm.es.Source, dtp.es.Source,
				DocTypePermissionMetadata.ColumnNames.GroupId,
				gm.es.Source,
				GroupMembershipMetadata.ColumnNames.GroupId
			);

			StringBuilder sbWhere = new StringBuilder();
			sbWhere.AppendFormat(" WHERE [{0}].[{1}] = @docId",
					dvc.es.Source,
					DocumentVersionMetadata.ColumnNames.DocumentId
				);
			sbWhere.AppendFormat("  AND [{0}].[{1}] = 1",
					dtp.es.Source,
					DocTypePermissionMetadata.ColumnNames.AllowDocView
				);

			esParameters parms = new esParameters();
			GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.AllVersions, columnFilters, false,
				ref sbJoin, ref sbWhere, ref parms, columnInfoItems);
			#endregion
			#region Build complete query
			StringBuilder sb1 = new StringBuilder();
			sb1.AppendFormat(" {0} ", sb.ToString());
			sb1.AppendFormat(" {0} ", sbJoin.ToString());
			sb1.AppendFormat(" {0} ", sbWhere.ToString());
			sb1.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] IN ({4}))",
				dtp.es.Source, DocTypePermissionMetadata.ColumnNames.Type, GuidType.User.ToString(),
				DocTypePermissionMetadata.ColumnNames.UserId, userIdInClauseParams);

			sb1.AppendFormat(" UNION {0} ", sb.ToString());
			sb1.AppendFormat(" {0} ", sbJoin.ToString());
			sb1.AppendFormat(" {0} ", sbWhere.ToString());
			sb1.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))",
				dtp.es.Source, DocTypePermissionMetadata.ColumnNames.Type, GuidType.Group.ToString(),
				gm.es.Source, GroupMembershipMetadata.ColumnNames.UserId, userIdInClauseParams);

			sb1.AppendFormat(" UNION {0} ", sb.ToString());
			sb1.AppendFormat(" {0} ", sbJoin.ToString());
			sb1.AppendFormat(" {0} ", sbWhere.ToString());
			sb1.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))",
				dtp.es.Source, DocTypePermissionMetadata.ColumnNames.Type, GuidType.Creator.ToString(),
				doc.es.Source, DocumentMetadata.ColumnNames.CreatedByUserId, userIdInClauseParams);
			#endregion

			#region Build query including count
			// Counting over a SELECT DISTINCT of version columns counts each version once, even
			// when joins produced several rows for it.
			StringBuilder sb8 = new StringBuilder();
			sb8.AppendFormat("SELECT COUNT(*)", new object[0]);
			sb8.AppendFormat(" FROM (SELECT DISTINCT [{0}].*", dvc.es.Source.ToString());
			sb8.AppendFormat(" FROM ( {0} )", sb1.ToString());
			sb8.AppendFormat(" AS [{0}])", dvc.es.Source);
			sb8.AppendFormat(" AS [{0}]", dvc.es.Source);
			#endregion
			
			Common.AddUserIdInClauseParamValues(parms, userIds);
			parms.Add("docId", docId);
			parms.Add("userId", userId);
			// COUNT(*) yields an int, so the boxed scalar unboxes directly with the cast.
			return (int)dvc.ExecuteScalar(esQueryType.Text, sb8.ToString(), parms);
		}

		/// <summary>
		/// Copies the entities into a new list in enumeration order. The list is separate from the
		/// collection, but both hold references to the same entity objects.
		/// </summary>
		public static implicit operator List<DocumentVersion>(DocumentVersionCollection coll)
		{
			List<DocumentVersion> list = new List<DocumentVersion>();

			foreach (DocumentVersion emp in (IEnumerable<DocumentVersion>)coll)
				list.Add(emp);

			return list;
		}

		protected override IMetadata Meta
		{
			get { return DocumentVersionMetadata.Meta(); }
		}

		/// <summary>
		/// Builds and initializes the query on first use. The Query property does the same, so both
		/// share the one query field.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new DocumentVersionQuery();
				this.InitQuery(query);
			}
			return this.query;
		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new DocumentVersion(row);
		}

		protected override esEntity CreateEntity()
		{
			return new DocumentVersion();
		}

		#region Query Logic

		[Browsable(false)]
		public DocumentVersionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new DocumentVersionQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// After the reset, the next Query or GetDynamicQuery access builds a fresh, initialized
		/// query.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's and initializes it for this collection. It
		/// then loads through the Query property, which now returns that same object.
		/// </summary>
		public bool Load(DocumentVersionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}

		#endregion

		public DocumentVersion AddNew()
		{
			// The as cast returns null instead of throwing if the base gives back a different
			// entity type.
			DocumentVersion entity = base.AddNewEntity() as DocumentVersion;

			return entity;
		}

		public DocumentVersion FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as DocumentVersion;
		}

		#region IEnumerable<DocumentVersion> Members

		/// <summary>
		/// Wraps the non-generic enumerator and casts each item with as, so an item that is not a
		/// DocumentVersion would come out as null.
		/// </summary>
		IEnumerator<DocumentVersion> IEnumerable<DocumentVersion>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();
			while (iterator.MoveNext())
				yield return iterator.Current as DocumentVersion;
		}

		#endregion

		/// <summary>
		/// Shared by Query, GetDynamicQuery, Load and QueryReset; null means no query has been
		/// built yet.
		/// </summary>
		private DocumentVersionQuery query;
	}
}
