using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using EntitySpaces.Core;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.BusinessObjects
{
  [Serializable]
  [System.Xml.Serialization.XmlType("CatalogCollection")]
  public class CatalogCollection : esCatalogCollection, System.Collections.Generic.IEnumerable<Catalog>
  {
    private CatalogQuery query;

    /// <summary>
    /// Overridden to apply default sorting to all collections.
    /// </summary>
    /// <returns></returns>
    public override bool LoadAll()
    {
      // This adds the Name sort to this collection's Query, so any conditions already set on it
      // still apply.
      Query.OrderBy(this.Query.Name.Ascending);
      return base.LoadAll();
    }

    /// <summary>
    /// Given a set of catalog IDs, loads their names into a dictionary mapping each catalog ID to its name.
    /// </summary>
    /// <remarks>
    /// Loads in batches of 1000 IDs to stay under SQL Server's 2100 parameter limit
    /// when using IN clauses.
    /// </remarks>
    /// <param name="catalogIds">The catalog IDs to look up.</param>
    /// <returns>A dictionary mapping catalog IDs to their names. Catalog IDs not found in the database
    /// will not appear in the dictionary.</returns>
    public static Dictionary<Guid, string> GetNamesByIds(IEnumerable<Guid> catalogIds)
    {
      var result = new Dictionary<Guid, string>();
      if (catalogIds == null)
      {
        return result;
      }

      // Duplicates are removed before batching so no parameter slot is spent on a repeated id. For
      // example, 2500 distinct ids run as three queries of 1000, 1000 and 500.
      var distinctIds = catalogIds.Distinct().ToList();
      if (distinctIds.Count == 0)
      {
        return result;
      }

      // With 1000 per batch, each IN clause stays under SQL Server's limit of 2100 parameters per
      // command.
      var batchSize = 1000;
      for (int skip = 0; skip < distinctIds.Count; skip += batchSize)
      {
        var batch = distinctIds.Skip(skip).Take(batchSize).ToList();
        // Each batch uses a new collection, so one batch's query conditions never build up on the
        // next.
        var coll = new CatalogCollection();
        coll.Query.Select(coll.Query.Id, coll.Query.Name);
        coll.Query.Where(coll.Query.Id.In(batch.Select(x => x.ToString()).ToArray()));
        coll.Query.Load();
        foreach (Catalog cm in coll)
        {
          // Rows without an Id are skipped. Keys are assigned rather than added, so a repeated row
          // cannot throw.
          if (cm.Id.HasValue)
          {
            result[cm.Id.Value] = cm.Name;
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Applies the list view filter to the query. Matches against catalog name and description.
    /// </summary>
    private void ApplyListFilter(string filter)
    {
      // The filter text goes inside the % wildcards as given. Name and description are joined by
      // OR, so a match in either one is enough.
      Query.Where(
        Query.Or(
          Query.Name.Like($"%{filter}%"),
          Query.Description.Like($"%{filter}%")));
    }

    /// <summary>
    /// Loads a single page of catalogs matching the filter with alphabetical sorting.
    /// If the filter is empty or whitespace, all catalogs are returned (paginated).
    /// </summary>
    /// <param name="filter">Optional text to filter by (matches name or description).</param>
    /// <param name="pageNumber">The 1-based page number to retrieve.</param>
    /// <param name="pageSize">Number of records per page.</param>
    /// <param name="totalCount">Returns the total number of catalogs matching the filter across all pages.</param>
    /// <returns>True if at least one record was loaded; otherwise false.</returns>
    public bool LoadPage(string filter, int pageNumber, int pageSize, out int totalCount)
    {
      // Page numbers below 1 and sizes below 1 are raised to 1 rather than rejected. For example,
      // page 0 with size -5 loads page 1 with one row.
      if (pageNumber < 1) { pageNumber = 1; }
      if (pageSize < 1) { pageSize = 1; }

      bool hasFilter = !string.IsNullOrWhiteSpace(filter);

      // Get total count for pager
      totalCount = CountByFilter(filter, hasFilter);
      // When nothing matches, the page query is skipped and the collection is left unloaded.
      if (totalCount == 0) { return false; }

      // The same filter is applied here as in the count, so totalCount and the pages describe the
      // same set of rows.
      if (hasFilter) { ApplyListFilter(filter); }

      // Sorting by Name keeps page boundaries stable between requests. Without an ORDER BY, paging
      // could repeat or skip rows.
      Query.OrderBy(Query.Name.Ascending);
      Query.es.PageNumber = pageNumber;
      Query.es.PageSize = pageSize;
      return Query.Load();
    }

    /// <summary>
    /// Counts catalogs matching the optional filter without loading entity data.
    /// </summary>
    private static int CountByFilter(string filter, bool hasFilter)
    {
      var coll = new CatalogCollection();
      if (hasFilter) { coll.ApplyListFilter(filter); }
      coll.Query.es.CountAll = true;
      // The cast assumes ExecuteScalar returns a boxed int for CountAll.
      return (int)coll.Query.ExecuteScalar();
    }

    /// <summary>
    /// Gets the total number of catalogs in the system.
    /// </summary>
    /// <returns>The total count of all catalogs.</returns>
    public static int TotalCatalogs
    {
      get
      {
        // Every read of this property runs a COUNT against the database; nothing is cached.
        var coll = new CatalogCollection();
        var query = coll.Query;
        query.es.CountAll = true;
        return (int)query.ExecuteScalar();
      }
    }

    /// <summary>
    /// Loads all catalogs a given user is a member of
    /// </summary>
    /// <param name="user">User</param>
    /// <param name="permission">If specified, limits to catalogs where user has permission. If null or empty, no additional limits.</param>
    /// <param name="includeCreator">If true, also includes catalogs where the user is the creator of an existing document, effectively
    /// giving the creator the permission.</param>
    /// <param name="fieldsToReturn">Fields to return.</param>
    public bool LoadCatalogsByMembershipAndOptionalPermission(
      User user,
      string permission,
      bool includeCreator,
      params esQueryItem[] fieldsToReturn)
    {
      // Guest users see catalogs containing shared documents, regardless of permissions
      if (user.IsGuest && permission == "AllowDocView")
      {
        return LoadCatalogsForGuestBySharedDocuments(user);
      }

      EntitySpaces.Interfaces.esParameters parms;
      var sql = CatalogsByMembershipAndOptionalPermission_BuildSql(user, permission, includeCreator, fieldsToReturn, true, out parms);
      return Load(EntitySpaces.Interfaces.esQueryType.SQL, sql.ToString(), parms);
    }

    /// <summary>
    /// Loads the catalogs in which the given users have search permission, using a bounded query
    /// that honors the given timeout and cancellation token.
    /// </summary>
    /// <param name="user">The current user.</param>
    /// <param name="includeCreator">Passed straight through to the permission sub-queries.</param>
    /// <param name="substituteUserIds">User ids whose permission rows should also match.</param>
    /// <param name="timeoutSeconds">SqlCommand.CommandTimeout in seconds.</param>
    /// <param name="cancellationToken">Observed by the bounded query loader.</param>
    /// <param name="catalogIds">Optional explicit catalog set. When supplied, the results are
    /// restricted to these catalog IDs.</param>
    /// <returns>True if at least one catalog was loaded; otherwise false.</returns>
    public bool LoadSearchCatalogs(
      User user,
      bool includeCreator,
      Guid[] substituteUserIds,
      int timeoutSeconds,
      System.Threading.CancellationToken cancellationToken,
      Guid[] catalogIds = null)
    {
      // Cancellation is checked before the substitute list or any SQL is looked at, so a request
      // that was already cancelled throws instead of returning false.
      cancellationToken.ThrowIfCancellationRequested();

      // No user ids to search on behalf of, so there is nothing to load.
      if (substituteUserIds == null || substituteUserIds.Length == 0) { return false; }

      EntitySpaces.Interfaces.esParameters parms;
      // The permission is fixed to AllowDocSearch, and the ORDER BY is kept, so the loaded rows
      // come back sorted by Name.
      var sql = CatalogsByMembershipAndOptionalPermission_BuildSql(
        user, "AllowDocSearch", includeCreator, null, true, out parms, substituteUserIds, catalogIds);
      // BoundedSqlQuery runs the SQL text directly rather than through Load, which is what lets
      // the timeout and the cancellation token apply to this query.
      var dt = BoundedSqlQuery.Load(sql, parms, timeoutSeconds, cancellationToken);
      // The rows are only in a DataTable at this point. They do not become Catalog entities in
      // this collection until OnQueryLoaded receives them.
      OnQueryLoaded(dt);
      return dt.Rows.Count > 0;
    }

    /// <summary>
    /// Shared SQL builder for catalog queries based on user membership and optional permission.
    /// </summary>
    /// <param name="user">User.</param>
    /// <param name="permission">If specified, limits to catalogs where user has permission. If null or empty, no additional limits.</param>
    /// <param name="includeCreator">If true, also includes catalogs where the user is the creator of an existing document.</param>
    /// <param name="fieldsToReturn">Fields to return.</param>
    /// <param name="includeOrderByClause">If true, adds an ORDER BY clause.</param>
    /// <param name="parms">Generated query parameters.</param>
    /// <param name="substituteUserIdsOverride">
    /// If supplied (not null), uses this list of user ids instead of
    /// UserSubstitute.GetUserIdsForWhichUserIsSubstitute.
    /// </param>
    /// <param name="catalogIds">
    /// If supplied (not null), restricts every UNION branch to the listed Catalog ids.
    /// </param>
    private string CatalogsByMembershipAndOptionalPermission_BuildSql(
      User user,
      string permission,
      bool includeCreator,
      esQueryItem[] fieldsToReturn,
      bool includeOrderByClause,
      out EntitySpaces.Interfaces.esParameters parms,
      Guid[] substituteUserIdsOverride = null,
      Guid[] catalogIds = null)
    {
      // A non-null override, even an empty one, replaces the substitute lookup completely. The
      // resulting userIds list drives both the IN clause text and its parameter values below, so
      // both must come from this same list.
      var userIds = substituteUserIdsOverride ?? UserSubstitute.GetUserIdsForWhichUserIsSubstitute(user.Id.Value);
      var docType = new DocType();
      var docTypePermission = new DocTypePermission();
      var groupMembership = new GroupMembership();
      var document = new Document();

      // This produces only the parameter placeholders for the IN list. Line 335 adds the matching
      // values from the same userIds, so the two calls must stay paired.
      string userIdInClause = Common.GetUserIdInClauseParams(userIds);

      // Build SELECT clause
      StringBuilder selectClause = new StringBuilder();
      // Formatting String.Empty into the string just yields "SELECT ", and the column list is
      // appended after it.
      selectClause.AppendFormat("SELECT {0}", String.Empty);
      if (fieldsToReturn == null || fieldsToReturn.Count() == 0)
      {
        selectClause.AppendFormat("[{0}].*", this.es.Source);
      }
      else
      {
        foreach (var col in fieldsToReturn)
        {
          selectClause.AppendFormat("[{0}].[{1}],",
            this.es.Source, col.ToString());
        }
        if (includeOrderByClause)
        {
          // If Name wasn't already in the fields to return, add it for the ORDER BY clause
          bool isNameInFieldsToReturn = fieldsToReturn.Any(col => String.Compare(col, CatalogMetadata.ColumnNames.Name, StringComparison.InvariantCultureIgnoreCase) == 0);
          if (!isNameInFieldsToReturn)
          {
            // The outer query sorts on [Catalog].[Name] of the derived table, so each UNION branch
            // has to expose Name even when the caller did not ask for it. Otherwise the ORDER BY
            // fails.
            selectClause.AppendFormat("[{0}].[{1}],", this.es.Source, CatalogMetadata.ColumnNames.Name);
          }
        }
        // Removes trailing comma
        selectClause.Remove(selectClause.Length - 1, 1);
      }

      // Build FROM clause
      StringBuilder fromClause = new StringBuilder();
      fromClause.AppendFormat(" FROM [{0}]", this.es.Source);
      fromClause.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
        docType.es.Source, this.es.Source, CatalogMetadata.ColumnNames.Id, DocTypeMetadata.ColumnNames.CatalogId);
      fromClause.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
        docTypePermission.es.Source, docType.es.Source, DocTypeMetadata.ColumnNames.Id, DocTypePermissionMetadata.ColumnNames.DocTypeId);

      // Build WHERE clause
      StringBuilder whereClause = new StringBuilder();
      // Each optional condition below ends in "AND ". Every UNION branch then appends its own
      // condition, which completes the WHERE. If that branch condition were removed, the SQL would
      // end in a dangling AND.
      whereClause.AppendFormat(" WHERE ");

      // A null or empty catalogIds adds no restriction at all; it does not mean "match nothing".
      // Duplicates are removed first, so { a, a, b } becomes IN ('a','b').
      if (catalogIds != null && catalogIds.Length > 0)
      {
        // Inline GUIDs (not parameterized); formatting as "D" keeps the values safe.
        var catalogIdSet = catalogIds.Distinct()
          .Select(id => "'" + id.ToString("D") + "'")
          .ToArray();
        whereClause.AppendFormat(" [{0}].[{1}] IN ({2}) AND ",
          this.es.Source, CatalogMetadata.ColumnNames.Id, string.Join(",", catalogIdSet));
      }

      if (!string.IsNullOrEmpty(permission))
      {
        // The permission is used as a column name rather than a value, so it cannot be a SQL
        // parameter. Doubling "]" keeps the name inside the brackets; for example, "AllowDocView"
        // becomes [DocTypePermission].[AllowDocView] = 1.
        whereClause.AppendFormat(" [{0}].[{1}] = 1 AND ",
          docTypePermission.es.Source, permission.Replace("]", "]]"));
      }

      // part where users have access.
      // we intersect these with the includecreator info at a lower level in the query.
      StringBuilder userPortion = new StringBuilder();
      userPortion.AppendFormat(" {0} ", selectClause.ToString());
      userPortion.AppendFormat(" {0} ", fromClause.ToString());
      userPortion.AppendFormat(" {0} ", whereClause.ToString());
      // This is the user branch. A permission row counts when its Type is User and its UserId is
      // one of the substitute ids.
      userPortion.AppendFormat(" ([{0}].[{1}] = '{2}' AND [{0}].[{3}] IN ({4}))",
        docTypePermission.es.Source,
        DocTypePermissionMetadata.ColumnNames.Type, GuidType.User.ToString(),
        DocTypePermissionMetadata.ColumnNames.UserId, userIdInClause);


      // add an OR for when groups are involved
      StringBuilder groupPortion = new StringBuilder();
      // Every branch repeats the same select, from and where text, so the branches have identical
      // column lists. UNION requires this.
      groupPortion.AppendFormat(" UNION {0} ", selectClause.ToString());
      groupPortion.AppendFormat(" {0} ", fromClause.ToString());
      groupPortion.AppendFormat(" {0} ", whereClause.ToString());
      // This is the group branch. A permission row of Type Group counts when any of the ids is a
      // member of that row's group. EXISTS is used so that several matching memberships do not
      // multiply the rows.
      groupPortion.AppendFormat(" ([{0}].[{1}] = '{2}' AND EXISTS (SELECT 1 FROM [{3}] WHERE [{3}].[{6}] = [{0}].[{7}] AND [{3}].[{4}] IN ({5})))",
        docTypePermission.es.Source,
        DocTypePermissionMetadata.ColumnNames.Type, GuidType.Group.ToString(),
        groupMembership.es.Source, GroupMembershipMetadata.ColumnNames.UserId, userIdInClause,
        GroupMembershipMetadata.ColumnNames.GroupId, DocTypePermissionMetadata.ColumnNames.GroupId);


      StringBuilder creatorPortion = new StringBuilder();
      // When includeCreator is false, this stays empty and the UNION has only the user and group
      // branches.
      if (includeCreator)
      {
        creatorPortion.AppendFormat(" UNION {0} ", selectClause.ToString());
        creatorPortion.AppendFormat(" {0} ", fromClause.ToString());
        creatorPortion.AppendFormat(" {0} ", whereClause.ToString());
        // This is the creator branch. A permission row of Type Creator applies to a doc type when
        // any of the ids created at least one document of that type. Without such a document, the
        // row grants nothing.
        creatorPortion.AppendFormat(" ([{0}].[{1}] = '{2}' AND EXISTS (SELECT 1 FROM [{5}] AS [CreatorDocument] WHERE [CreatorDocument].[{6}] = [{0}].[{7}] AND [CreatorDocument].[{3}] IN ({4})))",
          docTypePermission.es.Source,
          DocTypePermissionMetadata.ColumnNames.Type, GuidType.Creator.ToString(),
          DocumentMetadata.ColumnNames.CreatedByUserId, userIdInClause,
          document.es.Source,
          DocumentMetadata.ColumnNames.DocTypeId, DocTypePermissionMetadata.ColumnNames.DocTypeId);
      }

      // Form the full Query
      StringBuilder sql = new StringBuilder();
      // The branches overlap when a catalog is reached in more than one way, and a catalog with
      // several doc types or permission rows appears more than once within a branch. DISTINCT over
      // the outer set leaves one row per catalog.
      sql.AppendFormat("SELECT DISTINCT [{0}].*", this.es.Source.ToString());
      // The UNION is wrapped as a derived table named after the catalog table. That is why the
      // outer SELECT and ORDER BY can still refer to it as [Catalog].
      sql.AppendFormat(" FROM ( {0}{1}{2} )", userPortion.ToString(), groupPortion.ToString(), creatorPortion.ToString());
      sql.AppendFormat(" AS [{0}]", this.es.Source);
      // Callers that wrap this SQL in another query pass false, since SQL Server rejects an ORDER
      // BY inside a derived table without TOP.
      if (includeOrderByClause)
      {
        sql.AppendFormat(" ORDER BY [{0}].[{1}]", this.es.Source, CatalogMetadata.ColumnNames.Name);
      }

      parms = new EntitySpaces.Interfaces.esParameters();
      Common.AddUserIdInClauseParamValues(parms, userIds);
      // @userId is always added, even though the SQL above builds its user filter from the
      // IN-clause parameters.
      parms.Add("userId", user.Id.Value);
      return sql.ToString();
    }

    /// <summary>
    /// Gets the count of catalogs for a given user membership and optional permission
    /// </summary>
    /// <param name="user">User</param>
    /// <param name="permission">If specified, limits to catalogs where user has permission. If null or empty, no additional limits.</param>
    /// <param name="includeCreator">If true, also includes catalogs where the user is the creator of an existing document, effectively
    /// giving the creator the permission.</param>
    public int GetCountForCatalogsByMembershipAndOptionalPermission(User user, string permission, bool includeCreator)
    {
      // Guest users see catalogs containing shared documents, regardless of permissions
      if (user.IsGuest && permission == "AllowDocView")
      {
        return GetCountForCatalogsForGuestBySharedDocuments(user);
      }

      EntitySpaces.Interfaces.esParameters parms;
      StringBuilder sql2 = new StringBuilder();
      sql2.AppendLine("SELECT COUNT(0) FROM (");
      // Only Id is selected and ordering is turned off, because this SQL becomes the derived table
      // CoreQuery. Its count is therefore one per distinct catalog.
      sql2.AppendLine(CatalogsByMembershipAndOptionalPermission_BuildSql(user, permission, includeCreator, new esQueryItem[] { Query.Id }, false, out parms));
      sql2.AppendLine(") AS CoreQuery");
      return (int)ExecuteScalar(EntitySpaces.Interfaces.esQueryType.SQL, sql2.ToString(), parms);
    }

    /// <summary>
    /// Loads catalogs that are accessible by the given guest user through shared documents.
    /// This bypasses normal permission checks and returns all catalogs that contain shared documents.
    /// </summary>
    /// <param name="user">The guest user.</param>
    /// <returns>True if at least one catalog was found; otherwise false.</returns>
    public bool LoadCatalogsForGuestBySharedDocuments(User user)
    {
      EntitySpaces.Interfaces.esParameters parms;
      var sql = CatalogsForGuestBySharedDocuments_BuildSql(user, false, out parms);
      return Load(EntitySpaces.Interfaces.esQueryType.SQL, sql, parms);
    }

    /// <summary>
    /// Builds SQL for catalogs that are accessible by a guest user through shared documents.
    /// </summary>
    private string CatalogsForGuestBySharedDocuments_BuildSql(User user, bool isForCount, out EntitySpaces.Interfaces.esParameters parms)
    {
      var docType = new DocType();
      var document = new Document();
      var workQueueDocument = new WorkQueueDocument();

      StringBuilder sql = new StringBuilder();

      if (isForCount)
      {
        // Joining through documents gives one row per shared document, so COUNT(DISTINCT Id)
        // counts catalogs rather than documents. For example, 3 shared documents in one catalog
        // count as 1.
        sql.AppendFormat("SELECT COUNT(DISTINCT [{0}].[{1}]) FROM [{0}]",
          this.es.Source, CatalogMetadata.ColumnNames.Id);
      }
      else
      {
        sql.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", this.es.Source);
      }

      // Catalog -> DocType (all doc types in the catalog)
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
        docType.es.Source, this.es.Source, CatalogMetadata.ColumnNames.Id,
        DocTypeMetadata.ColumnNames.CatalogId);

      // DocType -> Document
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
        document.es.Source, docType.es.Source, DocTypeMetadata.ColumnNames.Id,
        DocumentMetadata.ColumnNames.DocTypeId);

      // Document -> WorkQueueDocument for shared documents assigned to this guest user
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
        workQueueDocument.es.Source, document.es.Source, DocumentMetadata.ColumnNames.Id,
        WorkQueueDocumentMetadata.ColumnNames.DocumentId);
      // These conditions sit in the ON of inner joins, so they filter the same way a WHERE would.
      // Only shared work-queue entries assigned to @userId are kept.
      sql.AppendFormat("  AND [{0}].[{1}] = 1",
        workQueueDocument.es.Source, WorkQueueDocumentMetadata.ColumnNames.Shared);
      sql.AppendFormat("  AND [{0}].[{1}] = @userId",
        workQueueDocument.es.Source, WorkQueueDocumentMetadata.ColumnNames.UserId);

      // WorkQueueDocument -> User (guest user)
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
        user.es.Source, workQueueDocument.es.Source, WorkQueueDocumentMetadata.ColumnNames.UserId,
        UserMetadata.ColumnNames.Id);
      // The join to the user table requires the work-queue user to be flagged as a guest. If a
      // non-guest id were passed, nothing would match.
      sql.AppendFormat("  AND [{0}].[{1}] = 1",
        user.es.Source, UserMetadata.ColumnNames.Guest);

      parms = new EntitySpaces.Interfaces.esParameters();
      // This is the only parameter the guest SQL uses, and it must be named "userId" to match
      // @userId above.
      parms.Add("userId", user.Id.Value);
      return sql.ToString();
    }

    /// <summary>
    /// Gets the count of catalogs for a guest user that are accessible through shared documents.
    /// </summary>
    public int GetCountForCatalogsForGuestBySharedDocuments(User user)
    {
      EntitySpaces.Interfaces.esParameters parms;
      var sql = CatalogsForGuestBySharedDocuments_BuildSql(user, true, out parms);
      return (int)ExecuteScalar(EntitySpaces.Interfaces.esQueryType.SQL, sql, parms);
    }

    /// <summary>
    /// Loads all catalogs the given user is a Catalog Admin of
    /// </summary>
    public bool LoadCatalogsByCatalogAdminMembership(Guid userId, params esQueryItem[] fieldsToReturn)
    {
      var catalogAdminMembership = new CatalogAdminMembership();

      StringBuilder sql = new StringBuilder();
      sql.AppendFormat("SELECT DISTINCT {0}", String.Empty);
      if (fieldsToReturn == null || fieldsToReturn.Count() == 0)
      {
        sql.AppendFormat("[{0}].*", this.es.Source);
      }
      else
      {
        foreach (var col in fieldsToReturn)
        {
          sql.AppendFormat("[{0}].[{1}],",
            this.es.Source, col.ToString());
        }
        // If Name wasn't already in the fields to return, add it for the ORDER BY clause
        bool isNameInFieldsToReturn = fieldsToReturn.Any(col => String.Compare(col, CatalogMetadata.ColumnNames.Name, StringComparison.InvariantCultureIgnoreCase) == 0);
        if (!isNameInFieldsToReturn)
        {
          sql.AppendFormat("[{0}].[{1}],", this.es.Source, CatalogMetadata.ColumnNames.Name);
        }
        // Removes trailing comma
        sql.Remove(sql.Length - 1, 1);
      }

      sql.AppendFormat(" FROM [{0}]", this.es.Source);
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
        catalogAdminMembership.es.Source, this.es.Source, CatalogMetadata.ColumnNames.Id, CatalogAdminMembershipMetadata.ColumnNames.CatalogId);
      // Only direct catalog-admin membership rows for @userId count.
      sql.AppendFormat("  WHERE [{0}].[{1}] = @userId",
        catalogAdminMembership.es.Source, CatalogAdminMembershipMetadata.ColumnNames.UserId);
      sql.AppendFormat("  ORDER BY [{0}].[{1}]",
        this.es.Source, CatalogMetadata.ColumnNames.Name);

      var parms = new EntitySpaces.Interfaces.esParameters();
      parms.Add("userId", userId);

      return this.Load(EntitySpaces.Interfaces.esQueryType.SQL, sql.ToString(), parms);
    }

    /// <summary>
    /// Loads all available catalogs for assignment to the given Catalog Admin. Uses SQL for superior
    /// efficiency.
    /// </summary>
    public bool LoadAvailableCatalogsForCatalogAdminMembership(Guid userId, params esQueryItem[] fieldsToReturn)
    {
      var catalogAdminMembership = new CatalogAdminMembership();

      StringBuilder sql = new StringBuilder();
      sql.AppendFormat("SELECT DISTINCT {0}", String.Empty);
      if (fieldsToReturn == null || fieldsToReturn.Count() == 0)
      {
        sql.AppendFormat("[{0}].*", this.es.Source);
      }
      else
      {
        foreach (var col in fieldsToReturn)
        {
          sql.AppendFormat("[{0}].[{1}],",
            this.es.Source, col.ToString());
        }
        // If Name wasn't already in the fields to return, add it for the ORDER BY clause
        bool isNameInFieldsToReturn = fieldsToReturn.Any(col => String.Compare(col, CatalogMetadata.ColumnNames.Name, StringComparison.InvariantCultureIgnoreCase) == 0);
        if (!isNameInFieldsToReturn)
        {
          sql.AppendFormat("[{0}].[{1}],", this.es.Source, CatalogMetadata.ColumnNames.Name);
        }
        // Removes trailing comma
        sql.Remove(sql.Length - 1, 1);
      }

      sql.AppendFormat(" FROM [{0}]", this.es.Source);
      // The outer join keeps every catalog. The IS NULL test below then keeps only those without a
      // membership row for this user, which are the catalogs not yet assigned.
      sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
        catalogAdminMembership.es.Source, this.es.Source, CatalogMetadata.ColumnNames.Id, CatalogAdminMembershipMetadata.ColumnNames.CatalogId);
      // Note: We have to put this here, in the ON clause, rather than in the WHERE clause, or we'll get no results because
      // the UserId is only NULL if there's no outer join match.
      sql.AppendFormat("  AND [{0}].[{1}] = @userId", catalogAdminMembership.es.Source, CatalogAdminMembershipMetadata.ColumnNames.UserId);
      sql.AppendFormat(" WHERE [{0}].[{1}] IS NULL", catalogAdminMembership.es.Source, CatalogAdminMembershipMetadata.ColumnNames.UserId);
      sql.AppendFormat(" ORDER BY [{0}].[{1}]",
        this.es.Source, CatalogMetadata.ColumnNames.Name);

      var parms = new EntitySpaces.Interfaces.esParameters();
      parms.Add("userId", userId);

      return this.Load(EntitySpaces.Interfaces.esQueryType.SQL, sql.ToString(), parms);
    }

    /// <summary>
    /// This loads the catalogs where the user, directly or through a group, may add documents to a
    /// doc type that has an enabled capture form which is not a dynamic submit-only form.
    /// </summary>
    public bool LoadCatalogsWhereUserCanAddDocumentsAndCaptureFormsExist(Guid userId)
    {
      DocType docType = new DocType();
      DocTypeCaptureForm docTypeCaptureForm = new DocTypeCaptureForm();
      DocTypePermission docTypePermission = new DocTypePermission();
      GroupMembership groupMembership = new GroupMembership();
      // Query the current object
      // using a SQL Where clause to get all matching records from the table
      var sql = string.Format(@"SELECT DISTINCT [{0}].* 
FROM [{0}] 
INNER JOIN [{1}] ON [{2}].[{3}] = [{4}].[{5}]
INNER JOIN [{6}] ON [{7}].[{8}] = [{9}].[{10}] 
INNER JOIN [{11}] ON [{12}].[{13}] = [{14}].[{15}] 
LEFT OUTER JOIN [{16}] ON [{17}].[{18}] = [{19}].[{20}]
  AND [{21}].[{22}] IS NOT NULL 
WHERE ([{23}].[{24}] = @userId OR [{25}].[{26}] = @userId)
  AND [{27}].[{28}] = 1
  AND [{29}].[{30}] = 1
  AND [{31}].[{32}] = 0 
ORDER BY [{33}].[{34}]",
      /*0*/this.es.Source, //[0] - Catalog table
      /*1*/docType.es.Source, //[1] - DocType table
      /*2*/this.es.Source, //[2] - Catalog table
      /*3*/CatalogMetadata.ColumnNames.Id, //[3] - Catalog.Id
      /*4*/docType.es.Source, //[4] - DocType table
      /*5*/DocTypeMetadata.ColumnNames.CatalogId, //[5] - DocType.CatalogId
      /*6*/docTypeCaptureForm.es.Source, //[6] - DocTypeCaptureForm table
      /*7*/docType.es.Source, //[7] - DocType table
      /*8*/DocTypeMetadata.ColumnNames.Id, //[8] - DocType.Id
      /*9*/docTypeCaptureForm.es.Source, //[9] - DocTypeCaptureForm table
      /*10*/DocTypeCaptureFormMetadata.ColumnNames.DocTypeId, //[10] - DocTypeCaptureForm.DocTypeId
      /*11*/docTypePermission.es.Source, //[11] - DocTypePermission table
      /*12*/docType.es.Source, //[12] - DocType table
      /*13*/DocTypeMetadata.ColumnNames.Id, //[13] - DocType.Id
      /*14*/docTypePermission.es.Source, //[14] - DocTypePermission table
      /*15*/DocTypePermissionMetadata.ColumnNames.DocTypeId, //[15] - DocTypePermission.DocTypeId
      /*16*/groupMembership.es.Source, //[16] - GroupMembership table
      /*17*/docTypePermission.es.Source, //[17] - DocTypePermission table
      /*18*/DocTypePermissionMetadata.ColumnNames.GroupId, //[18] - DocTypePermission.GroupId
      /*19*/groupMembership.es.Source, //[19] - GroupMembership table
      /*20*/GroupMembershipMetadata.ColumnNames.GroupId, //[20] - GroupMembership.GroupId
      /*21*/groupMembership.es.Source, //[21] - GroupMembership table
      /*22*/GroupMembershipMetadata.ColumnNames.GroupId, //[22] - GroupMembership.GroupId
      /*23*/docTypePermission.es.Source, //[23] - DocTypePermission table
      /*24*/DocTypePermissionMetadata.ColumnNames.UserId, //[24] - DocTypePermission.UserId
      /*25*/groupMembership.es.Source, //[25] - GroupMembership table
      /*26*/GroupMembershipMetadata.ColumnNames.UserId, //[26] - GroupMembership.UserId
      /*27*/docTypePermission.es.Source, //[27] - DocTypePermission table
      /*28*/DocTypePermissionMetadata.ColumnNames.AllowDocAdd, //[28] - DocTypePermission.AllowDocAdd
      /*29*/docTypeCaptureForm.es.Source, //[29] - DocTypeCaptureForm table
      /*30*/DocTypeCaptureFormMetadata.ColumnNames.Enabled, //[30] - DocTypeCaptureForm.Enabled
      /*31*/docTypeCaptureForm.es.Source, //[31] - DocTypeCaptureForm table
      /*32*/DocTypeCaptureFormMetadata.ColumnNames.IsDynamicSubmitOnlyForm, //[32] - DocTypeCaptureForm.IsDynamicSubmitOnlyForm
      /*33*/this.es.Source, //[33] - Catalog table
      /*34*/CatalogMetadata.ColumnNames.Name //[34] - Catalog.Name
      );

      EntitySpaces.Interfaces.esParameters esParams = new EntitySpaces.Interfaces.esParameters();
      esParams.Add("userId", userId);

      // Execute the query
      return this.Load(EntitySpaces.Interfaces.esQueryType.SQL, sql, esParams);
    }

    /// <summary>
    /// Returns true of false the catalogs exist where user can add documents, and the catalogs have Capture Forms.
    /// </summary>
    /// <param name="userId">User Id</param>
    public static bool CatalogsExistWhereUserCanAddDocumentsAndCaptureFormsExist(Guid userId)
    {
      CatalogCollection catalogs = new CatalogCollection();
      DocType docType = new DocType();
      DocTypeCaptureForm docTypeCaptureForm = new DocTypeCaptureForm();
      DocTypePermission docTypePermission = new DocTypePermission();
      GroupMembership groupMembership = new GroupMembership();

      // Query the current object
      // using a SQL count
      var sql = string.Format(@"SELECT COUNT (DISTINCT [{0}].[{1}])
FROM [{0}] 
INNER JOIN [{2}] ON [{3}].[{4}] = [{5}].[{6}]
INNER JOIN [{7}] ON [{8}].[{9}] = [{10}].[{11}] 
INNER JOIN [{12}] ON [{13}].[{14}] = [{15}].[{16}] 
LEFT OUTER JOIN [{17}] ON [{18}].[{19}] = [{20}].[{21}]
  AND [{22}].[{23}] IS NOT NULL 
WHERE ([{24}].[{25}] = @userId OR [{26}].[{27}] = @userId)
  AND [{28}].[{29}] = 1
  AND [{30}].[{31}] = 1
  AND [{32}].[{33}] = 0",
      /*0*/catalogs.es.Source, //[0] - Catalog table
      /*1*/CatalogMetadata.ColumnNames.Id, //[1] - Catalog.Id
      /*2*/docType.es.Source, //[2] - DocType table
      /*3*/catalogs.es.Source, //[3] - Catalog table
      /*4*/CatalogMetadata.ColumnNames.Id, //[4] - Catalog.Id
      /*5*/docType.es.Source, //[5] - DocType table
      /*6*/DocTypeMetadata.ColumnNames.CatalogId, //[6] - DocType.CatalogId
      /*7*/docTypeCaptureForm.es.Source, //[7] - DocTypeCaptureForm table
      /*8*/docType.es.Source, //[8] - DocType table
      /*9*/DocTypeMetadata.ColumnNames.Id, //[9] - DocType.Id
      /*10*/docTypeCaptureForm.es.Source, //[10] - DocTypeCaptureForm table
      /*11*/DocTypeCaptureFormMetadata.ColumnNames.DocTypeId, //[11] - DocTypeCaptureForm.DocTypeId
      /*12*/docTypePermission.es.Source, //[12] - DocTypePermission table
      /*13*/docType.es.Source, //[13] - DocType table
      /*14*/DocTypeMetadata.ColumnNames.Id, //[14] - DocType.Id
      /*15*/docTypePermission.es.Source, //[15] - DocTypePermission table
      /*16*/DocTypePermissionMetadata.ColumnNames.DocTypeId, //[16] - DocTypePermission.DocTypeId
      /*17*/groupMembership.es.Source, //[17] - GroupMembership table
      /*18*/docTypePermission.es.Source, //[18] - DocTypePermission table
      /*19*/DocTypePermissionMetadata.ColumnNames.GroupId, //[19] - DocTypePermission.GroupId
      /*20*/groupMembership.es.Source, //[20] - GroupMembership table
      /*21*/GroupMembershipMetadata.ColumnNames.GroupId, //[21] - GroupMembership.GroupId
      /*22*/groupMembership.es.Source, //[22] - GroupMembership table
      /*23*/GroupMembershipMetadata.ColumnNames.GroupId, //[23] - GroupMembership.GroupId
      /*24*/docTypePermission.es.Source, //[24] - DocTypePermission table
      /*25*/DocTypePermissionMetadata.ColumnNames.UserId, //[25] - DocTypePermission.UserId
      /*26*/groupMembership.es.Source, //[26] - GroupMembership table
      /*27*/GroupMembershipMetadata.ColumnNames.UserId, //[27] - GroupMembership.UserId
      /*28*/docTypePermission.es.Source, //[28] - DocTypePermission table
      /*29*/DocTypePermissionMetadata.ColumnNames.AllowDocAdd, //[29] - DocTypePermission.AllowDocAdd
      /*30*/docTypeCaptureForm.es.Source, //[30] - DocTypeCaptureForm table
      /*31*/DocTypeCaptureFormMetadata.ColumnNames.Enabled, //[31] - DocTypeCaptureForm.Enabled
      /*32*/docTypeCaptureForm.es.Source, //[32] - DocTypeCaptureForm table
      /*33*/DocTypeCaptureFormMetadata.ColumnNames.IsDynamicSubmitOnlyForm //[33] - DocTypeCaptureForm.IsDynamicSubmitOnlyForm
      );

      EntitySpaces.Interfaces.esParameters esParams = new EntitySpaces.Interfaces.esParameters();
      esParams.Add("userId", userId);

      // Execute the query note we are creating this instance as an empty because Custom SQLs cannot have Where Params
      int count = (int)catalogs.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.SQL, sql, esParams);

      // Only existence matters here, so any positive count returns true.
      return (count > 0);
    }

    /// <summary>
    /// Loads the catalogs where user can add documents, and the catalogs have recognition zones.
    /// </summary>
    /// <param name="userId">User Id</param>
    public bool LoadCatalogsWhereUserCanAddDocumentsAndRecognitionZonesExist(Guid userId)
    {
      // The inner joins require a doc type with a field that has a recognition zone; the Enabled
      // test below then requires that zone to be enabled.
      DocType docType = new DocType();
      DocTypeField docTypeField = new DocTypeField();
      DocTypeFieldRecognitionZone docTypeFieldZone = new DocTypeFieldRecognitionZone();
      DocTypePermission docTypePermission = new DocTypePermission();
      GroupMembership groupMembership = new GroupMembership();
      StringBuilder sql = new StringBuilder();
      sql.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", this.es.Source);
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docType.es.Source, this.es.Source, CatalogMetadata.ColumnNames.Id, DocTypeMetadata.ColumnNames.CatalogId);
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeField.es.Source, docType.es.Source, DocTypeMetadata.ColumnNames.Id, DocTypeFieldMetadata.ColumnNames.DocTypeId);
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeFieldZone.es.Source, docTypeField.es.Source, DocTypeFieldMetadata.ColumnNames.Id, DocTypeFieldRecognitionZoneMetadata.ColumnNames.DocTypeFieldId);
      // Permissions are outer-joined, but the WHERE tests on permission columns turn these joins
      // into required matches.
      sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypePermission.es.Source, docType.es.Source, DocTypeMetadata.ColumnNames.Id, DocTypePermissionMetadata.ColumnNames.DocTypeId);
      // Group rows are joined only through a non-null group id. A user-type permission row
      // therefore matches only on its own UserId.
      sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{3}] IS NOT NULL", groupMembership.es.Source, docTypePermission.es.Source, DocTypePermissionMetadata.ColumnNames.GroupId, GroupMembershipMetadata.ColumnNames.GroupId);
      // The user qualifies either directly on the permission row or as a member of the
      // permission's group.
      sql.AppendFormat(" WHERE ([{0}].[{1}] = @userId OR [{2}].[{3}] = @userId)", docTypePermission.es.Source, DocTypePermissionMetadata.ColumnNames.UserId, groupMembership.es.Source, GroupMembershipMetadata.ColumnNames.UserId);
      sql.AppendFormat("  AND [{0}].[{1}] = 1", docTypePermission.es.Source, DocTypePermissionMetadata.ColumnNames.AllowDocAdd);
      sql.AppendFormat("  AND [{0}].[{1}] = 1", docTypeFieldZone.es.Source, DocTypeFieldRecognitionZoneMetadata.ColumnNames.Enabled);
      sql.AppendFormat(" ORDER BY [{0}].[{1}] ASC", this.es.Source, CatalogMetadata.ColumnNames.Name);

      EntitySpaces.Interfaces.esParameters esParams = new EntitySpaces.Interfaces.esParameters();
      esParams.Add("userId", userId);
      return this.Load(EntitySpaces.Interfaces.esQueryType.SQL, sql.ToString(), esParams);
    }

    /// <summary>
    /// Loads the catalogs where the user can search documents and a document type field
    /// is based on the given global field.
    /// </summary>
    public bool LoadCatalogsWhereUserCanSearchDocumentsAndGlobalFieldExists(Guid userId, Guid globalFieldId)
    {
      DocType docType = new DocType();
      DocTypeField docTypeField = new DocTypeField();
      DocTypePermission docTypePermission = new DocTypePermission();
      GroupMembership groupMembership = new GroupMembership();
      StringBuilder sql = new StringBuilder();
      sql.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", this.es.Source);
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docType.es.Source, this.es.Source, CatalogMetadata.ColumnNames.Id, DocTypeMetadata.ColumnNames.CatalogId);
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeField.es.Source, docType.es.Source, DocTypeMetadata.ColumnNames.Id, DocTypeFieldMetadata.ColumnNames.DocTypeId);
      sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypePermission.es.Source, docType.es.Source, DocTypeMetadata.ColumnNames.Id, DocTypePermissionMetadata.ColumnNames.DocTypeId);
      sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{3}] IS NOT NULL", groupMembership.es.Source, docTypePermission.es.Source, DocTypePermissionMetadata.ColumnNames.GroupId, GroupMembershipMetadata.ColumnNames.GroupId);
      sql.AppendFormat(" WHERE ([{0}].[{1}] = @userId OR [{2}].[{3}] = @userId)", docTypePermission.es.Source, DocTypePermissionMetadata.ColumnNames.UserId, groupMembership.es.Source, GroupMembershipMetadata.ColumnNames.UserId);
      sql.AppendFormat("  AND [{0}].[{1}] = 1", docTypePermission.es.Source, DocTypePermissionMetadata.ColumnNames.AllowDocSearch);
      // The catalog must contain a doc type field that is based on this global field, and the
      // permission must be on that same doc type.
      sql.AppendFormat("  AND [{0}].[{1}] = @globalFieldId", docTypeField.es.Source, DocTypeFieldMetadata.ColumnNames.GlobalDocTypeFieldId);
      sql.AppendFormat(" ORDER BY [{0}].[{1}] ASC", this.es.Source, CatalogMetadata.ColumnNames.Name);

      EntitySpaces.Interfaces.esParameters esParams = new EntitySpaces.Interfaces.esParameters();
      esParams.Add("userId", userId);
      esParams.Add("globalFieldId", globalFieldId);
      return this.Load(EntitySpaces.Interfaces.esQueryType.SQL, sql.ToString(), esParams);
    }

    /// <summary>
    /// Returns true if the catalogs exist where user can add documents, and the catalogs have zonals.
    /// </summary>
    /// <param name="userId">User Id</param>
    public static bool CatalogsExistWhereUserCanAddDocumentsAndZonalsExist(Guid userId)
    {
      CatalogCollection catalogs = new CatalogCollection();
      DocType docType = new DocType();
      DocTypeField docTypeField = new DocTypeField();
      DocTypeFieldRecognitionZone docTypeFieldZone = new DocTypeFieldRecognitionZone();
      DocTypePermission docTypePermission = new DocTypePermission();
      GroupMembership groupMembership = new GroupMembership();
      StringBuilder sql = new StringBuilder();
      // COUNT(DISTINCT Id) is used because the joins give one row per zone, field and permission.
      sql.AppendFormat("SELECT COUNT(DISTINCT [{0}].[{1}]) FROM [{0}]", catalogs.es.Source, CatalogMetadata.ColumnNames.Id);
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docType.es.Source, catalogs.es.Source, CatalogMetadata.ColumnNames.Id, DocTypeMetadata.ColumnNames.CatalogId);
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeField.es.Source, docType.es.Source, DocTypeMetadata.ColumnNames.Id, DocTypeFieldMetadata.ColumnNames.DocTypeId);
      sql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeFieldZone.es.Source, docTypeField.es.Source, DocTypeFieldMetadata.ColumnNames.Id, DocTypeFieldRecognitionZoneMetadata.ColumnNames.DocTypeFieldId);
      sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypePermission.es.Source, docType.es.Source, DocTypeMetadata.ColumnNames.Id, DocTypePermissionMetadata.ColumnNames.DocTypeId);
      sql.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}] AND [{0}].[{3}] IS NOT NULL", groupMembership.es.Source, docTypePermission.es.Source, DocTypePermissionMetadata.ColumnNames.GroupId, GroupMembershipMetadata.ColumnNames.GroupId);
      sql.AppendFormat(" WHERE ([{0}].[{1}] = @userId OR [{2}].[{3}] = @userId)", docTypePermission.es.Source, DocTypePermissionMetadata.ColumnNames.UserId, groupMembership.es.Source, GroupMembershipMetadata.ColumnNames.UserId);
      sql.AppendFormat("  AND [{0}].[{1}] = 1", docTypePermission.es.Source, DocTypePermissionMetadata.ColumnNames.AllowDocAdd);
      sql.AppendFormat("  AND [{0}].[{1}] = 1", docTypeFieldZone.es.Source, DocTypeFieldRecognitionZoneMetadata.ColumnNames.Enabled);

      EntitySpaces.Interfaces.esParameters esParams = new EntitySpaces.Interfaces.esParameters();
      esParams.Add("userId", userId);

      // This shares its filter with LoadCatalogsWhereUserCanAddDocumentsAndRecognitionZonesExist,
      // so changes must be kept in step.
      int count = (int)catalogs.ExecuteScalar(EntitySpaces.Interfaces.esQueryType.SQL, sql.ToString(), esParams);
      return (count > 0);
    }

    #region IEnumerable<Catalog> Members
    // This region only affects a foreach loop, even though the class
    // implements IEnumerable<Catalog>
    /// <summary>
    /// Coverts a CatalogCollection into a List of Catalogs. Can be used in Linq expressions because it enables foreach semantics.
    /// </summary>
    public static implicit operator List<Catalog>(CatalogCollection coll)
    {
      // This makes a new List holding the same Catalog references, so adding or removing items in
      // the list does not change the collection.
      var list = new List<Catalog>();

      foreach (Catalog emp in coll)
      {
        list.Add(emp);
      }

      return list;
    }
    #endregion

    #region esEntityCollection Overrides

    /// <summary>
    /// Returns an instance of the IMetadata meta singleton
    /// </summary>
    protected override IMetadata Meta
    {
      get { return CatalogMetadata.Meta(); }
    }

    /// <summary>
    /// Gets the dynamic query object
    /// </summary>
    /// <returns></returns>
    protected override esDynamicQuery GetDynamicQuery()
    {
      // This shares the query field with the Query property, so both always give back the same
      // instance until QueryReset clears it.
      if (this.query == null)
      {
        this.query = new CatalogQuery();
        this.InitQuery(query);
      }
      return this.query;
    }

    /// <summary>
    /// Creates a new Catalog instance from a DataRow instance.
    /// The DataRow instance is from data retrieved from the underlying DB
    /// </summary>
    /// <param name="row">A DataRow instance</param>
    protected override esEntity CreateEntityForCollection(DataRow row)
    {
      return new Catalog(row);
    }

    /// <summary>
    /// Creates a new Catalog instance.
    /// </summary>
    protected override esEntity CreateEntity()
    {
      return new Catalog();
    }
    #endregion

    #region Query Logic
    /// <summary>
    /// Gets an instance of the dynamic query object used to build custom hand-rolled queries.
    /// </summary>
    /// <remarks>
    /// Typically what one uses this for is setting up ordering, top, and other settings for pagination to database queries. 
    /// </remarks>
    [System.ComponentModel.Browsable(false)]
    public CatalogQuery Query
    {
      get
      {
        if (this.query == null)
        {
          this.query = new CatalogQuery();
          this.InitQuery(query);
        }
        return this.query;
      }
    }

    /// <summary>
    /// QueryReset - Resets the dynamic Query object used for queries.
    /// </summary>
    public void QueryReset()
    {
      // The next access to Query builds a new, empty query, which drops any conditions, ordering
      // or paging set so far.
      this.query = null;
    }
    /// <summary>
    /// Load - Uses the dynamic Query instance to load the CatalogCollection
    /// collection with the results of the query. Returns true if
    /// data was successfully loaded, otherwise false.
    /// </summary>
    /// <param name="query">An instance of CatalogQuery used to query for a collection of Catalogs instances.</param>
    public bool Load(CatalogQuery query)
    {
      // The caller's query replaces the current one, so whatever was set on the old Query is
      // ignored.
      this.query = query;
      this.InitQuery(query);
      return this.Query.Load();
    }

    /// <summary>
    /// AddNew() - Use this method to Add a new <strong>Catalog</strong> instance
    /// to the current collection instance. Properties then can be set against the new Catalog. 
    /// </summary>
    public Catalog AddNew()
    {
      Catalog entity = this.AddNewEntity() as Catalog;

      return entity;
    }

    /// <summary>
    /// FindByPrimaryKey() - Use this method to Add a Catalog instance to the current collection by primary key.
    /// The other specified properties in the method's signature must match the table's primary key. 
    /// </summary>
    public Catalog FindByPrimaryKey(Guid id)
    {
      return this.FindByPrimaryKey((object)id) as Catalog;
    }
    #endregion

    #region IEnumerable<Catalog> Members
    IEnumerator<Catalog> IEnumerable<Catalog>.GetEnumerator()
    {
      System.Collections.IEnumerable enm = (System.Collections.IEnumerable)this;
      System.Collections.IEnumerator iterator = enm.GetEnumerator();

      while (iterator.MoveNext())
      {
        // The "as" cast yields null for any item that is not a Catalog instead of throwing.
        yield return iterator.Current as Catalog;
      }
    }
    #endregion
  }
}
