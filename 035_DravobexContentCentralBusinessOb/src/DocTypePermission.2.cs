/*
 * Loads, checks and saves document-type permission rows through EntitySpaces, either with a lazily
 * built dynamic query or with hand-built parameterized SQL. Save first gathers candidate user and
 * group ids from every row the collection holds, including deleted ones, and rejects the whole
 * save if the integration manager reports any of them. The static membership checks build a UNION
 * of user, group and creator branches and wrap it in an IF COUNT > 0 SELECT 1 ELSE SELECT 0 batch,
 * so ExecuteScalar yields a 0 or 1 that becomes a bool. Guest users are sent to separate queries
 * over shared work-queue documents instead. The Query property, GetDynamicQuery and Load(query)
 * all read or replace one query field, and QueryReset clears it.
 */
#pragma warning disable 1591

namespace Dravobex.ContentCentral.BusinessObjects
{	
	[System.Serializable]
    [System.Xml.Serialization.XmlType("DocTypePermissionCollection")]
	public class DocTypePermissionCollection : esDocTypePermissionCollection, System.Collections.Generic.IEnumerable<DocTypePermission>
	{
		/// <summary>
		/// Holds the dynamic query shared by Query, GetDynamicQuery, Load(query) and the LoadBy
		/// methods that build on Query. It stays null until first use and goes back to null after
		/// QueryReset, so the next access builds and initializes a fresh query.
		/// </summary>
		private DocTypePermissionQuery query;

		public override void Save()
		{
			var candidateSubstituters = new System.Collections.Generic.HashSet<System.Guid>();
			var candidateGroups = new System.Collections.Generic.HashSet<System.Guid>();
			// Saves the caller's filter so the finally block can restore it, even when collecting
			// candidates throws.
			System.Data.DataViewRowState previousRowStateFilter = RowStateFilter;
			try
			{
				// Widening the filter makes the loop also see deleted rows and the current values
				// of modified rows. Removing a permission is then checked as well as adding or
				// editing one.
				RowStateFilter = System.Data.DataViewRowState.Unchanged
					| System.Data.DataViewRowState.Added
					| System.Data.DataViewRowState.Deleted
					| System.Data.DataViewRowState.ModifiedCurrent;

				foreach (DocTypePermission docTypePermission in this)
				{
					// Each entity adds its own candidate ids to the two shared sets. The HashSets
					// drop ids that repeat across rows, so each id is looked up once.
					docTypePermission.CollectServiceIdentityRelationshipCandidates(
						candidateSubstituters, candidateGroups);
				}
			}
			finally
			{
				RowStateFilter = previousRowStateFilter;
			}

			var manager =
				new Integration.CapturePoint.IntegrationClientManager();
			// The group lookup runs only when the user lookup returns nothing. A non-empty result
			// from either lookup throws before base.Save, so no row of the collection is written.
			// Both counts must be zero for the save to go ahead.
			if (manager.GetBackingServiceUserIds(candidateSubstituters).Count > 0
				|| manager.GetGroupsContainingBackingServiceUsers(candidateGroups).Count > 0)
			{
				throw new System.InvalidOperationException(
					"This account belongs to an API connection and cannot be edited. Manage or " +
					"revoke the connection from Administration > API Connections.");
			}

			base.Save();
		}

        public bool LoadByDocType(System.Guid DocTypeId)
        {
            // Adds to the shared Query field rather than a new query. A collection that was
            // queried before may need QueryReset first.
            Query.Where(Query.DocTypeId == DocTypeId);
            return Query.Load();
        }

        public bool LoadByDocTypeAndType(System.Guid DocTypeId,
            GuidType guidType)
        {
            // The Type column stores the enum member's name. For example, GuidType.Group is
            // matched against the text "Group".
            DocTypePermissionQuery query = this.Query;

            query.Where(
                query.And(
                    query.DocTypeId == DocTypeId,
                    query.Type == guidType.ToString()
                )
            );

            // The joins are used only for ordering by group name or user DomainUserName. As inner
            // joins, they also drop permissions whose GroupId or UserId has no matching row. Any
            // other GuidType value gets neither a join nor an ordering.
            switch (guidType)
            {
                case GuidType.Group:
                    GroupQuery groupQuery = new GroupQuery("g");
                    query.InnerJoin(groupQuery).On(
                        new object[] { groupQuery.Id == query.GroupId } );
                    query.OrderBy(groupQuery.Name.Ascending);
                    break;
                case GuidType.User:
                    UserQuery userQuery = new UserQuery("u");
                    query.InnerJoin(userQuery).On(
                        new object[] { userQuery.Id == query.UserId } );
                    query.OrderBy(userQuery.DomainUserName.Ascending);
                    break;
            }

            return this.Query.Load();
        }

