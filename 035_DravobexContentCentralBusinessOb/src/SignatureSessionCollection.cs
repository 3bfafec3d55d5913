/*
 * Provides the EntitySpaces collection for SignatureSession rows plus hand-built SQL for the
 * signature queue. Both the paged loader and the count call one builder, which first loads the doc
 * types the user may view, then builds a common table expression. It selects distinct incomplete
 * regular sessions on each document's latest major version, adds one or two sort key columns
 * numbered by ROW_NUMBER, and ends with either a COUNT or a page window. The count runs inside
 * SqlDeadlockRetry.Execute. The remaining members are EntitySpaces plumbing around a lazily
 * created query object shared by Query, GetDynamicQuery and Load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("SignatureSessionCollection")]
	public class SignatureSessionCollection : esSignatureSessionCollection, IEnumerable<SignatureSession>
	{
		/// <summary>
		/// Deletes every session whose CreatedUtc is more than 30 days before the server's current
		/// UTC time, complete or not; it runs through a fresh collection, so rows loaded in this
		/// instance are not changed.
		/// </summary>
		public void DeleteExpiredSessions()
		{
			SignatureSessionCollection col = new SignatureSessionCollection();

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("DELETE FROM [{0}]", col.es.Source);
			sb.AppendFormat(" WHERE [{0}].[{1}] < DATEADD(DAY, -30, GETUTCDATE())", col.es.Source, SignatureSession.ColumnNames.CreatedUtc);
			col.ExecuteNonQuery(esQueryType.Text, sb.ToString());
		}

		public static SignatureSessionCollection LoadByIdsBatch(List<Guid> ids)
		{
			SignatureSessionCollection col = new SignatureSessionCollection();
			if(ids == null || ids.Count == 0)
				return col;

			SignatureSession dummy = new SignatureSession();
			string source = dummy.es.Source;
			
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("SELECT [{0}], [{1}], [{2}] FROM [{3}] WHERE [{0}] IN (", 
				SignatureSession.ColumnNames.Id, SignatureSession.ColumnNames.DocumentId, 
				SignatureSession.ColumnNames.CreatedUtc, source);

			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			for(int i = 0; i < ids.Count; i++)
			{
				if(i > 0)
					sb.Append(",");
				
				string paramName = "p" + i;
				sb.AppendFormat("@{0}", paramName);
				parms.Add(paramName, ids[i]);
			}
			sb.Append(")");

			col.Load(esQueryType.Text, sb.ToString(), parms);
			return col;
		}

		/// <summary>
		/// The core count query is passed as a delegate to SqlDeadlockRetry.Execute along with a
		/// label and a category.
		/// </summary>
		public static int GetCountOfIncompleteSessionsForWhichUserHasDocTypePermission(User user,
			Guid? documentId, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
		{
			Func<int> executeStatement = () =>
				GetCountOfIncompleteSessionsForWhichUserHasDocTypePermissionCore(user, documentId,
					columnFilters, columnInfoItems);

			return SqlDeadlockRetry.Execute(executeStatement,
				"SignatureSessionCollection.GetCountOfIncompleteSessionsForWhichUserHasDocTypePermission",
				"Workflow");
		}

		/// <summary>
		/// Page number and size 0 are harmless here because the row window parameters are added
		/// only for page queries; ordering by Id as text just gives ROW_NUMBER a sort key. The
		/// COUNT(*) scalar is cast to int.
		/// </summary>
		private static int GetCountOfIncompleteSessionsForWhichUserHasDocTypePermissionCore(User user,
			Guid? documentId, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
		{
			SignatureSessionCollection col = new SignatureSessionCollection();
			string sql;
			esParameters parms;
			DocTypeFieldDataType orderDataType = DocTypeFieldDataType.Text;
			string orderTable = col.es.Source;
			string orderColumn = SignatureSession.ColumnNames.Id;
			if(!col.IncompleteSessionsForWhichUserHasDocTypePermission_BuildCoreSql(true, user,
				documentId, 0, 0, orderDataType, orderTable, orderColumn, null, false, columnFilters,
				columnInfoItems, out sql, out parms, null))
			{
				return 0; // user has no doc types for which he has permission
			}
			return (int)col.ExecuteScalar(esQueryType.Text, sql, parms);
		}

		/// <summary>
		/// orderCustom's meaning depends on the sort: an approval process GUID for approval status,
		/// a field name for a doc type field sort, or the value handed to the packet completion
		/// join. False comes back both when the user may view no doc types and when Load finds no
		/// rows.
		/// </summary>
		public bool LoadIncompleteSessionsForWhichUserHasDocTypePermissionPaged(User user,
			Guid? documentId, int pageNumber, int pageSize, DocTypeFieldDataType orderDataType,
			string orderTable, string orderColumn, string orderCustom, bool orderDescending, ColumnFilters2 columnFilters,
			GridColumn.ColumnInfoCollection columnInfoItems,
			params esQueryItem[] fieldsToReturn)
		{
			string sql;
			esParameters parms;
			if(!IncompleteSessionsForWhichUserHasDocTypePermission_BuildCoreSql(false, user, documentId,
				pageNumber, pageSize, orderDataType, orderTable, orderColumn, orderCustom, orderDescending,
				columnFilters, columnInfoItems, out sql, out parms, fieldsToReturn))
			{
				return false; // user has no doc types for which he has permission
			}
			return Load(esQueryType.Text, sql, parms);
		}

		/// <summary>
		/// Doubling ']' lets a caller-supplied name sit inside [...] brackets; null becomes an
		/// empty name.
		/// </summary>
		private static string EscapeIdentifier(string identifier)
		{
			return (identifier ?? string.Empty).Replace("]", "]]");
		}

		private bool IncompleteSessionsForWhichUserHasDocTypePermission_BuildCoreSql(bool selectCountOnly,
			User user, Guid? documentId, int pageNumber, int pageSize, DocTypeFieldDataType orderDataType,
			string orderTable, string orderColumn, string orderCustom, bool orderDescending, ColumnFilters2 columnFilters,
			GridColumn.ColumnInfoCollection columnInfoItems, out string sql, out esParameters parms,
			params esQueryItem[] fieldsToReturn)
		{
			DocTypeCollection docTypes = new DocTypeCollection();
			// With no viewable doc types no SQL is built: both outputs are null and callers report
			// zero or nothing loaded.
			if(!docTypes.LoadBySpecifiedPermission(user, "AllowDocView",
				new XmlKeyedSection.FolderSettings().CheckCreatedByWhenLoadingCatalogList))
			{
				sql = null;
				parms = null;
				return false; // user has no doc types for which he has permission
			}

			// Each doc type id gets its own docTypeId-prefixed parameter for the IN list; the
			// values are added near the end.
			Guid[] docTypeIds = docTypes.Cast<DocType>().Select(x => (Guid)x.Id).ToArray();
			string docTypeIdParamList = Common.GetInClauseParams(docTypeIds, "docTypeId");

			parms = new esParameters();

			SignatureSession signatureSession = new SignatureSession();
			DocumentVersion documentVersion = new DocumentVersion();
			DocumentVersionFile documentVersionFile = new DocumentVersionFile();
			Document document = new Document();
			User documentOwner = new User();
			Group documentOwningGroup = new Group();
			DocType docType = new DocType();
			Catalog catalog = new Catalog();
			DocTypeField docTypeField = new DocTypeField();
			DocumentField documentField = new DocumentField();
			ApprovalProcessStatus documentApprovalProcessStatus = new ApprovalProcessStatus();
			DocumentPacketCompletion packetCompletion = new DocumentPacketCompletion();

			/* Construct query info */
			int indexRowFirst = (((pageNumber - 1) * pageSize) + 1);
			// Rows are numbered from 1, so page 3 of size 20 covers rows 41 to 60.
			int indexRowLast = (pageNumber * pageSize);
			// A doc type field sort is chosen only when the caller names the DocTypeField table
			// and its Name column; the actual field name then arrives in orderCustom.
			bool bJoinOnDocumentField = ((orderTable == docTypeField.es.Source) && (orderColumn == DocTypeField.ColumnNames.Name));
			bool bOrderByDocumentApprovalProcessStatus = (orderColumn == "OrderByApprovalProcessStatus");
			bool bOrderByPacketCompletion = (orderColumn == "OrderByPacketCompletion");
			string sortOrder = "ASC";
			if(orderDescending)
				sortOrder = "DESC";
			// These two tables are aliased t1 and t3 in the FROM clause, so a sort on them must
			// use the alias; other tables are referenced by their own names.
			if(orderTable == signatureSession.es.Source)
				orderTable = "t1"; // SignatureSession
			else if(orderTable == documentVersion.es.Source)
				orderTable = "t3"; // DocumentVersion

			string selectFields =
				Common.GetSelectFields(es.Source, fieldsToReturn);

			StringBuilder sqlBuilder = new StringBuilder();
			sqlBuilder.Append(
				"WITH [DravobexRowWithStatement] AS (");
			// Approval status and packet completion sorts add a second key that uses the same
			// direction as the first.
			if(bOrderByDocumentApprovalProcessStatus || bOrderByPacketCompletion)
			{
				sqlBuilder.AppendFormat(
					"SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}, [AdmOrderByColumn2] {1}) AS [AdmRow]",
					selectFields, sortOrder);
			}
			else
			{
				sqlBuilder.AppendFormat(
					"SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}) AS [AdmRow]",
					selectFields, sortOrder);
			}
			// DISTINCT over the session columns plus the sort key removes repeats the joins
			// create, such as several files of one version, when their sort values are equal.
			sqlBuilder.AppendFormat(
				" FROM (SELECT DISTINCT [t1].*,");
			if(bJoinOnDocumentField)
			{
				// Numeric and date fields sort by their typed columns; every other data type sorts
				// by text and memo concatenated.
				switch(orderDataType)
				{
					case DocTypeFieldDataType.Numeric:
						sqlBuilder.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]",
							documentField.es.Source, DocumentField.ColumnNames.IndexFieldNumeric);
						break;
					case DocTypeFieldDataType.Date:
						sqlBuilder.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]",
							documentField.es.Source, DocumentField.ColumnNames.IndexFieldDate);
						break;
					default:
						sqlBuilder.AppendFormat(" [{0}].[{1}]+[{0}].[{2}] AS [AdmOrderByColumn]",
							documentField.es.Source, DocumentField.ColumnNames.IndexFieldText, DocumentField.ColumnNames.MemoFieldText);
						break;
				}
			}
			else
			{
				if(bOrderByPacketCompletion)
				{
					sqlBuilder.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]",
						packetCompletion.es.Source, DocumentPacketCompletion.ColumnNames.CompletionType,
						documentVersionFile.es.Source, DocumentVersionFile.ColumnNames.BaseName);
				}
				else if(bOrderByDocumentApprovalProcessStatus)
				{
					sqlBuilder.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]",
						docType.es.Source, DocType.ColumnNames.Name,
						documentApprovalProcessStatus.es.Source, ApprovalProcessStatus.ColumnNames.StatusType);
				}
				else // Order by a column from a table for which a a single row is guaranteed to be found via the JOIN conditions
				{
					// The generic sort takes caller table and column names, escaped and bracketed.
					sqlBuilder.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]",
						EscapeIdentifier(orderTable), EscapeIdentifier(orderColumn));
				}
			}

			/* Main table join- join it with the associated tables not specially referenced in
			 *  the WHERE statement or by the ORDER BY so that one doesn't end up with a row
			 *  for each instance of a reference, which would dramatically increase the row
			 *  count (multiple thousands) and slow the query down a ton */
			sqlBuilder.AppendFormat(" FROM [{0}] AS [t1]", es.Source);

			/* Joins */
			StringBuilder callerTableJoin = new StringBuilder();
			// This joins every version of the document; the WHERE clause later keeps only the
			// latest major version.
			callerTableJoin.AppendFormat(" INNER JOIN [{0}] AS [t3] ON [t1].[{1}] = [t3].[{2}]",
				documentVersion.es.Source, SignatureSession.ColumnNames.DocumentId,
				DocumentVersion.ColumnNames.DocumentId);
			// A left join keeps sessions whose version has no file row, with a NULL file name in
			// the packet sort.
			callerTableJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [t3].[{1}] = [{2}].[{3}]",
				documentVersionFile.es.Source, DocumentVersion.ColumnNames.Id, documentVersionFile.es.Source,
				DocumentVersionFile.ColumnNames.DocumentVersionId);// may be needed for sort
			callerTableJoin.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]",
				document.es.Source, SignatureSession.ColumnNames.DocumentId,
				Document.ColumnNames.Id);
			callerTableJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				docType.es.Source, document.es.Source, Document.ColumnNames.DocTypeId,
				DocType.ColumnNames.Id);
			callerTableJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
				catalog.es.Source, docType.es.Source, DocType.ColumnNames.CatalogId,
				Catalog.ColumnNames.Id);

			// Status rows are limited to one approval process, whose id is bound from orderCustom;
			// documents without a status still appear with NULL sort values.
			if(bOrderByDocumentApprovalProcessStatus)
			{
				callerTableJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]" +
					" AND [{0}].[{4}] = @approvalProcessId",
					documentApprovalProcessStatus.es.Source, document.es.Source, Document.ColumnNames.Id,
					ApprovalProcessStatus.ColumnNames.DocumentId,
					ApprovalProcessStatus.ColumnNames.ApprovalProcessId);
			}
			else if(bOrderByPacketCompletion)
				callerTableJoin.Append(PacketCompletion.GetPacketCompletionJoin(parms, orderCustom));
			// The document field join is a left join so documents lacking a value for the chosen
			// field remain, sorting on NULL.
			if(bJoinOnDocumentField)
			{
				callerTableJoin.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
					docTypeField.es.Source, docType.es.Source, DocType.ColumnNames.Id,
					docTypeField.es.Source, DocTypeField.ColumnNames.DocTypeId);
				callerTableJoin.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]" +
					" AND [{5}].[{6}] = [{7}].[{8}]",
					documentField.es.Source, docTypeField.es.Source, DocTypeField.ColumnNames.Id,
					documentField.es.Source, DocumentField.ColumnNames.DocTypeFieldId,
					document.es.Source, Document.ColumnNames.Id, documentField.es.Source,
					DocumentField.ColumnNames.DocumentId);
			}

			/* Where */
			StringBuilder callerTableWhere = new StringBuilder();
			// Restricts rows to documents of the doc types the user may view.
			callerTableWhere.AppendFormat(" WHERE [{0}].[{1}] IN ({2})",
				document.es.Source, Document.ColumnNames.DocTypeId, docTypeIdParamList);
			callerTableWhere.AppendFormat("   AND [t1].[{0}] = {1}",
				SignatureSession.ColumnNames.SessionPurpose, (int)SignatureSession.SessionPurposeType.Regular);
			callerTableWhere.AppendFormat("   AND [t1].[{0}] = 0",
				SignatureSession.ColumnNames.Complete);
			/* We only want to count incomplete sessions whose doc version
			   is the most recent, primary major/minor version */
			callerTableWhere.AppendFormat("   AND [t1].[{0}] = (", SignatureSession.ColumnNames.Id);
			// The subquery picks the newest incomplete regular session of the same document, so
			// each document contributes one session; with two open sessions created on different
			// days, only the later one is kept.
			callerTableWhere.AppendFormat("     SELECT TOP 1 [t2].[{0}]", SignatureSession.ColumnNames.Id);
			callerTableWhere.AppendFormat("     FROM [{0}] AS [t2]", es.Source);
			callerTableWhere.AppendFormat("     WHERE [t1].[{0}] = [t2].[{0}]", SignatureSession.ColumnNames.DocumentId);
			callerTableWhere.AppendFormat("       AND [t2].[{0}] = {1}",
				SignatureSession.ColumnNames.SessionPurpose, (int)SignatureSession.SessionPurposeType.Regular);
			callerTableWhere.AppendFormat("       AND [t2].[{0}] = 0", SignatureSession.ColumnNames.Complete);
			callerTableWhere.AppendFormat("     ORDER BY [t2].[{0}] DESC)", SignatureSession.ColumnNames.CreatedUtc);
			// Keeps the version row with minor 0 whose major equals the highest major of that
			// document; with versions 1.0, 2.0 and 2.1, only 2.0 remains.
			callerTableWhere.AppendFormat("  AND [t3].[{0}] = (", DocumentVersion.ColumnNames.VersionMajor);
			callerTableWhere.AppendFormat("   SELECT MAX([t4].[{0}])", DocumentVersion.ColumnNames.VersionMajor);
			callerTableWhere.AppendFormat("   FROM [{0}] AS [t4]", documentVersion.es.Source);
			callerTableWhere.AppendFormat("   WHERE [t3].[{0}] = [t4].[{0}]",
				DocumentVersion.ColumnNames.DocumentId);
			callerTableWhere.AppendFormat("    AND [t3].[{0}] = 0)", DocumentVersion.ColumnNames.VersionMinor);
			if(documentId.HasValue)
				callerTableWhere.AppendFormat("  AND [t1].[{0}] = @documentId",
					SignatureSession.ColumnNames.DocumentId);
			if(bJoinOnDocumentField)
				callerTableWhere.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldName",
					docTypeField.es.Source, DocTypeField.ColumnNames.Name);

			// Grid filters may append joins, conditions and parameters, which is why the builders
			// and parameters are passed by reference.
			GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.SignatureQueueDocsAwaitingSignatures,
				columnFilters, false, ref callerTableJoin, ref callerTableWhere, ref parms, columnInfoItems);

			/* Append SQL statement strings */
			sqlBuilder.Append(callerTableJoin);
			sqlBuilder.Append(callerTableWhere);
			// Closes the derived table, aliased with the session table name, and then the common
			// table expression.
			sqlBuilder.AppendFormat(") AS [{0}])", es.Source);

			/* Select clause for outer SQL (finally returns only desired page of found rows) */
			if(selectCountOnly)
				sqlBuilder.Append("SELECT COUNT(*) FROM [DravobexRowWithStatement]");
			else
			{
				sqlBuilder.Append("SELECT * FROM [DravobexRowWithStatement]");
				sqlBuilder.Append("WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");
			}

			/* Parameters */
			Common.AddInClauseParamValues(parms, docTypeIds, "docTypeId");
			// Parameters are added only when the SQL above references them.
			if(documentId.HasValue)
				parms.Add("documentId", documentId.Value);
			if(!selectCountOnly)
			{
				parms.Add("rowFirst", indexRowFirst);
				parms.Add("rowLast", indexRowLast);
			}
			// new Guid throws FormatException when orderCustom is not a GUID.
			if(bOrderByDocumentApprovalProcessStatus)
				parms.Add("approvalProcessId", new Guid(orderCustom));
			if(bJoinOnDocumentField)
				parms.Add("docTypeFieldName", orderCustom);
			sql = sqlBuilder.ToString();
			return true;
		}

		public SignatureSessionCollection()
		{
		}

		/// <summary>
		/// Builds a new list holding the same entity objects, in enumeration order.
		/// </summary>
		public static implicit
		operator List<SignatureSession>(SignatureSessionCollection coll)
		{
			List<SignatureSession> list = new List<SignatureSession>();

			foreach(SignatureSession emp in coll)
				list.Add(emp);

			return list;
		}

  		protected override IMetadata Meta
  		{
  			get{ return SignatureSessionMetadata.Meta();}
  		}

  		/// <summary>
  		/// Shares the query field with Query, so both create and initialize it at most once until
  		/// QueryReset clears it.
  		/// </summary>
  		protected override esDynamicQuery GetDynamicQuery()
  		{
            if (this.query == null)
            {
                this.query = new SignatureSessionQuery();
				this.InitQuery(this.query);
            }            
			return this.query;
  		}

		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new SignatureSession(row);
		}

		protected override esEntity CreateEntity()
		{
			return new SignatureSession();
		}


		#region Query Logic

		[BrowsableAttribute(false)]
        public SignatureSessionQuery Query
		{
			get
			{
                if (this.query == null)
                {
                    this.query = new SignatureSessionQuery();
					this.InitQuery(this.query);
                }

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// The supplied query replaces the stored one and is initialized before Query.Load runs on
		/// that same object.
		/// </summary>
		public bool Load(SignatureSessionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}

		public SignatureSession AddNew()
		{
			SignatureSession entity = base.AddNewEntity() as SignatureSession;
			return entity;
		}

		public SignatureSession FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as SignatureSession;
		}

		#endregion
		#region IEnumerable<SignatureSession> Members

		/// <summary>
		/// Wraps the non-generic enumerator; any item that is not a SignatureSession comes out as
		/// null because of the as cast.
		/// </summary>
		IEnumerator<SignatureSession> IEnumerable<SignatureSession>.GetEnumerator()
		{
			IEnumerable enumerable = (IEnumerable)this;
			IEnumerator enumerator = enumerable.GetEnumerator();

			while(enumerator.MoveNext())
			{
				yield return enumerator.Current as SignatureSession;
			}
		}

		#endregion

		/// <summary>
		/// Lazily created query shared by Query, GetDynamicQuery and Load; QueryReset sets it back
		/// to null.
		/// </summary>
		private SignatureSessionQuery query;
	}
}
