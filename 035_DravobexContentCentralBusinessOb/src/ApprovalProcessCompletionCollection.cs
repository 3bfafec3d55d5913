/*
 * Loads approval process completion rows for an administration grid by building SQL text with
 * parameters and passing it to the EntitySpaces base Load or ExecuteScalar. LoadByAdminPaged
 * returns one sorted page, and GetCountByAdmin counts the same filtered set. Both first gather the
 * user and the users they substitute for. If any of those users is an administrator, every row is
 * visible. Otherwise a UNION of four permission subqueries applies, followed by grid filters and
 * an optional doc type filter. The remaining members are collection plumbing: a lazily created
 * query object shared by GetDynamicQuery, Query and Load, entity factories, and typed enumeration.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("ApprovalProcessCompletionCollection")]
	public class ApprovalProcessCompletionCollection : esApprovalProcessCompletionCollection, IEnumerable<ApprovalProcessCompletion>
	{
		/// <summary>
		/// Value of orderColumn that, when orderTable is this collection's source, sorts by
		/// EndDateUtc minus StartDateUtc instead of by a real column.
		/// </summary>
		public const string OrderByDuration = "OrderByDuration";

		/// <summary>
		/// Cached query object; GetDynamicQuery, Query and Load(query) all read or replace it, and
		/// QueryReset clears it so the next access builds a fresh one.
		/// </summary>
		private ApprovalProcessCompletionQuery query;

		#region " PAGED HEAVY METHODS "

		/// <summary>
		/// pageNumber is 1-based. For page 3 with pageSize 20, the [Keys] part keeps the top 60
		/// rows numbered by the sort, and [SelectedKeys] keeps rows with AdmRow above 40, giving
		/// rows 41 to 60. What orderCustom holds depends on the sort mode: an approval process Guid
		/// string for status, a doc type field name for field sorting, or input for the packet
		/// completion join. Returns the result of base.Load.
		/// </summary>
		public bool LoadByAdminPaged(Guid userId, Guid? docTypeId, int pageNumber, int pageSize, DocTypeFieldDataType orderDataType, string orderTable, string orderColumn, string orderCustom, bool orderDescending, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
		{
			var docVer = new DocumentVersion();
			var docVerFile = new DocumentVersionFile();
			var doc = new Document();
			var docType = new DocType();
			var catalog = new Catalog();
			var docTypeField = new DocTypeField();
			var docField = new DocumentField();
			var docTypePerm = new DocTypePermission();
			var groupMem = new GroupMembership();
			var user = new User();
			user.LoadByPrimaryKey(userId);
			var approvalProcessStatus = new ApprovalProcessStatus();
			var docPktCompletion = new DocumentPacketCompletion();
			// The same usrs array feeds the IN placeholder text here and the parameter values
			// added at the end, so the two stay aligned.
			User[] usrs = UserSubstitute.GetUsersForWhichUserIsSubstitute(user);
			string userIdInClauseParams = Common.GetUserIdInClauseParams(usrs);
			// Only one sort mode is used, checked in this order at the switch below: doc type
			// field, packet completion, approval status, duration, then plain table and column.
			var isOrderByDocFieldDocTypeField = orderTable == docTypeField.es.Source
				&& orderColumn == "Name";
			var isOrderByApprovalProcessStatus = orderColumn == "OrderByApprovalProcessStatus";
			var isOrderByDuration = orderTable == es.Source && orderColumn == OrderByDuration;
			var isOrderByPacketCompletion = orderColumn == "OrderByPacketCompletion";
			string sortDirection = "ASC";
			if (orderDescending)
			{
				sortDirection = "DESC";
			}

			// DocumentVersion is joined under the alias dv1, so a sort naming that table must use
			// the alias or the generic ORDER BY would name a table that is not in scope.
			if (orderTable == docVer.es.Source)
			{
				orderTable = "dv1";
			}

			var sqlParams = new esParameters();

			string docTypeClause = string.Empty;
			// A null or empty Guid leaves docTypeClause empty, so neither the filter nor the
			// @docTypeId parameter is added.
			if (docTypeId != null && docTypeId != Guid.Empty)
			{
				docTypeClause = string.Format(" AND [{0}].[{1}] = @docTypeId",
					es.Source, ApprovalProcessCompletionMetadata.ColumnNames.DocTypeId);
			}

			var commandText = new StringBuilder();
			commandText.Append("WITH [Keys] AS (");

			#region " COMMAND PART: [Keys] "

			// Only the first pageNumber * pageSize rows in sort order are materialised; earlier
			// pages are discarded later by AdmRow.
			commandText.AppendFormat("SELECT TOP (@pageNumber * @pageSize) [{0}].*", es.Source);

			sqlParams.Add("pageNumber", pageNumber);
			sqlParams.Add("pageSize", pageSize);

			string orderByColumnText = string.Empty;
			string orderByCol2Text = string.Empty;
			if (isOrderByDocFieldDocTypeField)
			{
				switch (orderDataType)
				{
					case DocTypeFieldDataType.Numeric:
						orderByColumnText = string.Format(" [{0}].[{1}]",
							docField.es.Source,
							DocumentFieldMetadata.ColumnNames.IndexFieldNumeric);
						break;
					case DocTypeFieldDataType.Date:
						orderByColumnText = string.Format(" [{0}].[{1}]",
							docField.es.Source,
							DocumentFieldMetadata.ColumnNames.IndexFieldDate);
						break;
					case DocTypeFieldDataType.Text:
					default:
						// Text fields sort on the index text and memo text concatenated.
						orderByColumnText = string.Format(" ([{0}].[{1}]+[{0}].[{2}])",
							docField.es.Source,
							DocumentFieldMetadata.ColumnNames.IndexFieldText,
							DocumentFieldMetadata.ColumnNames.MemoFieldText);
						break;
				}
			}
			else if (isOrderByPacketCompletion)
			{
				orderByColumnText = string.Format(" [{0}].[{1}]",
					docPktCompletion.es.Source,
					DocumentPacketCompletionMetadata.ColumnNames.CompletionType);
				orderByCol2Text = string.Format(" [{0}].[{1}]",
					docVerFile.es.Source,
					DocumentVersionFileMetadata.ColumnNames.BaseName);
			}
			else if (isOrderByApprovalProcessStatus)
			{
				orderByColumnText = string.Format(" [{0}].[{1}]",
					docType.es.Source,
					DocTypeMetadata.ColumnNames.Name);
				orderByCol2Text = string.Format(" [{0}].[{1}]",
					approvalProcessStatus.es.Source,
					ApprovalProcessStatusMetadata.ColumnNames.StatusType);
			}
			else if (isOrderByDuration)
			{
				// Duration is the end date minus the start date of each completion.
				orderByColumnText = string.Format(" ([{0}].[{1}] - [{0}].[{2}])",
					es.Source,
					ApprovalProcessCompletionMetadata.ColumnNames.EndDateUtc,
					ApprovalProcessCompletionMetadata.ColumnNames.StartDateUtc);
			}
			else
			{
				// Any other sort takes orderTable and orderColumn as given, with ']' doubled so
				// each stays inside its bracketed identifier; null becomes an empty name.
				orderByColumnText = string.Format(" [{0}].[{1}]",
					(orderTable ?? string.Empty).Replace("]", "]]"),
					(orderColumn ?? string.Empty).Replace("]", "]]"));
			}

			// The sort expression is exposed as a named column so the later [SelectedKeys] and
			// final SELECT can order by it without repeating the joins.
			commandText.AppendFormat(", {0} AS [AdmOrderByColumn]",
				orderByColumnText);

			if (!string.IsNullOrEmpty(orderByCol2Text))
			{
				commandText.AppendFormat(", {0} AS [AdmOrderByColumn2]",
					orderByCol2Text);
			}

			// ROW_NUMBER uses the same columns and direction as the output order, so AdmRow
			// matches the position that the page arithmetic expects.
			commandText.Append(", ROW_NUMBER() OVER (ORDER BY");

			commandText.AppendFormat(" {0} {1}",
				orderByColumnText,
				sortDirection);

			if (!string.IsNullOrEmpty(orderByCol2Text))
			{
				commandText.AppendFormat(", {0} {1}",
					orderByCol2Text,
					sortDirection);
			}

			commandText.Append(") AS [AdmRow]");

			#endregion

			commandText.Append(" FROM (");

			#region " COMMAND PART: INNER QUERY "

			// Only the completion's own columns are selected. The union is then wrapped as a
			// derived table aliased with the source name, so later joins refer to it by that name.
			var innerQueryPart1 = string.Format(" SELECT [{0}].* FROM [{0}]", es.Source);

			StringBuilder innerQueryPart2;

			// If the user or anyone they substitute for is an administrator, no permission filter
			// is applied.
			if (usrs.Any(x => x.IsAdministrator()))
			{
				commandText.Append(innerQueryPart1);
			}
			else
			{
				// The four branches cover a direct user permission and a group membership
				// permission, each with doc type admin or approval process admin rights. Each
				// WHERE tests permission columns, so only matching rows survive the outer joins.
				// UNION collapses a completion that matches several branches into one row because
				// only completion columns are selected.
				string allowedDocTypesJoin = string.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
					docTypePerm.es.Source,
					es.Source,
					ApprovalProcessCompletionMetadata.ColumnNames.DocTypeId,
					DocTypePermissionMetadata.ColumnNames.DocTypeId);

				string groupMembersJoin = string.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
					groupMem.es.Source,
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.GroupId,
					GroupMembershipMetadata.ColumnNames.GroupId);

				commandText.Append(innerQueryPart1);
				commandText.Append(allowedDocTypesJoin);
				commandText.AppendFormat(
					" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))",
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.AllowDocTypeAdmin,
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.UserId,
					userIdInClauseParams);

				commandText.Append(" UNION");

				commandText.Append(innerQueryPart1);
				commandText.Append(allowedDocTypesJoin);
				commandText.AppendFormat(
					" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))",
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.AllowApprovalProcessAdmin,
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.UserId,
					userIdInClauseParams);

				commandText.Append(" UNION");

				commandText.Append(innerQueryPart1);
				commandText.Append(allowedDocTypesJoin);
				commandText.Append(groupMembersJoin);
				commandText.AppendFormat(
					" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))",
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.AllowDocTypeAdmin,
					groupMem.es.Source,
					GroupMembershipMetadata.ColumnNames.UserId,
					userIdInClauseParams);

				commandText.Append(" UNION");

				commandText.Append(innerQueryPart1);
				commandText.Append(allowedDocTypesJoin);
				commandText.Append(groupMembersJoin);
				commandText.AppendFormat(
					" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))",
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.AllowApprovalProcessAdmin,
					groupMem.es.Source,
					GroupMembershipMetadata.ColumnNames.UserId,
					userIdInClauseParams);
			}

			commandText.AppendFormat(") AS [{0}]", es.Source);

			innerQueryPart2 = new StringBuilder();

			innerQueryPart2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
				docType.es.Source,
				es.Source,
				ApprovalProcessCompletionMetadata.ColumnNames.DocTypeId,
				docType.es.Source,
				DocTypeMetadata.ColumnNames.Id);

			innerQueryPart2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
				catalog.es.Source,
				docType.es.Source,
				DocTypeMetadata.ColumnNames.CatalogId,
				catalog.es.Source,
				CatalogMetadata.ColumnNames.Id);

			innerQueryPart2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
				doc.es.Source,
				es.Source,
				ApprovalProcessCompletionMetadata.ColumnNames.DocumentId,
				doc.es.Source,
				DocumentMetadata.ColumnNames.Id);

			// dv1 is the document's version whose major number equals the highest major number and
			// whose minor number is 0. For versions 1.0, 2.0 and 2.1 it is 2.0. For 1.0, 1.1 and
			// 2.1 no version matches, and the outer join keeps the completion with null version
			// columns.
			innerQueryPart2.AppendFormat(" LEFT OUTER JOIN [{0}] AS [dv1] ON [{1}].[{2}] = [dv1].[{3}]",
				docVer.es.Source,
				es.Source,
				ApprovalProcessCompletionMetadata.ColumnNames.DocumentId,
				DocumentVersionMetadata.ColumnNames.DocumentId);

			innerQueryPart2.AppendFormat("  AND [dv1].[{0}] = (SELECT MAX([dv2].[{0}]) FROM [DocumentVersion] AS [dv2] WHERE [dv1].[{1}] = [dv2].[{1}] AND [dv1].[{2}] = 0)",
				DocumentVersionMetadata.ColumnNames.VersionMajor,
				DocumentVersionMetadata.ColumnNames.DocumentId,
				DocumentVersionMetadata.ColumnNames.VersionMinor);

			innerQueryPart2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [dv1].[{1}] = [{2}].[{3}]",
				docVerFile.es.Source,
				DocumentVersionMetadata.ColumnNames.Id,
				docVerFile.es.Source,
				DocumentVersionFileMetadata.ColumnNames.DocumentVersionId);

			if (isOrderByApprovalProcessStatus)
			{
				// The status row is limited to one approval process, given by @approvalProcessId,
				// which is parsed from orderCustom.
				innerQueryPart2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId",
					approvalProcessStatus.es.Source,
					doc.es.Source,
					DocumentMetadata.ColumnNames.Id,
					ApprovalProcessStatusMetadata.ColumnNames.DocumentId,
					ApprovalProcessStatusMetadata.ColumnNames.ApprovalProcessId);
			}
			else if (isOrderByPacketCompletion)
			{
				// The helper is given sqlParams and orderCustom and returns join text, which is
				// appended here.
				innerQueryPart2.Append(PacketCompletion.GetPacketCompletionJoin(sqlParams, orderCustom));
			}

			if (isOrderByDocFieldDocTypeField)
			{
				// This joins every field of the doc type, which the WHERE later narrows to
				// @docTypeFieldName. The field value join is outer, so documents with no value for
				// that field are kept.
				innerQueryPart2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
					docTypeField.es.Source,
					docType.es.Source,
					DocTypeMetadata.ColumnNames.Id,
					docTypeField.es.Source,
					DocTypeFieldMetadata.ColumnNames.DocTypeId);

				innerQueryPart2.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = [{7}].[{8}]",
					docField.es.Source,
					docTypeField.es.Source,
					DocTypeFieldMetadata.ColumnNames.Id,
					docField.es.Source,
					DocumentFieldMetadata.ColumnNames.DocTypeFieldId,
					doc.es.Source,
					DocumentMetadata.ColumnNames.Id,
					docField.es.Source,
					DocumentFieldMetadata.ColumnNames.DocumentId);
			}

			var whereClause = new StringBuilder();
			// The filter builder may append joins to innerQueryPart2, conditions to whereClause,
			// and values to sqlParams. It must run before the checks below, which look at
			// whereClause.Length to choose between WHERE and AND.
			GridColumn.CreateFilterClauses(
				GridColumn.TypeOfGrid.HistoryApprovalQueue,
				columnFilters,
				false,
				ref innerQueryPart2,
				ref whereClause,
				ref sqlParams,
				columnInfoItems);

			if (docTypeClause.Length > 0)
			{
				if (whereClause.Length == 0)
				{
					whereClause.Append(" WHERE ");
				}
				else
				{
					whereClause.Append(" AND ");
				}
				whereClause.Append(docTypeClause);
			}

			if (isOrderByDocFieldDocTypeField)
			{
				if (whereClause.Length == 0)
				{
					whereClause.Append(" WHERE ");
				}
				else
				{
					whereClause.Append(" AND ");
				}
				whereClause.AppendFormat(" [{0}].[{1}] = @docTypeFieldName",
					docTypeField.es.Source,
					DocTypeFieldMetadata.ColumnNames.Name);
			}

			commandText.Append(innerQueryPart2);
			commandText.Append(whereClause);

			#endregion

			// Closes the [Keys] common table expression opened by WITH.
			commandText.Append(")");

			commandText.Append(",");

			#region " COMMAND PART: [SelectedKeys] "

			commandText.Append("[SelectedKeys] AS (");

			// [SelectedKeys] skips (pageNumber - 1) * pageSize numbered rows and keeps at most
			// pageSize rows, reordered by the same sort columns.
			commandText.Append("SELECT TOP (@pageSize)");

			commandText.Append(" [Keys].*");

			commandText.Append(" FROM [Keys]");

			commandText.Append(" WHERE [Keys].[AdmRow] > ((@pageNumber - 1) * @pageSize)");

			commandText.AppendFormat(" ORDER BY [Keys].[AdmOrderByColumn] {0}",
				sortDirection);
			if (!string.IsNullOrEmpty(orderByCol2Text))
			{
				commandText.AppendFormat(", [Keys].[AdmOrderByColumn2] {0}",
					sortDirection);
			}

			commandText.Append(")");

			#endregion

			// Finally, get the rows from the [SelectedKeys]
			commandText.Append("SELECT [SelectedKeys].* FROM [SelectedKeys]");

			commandText.AppendFormat(" ORDER BY [SelectedKeys].[AdmOrderByColumn] {0}",
				sortDirection);

			if (!string.IsNullOrEmpty(orderByCol2Text))
			{
				commandText.AppendFormat(", [SelectedKeys].[AdmOrderByColumn2] {0}",
					sortDirection);
			}

			// The values for the user IN placeholders written into every permission branch are
			// added now, after the text is complete.
			Common.AddUserIdInClauseParamValues(sqlParams, usrs);

			if (docTypeClause.Length > 0)
			{
				sqlParams.Add("docTypeId", docTypeId.Value);
			}
			if (isOrderByApprovalProcessStatus)
			{
				// new Guid throws if orderCustom is null or not a valid Guid string.
				sqlParams.Add("approvalProcessId", new Guid(orderCustom));
			}
			if (isOrderByDocFieldDocTypeField)
			{
				sqlParams.Add("docTypeFieldName", orderCustom);
			}

			return base.Load(esQueryType.Text, commandText.ToString(), sqlParams);
		}

		#endregion
		#region " HEAVY METHODS "

		/// <summary>
		/// Counts the rows LoadByAdminPaged would page through. It uses the same permission union
		/// and grid filters but omits the sort-only joins to version, file, status and field
		/// tables.
		/// </summary>
		public static int GetCountByAdmin(Guid userId, Guid? docTypeId, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
		{
			// The collection instance supplies the table source name and runs the scalar query.
			var coll = new ApprovalProcessCompletionCollection();
			var docVer = new DocumentVersion();
			var docVerFile = new DocumentVersionFile();
			var doc = new Document();
			var docType = new DocType();
			var catalog = new Catalog();
			var docTypePerm = new DocTypePermission();
			var groupMem = new GroupMembership();
			var user = new User();
			user.LoadByPrimaryKey(userId);
			User[] usrs = UserSubstitute.GetUsersForWhichUserIsSubstitute(user);
			string userIdInClauseParams = Common.GetUserIdInClauseParams(usrs);

			string docTypeClause = string.Empty;
			if (docTypeId != null && docTypeId != Guid.Empty)
			{
				// No leading AND is included, because WHERE or AND is chosen below according to
				// what the filter builder wrote. This version compares the document's DocTypeId.
				docTypeClause = string.Format(" [{0}].[{1}] = @docTypeId",
					doc.es.Source, DocumentMetadata.ColumnNames.DocTypeId);
			}

			var commandText = new StringBuilder();
			commandText.Append("SELECT COUNT(*)");
			commandText.Append(" FROM (");

			#region " COMMAND PART: INNER QUERY "

			var innerQueryPart1 = string.Format(" SELECT [{0}].* FROM [{0}]", coll.es.Source);

			StringBuilder innerQueryPart2;

			if (usrs.Any(x => x.IsAdministrator()))
			{
				commandText.Append(innerQueryPart1);
			}
			else
			{
				string allowedDocTypesJoin = string.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
					docTypePerm.es.Source,
					coll.es.Source,
					ApprovalProcessCompletionMetadata.ColumnNames.DocTypeId,
					DocTypePermissionMetadata.ColumnNames.DocTypeId);

				string groupMembersJoin = string.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
					groupMem.es.Source,
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.GroupId,
					GroupMembershipMetadata.ColumnNames.GroupId);

				commandText.Append(innerQueryPart1);
				commandText.Append(allowedDocTypesJoin);
				commandText.AppendFormat(
					" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))",
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.AllowDocTypeAdmin,
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.UserId,
					userIdInClauseParams);

				commandText.Append(" UNION");

				commandText.Append(innerQueryPart1);
				commandText.Append(allowedDocTypesJoin);
				commandText.AppendFormat(
					" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))",
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.AllowApprovalProcessAdmin,
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.UserId,
					userIdInClauseParams);

				commandText.Append(" UNION");

				commandText.Append(innerQueryPart1);
				commandText.Append(allowedDocTypesJoin);
				commandText.Append(groupMembersJoin);
				commandText.AppendFormat(
					" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))",
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.AllowDocTypeAdmin,
					groupMem.es.Source,
					GroupMembershipMetadata.ColumnNames.UserId,
					userIdInClauseParams);

				commandText.Append(" UNION");

				commandText.Append(innerQueryPart1);
				commandText.Append(allowedDocTypesJoin);
				commandText.Append(groupMembersJoin);
				commandText.AppendFormat(
					" WHERE ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))",
					docTypePerm.es.Source,
					DocTypePermissionMetadata.ColumnNames.AllowApprovalProcessAdmin,
					groupMem.es.Source,
					GroupMembershipMetadata.ColumnNames.UserId,
					userIdInClauseParams);
			}

			commandText.AppendFormat(") AS [{0}]", coll.es.Source);

			innerQueryPart2 = new StringBuilder();
			innerQueryPart2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
				doc.es.Source,
				coll.es.Source,
				ApprovalProcessCompletionMetadata.ColumnNames.DocumentId,
				doc.es.Source,
				DocumentMetadata.ColumnNames.Id);

			innerQueryPart2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
				docType.es.Source,
				coll.es.Source,
				ApprovalProcessCompletionMetadata.ColumnNames.DocTypeId,
				docType.es.Source,
				DocTypeMetadata.ColumnNames.Id);

			innerQueryPart2.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
				catalog.es.Source,
				docType.es.Source,
				DocTypeMetadata.ColumnNames.CatalogId,
				catalog.es.Source,
				CatalogMetadata.ColumnNames.Id);

			var innerQueryPart3 = new StringBuilder();
			var sqlParams = new esParameters();
			// The same filter builder as the paged load receives innerQueryPart3 as its WHERE
			// target, so grid filters narrow the count in the same way.
			GridColumn.CreateFilterClauses(
				GridColumn.TypeOfGrid.HistoryApprovalQueue,
				columnFilters,
				false,
				ref innerQueryPart2,
				ref innerQueryPart3,
				ref sqlParams,
				columnInfoItems);

			if (docTypeClause.Length > 0)
			{
				if (innerQueryPart3.Length == 0)
				{
					innerQueryPart3.Append(" WHERE ");
				}
				else
				{
					innerQueryPart3.Append(" AND ");
				}
				innerQueryPart3.Append(docTypeClause);
			}

			commandText.Append(innerQueryPart2);
			commandText.Append(innerQueryPart3);

			#endregion

			Common.AddUserIdInClauseParamValues(sqlParams, usrs);

			if (docTypeClause.Length > 0)
			{
				sqlParams.Add("docTypeId", docTypeId.Value);
			}

			// The single COUNT(*) value is unboxed to int.
			return (int)coll.ExecuteScalar(esQueryType.Text, commandText.ToString(), sqlParams);
		}

		public static ApprovalProcessCompletionCollection LoadByIdsBatch(List<Guid> ids)
		{
			var coll = new ApprovalProcessCompletionCollection();
			if (ids == null || ids.Count == 0)
			{
				return coll;
			}

			var obj = new ApprovalProcessCompletion();
			var sb = new StringBuilder();
			sb.AppendFormat("SELECT * FROM [{0}] WHERE [{1}] IN (", obj.es.Source, ApprovalProcessCompletionMetadata.ColumnNames.Id);
			esParameters parms = new esParameters();
			for (int i = 0; i < ids.Count; i++)
			{
				if (i > 0)
				{
					sb.Append(",");
				}
				sb.AppendFormat("@p{0}", i);
				parms.Add("p" + i, ids[i]);
			}
			sb.Append(")");

			coll.Load(esQueryType.Text, sb.ToString(), parms);

			return coll;
		}

		#endregion

		#region " CONSTRUCTORS "

		public ApprovalProcessCompletionCollection()
			:base()
		{
		}

		/// <summary>
		/// Copies each entity in the collection into a new list. A null collection throws at the
		/// foreach.
		/// </summary>
		public static implicit operator List<ApprovalProcessCompletion>(ApprovalProcessCompletionCollection coll)
		{
			List<ApprovalProcessCompletion> list = new List<ApprovalProcessCompletion>();

			foreach (ApprovalProcessCompletion rec in coll)
			{
				list.Add(rec);
			}

			return list;
		}

		#endregion

		#region Properties


		protected override IMetadata Meta
		{
			get { return ApprovalProcessCompletionMetadata.Meta(); }
		}

		#endregion



		/// <summary>
		/// Lazily creates and initialises the shared query object, in the same way as the Query
		/// property.
		/// </summary>
		protected override esDynamicQuery GetDynamicQuery()
		{
			if (this.query == null)
			{
				this.query = new ApprovalProcessCompletionQuery();
				this.InitQuery(query);
			}

			return this.query;
		}

		/// <summary>
		/// Wraps each loaded DataRow in an entity as the base collection fills itself.
		/// </summary>
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new ApprovalProcessCompletion(row);
		}

		protected override esEntity CreateEntity()
		{
			return new ApprovalProcessCompletion();
		}

		#region Query Logic
		[BrowsableAttribute(false)]
		public ApprovalProcessCompletionQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new ApprovalProcessCompletionQuery();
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
		/// Replaces the cached query with the caller's query, initialises it for this collection,
		/// then loads through it; the Query getter returns the same object.
		/// </summary>
		public bool Load(ApprovalProcessCompletionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return this.Query.Load();
		}
		#endregion

		/// <summary>
		/// The as cast returns null if the base creates an entity of another type.
		/// </summary>
		public ApprovalProcessCompletion AddNew()
		{
			ApprovalProcessCompletion entity = base.AddNewEntity() as ApprovalProcessCompletion;

			return entity;
		}
		public ApprovalProcessCompletion FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as ApprovalProcessCompletion;
		}


		#region IEnumerable<ApprovalProcessCompletion> Members

		/// <summary>
		/// Adapts the base non-generic enumerator; any item that is not an
		/// ApprovalProcessCompletion is yielded as null.
		/// </summary>
		IEnumerator<ApprovalProcessCompletion> IEnumerable<ApprovalProcessCompletion>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			IEnumerator enumerator = enumerable.GetEnumerator();
			while (enumerator.MoveNext())
				yield return enumerator.Current as ApprovalProcessCompletion;
		}

		#endregion
	}
}