        public static DocTypePermissionCollection LoadCreatorSearchByDocTypeIds(
            System.Collections.Generic.IEnumerable<System.Guid> docTypeIds)
        {
            // Passes no timeout and no cancellation, so the result comes from the plain
            // collection.Load path.
            return LoadCreatorSearchByDocTypeIds(docTypeIds, null,
                System.Threading.CancellationToken.None);
        }

        public static DocTypePermissionCollection LoadCreatorSearchByDocTypeIds(
            System.Collections.Generic.IEnumerable<System.Guid> docTypeIds,
            int? timeoutSeconds,
            System.Threading.CancellationToken cancellationToken)
        {
            // Cancellation is checked here before the SQL is built. It is checked again only
            // inside BoundedSqlQuery when a timeout is given.
            cancellationToken.ThrowIfCancellationRequested();
            // A null input becomes an empty sequence, Guid.Empty is removed, and duplicates are
            // dropped. For example, {A, Empty, A, B} becomes [A, B].
            var safeIds = System.Linq.Enumerable.ToList(
                System.Linq.Enumerable.Distinct(
                    System.Linq.Enumerable.Where(
                        docTypeIds ?? System.Linq.Enumerable.Empty<System.Guid>(),
                        id => id != System.Guid.Empty)));
            var collection = new DocTypePermissionCollection();
            // With no usable ids, an empty collection is returned without touching the database.
            // This also avoids producing an "IN ()" clause.
            if (safeIds.Count == 0)
            {
                return collection;
            }

            var docTypePermission = new DocTypePermission();

            var sql = new System.Text.StringBuilder();
            // Keeps only rows whose Type equals @type (set below to the Creator name), whose
            // AllowDocSearch is 1, and whose DocTypeId is in the parameter list appended next.
            sql.AppendFormat("SELECT [{0}].* FROM [{0}] " +
                "WHERE [{1}] = @type AND [{2}] = 1 AND [{3}] IN (",
                docTypePermission.es.Source,
                DocTypePermissionMetadata.ColumnNames.Type,
                DocTypePermissionMetadata.ColumnNames.AllowDocSearch,
                DocTypePermissionMetadata.ColumnNames.DocTypeId);

            var parameters = new EntitySpaces.Interfaces.esParameters();
            parameters.Add("type", GuidType.Creator.ToString());
            // Adds one named parameter per id, with commas only between them. For [A, B], the SQL
            // ends "IN (@docType0,@docType1)" and both values are added under those names.
            for (int i = 0; i < safeIds.Count; i++)
            {
                if (i > 0)
                {
                    sql.Append(",");
                }
                string parameterName = "docType" + i.ToString();
                sql.Append("@").Append(parameterName);
                parameters.Add(parameterName, safeIds[i]);
            }

            sql.Append(")");

            // With a timeout, BoundedSqlQuery.Load runs the SQL with that limit and the token, and
            // OnQueryLoaded fills this collection from its result. Without one, the standard SQL
            // load runs, and the token is not consulted again.
            if (timeoutSeconds.HasValue)
            {
                collection.OnQueryLoaded(BoundedSqlQuery.Load(
                    sql.ToString(), parameters, timeoutSeconds.Value, cancellationToken));
            }
            else
            {
                collection.Load(EntitySpaces.Interfaces.esQueryType.SQL,
                    sql.ToString(), parameters);
            }
            return collection;
        }

