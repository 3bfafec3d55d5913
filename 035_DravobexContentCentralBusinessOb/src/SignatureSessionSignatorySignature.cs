/*
 * Builds and runs the database queries for signatory rows of signature sessions, and defines the
 * signature entity attached to each signatory. SignatureSessionSignatoryCollection fills itself in
 * several ways. Some methods use the cached EntitySpaces query held in its query field. Others
 * send raw SQL with named parameters. The largest is the paged "unsubmitted sessions" queue, whose
 * SQL text comes from one builder shared by the paged load and the count.
 * SignatureSessionSignatorySignature fills its Value from a User according to its SignatureType,
 * and it lazily loads its parent signatory, keeping the foreign key in step when the parent is
 * saved first.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Typed collection of signatory entities, enumerable as SignatureSessionSignatory and
	/// convertible to a List.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("SignatureSessionSignatoryCollection")]
	public class SignatureSessionSignatoryCollection : esSignatureSessionSignatoryCollection, System.Collections.Generic.IEnumerable<SignatureSessionSignatory>
	{
		/// <summary>
		/// Lazily created query shared by Query, GetDynamicQuery and every Load method that builds
		/// on Query; QueryReset clears it and Load(query) replaces it.
		/// </summary>
		private SignatureSessionSignatoryQuery query;

		/// <summary>
		/// Loads a session's signatories that have an email address not in the list; conditions are
		/// added to the cached Query, so they combine with any conditions already on it.
		/// </summary>
		public bool LoadBySignatureSessionAndNotInEmailAddressList(Guid signatureSessionId, List<string> emailAddressList)
		{
			var q = this.Query;
			q.Where(q.SignatureSessionId.Equal(signatureSessionId));
			q.Where(q.Email.IsNotNull());
			// With an empty list the NOT IN clause is left out, so every signatory of the session
			// that has an email is returned.
			if (emailAddressList.Count > 0)
				q.Where(q.Email.NotIn(emailAddressList.ToArray()));
			return q.Load();
		}

		/// <summary>
		/// Same as the email variant, but keyed on non-null UserId values that are absent from the
		/// list.
		/// </summary>
		public bool LoadBySignatureSessionAndNotInUserIdList(Guid signatureSessionId, List<Guid> userIdList)
		{
			var q = this.Query;
			q.Where(q.SignatureSessionId.Equal(signatureSessionId));
			q.Where(q.UserId.IsNotNull());
			if (userIdList.Count > 0)
				q.Where(q.UserId.NotIn(userIdList.Select(u => u.ToString()).ToArray()));
			return q.Load();
		}

		/// <summary>
		/// Loads every signatory of one session, adding to the cached Query.
		/// </summary>
		public bool LoadBySignatureSession(Guid signatureSessionId)
		{
			var q = Query;
			q.Where(q.SignatureSessionId.Equal(signatureSessionId));
			return q.Load();
		}

		/// <summary>
		/// Loads one page of the user's queue of unsubmitted signatories, using the CTE built below
		/// and then taking rows by their ROW_NUMBER.
		/// </summary>
		public bool LoadForUnsubmittedSessionsByUserPaged(Guid userId, Guid? documentId, int pageNumber, int pageSize, DocTypeFieldDataType orderDataType,
			string orderTable, string orderColumn, string orderCustom, bool orderDescending, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems, params EntitySpaces.Interfaces.esQueryItem[] fieldsToReturn)
		{
			EntitySpaces.Interfaces.esParameters parms;
			string sql = this.LoadForUnsubmittedSessionsByUserPaged_BuildSql(userId, documentId, orderDataType, orderTable, orderColumn, orderCustom, orderDescending, columnFilters, columnInfoItems, fieldsToReturn, true, out parms);
			// pageNumber is 1-based; for page 3 with size 20, rowFirst = 41 and rowLast = 60, and
			// BETWEEN includes both ends.
			int rowFirst = ((pageNumber - 1) * pageSize) + 1;
			int rowLast = (pageNumber * pageSize);
			// The builder ends with the CTE closed, so a statement that reads from it has to be
			// appended here.
			sql += " SELECT * FROM [DravobexRowWithStatement] WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast";
			parms.Add("rowFirst", rowFirst);
			parms.Add("rowLast", rowLast);
			var load = this.Load(esQueryType.SQL, sql, parms);
			return load;
		}

		/// <summary>
		/// Builds a WITH [DravobexRowWithStatement] CTE with a numbered row per selected signatory
		/// and fills parms, but no final SELECT; callers must append one. Both the paged load and
		/// the count use it, so they see the same rows.
		/// </summary>
		private string LoadForUnsubmittedSessionsByUserPaged_BuildSql(Guid userId, Guid? documentId, DocTypeFieldDataType orderDataType,
			string orderTable, string orderColumn, string orderCustom, bool orderDescending, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems, EntitySpaces.Interfaces.esQueryItem[] fieldsToReturn, bool includeOrderByClause, out EntitySpaces.Interfaces.esParameters parms)
		{
			// Covers the user and the users for whom this user is a substitute; their ids feed the
			// IN clause placeholders and later their parameter values.
			var userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);

			var sss = new SignatureSession();
			var ssss = new SignatureSessionSignatorySignature();
			var dv = new DocumentVersion();
			var dvf = new DocumentVersionFile();
			var d = new Document();
			var u = new User();
			var g = new Group();
			var dt = new DocType();
			var c = new Catalog();
			var dtf = new DocTypeField();
			var df = new DocumentField();
			var aps = new ApprovalProcessStatus();
			var dpc = new DocumentPacketCompletion();

			var userSql = Common.GetUserIdInClauseParams(userIds);

			// orderColumn can name a special sort key instead of a real column; these flags pick
			// which order-by expressions and extra joins are emitted.
			bool sortingByDocTypeFieldText = orderTable == dtf.es.Source && orderColumn == "Name";
			bool sortingByApprovalProcessStatus = orderColumn == "OrderByApprovalProcessStatus";
			bool sortingByPacketCompletion = orderColumn == "OrderByPacketCompletion";

			var orderDesc = "ASC";
			if (orderDescending)
				orderDesc = "DESC";

			// SignatureSession and DocumentVersion are joined under the aliases t1 and t3, so an
			// order on those tables must use the alias.
			if (orderTable == sss.es.Source)
				orderTable = "t1";
			else if (orderTable == dv.es.Source)
				orderTable = "t3";

			// Created before the joins because PacketCompletion.GetPacketCompletionJoin and
			// CreateFilterClauses add their own parameters to it.
			parms = new esParameters();

			var fields = Common.GetSelectFields(this.es.Source, fieldsToReturn);

			var sb = new StringBuilder();
			sb.Append("WITH [DravobexRowWithStatement] AS (");
			// The two special sorts use a second key, AdmOrderByColumn2, as a tie-breaker with the
			// same direction.
			if (sortingByApprovalProcessStatus || sortingByPacketCompletion)
				sb.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}, [AdmOrderByColumn2] {1}) AS [AdmRow]", fields, orderDesc);
			else
				sb.AppendFormat("SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}) AS [AdmRow]", fields, orderDesc);
			// DISTINCT collapses rows duplicated by the one-to-many joins, such as several version
			// files, before rows are numbered.
			sb.AppendFormat(" FROM (SELECT DISTINCT [{0}].*,", this.es.Source);
			// When sorting by a doc type field, the order value comes from the matching
			// DocumentField in the column that fits the field's data type.
			if (sortingByDocTypeFieldText)
				switch (orderDataType)
				{
					case DocTypeFieldDataType.Numeric:
						sb.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", df.es.Source, DocumentField.ColumnNames.IndexFieldNumeric);
						break;
					case DocTypeFieldDataType.Date:
						sb.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", df.es.Source, DocumentField.ColumnNames.IndexFieldDate);
						break;
					// Text and other types sort on IndexFieldText concatenated with MemoFieldText.
					default:
						sb.AppendFormat(" [{0}].[{1}]+[{0}].[{2}] AS [AdmOrderByColumn]",
								df.es.Source, DocumentField.ColumnNames.IndexFieldText, DocumentField.ColumnNames.MemoFieldText);
						break;
				}
			else if (sortingByPacketCompletion)
				sb.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]", dpc.es.Source, DocumentPacketCompletion.ColumnNames.CompletionType, dvf.es.Source, DocumentVersionFile.ColumnNames.BaseName);
			else if (sortingByApprovalProcessStatus)
				sb.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn], [{2}].[{3}] AS [AdmOrderByColumn2]", dt.es.Source, DocType.ColumnNames.Name, aps.es.Source, ApprovalProcessStatus.ColumnNames.StatusType);
			else
				sb.AppendFormat(" [{0}].[{1}] AS [AdmOrderByColumn]", (orderTable ?? String.Empty).Replace("]", "]]"), (orderColumn ?? String.Empty).Replace("]", "]]"));
			// The signatory table is the base of the FROM clause, and the inner result is later
			// aliased back to its name, so the select fields still resolve.
			sb.AppendFormat(" FROM [{0}]", this.es.Source);
			var sbJoins = new StringBuilder();

			// t1 is the signatory's session; t3 takes every version of the session's document,
			// narrowed to one version by the WHERE clause.
			sbJoins.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", sss.es.Source, this.es.Source, SignatureSessionSignatory.ColumnNames.SignatureSessionId, SignatureSession.ColumnNames.Id);
			sbJoins.AppendFormat(" INNER JOIN [{0}] AS [t3] ON [t1].[{1}] = [t3].[{2}]", dv.es.Source, SignatureSession.ColumnNames.DocumentId, DocumentVersion.ColumnNames.DocumentId);
			// LEFT OUTER keeps versions that have no file row.
			sbJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [t3].[{1}] = [{2}].[{3}]", dvf.es.Source, DocumentVersion.ColumnNames.Id, dvf.es.Source, DocumentVersionFile.ColumnNames.DocumentVersionId);
			sbJoins.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", d.es.Source, SignatureSession.ColumnNames.DocumentId, Document.ColumnNames.Id);
			sbJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", dt.es.Source, d.es.Source, Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
			sbJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", c.es.Source, dt.es.Source, DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);
			// The status row is taken only for the approval process given by @approvalProcessId,
			// whose value comes from orderCustom.
			if (sortingByApprovalProcessStatus)
				sbJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId", aps.es.Source, d.es.Source, Document.ColumnNames.Id, ApprovalProcessStatus.ColumnNames.DocumentId, ApprovalProcessStatus.ColumnNames.ApprovalProcessId);
			else if (sortingByPacketCompletion)
				sbJoins.Append(PacketCompletion.GetPacketCompletionJoin(parms, orderCustom));
			if (sortingByDocTypeFieldText)
			{
				// Joins every field of the document's type; the WHERE clause narrows this to the
				// field named in @docTypeFieldName, and the LEFT join still keeps documents with
				// no value for it.
				sbJoins.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtf.es.Source, dt.es.Source, DocType.ColumnNames.Id, dtf.es.Source, DocTypeField.ColumnNames.DocTypeId);
				sbJoins.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = [{7}].[{8}]", df.es.Source, dtf.es.Source, DocTypeField.ColumnNames.Id, df.es.Source, DocumentField.ColumnNames.DocTypeFieldId, d.es.Source, Document.ColumnNames.Id, df.es.Source, DocumentField.ColumnNames.DocumentId);
			}

			var sbWhere = new StringBuilder();
			// Only incomplete sessions of the Regular purpose are listed.
			sbWhere.AppendFormat(" WHERE [t1].[{0}] = {1}", SignatureSession.ColumnNames.SessionPurpose, (int)SignatureSession.SessionPurposeType.Regular);
			sbWhere.AppendFormat("   AND [t1].[{0}] = 0", SignatureSession.ColumnNames.Complete);
			// The correlated subquery keeps at most one signatory per document: for the same
			// document it looks across regular, incomplete sessions for unsubmitted signatories of
			// the user or those the user substitutes for, and takes the first by workflow order.
			sbWhere.AppendFormat("   AND [{0}].[{1}] = (", this.es.Source, SignatureSessionSignatory.ColumnNames.Id);
			sbWhere.AppendFormat("     SELECT TOP 1 [SignatureSessionSignatory2].[{0}]", SignatureSessionSignatory.ColumnNames.Id);
			sbWhere.AppendFormat("     FROM [{0}] AS [SignatureSessionSignatory2]", this.es.Source);
			sbWhere.AppendFormat("     INNER JOIN [{0}] AS [t2] ON [SignatureSessionSignatory2].[{1}] = [t2].[{2}]", sss.es.Source, SignatureSessionSignatory.ColumnNames.SignatureSessionId, SignatureSession.ColumnNames.Id);
            // Inside the subquery, [t3] names the signature table, not the outer DocumentVersion
            // alias.
            sbWhere.AppendFormat("      LEFT OUTER JOIN [{0}] [t3] ON [t3].[{1}] = [SignatureSessionSignatory2].[{2}]", ssss.es.Source, SignatureSessionSignatorySignature.ColumnNames.SignatureSessionSignatoryId, SignatureSessionSignatory.ColumnNames.Id);
            sbWhere.AppendFormat("     WHERE [t1].[{0}] = [t2].[{0}]", SignatureSession.ColumnNames.DocumentId);
			sbWhere.AppendFormat("       AND [t2].[{0}] = {1}", SignatureSession.ColumnNames.SessionPurpose, (int)SignatureSession.SessionPurposeType.Regular);
			sbWhere.AppendFormat("       AND [t2].[{0}] = 0", SignatureSession.ColumnNames.Complete);
			sbWhere.AppendFormat("       AND [SignatureSessionSignatory2].[{0}] = 0", SignatureSessionSignatory.ColumnNames.Submitted);
			sbWhere.AppendFormat("       AND [SignatureSessionSignatory2].[{0}] IN ({1})", SignatureSessionSignatory.ColumnNames.UserId, userSql);
			// A signatory with no signature row gets 2147483647, the largest 32-bit int, so it
			// sorts after any with a workflow order; ties go to the newest session.
			sbWhere.AppendFormat("     ORDER BY CASE WHEN [t3].[{0}] IS NULL THEN 2147483647 ELSE [t3].[{0}] END,", SignatureSessionSignatorySignature.ColumnNames.WorkflowOrder);
			sbWhere.AppendFormat("              [t2].[{0}] DESC)", SignatureSession.ColumnNames.CreatedUtc);
			// Keeps only the version whose minor is 0 and whose major is the highest for the
			// document; with versions 1.0, 2.0 and 2.1, the maximum major is 2, so only 2.0
			// matches.
			sbWhere.AppendFormat("  AND [t3].[{0}] = (", DocumentVersion.ColumnNames.VersionMajor);
			sbWhere.AppendFormat("   SELECT MAX([t4].[{0}])", DocumentVersion.ColumnNames.VersionMajor);
			sbWhere.AppendFormat("   FROM [{0}] AS [t4]", dv.es.Source);
			sbWhere.AppendFormat("   WHERE [t3].[{0}] = [t4].[{0}]", DocumentVersion.ColumnNames.DocumentId);
			sbWhere.AppendFormat("    AND [t3].[{0}] = 0)", DocumentVersion.ColumnNames.VersionMinor);
			// The chosen signatory row must itself be unsubmitted.
			sbWhere.AppendFormat("  AND [{0}].[{1}] = 0", this.es.Source, SignatureSessionSignatory.ColumnNames.Submitted);

			// The placeholder here and its value added further down must both depend on
			// documentId.HasValue.
			if (documentId.HasValue)
				sbWhere.AppendFormat("  AND [t1].[{0}] = @documentId", SignatureSession.ColumnNames.DocumentId);

			if (sortingByDocTypeFieldText)
				sbWhere.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldName", dtf.es.Source, DocTypeField.ColumnNames.Name);

			// Grid filters may append to both joins and WHERE and add parameters, so this runs
			// before either builder is copied into sb.
			GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.SignatureQueue, columnFilters, false, ref sbJoins, ref sbWhere, ref parms, columnInfoItems);

			sb.Append(sbJoins);
			sb.Append(sbWhere);
			// Closes the DISTINCT subquery, aliased as the signatory table, and then the CTE.
			sb.AppendFormat(") AS [{0}])", this.es.Source);

			// Fills the values for the placeholders produced by GetUserIdInClauseParams.
			Common.AddUserIdInClauseParamValues(parms, userIds);
			if (documentId.HasValue)
				parms.Add("documentId", documentId.Value);
			if (sortingByApprovalProcessStatus)
				parms.Add("approvalProcessId", new Guid(orderCustom));
			if (sortingByDocTypeFieldText)
				parms.Add("docTypeFieldName", orderCustom);

			return sb.ToString();
		}

		/// <summary>
		/// Counts the rows the paged queue would return, running the core through
		/// SqlDeadlockRetry.Execute with a label and a category string.
		/// </summary>
		public static int GetCountForUnsubmittedSessionsByUser(Guid userId, Guid? documentId, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
		{
			return SqlDeadlockRetry.Execute(
				() => GetCountForUnsubmittedSessionsByUserCore(userId, documentId, columnFilters, columnInfoItems),
				"SignatureSessionSignatoryCollection.GetCountForUnsubmittedSessionsByUser",
				"Workflow");
		}

		private static int GetCountForUnsubmittedSessionsByUserCore(Guid userId, Guid? documentId, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
		{
			var col = new SignatureSessionSignatoryCollection();
			var q = col.Query;
			var dv = new DocumentVersionFile();
			EntitySpaces.Interfaces.esParameters parms;
			// Sorts by version file BaseName ascending only because the builder needs an order;
			// the count does not depend on it, and only Id and SignatureSessionId are selected.
			var sql = col.LoadForUnsubmittedSessionsByUserPaged_BuildSql(userId, documentId, DocTypeFieldDataType.Text, dv.es.Source, DocumentVersionFile.ColumnNames.BaseName, null, false, columnFilters, columnInfoItems, new esQueryItem[] { q.Id, q.SignatureSessionId }, true, out parms);

			sql += " SELECT COUNT(*) FROM [DravobexRowWithStatement]";
			var countObj = col.ExecuteScalar(esQueryType.SQL, sql, parms);
			// A null or DBNull scalar is reported as 0.
			if (countObj == null || countObj == DBNull.Value)
				return 0;
			else
				return Convert.ToInt32(countObj);
		}

		/// <summary>
		/// Fetch all SignatureSessionSignatory rows for the given SignatureSession IDs in a single query.
		/// Returns an empty collection if the list is empty.
		/// </summary>
		public static SignatureSessionSignatoryCollection LoadBySignatureSessionIdsBatch(List<Guid> signatureSessionIds)
		{
			var coll = new SignatureSessionSignatoryCollection();
			if (signatureSessionIds == null || signatureSessionIds.Count == 0)
				return coll;

			// Only the table name is needed from this throwaway entity.
			var ss = new SignatureSessionSignatory().es.Source;
			var sb = new System.Text.StringBuilder();
			sb.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (", ss, SignatureSessionSignatory.ColumnNames.SignatureSessionId);
			var parms = new esParameters();
			// Each id gets its own parameter; three ids yield "IN (@p0,@p1,@p2)".
			for (int i = 0; i < signatureSessionIds.Count; i++)
			{
				if (i > 0)
					sb.Append(",");
				sb.AppendFormat("@p{0}", i);
				parms.Add("p" + i, signatureSessionIds[i]);
			}
			sb.Append(")");

			coll.Load(esQueryType.SQL, sb.ToString(), parms);
			return coll;
		}
		
		/// <summary>
		/// The inner join drops signatories that have no signature rows, and the rest are ordered
		/// by workflow order. The email is matched in lower case, so stored emails are expected in
		/// lower case.
		/// </summary>
		public bool LoadBySignatureSessionAndEmailAddressOrderedByWorkflow(Guid signatureSessionId, string emailAddress)
		{
			var q = Query;
			// The alias lets the join condition tell this query apart from the joined signature
			// query.
			q.es.JoinAlias = "[sss]";
			var q2 = new SignatureSessionSignatorySignatureQuery("[ssss]");
			q.InnerJoin(q2).On(q.Id == q2.SignatureSessionSignatoryId);
			q.Where(q.And(q.SignatureSessionId.Equal(signatureSessionId), q.Email.Equal(emailAddress.ToLowerInvariant())));
			q.OrderBy(q2.WorkflowOrder.Ascending);
			return q.Load();
		}

		/// <summary>
		/// Same as the email variant, matching on UserId.
		/// </summary>
		public bool LoadBySignatureSessionAndUserIdOrderedByWorkflow(Guid signatureSessionId, Guid userId)
		{
			var q = Query;
			q.es.JoinAlias = "[sss]";
			var q2 = new SignatureSessionSignatorySignatureQuery("[ssss]");
			q.InnerJoin(q2).On(q.Id == q2.SignatureSessionSignatoryId);
			q.Where(q.And(q.SignatureSessionId.Equal(signatureSessionId), q.UserId.Equal(userId)));
			q.OrderBy(q2.WorkflowOrder.Ascending);
			return q.Load();
		}

		/// <summary>
		/// Loads every signatory of a session, ordered by the smallest workflow order among its
		/// signature rows; a signatory with no signature row orders by NULL, which SQL Server puts
		/// first in ascending order.
		/// </summary>
		public bool LoadForSignatureSessionOrdered(Guid signatureSessionId)
		{
			var sss = new SignatureSessionSignatorySignature();

			var sb = new System.Text.StringBuilder();
			sb.AppendFormat("WITH SSSS_CTE AS\r\n");
			sb.AppendFormat("(\r\n");
			// The CTE holds the signature rows belonging to this session's signatories.
			sb.AppendFormat("       SELECT [{0}].* FROM [{0}]\r\n", sss.es.Source, sss.es.Source);
			sb.AppendFormat("              INNER JOIN [{0}] ON [{0}].[{2}] = [{1}].[{3}]\r\n", base.es.Source, sss.es.Source, SignatureSessionSignatory.ColumnNames.Id, SignatureSessionSignatorySignature.ColumnNames.SignatureSessionSignatoryId);
			sb.AppendFormat("        WHERE [{0}].[{1}] = @signatureSessionId\r\n", base.es.Source, SignatureSessionSignatory.ColumnNames.SignatureSessionId);
			sb.AppendFormat(")\r\n");
			sb.AppendFormat("  SELECT [SSS].* FROM [{0}] [SSS]\r\n", base.es.Source);
			sb.AppendFormat("    WHERE [SSS].[{0}] = @signatureSessionId\r\n", SignatureSessionSignatory.ColumnNames.SignatureSessionId);
			sb.AppendFormat("ORDER BY (SELECT MIN(SSSS_CTE.[{0}])\r\n", SignatureSessionSignatorySignature.ColumnNames.WorkflowOrder);
			sb.AppendFormat("            FROM SSSS_CTE\r\n", SignatureSessionSignatorySignature.ColumnNames.WorkflowOrder);
			sb.AppendFormat("           WHERE SSSS_CTE.[{0}] = [SSS].[{1}])", SignatureSessionSignatorySignature.ColumnNames.SignatureSessionSignatoryId, SignatureSessionSignatory.ColumnNames.Id);

			var parms = new esParameters();
			// The session id is sent as its string form.
			parms.Add("signatureSessionId", signatureSessionId.ToString());

			return base.Load(esQueryType.SQL, sb.ToString(), parms);
		}

		#region CastToList

		/// <summary>
		/// Copies the loaded entities into a new List through the typed enumerator, so later
		/// changes to the list do not affect the collection.
		/// </summary>
		public static implicit operator List<SignatureSessionSignatory>(SignatureSessionSignatoryCollection coll)
		{
			List<SignatureSessionSignatory> list = new List<SignatureSessionSignatory>();

			foreach (SignatureSessionSignatory emp in coll)
			{
				list.Add(emp);
			}

			return list;
		}

		#endregion

		protected override IMetadata Meta
		{
			get { return BusinessObjects.SignatureSessionSignatoryMetadata.Meta(); }
		}

		/// <summary>
		/// Shares the same lazily created query field as the Query property.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				query = new SignatureSessionSignatoryQuery();
				InitQuery(query);
			}
			return query;
		}

		/// <summary>
		/// Wraps a fetched DataRow as a signatory entity when the collection loads.
		/// </summary>
		protected override esEntity CreateEntityForCollection(System.Data.DataRow row)
		{
			return new SignatureSessionSignatory(row);
		}

		protected override esEntity CreateEntity()
		{
			return new SignatureSessionSignatory();
		}


		/// <summary>
		/// Created on first access and kept, so every call that adds Where clauses before Load
		/// builds up the same query.
		/// </summary>
		[BrowsableAttribute(false)]
		public SignatureSessionSignatoryQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new SignatureSessionSignatoryQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		/// <summary>
		/// Discards the cached query, so the next Query access starts with no conditions.
		/// </summary>
		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's query, so later Query calls return it.
		/// </summary>
		public bool Load(SignatureSessionSignatoryQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}

		/// <summary>
		/// Adds a new entity to the collection.
		/// </summary>
        public SignatureSessionSignatory AddNew()
        {
			SignatureSessionSignatory entity = base.AddNewEntity() as SignatureSessionSignatory;
			
			return entity;
		}

		/// <summary>
		/// Finds the SignatureSessionSignatory by the primary key.
		/// </summary>
		/// <param name="id">The id primary key.</param>
		/// <returns>The desired entity, without loading it into a separate instance of the collection.</returns>
        public SignatureSessionSignatory FindByPrimaryKey(Guid id)
        {
			return base.FindByPrimaryKey((object)id) as SignatureSessionSignatory;
		}

		#region IEnumerable<SignatureSessionSignatory> Members

		/// <summary>
		/// Walks the untyped enumerator and casts with "as", so an item of another type is yielded
		/// as null.
		/// </summary>
		System.Collections.Generic.IEnumerator<SignatureSessionSignatory> System.Collections.Generic.IEnumerable<SignatureSessionSignatory>.GetEnumerator()
        {
			System.Collections.IEnumerable enumer = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator iter = enumer.GetEnumerator();

			while (iter.MoveNext())
				yield return iter.Current as BusinessObjects.SignatureSessionSignatory;
		}

		#endregion
	}

	/// <summary>
	/// Represents a single SignatureSessionSignatorySignature entity
	/// </summary>
	[Serializable]
	public class SignatureSessionSignatorySignature : esSignatureSessionSignatorySignature, ISignature
	{
		/// <summary>
		/// Lazily created query shared by Query, GetDynamicQuery and Load, in the same way as the
		/// collection's.
		/// </summary>
		private SignatureSessionSignatorySignatureQuery query;

		/// <summary>
		/// Sets the Value property based on the SignatureType.
		/// </summary>
		/// <param name="currentUser">The current User.</param>
		public void SetSignatureValue(User currentUser)
		{
			// SignatureType must have a value, or reading .Value throws; Other, or any unlisted
			// number, leaves Value and FontName unchanged.
			switch (this.SignatureType.Value)
			{
				case (int)SignatureSessionSignatorySignature.SignatureTypeType.Full:
					this.Value = currentUser.GetSignatureTextForUser();
					if (!String.IsNullOrEmpty(currentUser.UserOptions.SignatureSignatureTextFontName))
						this.FontName = currentUser.UserOptions.SignatureSignatureTextFontName;
					break;
				case (int)SignatureSessionSignatorySignature.SignatureTypeType.Initial:
					this.Value = currentUser.GetSignatureInitialsForUser();
					if (!String.IsNullOrEmpty(currentUser.UserOptions.SignatureInitialsFontName))
						this.FontName = currentUser.UserOptions.SignatureInitialsFontName;
					break;
				case (int)SignatureSessionSignatorySignature.SignatureTypeType.PrintedName:
					this.Value = currentUser.GetSignaturePrintedNameForUser();
					if (!String.IsNullOrEmpty(currentUser.UserOptions.SignaturePrintedNameFontName))
						this.FontName = currentUser.UserOptions.SignaturePrintedNameFontName;
					break;
				// Uses DateFormat when it is set and otherwise "MM/dd/yyyy", formatted from local
				// time at the moment of the call.
				case (int)SignatureSessionSignatorySignature.SignatureTypeType.DateAutoPopulated:
					var format = 
						!String.IsNullOrEmpty(this.DateFormat) ?
						this.DateFormat : "MM/dd/yyyy";
					this.Value = DateTime.Now.ToString(format);
					break;
			}
		}
		#region UpToSignatureSessionSignatoryBySignatureSessionSignatoryId - Many To One
		/// <summary>
		/// Many to One
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public SignatureSessionSignatory UpToSignatureSessionSignatoryBySignatureSessionSignatoryId
		{
			// Loads the parent signatory on first access, on this entity's connection, and
			// registers it for pre-save; without a SignatureSessionSignatoryId it returns null.
			get
			{
				if(this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId == null && SignatureSessionSignatoryId.HasValue)			
				{
					this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId = new SignatureSessionSignatory();
					this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId.es.Connection.Name = this.es.Connection.Name;
					this.SetPreSave("UpToSignatureSessionSignatoryBySignatureSessionSignatoryId", this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId);
					this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId.Query.Where(this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId.Query.Id == this.SignatureSessionSignatoryId);
					this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId.Query.Load();
				}
				
				return this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId;
			}
			
			// Setting null clears the foreign key; setting a signatory copies its Id now and
			// registers it, so ApplyPreSaveKeys copies the Id again after the parent has been
			// saved.
			set
			{
				this.RemovePreSave("UpToSignatureSessionSignatoryBySignatureSessionSignatoryId");
				bool changed = this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId != value;

				if(value == null)
				{
					this.SignatureSessionSignatoryId = default(System.Guid?);
					this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId = null;
				}
				else
				{
					this.SignatureSessionSignatoryId = value.Id;
					this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId = value;
					this.SetPreSave("UpToSignatureSessionSignatoryBySignatureSessionSignatoryId", this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId);
				}
				
				if(changed)
				{
					this.OnPropertyChanged("UpToSignatureSessionSignatoryBySignatureSessionSignatoryId");
				}
			}
		}
		#endregion
		

		/// <summary>
		/// No child collections are exposed for hierarchical binding.
		/// </summary>
		protected override List<esPropertyDescriptor> GetHierarchicalProperties()
		{
			List<esPropertyDescriptor> props = new List<esPropertyDescriptor>();
			return props;
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PreSave.
		/// </summary>
		override protected void ApplyPreSaveKeys()
		{
			// Before this entity saves, the foreign key is refreshed from the parent, which may
			// have received its Id during the same save; deleted entities are left alone.
			if(!this.es.IsDeleted && this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId != null)
			{
				this.SignatureSessionSignatoryId = this._UpToSignatureSessionSignatoryBySignatureSessionSignatoryId.Id;
			}
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostSave.
		/// </summary>
		override protected void ApplyPostSaveKeys()
		{
		}
		
		/// <summary>
		/// Used internally for retrieving AutoIncrementing keys
		/// during hierarchical PostOneSave. Don't get too
		/// excited though. This only happens when a subordinate
		/// object in a one-to-one relationship is saved and
		/// only then if the relationship is one where this object
		/// contains the nested objects foreign key.
		/// </summary>
		override protected void ApplyPostOneSaveKeys()
		{
		}

		public SignatureSessionSignatorySignature()
		{
		}

		public SignatureSessionSignatorySignature(DataRow row) : base(row)
		{
		}

		/// <summary>
		/// Supplies the column and table metadata that EntitySpaces uses for this entity.
		/// </summary>
		protected override IMetadata Meta
		{
			get { return BusinessObjects.SignatureSessionSignatorySignatureMetadata.Meta(); }
		}
		
		/// <summary>
		/// Returns the same cached query that the Query property uses.
		/// </summary>
		protected override esSignatureSessionSignatorySignatureQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new SignatureSessionSignatorySignatureQuery();
				this.InitQuery(query);
			}

			return this.query;
		}

		[BrowsableAttribute(false)]
		public SignatureSessionSignatorySignatureQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new SignatureSessionSignatorySignatureQuery();
					this.InitQuery(query);
				}

				return this.query;
			}
		}

		public void QueryReset()
		{
			this.query = null;
		}

		/// <summary>
		/// Replaces the cached query with the caller's query and loads through it.
		/// </summary>
		public bool Load(SignatureSessionSignatorySignatureQuery query)
		{
			this.query = query;
			this.InitQuery(query);
			return this.Query.Load();
		}
		
		/// <summary>
		/// The numbers are matched against the stored SignatureType in SetSignatureValue, so
		/// changing them changes how existing rows are read.
		/// </summary>
		public enum SignatureTypeType
		{
			Full = 0,
			Initial = 1,
			PrintedName = 2,
			DateAutoPopulated = 3,
			Other = 4
		}
	}
}
