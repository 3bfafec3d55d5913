using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml.Serialization;
using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	[Serializable]
	[XmlType("UserCollection")]
	public class UserCollection : esUserCollection, IEnumerable<User>
	{
		private UserQuery query;

		public override bool LoadAll()
		{
			// Ordering is added to the shared Query, so calling another Load method on the same
			// instance afterwards keeps this ordering unless QueryReset is called.
			Query.OrderBy(Query.DomainUserName.Ascending);
			return Query.Load();
		}

		public bool LoadAllNameFields()
		{
		    // Only the key and name columns are selected, so the other User properties are not
		    // populated on the loaded entities.
		    Query.Select(Query.Id, Query.DomainUserName, Query.FirstName, Query.LastName);
            Query.OrderBy(Query.DomainUserName.Ascending);
            return Query.Load();
		}

        /// <summary>
        /// Loads the users matching the supplied identifiers in a single set-based query rather than
        /// one query per identifier. Identifiers that do not match a user are simply omitted from the
        /// result.
        /// </summary>
        public static UserCollection LoadByIdsBatch(List<Guid> ids)
        {
            UserCollection collection = new UserCollection();
            // A null or empty list returns an empty collection without touching the database,
            // because an empty IN () list would not be valid SQL.
            if (ids == null || ids.Count == 0)
            {
                return collection;
            }
            // The table name comes from the entity metadata rather than a literal, so it follows
            // any source mapping change.
            string tableName = new User().es.Source;
            StringBuilder statement = new StringBuilder();
            statement.AppendFormat("SELECT [{0}], [{1}], [{2}], [{3}], [{4}] FROM [{5}] WHERE [{0}] IN (",
                User.ColumnNames.Id, User.ColumnNames.UserName, User.ColumnNames.DomainUserName,
                User.ColumnNames.FirstName, User.ColumnNames.LastName, tableName);
            esParameters parameters = new esParameters();
            // Each id becomes its own parameter, @p0, @p1 and so on, so three ids produce IN
            // (@p0,@p1,@p2) with values bound separately rather than inlined.
            for (int i = 0; i < ids.Count; i++)
            {
                if (i > 0)
                {
                    statement.Append(",");
                }
                statement.AppendFormat("@p{0}", i);
                parameters.Add("p" + i, ids[i]);
            }
            statement.Append(")");
            // The statement selects five columns only, so the other properties of each loaded User
            // are left unset.
            collection.Load(esQueryType.Text, statement.ToString(), parameters);
            return collection;
        }

        /// <summary>
        /// Loads the users matching the specified filter string against username, first name,
        /// last name or email address.
        /// </summary>
        public bool LoadByFilter(string filter)
        {
            ApplyListFilter(filter);
            Query.OrderBy(Query.DomainUserName.Ascending);
            return Query.Load();
        }

        /// <summary>
        /// The filter text is wrapped in % on both sides, so "ann" matches "Joanna" as well as
        /// "Ann" in any of the four columns.
        /// </summary>
        private void ApplyListFilter(string filter)
        {
            // Match user name, first name, last name or email address.
            Query.Where(Query.Or(
                Query.UserName.Like("%" + filter + "%"),
                Query.FirstName.Like("%" + filter + "%"),
                Query.LastName.Like("%" + filter + "%"),
                Query.Email.Like("%" + filter + "%")));
        }

        /// <summary>
        /// Loads one page of the user list (optionally restricted by a filter), ordered by domain
        /// user name. <paramref name="totalCount"/> is returned as the total number of matching
        /// rows so the caller can build a pager.
        /// </summary>
        public bool LoadPage(string filter, int pageNumber, int pageSize, out int totalCount)
        {
            // Out-of-range page arguments are clamped rather than rejected, so pageNumber 0 or -3
            // becomes page 1 and a pageSize of 0 becomes one row per page.
            if (pageNumber < 1) { pageNumber = 1; }
            if (pageSize < 1) { pageSize = 1; }
            bool hasFilter = !string.IsNullOrWhiteSpace(filter);

            // The count runs on a separate collection so its CountAll setting does not leak into
            // this collection's query, which is then reused for the paged load below.
            totalCount = CountByFilter(filter, hasFilter);
            // When nothing matches, the page query is skipped entirely and totalCount stays 0, so
            // the caller sees false with no rows loaded.
            if (totalCount == 0)
            {
                return false;
            }

            // A whitespace-only filter is treated as no filter here, whereas LoadByFilter would
            // still apply it as a LIKE pattern.
            if (hasFilter)
            {
                ApplyListFilter(filter);
            }
            Query.OrderBy(Query.DomainUserName.Ascending);
            // Paging is applied by the query engine from these two settings; for example page 3
            // with size 20 returns matching rows 41 to 60 in domain user name order.
            Query.es.PageNumber = pageNumber;
            Query.es.PageSize = pageSize;
            return Query.Load();
        }

        /// <summary>
        /// Gets the total number of users matching the supplied filter (or all users when no
        /// filter is applied).
        /// </summary>
        private static int CountByFilter(string filter, bool hasFilter)
        {
            // This counter is a fresh instance, so it never carries over ordering or paging state
            // from the calling collection.
            UserCollection counter = new UserCollection();
            if (hasFilter)
            {
                counter.ApplyListFilter(filter);
            }
            counter.Query.es.CountAll = true;
            object result = counter.Query.ExecuteScalar();
            // The cast assumes the scalar comes back as an int; a provider that returns another
            // numeric type would throw here.
            return (int)result;
        }

        public bool LoadByEmailAddressSearch(string emailAddress)
        {
            UserQuery qry = this.Query;
            // Both sides are lower-cased so the match ignores case; emailAddress must not be null
            // or ToLower throws before the query runs.
            qry.Where(qry.Or(
                qry.Email.ToLower().Equal(emailAddress.ToLower()),
                qry.UserName.ToLower().Equal(emailAddress.ToLower())
            ));
            return qry.Load();
        }

        public bool LoadCustom(Guid groupId)
        {
            GroupMembership meta = new GroupMembership();
            // The same table name is used for both the selected columns and the joined side, which
            // is why the membership join is keyed through the user Id column.
            String statement = String.Format("SELECT [{0}].* FROM [{1}] INNER JOIN [{2}] ON [{3}].[{4}] = [{5}].[{6}] WHERE ([{7}].[{8}] = @id) ORDER BY [{9}]",
                base.es.Source, base.es.Source, meta.es.Source, base.es.Source, Query.Id, meta.es.Source, meta.Query.UserId, meta.es.Source, meta.Query.GroupId, Query.DomainUserName);
            esParameters parms = new esParameters();
            parms.Add("id", groupId);
            return base.Load(esQueryType.Text, statement, parms);
        }

        /// <summary>
        /// Loads Custom Users that are linked to an Active Directory Domain.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool LoadCustomByActiveDirectoryDomainId(Guid id)
        {
            Query.Where(Query.ActiveDirectoryDomainId.Equal(id));
            Query.OrderBy(Query.DomainUserName.Ascending);
            return Query.Load();
        }

        /// <summary>
        /// Loads a single "page" of users that are linked to an Active Directory Domain, one
        /// page at a time. Keyset pagination on the primary key (rather than OFFSET) is used
        /// so that the per-page cost stays constant as the synchronization cursor advances
        /// through the whole table. Ordering by the primary key guarantees a stable cursor
        /// across pages: each page picks up exactly where the previous one left off.
        /// </summary>
        /// <param name="afterId">
        /// The Id of the last user loaded in the previous page; rows with an Id less than or
        /// equal to this value are excluded. Use <see cref="Guid.Empty"/> (or default(Guid))
        /// to load the first page.
        /// </param>
        /// <param name="pageSize">The maximum number of users to load in this page.</param>
        /// <returns>True if any rows were loaded; false when the page is empty.</returns>
        public bool LoadAdLinkedPage(Guid afterId, int pageSize)
        {
            // A pageSize below 1 is raised to 1, so TOP always receives a positive value.
            if (pageSize < 1) { pageSize = 1; }

            StringBuilder query = new StringBuilder();
            // pageSize is formatted into the SQL text, which is acceptable only because it is an
            // int that was clamped above.
            query.AppendFormat("SELECT TOP ({0}) [{1}].* FROM [{1}]", pageSize, base.es.Source);
            // Only users carrying both a domain id and a directory id are paged; rows missing
            // either are never returned by this cursor.
            query.AppendFormat(" WHERE [{0}].[{1}] IS NOT NULL", base.es.Source, User.ColumnNames.ActiveDirectoryDomainId);
            query.AppendFormat("  AND [{0}].[{1}] IS NOT NULL", base.es.Source, User.ColumnNames.ActiveDirectoryId);
            // Guid.Empty passes as the first cursor value; comparison follows SQL Server's
            // uniqueidentifier ordering, which is why the caller must pass back the last Id this
            // method returned rather than one it derives itself.
            query.AppendFormat("  AND [{0}].[{1}] > @afterId", base.es.Source, User.ColumnNames.Id);
            query.AppendFormat(" ORDER BY [{0}].[{1}] ASC", base.es.Source, User.ColumnNames.Id);

            esParameters parms = new esParameters();
            parms.Add("afterId", afterId);
            return base.Load(esQueryType.Text, query.ToString(), parms);
        }

        /// <summary>
        /// Loads the users, within any user group, that are assigned (through the group, or
        /// directly) to any user group assigned to a doc type permission entity for the
        /// specified doc type. Users or groups assigned only to a shared doc type permission
        /// template are excluded.
        /// </summary>
        public bool LoadByDocType(Guid docTypeId)
        {
            GroupMembership groupMembership = new GroupMembership();
            DocTypePermission docTypePermission = new DocTypePermission();

            StringBuilder query = new StringBuilder();
            // DISTINCT is needed because a user in several matching groups, or matched both
            // directly and through a group, would otherwise appear once per join row.
            query.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", base.es.Source);
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                groupMembership.es.Source, base.es.Source, User.ColumnNames.Id, GroupMembership.ColumnNames.UserId);
            // The OR join accepts a permission granted either to the user directly or to any group
            // the user belongs to.
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] OR [{4}].[{5}] = [{0}].[{6}]",
                docTypePermission.es.Source, base.es.Source, User.ColumnNames.Id, DocTypePermission.ColumnNames.UserId,
                groupMembership.es.Source, GroupMembership.ColumnNames.GroupId, DocTypePermission.ColumnNames.GroupId);
            // Filtering on the permission table here turns the outer joins into inner ones in
            // effect, so users with no permission row are dropped.
            query.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId", docTypePermission.es.Source, DocTypePermission.ColumnNames.DocTypeId);
            query.AppendFormat(" ORDER BY [{0}].[{1}]", base.es.Source, User.ColumnNames.DomainUserName);

            esParameters parms = new esParameters();
            parms.Add("docTypeId", docTypeId);
            return base.Load(esQueryType.Text, query.ToString(), parms);
        }

        /// <summary>
        /// Loads the users who are doc type admins (a user, or any user within one of the
        /// doc type's user groups) for the specified doc type through a doc type permission
        /// entity. Shared doc type permission templates are excluded.
        /// </summary>
        public bool LoadDocTypeAdmins(Guid docTypeId)
        {
            GroupMembership groupMembership = new GroupMembership();
            DocTypePermission docTypePermission = new DocTypePermission();

            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", base.es.Source);
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                groupMembership.es.Source, base.es.Source, User.ColumnNames.Id, GroupMembership.ColumnNames.UserId);
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] OR [{4}].[{5}] = [{0}].[{6}]",
                docTypePermission.es.Source, base.es.Source, User.ColumnNames.Id, DocTypePermission.ColumnNames.UserId,
                groupMembership.es.Source, GroupMembership.ColumnNames.GroupId, DocTypePermission.ColumnNames.GroupId);
            query.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId", docTypePermission.es.Source, DocTypePermission.ColumnNames.DocTypeId);
            // Only permission rows with the admin flag stored as 1 qualify; the join and DISTINCT
            // work as in LoadByDocType.
            query.AppendFormat("  AND [{0}].[{1}] = 1", docTypePermission.es.Source, DocTypePermission.ColumnNames.AllowDocTypeAdmin);
            query.AppendFormat(" ORDER BY [{0}].[{1}]", base.es.Source, User.ColumnNames.DomainUserName);

            esParameters parms = new esParameters();
            parms.Add("docTypeId", docTypeId);
            return base.Load(esQueryType.Text, query.ToString(), parms);
        }

        /// <summary>
        /// Loads the users who are approval process admins (a user, or any user within one
        /// of the doc type's user groups) for the specified doc type through a doc type
        /// permission entity. Shared doc type permission templates are excluded.
        /// </summary>
        public bool LoadApprovalProcessAdmins(Guid docTypeId)
        {
            GroupMembership groupMembership = new GroupMembership();
            DocTypePermission docTypePermission = new DocTypePermission();

            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", base.es.Source);
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                groupMembership.es.Source, base.es.Source, User.ColumnNames.Id, GroupMembership.ColumnNames.UserId);
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] OR [{4}].[{5}] = [{0}].[{6}]",
                docTypePermission.es.Source, base.es.Source, User.ColumnNames.Id, DocTypePermission.ColumnNames.UserId,
                groupMembership.es.Source, GroupMembership.ColumnNames.GroupId, DocTypePermission.ColumnNames.GroupId);
            query.AppendFormat(" WHERE [{0}].[{1}] = @docTypeId", docTypePermission.es.Source, DocTypePermission.ColumnNames.DocTypeId);
            // Same shape as LoadDocTypeAdmins, but restricted to permission rows whose approval
            // process admin flag is 1.
            query.AppendFormat("  AND [{0}].[{1}] = 1", docTypePermission.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessAdmin);
            query.AppendFormat(" ORDER BY [{0}].[{1}]", base.es.Source, User.ColumnNames.DomainUserName);

            esParameters parms = new esParameters();
            parms.Add("docTypeId", docTypeId);
            return base.Load(esQueryType.Text, query.ToString(), parms);
        }

        /// <summary>
        /// Loads the users, within any user group, that are assigned (through the group, or
        /// directly) to any user group assigned to a doc type permission entity for any doc
        /// type within the specified catalog. Users or groups assigned only to a shared doc
        /// type permission template are excluded.
        /// </summary>
        public bool LoadByCatalog(Guid catalogId)
        {
            GroupMembership groupMembership = new GroupMembership();
            DocTypePermission docTypePermission = new DocTypePermission();
            DocType docType = new DocType();

            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", base.es.Source);
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                groupMembership.es.Source, base.es.Source, User.ColumnNames.Id, GroupMembership.ColumnNames.UserId);
            query.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] OR [{4}].[{5}] = [{0}].[{6}]",
                docTypePermission.es.Source, base.es.Source, User.ColumnNames.Id, DocTypePermission.ColumnNames.UserId,
                groupMembership.es.Source, GroupMembership.ColumnNames.GroupId, DocTypePermission.ColumnNames.GroupId);
            // The inner join to the doc type table ties each permission to its doc type so the
            // catalog can be tested below.
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                docType.es.Source, docTypePermission.es.Source, DocTypePermission.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            query.AppendFormat(" WHERE [{0}].[{1}] = @catalogId", docType.es.Source, DocType.ColumnNames.CatalogId);
            query.AppendFormat(" ORDER BY [{0}].[{1}]", base.es.Source, User.ColumnNames.DomainUserName);

            esParameters parms = new esParameters();
            parms.Add("catalogId", catalogId);
            return base.Load(esQueryType.Text, query.ToString(), parms);
        }
        
        /// <summary>
        /// Gets the users that are available in the current user's group(s) that can be added to the group being edited.
        /// In addition, the users that are not in any group will also be included in the list of available users.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public bool LoadAvailableForGroupAdditionByCurrentUserGroupMembershipAndUsersWithoutGroup(Guid userId)
        {
            GroupMembership groupMembership = new GroupMembership();
            Group group = new Group();

            StringBuilder statement = new StringBuilder();

            // The outer SELECT DISTINCT wraps the union-minus-members result so it can be ordered
            // by domain user name.
            statement.AppendFormat("SELECT DISTINCT [{0}].* FROM (", base.es.Source);

            // Get the users in all of the current user's group(s) and then exclude those that are a member of the group being edited
            statement.AppendFormat("SELECT [{0}].* FROM (", base.es.Source);
            statement.AppendFormat("SELECT [{0}].* FROM [{0}]", base.es.Source);
            statement.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", groupMembership.es.Source, base.es.Source, User.ColumnNames.Id, GroupMembership.ColumnNames.UserId);
            statement.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", group.es.Source, groupMembership.es.Source, GroupMembership.ColumnNames.GroupId, Group.ColumnNames.Id);
            // The second, aliased join of the membership table limits the groups to those the
            // supplied user belongs to.
            statement.AppendFormat(" INNER JOIN [{0}] AS [CurrentUserGroupMembership] ON [{1}].[{2}] = [CurrentUserGroupMembership].[{3}]", groupMembership.es.Source, group.es.Source, Group.ColumnNames.Id, GroupMembership.ColumnNames.GroupId);
            statement.AppendFormat("  AND [CurrentUserGroupMembership].[{0}] = @userId", GroupMembership.ColumnNames.UserId);

            // UNION also removes duplicate rows, so a user reached through several shared groups
            // appears once.
            statement.Append(" UNION ");

            // Add in the users that are not in any group
            statement.AppendFormat("SELECT [{0}].* FROM [{0}]", base.es.Source);
            // The left join with the IS NULL test below keeps only users who have no membership
            // row at all.
            statement.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", groupMembership.es.Source, base.es.Source, User.ColumnNames.Id, GroupMembership.ColumnNames.UserId);
            statement.AppendFormat(" WHERE [{0}].[{1}] IS NULL", groupMembership.es.Source, GroupMembership.ColumnNames.UserId);

            statement.AppendFormat(") AS [{0}]", base.es.Source);

            // Remove those that are already in the group
            statement.Append(" EXCEPT ");
            statement.AppendFormat("SELECT [{0}].* FROM [{0}]", base.es.Source);
            statement.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", groupMembership.es.Source, base.es.Source, User.ColumnNames.Id, GroupMembership.ColumnNames.UserId);
            statement.AppendFormat(" WHERE [{0}].[{1}] IS NOT NULL", groupMembership.es.Source, GroupMembership.ColumnNames.UserId);

            // The derived table is aliased with the user table name so the outer ORDER BY can
            // refer to it as if it were the table itself.
            statement.AppendFormat(") AS [{0}]", base.es.Source);

            statement.AppendFormat(" ORDER BY [{0}].[{1}]", base.es.Source, User.ColumnNames.DomainUserName);

            esParameters parms = new esParameters();
            parms.Add("userId", userId);

            return base.Load(esQueryType.Text, statement.ToString(), parms);
        }

        /// <summary>
        /// Loads the users that are in same groups as the current user plus the users that are not in any group. 
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="optionalFilter"></param>
        /// <returns></returns>
        public bool LoadByCurrentUserGroupMembershipAndUsersWithoutGroup(Guid userId, string optionalFilter)
        {
            GroupMembership groupMembership = new GroupMembership();
            Group group = new Group();

            StringBuilder statement = new StringBuilder();

            statement.AppendFormat("SELECT DISTINCT [{0}].* FROM (", base.es.Source);

            // Get the users in all of the current user's group(s)
            statement.AppendFormat("SELECT [{0}].* FROM [{0}]", base.es.Source);
            statement.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", groupMembership.es.Source, base.es.Source, User.ColumnNames.Id, GroupMembership.ColumnNames.UserId);
            statement.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", group.es.Source, groupMembership.es.Source, GroupMembership.ColumnNames.GroupId, Group.ColumnNames.Id);
            statement.AppendFormat(" INNER JOIN [{0}] AS [CurrentUserGroupMembership] ON [{1}].[{2}] = [CurrentUserGroupMembership].[{3}]", groupMembership.es.Source, group.es.Source, Group.ColumnNames.Id, GroupMembership.ColumnNames.GroupId);
            statement.AppendFormat("  AND [CurrentUserGroupMembership].[{0}] = @userId", GroupMembership.ColumnNames.UserId);

            statement.Append(" UNION ");

            // Add in the users that are not in any group
            statement.AppendFormat("SELECT [{0}].* FROM [{0}]", base.es.Source);
            statement.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", groupMembership.es.Source, base.es.Source, User.ColumnNames.Id, GroupMembership.ColumnNames.UserId);
            statement.AppendFormat(" WHERE [{0}].[{1}] IS NULL", groupMembership.es.Source, GroupMembership.ColumnNames.UserId);

            statement.AppendFormat(") AS [{0}]", base.es.Source);
            
            // Add the optional filter if supplied
            if (!string.IsNullOrEmpty(optionalFilter))
            {
                // The filter is applied to the combined result, so it narrows both the group
                // members and the users without any group.
                statement.AppendFormat(" WHERE ([{0}].[{1}] LIKE @filter OR [{0}].[{2}] LIKE @filter OR [{0}].[{3}] LIKE @filter OR [{0}].[{4}] LIKE @filter)", base.es.Source, User.ColumnNames.UserName, User.ColumnNames.FirstName, User.ColumnNames.LastName, User.ColumnNames.Email);
            }

            statement.AppendFormat(" ORDER BY [{0}].[{1}]", base.es.Source, User.ColumnNames.DomainUserName);

            esParameters parms = new esParameters();
            parms.Add("userId", userId);
            // The parameter is added only when the WHERE clause was appended, keeping the SQL text
            // and parameter list in step.
            if (!string.IsNullOrEmpty(optionalFilter))
            {
                // The % wildcards are added to the parameter value, not the SQL text, so the
                // filter is bound as data.
                parms.Add("filter", "%" + optionalFilter + "%");
            }

            return base.Load(esQueryType.Text, statement.ToString(), parms);
        }

        /// <summary>
        /// Loads the users that are in same groups as the current user. 
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="optionalFilter"></param>
        /// <returns></returns>
        public bool LoadByCurrentUserGroupMembership(Guid userId, string optionalFilter)
        {
            GroupMembership groupMembership = new GroupMembership();
            Group group = new Group();

            StringBuilder statement = new StringBuilder();

            // Get the users in all of the current user's group(s)
            statement.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", base.es.Source);
            statement.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", groupMembership.es.Source, base.es.Source, User.ColumnNames.Id, GroupMembership.ColumnNames.UserId);
            statement.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", group.es.Source, groupMembership.es.Source, GroupMembership.ColumnNames.GroupId, Group.ColumnNames.Id);
            statement.AppendFormat(" INNER JOIN [{0}] AS [CurrentUserGroupMembership] ON [{1}].[{2}] = [CurrentUserGroupMembership].[{3}]", groupMembership.es.Source, group.es.Source, Group.ColumnNames.Id, GroupMembership.ColumnNames.GroupId);
            statement.AppendFormat("  AND [CurrentUserGroupMembership].[{0}] = @userId", GroupMembership.ColumnNames.UserId);

            // Add the optional filter if supplied
            if (!string.IsNullOrEmpty(optionalFilter))
            {
                // The optional filter is the first WHERE clause here because the group restriction
                // lives in the join condition.
                statement.AppendFormat(" WHERE ([{0}].[{1}] LIKE @filter OR [{0}].[{2}] LIKE @filter OR [{0}].[{3}] LIKE @filter OR [{0}].[{4}] LIKE @filter)", base.es.Source, User.ColumnNames.UserName, User.ColumnNames.FirstName, User.ColumnNames.LastName, User.ColumnNames.Email);
            }

            statement.AppendFormat(" ORDER BY [{0}].[{1}]", base.es.Source, User.ColumnNames.DomainUserName);

            esParameters parms = new esParameters();
            parms.Add("userId", userId);
            if (!string.IsNullOrEmpty(optionalFilter))
            {
                parms.Add("filter", "%" + optionalFilter + "%");
            }

            return base.Load(esQueryType.Text, statement.ToString(), parms);
        }

        public bool LoadAvailableForTheme()
        {
            UIThemeMember uiThemeMember = new UIThemeMember();

            StringBuilder statement = new StringBuilder();

            // Only five columns are loaded, so entities from the theme methods have no other
            // properties set.
            statement.AppendFormat("SELECT [{0}].[{1}],[{0}].[{2}],[{0}].[{3}],[{0}].[{4}],[{0}].[{5}] FROM [{0}]", base.es.Source, User.ColumnNames.Id, User.ColumnNames.DomainUserName, User.ColumnNames.FirstName, User.ColumnNames.LastName, User.ColumnNames.Email);
            statement.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", uiThemeMember.es.Source, base.es.Source, User.ColumnNames.Id, UIThemeMember.ColumnNames.UserId);
            // The left join with IS NULL on the theme id keeps users with no theme membership row.
            statement.AppendFormat(" WHERE [{0}].[{1}] IS NULL", uiThemeMember.es.Source, UIThemeMember.ColumnNames.UIThemeId);
            statement.AppendFormat(" ORDER BY [{0}].[{1}]", base.es.Source, User.ColumnNames.DomainUserName);

            esParameters parms = new esParameters();

            return base.Load(esQueryType.Text, statement.ToString(), parms);
        }

        public bool LoadByTheme(Guid uiThemeId)
        {
            UIThemeMember uiThemeMember = new UIThemeMember();

            StringBuilder statement = new StringBuilder();

            statement.AppendFormat("SELECT [{0}].[{1}],[{0}].[{2}],[{0}].[{3}],[{0}].[{4}],[{0}].[{5}] FROM [{0}]", base.es.Source, User.ColumnNames.Id, User.ColumnNames.DomainUserName, User.ColumnNames.FirstName, User.ColumnNames.LastName, User.ColumnNames.Email);
            statement.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", uiThemeMember.es.Source, base.es.Source, User.ColumnNames.Id, UIThemeMember.ColumnNames.UserId);
            statement.AppendFormat(" WHERE [{0}].[{1}] = @uiThemeId", uiThemeMember.es.Source, UIThemeMember.ColumnNames.UIThemeId);
            statement.AppendFormat(" ORDER BY [{0}].[{1}]", base.es.Source, User.ColumnNames.DomainUserName);

            esParameters parms = new esParameters();
            parms.Add("uiThemeId", uiThemeId);

            return base.Load(esQueryType.Text, statement.ToString(), parms);
        }
        
        public bool LoadAvailableForThemev7()
        {
            UIThemev7Member uiThemev7Member = new UIThemev7Member();

            StringBuilder statement = new StringBuilder();

            statement.AppendFormat("SELECT [{0}].[{1}],[{0}].[{2}],[{0}].[{3}],[{0}].[{4}],[{0}].[{5}] FROM [{0}]", base.es.Source, User.ColumnNames.Id, User.ColumnNames.DomainUserName, User.ColumnNames.FirstName, User.ColumnNames.LastName, User.ColumnNames.Email);
            // Same pattern as LoadAvailableForTheme but against the v7 theme membership table.
            statement.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", uiThemev7Member.es.Source, base.es.Source, User.ColumnNames.Id, UIThemev7Member.ColumnNames.UserId);
            statement.AppendFormat(" WHERE [{0}].[{1}] IS NULL", uiThemev7Member.es.Source, UIThemev7Member.ColumnNames.UIThemev7Id);
            statement.AppendFormat(" ORDER BY [{0}].[{1}]", base.es.Source, User.ColumnNames.DomainUserName);

            esParameters parms = new esParameters();

            return base.Load(esQueryType.Text, statement.ToString(), parms);
        }

        public bool LoadByThemev7(Guid uiThemev7Id)
        {
            UIThemev7Member uiThemev7Member = new UIThemev7Member();

            StringBuilder statement = new StringBuilder();

            statement.AppendFormat("SELECT [{0}].[{1}],[{0}].[{2}],[{0}].[{3}],[{0}].[{4}],[{0}].[{5}] FROM [{0}]", base.es.Source, User.ColumnNames.Id, User.ColumnNames.DomainUserName, User.ColumnNames.FirstName, User.ColumnNames.LastName, User.ColumnNames.Email);
            statement.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", uiThemev7Member.es.Source, base.es.Source, User.ColumnNames.Id, UIThemev7Member.ColumnNames.UserId);
            statement.AppendFormat(" WHERE [{0}].[{1}] = @uiThemev7Id", uiThemev7Member.es.Source, UIThemev7Member.ColumnNames.UIThemev7Id);
            statement.AppendFormat(" ORDER BY [{0}].[{1}]", base.es.Source, User.ColumnNames.DomainUserName);

            esParameters parms = new esParameters();
            parms.Add("uiThemev7Id", uiThemev7Id);

            return base.Load(esQueryType.Text, statement.ToString(), parms);
        }

        public override void Save()
        {
            // Accounts that back an API connection must not be edited or deleted. Collect the ids
            // of all modified or deleted rows first and check them before running the normal save.
            List<Guid> apiUserIds = new List<Guid>();
            bool hasDeletion = false;
            // The current row filter is saved so it can be restored in finally even if enumeration
            // throws.
            DataViewRowState originalFilter = this.RowStateFilter;
            try
            {
                // Widening the filter to include deleted rows is what lets the loop below see
                // deletions, which the default view hides.
                this.RowStateFilter = DataViewRowState.Unchanged | DataViewRowState.Added
                    | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent;
                foreach (User entry in this)
                {
                    if (entry.es.RowState == DataRowState.Modified || entry.es.RowState == DataRowState.Deleted)
                    {
                        hasDeletion = hasDeletion || entry.es.RowState == DataRowState.Deleted;
                        // The original Id is read because a modified row could have had its key
                        // changed, and the check must use the stored account.
                        object originalId = entry.GetOriginalColumnValue(User.ColumnNames.Id, DataRowVersion.Original);
                        if (originalId != null && originalId != DBNull.Value)
                        {
                            apiUserIds.Add((Guid)originalId);
                        }
                    }
                }
            }
            finally
            {
                this.RowStateFilter = originalFilter;
            }

            // Any single account backing an API connection blocks the whole save, including
            // unrelated changes in the same collection.
            if (apiUserIds.Count > 0
                && new Integration.CapturePoint.IntegrationClientManager().GetBackingServiceUserIds(apiUserIds).Count > 0)
            {
                // The message depends on whether any row was deleted, so a mixed batch of edits
                // and deletions reports the deletion message.
                throw new InvalidOperationException(hasDeletion
                    ? "This account belongs to an API connection and cannot be deleted. Revoke the connection instead; its service identity and audit history must be retained."
                    : "This account belongs to an API connection and cannot be edited. Manage or revoke the connection from Administration > API Connections.");
            }

            // Set the domain user name of each user, loading each domain's FQDN only once.
            Dictionary<Guid, string> domainFqdnCache = new Dictionary<Guid, string>();
            foreach (User user in this)
            {
                // Deleted rows are skipped because their values cannot be updated.
                if (user.es.RowState == DataRowState.Deleted) { continue; }

                if (user.ActiveDirectoryDomainId.HasValue)
                {
                    if (!domainFqdnCache.ContainsKey(user.ActiveDirectoryDomainId.Value))
                    {
                        ActiveDirectoryDomain ad = new ActiveDirectoryDomain();
                        ad.LoadByPrimaryKey(user.ActiveDirectoryDomainId.Value);
                        // The cache key is the loaded domain's Id; if the domain row is missing,
                        // ad.Id.Value throws here.
                        domainFqdnCache.Add(ad.Id.Value, ad.Fqdn);
                    }
                    // The stored name takes the form FQDN\UserName, for example
                    // "corp.local\jsmith"; users without a domain keep the plain user name.
                    user.SetDomainUserName(domainFqdnCache[user.ActiveDirectoryDomainId.Value] + "\\" + user.UserName);
                }
                else
                {
                    user.SetDomainUserName(user.UserName);
                }
            }

            // The base save runs only after the API check and the domain names are set, so every
            // row written carries an up-to-date domain user name.
            base.Save();
        }

        public UserCollection()
        {
        }

        /// <summary>
        /// Converts the collection to a List of T.
        /// </summary>
        /// <param name="coll"></param>
        /// <returns></returns>
        public static implicit operator List<User> (UserCollection coll)
        {
            List<User> list = new List<User>();
            foreach (User entity in coll)
                list.Add(entity);
            return list;
        }  
		/// <summary>
		/// Gets the current Meta.
		/// </summary>
		protected override EntitySpaces.Interfaces.IMetadata Meta
		{
			get
			{
				return UserMetadata.Meta();
			}
		}
		
		protected override esDynamicQuery GetDynamicQuery()
		{
			// The query is created lazily and bound to this collection through InitQuery so that
			// loading it fills this collection.
			if(this.query == null)
			{
				this.query = new UserQuery();
				this.InitQuery(this.query);			
			}
			return this.query;
		}
		
		protected override esEntity CreateEntityForCollection(DataRow row)
		{
			return new User(row);
		}

		protected override esEntity CreateEntity()
		{
			return new User();
		}

        [System.ComponentModel.Browsable(false)]
		public UserQuery Query
		{
			get
			{
				if(this.query == null)
				{
					this.query = new UserQuery();
					this.InitQuery(this.query);
				}
				return this.query;
			}
		}
		
		public void QueryReset()
		{
			// Clearing the query drops any accumulated Where, OrderBy and paging state so the next
			// load starts fresh.
			query = null;
		}
		
		public bool Load(UserQuery query)
		{
			// The supplied query replaces the current one and is rebound so its results populate
			// this collection.
			this.query = query;
			this.InitQuery(this.query);
			return Query.Load();
		}		

		
	    public User AddNew()
		{
			User entity = this.AddNewEntity() as User;
			return entity;
		}		
		
		public User FindByPrimaryKey(Guid id)
		{
			return base.FindByPrimaryKey((object)id) as User;
		}

		#region IEnumerable<User>Members

		IEnumerator<User> IEnumerable<User>.GetEnumerator()
		{
			System.Collections.IEnumerable enumerable = (System.Collections.IEnumerable)this;
			System.Collections.IEnumerator enumerator = enumerable.GetEnumerator();

			while(enumerator.MoveNext())
			{
				// Items that are not User come back as null from the as cast rather than throwing.
				yield return enumerator.Current as User;
			}

			yield break;
		}

		#endregion
	}
}
