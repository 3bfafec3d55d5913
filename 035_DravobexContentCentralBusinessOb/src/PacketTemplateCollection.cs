/*
 * Loads, counts and reports on packet templates through a collection that sits on the EntitySpaces
 * base collection. The three permission loaders and the existence check build raw T-SQL as
 * strings. Each one unions three branches (permission granted to the user, to one of the user's
 * groups, or to the creator of a document) and wraps the union in an outer DISTINCT select.
 * GenerateReport walks the enabled templates that pass the report's filter. For each key field
 * value that has a required document missing, it runs a present pass and then a missing pass,
 * pages through the results and writes CSV records through a ReportWriter. The Query property and
 * Load(PacketTemplateQuery) share one lazily created query field, which the query-based loaders
 * add their conditions to.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;
using Dravobex.ContentCentral.BusinessObjects.ResourceFiles;
using System.Data.SqlClient;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Marked serializable and given an explicit XML type name, so the collection can be written
	/// out by binary and XML serializers under that name. It also implements the generic
	/// IEnumerable so LINQ and foreach see PacketTemplate items directly.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("PacketTemplateCollection")]
	public class PacketTemplateCollection : esPacketTemplateCollection, IEnumerable<PacketTemplate>
	{
        /// <summary>
        /// Backing store shared by Query, GetDynamicQuery, QueryReset and
        /// Load(PacketTemplateQuery). It stays null until first use and is then reused, so
        /// conditions added through Query stay on it until QueryReset clears it.
        /// </summary>
        private PacketTemplateQuery query;

        /// <summary>
        /// Loads the entities in the collection matching the specified name.
        /// </summary>
        /// <param name="name">The name to search for.</param>
        /// <param name="packetId">Entity id to exclude from the loaded collection.</param>
        /// <returns><b>true</b> if any entities were loaded; otherwise, <b>false</b>.</returns>
        public bool LoadByNameWithExclusion(string name, Guid packetId)
        {
            // Adds the name match and the id exclusion as one AND group to the shared query.
            // Passing the id of the template being edited returns only other templates that
            // already use the same name.
            Query.Where(Query.And(
                Query.Name == name,
                Query.Id != packetId));
            Query.OrderBy(Query.Name.Ascending);
			// Runs the accumulated query and fills this collection. The result is true only when
			// at least one row matched.
			return Query.Load();
        }

        /// <summary>
        /// Loads the entities in the collection that are enabled and
        /// for which the user has the requested permission.
        /// </summary>
        /// <param name="userId">ID of the user.</param>
        /// <param name="permission">Permission name required on doc type.</param>
        /// <returns><b>true</b> if any entities were loaded; otherwise, <b>false</b>.</returns>
        public bool LoadEnabledByUserAndPermissionAndStartsWithOrContainsName(Guid userId,
            string permission,
            string startsWithName,
            string containsName = null)
        {
            // These entity instances are created only so their es.Source can supply each table
            // name when the SQL text is assembled.
            User tUser = new User();
            PacketTemplateDocType tPacketTemplateDocType = new PacketTemplateDocType();
            DocTypePermission tDocTypePermission = new DocTypePermission();
            GroupMembership tGroupMembership = new GroupMembership();
            Document tDocument = new Document();

            System.Text.StringBuilder sqlFirstPartBuilder = new System.Text.StringBuilder();
            // Selects every column of the template table with DISTINCT. Joins can yield the same
            // template once per doc type, permission or membership row, and DISTINCT collapses
            // those repeats.
            sqlFirstPartBuilder.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]",
                                             base.es.Source);
            // The inner join keeps only templates that have at least one doc type linked through
            // the packet template doc type table.
            sqlFirstPartBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tPacketTemplateDocType.es.Source,
                                             base.es.Source, PacketTemplateMetadata.ColumnNames.Id,
                                             tPacketTemplateDocType.es.Source, PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId);
            // Attaches every permission row defined on each linked doc type. The WHERE clause
            // later requires the chosen permission flag, so only rows with a matching permission
            // row survive.
            sqlFirstPartBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tDocTypePermission.es.Source,
                                             tPacketTemplateDocType.es.Source,
                                             PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId,
                                             tDocTypePermission.es.Source,
                                             DocTypePermissionMetadata.ColumnNames.DocTypeId);
            // Attaches the members of the group that a permission row names. The group UNION
            // branch then tests those members against @userId.
            sqlFirstPartBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tGroupMembership.es.Source,
                                             tDocTypePermission.es.Source,
                                             DocTypePermissionMetadata.ColumnNames.GroupId,
                                             tGroupMembership.es.Source,
                                             GroupMembershipMetadata.ColumnNames.GroupId);
            // Joins the document table under the alias CreatorDocument, matching documents of the
            // same doc type as the permission row.
            sqlFirstPartBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] AS [CreatorDocument] ON [{1}].[{2}] = [CreatorDocument].[{3}]",
                                             tDocument.es.Source,
                                             tDocTypePermission.es.Source,
                                             DocTypePermissionMetadata.ColumnNames.DocTypeId,
                                             DocumentMetadata.ColumnNames.DocTypeId);
            // This condition belongs to the ON clause, so only documents created by @userId
            // attach; other documents leave the alias columns NULL. For example, if the user
            // created one document of doc type A, permission rows on A get that document and rows
            // on doc type B get NULL.
            sqlFirstPartBuilder.AppendFormat("  AND [CreatorDocument].[{0}] = @userId",
                                             DocumentMetadata.ColumnNames.CreatedByUserId);

            System.Text.StringBuilder sqlWherePartCommon = new System.Text.StringBuilder();
            // The WHERE clause is appended to the first-part builder itself. Every UNION branch
            // copies that builder, so each branch repeats the enabled check, the permission check
            // and the name filter.
            sqlFirstPartBuilder.AppendFormat(" WHERE [{0}].[{1}] = 1",
                                             base.es.Source,
                                             PacketTemplateMetadata.ColumnNames.Enabled);
            // The permission argument is used as a column name on the doc type permission table,
            // not as a value. Any closing bracket is doubled so the name stays inside the
            // bracketed identifier, and a null permission becomes an empty column name.
            sqlFirstPartBuilder.AppendFormat("  AND [{0}].[{1}] = 1",
                                             tDocTypePermission.es.Source,
                                             (permission ?? string.Empty).Replace("]", "]]"));
            // Only one name filter is applied. startsWithName wins when both are given, and
            // containsName is used only when startsWithName is null or empty. The pattern values
            // are supplied as parameters further down.
            if (!string.IsNullOrEmpty(startsWithName))
            {
                sqlFirstPartBuilder.AppendFormat("  AND [{0}].[{1}] LIKE @startsWithName",
                                                 base.es.Source,
                                                 PacketTemplateMetadata.ColumnNames.Name);
            }
            else if (!string.IsNullOrEmpty(containsName))
            {
                sqlFirstPartBuilder.AppendFormat("  AND [{0}].[{1}] LIKE @containsName",
                                                 base.es.Source,
                                                 PacketTemplateMetadata.ColumnNames.Name);
            }

            // Builds three copies of the same SELECT joined by UNION, each closed by a different
            // principal test. The first matches a permission row of type User for this user. The
            // second matches a Group row whose member is this user. The third matches a Creator
            // row where the user created a document of that doc type. UNION removes rows that more
            // than one branch returns.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // From And where clause
            sql.AppendFormat(" {0} ", sqlFirstPartBuilder.ToString());

            // Where Clause
            sql.AppendFormat(" {0} ", sqlWherePartCommon.ToString());

            // For users
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] = @userId)",
                             tDocTypePermission.es.Source,
                             DocTypePermissionMetadata.ColumnNames.Type,
                             GuidType.User.ToString(),
                             DocTypePermissionMetadata.ColumnNames.UserId);

            // UNION
            sql.AppendFormat(" UNION {0} ", sqlFirstPartBuilder.ToString());

            // Where Clause
            sql.AppendFormat(" {0} ", sqlWherePartCommon.ToString());

            // For users in groups
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
                             tDocTypePermission.es.Source,
                             DocTypePermissionMetadata.ColumnNames.Type,
                             GuidType.Group.ToString(),
                             tGroupMembership.es.Source,
                             GroupMembershipMetadata.ColumnNames.UserId);

            // UNION
            sql.AppendFormat(" UNION {0} ", sqlFirstPartBuilder.ToString());

            // Where Clause
            sql.AppendFormat(" {0} ", sqlWherePartCommon.ToString());

            // For doc creators
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [CreatorDocument].[{3}] = @userId)",
                             tDocTypePermission.es.Source,
                             DocTypePermissionMetadata.ColumnNames.Type,
                             GuidType.Creator.ToString(),
                             DocumentMetadata.ColumnNames.CreatedByUserId);

            // Wraps the union in an outer DISTINCT select and gives the derived table the template
            // table's own name. That lets the ORDER BY and the bracketed column references apply
            // to the combined rows.
            System.Text.StringBuilder sqlFullLoadStatement =
                new System.Text.StringBuilder();
            sqlFullLoadStatement.AppendFormat("SELECT DISTINCT [{0}].*",
                                              base.es.Source.ToString());
            sqlFullLoadStatement.AppendFormat(" FROM ( {0} )", sql.ToString());
            sqlFullLoadStatement.AppendFormat(" AS [{0}]",
                                              base.es.Source);
            sqlFullLoadStatement.AppendFormat(" ORDER BY [{0}].[{1}] ASC",
                                              base.es.Source,
                                              DocTypeMetadata.ColumnNames.Name);

            // @userId is used by the CreatorDocument join and by all three branches, so it is
            // always added. At most one of the two name parameters is added, matching whichever
            // LIKE clause was emitted.
            esParameters sqlParams = new esParameters();
            sqlParams.Add("userId", userId);
            if (!string.IsNullOrEmpty(startsWithName))
            {
                // Turns the prefix into a LIKE pattern, so "Inv" becomes "Inv%" and matches
                // "Invoice Packet". The contains branch below turns "Inv" into "%Inv%".
                sqlParams.Add("startsWithName", startsWithName + "%");
            }
            else if (!string.IsNullOrEmpty(containsName))
            {
                sqlParams.Add("containsName", "%" + containsName + "%");
            }

            // Runs the text as a raw SQL query through the base collection, which fills this
            // collection's rows. It returns true only when rows came back.
            return base.Load(esQueryType.SQL,
                             sqlFullLoadStatement.ToString(),
                             sqlParams);
        }

        /// <summary>
        /// Loads the entities in the collection that are enabled and
        /// for which the user has the requested permission.
        /// </summary>
        /// <param name="userId">ID of the user.</param>
        /// <param name="permission">Permission name required on doc type.</param>
        /// <returns><b>true</b> if any entities were loaded; otherwise, <b>false</b>.</returns>
        public bool LoadEnabledByUserAndPermissionAndOptionalDocType(Guid userId,
                                                                     string permission,
                                                                     Guid? docTypeId)
        {
            // Same permission union as the name-based loader. Here the optional filter narrows the
            // result to templates linked to one doc type instead of matching on the template name.
            User tUser = new User();
            PacketTemplateDocType tPacketTemplateDocType = new PacketTemplateDocType();
            DocTypePermission tDocTypePermission = new DocTypePermission();
            GroupMembership tGroupMembership = new GroupMembership();
            Document tDocument = new Document();

            // The joins match the name-based loader, including the CreatorDocument join restricted
            // to documents the user created.
            System.Text.StringBuilder sqlFirstPartBuilder = new System.Text.StringBuilder();
            sqlFirstPartBuilder.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]",
                                             base.es.Source);
            sqlFirstPartBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tPacketTemplateDocType.es.Source,
                                             base.es.Source, PacketTemplateMetadata.ColumnNames.Id,
                                             tPacketTemplateDocType.es.Source, PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId);
            sqlFirstPartBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tDocTypePermission.es.Source,
                                             tPacketTemplateDocType.es.Source,
                                             PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId,
                                             tDocTypePermission.es.Source,
                                             DocTypePermissionMetadata.ColumnNames.DocTypeId);
            sqlFirstPartBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tGroupMembership.es.Source,
                                             tDocTypePermission.es.Source,
                                             DocTypePermissionMetadata.ColumnNames.GroupId,
                                             tGroupMembership.es.Source,
                                             GroupMembershipMetadata.ColumnNames.GroupId);
            sqlFirstPartBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] AS [CreatorDocument] ON [{1}].[{2}] = [CreatorDocument].[{3}]",
                                             tDocument.es.Source,
                                             tDocTypePermission.es.Source,
                                             DocTypePermissionMetadata.ColumnNames.DocTypeId,
                                             DocumentMetadata.ColumnNames.DocTypeId);
            sqlFirstPartBuilder.AppendFormat("  AND [CreatorDocument].[{0}] = @userId",
                                             DocumentMetadata.ColumnNames.CreatedByUserId);

            System.Text.StringBuilder sqlWherePartCommon = new System.Text.StringBuilder();
            sqlFirstPartBuilder.AppendFormat(" WHERE [{0}].[{1}] = 1",
                                             base.es.Source,
                                             PacketTemplateMetadata.ColumnNames.Enabled);
            sqlFirstPartBuilder.AppendFormat("  AND [{0}].[{1}] = 1",
                                             tDocTypePermission.es.Source,
                                             (permission ?? string.Empty).Replace("]", "]]"));
            // Only when a doc type id is supplied does every branch also require the packet
            // template doc type row to reference it. Without one, templates for all linked doc
            // types qualify.
            if (docTypeId.HasValue)
            {
                sqlFirstPartBuilder.AppendFormat("  AND [{0}].[{1}] = @docTypeId",
                                                 tPacketTemplateDocType.es.Source,
                                                 PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId);
            }

            // The three UNION branches are identical to the name-based loader's, so the user,
            // group and creator rules stay the same across both methods.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // From And where clause
            sql.AppendFormat(" {0} ", sqlFirstPartBuilder.ToString());

            // Where Clause
            sql.AppendFormat(" {0} ", sqlWherePartCommon.ToString());

            // For users
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] = @userId)",
                             tDocTypePermission.es.Source,
                             DocTypePermissionMetadata.ColumnNames.Type,
                             GuidType.User.ToString(),
                             DocTypePermissionMetadata.ColumnNames.UserId);

            // UNION
            sql.AppendFormat(" UNION {0} ", sqlFirstPartBuilder.ToString());

            // Where Clause
            sql.AppendFormat(" {0} ", sqlWherePartCommon.ToString());

            // For users in groups
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
                             tDocTypePermission.es.Source,
                             DocTypePermissionMetadata.ColumnNames.Type,
                             GuidType.Group.ToString(),
                             tGroupMembership.es.Source,
                             GroupMembershipMetadata.ColumnNames.UserId);

            // UNION
            sql.AppendFormat(" UNION {0} ", sqlFirstPartBuilder.ToString());

            // Where Clause
            sql.AppendFormat(" {0} ", sqlWherePartCommon.ToString());

            // For doc creators
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [CreatorDocument].[{3}] = @userId)",
                             tDocTypePermission.es.Source,
                             DocTypePermissionMetadata.ColumnNames.Type,
                             GuidType.Creator.ToString(),
                             DocumentMetadata.ColumnNames.CreatedByUserId);

            // The outer DISTINCT select and ORDER BY follow the same shape as in the name-based
            // loader.
            System.Text.StringBuilder sqlFullLoadStatement =
                new System.Text.StringBuilder();
            sqlFullLoadStatement.AppendFormat("SELECT DISTINCT [{0}].*",
                                              base.es.Source.ToString());
            sqlFullLoadStatement.AppendFormat(" FROM ( {0} )", sql.ToString());
            sqlFullLoadStatement.AppendFormat(" AS [{0}]",
                                              base.es.Source);
            sqlFullLoadStatement.AppendFormat(" ORDER BY [{0}].[{1}] ASC",
                                              base.es.Source,
                                              DocTypeMetadata.ColumnNames.Name);

            esParameters sqlParams = new esParameters();
            sqlParams.Add("userId", userId);
            if (docTypeId.HasValue)
            {
                // @docTypeId is added only when the doc type clause was emitted, so the parameter
                // list and the SQL text agree.
                sqlParams.Add("docTypeId", docTypeId.Value);
            }

            // Loads the rows into this collection and returns whether any were found.
            return base.Load(esQueryType.SQL,
                             sqlFullLoadStatement.ToString(),
                             sqlParams);
        }
        
	    /// <summary>
		/// Determines if there are any enabled packet templates that the user has the requested permission to access.
		/// </summary>
		/// <param name="userId">ID of the user.</param>
		/// <param name="permission">Permission name required on doc type.</param>
		/// <returns>True if the collection contains any packet templates; otherwise false.</returns>
		public static bool EnabledTemplatesExistByUserAndPermission(Guid userId, string permission)
		{
            // Static, so it creates its own throwaway collection. That collection supplies the
            // template table name and runs the scalar query, and no rows are loaded into it.
            User tUser = new User();
			PacketTemplateCollection tPacketTemplateCollection = new PacketTemplateCollection();
			PacketTemplateDocType tPacketTemplateDocType = new PacketTemplateDocType();
			DocTypePermission tDocTypePermission = new DocTypePermission();
			GroupMembership tGroupMembership = new GroupMembership();
			Document tDocument = new Document();

            System.Text.StringBuilder sqlFirstPartBuilder = new System.Text.StringBuilder();
            // Each branch selects only the template Id, since the caller needs a count rather than
            // full rows.
            sqlFirstPartBuilder.AppendFormat("SELECT DISTINCT [{0}].[{1}] FROM [{0}]",
                                             tPacketTemplateCollection.es.Source, PacketTemplateMetadata.ColumnNames.Id);
            sqlFirstPartBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tPacketTemplateDocType.es.Source,
                                             tPacketTemplateCollection.es.Source,
                                             PacketTemplateMetadata.ColumnNames.Id,
                                             tPacketTemplateDocType.es.Source,
                                             PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId);
            sqlFirstPartBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tDocTypePermission.es.Source,
                                             tPacketTemplateDocType.es.Source,
                                             PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId,
                                             tDocTypePermission.es.Source,
                                             DocTypePermissionMetadata.ColumnNames.DocTypeId);
            sqlFirstPartBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tGroupMembership.es.Source,
                                             tDocTypePermission.es.Source,
                                             DocTypePermissionMetadata.ColumnNames.GroupId,
                                             tGroupMembership.es.Source,
                                             GroupMembershipMetadata.ColumnNames.GroupId);
            sqlFirstPartBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] AS [CreatorDocument] ON [{1}].[{2}] = [CreatorDocument].[{3}]",
                                             tDocument.es.Source,
                                             tDocTypePermission.es.Source,
                                             DocTypePermissionMetadata.ColumnNames.DocTypeId,
                                             DocumentMetadata.ColumnNames.DocTypeId);
            sqlFirstPartBuilder.AppendFormat("  AND [CreatorDocument].[{0}] = @userId",
                                             DocumentMetadata.ColumnNames.CreatedByUserId);

            System.Text.StringBuilder sqlWherePartCommon = new System.Text.StringBuilder();
            sqlFirstPartBuilder.AppendFormat(" WHERE [{0}].[{1}] = 1",
                                             tPacketTemplateCollection.es.Source,
                                             PacketTemplateMetadata.ColumnNames.Enabled);
            sqlFirstPartBuilder.AppendFormat("  AND [{0}].[{1}] = 1",
                                             tDocTypePermission.es.Source,
                                             (permission ?? string.Empty).Replace("]", "]]"));

            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // From And where clause
            sql.AppendFormat(" {0} ", sqlFirstPartBuilder.ToString());

            // Where Clause
            sql.AppendFormat(" {0} ", sqlWherePartCommon.ToString());

            // For users
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] = @userId)",
                             tDocTypePermission.es.Source,
                             DocTypePermissionMetadata.ColumnNames.Type,
                             GuidType.User.ToString(),
                             DocTypePermissionMetadata.ColumnNames.UserId);

            // UNION
            sql.AppendFormat(" UNION {0} ", sqlFirstPartBuilder.ToString());

            // Where Clause
            sql.AppendFormat(" {0} ", sqlWherePartCommon.ToString());

            // For users in groups
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)",
                             tDocTypePermission.es.Source,
                             DocTypePermissionMetadata.ColumnNames.Type,
                             GuidType.Group.ToString(),
                             tGroupMembership.es.Source,
                             GroupMembershipMetadata.ColumnNames.UserId);

            // UNION
            sql.AppendFormat(" UNION {0} ", sqlFirstPartBuilder.ToString());

            // Where Clause
            sql.AppendFormat(" {0} ", sqlWherePartCommon.ToString());

            // For doc creators
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [CreatorDocument].[{3}] = @userId)",
                             tDocTypePermission.es.Source,
                             DocTypePermissionMetadata.ColumnNames.Type,
                             GuidType.Creator.ToString(),
                             DocumentMetadata.ColumnNames.CreatedByUserId);

            System.Text.StringBuilder sqlFullLoadStatement =
                new System.Text.StringBuilder();
            // Counts distinct template ids over the union, so a template reachable through both a
            // user and a group permission is counted once.
            sqlFullLoadStatement.AppendFormat("SELECT COUNT(DISTINCT [{0}].[{1}])",
                                              tPacketTemplateCollection.es.Source.ToString(),
                                              PacketTemplateMetadata.ColumnNames.Id);
            sqlFullLoadStatement.AppendFormat(" FROM ( {0} )", sql.ToString());
            sqlFullLoadStatement.AppendFormat(" AS [{0}]",
                                              tPacketTemplateCollection.es.Source);

            esParameters sqlParams = new esParameters();
            sqlParams.Add("userId", userId);

            // ExecuteScalar returns the single COUNT value. COUNT yields an int in T-SQL, which
            // the cast on the next line expects.
            object output = tPacketTemplateCollection.ExecuteScalar(esQueryType.SQL,
                                                                    sqlFullLoadStatement.ToString(),
                                                                    sqlParams);
            // For example, a count of 3 returns true and a count of 0 returns false.
            return ((int)output > 0);
        }

        /// <summary>
        /// Loads the entities in the collection that are enabled and which can contain the
        /// specified document and for which the specified user has the requested permission.
        /// </summary>
        /// <param name="userId">ID of the logged-in user's user account.</param>
        /// <param name="permission">Permission name that must be attached to the doc type
        ///     and which the specified user or a group the user is in or the document creator is.</param>
        /// <param name="documentId">ID of the document for which property values will be accessed.</param>
        /// <returns><b>true</b> if any entities were loaded; otherwise, <b>false</b>.</returns>
        public bool LoadEnabledByUserAndPermissionAndDocument(Guid userId, string permission,
            Guid documentId)
        {
            // Gets the ids of users for whom userId acts as a substitute. Every principal test
            // below compares against this list through an IN clause rather than against the single
            // @userId.
            Guid[] substituteIds =
                UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);

            User tUser = new User();
            PacketTemplateDocType tPacketTemplateDocType =
                new PacketTemplateDocType();
            Document tDocument = new Document();
            DocTypePermission tDocTypePermission = new DocTypePermission();
            GroupMembership tGroupMembership = new GroupMembership();

            // Produces the parameter placeholder text for the IN lists from the same substituteIds
            // array. AddUserIdInClauseParamValues later fills the values from that array, so the
            // two must be given the same array.
            string userIdQueryInValues = Common.GetUserIdInClauseParams(substituteIds);

            System.Text.StringBuilder sqlFirstPartBuilder = new System.Text.StringBuilder();
            sqlFirstPartBuilder.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]",
                                             base.es.Source);
            sqlFirstPartBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tPacketTemplateDocType.es.Source, base.es.Source, PacketTemplateMetadata.ColumnNames.Id,
                                             tPacketTemplateDocType.es.Source, PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId);
            // Unlike the other loaders, the document is joined with an INNER JOIN on doc type. A
            // template qualifies only when one of its doc types is the doc type of the given
            // document.
            sqlFirstPartBuilder.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tDocument.es.Source,
                                             tPacketTemplateDocType.es.Source,
                                             PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId,
                                             tDocument.es.Source,
                                             DocumentMetadata.ColumnNames.DocTypeId);
            sqlFirstPartBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tDocTypePermission.es.Source,
                                             tPacketTemplateDocType.es.Source,
                                             PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId,
                                             tDocTypePermission.es.Source,
                                             DocTypePermissionMetadata.ColumnNames.DocTypeId);
            sqlFirstPartBuilder.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]",
                                             tGroupMembership.es.Source,
                                             tDocTypePermission.es.Source,
                                             DocTypePermissionMetadata.ColumnNames.GroupId,
                                             tGroupMembership.es.Source,
                                             GroupMembershipMetadata.ColumnNames.GroupId);

            // In this method the WHERE conditions go into the separate common builder. Each UNION
            // branch appends it after the shared FROM part.
            System.Text.StringBuilder sqlWherePartCommon = new System.Text.StringBuilder();
            sqlWherePartCommon.AppendFormat(" WHERE [{0}].[{1}] = 1",
                                            base.es.Source,
                                            PacketTemplateMetadata.ColumnNames.Enabled);
            // Pins the joined document to documentId, so each branch sees only templates whose doc
            // types include that document's doc type.
            sqlWherePartCommon.AppendFormat("  AND [{0}].[{1}] = @documentId",
                                            tDocument.es.Source,
                                            DocumentMetadata.ColumnNames.Id);
            // The permission name again becomes a bracketed column name on the permission table,
            // with closing brackets doubled.
            sqlWherePartCommon.AppendFormat("  AND [{0}].[{1}] = 1",
                                            tDocTypePermission.es.Source,
                                            (permission ?? string.Empty).Replace("]", "]]"));

            // The branches compare the user id, the group member id and the document's own creator
            // against the IN list. For example, if the user substitutes for two colleagues, a
            // template is returned when any of the three ids was granted the permission, belongs
            // to a granted group, or created the document.
            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // From And where clause
            sql.AppendFormat(" {0} ", sqlFirstPartBuilder.ToString());

            // Where Clause
            sql.AppendFormat(" {0} ", sqlWherePartCommon.ToString());

            // For users
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] IN ({4}))",
                             tDocTypePermission.es.Source,
                             DocTypePermissionMetadata.ColumnNames.Type,
                             GuidType.User.ToString(),
                             DocTypePermissionMetadata.ColumnNames.UserId, userIdQueryInValues);

            // UNION
            sql.AppendFormat(" UNION {0} ", sqlFirstPartBuilder.ToString());

            // Where Clause
            sql.AppendFormat(" {0} ", sqlWherePartCommon.ToString());

            // For users in groups
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))",
                             tDocTypePermission.es.Source,
                             DocTypePermissionMetadata.ColumnNames.Type,
                             GuidType.Group.ToString(),
                             tGroupMembership.es.Source,
                             GroupMembershipMetadata.ColumnNames.UserId,
                             userIdQueryInValues);

            // UNION
            sql.AppendFormat(" UNION {0} ", sqlFirstPartBuilder.ToString());

            // Where Clause
            sql.AppendFormat(" {0} ", sqlWherePartCommon.ToString());

            // For document creator
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))",
                             tDocTypePermission.es.Source,
                             DocTypePermissionMetadata.ColumnNames.Type,
                             GuidType.Creator.ToString(),
                             tDocument.es.Source,
                             DocumentMetadata.ColumnNames.CreatedByUserId,
                             userIdQueryInValues);
         
            System.Text.StringBuilder sqlFullLoadStatement =
                new System.Text.StringBuilder();
            // The outer select removes duplicates across branches and orders the combined rows by
            // the template Name column.
            sqlFullLoadStatement.AppendFormat("SELECT DISTINCT [{0}].*",
                                              base.es.Source.ToString());
            sqlFullLoadStatement.AppendFormat(" FROM ( {0} )", sql.ToString());
            sqlFullLoadStatement.AppendFormat(" AS [{0}]",
                                              base.es.Source);
            sqlFullLoadStatement.AppendFormat(" ORDER BY [{0}].[{1}] ASC",
                                              base.es.Source,
                                              PacketTemplateMetadata.ColumnNames.Name);

            esParameters sqlParams = new esParameters();
			
            // Adds the IN-list values first. @userId and @documentId follow and are added as named
            // parameters alongside them.
            Common.AddUserIdInClauseParamValues(sqlParams,
                                                substituteIds);
            sqlParams.Add("userId", userId);
            sqlParams.Add("documentId", documentId);

            // Runs the assembled SQL and fills this collection, returning true when any template
            // qualified.
            return base.Load(esQueryType.SQL,
                             sqlFullLoadStatement.ToString(),
                             sqlParams);
        }

        /// <summary>
        /// Writes the incomplete-packet report described by reportTemplate. For each enabled
        /// template and each key field value that lacks a required document, it lists the documents
        /// present and then the doc types missing. Segment headers are written whenever a segment
        /// value changes. Any exception is logged and rethrown as a new Exception carrying the
        /// localized message.
        /// </summary>
        public void GenerateReport(ReportTemplate reportTemplate)
        {
            try
            {
                // Factory for a fresh template query with the shared join chain. The present pass
                // passes true to add the document and document field joins; the missing pass
                // leaves them out, because it has no document to join. Both variants keep only doc
                // types marked required for completion.
                Func<string, bool, PacketTemplateQuery> packetTemplateDbQueryCloner =
                    (joinAlias, isForPresentDocuments) =>
                    {
                        // An empty alias uses the query's default name; otherwise the given alias
                        // is used.
                        PacketTemplateQuery q = string.IsNullOrEmpty(joinAlias) ?
                            new PacketTemplateQuery() : new PacketTemplateQuery(joinAlias);
                        q.JoinPacketTemplateDocType();
                        if (isForPresentDocuments)
                        {
                            q.JoinDocument();
                        }
                        // Joins both the global key field and the per-doc-type key field. The
                        // report can then select the key field name and, in the present pass,
                        // compare document field values against the key value.
                        q.JoinDocTypeField_GlobalKeyDocTypeField();
                        q.JoinDocTypeField_KeyDocTypeField();
                        if (isForPresentDocuments)
                        {
                            q.JoinDocumentField();
                        }
                        q.JoinDocType();
                        q.Where(q.QueryPacketTemplateDocType.RequiredForCompletion == true);
                        return q;
                    };

                // The writer is created once and receives every header, segment header and record
                // for the whole report until CloseAndFinish.
                ReportGenerator.ReportWriter rptWriter =
                    new ReportGenerator.ReportWriter(reportTemplate);
                // Report columns are loaded in ItemOrder. Each record appends one value per column
                // in this same order, so record values line up with the header names.
                reportTemplate.ReportColumnCollectionByReportTemplateId.Query.OrderBy
                    (reportTemplate.ReportColumnCollectionByReportTemplateId.Query.ItemOrder.Ascending);
                reportTemplate.ReportColumnCollectionByReportTemplateId.Query.Load();
                reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.OrderBy
                    (reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.ItemOrder.Ascending);
                // Segments are loaded in ItemOrder as well, because the writer emits segment
                // headers from this collection.
                reportTemplate.ReportSegmentCollectionByReportTemplateId.Query.Load();
                System.Collections.Specialized.StringCollection headerColumnNames =
                    ReportGenerator.GenerateHeaderRecordInfo(reportTemplate,
                                                             rptWriter,
                                                             false);
                // Holds the last seen value of each segment across all templates and pages. A
                // change against it is what triggers a new segment header.
                ReportGenerator.SegmentValues rptSegmentValues =
                    new ReportGenerator.SegmentValues();
                PacketTemplateCollection filterPacketTemplateCollection =
                    new PacketTemplateCollection();
                // When the report names specific templates, only those ids are loaded; otherwise
                // every template is loaded. The ids are converted to strings for the In clause.
                if (reportTemplate.ReportFilterPacketTemplateCollectionByReportTemplateId.Count != 0)
                {
                    PacketTemplateQuery filterPacketTemplateQuery =
                        new PacketTemplateQuery();
                    filterPacketTemplateQuery.Where
                        (filterPacketTemplateQuery.Id.In(from x in
                                                    reportTemplate.ReportFilterPacketTemplateCollectionByReportTemplateId
                                                 select x.PacketTemplateId.Value.ToString()));
                    filterPacketTemplateCollection.Load(filterPacketTemplateQuery);
                }
                else
                {
                    filterPacketTemplateCollection.LoadAll();
                }
                // Templates are processed in name order, so the report is grouped by template
                // name.
                foreach (PacketTemplate tpkt in from x in filterPacketTemplateCollection
                                                orderby x.Name
                                                select x)
                {
                    // Disabled templates are skipped even if the filter listed them.
                    if (tpkt.Enabled.Value == false)
                    {
                        continue;
                    }

                    // Logs which template is being processed at Verbose level under the Workflow
                    // category.
                    LogHelper.Log(
                        "Report Template: " + reportTemplate.Name + "; Packet Template: " + tpkt.Name,
                        System.Diagnostics.TraceEventType.Verbose,
                        "Workflow");

                    // Query 1 - Get the list of key doc field values that are missing documents
                    DocumentIndexForPacket docInfos =
                        GetDocumentIndexForPacketsWithMissingDocuments(tpkt);

                    // Query 2 - Get a list of paged docs for each missing doc id
                    if (docInfos.Count == 0)
                    {
                        // No key field value has a missing required document for this template, so
                        // it contributes nothing to the report.
                        continue;
                    }

                    // Each key field value returned by the missing-document index gets its own
                    // present pass and missing pass.
                    foreach (string strPktKeyFieldVal in docInfos.GetOrderedKeyFieldValues())
                    {
                        // Loop through twice. The first time, loop through the list
                        //  docs present. The second time, loop through the list of
                        //  docs that are missing.
                        for (int iRptPresence = 0; iRptPresence <= 1; iRptPresence++)
                        {
                            // Pass 0 reports documents present for the key value, and pass 1
                            // reports the required doc types that have no document.
                            bool rptForPresentDocs = (iRptPresence == 0);
                            bool rptForMissingDocs = !rptForPresentDocs;

                            // Outer wrapper that pages over the detail query as a derived table.
                            // It is aliased pagingQuery so its ORDER BY can refer to the inner
                            // column alias.
                            PacketTemplateQuery pagingQuery =
                                new PacketTemplateQuery("pagingQuery");

                            // The inner query is aliased PacketTemplate, and the document joins
                            // are included only in the present pass.
                            PacketTemplateQuery query =
                                packetTemplateDbQueryCloner("PacketTemplate", rptForPresentDocs);
                            if (rptForMissingDocs)
                            {
                                // Because a DISTINCT SELECT query is necessary for joining
                                //  each result set per packet template's pages captured
                                query.es.Distinct = true;
                            }
                            // These aliased columns carry the identity of each row. rptDocTypeId
                            // and rptDocumentId are read back by the doc type field columns during
                            // record building.
                            query.Select(query.Id.As("PacketTemplate_Id"));
                            query.Select(query.Name.As("PacketTemplate_Name"));
                            query.Select(query.QueryDocTypeField_KeyDocTypeField.Name.As("KeyDocType_FieldName"));
                            query.Select(query.QueryCatalog.Name.As("Catalog_Name"));
                            query.Select(query.QueryDocType.Id.As("rptDocTypeId"));
                            query.Select(query.QueryDocType.Name.As("DocType_Name"));
                            if (rptForPresentDocs)
                            {
                                query.Select(query.QueryDocument.Id.As("rptDocumentId"));
                            }
                            // Restricts the detail rows to the current template.
                            query.Where(query.Id == tpkt.Id.Value);

                            // Filter to only those doc type fields the need to be shown on the report
                            Dictionary<Guid, DocumentFieldQuery> docTypeFieldResults =
                                new Dictionary<Guid, DocumentFieldQuery>();

                            if (rptForPresentDocs)
                            {
                                // The key value is stored in the memo text when the key field is
                                // multi-line and in the index text otherwise. This choice must
                                // match the one made in
                                // GetDocumentIndexForPacketsWithMissingDocuments, or no present
                                // rows would be found.
                                if (tpkt.UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.Value)
                                {
                                    query.Where(query.QueryDocumentField.MemoFieldText == strPktKeyFieldVal);
                                }
                                else
                                {
                                    query.Where(query.QueryDocumentField.IndexFieldText == strPktKeyFieldVal);
                                }

                                // Applies the report's doc type field filters and system field
                                // filters to the present pass only. The missing pass has no
                                // document to filter on.
                                GenerateReport_Filter_And_IndexFields(reportTemplate, ref query, () => query.QueryDocument, () => query.QueryDocType, out docTypeFieldResults);
                                GenerateReport_Filter_And_SystemField(reportTemplate, ref query, () => query.QueryDocument);
                            }
                            else
                            {
                                // Get the doc types that don't have a document in the result set
                                string[] arrDocTypeIdsWithoutADocument =
                                    docInfos[strPktKeyFieldVal].Where(x => (x.DocumentId.HasValue == false)).Select(x => x.DocTypeId.ToString()).ToArray();

                                // Restricts the missing pass to the doc types whose entry for this
                                // key value has no DocumentId. For example, if the index lists doc
                                // type A with a document and doc type B without one, only B is
                                // kept.
                                query.Where(query.QueryPacketTemplateDocType.DocTypeId.In(arrDocTypeIdsWithoutADocument));
                            }

                            // Add literal columns with the column values from which to draw from

                            foreach (ReportColumn rc in reportTemplate.ReportColumnCollectionByReportTemplateId)
                            {
                                // Adds a select column for each report column whose value comes
                                // from the database. The record-building switch below reads them
                                // back under the same aliases.
                                switch (rc.TypeEnum)
                                {
                                    case ReportTemplate.ReportColumnType.Segment:
                                        switch (rc.SegmentTypeKeyEnum.Value)
                                        {
                                            case ReportTemplate.ReportSegmentType.PacketTemplate:
                                                // Only the PacketTemplate segment type adds a
                                                // column; other segment types select nothing here.
                                                query.Select(query.Name.As(ReportGenerator.colSegment_PacketTemplateName));
                                                break;                                               
                                        }
                                        break;
                                    case ReportTemplate.ReportColumnType.ReportTypeRequired:
                                        switch ((ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired)
                                                 Enum.Parse(
                                                    typeof(ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired),
                                                    rc.ReportTypeKey))
                                        {
                                            case ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired.PacketTemplateRequiredDocTypeStatus:
                                                break;   // Later, write a literal value
                                            case ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired.PacketTemplateKeyFieldName:
                                                query.Select(query.QueryDocTypeField_KeyDocTypeField.Name.As("rptPacketTemplateKeyFieldName"));
                                                break;
                                            case ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired.PacketTemplateKeyFieldValue:
                                                // The present pass reads the key value from the
                                                // document field. The missing pass has no document
                                                // field, so the known key value is injected as a
                                                // quoted literal column under the same alias.
                                                if (rptForPresentDocs)
                                                {
                                                    if (tpkt.UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.Value)
                                                    {
                                                        query.Select(query.QueryDocumentField.MemoFieldText.As("rptPacketTemplateKeyFieldValue"));
                                                    }
                                                    else
                                                    {
                                                        query.Select(query.QueryDocumentField.IndexFieldText.As("rptPacketTemplateKeyFieldValue"));
                                                    }
                                                }
                                                else
                                                {
                                                    query.Select(GetLiteralColumnValueForES(strPktKeyFieldVal, true, "rptPacketTemplateKeyFieldValue"));
                                                }
                                                break;
                                            case ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired.PacketTemplateName:
                                                query.Select(query.Name.As("rptPacketTemplateName"));
                                                break;
                                        }
                                        break;
                                    case ReportTemplate.ReportColumnType.SystemField:
                                        switch (rc.SystemFieldTypeKeyEnum.Value)
                                        {
                                            case ReportTemplate.ReportColumnSystemField.Catalog:
                                                query.Select(query.QueryCatalog.Name.As(ReportGenerator.colSystemField_CatalogName));
                                                break;
                                            case ReportTemplate.ReportColumnSystemField.CatalogId:
                                                query.Select(query.QueryCatalog.Id.As(ReportGenerator.colSystemField_CatalogId));
                                                break;
                                            case ReportTemplate.ReportColumnSystemField.DocType:
                                                query.Select(query.QueryDocType.Name.As(ReportGenerator.colSystemField_DocTypeName));
                                                break;
                                            case ReportTemplate.ReportColumnSystemField.DocTypeId:
                                                query.Select(query.QueryDocType.Id.As(ReportGenerator.colSystemField_DocTypeId));
                                                break;
                                            case ReportTemplate.ReportColumnSystemField.DocumentCreationDate:
                                                // Document-level system fields are not selected in
                                                // the missing pass because no document is joined.
                                                // The record builder writes empty strings for them
                                                // instead.
                                                if (rptForMissingDocs)
                                                {
                                                    break;
                                                }
                                                query.Select(query.QueryDocument.CreatedUtc.As(ReportGenerator.colSystemField_DocumentCreationDate));
                                                break;
                                            case ReportTemplate.ReportColumnSystemField.DocumentCreator:
                                                if (rptForMissingDocs)
                                                {
                                                    break;
                                                }
                                                query.Select(query.QueryDocument.CreatedByDomainUserName.As(ReportGenerator.colSystemField_DocumentCreator));
                                                break;
                                            case ReportTemplate.ReportColumnSystemField.DocumentFilename:
                                                if (rptForMissingDocs)
                                                {
                                                    break;
                                                }
                                                query.Select(query.QueryDocumentVersionFile.DocName.As(ReportGenerator.colSystemField_DocumentFilename));
                                                break;
                                            case ReportTemplate.ReportColumnSystemField.DocumentFolder:
                                                if (rptForMissingDocs)
                                                {
                                                    break;
                                                }
                                                query.Select(query.QueryDocumentFolder.DocFolder.As(ReportGenerator.colSystemField_DocumentFolder));
                                                break;
                                            case ReportTemplate.ReportColumnSystemField.DocumentId:
                                                if (rptForMissingDocs)
                                                {
                                                    break;
                                                }
                                                query.Select(query.QueryDocument.Id.As(ReportGenerator.colSystemField_DocumentId));
                                                break;
                                            case ReportTemplate.ReportColumnSystemField.DocumentModifiedDate:
                                                if (rptForMissingDocs)
                                                {
                                                    break;
                                                }
                                                query.Select(query.QueryDocumentVersion.CreatedUtc.As(ReportGenerator.colSystemField_DocumentModifiedDate));
                                                break;
                                            case ReportTemplate.ReportColumnSystemField.DocumentPath:
                                                if (rptForMissingDocs)
                                                {
                                                    break;
                                                }
                                                // Path is built in SQL by concatenating the folder
                                                // and the file name.
                                                query.Select((query.QueryDocumentFolder.DocFolder + query.QueryDocumentVersionFile.DocName).As(ReportGenerator.colSystemField_DocumentPath));
                                                break;
                                            case ReportTemplate.ReportColumnSystemField.DocumentVersion:
                                                if (rptForMissingDocs)
                                                {
                                                    break;
                                                }
                                                // The version is formatted as major.minor, so major
                                                // 2 and minor 5 give "2.5".
                                                query.Select((query.QueryDocumentVersion.VersionMajor.Cast(esCastType.String) + "." + query.QueryDocumentVersion.VersionMinor.Cast(esCastType.String)).As(ReportGenerator.colSystemField_DocumentVersion));
                                                break;
                                            case ReportTemplate.ReportColumnSystemField.PagesCaptured:
                                                if (rptForMissingDocs)
                                                {
                                                    break;
                                                }
                                                query.Select(query.QueryDocumentVersion.PagesCaptured.As(ReportGenerator.colSystemField_PagesCaptured));
                                                break;
                                        }
                                        break;
                                }   // end of switch statement for each report column type
                            }   // end of loop over report columns

                            // Order by literal key field name column defined earlier
                            string formalPacketTemplateKeyFieldName =
                                "packetTemplateKeyFieldNameForOrderBy";
                            // Exposes the key field name under a fixed alias, so the outer paging
                            // query can order by it.
                            query.Select(query.QueryDocTypeField_KeyDocTypeField.Name.As(formalPacketTemplateKeyFieldName));
                            pagingQuery.OrderBy(formalPacketTemplateKeyFieldName,
                                                EntitySpaces.Interfaces.esOrderByDirection.Ascending);

                            // Paged quey select
                            pagingQuery.Select().From(query).As("pagingQuery");
                            // The page number starts at 1 and the size comes from
                            // ReportGenerator.SQLPageSize. With a page size of N, the first load
                            // returns rows 1 to N and the next returns rows N+1 to 2N.
                            pagingQuery.es.PageNumber = 1;
                            pagingQuery.es.PageSize = ReportGenerator.SQLPageSize;

                            PacketTemplateCollection pagedResults =
                                new PacketTemplateCollection();
                            bool rptRecordsBegan = false;
                            // Each successful Load yields one page. The loop ends at the first
                            // page that returns no rows.
                            while (pagedResults.Load(pagingQuery))
                            {
                                rptRecordsBegan = true;
                                // Maps doc type id to a second dictionary that maps the report
                                // column's field id to the field id on that doc type. Lookups are
                                // cached for the rows of one page, and the map is rebuilt for each
                                // page.
                                Dictionary<Guid, Dictionary<Guid, Guid>> substituteDocTypeFieldLookupIndex =
                                               new Dictionary<Guid, Dictionary<Guid, Guid>>();
                                foreach (PacketTemplate pt in pagedResults)
                                {
                                    System.Collections.Specialized.StringCollection colRecValues =
                                        new System.Collections.Specialized.StringCollection();

                                    // Set when any segment column's value differs from the
                                    // previous row's, which decides whether segment and CSV
                                    // headers are written before this record.
                                    bool anySegmentChanged = false;

                                    // Document identity cached variables
                                    Document presentRowDocument = null;
                                    bool presentRowDocumentLoaded = false;
                                    // Loads the row's document at most once, on first use, so
                                    // several doc type field columns share one load. A failed load
                                    // is remembered as null and is not retried for the same row.
                                    Func<Guid, Document> getPresentRowDocumentLazy =
                                        (documentIdForLoad) =>
                                        {
                                            if (!presentRowDocumentLoaded)
                                            {
                                                presentRowDocumentLoaded = true;
                                                Document d = new Document();
                                                presentRowDocument = d.LoadByPrimaryKey(documentIdForLoad) ? d : null;
                                            }
                                            return presentRowDocument;
                                        };

                                    foreach (ReportColumn rc in reportTemplate.ReportColumnCollectionByReportTemplateId)
                                    {
                                        switch (rc.TypeEnum)
                                        {
                                            case ReportTemplate.ReportColumnType.Segment:
                                                {
                                                    // A segment column adds no value to the record. It
                                                    // only updates the tracked segment values, and
                                                    // segment types other than PacketTemplate compare an
                                                    // empty string.
                                                    string strSegmentValue = "";
                                                    switch (rc.SegmentTypeKeyEnum.Value)
                                                    {
                                                        case ReportTemplate.ReportSegmentType.PacketTemplate:
                                                            strSegmentValue =
                                                                pt.GetColumn(ReportGenerator.colSegment_PacketTemplateName).ToString();
                                                            break;
                                                    }
                                                    bool isSegmentValueUpdated =
                                                        rptSegmentValues.IsValueUpdated(rc.SegmentTypeKeyEnum.Value,
                                                                                        rc.DocTypeFieldId,
                                                                                        strSegmentValue);
                                                    anySegmentChanged |= isSegmentValueUpdated;
                                                }
                                                break;
                                            case ReportTemplate.ReportColumnType.ReportTypeRequired:
                                                // The key must parse as a member name of the enum.
                                                // Each case reads back the alias selected for it
                                                // earlier, except the status column, which is
                                                // written from the current pass.
                                                switch ((ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired)
                                                         Enum.Parse(
                                                            typeof(ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired),
                                                            rc.ReportTypeKey))
                                                {
                                                    case ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired.PacketTemplateKeyFieldName:
                                                        colRecValues.Add(pt.GetColumn("rptPacketTemplateKeyFieldName").ToString());
                                                        break;
                                                    case ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired.PacketTemplateKeyFieldValue:
                                                        colRecValues.Add(pt.GetColumn("rptPacketTemplateKeyFieldValue").ToString());
                                                        break;
                                                    case ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired.PacketTemplateName:
                                                        colRecValues.Add(pt.GetColumn("rptPacketTemplateName").ToString());
                                                        break;
                                                    case ReportTemplate.ReportColumnReportTypeIncompletePacketsTypeRequired.PacketTemplateRequiredDocTypeStatus:
                                                        // The status column states whether this row comes
                                                        // from the missing pass or the present pass, using
                                                        // localized text.
                                                        if (rptForMissingDocs)
                                                        {
                                                            colRecValues.Add(LocalizedResources.SR_ReportGenerator_IncompletePacketReport_Missing);
                                                        }
                                                        else
                                                        {
                                                            colRecValues.Add(LocalizedResources.SR_ReportGenerator_IncompletePacketReport_Present);
                                                        }
                                                        break;
                                                }
                                                break;
                                            case ReportTemplate.ReportColumnType.ReportType:
                                                ReportTemplate.ReportColumnReportTypeDocumentsType reportColumnType =
                                                    (ReportTemplate.ReportColumnReportTypeDocumentsType)Enum.Parse(
                                                        typeof(ReportTemplate.ReportColumnReportTypeDocumentsType),
                                                        rc.ReportTypeKey);
                                                // Report-type columns take a slot in the record with
                                                // an empty value, which keeps the column count
                                                // aligned with the header.
                                                colRecValues.Add("");
                                                break;
                                            case ReportTemplate.ReportColumnType.DocTypeField:
                                                if (rptForPresentDocs)
                                                {
                                                    // These two aliases exist only in the present pass,
                                                    // because the present-pass select added them.
                                                    Guid docTypeIdForPresentDoc =
                                                        (Guid)pt.GetColumn("rptDocTypeId");
                                                    Guid documentIdForLoad =
                                                        (Guid)pt.GetColumn("rptDocumentId");
                                                    // A column defined by field name is resolved against
                                                    // the row's own doc type. When no field of that name
                                                    // exists on the doc type, or the document cannot be
                                                    // loaded, the value is empty.
                                                    if (!string.IsNullOrEmpty(rc.DocTypeFieldName))
                                                    {
                                                        DocTypeField tdtfLookupByDocTypeIdAndFieldName =
                                                            new DocTypeField();
                                                        if (tdtfLookupByDocTypeIdAndFieldName.LoadByDocTypeAndName(
                                                                                                docTypeIdForPresentDoc,
                                                                                                rc.DocTypeFieldName))
                                                        {
                                                            Document d =
                                                                getPresentRowDocumentLazy(documentIdForLoad);
                                                            if (d != null)
                                                            {
                                                                string fieldData =
                                                                    d.GetFieldData(
                                                                        tdtfLookupByDocTypeIdAndFieldName.Id.Value);
                                                                if (!string.IsNullOrEmpty(fieldData))
                                                                {
                                                                    colRecValues.Add(fieldData);
                                                                }
                                                                else
                                                                {
                                                                    colRecValues.Add("");
                                                                }
                                                            }
                                                            else
                                                            {
                                                                colRecValues.Add("");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            colRecValues.Add("");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A column defined by field id is mapped to the
                                                        // field that holds the data for this doc type, and
                                                        // the mapping is cached per doc type.
                                                        if (!substituteDocTypeFieldLookupIndex.ContainsKey(docTypeIdForPresentDoc))
                                                        {
                                                            substituteDocTypeFieldLookupIndex.Add(
                                                                docTypeIdForPresentDoc,
                                                                new Dictionary<Guid, Guid>());
                                                        }
                                                        if (!substituteDocTypeFieldLookupIndex[docTypeIdForPresentDoc].ContainsKey(rc.DocTypeFieldId.Value))
                                                        {
                                                            // A field with no DocTypeId is resolved to the doc
                                                            // type's own field linked to it through
                                                            // LoadByGlobalField. A field with a DocTypeId maps
                                                            // to itself. If the global lookup finds nothing, no
                                                            // entry is stored and the column is empty.
                                                            if (rc.UpToDocTypeFieldByDocTypeFieldId.DocTypeId.HasValue == false)
                                                            {
                                                                DocTypeField tdtfLookupByDocTypeIdAndFieldName =
                                                                    new DocTypeField();
                                                                if (tdtfLookupByDocTypeIdAndFieldName.LoadByGlobalField(
                                                                        docTypeIdForPresentDoc,
                                                                        rc.DocTypeFieldId.Value))
                                                                {
                                                                    substituteDocTypeFieldLookupIndex[docTypeIdForPresentDoc].Add(
                                                                        rc.DocTypeFieldId.Value,
                                                                        tdtfLookupByDocTypeIdAndFieldName.Id.Value);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                substituteDocTypeFieldLookupIndex[docTypeIdForPresentDoc].Add(
                                                                    rc.DocTypeFieldId.Value,
                                                                    rc.DocTypeFieldId.Value);
                                                            }
                                                        }

                                                        // The value is read only when a mapping exists, and
                                                        // an empty or missing value is written as an empty
                                                        // string to keep the column slot.
                                                        if (substituteDocTypeFieldLookupIndex[docTypeIdForPresentDoc].ContainsKey(rc.DocTypeFieldId.Value))
                                                        {
                                                            string fieldData = string.Empty;
                                                            {
                                                                Document d =
                                                                    getPresentRowDocumentLazy(documentIdForLoad);
                                                                if (d != null)
                                                                {
                                                                    fieldData =
                                                                        d.GetFieldData(
                                                                            substituteDocTypeFieldLookupIndex[docTypeIdForPresentDoc][rc.DocTypeFieldId.Value]);
                                                                }
                                                            }
                                                            if (!string.IsNullOrEmpty(fieldData))
                                                            {
                                                                colRecValues.Add(fieldData);
                                                            }
                                                            else
                                                            {
                                                                colRecValues.Add("");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            colRecValues.Add("");
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // For placement reasons only, populate only the packet template
                                                    //  key field value into the column
                                                    if (rptForMissingDocs)
                                                    {
                                                        // In the missing pass, the column whose field is the
                                                        // template's key field gets the key value. The break
                                                        // exits the switch, so the empty value below is not
                                                        // also added. Every other field column gets an empty
                                                        // value.
                                                        if (rc.DocTypeFieldId.HasValue)
                                                        {
                                                            if (rc.DocTypeFieldId.Value == tpkt.KeyDocTypeFieldId.Value)
                                                            {
                                                                colRecValues.Add(strPktKeyFieldVal);
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    colRecValues.Add("");
                                                }
                                                break;
                                            case ReportTemplate.ReportColumnType.SystemField:
                                                // System fields read back the aliases selected in
                                                // the query-building switch. Document-level fields
                                                // are empty in the missing pass because they were
                                                // never selected there.
                                                switch (rc.SystemFieldTypeKeyEnum.Value)
                                                {
                                                    case ReportTemplate.ReportColumnSystemField.Catalog:
                                                        colRecValues.Add(pt.GetColumn(ReportGenerator.colSystemField_CatalogName).ToString());
                                                        break;
                                                    case ReportTemplate.ReportColumnSystemField.CatalogId:
                                                        colRecValues.Add(pt.GetColumn(ReportGenerator.colSystemField_CatalogId).ToString());
                                                        break;
                                                    case ReportTemplate.ReportColumnSystemField.DocType:
                                                        colRecValues.Add(pt.GetColumn(ReportGenerator.colSystemField_DocTypeName).ToString());
                                                        break;
                                                    case ReportTemplate.ReportColumnSystemField.DocTypeId:
                                                        colRecValues.Add(pt.GetColumn(ReportGenerator.colSystemField_DocTypeId).ToString());
                                                        break;
                                                    case ReportTemplate.ReportColumnSystemField.DocumentCreationDate:
                                                        if (rptForMissingDocs)
                                                        {
                                                            colRecValues.Add("");
                                                        }
                                                        else
                                                        {
                                                            // Creation and modified dates are stored as UTC,
                                                            // converted to local time and then formatted with
                                                            // ReportGenerator.FullDateTimeFormat.
                                                            colRecValues.Add(((System.DateTime)pt.GetColumn(ReportGenerator.colSystemField_DocumentCreationDate)).ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
                                                        }
                                                        break;
                                                    case ReportTemplate.ReportColumnSystemField.DocumentCreator:
                                                        if (rptForMissingDocs)
                                                        {
                                                            colRecValues.Add("");
                                                        }
                                                        else
                                                        {
                                                            colRecValues.Add(pt.GetColumn(ReportGenerator.colSystemField_DocumentCreator).ToString());
                                                        }
                                                        break;
                                                    case ReportTemplate.ReportColumnSystemField.DocumentFilename:
                                                        if (rptForMissingDocs)
                                                        {
                                                            colRecValues.Add("");
                                                        }
                                                        else
                                                        {
                                                            colRecValues.Add(pt.GetColumn(ReportGenerator.colSystemField_DocumentFilename).ToString());
                                                        }
                                                        break;
                                                    case ReportTemplate.ReportColumnSystemField.DocumentFolder:
                                                        if (rptForMissingDocs)
                                                        {
                                                            colRecValues.Add("");
                                                        }
                                                        else
                                                        {
                                                            colRecValues.Add(pt.GetColumn(ReportGenerator.colSystemField_DocumentFolder).ToString());
                                                        }
                                                        break;
                                                    case ReportTemplate.ReportColumnSystemField.DocumentId:
                                                        if (rptForMissingDocs)
                                                        {
                                                            colRecValues.Add("");
                                                        }
                                                        else
                                                        {
                                                            colRecValues.Add(pt.GetColumn(ReportGenerator.colSystemField_DocumentId).ToString());
                                                        }
                                                        break;
                                                    case ReportTemplate.ReportColumnSystemField.DocumentModifiedDate:
                                                        if (rptForMissingDocs)
                                                        {
                                                            colRecValues.Add("");
                                                        }
                                                        else
                                                        {
                                                            colRecValues.Add(((System.DateTime)pt.GetColumn(ReportGenerator.colSystemField_DocumentModifiedDate)).ToLocalTime().ToString(ReportGenerator.FullDateTimeFormat));
                                                        }
                                                        break;
                                                    case ReportTemplate.ReportColumnSystemField.DocumentPath:
                                                        if (rptForMissingDocs)
                                                        {
                                                            colRecValues.Add("");
                                                        }
                                                        else
                                                        {
                                                            colRecValues.Add(pt.GetColumn(ReportGenerator.colSystemField_DocumentPath).ToString());
                                                        }
                                                        break;
                                                    case ReportTemplate.ReportColumnSystemField.DocumentVersion:
                                                        if (rptForMissingDocs)
                                                        {
                                                            colRecValues.Add("");
                                                        }
                                                        else
                                                        {
                                                            colRecValues.Add(pt.GetColumn(ReportGenerator.colSystemField_DocumentVersion).ToString());
                                                        }
                                                        break;
                                                    case ReportTemplate.ReportColumnSystemField.PagesCaptured:
                                                        if (rptForMissingDocs)
                                                        {
                                                            colRecValues.Add("");
                                                        }
                                                        else
                                                        {
                                                            colRecValues.Add(pt.GetColumn(ReportGenerator.colSystemField_PagesCaptured).ToString());
                                                        }
                                                        break;
                                                    default:
                                                        colRecValues.Add("");   // maintains proper column count
                                                        break;
                                                }
                                                break;
                                            default:
                                                // An empty report column is still a defined column value in the report
                                                colRecValues.Add("");
                                                break;
                                        }
                                    }   // end of loop of report columns

                                    // Output to report
                                    if (reportTemplate.CreateSegmentHeaders.Value &&
                                        anySegmentChanged)
                                    {
                                        // A segment header is written only when the template
                                        // enables segment headers and a segment value changed on
                                        // this row. The CSV header is repeated after it.
                                        rptWriter.WriteSegmentHeader(
                                            reportTemplate.ReportSegmentCollectionByReportTemplateId,
                                            rptSegmentValues);
                                        // Write headers as well whenever segments change
                                        //  and the application setting is enabled
                                        rptWriter.WriteCSVHeader(headerColumnNames,
                                                                 false);
                                    }

                                    // Writes one record with exactly one value per report column,
                                    // in ItemOrder.
                                    rptWriter.WriteCSVRecord(colRecValues);
                                }

                                // Moves to the next page, and the collection is disposed and
                                // recreated so the next Load starts from an empty collection.
                                pagingQuery.es.PageNumber++;
                                pagedResults.Dispose();
                                pagedResults = new PacketTemplateCollection();
                            }   // end of loop of paged results

                            // Neglect to report missing documents if no docs are present
                            //  with the current doc index. Otherwise, we might
                            //  display missing packets twice (once for missing docs, one for present docs)
                            if (rptForPresentDocs && !rptRecordsBegan)
                            {
                                // If report filters removed every present document for this key
                                // value, the present pass wrote nothing. Breaking here also skips
                                // the missing pass, so no missing-only block is printed for that
                                // key value.
                                break;
                            }
                        }   // end of present/missing doc rpt type loop
                    }   // end of loop of each key field value
                }   // end of loop of each packet template

                // Finishes the writer after all templates are processed; an exception raised
                // before this point goes to the catch block instead.
                rptWriter.CloseAndFinish();
            }
            catch (Exception exc)
            {
                // The localized message embeds the report name and the original exception message.
                // The rethrown Exception carries only that text.
                string errMsg = string.Format(
                    LocalizedResources.SR_ReportGenerator_Error_CannotCreateReport,
                    reportTemplate.Name,
                    exc.Message);
                LogHelper.Log(errMsg,
                              System.Diagnostics.TraceEventType.Error,
                              "Workflow");
                throw new Exception(errMsg);
            }
        }

        /// <summary>
        /// Adds the report's doc type field filters to query. Each field's match conditions are
        /// joined by OR inside their own parentheses, and the field groups are joined by AND inside
        /// an outer pair. For example, field F1 with matches m1 and m2 plus field F2 with m3 gives
        /// AND ((m1 OR m2) AND (m3)). The query is passed by ref because the ReportGenerator
        /// helpers return the query to keep using.
        /// </summary>
        private static void GenerateReport_Filter_And_IndexFields<TQuery>(ReportTemplate reportTemplate, ref TQuery query,
            Func<DocumentQuery> queryDocumentGetter,
            Func<DocTypeQuery> queryDocTypeGetter,
            out Dictionary<Guid, DocumentFieldQuery> documentFieldQueries)
            where TQuery : EntitySpaces.Interfaces.esDynamicQuery
        {
            // Collects the field query created for each filter field, keyed by field id. Its count
            // also numbers the next field added.
            documentFieldQueries = new Dictionary<Guid, DocumentFieldQuery>();

            // isFirstFilter controls the single outer group, and inWhereClause tracks whether the
            // current field's inner group is open.
            bool isFirstFilter = true;
            bool inWhereClause = false;
            foreach (ReportFilterDocTypeField rptfdt in reportTemplate.ReportFilterDocTypeFieldCollectionByReportTemplateId)
            {
                DocTypeField tdtf = new DocTypeField();
                // A filter whose field id no longer loads is skipped entirely and opens no group.
                if (tdtf.LoadByPrimaryKey(rptfdt.DocTypeFieldId.Value))
                {
                    // The outer group opens only when the first loadable filter field is found, so
                    // a report with no usable filters adds no parentheses.
                    if (isFirstFilter)
                    {
                        isFirstFilter = false;
                        query.es.DefaultConjunction = esConjunction.AND;
                        query.Where(new EntitySpaces.Interfaces.esWhereItem(
                            esParenthesis.Open));
                    }
                    // Opens the group for this field with AND, then switches the default
                    // conjunction to OR so its match conditions join each other by OR.
                    if (!inWhereClause)
                    {
                        query.es.DefaultConjunction = esConjunction.AND;
                        query.Where(new EntitySpaces.Interfaces.esWhereItem(
                            esParenthesis.Open));
                        query.es.DefaultConjunction = esConjunction.OR;
                        inWhereClause = true;
                        queryDocumentGetter();
                    }

                    DocumentFieldQuery currentDocFieldQuery = new DocumentFieldQuery();
                    // Joins a document field query for this field, numbered by its 1-based
                    // position among fields already added. The returned query replaces the current
                    // one.
                    query = ReportGenerator.AddDocTypeFieldToQuery(documentFieldQueries.Count + 1,
                            rptfdt.DocTypeFieldId.Value,
                            tdtf.DocTypeId,
                            query,
                            queryDocumentGetter().Id, queryDocTypeGetter().Id,
                            ref currentDocFieldQuery, true) as TQuery;
                    foreach (ReportFilterDocTypeFieldMatch rptfdtm in rptfdt.ReportFilterDocTypeFieldMatchCollectionByReportFilterDocTypeFieldId)
                    {
                        // Text, numeric and date fields each compare against different columns of
                        // the joined field; other data types add no match conditions.
                        switch (tdtf.DataTypeEnum)
                        {
                            case Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType.Text:
                                query = ReportGenerator.AddTextMatchToQuery(
                                    rptfdtm.MatchType, rptfdtm.MatchValue,
                                    rptfdtm.MatchValue2, query,
                                    currentDocFieldQuery.IndexFieldText,
                                    currentDocFieldQuery.MemoFieldText) as TQuery;
                                break;
                            case Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType.Numeric:
                                query = ReportGenerator.AddNumericMatchToQuery(
                                    rptfdtm.MatchType, rptfdtm.MatchValue,
                                    rptfdtm.MatchValue2, query,
                                    currentDocFieldQuery.IndexFieldText) as TQuery;
                                break;
                            case Dravobex.ContentCentral.BusinessObjects.DocTypeFieldDataType.Date:
                                query = ReportGenerator.AddDateMatchToQuery(
                                    rptfdtm.MatchType, rptfdtm.MatchValue,
                                    rptfdtm.MatchValue2, query,
                                    currentDocFieldQuery.IndexFieldDate) as TQuery;
                                break;
                        }
                    }

                    // Records the field query under its field id. A field id used by two filters
                    // would make this Add throw.
                    documentFieldQueries.Add(rptfdt.DocTypeFieldId.Value, currentDocFieldQuery);
                }

                // Closes the field's group only if one was opened, then resets the flag so the
                // next field opens a new group.
                if (inWhereClause)
                {
                    query.Where(new EntitySpaces.Interfaces.esWhereItem(
                        esParenthesis.Close));
                }
                inWhereClause = false;
            }
            // Closes the outer group if any field opened it.
            if (!isFirstFilter)
            {
                query.Where(new EntitySpaces.Interfaces.esWhereItem(
                    esParenthesis.Close));
            }
        }

        /// <summary>
        /// Adds the report's system field filters to query. Only the DateCreated key is handled,
        /// comparing the document's CreatedUtc. Unlike the index field filters, the inner group
        /// opens once and stays open across filters, so all date matches join by OR in one group.
        /// For example, two DateCreated filters with one match each give AND ((m1 OR m2)).
        /// </summary>
        private static void GenerateReport_Filter_And_SystemField<TQuery>(ReportTemplate reportTemplate, ref TQuery query,
            Func<DocumentQuery> queryDocumentGetter)
            where TQuery : EntitySpaces.Interfaces.esDynamicQuery
        {
            bool isFirstFilter = true;
            bool inWhereClause = false;
            foreach (ReportFilterSystemField rptSysFld in reportTemplate.ReportFilterSystemFieldCollectionByReportTemplateId)
            {
                // The outer group opens with AND on the first system filter, whatever its key.
                if (isFirstFilter)
                {
                    isFirstFilter = false;
                    query.es.DefaultConjunction = esConjunction.AND;
                    query.Where(new EntitySpaces.Interfaces.esWhereItem(
                        esParenthesis.Open));
                }
                // Opened only once, because inWhereClause is not reset inside the loop; each match
                // after it joins by OR.
                if (!inWhereClause)
                {
                    query.es.DefaultConjunction = esConjunction.AND;
                    query.Where(new EntitySpaces.Interfaces.esWhereItem(
                        esParenthesis.Open));
                    query.es.DefaultConjunction = esConjunction.OR;
                    inWhereClause = true;
                }
                // Only DateCreated adds conditions here, and each match entry becomes one date
                // comparison on CreatedUtc.
                switch (rptSysFld.SystemFieldKeyEnum)
                {
                    case ReportTemplate.ReportFilterSystemFieldKeyType.DateCreated:
                        foreach (ReportFilterSystemFieldMatch rptSysFldMatch in
                                 rptSysFld.ReportFilterSystemFieldMatchCollectionByReportFilterSystemFieldId)
                        {
                            query = ReportGenerator.AddDateMatchToQuery(
                                rptSysFldMatch.MatchType, rptSysFldMatch.MatchValue,
                                rptSysFldMatch.MatchValue2, query,
                                queryDocumentGetter().CreatedUtc) as TQuery;
                        }
                        break;
                }
            }
            // The inner group and then the outer group are closed if they were opened.
            if (inWhereClause)
            {
                query.Where(new EntitySpaces.Interfaces.esWhereItem(
                    esParenthesis.Close));
            }
            inWhereClause = false;
            if (!isFirstFilter)
            {
                query.Where(new EntitySpaces.Interfaces.esWhereItem(
                    esParenthesis.Close));
            }
        }

        /// <summary>
        /// Turns a value into a select expression for the query builder. The text is wrapped in
        /// angle brackets so the builder treats it as raw SQL, and it is optionally quoted and
        /// followed by an alias. For example, quoteValue false with "5" and alias "n" gives "&lt;5
        /// n&gt;". When quoting, the value is escaped by
        /// SQLHelper.DataViewExpression.EscapeStringValue and wrapped in single quotes, and null is
        /// treated as an empty string.
        /// </summary>
        private static string GetLiteralColumnValueForES(string columnValue,
                                                         bool quoteValue,
                                                         string alias = null)
        {
            if (quoteValue)
            {
                columnValue = "'" + SQLHelper.DataViewExpression.EscapeStringValue(columnValue ?? "") + "'";
            }

            if (!string.IsNullOrEmpty(alias))
            {
                columnValue = columnValue + " " + alias;
            }

            // The returned string goes straight into query.Select as a column.
            return "<" + columnValue + ">";
        }

        /// <summary>
        /// Runs one T-SQL statement for a template and returns, for each key field value that lacks
        /// at least one required document, every required doc type with its document id, or null
        /// where none exists. For example, with required doc types A and B, key "K1" having both
        /// and "K2" having only A, the result holds only "K2" with A and its document and B with
        /// null.
        /// </summary>
        private DocumentIndexForPacket GetDocumentIndexForPacketsWithMissingDocuments(PacketTemplate packetTemplate)
        {
            Guid packetTemplateId = packetTemplate.Id.Value;
            var outputList = new DocumentIndexForPacket();

            // Opens its own SqlConnection with the default EntitySpaces connection string rather
            // than going through the collection, and disposes it when the using block ends.
            using (SqlConnection cn = new SqlConnection(esConfigSettings.DefaultConnection.ConnectionString))
            {
                PacketTemplate tPacketTemplate = new PacketTemplate();
                PacketTemplateDocType tPacketTemplateDocType = new PacketTemplateDocType();
                Document tDoc = new Document();
                DocTypeField tDocTypeField = new DocTypeField();
                DocumentField tDocumentField = new DocumentField();
                cn.Open();
                SqlCommand cmd = cn.CreateCommand();
                var sql = new System.Text.StringBuilder();

                // The first CTE pairs each document of each doc type in the template with its key
                // field value. It goes from the template's global key field to each doc type's key
                // field, linked by GlobalDocTypeFieldId, and then to the document's value for that
                // field.
                sql.AppendFormat($@"
WITH KeyDocumentFieldCTE AS (
    -- A query with the core join criteria, filtering only on packet id
    SELECT [{tPacketTemplate.es.Source}].[{PacketTemplateMetadata.ColumnNames.Id}] [PacketTemplateId],
");
                // Multi-line key fields keep their value in memo text and single-line ones in
                // index text, the same choice GenerateReport makes.
                if (packetTemplate.UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.Value)
                {
                    sql.AppendFormat($@"           [KeyDocumentField].[{DocumentFieldMetadata.ColumnNames.MemoFieldText}] [KeyFieldValue],
");
                }
                else
                {
                    sql.AppendFormat($@"           [KeyDocumentField].[{DocumentFieldMetadata.ColumnNames.IndexFieldText}] [KeyFieldValue],
");
                }
                // The second CTE cross joins every required doc type with every distinct key value
                // and left joins the real documents, so absent ones show a null DocumentId. The
                // final select keeps only key values with at least one null. Ordering by
                // DocumentId DESC puts the null rows after the present ones for each key value,
                // since T-SQL sorts nulls lowest.
                sql.AppendFormat($@"           [{tDoc.es.Source}].[{DocumentMetadata.ColumnNames.Id}] [DocumentId],
           [{tDoc.es.Source}].[{DocumentMetadata.ColumnNames.DocTypeId}]
      FROM [{tPacketTemplate.es.Source}]
           INNER JOIN [{tPacketTemplateDocType.es.Source}] ON [{tPacketTemplate.es.Source}].[{PacketTemplateMetadata.ColumnNames.Id}] = [{tPacketTemplateDocType.es.Source}].[{PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId}]
           INNER JOIN [{tDoc.es.Source}] ON [{tPacketTemplateDocType.es.Source}].[{PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId}] = [{tDoc.es.Source}].[{DocumentMetadata.ColumnNames.DocTypeId}]
           INNER JOIN [{tDocTypeField.es.Source}] AS [GlobalKeyDocTypeField] ON [{tPacketTemplate.es.Source}].[{PacketTemplateMetadata.ColumnNames.KeyDocTypeFieldId}] = [GlobalKeyDocTypeField].[Id]
           INNER JOIN [{tDocTypeField.es.Source}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[Id] = [KeyDocTypeField].[GlobalDocTypeFieldId]
           INNER JOIN [{tDocumentField.es.Source}] AS [KeyDocumentField] ON [KeyDocTypeField].[Id] = [KeyDocumentField].[DocTypeFieldId] AND [{tDoc.es.Source}].[{DocumentMetadata.ColumnNames.Id}] = [KeyDocumentField].[DocumentId]
     WHERE [{tPacketTemplate.es.Source}].[{PacketTemplateMetadata.ColumnNames.Id}] = @packetTemplateId
),
AllPacketDocumentsIncludingMissingCTE AS (
    -- For each packet template, get all documents (existing or missing) for each key field value
    SELECT [ExistingKeyFieldValuesByDocument].[KeyFieldValue], [{tPacketTemplateDocType.es.Source}].[{PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId}], [ExistDocument].[DocumentId] [DocumentId]
      FROM [{tPacketTemplateDocType.es.Source}]
           -- Cartesian join with existing documents
           CROSS JOIN
               (
                SELECT DISTINCT [KeyFieldValue]
                  FROM KeyDocumentFieldCTE
               ) [ExistingKeyFieldValuesByDocument]
           ---- Find existing documents with the key field
           LEFT OUTER JOIN [KeyDocumentFieldCTE] [ExistDocument]
               ON     [{tPacketTemplateDocType.es.Source}].[{PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId}] = [ExistDocument].[DocTypeId]
                  AND [ExistingKeyFieldValuesByDocument].[KeyFieldValue] = [ExistDocument].[KeyFieldValue]
     WHERE [PacketTemplateDocType].[PacketTemplateId] = @packetTemplateId
       AND [PacketTemplateDocType].[RequiredForCompletion] = 1
)
  -- Select only those packets with documents missing
  SELECT *
    FROM AllPacketDocumentsIncludingMissingCTE CteMain
   WHERE (SELECT COUNT(0)
            FROM AllPacketDocumentsIncludingMissingCTE CteSub
           WHERE CteMain.KeyFieldValue = CteSub.KeyFieldValue
             AND CteSub.DocumentId IS NULL) > 0
ORDER BY [KeyFieldValue], [DocumentId] DESC -- NULLS LAST
");

                cmd.CommandText = sql.ToString();
                // The template id is passed as a typed uniqueidentifier parameter rather than
                // written into the SQL text.
                cmd.Parameters.Add("@packetTemplateId", System.Data.SqlDbType.UniqueIdentifier).Value = packetTemplateId;

                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    // Rows arrive sorted by key value, so a new list starts whenever the key value
                    // changes. All rows for one key land in the same list.
                    List<DocumentIndexForPacket.DocumentStatus> docsForThisPacket = null;
                    string lastKeyFieldValue = null;

                    while (dr.Read())
                    {
                        // Get the document information
                        string keyFieldValue = (string)dr[0];
                        Guid docTypeId = (Guid)dr[1];
                        // The columns are read by position, in the order the final SELECT *
                        // returns them: key value, doc type id, then document id, where DBNull
                        // becomes null.
                        Guid? documentId = dr[2] == DBNull.Value ? null : (Guid?)dr[2];

                        // For example, rows K2/A/d, K2/B/null and K3/A/null yield two entries: K2
                        // with two statuses and K3 with one.
                        if (keyFieldValue != lastKeyFieldValue)
                        {
                            docsForThisPacket = new List<DocumentIndexForPacket.DocumentStatus>();
                            outputList[keyFieldValue] = docsForThisPacket;
                            lastKeyFieldValue = keyFieldValue;
                        }

                        docsForThisPacket.Add(new DocumentIndexForPacket.DocumentStatus()
                        {
                            DocTypeId = docTypeId,
                            DocumentId = documentId
                        });
                    }

                    dr.Close();
                }

                cn.Close();
            }

            return outputList;
        }

        /// <summary>
        /// A map from key field value to the statuses of each required doc type for that value. It
        /// is filled by GetDocumentIndexForPacketsWithMissingDocuments and read by GenerateReport.
        /// </summary>
        private class DocumentIndexForPacket
        {
            /// <summary>
            /// Getting a key that is not present throws KeyNotFoundException, and setting replaces
            /// any existing list for that key.
            /// </summary>
            public List<DocumentStatus> this[string key]
            {
                get
                {
                    return _keyValueIndex[key];
                }
                set
                {
                    _keyValueIndex[key] = value;
                }
            }

            /// <summary>
            /// The number of distinct key field values, which GenerateReport checks against zero to
            /// skip a template.
            /// </summary>
            public int Count
            {
                get
                {
                    return _keyValueIndex.Count;
                }
            }

            /// <summary>
            /// Returns a copy of the keys as the dictionary enumerates them; the reader inserted
            /// them in the key order the SQL returned.
            /// </summary>
            public string[] GetOrderedKeyFieldValues()
            {
                return _keyValueIndex.Keys.ToArray();
            }

            /// <summary>
            /// One required doc type for a key value, where a null DocumentId marks that doc type
            /// as missing.
            /// </summary>
            public class DocumentStatus
            {
                public Guid DocTypeId;
                public Guid? DocumentId;
            }

            private Dictionary<string, List<DocumentStatus>> _keyValueIndex = new Dictionary<string, List<DocumentStatus>>();
        }

        /// <summary>
        /// Gives the base collection the template metadata, which supplies the table source and
        /// column mapping used by the es.Source lookups above.
        /// </summary>
        protected override IMetadata Meta
        {
            get
            {
                return PacketTemplateMetadata.Meta();
            }
        }

        #region Query Logic

        /// <summary>
        /// The base class uses this to get its dynamic query. It shares the lazily created field
        /// with the Query property, so both return the same instance.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new PacketTemplateQuery();
                this.InitQuery(query);
            }

            return this.query;
        }

        #endregion

        /// <summary>
        /// Wraps each loaded DataRow in a PacketTemplate entity when the base collection fills
        /// itself.
        /// </summary>
        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            return new PacketTemplate(row);
        }

        /// <summary>
        /// Used by the base class when it needs an entity not tied to a row, for example through
        /// AddNew.
        /// </summary>
        protected override esEntity CreateEntity()
        {
            return new PacketTemplate();
        }

        #region DynamicQuery logic

        /// <summary>
        /// Hidden from designers. On first access it creates and initializes a query bound to this
        /// collection, and later accesses return that same instance with the conditions already
        /// added.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public PacketTemplateQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new PacketTemplateQuery();
                    this.InitQuery(query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// Drops the shared query, so the next Query access starts with no conditions.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the shared query with the given one, initializes it against this collection and
        /// loads it. Later Query calls return this query.
        /// </summary>
        public bool Load(PacketTemplateQuery query)
        {
            this.query = query;
            this.InitQuery(this.query);
            return this.Query.Load();
        }

        #endregion

        /// <summary>
        /// Create a new <see cref="PacketTemplate"/> object and add
        /// it to the <see cref="PacketTemplateCollection"/>
        /// </summary>
        /// <returns>A <see cref="PacketTemplate"/></returns>
        public new PacketTemplate AddNew()
        {
            // Adds a new entity through the base collection and returns it typed as
            // PacketTemplate.
            PacketTemplate e = base.AddNewEntity() as PacketTemplate;

            return e;
        }

        /// <summary>
        /// Gets an instance of <see cref="PacketTemplate"/>
        /// by checking for it first within the collection, and if not
        /// already in the collection, then querying the database
        /// </summary>
        /// <param name="id">The pkey to lookup for the object with</param>
        /// <returns>A <see cref="PacketTemplate"/></returns>
        public PacketTemplate FindByPrimaryKey(System.Guid id)
        {
            // The base lookup checks the loaded rows before querying the database, as the summary
            // says, and the result is cast to PacketTemplate.
            return base.FindByPrimaryKey(id) as PacketTemplate;
        }

        /// <summary>
        /// Copies the current entities into a new List, so later changes to the collection do not
        /// show in the list.
        /// </summary>
        public static implicit operator List<PacketTemplate>(PacketTemplateCollection coll)
        {
            List<PacketTemplate> list = new List<PacketTemplate>();

            foreach (PacketTemplate emp in coll)
            {
                list.Add(emp);
            }

            return list;
        }

        /// <summary>
        /// Adapts the base non-generic enumerator to the generic interface by casting each item to
        /// PacketTemplate as it is yielded.
        /// </summary>
        IEnumerator<PacketTemplate> IEnumerable<PacketTemplate>.GetEnumerator()
        {
            foreach (PacketTemplate entity in ((System.Collections.IEnumerable)this))
            {
                yield return entity;
            }
        }
    }
}
