/*
 * Builds SQL text for document queries over the EntitySpaces collection and runs it:
 * access-filtered and plain document counts for a packet, ORDER BY clauses for packet grids, and
 * workflow age checks. Each method gets table names from entity objects' es.Source, puts the SQL
 * together in StringBuilders, and collects values in an esParameters set that must hold every
 * @name the text uses before ExecuteScalar or Load runs it. BuildAgeWorkflowQuery returns a
 * FROM…WHERE fragment and its parameters, and LoadByAgeForWorkflow wraps that fragment in a
 * ROW_NUMBER paging query. Free-text names spliced into the SQL pass through
 * EscapeDelimitedSqlName first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	public partial class DocumentCollection : esDocumentCollection, IEnumerable<Document>, IEnumerable
	{
        /// <summary>
        /// Chooses one ORDER BY string from the flags, checked in a fixed order: the first true
        /// flag wins, so with orderByDocTypeField and hasFinalSort both true only the first branch
        /// is used. The query it is appended to must expose the AdmOrderByColumn columns it names.
        /// Every branch ends on [Document].[Id] ASC, so rows with equal sort values still come back
        /// in the same order each time.
        /// </summary>
        internal static string BuildPacketOrderByClause(bool orderByDocTypeField, bool hasPacketPrimarySort,
                                                        bool orderByApprovalProcessStatus, bool orderByPacketCompletionStatus,
                                                        bool hasFinalSort, bool hasConfiguredSecondary,
                                                        string requestedDirection, string primaryDirection, string secondaryDirection)
        {
            // All three directions go through NormalizePacketSortDirection before use, even those
            // the chosen branch ignores.
            string requestedPacketDirection = NormalizePacketSortDirection(requestedDirection);
            string packetPrimaryDirection = NormalizePacketSortDirection(primaryDirection);
            string packetSecondaryDirection = NormalizePacketSortDirection(secondaryDirection);

            if (orderByDocTypeField) {
                return "ORDER BY [AdmOrderByColumn] " + requestedPacketDirection + ", [AdmOrderByColumn2] ASC, " +
                       "[AdmOrderByColumn3] ASC, [Document].[Id] ASC";
            }
            // The primary direction is used for the first column here, not the requested one. The
            // configured secondary direction is used only when hasConfiguredSecondary is true;
            // otherwise the second column sorts ASC.
            if (hasPacketPrimarySort) {
                return "ORDER BY [AdmOrderByColumn] " + packetPrimaryDirection + ", [AdmOrderByColumn2] " +
                       (hasConfiguredSecondary ? packetSecondaryDirection : "ASC") + ", [AdmOrderByColumn3] ASC, [Document].[Id] ASC";
            }
            // The status sorts use only the second column as a tiebreaker, while the final-sort
            // branch below uses only the third.
            if (orderByApprovalProcessStatus || orderByPacketCompletionStatus) {
                return "ORDER BY [AdmOrderByColumn] " + requestedPacketDirection + ", [AdmOrderByColumn2] ASC, [Document].[Id] ASC";
            }
            if (hasFinalSort) {
                return "ORDER BY [AdmOrderByColumn] " + requestedPacketDirection + ", [AdmOrderByColumn3] ASC, [Document].[Id] ASC";
            }
            // With every flag false, the result is the first sort column in the requested
            // direction, then Id.
            return "ORDER BY [AdmOrderByColumn] " + requestedPacketDirection + ", [Document].[Id] ASC";
        }

        /// <summary>
        /// Doubles each closing delimiter in the value so it can sit inside that delimiter pair;
        /// for example "a]b" with ']' becomes "a]]b". A null value comes back as null.
        /// </summary>
        private static string EscapeDelimitedSqlName(string value, char closingDelimiter)
        {
            return value == null ? null : value.Replace(closingDelimiter.ToString(), new string(closingDelimiter, 2));
        }

        /// <summary>
        /// Counts the documents of the packet's template whose key field value matches the packet.
        /// The same base, join and where text is repeated in three UNION ALL branches, one for each
        /// permission type (user, group, creator). The union is then wrapped in SELECT DISTINCT, so
        /// a document reached through more than one branch is counted once.
        /// </summary>
        public static int GetCountByPacketAndUserAndPermission(Packet packet, Guid userId, string permission,
                                                               bool hideWorkQueueDocuments, bool hideAPDocuments,
                                                               ColumnFilters2 columnFilters,
                                                               GridColumn.ColumnInfoCollection columnInfoItems)
        {
            // Every id in this list is matched in each permission branch through the same
            // placeholder list built next.
            var userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
            var docCollection = new DocumentCollection();
            var docVersionFile = new DocumentVersionFile();
            var docVersion = new DocumentVersion();
            var template = new PacketTemplate();
            var templateDocType = new PacketTemplateDocType();
            var docType = new DocType();
            var docTypePermission = new DocTypePermission();
            var groupMembership = new GroupMembership();
            var docTypeField = new DocTypeField();
            var documentField = new DocumentField();
            var workQueueDoc = new WorkQueueDocument();
            var approvalStep = new ApprovalProcessStep();

            // The placeholders made here and the values added by AddUserIdInClauseParamValues near
            // the end both come from userIds, so the two stay in step.
            var userIdParams = Common.GetUserIdInClauseParams(userIds);

            var baseSB = new System.Text.StringBuilder();

            // The inner branches select only document columns, so the DISTINCT further on compares
            // whole document rows.
            baseSB.AppendFormat("SELECT [{0}].* FROM [{0}]", docCollection.es.Source);

            var joinSB = new System.Text.StringBuilder();

            // [t1] is the document version row. The version subquery in the WHERE clause narrows
            // it to one version per document.
            joinSB.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", docVersion.es.Source, docCollection.es.Source,
                                "Id", "DocumentId");

            joinSB.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]", docVersionFile.es.Source, "Id",
                                docVersionFile.es.Source, "DocumentVersionId");

            joinSB.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docType.es.Source, docCollection.es.Source,
                                "DocTypeId", docType.es.Source, "Id");

            joinSB.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", templateDocType.es.Source, docType.es.Source,
                                "Id", templateDocType.es.Source, "DocTypeId");

            joinSB.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", template.es.Source, templateDocType.es.Source,
                                "PacketTemplateId", template.es.Source, "Id");

            // The template's key field is a global DocTypeField. KeyDocTypeField is the document
            // type's field that points to it through GlobalDocTypeFieldId, and KeyDocumentField is
            // this document's value for that field.
            joinSB.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]", docTypeField.es.Source,
                                template.es.Source, "KeyDocTypeFieldId", "Id");

            joinSB.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]",
                                docTypeField.es.Source, "Id", "GlobalDocTypeFieldId");

            joinSB.AppendFormat(" INNER JOIN [{0}] AS [KeyDocumentField] ON [KeyDocTypeField].[{1}] = [KeyDocumentField].[{2}] AND " +
                                "[{3}].[{4}] = [KeyDocumentField].[{5}]", documentField.es.Source,
                                "Id", "DocTypeFieldId", docCollection.es.Source,
                                "Id", "DocumentId");

            // Filter out documents by DocTypePermissions
            joinSB.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docTypePermission.es.Source,
                                docType.es.Source, "Id", docTypePermission.es.Source, "DocTypeId");

            // Left joins on permissions and group memberships keep rows with no group match. The
            // branch conditions appended later pick which joined rows count.
            joinSB.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", groupMembership.es.Source,
                                docTypePermission.es.Source, "GroupId", groupMembership.es.Source,
                                "GroupId");

            // Are we to hide WorkQueueDocuments?
            if (hideWorkQueueDocuments)
            {
                // Paired with the IS NULL test in the WHERE clause: left join plus IS NULL keeps
                // only documents with no work-queue row. The join and the test must be added
                // together, or the test names a table that is not in the query.
                joinSB.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", workQueueDoc.es.Source, docCollection.es.Source,
                                    "Id", workQueueDoc.es.Source, "DocumentId");
            }

            // Are we to hide APDocuments?
            if (hideAPDocuments)
            {
                joinSB.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", approvalStep.es.Source, docCollection.es.Source,
                                    "Id", approvalStep.es.Source, "DocumentId");
            }

            var whereSB = new System.Text.StringBuilder();

            // The @packetTemplateId, @keyFieldValue and @userId values are added only just before
            // execution.
            whereSB.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", template.es.Source, "Id");

            // Match the packet's key field value
            if (packet.UpToPacketTemplateByPacketTemplateId.UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.Value)
            {
                // MultiLine field
                whereSB.AppendFormat("  AND [KeyDocumentField].[{0}] = CHECKSUM(@keyFieldValue COLLATE " +
                                     FieldStorageSql.MemoCollation + ")", "MemoFieldTextEqualityChecksum");
                // The checksum compares an integer first. Different strings can share a CHECKSUM,
                // so the exact text comparison is still needed to confirm the match. The memo or
                // index column pair is chosen by whether the template's key field is multi-line
                // text.
                whereSB.AppendFormat("  AND [KeyDocumentField].[{0}] = @keyFieldValue", "MemoFieldText");
            }
            else
            {
                // SingleLine/MultiValue/Date/YesNo/User/Url field
                whereSB.AppendFormat("  AND [KeyDocumentField].[{0}] = CHECKSUM(@keyFieldValue COLLATE " +
                                     FieldStorageSql.IndexCollation + ")", "IndexFieldTextEqualityChecksum");
                whereSB.AppendFormat("  AND [KeyDocumentField].[{0}] = @keyFieldValue", "IndexFieldText");
            }

            // Keeps the version row whose major number is the document's highest and whose minor
            // is 0. For versions 1.0, 2.0 and 2.3, only 2.0 qualifies. A document whose highest
            // major has no .0 row matches nothing.
            whereSB.AppendFormat("  AND [t1].[{0}] = (", "VersionMajor");
            whereSB.AppendFormat("   SELECT MAX([t2].{0})", "VersionMajor");
            whereSB.AppendFormat("   FROM [{0}] AS [t2]", docVersion.es.Source);
            whereSB.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", "DocumentId");
            whereSB.AppendFormat("    AND [t1].[{0}] = 0)", "VersionMinor");

            // Filter out documents by DocTypePermissions
            whereSB.AppendFormat("  AND [{0}].[{1}] = 1", docTypePermission.es.Source, EscapeDelimitedSqlName(permission, ']'));

            // Are we to hide WorkQueueDocuments?
            if (hideWorkQueueDocuments)
            {
                // The permission column tested above is named by the caller's permission string,
                // with ']' doubled. The row passes when that column equals 1.
                whereSB.AppendFormat("  AND [{0}].[{1}] IS NULL", workQueueDoc.es.Source, "DocumentId");
            }

            // Are we to hide APDocuments?
            if (hideAPDocuments)
            {
                whereSB.AppendFormat(" AND [{0}].[{1}] IS NULL", approvalStep.es.Source, "DocumentId");
            }
            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            // The filter helpers add joins, conditions and parameters by ref. They must run before
            // joinSB and whereSB are copied into the three branches below, or a branch would miss
            // the filters.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.PacketSearch, columnFilters, false, ref joinSB, ref whereSB, ref parms, columnInfoItems);
            // This helper also receives whereSB and parms by ref, so whatever it appends is
            // repeated in all three branches too.
            DocumentSCollection.AppendPacketLimitingAccessByFieldValue(userId, packet, ref parms, ref whereSB);

            var finalSB = new System.Text.StringBuilder();

            // Branch one: permission rows of user type whose UserId is in the id list.
            finalSB.AppendFormat(" {0} ", baseSB.ToString());
            finalSB.AppendFormat(" {0} ", joinSB.ToString());
            finalSB.AppendFormat(" {0} ", whereSB.ToString());
            // The type value is written as a quoted literal from GuidType.User's string form, not
            // as a parameter.
            finalSB.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] IN ({4}))", docTypePermission.es.Source, "Type", GuidType.User,
                                "UserId", userIdParams);
            finalSB.AppendFormat(" UNION ALL {0} ", baseSB.ToString());
            finalSB.AppendFormat(" {0} ", joinSB.ToString());
            finalSB.AppendFormat(" {0} ", whereSB.ToString());
            // Branch two: permission rows of group type, matched through a group membership whose
            // UserId is in the id list.
            finalSB.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))", docTypePermission.es.Source, "Type", GuidType.Group, groupMembership.es.Source,
                                "UserId", userIdParams);
            finalSB.AppendFormat(" UNION ALL {0} ", baseSB.ToString());
            finalSB.AppendFormat(" {0} ", joinSB.ToString());
            finalSB.AppendFormat(" {0} ", whereSB.ToString());
            // Branch three: permission rows of creator type, where the document's CreatedByUserId
            // is in the id list.
            finalSB.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))", docTypePermission.es.Source, "Type", GuidType.Creator,
                                docCollection.es.Source, "CreatedByUserId", userIdParams);

            var query = new System.Text.StringBuilder();

            query.AppendFormat("SELECT COUNT(*)");
            // The derived tables must have aliases for SQL Server to accept them; both reuse the
            // document table's name.
            query.AppendFormat(" FROM (SELECT DISTINCT [{0}].*", docCollection.es.Source.ToString());
            query.AppendFormat(" FROM ( {0} )", finalSB.ToString());
            query.AppendFormat(" AS [{0}])", docCollection.es.Source);
            query.AppendFormat(" AS [{0}]", docCollection.es.Source);
            // RECOMPILE makes SQL Server build a fresh plan on each run, using the current
            // parameter values.
            query.Append(" OPTION (RECOMPILE)");

            Common.AddUserIdInClauseParamValues(parms, userIds);
            parms.Add("packetTemplateId", packet.PacketTemplateId);
            parms.Add("keyFieldValue", packet.PacketTemplateKeyFieldValue);
            parms.Add("userId", userId);

            // ExecuteScalar returns COUNT(*) as an object, which is cast straight to int.
            return (int)docCollection.ExecuteScalar(esQueryType.Text, query.ToString(), parms);
        }
        /// <summary>
        /// Counts distinct documents of the packet's template whose key field equals the packet's
        /// key value, without any permission or version filtering. One branch compares the
        /// index-text columns and the other the memo-text columns. COUNT(DISTINCT DocumentId) makes
        /// a document that matches in both branches count once.
        /// </summary>
        public static int GetCountByPacket(Packet packet)
        {
            var docCollection = new DocumentCollection();
            var template = new PacketTemplate();
            var templateDocType = new PacketTemplateDocType();
            var docTypeField = new DocTypeField();
            var documentField = new DocumentField();

            var joinAndWhereSB = new System.Text.StringBuilder();

            joinAndWhereSB.AppendFormat(" FROM [{0}]", docCollection.es.Source);

            joinAndWhereSB.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", templateDocType.es.Source,
                                docCollection.es.Source, "DocTypeId", templateDocType.es.Source, "DocTypeId");

            joinAndWhereSB.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", template.es.Source, templateDocType.es.Source,
                                "PacketTemplateId", template.es.Source, "Id");

            // This text comes after the template join and before any WHERE, so it becomes part of
            // that inner join's ON condition. An inner join drops rows that fail it, so it works
            // as a template filter.
            joinAndWhereSB.AppendFormat("  AND [{0}].[{1}] = @packetTemplateId", template.es.Source, "Id");

            joinAndWhereSB.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]", docTypeField.es.Source,
                                template.es.Source, "KeyDocTypeFieldId", "Id");

            joinAndWhereSB.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]",
                                docTypeField.es.Source, "Id", "GlobalDocTypeFieldId");

            joinAndWhereSB.AppendFormat(" INNER JOIN [{0}] AS [KeyDocumentField] ON [KeyDocTypeField].[{1}] = [KeyDocumentField].[{2}] AND " +
                                "[{3}].[{4}] = [KeyDocumentField].[{5}]", documentField.es.Source,
                                "Id", "DocTypeFieldId", docCollection.es.Source,
                                "Id", "DocumentId");

            var query = new System.Text.StringBuilder();
            // The shared FROM/JOIN fragment is added to both union branches. Each branch then adds
            // its own WHERE, which is why the fragment holds no WHERE of its own.
            query.Append("SELECT COUNT(DISTINCT DocumentId) FROM (");
            query.AppendFormat("SELECT [{0}].[{1}] AS DocumentId", docCollection.es.Source, "Id");
            query.Append(joinAndWhereSB.ToString());
            // SingleLine/MultiValue/Date/YesNo/User/Url field
            query.AppendFormat(" WHERE [KeyDocumentField].[{0}] = CHECKSUM(@packetKeyFieldValue COLLATE " +
                                     FieldStorageSql.IndexCollation + ")", "IndexFieldTextEqualityChecksum");
            query.AppendFormat(" AND [KeyDocumentField].[{0}] = @packetKeyFieldValue", "IndexFieldText");
            // Both branches read the same @packetKeyFieldValue, so the value is added once.
            query.Append(" UNION ALL ");
            query.AppendFormat("SELECT [{0}].[{1}] AS DocumentId", docCollection.es.Source, "Id");
            query.Append(joinAndWhereSB.ToString());
            // MultiLine field
            query.AppendFormat(" WHERE [KeyDocumentField].[{0}] = CHECKSUM(@packetKeyFieldValue COLLATE " +
                                     FieldStorageSql.MemoCollation + ")", "MemoFieldTextEqualityChecksum");
            query.AppendFormat(" AND [KeyDocumentField].[{0}] = @packetKeyFieldValue", "MemoFieldText");
            query.Append(") AS CombinedResults");

            EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
            parms.Add("packetTemplateId", packet.PacketTemplateId);
            parms.Add("packetKeyFieldValue", packet.PacketTemplateKeyFieldValue);

            return (int)docCollection.ExecuteScalar(esQueryType.Text, query.ToString(), parms);
        }
		/// <summary>
		/// Loads one page of documents matching the workflow age rule, numbered from 1. Rows
		/// rowStart through rowEnd are kept inclusively, so 1 and 50 load the first 50.
		/// </summary>
		public bool LoadByAgeForWorkflow(WorkflowRule.ScopeType scope,
										 Guid? docTypeId, Guid? catalogId,
										 WorkflowTrigger.TriggerType.ContentAgeType contentAgeType,
										 WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
										 Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType,
										 List<object> docTypeFieldValues, Guid workflowRuleId, DateTime processDateTime,
										 int rowStart, int rowEnd,
										 string ageIntervalAsDatePart, int ageMultiplier,
										 string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
		{
			// The builder's parameter set is reused here, and the paging values are added to it,
			// so one esParameters object serves the whole statement.
			var age = BuildAgeWorkflowQuery(scope, docTypeId, catalogId,
				contentAgeType, docTypeFieldEvalType, docTypeFieldId, docTypeFieldValueType, docTypeFieldValues, workflowRuleId,
				processDateTime, ageIntervalAsDatePart, ageMultiplier, scheduleResetIntervalAsDatePart, scheduleResetMultiplier);
			// The page bounds are added only here because only the paging wrapper uses them.
			// BuildAgeWorkflowQuery leaves them out.
			age.Parameters.Add("rowStart", rowStart);
			age.Parameters.Add("rowEnd", rowEnd);

			// For lacks-value field conditions, materialise only the eligible ids, order them by CreatedUtc and Id,
			// and join back for the requested rows.
			var sql = docTypeFieldId.HasValue && docTypeFieldEvalType == WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType.LacksValue
				? "SET NOCOUNT ON; DECLARE @WorkflowEligible TABLE ([Id] uniqueidentifier NOT NULL, [CreatedUtc] datetime NOT NULL); " +
				  "INSERT INTO @WorkflowEligible ([Id], [CreatedUtc]) SELECT [" + age.Source + "].[Id], [" + age.Source + "].[CreatedUtc]" +age.FromWhere + "; " +
				  "WITH [DravobexRowWithStatement] AS (SELECT [d].*, ROW_NUMBER() OVER (ORDER BY [e].[CreatedUtc], [e].[Id]) AS [AdmRow] " +
				  "FROM @WorkflowEligible [e] INNER JOIN [" + age.Source + "] [d] ON [d].[Id] = [e].[Id]) " +
				  "SELECT * FROM [DravobexRowWithStatement] WHERE [AdmRow] BETWEEN @rowStart AND @rowEnd ORDER BY [AdmRow]"
				: "WITH [DravobexRowWithStatement] AS (SELECT [" + age.Source + "].*, ROW_NUMBER() OVER (ORDER BY [" + age.Source + "].[CreatedUtc]) AS [AdmRow]" + age.FromWhere + ") " +
				  "SELECT * FROM [DravobexRowWithStatement] WHERE [AdmRow] BETWEEN @rowStart AND @rowEnd";
			// base.Load fills this collection with the rows. The extra AdmRow column comes back
			// with each row. The boolean result of Load is returned as is.
			return base.Load(esQueryType.Text, sql, age.Parameters);
		}
		/// <summary>
		/// Builds the shared FROM…WHERE fragment for workflow age rules. The fragment joins
		/// version, doc type and field tables as the age type, scope and field need, and keeps only
		/// documents that are old enough. It also keeps only documents with no completion for this
		/// rule, or whose completion is older than the reset interval. The result carries the table
		/// name, the fragment, the parameters, the field id, and whether the field helper reported
		/// that the CreatedUtc row-number plan can be used.
		/// </summary>
		internal WorkflowAgeSqlQuery BuildAgeWorkflowQuery(WorkflowRule.ScopeType scope, Guid? docTypeId, Guid? catalogId,
															WorkflowTrigger.TriggerType.ContentAgeType contentAgeType,
															WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
															Guid? docTypeFieldId, WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType,
															List<object> docTypeFieldValues, Guid workflowRuleId, DateTime processDateTime,
															string ageIntervalAsDatePart, int ageMultiplier,
															string scheduleResetIntervalAsDatePart, int scheduleResetMultiplier)
		{
			var docVersion = new DocumentVersion();
			var docType = new DocType();
			var documentField = new DocumentField();
			var docTypeField = new DocTypeField();
			var completion = new WorkflowRuleCompletion();

			// The date-part names are placed inside double quotes in DATEADD, so any '"' in them
			// is doubled first.
			var agePart = EscapeDelimitedSqlName(ageIntervalAsDatePart, '"');
			var resetPart = EscapeDelimitedSqlName(scheduleResetIntervalAsDatePart, '"');

			var joinAndWhereSB = new System.Text.StringBuilder();

			joinAndWhereSB.AppendFormat(" FROM [{0}]", es.Source);

			// [t1] is joined only for the two version-based age types, which are the only switch
			// cases that refer to it.
			if (contentAgeType == WorkflowTrigger.TriggerType.ContentAgeType.CurrentMajorMinorVersion ||
				contentAgeType == WorkflowTrigger.TriggerType.ContentAgeType.CurrentMajorVersion)
			{
				joinAndWhereSB.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", docVersion.es.Source, es.Source,
								"Id", "DocumentId");
			}
			if (scope == WorkflowRule.ScopeType.Catalog)
			{
				joinAndWhereSB.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docType.es.Source, es.Source, "DocTypeId", "Id");
			}

			if (docTypeFieldId.HasValue)
			{
				// This join gives one row per field of the document's type. The field-id condition
				// added later narrows it to the rule's field: the GlobalField id for catalog or
				// global scope, or the local field id for doc-type scope.
				joinAndWhereSB.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeField.es.Source, es.Source, "DocTypeId", "DocTypeId");

				if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
				{
					joinAndWhereSB.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]",
						docTypeField.es.Source, "GlobalDocTypeFieldId", "Id");
				}
				// This is a left join so documents with no stored value for the field are kept
				// with null field columns. The lacks-value evaluation depends on seeing those
				// rows.
				joinAndWhereSB.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]",
					documentField.es.Source, es.Source, "Id", "DocumentId", docTypeField.es.Source, "Id", "DocTypeFieldId");
			}

			// The rule id is in the ON clause, so completions of other rules never join. A
			// document with no completion for this rule gets null completion columns.
			joinAndWhereSB.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @workflowRuleId", completion.es.Source, es.Source,
				"Id", "DocumentId", "WorkflowRuleId");

			// Each case opens the WHERE clause, and the conditions appended after the switch join
			// it with AND.
			switch (contentAgeType)
			{
				case WorkflowTrigger.TriggerType.ContentAgeType.Created:
					// The document qualifies when CreatedUtc is at or before processDateTime minus
					// ageMultiplier units; with "day" and 30, it must have been created 30 or more
					// days before @processDateTime.
					joinAndWhereSB.AppendFormat(" WHERE [{0}].[{1}] <= DATEADD(\"{2}\", -{3}, @processDateTime)", es.Source, "CreatedUtc", agePart, ageMultiplier);
					break;
				case WorkflowTrigger.TriggerType.ContentAgeType.CurrentMajorVersion:
					// Same age test on the version's CreatedUtc. The row is the highest major
					// version whose minor is 0, as in the packet count query.
					joinAndWhereSB.AppendFormat(" WHERE [t1].[{0}] <= DATEADD(\"{1}\", -{2}, @processDateTime)", "CreatedUtc", agePart, ageMultiplier);
					joinAndWhereSB.AppendFormat("  AND [t1].[{0}] = (", "VersionMajor");
					joinAndWhereSB.AppendFormat("   SELECT MAX([t2].{0})", "VersionMajor");
					joinAndWhereSB.AppendFormat("   FROM [{0}] AS [t2]", docVersion.es.Source);
					joinAndWhereSB.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", "DocumentId");
					joinAndWhereSB.AppendFormat("    AND [t1].[{0}] = 0)", "VersionMinor");
					break;
				case WorkflowTrigger.TriggerType.ContentAgeType.CurrentMajorMinorVersion:
					// Here the row is the highest minor within the highest major. For versions
					// 1.0, 2.0 and 2.3, the row for 2.3 is tested.
					joinAndWhereSB.AppendFormat(" WHERE [t1].[{0}] <= DATEADD(\"{1}\", -{2}, @processDateTime)", "CreatedUtc", agePart, ageMultiplier);
					joinAndWhereSB.AppendFormat("  AND [t1].[{0}] = (", "VersionMajor");
					joinAndWhereSB.AppendFormat("   SELECT MAX([t2].{0})", "VersionMajor");
					joinAndWhereSB.AppendFormat("   FROM [{0}] AS [t2]", docVersion.es.Source);
					joinAndWhereSB.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", "DocumentId");
					joinAndWhereSB.AppendFormat("    AND [t1].[{0}] = (", "VersionMinor");
					joinAndWhereSB.AppendFormat("   SELECT MAX([t3].{0})", "VersionMinor");
					joinAndWhereSB.AppendFormat("   FROM [{0}] AS [t3]", docVersion.es.Source);
					joinAndWhereSB.AppendFormat("   WHERE [t1].[{0}] = [t3].[{0}]", "DocumentId");
					joinAndWhereSB.AppendFormat("    AND [t1].[{0}] = [t3].[{0}]))", "VersionMajor");
					break;
			}

			// A completed document qualifies again once processDateTime is at least the reset
			// interval after the completion's ModifiedUtc; with "day" and 7, that is seven days
			// later.
			joinAndWhereSB.AppendFormat("  AND ([{0}].[{1}] IS NULL", completion.es.Source, "DocumentId");
			joinAndWhereSB.AppendFormat("   OR ([{0}].[{1}] = @workflowRuleId AND @processDateTime >= DATEADD(\"{2}\", {3}, [{0}].[{4}])))", completion.es.Source,
				"WorkflowRuleId", resetPart, scheduleResetMultiplier, "ModifiedUtc");

			// DocType scope filters on the document's own type. Catalog scope filters through the
			// joined DocType table, which is joined only for that scope.
			if (scope == WorkflowRule.ScopeType.DocType)
			{
				joinAndWhereSB.AppendFormat("  AND [{0}].[{1}] = @docTypeId", es.Source, "DocTypeId");
			}
			else if (scope == WorkflowRule.ScopeType.Catalog)
			{
				joinAndWhereSB.AppendFormat("  AND [{0}].[{1}] = @catalogId", docType.es.Source, "CatalogId");
			}

			// Left null when there is no field condition, so the returned query shows "not
			// decided" apart from true or false.
			EntitySpaces.Interfaces.esParameters parms = new EntitySpaces.Interfaces.esParameters();
			bool? canUseCreatedUtcRowNumberPlan = null;
			if (docTypeFieldId.HasValue)
			{
				if (scope == WorkflowRule.ScopeType.Catalog || scope == WorkflowRule.ScopeType.Global)
				{
					joinAndWhereSB.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId", "Id");
				}
				else
				{
					joinAndWhereSB.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId", docTypeField.es.Source, "Id");
				}

				bool usedCreatedUtcRowNumberPlan;
				// The helper appends its own parameters to parms and returns the field-condition
				// text. Through the out value, it also reports whether the CreatedUtc row-number
				// plan can be used.
				joinAndWhereSB.Append(BuildDocTypeFieldQueryForWorkflow(parms, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues,
					docTypeFieldValueType, out usedCreatedUtcRowNumberPlan));
				canUseCreatedUtcRowNumberPlan = usedCreatedUtcRowNumberPlan;
				parms.Add("docTypeFieldId", docTypeFieldId.Value);
			}

			// .Value throws InvalidOperationException when the matching id is null, so DocType
			// scope needs docTypeId and Catalog scope needs catalogId.
			if (scope == WorkflowRule.ScopeType.DocType)
			{
				parms.Add("docTypeId", docTypeId.Value);
			}
			else if (scope == WorkflowRule.ScopeType.Catalog)
			{
				parms.Add("catalogId", catalogId.Value);
			}

			parms.Add("workflowRuleId", workflowRuleId);
			parms.Add("processDateTime", processDateTime);
			// The returned pieces feed LoadByAgeForWorkflow, where Source prefixes column names
			// and FromWhere is inserted after the select list.
			return new WorkflowAgeSqlQuery(es.Source, joinAndWhereSB.ToString(), parms, docTypeFieldId, canUseCreatedUtcRowNumberPlan);
		}
		/// <summary>
		/// Checks whether one document meets an age trigger, optionally with a field condition. It
		/// returns the count of matching rows, so any non-zero result means the trigger holds.
		/// Unlike the rule query, there are no scope filters and no completion check, and the
		/// caller chooses useGlobalField directly.
		/// </summary>
		public static int CheckAgeForSecondaryWorkflowTrigger(Guid documentId,
															  WorkflowTrigger.TriggerType.ContentAgeType contentAgeType,
															  WorkflowTrigger.TriggerType.DocTypeFieldEvaluationType docTypeFieldEvalType,
															  Guid? docTypeFieldId, bool useGlobalField,
															  WorkflowRule.DocTypeFieldValueType? docTypeFieldValueType, List<object> docTypeFieldValues,
															  DateTime processDateTime,
															  string ageIntervalAsDatePart, int ageMultiplier)
		{
			var coll = new DocumentCollection();
			var docVersion = new DocumentVersion();
			var documentField = new DocumentField();
			var docTypeField = new DocTypeField();

			var agePart = EscapeDelimitedSqlName(ageIntervalAsDatePart, '"');

			var querySB = new System.Text.StringBuilder();

			// The same joins as the rule query, but the field helper used here is
			// GetDocTypeFieldQueryForWorkflow, which reports no row-number plan.
			querySB.AppendFormat("SELECT COUNT(*) FROM [{0}]", coll.es.Source);

			if (contentAgeType == WorkflowTrigger.TriggerType.ContentAgeType.CurrentMajorMinorVersion ||
				contentAgeType == WorkflowTrigger.TriggerType.ContentAgeType.CurrentMajorVersion)
			{
				querySB.AppendFormat(" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", docVersion.es.Source, coll.es.Source,
								"Id", "DocumentId");
			}
			if (docTypeFieldId.HasValue)
			{
				querySB.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeField.es.Source, coll.es.Source, "DocTypeId", "DocTypeId");

				// With useGlobalField, the rule's field id is matched against the global field id
				// instead of the local one.
				if (useGlobalField)
				{
					querySB.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]",
						docTypeField.es.Source, "GlobalDocTypeFieldId", "Id");
				}
				querySB.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{4}].[{5}] = [{0}].[{6}]",
					documentField.es.Source, coll.es.Source, "Id", "DocumentId", docTypeField.es.Source, "Id", "DocTypeFieldId");
			}
			// The WHERE clause starts with the document id, so the field condition and the age
			// cases below are all added with AND.
			querySB.AppendFormat(" WHERE [{0}].[{1}] = @documentId", coll.es.Source, "Id");

			var parms = new EntitySpaces.Interfaces.esParameters();
			if (docTypeFieldId.HasValue)
			{
				if (useGlobalField)
				{
					querySB.AppendFormat("  AND [GlobalField].[{0}] = @docTypeFieldId", "Id");
				}
				else
				{
					querySB.AppendFormat("  AND [{0}].[{1}] = @docTypeFieldId", docTypeField.es.Source, "Id");
				}
				// The field condition is added before the age condition, unlike in
				// BuildAgeWorkflowQuery. The helper adds its own parameters to parms.
				querySB.Append(GetDocTypeFieldQueryForWorkflow(parms, docTypeFieldEvalType, docTypeFieldId.Value, docTypeFieldValues,
					docTypeFieldValueType));
				parms.Add("docTypeFieldId", docTypeFieldId.Value);
			}
			// These age and version conditions match the ones in BuildAgeWorkflowQuery; a change
			// to one set needs the same change in the other.
			switch (contentAgeType)
			{
				case WorkflowTrigger.TriggerType.ContentAgeType.Created:
					querySB.AppendFormat(" AND [{0}].[{1}] <= DATEADD(\"{2}\", -{3}, @processDateTime)", coll.es.Source, "CreatedUtc", agePart, ageMultiplier);
					break;
				case WorkflowTrigger.TriggerType.ContentAgeType.CurrentMajorVersion:
					querySB.AppendFormat(" AND [t1].[{0}] <= DATEADD(\"{1}\", -{2}, @processDateTime)", "CreatedUtc", agePart, ageMultiplier);
					querySB.AppendFormat("  AND [t1].[{0}] = (", "VersionMajor");
					querySB.AppendFormat("   SELECT MAX([t2].{0})", "VersionMajor");
					querySB.AppendFormat("   FROM [{0}] AS [t2]", docVersion.es.Source);
					querySB.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", "DocumentId");
					querySB.AppendFormat("    AND [t1].[{0}] = 0)", "VersionMinor");
					break;
				case WorkflowTrigger.TriggerType.ContentAgeType.CurrentMajorMinorVersion:
					querySB.AppendFormat(" AND [t1].[{0}] <= DATEADD(\"{1}\", -{2}, @processDateTime)", "CreatedUtc", agePart, ageMultiplier);
					querySB.AppendFormat("  AND [t1].[{0}] = (", "VersionMajor");
					querySB.AppendFormat("   SELECT MAX([t2].{0})", "VersionMajor");
					querySB.AppendFormat("   FROM [{0}] AS [t2]", docVersion.es.Source);
					querySB.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", "DocumentId");
					querySB.AppendFormat("    AND [t1].[{0}] = (", "VersionMinor");
					querySB.AppendFormat("   SELECT MAX([t3].{0})", "VersionMinor");
					querySB.AppendFormat("   FROM [{0}] AS [t3]", docVersion.es.Source);
					querySB.AppendFormat("   WHERE [t1].[{0}] = [t3].[{0}]", "DocumentId");
					querySB.AppendFormat("    AND [t1].[{0}] = [t3].[{0}]))", "VersionMajor");
					break;
			}

			parms.Add("documentId", documentId);
			parms.Add("processDateTime", processDateTime);
			// The COUNT(*) result is cast straight to int.
			return (int)coll.ExecuteScalar(esQueryType.Text, querySB.ToString(), parms);
		}
	}
}
