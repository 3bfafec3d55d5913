/*
 * Builds and runs hand-written SQL that returns the retention policies a user may override, as an
 * ordered page, as a count or as a full set. Each of the three query methods joins the policy to
 * its document's latest major version, version file, document type, catalog, type permissions and
 * group memberships. Each then unions three branches that grant access through a direct user
 * permission, a group membership or document authorship. The paged method also adds a computed
 * AdmOrderByColumn and wraps the union in a ROW_NUMBER common table expression. The remaining
 * members are the entity, query and enumeration plumbing the EntitySpaces base class calls, and
 * they share one lazily created query object.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Typed collection of DocumentRetentionPolicy entities. The private query field is shared by
	/// GetDynamicQuery, Query, QueryReset and Load(query), so whichever of them last set it decides
	/// which query object later calls see.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("DocumentRetentionPolicyCollection")]
	public class DocumentRetentionPolicyCollection : esDocumentRetentionPolicyCollection, IEnumerable<DocumentRetentionPolicy>
	{
		/// <summary>
        /// Sort order for this collection
        /// </summary>
        public const string OrderByPeriod = "OrderByPeriod";

        /// <summary>
        /// Sort order for this collection
        /// </summary>
        public const string OrderByExpiration = "OrderByExpiration";

        /// <summary>
        /// The query object for this collection
        /// </summary>
        private DocumentRetentionPolicyQuery query;

        /// <summary>
        /// Load this collection by user
        /// </summary>
        /// <param name="userId">The user id to load the collection for</param>
        /// <param name="pageNumber">The current page number</param>
        /// <param name="pageSize">The current page size</param>
        /// <param name="orderDataType">The data type of the column to order by</param>
        /// <param name="orderTable">The table that contains the column to order by</param>
        /// <param name="orderColumn">The column to order by</param>
        /// <param name="orderCustom">Custom ordering value</param>
        /// <param name="orderDescending">True if orderby is descending</param>
        /// <param name="globalFieldIdToLimitAccess">The global field id to base access limiting upon</param>
        /// <param name="accessLimitingFieldValues">The list of field values to limit access to the documents</param>
        /// <param name="columnFilters">The column filters to filter the records with</param>
        /// <param name="columnInfoItems">The column info items for this collection</param>
        /// <param name="fieldsToReturn">The fields to return</param>
        /// <returns>True if successful, false if not</returns>
        public bool LoadByUserPaged(Guid userId, int pageNumber, int pageSize, DocTypeFieldDataType orderDataType,
            string orderTable, string orderColumn, string orderCustom, bool orderDescending, Guid? globalFieldIdToLimitAccess,
            string[] accessLimitingFieldValues, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems, 
            params esQueryItem[] fieldsToReturn)
        {
            // Setup local variable(s)
            DocumentVersion dv = new DocumentVersion();
            // The entity instances here are created only to read their table names through
            // es.Source. The SQL is assembled in pieces (select, joins, where, filters), repeated
            // in a three-way UNION and paged with ROW_NUMBER, and then one Load call fills this
            // collection.
            DocumentVersionFile dvf = new DocumentVersionFile();
            Document d = new Document();
            DocType dt = new DocType();
            Catalog c = new Catalog();
            DocTypePermission dtp = new DocTypePermission();
            GroupMembership gm = new GroupMembership();
            DocTypeField dtf = new DocTypeField();
            DocumentField df = new DocumentField();
            ApprovalProcessStatus aps = new ApprovalProcessStatus();
            DocumentPacketCompletion dpc = new DocumentPacketCompletion();
            // pageNumber is 1-based. Page 3 with pageSize 20 gives rowFirst = 2*20+1 = 41 and
            // rowLast = 60, which are later matched against AdmRow with BETWEEN, and BETWEEN
            // includes both ends.
            int rowFirst = ((pageNumber - 1) * pageSize) + 1;
            int rowLast = (pageNumber * pageSize);
            // orderByType is spliced directly into the ORDER BY of ROW_NUMBER, so it is only ever
            // one of these two fixed words.
            string orderByType = "ASC";
            if (orderDescending)
                orderByType = "DESC";
            // The version table is aliased t1 in every join below. An ordering on one of its
            // columns has to name the alias, or the generic select would refer to a table name
            // that is not in the FROM list.
            if (orderTable == dv.es.Source)
                orderTable = "t1";
            // At most one of these flags can be true, because each needs a different orderColumn
            // value. The index field ordering also needs orderTable to be the document type field
            // table.
            bool orderByIndexField = orderTable == dtf.es.Source && orderColumn == "Name";
            bool orderByApprovalProcessStatus = orderColumn == "OrderByApprovalProcessStatus";
            // Period and expiration orderings apply only when orderTable is this collection's own
            // table.
            bool orderByPeriod = orderTable == this.es.Source && orderColumn == OrderByPeriod;
            bool orderByExpiration = orderTable == this.es.Source && orderColumn == OrderByExpiration;
            bool orderByPacketCompletion = orderColumn == "OrderByPacketCompletion";

            // Create parameters
            esParameters parameters = new esParameters();

            // Setup DISTINCT return fields
            StringBuilder returnFields = new StringBuilder();
            // With explicit fields the list is built as " [src].[A], [src].[B]," and then trimmed.
            // Either form is used only in the outermost ROW_NUMBER select, where [src] names the
            // derived table alias rather than the base table.
            if (fieldsToReturn != null && fieldsToReturn.Length > 0) {
                foreach (esQueryItem f in fieldsToReturn) {
                    returnFields.AppendFormat(@" [{0}].[{1}],", this.es.Source, f);
                }
                // The Length > 0 check guarantees that the loop left a trailing comma for this to
                // remove.
                returnFields.Length -= 1;
            } else {
                // With no fields given, every column of the derived table is returned, including
                // AdmOrderByColumn and AdmRow.
                returnFields.AppendFormat(@" [{0}].*", this.es.Source);
            }

            // Create select part
            StringBuilder selectPart = new StringBuilder();
            // Every branch exposes its sort value as AdmOrderByColumn, the name the ROW_NUMBER
            // clause orders by. For an index field, the value is read from the DocumentField
            // column that matches the field's data type.
            if (orderByIndexField) {
                #region Select part for orderByIndexField
                switch (orderDataType) {
					case DocTypeFieldDataType.Numeric:
						selectPart.AppendFormat(@"SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [AdmOrderByColumn]", this.es.Source,
							df.es.Source, DocumentField.ColumnNames.IndexFieldNumeric);
						break;
					case DocTypeFieldDataType.Date:
						selectPart.AppendFormat(@"SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [AdmOrderByColumn]", this.es.Source,
							df.es.Source, DocumentField.ColumnNames.IndexFieldDate);
						break;
					default:
						// Text and any other data type sort on the index text followed by the memo
						// text, joined with SQL string concatenation.
						selectPart.AppendFormat(@"SELECT DISTINCT [{0}].*, [{1}].[{2}]+[{1}].[{3}] AS [AdmOrderByColumn]", this.es.Source,
							df.es.Source, DocumentField.ColumnNames.IndexFieldText, DocumentField.ColumnNames.MemoFieldText);
						break;
                }
                #endregion
            } else if (orderByPacketCompletion) {
                // Packet completion ordering sorts by completion type and adds the file's base
                // name as AdmOrderByColumn2. That second key is used only in the two-key
                // ROW_NUMBER branch below.
                selectPart.AppendFormat(@"SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [AdmOrderByColumn], " +
                    @"[{3}].[{4}] AS [AdmOrderByColumn2]", this.es.Source, dpc.es.Source,
                    DocumentPacketCompletion.ColumnNames.CompletionType, dvf.es.Source, DocumentVersionFile.ColumnNames.BaseName);
            } else if (orderByApprovalProcessStatus) {
                // Approval ordering sorts by document type name, then by the status type from the
                // approval status row joined for @approvalProcessId.
                selectPart.AppendFormat(@"SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [AdmOrderByColumn], " +
                    @"[{3}].[{4}] AS [AdmOrderByColumn2]", this.es.Source, dt.es.Source, DocType.ColumnNames.Name,
                    aps.es.Source, ApprovalProcessStatus.ColumnNames.StatusType);
            } else if (orderByPeriod) {
                // Period ordering multiplies the policy's PeriodBase by its PeriodMultiplier, so a
                // base of 30 with a multiplier of 12 sorts as 360.
                selectPart.AppendFormat(@"SELECT DISTINCT [{0}].*, ([{0}].[{1}] * [{0}].[{2}]) " +
                    @"AS [AdmOrderByColumn]", this.es.Source, "PeriodBase",
                    "PeriodMultiplier");
            } else if (orderByExpiration) {
                // Expiration ordering adds the period to the document's CreatedUtc. Each part is
                // cast to text, has '0.0000' replaced and is cast back to decimal. A zero
                // PeriodBase therefore counts as 999999 and a zero PeriodMultiplier as 1, so base
                // 0 with multiplier 0 adds 999999 * 1.
                selectPart.AppendFormat(
                    @"SELECT DISTINCT [{0}].*, " +
                    @"([{1}].[{4}] + (CAST(REPLACE(CAST([{0}].[{2}] AS [nvarchar]),'0.0000','999999') AS [decimal](10,4)) * " +
                      @"CAST(REPLACE(CAST(CAST([{0}].[{3}] AS [decimal](8,4)) AS [nvarchar]),'0.0000','1') AS [decimal](8,4)))) " +
                    @"AS [AdmOrderByColumn]", this.es.Source, d.es.Source, 
                    "PeriodBase", "PeriodMultiplier", Document.ColumnNames.CreatedUtc);
            } else {
                // Any other ordering selects the named column directly. EscapeIdentifier doubles
                // closing brackets so the caller's table and column names stay inside their [ ]
                // delimiters.
                selectPart.AppendFormat(@"SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [AdmOrderByColumn]", this.es.Source,
                    EscapeIdentifier(orderTable), EscapeIdentifier(orderColumn));
            }
            selectPart.AppendFormat(@" FROM [{0}]", this.es.Source);

            #region Create JOIN clause
			// The version file join is outer, so a policy whose version has no file row still
			// appears. The t1 alias is what the WHERE subquery and a remapped version ordering
			// refer to.
			StringBuilder joinClause = new StringBuilder();
			joinClause.AppendFormat(@" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", dv.es.Source,
				this.es.Source, DocumentRetentionPolicy.ColumnNames.DocumentId, DocumentVersion.ColumnNames.DocumentId);
			joinClause.AppendFormat(@" LEFT OUTER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]", dvf.es.Source,
				DocumentVersion.ColumnNames.Id, dvf.es.Source, DocumentVersionFile.ColumnNames.DocumentVersionId);
			joinClause.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", d.es.Source, this.es.Source,
				DocumentRetentionPolicy.ColumnNames.DocumentId, d.es.Source, Document.ColumnNames.Id);
			joinClause.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dt.es.Source, d.es.Source,
				Document.ColumnNames.DocTypeId, dt.es.Source, DocType.ColumnNames.Id);
			joinClause.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", c.es.Source, dt.es.Source,
				DocType.ColumnNames.CatalogId, c.es.Source, Catalog.ColumnNames.Id);
            // The approval status join is outer and limited to one approval process. Documents
            // with no status in that process keep their row, with a NULL second sort key.
            // @approvalProcessId is registered near the end, from orderCustom.
            if (orderByApprovalProcessStatus) {
                joinClause.AppendFormat(@" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{4}] = @approvalProcessId",
                    aps.es.Source, d.es.Source, Document.ColumnNames.Id, ApprovalProcessStatus.ColumnNames.DocumentId,
                    ApprovalProcessStatus.ColumnNames.ApprovalProcessId);
            } else if (orderByPacketCompletion) {
                // Packet completion ordering gets its join text from PacketCompletion, which
                // receives the shared parameters and orderCustom.
                joinClause.Append(PacketCompletion.GetPacketCompletionJoin(parameters, orderCustom));
            }
			// The permission and membership joins are outer here. The union branches below decide
			// which of them has to match the user.
			joinClause.AppendFormat(@" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtp.es.Source,
				dt.es.Source, DocType.ColumnNames.Id, dtp.es.Source, DocTypePermission.ColumnNames.DocTypeId);
			joinClause.AppendFormat(@" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", gm.es.Source,
				dtp.es.Source, DocTypePermission.ColumnNames.GroupId, gm.es.Source, GroupMembership.ColumnNames.GroupId);
			// Ordering by an index field joins every field of the document type, narrowed in the
			// WHERE to the one named by @docTypeFieldName. It then outer-joins the document's
			// value for that field, so documents with no value are kept.
			if (orderByIndexField) {
				joinClause.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtf.es.Source,
					dt.es.Source, DocType.ColumnNames.Id, dtf.es.Source, DocTypeField.ColumnNames.DocTypeId);
				joinClause.AppendFormat(@" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = [{7}].[{8}]",
					df.es.Source, dtf.es.Source, DocTypeField.ColumnNames.Id, df.es.Source, DocumentField.ColumnNames.DocTypeFieldId,
					d.es.Source, Document.ColumnNames.Id, df.es.Source, DocumentField.ColumnNames.DocumentId);
			}
			// Limiting access by a global field value adds its own join here. In the WHERE below
			// it adds its own conditions, writing parameters into the shared parameters object.
			joinClause.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess,
				accessLimitingFieldValues, GridColumn.TypeOfGrid.Retention, ref parameters, null));
            #endregion

            #region Create WHERE clause
			StringBuilder whereClause = new StringBuilder();
			// A version row is kept only when its major number is the highest major for the
			// document and its own minor number is 0; otherwise the subquery yields NULL and the
			// comparison fails. For versions 1.0, 2.0 and 2.1, only 2.0 survives.
			whereClause.AppendFormat(@" WHERE [t1].[{0}] = (", DocumentVersion.ColumnNames.VersionMajor);
			whereClause.AppendFormat(@"   SELECT MAX([t2].{0})", DocumentVersion.ColumnNames.VersionMajor);
			whereClause.AppendFormat(@"   FROM [{0}] AS [t2]", dv.es.Source);
			whereClause.AppendFormat(@"   WHERE [t1].[{0}] = [t2].[{0}]", DocumentVersion.ColumnNames.DocumentId);
			whereClause.AppendFormat(@"    AND [t1].[{0}] = 0)", DocumentVersion.ColumnNames.VersionMinor);
			// Only permission rows that allow retention override count. This also drops rows where
			// the outer permission join found nothing.
			whereClause.AppendFormat(@"  AND [{0}].[{1}] = 1", dtp.es.Source, DocTypePermission.ColumnNames.AllowRetentionOverride);
            if (orderByIndexField) {
                // This condition exists only when the index field join was added, and its
                // parameter is added only in that case too.
                whereClause.AppendFormat(@"  AND [{0}].[{1}] = @docTypeFieldName", dtf.es.Source, DocTypeField.ColumnNames.Name);
            }
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess,
                accessLimitingFieldValues, ref parameters, ref whereClause);
            #endregion

            #region Create FILTERS for ColumnFilters

            // Column filters may extend the join text, the where text and the parameters. They run
            // after every fixed clause, so the filtered text is reused unchanged in all three
            // union branches.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.Retention, columnFilters, false, ref joinClause, ref whereClause,
                ref parameters, columnInfoItems);

            #endregion

            #region Setup unioned statement

			// Each branch reuses the same select, joins and where, and adds one way to hold the
			// permission. That is a User permission row for the user, a Group permission whose
			// membership belongs to the user, or a Creator permission when the user created the
			// document. UNION drops rows repeated across branches.
			StringBuilder sbSelect = new StringBuilder();
			sbSelect.AppendFormat(@" {0} ", selectPart);
			sbSelect.AppendFormat(@" {0} ", joinClause);
			sbSelect.AppendFormat(@" {0} ", whereClause);
			sbSelect.AppendFormat(@" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] = @userId)",
				dtp.es.Source, DocTypePermission.ColumnNames.Type, GuidType.User.ToString(),
				DocTypePermission.ColumnNames.UserId);
			sbSelect.AppendFormat(@" UNION {0} ", selectPart);
			sbSelect.AppendFormat(@" {0} ", joinClause);
			sbSelect.AppendFormat(@" {0} ", whereClause);
			sbSelect.AppendFormat(@" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
				dtp.es.Source, DocTypePermission.ColumnNames.Type, GuidType.Group.ToString(),
				gm.es.Source, GroupMembership.ColumnNames.UserId);
			sbSelect.AppendFormat(@" UNION {0} ", selectPart);
			sbSelect.AppendFormat(@" {0} ", joinClause);
			sbSelect.AppendFormat(@" {0} ", whereClause);
			sbSelect.AppendFormat(@" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
				dtp.es.Source, DocTypePermission.ColumnNames.Type, GuidType.Creator.ToString(),
				d.es.Source, Document.ColumnNames.CreatedByUserId);

            #endregion

            #region Create ROW_NUMBER() query

			// The union is wrapped twice under the entity's source name, so [src].* and the return
			// fields resolve against it while it still carries AdmOrderByColumn. ROW_NUMBER
			// numbers the rows in the requested order, and the outer select keeps only the page.
			StringBuilder fullSelect = new StringBuilder();
			fullSelect.AppendFormat(@"WITH [DravobexRowWithStatement] AS (");
			// Only these two orderings produced AdmOrderByColumn2, so only they may reference it.
			if (orderByApprovalProcessStatus || orderByPacketCompletion) {
				fullSelect.AppendFormat(@"SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}, " +
					@"[AdmOrderByColumn2] {1}) AS [AdmRow]", returnFields, orderByType);
			} else {
				fullSelect.AppendFormat(@"SELECT {0}, ROW_NUMBER() OVER (ORDER BY [AdmOrderByColumn] {1}) " +
					@"AS [AdmRow]", returnFields, orderByType);
			}
			fullSelect.AppendFormat(@" FROM ( SELECT DISTINCT [{0}].*", this.es.Source);
			fullSelect.AppendFormat(@" FROM ( {0} )", sbSelect);
			fullSelect.AppendFormat(@" AS [{0}])", this.es.Source);
			fullSelect.AppendFormat(@" AS [{0}])", this.es.Source);
			fullSelect.AppendFormat(@" SELECT * FROM [DravobexRowWithStatement]");
			fullSelect.AppendFormat(@" WHERE [AdmRow] BETWEEN @rowFirst AND @rowLast");

			// Parameter names must match the @ placeholders in the text. approvalProcessId and
			// docTypeFieldName are added only when their ordering put the placeholder in.
			parameters.Add("userId", userId);
			parameters.Add("rowFirst", rowFirst);
			parameters.Add("rowLast", rowLast);
            if (orderByApprovalProcessStatus) {
                // new Guid throws FormatException when orderCustom is not GUID text, and
                // ArgumentNullException when it is null.
                parameters.Add("approvalProcessId", new Guid(orderCustom));
            } else if (orderByIndexField) {
                parameters.Add("docTypeFieldName", orderCustom);
            }

            #endregion

            // Runs the raw SQL through the EntitySpaces Load and fills this collection with the
            // rows of the page.
            return this.Load(esQueryType.SQL, fullSelect.ToString(), parameters);
        }

        /// <summary>
        /// Escape a value for use inside a bracketed SQL identifier
        /// </summary>
        /// <param name="name">The identifier to escape</param>
        /// <returns>The escaped identifier</returns>
        private static string EscapeIdentifier(string name)
        {
            // A null name becomes an empty identifier. For example, 'a]b' becomes 'a]]b', which
            // SQL Server reads back as a]b inside brackets.
            return (name ?? string.Empty).Replace("]", "]]");
        }

        /// <summary>
        /// Get the count for a user on the retention grid
        /// </summary>
        /// <param name="userId">The user id to base permissions upon</param>
        /// <param name="globalFieldIdToLimitAccess">The global field id to base access limiting upon</param>
        /// <param name="accessLimitingFieldValues">The list of field values to limit access to the documents</param>
        /// <param name="columnFilters">The column filters to filter the records with</param>
        /// <param name="columnInfoItems">The column info items for this collection</param>
        /// <returns>The count for the user on the retention grid</returns>
        public static int GetCountByUser(Guid userId, Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues,
            ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            // Setup local variable(s)
            DocumentRetentionPolicyCollection drpColl = new DocumentRetentionPolicyCollection();
            // Repeats the paged load's joins, version rule, permission test, access limiting,
            // column filters and three-way union, without any sort column, and then counts the
            // distinct policies. drpColl is used only for its table name and to run the scalar
            // query.
            DocumentVersion dv = new DocumentVersion();
            DocumentVersionFile dvf = new DocumentVersionFile();
            Document d = new Document();
            DocType dt = new DocType();
            Catalog c = new Catalog();
            DocTypePermission dtp = new DocTypePermission();
            GroupMembership gm = new GroupMembership();

            // Create new select part
            StringBuilder selectPart = new StringBuilder();
			selectPart.AppendFormat(@"SELECT DISTINCT [{0}].* FROM [{0}]", drpColl.es.Source);

            // Create new join part
            StringBuilder joinPart = new StringBuilder();
			joinPart.AppendFormat(@" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", dv.es.Source,
				drpColl.es.Source, DocumentRetentionPolicy.ColumnNames.DocumentId, DocumentVersion.ColumnNames.DocumentId);
			joinPart.AppendFormat(@" LEFT OUTER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]", dvf.es.Source,
				DocumentVersion.ColumnNames.Id, dvf.es.Source, DocumentVersionFile.ColumnNames.DocumentVersionId);
			joinPart.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", d.es.Source,
				drpColl.es.Source, DocumentRetentionPolicy.ColumnNames.DocumentId, d.es.Source, Document.ColumnNames.Id);
			joinPart.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dt.es.Source,
				d.es.Source, Document.ColumnNames.DocTypeId, dt.es.Source, DocType.ColumnNames.Id);
			joinPart.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", c.es.Source, dt.es.Source,
				DocType.ColumnNames.CatalogId, c.es.Source, Catalog.ColumnNames.Id);
			joinPart.AppendFormat(@" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtp.es.Source, dt.es.Source,
				DocType.ColumnNames.Id, dtp.es.Source, DocTypePermission.ColumnNames.DocTypeId);
			joinPart.AppendFormat(@" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", gm.es.Source, dtp.es.Source,
                DocTypePermission.ColumnNames.GroupId, gm.es.Source, GroupMembership.ColumnNames.GroupId);

            // Create parameters
            esParameters parameters = new esParameters();

            // Access limiting adds its join after the permission joins, using the parameters
            // object created just above.
            joinPart.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess,
                accessLimitingFieldValues, GridColumn.TypeOfGrid.Retention, ref parameters, null));

            // Create where part
            StringBuilder wherePart = new StringBuilder();
			wherePart.AppendFormat(@" WHERE [t1].[{0}] = (", DocumentVersion.ColumnNames.VersionMajor);
			wherePart.AppendFormat(@"   SELECT MAX([t2].{0})", DocumentVersion.ColumnNames.VersionMajor);
			wherePart.AppendFormat(@"   FROM [{0}] AS [t2]", dv.es.Source);
			wherePart.AppendFormat(@"   WHERE [t1].[{0}] = [t2].[{0}]", DocumentVersion.ColumnNames.DocumentId);
			wherePart.AppendFormat(@"    AND [t1].[{0}] = 0)", DocumentVersion.ColumnNames.VersionMinor);
			wherePart.AppendFormat(@"  AND [{0}].[{1}] = 1", dtp.es.Source, DocTypePermission.ColumnNames.AllowRetentionOverride);
            
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess,
                accessLimitingFieldValues, ref parameters, ref wherePart);

            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.Retention, columnFilters, false, ref joinPart, ref wherePart,
                ref parameters, columnInfoItems);

            #region Setup unioned statement

			StringBuilder sbSelect = new StringBuilder();
            sbSelect.AppendFormat(@" {0} ", selectPart.ToString());
            sbSelect.AppendFormat(@" {0} ", joinPart.ToString());
			sbSelect.AppendFormat(@" {0} ", wherePart.ToString());
			sbSelect.AppendFormat(@" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] = @userId)",
				dtp.es.Source, DocTypePermission.ColumnNames.Type, GuidType.User.ToString(), DocTypePermission.ColumnNames.UserId);
            sbSelect.AppendFormat(@" UNION {0} ", selectPart.ToString());
            sbSelect.AppendFormat(@" {0} ", joinPart.ToString());
			sbSelect.AppendFormat(@" {0} ", wherePart.ToString());
			sbSelect.AppendFormat(@" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
                dtp.es.Source, DocTypePermission.ColumnNames.Type, GuidType.Group.ToString(),
                gm.es.Source, GroupMembership.ColumnNames.UserId);
            sbSelect.AppendFormat(@" UNION {0} ", selectPart.ToString());
            sbSelect.AppendFormat(@" {0} ", joinPart.ToString());
			sbSelect.AppendFormat(@" {0} ", wherePart.ToString());
			sbSelect.AppendFormat(@" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
                dtp.es.Source, DocTypePermission.ColumnNames.Type, GuidType.Creator.ToString(),
                d.es.Source, Document.ColumnNames.CreatedByUserId);

            #endregion

			StringBuilder fullSelect = new StringBuilder();
			// COUNT(*) runs over the distinct rows of the union, so a policy reachable through
			// several permission paths is counted once.
			fullSelect.AppendFormat(@"SELECT COUNT(*)");
            fullSelect.AppendFormat(@" FROM (SELECT DISTINCT [{0}].*", drpColl.es.Source.ToString());
			fullSelect.AppendFormat(@" FROM ( {0} )", sbSelect.ToString());
            fullSelect.AppendFormat(@" AS [{0}])", (drpColl.es.Source));
            fullSelect.AppendFormat(@" AS [{0}]", (drpColl.es.Source));

            parameters.Add("userId", userId);

            // The scalar is cast directly to int; COUNT(*) returns an int in SQL Server.
            return (int)drpColl.ExecuteScalar(esQueryType.SQL, fullSelect.ToString(), parameters);
        }

        /// <summary>
        /// Load this collection by user
        /// </summary>
        /// <param name="userId">The user id to base permissions for</param>
        /// <param name="globalFieldIdToLimitAccess">The global field id to base access limiting upon</param>
        /// <param name="accessLimitingFieldValues">The list of field values to limit access to the documents</param>
        /// <returns>True if successful, false if not</returns>
		public bool LoadAllByUser(Guid userId, Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues)
        {
            // Setup local variable(s)
            DocumentVersion dv = new DocumentVersion();
            // Uses the same joins, version rule, permission test and access limiting as the paged
            // load, but with no column filters, ordering or paging, so every matching policy is
            // loaded at once.
            DocumentVersionFile dvf = new DocumentVersionFile();
            Document d = new Document();
            DocType dt = new DocType();
            Catalog c = new Catalog();
            DocTypePermission dtp = new DocTypePermission();
            GroupMembership gm = new GroupMembership();

            // Create parameters
            esParameters parameters = new esParameters();

            // Create new select part
            StringBuilder selectPart = new StringBuilder();
			selectPart.AppendFormat(@"SELECT DISTINCT [{0}].* FROM [{0}]", this.es.Source);

            // Create new join part
            StringBuilder joinPart = new StringBuilder();
			joinPart.AppendFormat(@" INNER JOIN [{0}] AS [t1] ON [{1}].[{2}] = [t1].[{3}]", dv.es.Source,
				this.es.Source, DocumentRetentionPolicy.ColumnNames.DocumentId, DocumentVersion.ColumnNames.DocumentId);
			joinPart.AppendFormat(@" LEFT OUTER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]", dvf.es.Source,
			DocumentVersion.ColumnNames.Id, dvf.es.Source, DocumentVersionFile.ColumnNames.DocumentVersionId);
			joinPart.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", d.es.Source, this.es.Source,
				DocumentRetentionPolicy.ColumnNames.DocumentId, d.es.Source, Document.ColumnNames.Id);
			joinPart.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dt.es.Source, d.es.Source,
				Document.ColumnNames.DocTypeId, dt.es.Source, DocType.ColumnNames.Id);
			joinPart.AppendFormat(@" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", c.es.Source, dt.es.Source,
				DocType.ColumnNames.CatalogId, c.es.Source, Catalog.ColumnNames.Id);
			joinPart.AppendFormat(@" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", dtp.es.Source, dt.es.Source,
				DocType.ColumnNames.Id, dtp.es.Source, DocTypePermission.ColumnNames.DocTypeId);
			joinPart.AppendFormat(@" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", gm.es.Source, dtp.es.Source,
				DocTypePermission.ColumnNames.GroupId, gm.es.Source, GroupMembership.ColumnNames.GroupId);
            joinPart.Append(
                DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess,
                 accessLimitingFieldValues, GridColumn.TypeOfGrid.Retention, ref parameters, null));

            // Create where part
            StringBuilder wherePart = new StringBuilder();
			wherePart.AppendFormat(@" WHERE [t1].[{0}] = (", DocumentVersion.ColumnNames.VersionMajor);
			wherePart.AppendFormat(@"   SELECT MAX([t2].{0})", DocumentVersion.ColumnNames.VersionMajor);
			wherePart.AppendFormat(@"   FROM [{0}] AS [t2]", dv.es.Source);
			wherePart.AppendFormat(@"   WHERE [t1].[{0}] = [t2].[{0}]", DocumentVersion.ColumnNames.DocumentId);
			wherePart.AppendFormat(@"    AND [t1].[{0}] = 0)", DocumentVersion.ColumnNames.VersionMinor);
			wherePart.AppendFormat(@"  AND [{0}].[{1}] = 1", dtp.es.Source, DocTypePermission.ColumnNames.AllowRetentionOverride);

            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(userId, globalFieldIdToLimitAccess,
                accessLimitingFieldValues, ref parameters, ref wherePart);

            #region Setup unioned statement

			StringBuilder sbSelect = new StringBuilder();
			sbSelect.AppendFormat(@" {0} ", selectPart);
			sbSelect.AppendFormat(@" {0} ", joinPart);
			sbSelect.AppendFormat(@" {0} ", wherePart);
			sbSelect.AppendFormat(@" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] = @userId)",
				dtp.es.Source, DocTypePermission.ColumnNames.Type, GuidType.User.ToString(),
				DocTypePermission.ColumnNames.UserId);
			sbSelect.AppendFormat(@" UNION {0} ", selectPart);
			sbSelect.AppendFormat(@" {0} ", joinPart);
			sbSelect.AppendFormat(@" {0} ", wherePart);
			sbSelect.AppendFormat(@" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
				dtp.es.Source, DocTypePermission.ColumnNames.Type, GuidType.Group.ToString(),
				gm.es.Source, GroupMembership.ColumnNames.UserId);
			sbSelect.AppendFormat(@" UNION {0} ", selectPart);
			sbSelect.AppendFormat(@" {0} ", joinPart);
			sbSelect.AppendFormat(@" {0} ", wherePart);
			sbSelect.AppendFormat(@" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
				dtp.es.Source, DocTypePermission.ColumnNames.Type, GuidType.Creator.ToString(),
				d.es.Source, Document.ColumnNames.CreatedByUserId);

            #endregion

            #region Create unioned join query

			StringBuilder fullSelect = new StringBuilder();
			// The outer DISTINCT over the union keeps one row per distinct policy row.
			fullSelect.AppendFormat(@"SELECT DISTINCT [{0}].*", this.es.Source);
			fullSelect.AppendFormat(@" FROM ( {0} )", sbSelect);
			fullSelect.AppendFormat(@" AS [{0}]", this.es.Source);

            parameters.Add("userId", userId);

            #endregion

            return this.Load(esQueryType.SQL, fullSelect.ToString(), parameters);
        }
        #region Class Methods

        /// <summary>
        /// Implicit conversion to List<DocumentRetentionPolicy>
        /// </summary>
        /// <param name="coll">The collection to convert</param>
        /// <returns>A list of DocumentRetentionPolicy</returns>
        public static implicit operator List<DocumentRetentionPolicy>(
            DocumentRetentionPolicyCollection coll)
        {
            // Copies each item into a new list; a null collection fails in the foreach with a
            // NullReferenceException.
            List<DocumentRetentionPolicy> retval = new List<DocumentRetentionPolicy>();
            foreach (DocumentRetentionPolicy item in coll)
                retval.Add(item);
            return retval;
        }
        #endregion
		
		#region Protected Overrides

        /// <summary>
        /// Used internally, do not use. The metadata object for this entity
        /// </summary>
        protected override IMetadata Meta
        {
            get { return DocumentRetentionPolicyMetadata.Meta(); }
        }

        /// <summary>
        /// Used internally, do not use. For dynamic query, holds parameters to be added to a sql command object
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            // Creates the query on first use and stores it in the shared field. Later calls and
            // the Query property return the same object until QueryReset or Load(query) replaces
            // it.
            if (this.query == null)
            {
                this.query = new DocumentRetentionPolicyQuery();
                this.InitQuery(this.query);
            }

            return this.query;
        }

        /// <summary>
        /// Used internally, do not use. Creates an entity for the given data row
        /// </summary>
        /// <param name="row">This entity's datarow</param>
        /// <returns>esEntity</returns>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
			return new DocumentRetentionPolicy(row);
        }

        /// <summary>
        /// Used internally, do not use. Creates a new entity
        /// </summary>
        /// <returns>esEntity</returns>
		protected override esEntity CreateEntity()
        {
			return new DocumentRetentionPolicy();
		}
		#endregion
		
        #region Query Logic
        /// <summary>
        /// Gets the Query
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public DocumentRetentionPolicyQuery Query
        {
            get
            {
                // Uses the same lazy creation as GetDynamicQuery; whichever runs first creates the
                // object that both return.
                if (this.query == null)
                {
                    this.query = new DocumentRetentionPolicyQuery();
                    InitQuery(this.query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// used internally
        /// </summary>
        public void QueryReset()
        {
            // Clearing the field makes the next Query or GetDynamicQuery access build and
            // initialise a fresh query.
            this.query = null;
        }

        /// <summary>
        /// Loads this collection from the database using the passed query for its parameters and query source.
        /// </summary>
        /// <param name="query">the query object</param>
        /// <returns>true if the collection is loaded successfully; otherwise false</returns>
		public bool Load(DocumentRetentionPolicyQuery query)
        {
            // The passed query replaces the shared one and is initialised for this collection.
            // Query, which now returns it, then runs the load.
            this.query = query;
            InitQuery(this.query);
            return Query.Load();
        }

        #endregion
        
        #region Object Creation

		/// <summary>
        /// Creates a new DocumentRetentionPolicy object and adds it to this DocumentRetentionPolicyCollection
        /// </summary>
        /// <returns>The added DocumentRetentionPolicy object</returns>
		public DocumentRetentionPolicy AddNew()
        {
            // The as cast yields null if the base class creates an entity of another type.
            DocumentRetentionPolicy entity = this.AddNewEntity() as DocumentRetentionPolicy;
            
			return entity;
        }
        #endregion

        #region Object Retrieval / Loading Methods

        /// <summary>
        /// Finds the entity with the given primary key. Returns null if it isn't found
        /// </summary>
        /// <param name="documentId">DocumentId</param>
        public DocumentRetentionPolicy FindByPrimaryKey(
            Guid documentId)
        {
            // Returns null both when no entity has that DocumentId and when the entity found is
            // not a DocumentRetentionPolicy.
            return base.FindByPrimaryKey(documentId) as DocumentRetentionPolicy;
        }
        #endregion

		#region IEnumerable<DocumentRetentionPolicy> Members

		/// <summary>
		/// Adapts the base class's non-generic enumerator. Items that are not a
		/// DocumentRetentionPolicy come out as null rather than throwing.
		/// </summary>
		IEnumerator<DocumentRetentionPolicy> IEnumerable<DocumentRetentionPolicy>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = this;

			IEnumerator iterator = enumerable.GetEnumerator();
			while (iterator.MoveNext())
				yield return iterator.Current as DocumentRetentionPolicy;
		}

		#endregion

    }
}