        /// <summary>
        /// Loads the doc type's permissions granted to groups that userId belongs to, ordered by
        /// group name.
        /// </summary>
        public bool LoadGroupByDocTypeByGroupMembership(
            System.Guid docTypeId,
            System.Guid userId)
        {
            Group group = new Group();
            GroupMembership groupMembership = new GroupMembership();

            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            sql.AppendFormat("SELECT [{0}].* FROM [{0}]",
                es.Source);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                group.es.Source,
                es.Source,
                DocTypePermissionMetadata.ColumnNames.GroupId,
                GroupMetadata.ColumnNames.Id);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                groupMembership.es.Source,
                group.es.Source,
                GroupMetadata.ColumnNames.Id,
                GroupMembershipMetadata.ColumnNames.GroupId);
            // This condition sits in the ON clause of the inner join. Only memberships of userId
            // survive, so only groups containing that user remain.
            sql.AppendFormat("  AND [{0}].[{1}] = @userId",
                groupMembership.es.Source,
                GroupMembershipMetadata.ColumnNames.UserId,
                GroupMembershipMetadata.ColumnNames.GroupId);
            // Filtering on doc type happens after the joins. A user in several matching groups
            // still gets one row per matching group permission.
            sql.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId",
                es.Source,
                DocTypePermissionMetadata.ColumnNames.DocTypeId);
            sql.AppendFormat("  ORDER BY [{0}].[{1}]",
                group.es.Source,
                GroupMetadata.ColumnNames.Name);

            EntitySpaces.Interfaces.esParameters parameters =
                new EntitySpaces.Interfaces.esParameters();
            parameters.Add("docTypeId", docTypeId);
            parameters.Add("userId", userId);

            return this.Load(EntitySpaces.Interfaces.esQueryType.SQL,
                sql.ToString(), parameters);
        }

        /// <summary>
        /// Loads the doc type's user permissions for every user who shares at least one group with
        /// userId, ordered by DomainUserName.
        /// </summary>
        public bool LoadUserByDocTypeByGroupMembership(
            System.Guid docTypeId, System.Guid userId)
        {
            User user = new User();
            Group group = new Group();
            GroupMembership groupMembership = new GroupMembership();

            System.Text.StringBuilder sql = new System.Text.StringBuilder();

            // The inner query is wrapped in a derived table aliased with the permission table's
            // name. The outer SELECT of that alias then returns the permission columns plus Name,
            // and ORDER BY [Name] can refer to the computed column.
            sql.AppendFormat("SELECT [{0}].* FROM (",
                es.Source);

            // DISTINCT collapses the duplicates that appear when a user shares several groups with
            // userId, or is reached through more than one membership path.
            sql.AppendFormat("SELECT DISTINCT [{0}].*, [{1}].[{2}] AS [Name] FROM [{0}]",
                es.Source,
                user.es.Source,
                UserMetadata.ColumnNames.DomainUserName);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                user.es.Source,
                es.Source,
                DocTypePermissionMetadata.ColumnNames.UserId,
                UserMetadata.ColumnNames.Id);
            // These joins go from the permitted user to their memberships and then to each of
            // their groups.
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                groupMembership.es.Source,
                user.es.Source,
                UserMetadata.ColumnNames.Id,
                GroupMembershipMetadata.ColumnNames.UserId);
            sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                group.es.Source,
                groupMembership.es.Source,
                GroupMembershipMetadata.ColumnNames.GroupId,
                GroupMetadata.ColumnNames.Id);
            // A second, aliased copy of GroupMembership is joined on the same group and limited to
            // userId. A group row survives only if the current user is also a member.
            sql.AppendFormat(" INNER JOIN [{0}] AS [CurrentUserGroupMembership] " +
                "ON [{1}].[{2}] = [CurrentUserGroupMembership].[{3}]",
                groupMembership.es.Source,
                group.es.Source,
                GroupMetadata.ColumnNames.Id,
                GroupMembershipMetadata.ColumnNames.GroupId);
            sql.AppendFormat("  AND [CurrentUserGroupMembership].[{0}] = @userId",
                GroupMembershipMetadata.ColumnNames.UserId);
            sql.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId",
                es.Source,
                DocTypePermissionMetadata.ColumnNames.DocTypeId);

            sql.AppendFormat(" ) AS [{0}]",
                es.Source);

            sql.Append(" ORDER BY [Name]");

            EntitySpaces.Interfaces.esParameters parameters =
                    new EntitySpaces.Interfaces.esParameters();
            parameters.Add("docTypeId", docTypeId);
            parameters.Add("userId", userId);

            return this.Load(EntitySpaces.Interfaces.esQueryType.SQL,
                sql.ToString(), parameters);
        }

        public bool LoadByDocTypeAndGuid(System.Guid docTypeId,
            System.Guid guid, GuidType guidType)
        {
            // Passes null, so substitute ids are looked up for the User case.
            return LoadByDocTypeAndGuid(docTypeId, guid, guidType, null);
        }

        public bool LoadByDocTypeAndGuid(System.Guid docTypeId,
            System.Guid guid, GuidType guidType,
            System.Guid[] precomputedSubstituteIds)
        {
            DocType docType = new DocType();
            DocTypePermission docTypePermission = new DocTypePermission();
            GroupMembership groupMembership = new GroupMembership();

            string sql = "";
            var parameters = new EntitySpaces.Interfaces.esParameters();

            // Builds a different query per type. Group matches only a direct GroupId grant. User
            // also matches grants to groups that any substituted user belongs to.
            switch (guidType)
            {
                case GuidType.Group:
                    sql = string.Format(
                        "SELECT * FROM [{0}] WHERE "
                        + "([{1}].[{2}] = @id AND [{3}].[{4}] = @docTypeId)",
                        docTypePermission.es.Source,
                        docTypePermission.es.Source,
                        docTypePermission.Query.GroupId,
                        docTypePermission.es.Source,
                        docTypePermission.Query.DocTypeId);

                    parameters.Add("id", guid);
                    parameters.Add("docTypeId", docTypeId);

                    break;

                case GuidType.User:
                    // A caller that already has the substitute ids can pass them here to skip the
                    // lookup. Otherwise they come from UserSubstitute for the given guid.
                    System.Guid[] substituteIds = precomputedSubstituteIds
                        ?? UserSubstitute.GetUserIdsForWhichUserIsSubstitute(guid);

                    // The placeholder text and the values added below are both produced from the
                    // same array with the same "id" prefix. The two must stay in step so every
                    // placeholder has a value.
                    string idIn = Common.GetInClauseParams(substituteIds, "id");

                    // The LEFT OUTER JOIN keeps permissions that have no group. A row then matches
                    // when it is granted directly to one of the ids or to a group one of them
                    // belongs to, limited to docTypeId.
                    sql = string.Format(
                        "SELECT [{0}].* FROM [{1}] "
                        + "LEFT OUTER JOIN [{2}] ON [{3}].[{4}] = [{5}].[{6}] "
                        + "WHERE (([{7}].[{8}] IN ({13}) OR [{9}].[{10}] IN ({13})) "
                        + "AND [{11}].[{12}] = @docTypeId)",
                        docTypePermission.es.Source,
                        docTypePermission.es.Source,
                        groupMembership.es.Source,
                        docTypePermission.es.Source,
                        docTypePermission.Query.GroupId,
                        groupMembership.es.Source,
                        groupMembership.Query.GroupId,
                        docTypePermission.es.Source,
                        docTypePermission.Query.UserId,
                        groupMembership.es.Source,
                        groupMembership.Query.UserId,
                        docTypePermission.es.Source,
                        docTypePermission.Query.DocTypeId,
                        idIn);

                    Common.AddInClauseParamValues(parameters, substituteIds, "id");

                    parameters.Add("docTypeId", docTypeId);

                    break;

                default:
                    // Any type other than Group or User, including Creator, is rejected.
                    throw new System.ArgumentException("GuidType is unknown.", "guidType");
            }

            return this.Load(EntitySpaces.Interfaces.esQueryType.SQL, sql, parameters);
        }

        #region AddAllPermissionsToAdminGroup

        /// <summary>
        /// Add permissions for Admin group to a DocType.
        /// </summary>
        /// <param name="docTypeId"></param>
        public static void AddAllPermissionsToAdminGroup(System.Guid docTypeId)
        {
            // adminGroup.Id.Value throws if this lookup leaves Id without a value, so the method
            // fails before any permission is touched.
            Group adminGroup = new Group();
            adminGroup.LoadCustom("Administrators");

            DocTypePermission docTypePermission = new DocTypePermission();

            // An existing permission for this group and doc type is reused and updated. Only when
            // none loads is a new row added.
            if (!docTypePermission.LoadByDocTypeAndGuid(
                docTypeId, adminGroup.Id.Value, GuidType.Group))
            {
                docTypePermission.AddNew();
            }

            // The flags are positional and must match SetPermissionsAtomic's parameter order. Two
            // positions here are false, and every other position is true.
            docTypePermission.SetPermissionsAtomic(docTypeId,
                adminGroup.Id, null,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                true,
                false,
                true,
                true,
                true,
                true,
                false,
                true,
                true
            );

            // Writes the new or updated permission row to the database.
            docTypePermission.Save();
        }

        #endregion

        public static bool UserIsMemberOfDocType(
            System.Guid userId, System.Guid docTypeId,
            string optionalPermission, bool includeCreator)
        {
            User user = new User();

            // A guest is checked only against shared work-queue documents, and only when no
            // permission or AllowDocView is asked for. A guest asking about any other permission
            // falls through to the regular query below.
            if (user.LoadByPrimaryKey(userId) && user.IsGuest)
            {
                if (string.IsNullOrEmpty(optionalPermission)
                    || optionalPermission ==
                    DocTypePermissionMetadata.ColumnNames.AllowDocView)
                {
                    return
                        DocTypePermissionCollection.UserIsMemberOfDocTypeBySharedDocuments(
                        userId, docTypeId);
                }
            }

            GroupMembership groupMembership = new GroupMembership();
            DocTypePermissionCollection docTypePermission =
                new DocTypePermissionCollection();
            Document document = new Document();

            // The same join text is reused in every UNION branch, so each branch exposes the same
            // columns.
            System.Text.StringBuilder join = new System.Text.StringBuilder();
            join.AppendFormat("SELECT [{0}].* FROM [{0}]", docTypePermission.es.Source);
            join.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                groupMembership.es.Source,
                docTypePermission.es.Source,
                DocTypePermissionMetadata.ColumnNames.GroupId,
                GroupMembershipMetadata.ColumnNames.GroupId);
            // This IS NOT NULL test is part of the ON clause, so it limits which membership rows
            // join. It does not filter permission rows.
            join.AppendFormat("  AND [{0}].[{1}] IS NOT NULL",
                groupMembership.es.Source,
                GroupMembershipMetadata.ColumnNames.GroupId);
            // With includeCreator, documents of this type created by userId are joined, so the
            // Creator branch below can match.
            if (includeCreator)
            {
                join.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                    document.es.Source,
                    docTypePermission.es.Source,
                    DocTypePermissionMetadata.ColumnNames.DocTypeId,
                    DocumentMetadata.ColumnNames.DocTypeId);
                join.AppendFormat("  AND [{0}].[{1}] = @userId",
                    document.es.Source,
                    DocumentMetadata.ColumnNames.CreatedByUserId);
            }

            System.Text.StringBuilder where = new System.Text.StringBuilder();
            where.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId",
                docTypePermission.es.Source,
                DocTypePermissionMetadata.ColumnNames.DocTypeId);
            // The requested permission is used as a column name, with any "]" doubled to fit the
            // bracketed identifier. For example, AllowDocView adds "AND [table].[AllowDocView] =
            // 1".
            if (!string.IsNullOrEmpty(optionalPermission))
            {
                where.AppendFormat("  AND [{0}].[{1}] = 1",
                    docTypePermission.es.Source,
                    optionalPermission.Replace("]", "]]"));
            }

            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.AppendFormat(" {0} ", join.ToString());
            sql.AppendFormat(" {0} ", where.ToString());
            // The first branch matches rows granted directly to the user.
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND " +
                "[{0}].[{3}] = @userId)",
                docTypePermission.es.Source,
                DocTypePermissionMetadata.ColumnNames.Type,
                GuidType.User.ToString(),
                DocTypePermissionMetadata.ColumnNames.UserId);

            // The second branch matches rows granted to a group that has a membership for the
            // user.
            sql.AppendFormat(" UNION {0} ", join.ToString());
            sql.AppendFormat(" {0} ", where.ToString());
            sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND " +
                "[{3}].[{4}] = @userId)",
                docTypePermission.es.Source,
                DocTypePermissionMetadata.ColumnNames.Type,
                GuidType.Group.ToString(),
                groupMembership.es.Source,
                GroupMembershipMetadata.ColumnNames.UserId);

            // The third branch matches Creator rows for a doc type in which the user has created
            // at least one document.
            if (includeCreator)
            {
                sql.AppendFormat(" UNION {0} ", join.ToString());
                sql.AppendFormat(" {0} ", where.ToString());
                sql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND " +
                    "[{3}].[{4}] = @userId)",
                    docTypePermission.es.Source,
                    DocTypePermissionMetadata.ColumnNames.Type,
                    GuidType.Creator.ToString(),
                    document.es.Source,
                    DocumentMetadata.ColumnNames.CreatedByUserId);
            }

            System.Text.StringBuilder sqlWithOutsideSelect =
                new System.Text.StringBuilder();

            // Wraps the union in IF COUNT(*) > 0 SELECT 1 ELSE SELECT 0. ExecuteScalar then
            // returns 1 or 0, which Convert.ToBoolean turns into true or false.
            sqlWithOutsideSelect.AppendFormat("IF ((");
            sqlWithOutsideSelect.AppendFormat(" SELECT COUNT(*)",
                docTypePermission.es.Source.ToString());
            sqlWithOutsideSelect.AppendFormat(" FROM ( {0} )", sql.ToString());
            sqlWithOutsideSelect.AppendFormat(" AS [{0}]",
                docTypePermission.es.Source.ToString());
            sqlWithOutsideSelect.AppendFormat(" ) > 0) SELECT 1");
            sqlWithOutsideSelect.AppendFormat(" ELSE SELECT 0");

            EntitySpaces.Interfaces.esParameters parameters =
                new EntitySpaces.Interfaces.esParameters();
            parameters.Add("userId", userId);
            parameters.Add("docTypeId", docTypeId);

            return System.Convert.ToBoolean(
                docTypePermission.ExecuteScalar(
                EntitySpaces.Interfaces.esQueryType.SQL,
                sqlWithOutsideSelect.ToString(), parameters));
        }

        /// <summary>
        /// Returns true when userId is a guest (Guest = 1) with at least one shared work-queue
        /// entry for a document of this type.
        /// </summary>
        public static bool UserIsMemberOfDocTypeBySharedDocuments(
            System.Guid userId, System.Guid docTypeId)
        {
            DocTypePermissionCollection docTypePermission =
                new DocTypePermissionCollection();
            Document document = new Document();
            WorkQueueDocument workQueueDocument = new WorkQueueDocument();
            User user = new User();

            System.Text.StringBuilder sqlWithOutsideSelect =
                new System.Text.StringBuilder();

            sqlWithOutsideSelect.Append("IF ((");
            sqlWithOutsideSelect.Append(" SELECT COUNT(*)");
            sqlWithOutsideSelect.Append(" FROM (");

            // TOP 1 stops at the first match, so the outer COUNT is 0 or 1.
            sqlWithOutsideSelect.AppendFormat("SELECT TOP 1 [{0}].* FROM [{0}]",
                workQueueDocument.es.Source);
            sqlWithOutsideSelect.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                document.es.Source,
                workQueueDocument.es.Source,
                WorkQueueDocumentMetadata.ColumnNames.DocumentId,
                DocumentMetadata.ColumnNames.Id);
            sqlWithOutsideSelect.AppendFormat("  AND [{0}].[{1}] = @docTypeId",
                document.es.Source,
                DocumentMetadata.ColumnNames.DocTypeId);
            sqlWithOutsideSelect.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                user.es.Source,
                workQueueDocument.es.Source,
                WorkQueueDocumentMetadata.ColumnNames.UserId,
                UserMetadata.ColumnNames.Id);
            sqlWithOutsideSelect.AppendFormat("  AND [{0}].[{1}] = 1",
                user.es.Source,
                UserMetadata.ColumnNames.Guest);
            sqlWithOutsideSelect.AppendFormat(" WHERE [{0}].[{1}] = @userId",
                workQueueDocument.es.Source,
                WorkQueueDocumentMetadata.ColumnNames.UserId);
            sqlWithOutsideSelect.AppendFormat("  AND [{0}].[{1}] = 1",
                workQueueDocument.es.Source,
                WorkQueueDocumentMetadata.ColumnNames.Shared);

            sqlWithOutsideSelect.AppendFormat(") AS [{0}]",
                workQueueDocument.es.Source);

            sqlWithOutsideSelect.AppendFormat(" ) > 0) SELECT 1");
            sqlWithOutsideSelect.AppendFormat(" ELSE SELECT 0");

            EntitySpaces.Interfaces.esParameters parameters =
                new EntitySpaces.Interfaces.esParameters();
            parameters.Add("userId", userId);
            parameters.Add("docTypeId", docTypeId);

            // The collection instance is used only to run the scalar query; nothing is loaded into
            // it.
            return System.Convert.ToBoolean(
                docTypePermission.ExecuteScalar(
                EntitySpaces.Interfaces.esQueryType.SQL,
                sqlWithOutsideSelect.ToString(), parameters));
        }

        public static bool UserHasAccessToAnyDocTypeInPacketTemplate(System.Guid userId,
            System.Guid packetTemplateId)
        {
            User user = new User();

            // Unlike UserIsMemberOfDocType, every guest goes to the shared-document check, with no
            // permission filter.
            if (user.LoadByPrimaryKey(userId) && user.IsGuest)
            {
                return
                    DocTypePermissionCollection.UserHasAccessToAnyDocTypeInPacketTemplateBySharedDocuments(userId, packetTemplateId);
            }

            DocTypePermissionCollection docTypePermissions
                = new DocTypePermissionCollection();
            PacketTemplateDocType packetTemplateDocType = new PacketTemplateDocType();
            GroupMembership groupMembership = new GroupMembership();
            Document document = new Document();

            System.Text.StringBuilder join = new System.Text.StringBuilder();
            join.AppendFormat("SELECT [{0}].* FROM [{0}]",
                docTypePermissions.es.Source);
            // The inner join limits permission rows to doc types listed in the packet template.
            join.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                packetTemplateDocType.es.Source,
                docTypePermissions.es.Source,
                PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId,
                DocTypePermissionMetadata.ColumnNames.DocTypeId);
            join.AppendFormat("  AND [{0}].[{1}] = @packetTemplateId",
                packetTemplateDocType.es.Source,
                PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId);
            join.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                groupMembership.es.Source,
                docTypePermissions.es.Source,
                DocTypePermissionMetadata.ColumnNames.GroupId,
                GroupMembershipMetadata.ColumnNames.GroupId);
            join.AppendFormat("  AND [{0}].[{1}] IS NOT NULL",
                groupMembership.es.Source,
                GroupMembershipMetadata.ColumnNames.GroupId);
            // The creator join is always added here. Creator grants count whenever the user
            // created a document of one of the template's types.
            join.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                document.es.Source,
                docTypePermissions.es.Source,
                DocTypePermissionMetadata.ColumnNames.DocTypeId,
                DocumentMetadata.ColumnNames.DocTypeId);
            join.AppendFormat("  AND [{0}].[{1}] = @userId",
                document.es.Source,
                DocumentMetadata.ColumnNames.CreatedByUserId);

            // This builder stays empty. The WHERE keyword is appended to the join text instead, so
            // each branch reads "... WHERE ([...])".
            System.Text.StringBuilder where = new System.Text.StringBuilder();
            join.AppendFormat(" WHERE ");

            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            sql.AppendFormat(" {0} ", join.ToString());
            sql.AppendFormat(" {0} ", where.ToString());
            // The three branches match direct user grants, group grants through the user's
            // memberships, and creator grants. Any matching row in any of the template's doc types
            // makes the result true.
            sql.AppendFormat(" ([{0}].[{1}] = '{2}' AND " +
                "[{0}].[{3}] = @userId)",
                docTypePermissions.es.Source,
                DocTypePermissionMetadata.ColumnNames.Type,
                GuidType.User.ToString(),
                DocTypePermissionMetadata.ColumnNames.UserId);

            sql.AppendFormat(" UNION {0} ", join.ToString());
            sql.AppendFormat(" {0} ", where.ToString());
            sql.AppendFormat(" ([{0}].[{1}] = '{2}' AND " +
                "[{3}].[{4}] = @userId)",
                docTypePermissions.es.Source,
                DocTypePermissionMetadata.ColumnNames.Type,
                GuidType.Group.ToString(),
                groupMembership.es.Source,
                GroupMembershipMetadata.ColumnNames.UserId);

            sql.AppendFormat(" UNION {0} ", join.ToString());
            sql.AppendFormat(" {0} ", where.ToString());
            sql.AppendFormat(" ([{0}].[{1}] = '{2}' AND " +
                "[{3}].[{4}] = @userId)",
                docTypePermissions.es.Source,
                DocTypePermissionMetadata.ColumnNames.Type,
                GuidType.Creator.ToString(),
                document.es.Source,
                DocumentMetadata.ColumnNames.CreatedByUserId);

            System.Text.StringBuilder sqlWithOutsideSelect =
                new System.Text.StringBuilder();

            // Uses the same IF COUNT > 0 wrapper as the doc-type check, giving 1 or 0 for
            // Convert.ToBoolean.
            sqlWithOutsideSelect.AppendFormat("IF ((");
            sqlWithOutsideSelect.AppendFormat(" SELECT COUNT(*)");
            sqlWithOutsideSelect.AppendFormat(" FROM ( {0} )", sql.ToString());
            sqlWithOutsideSelect.AppendFormat(" AS [{0}]",
                docTypePermissions.es.Source.ToString());
            sqlWithOutsideSelect.AppendFormat(" ) > 0) SELECT 1");
            sqlWithOutsideSelect.AppendFormat(" ELSE SELECT 0");

            EntitySpaces.Interfaces.esParameters parameters =
                new EntitySpaces.Interfaces.esParameters();
            parameters.Add("userId", userId);
            parameters.Add("packetTemplateId", packetTemplateId);

            return System.Convert.ToBoolean(
                docTypePermissions.ExecuteScalar(
                EntitySpaces.Interfaces.esQueryType.SQL,
                sqlWithOutsideSelect.ToString(), parameters));
        }

        /// <summary>
        /// Returns true when a guest user has at least one shared work-queue document whose doc
        /// type belongs to the packet template.
        /// </summary>
        public static bool UserHasAccessToAnyDocTypeInPacketTemplateBySharedDocuments(
            System.Guid userId, System.Guid packetTemplateId)
        {
            DocTypePermissionCollection docTypePermission = new DocTypePermissionCollection();
            Document document = new Document();
            WorkQueueDocument workQueueDocument = new WorkQueueDocument();
            PacketTemplateDocType packetTemplateDocType = new PacketTemplateDocType();
            User user = new User();

            System.Text.StringBuilder sqlWithOutsideSelect =
                new System.Text.StringBuilder();

            sqlWithOutsideSelect.Append("IF ((");
            sqlWithOutsideSelect.Append(" SELECT COUNT(*)");
            sqlWithOutsideSelect.Append(" FROM (");

            sqlWithOutsideSelect.AppendFormat("SELECT TOP 1 [{0}].* FROM [{0}]",
                workQueueDocument.es.Source);
            sqlWithOutsideSelect.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                document.es.Source,
                workQueueDocument.es.Source,
                WorkQueueDocumentMetadata.ColumnNames.DocumentId,
                DocumentMetadata.ColumnNames.Id);
            // Joining through PacketTemplateDocType keeps only documents whose type is in the
            // given template.
            sqlWithOutsideSelect.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                packetTemplateDocType.es.Source,
                document.es.Source,
                DocumentMetadata.ColumnNames.DocTypeId,
                PacketTemplateDocTypeMetadata.ColumnNames.DocTypeId);
            sqlWithOutsideSelect.AppendFormat("  AND [{0}].[{1}] = @packetTemplateId",
                packetTemplateDocType.es.Source,
                PacketTemplateDocTypeMetadata.ColumnNames.PacketTemplateId);
            sqlWithOutsideSelect.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                user.es.Source,
                workQueueDocument.es.Source,
                WorkQueueDocumentMetadata.ColumnNames.UserId,
                UserMetadata.ColumnNames.Id);
            sqlWithOutsideSelect.AppendFormat("  AND [{0}].[{1}] = 1",
                user.es.Source,
                UserMetadata.ColumnNames.Guest);
            sqlWithOutsideSelect.AppendFormat(" WHERE [{0}].[{1}] = @userId",
                workQueueDocument.es.Source,
                WorkQueueDocumentMetadata.ColumnNames.UserId);
            sqlWithOutsideSelect.AppendFormat("  AND [{0}].[{1}] = 1",
                workQueueDocument.es.Source,
                WorkQueueDocumentMetadata.ColumnNames.Shared);

            sqlWithOutsideSelect.AppendFormat(") AS [{0}]",
                workQueueDocument.es.Source);

            sqlWithOutsideSelect.AppendFormat(" ) > 0) SELECT 1");
            sqlWithOutsideSelect.AppendFormat(" ELSE SELECT 0");

            EntitySpaces.Interfaces.esParameters parameters =
                new EntitySpaces.Interfaces.esParameters();
            parameters.Add("userId", userId);
            parameters.Add("packetTemplateId", packetTemplateId);

            return System.Convert.ToBoolean(
                docTypePermission.ExecuteScalar(
                EntitySpaces.Interfaces.esQueryType.SQL,
                sqlWithOutsideSelect.ToString(), parameters));
        }
        
		public DocTypePermissionCollection()
		{
		}
 
		/// <summary>
		/// Builds a new list holding the entities in enumeration order. Changing the list does not
		/// change the collection.
		/// </summary>
		static public implicit operator System.Collections.Generic.List<DocTypePermission>(DocTypePermissionCollection coll)
		{
			System.Collections.Generic.List<DocTypePermission> list = new System.Collections.Generic.List<DocTypePermission>();
			
			foreach (DocTypePermission emp in coll)
			{
				list.Add(emp);
			}
				return list;
		}
				
		override protected EntitySpaces.Interfaces.IMetadata Meta
		{
			get 
			{
				return DocTypePermissionMetadata.Meta();
			}
		}	
		
		/// <summary>
		/// Creates and initializes the query lazily, like the Query property, and sets the same
		/// field, so both always return the same instance.
		/// </summary>
		override protected EntitySpaces.Interfaces.esDynamicQuery GetDynamicQuery()
		{
			if(this.query == null)
			{
				this.query = new DocTypePermissionQuery();
				this.InitQuery(query);
			}
			return this.query;
		}
		
		override protected EntitySpaces.Core.esEntity CreateEntityForCollection(System.Data.DataRow row)
		{
			// Wraps an existing DataRow in an entity, so the entity works on that row rather than
			// a new one.
			return new DocTypePermission(row);
		}
		
		override protected EntitySpaces.Core.esEntity CreateEntity()
		{
			return new DocTypePermission();
		}


        /// <summary>
        /// Creates and initializes the query on first access. Later accesses return the same
        /// instance until QueryReset or Load(query) replaces it.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public DocTypePermissionQuery Query
        {
			get
			{
				if(this.query == null)
				{
					this.query = new DocTypePermissionQuery();
					this.InitQuery(query);
				}
				return this.query;
			}
        }

        /// <summary>
        /// Only drops the reference. The next access to Query builds a new, empty query.
        /// </summary>
        public void QueryReset()
        {
			this.query = null;
        }


		/// <summary>
		/// Replaces the shared query with the caller's, initializes it for this collection, and
		/// then loads through it.
		/// </summary>
		public bool Load(DocTypePermissionQuery query)
		{
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}
		
		public DocTypePermission AddNew()
		{
			// The "as" cast returns null if the base creates an entity of another type.
			DocTypePermission entity = base.AddNewEntity() as DocTypePermission;
			
			return entity;
		}
		
		public DocTypePermission FindByPrimaryKey(System.Guid id)
		{
			return base.FindByPrimaryKey(id) as DocTypePermission;
		}
		
		#region IEnumerable<DocTypePermission> Members
		
		/// <summary>
		/// Adapts the non-generic enumerator to the typed interface. Any item that is not a
		/// DocTypePermission comes out as null.
		/// </summary>
		System.Collections.Generic.IEnumerator<DocTypePermission> System.Collections.Generic.IEnumerable<DocTypePermission>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			
			System.Collections.IEnumerator iterator = enumerable.GetEnumerator();
			
			while (iterator.MoveNext())
			{
				yield return iterator.Current as DocTypePermission;
			}
		}
		
		#endregion
		
	}



	[System.Serializable]
	public class DocTypePermissionQuery : esDocTypePermissionQuery
	{
		public DocTypePermissionQuery()
		{

		}

		/// <summary>
		/// Sets the alias this query is known by when it is joined into another query.
		/// </summary>
		public DocTypePermissionQuery(string joinAlias)
		{
			this.es.JoinAlias = joinAlias;
		}
	}
}
