using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;

using EntitySpaces.Interfaces;
using EntitySpaces.Core;

namespace Dravobex.ContentCentral.BusinessObjects
{
	/// <summary>
	/// Typed EntitySpaces collection of DocType entities. It implements IEnumerable&lt;DocType&gt;
	/// so LINQ operators such as FirstOrDefault, used in LoadSearchTypeById, yield typed items
	/// instead of objects.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType("DocTypeCollection")]
	public class DocTypeCollection : esDocTypeCollection, IEnumerable<DocType>
	{
        /// <summary>
        /// Single cached query instance shared by the Query property and GetDynamicQuery. It is
        /// created on first use, replaced by Load(DocTypeQuery) and cleared by QueryReset, so
        /// conditions added through Query stay on it between loads until it is reset.
        /// </summary>
        private DocTypeQuery query;

        #region Query Methods

        /// <summary>
        /// Puts a CatalogId equality filter and an ascending Name sort on the cached Query, then
        /// loads it. Because the cached query persists, any conditions already placed on Query by
        /// an earlier call on the same instance remain part of this load. Call QueryReset first to
        /// start clean.
        /// </summary>
        public bool LoadByCatalogId(Guid CatalogId)
        {
            this.Query.Where(this.Query.CatalogId == CatalogId);
            this.Query.OrderBy(this.Query.Name.Ascending);

            // Returns the result of the generated query's Load, which is the value callers test to
            // see whether any rows came back.
            return this.Query.Load();
        }

        /// <summary>
        /// Maps each requested doc type id to its Name with one query. Null or empty input returns
        /// an empty dictionary without touching the database. Only the Id and Name columns are
        /// selected, so other properties of the loaded entities stay unset. Ids that match no row
        /// are simply absent from the result, so callers should use TryGetValue rather than the
        /// indexer. All ids go into a single IN list, whereas GetCatalogAndNamesByIds splits its
        /// ids into batches of 1000.
        /// </summary>
        public static Dictionary<Guid, string> GetNamesByIds(IEnumerable<Guid> docTypeIds)
        {
            Dictionary<Guid, string> namesByIds = new Dictionary<Guid, string>();
            if (docTypeIds == null) return namesByIds;

            // Duplicates are removed so the IN list carries each id once. The count check after
            // this line is what skips the query for an empty sequence.
            List<Guid> requestedIds = docTypeIds.Distinct().ToList();
            if (requestedIds.Count == 0) return namesByIds;

            DocTypeCollection docTypes = new DocTypeCollection();
            docTypes.Query.Select(docTypes.Query.Id, docTypes.Query.Name);
            // The ids are converted to strings before being handed to In(), so the generated
            // condition compares the Id column with string values.
            docTypes.Query.Where(docTypes.Query.Id.In(requestedIds.Select(x => x.ToString()).ToArray()));
            docTypes.Query.Load();

            foreach (DocType docType in docTypes)
            {
                // Rows with a null Id cannot be dictionary keys and are skipped. The indexer
                // assignment means a repeated id overwrites the earlier entry instead of throwing.
                if (docType.Id.HasValue)
                {
                    namesByIds[docType.Id.Value] = docType.Name;
                }
            }

            return namesByIds;
        }

        /// <summary>
        /// Maps each doc type id to a tuple of its CatalogId and Name. Null input returns an empty
        /// dictionary, and an empty sequence also returns one because the batch loop never runs.
        /// Ids without a matching row, or rows lacking an Id or a CatalogId, are left out of the
        /// map.
        /// </summary>
        public static Dictionary<Guid, Tuple<Guid, string>> GetCatalogAndNamesByIds(IEnumerable<Guid> docTypeIds)
        {
            Dictionary<Guid, Tuple<Guid, string>> catalogAndNamesByIds = new Dictionary<Guid, Tuple<Guid, string>>();
            if (docTypeIds == null) return catalogAndNamesByIds;

            List<Guid> requestedIds = docTypeIds.Distinct().ToList();

            // Ids are sent in batches of at most 1000 to keep each IN list bounded. For example,
            // 2500 distinct ids give offsets 0, 1000 and 2000, batches of 1000, 1000 and 500 ids,
            // and three queries whose results merge into one dictionary.
            for (int offset = 0; offset < requestedIds.Count; offset += 1000)
            {
                List<Guid> idsToLoad = requestedIds.Skip(offset).Take(1000).ToList();

                // A fresh collection per batch gives each round its own query object. Reusing one
                // collection would stack the previous batch's IN condition onto the next one
                // through the cached Query.
                DocTypeCollection docTypes = new DocTypeCollection();
                docTypes.Query.Select(docTypes.Query.Id, docTypes.Query.CatalogId, docTypes.Query.Name);
                docTypes.Query.Where(docTypes.Query.Id.In(idsToLoad.Select(id => id.ToString()).ToArray()));
                docTypes.Query.Load();

                foreach (DocType docType in docTypes)
                {
                    // Both values are required because the tuple holds a non-nullable Guid for the
                    // catalog and the Id becomes the key.
                    if (docType.Id.HasValue && docType.CatalogId.HasValue)
                    {
                        catalogAndNamesByIds[docType.Id.Value] = Tuple.Create(docType.CatalogId.Value, docType.Name);
                    }
                }
            }

            return catalogAndNamesByIds;
        }

        public bool LoadByGlobalFieldPresence(Guid docTypeFieldId)
        {
            // The entity is created only to read its table name through es.Source for the SQL
            // text.
            DocTypeField docTypeFieldEntity = new DocTypeField();

            StringBuilder query = new StringBuilder();
            // Selecting only [DocType].* keeps the result shaped like the collection's own table,
            // so the rows can become DocType entities even though other tables take part in the
            // joins.
            query.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                docTypeFieldEntity.es.Source, this.es.Source, DocType.ColumnNames.Id, DocTypeField.ColumnNames.DocTypeId);
            query.AppendFormat(" INNER JOIN [{0}] AS [GlobalField] ON [{0}].[{1}] = [GlobalField].[{2}]",
                docTypeFieldEntity.es.Source, DocTypeField.ColumnNames.GlobalDocTypeFieldId, DocTypeField.ColumnNames.Id);
            query.AppendFormat(" WHERE [GlobalField].[{0}] = @docTypeFieldId", DocTypeField.ColumnNames.Id);
            query.AppendFormat(" ORDER BY [{0}].[{1}]", this.es.Source, DocType.ColumnNames.Name);

            esParameters parms = new esParameters();
            // The parameter name matches the @docTypeFieldId placeholder written into the WHERE
            // clause above.
            parms.Add("docTypeFieldId", docTypeFieldId);

            return this.Load(esQueryType.SQL, query.ToString(), parms);
        }

        /// <summary>
        /// Single-catalog convenience overload. It wraps the id in a one-element array, and the
        /// substitute user list is looked up inside the shared loader.
        /// </summary>
        public bool LoadByCatalogAndSpecifiedPermission(Guid catalogId, User user, string permission, bool includeCreator)
        {
            return LoadBySpecifiedPermissionInternal(user, permission, includeCreator, new[] { catalogId });
        }

        /// <summary>
        /// Multi-catalog overload. A null or empty array makes the shared loader add no catalog
        /// condition, so every catalog is searched.
        /// </summary>
        public bool LoadByCatalogAndSpecifiedPermission(Guid[] catalogIds, User user, string permission, bool includeCreator)
        {
            return LoadBySpecifiedPermissionInternal(user, permission, includeCreator, catalogIds);
        }

        /// <summary>
        /// Loads all of the Document Types that the <paramref name="user" /> is 
        /// permitted to access based on the kind of permission specified
        /// </summary>
        /// <param name="user">user for whom list of accessible doc types is being accessed</param>
        /// <param name="permission">name of permission field; example: "AllowDocView"</param>
        /// <param name="includeCreator">whether to include documents with the specified permission when the user is the creator</param>
        /// <returns>true IFF at least one doc type is loaded</returns>
        public bool LoadBySpecifiedPermission(User user, string permission, bool includeCreator)
        {
            // No catalog, doc type or name filter is passed, so the permission test runs across
            // all doc types. The substitute users are resolved from UserSubstitute inside the
            // shared loader.
            return LoadBySpecifiedPermissionInternal(user, permission, includeCreator);
        }

        /// <summary>
        /// Same as the overload above, but the caller supplies the substitute id list and no lookup
        /// happens. A null or empty list is rejected with ArgumentException, because with an
        /// explicit list there would be no ids to build the IN clauses from.
        /// </summary>
        public bool LoadBySpecifiedPermission(User user, string permission, bool includeCreator, Guid[] substituteUserIds)
        {
            if (substituteUserIds == null || substituteUserIds.Length == 0)
            {
                throw new ArgumentException("At least one substitute user id is required.", "substituteUserIds");
            }

            return LoadBySpecifiedPermissionInternal(user, permission, includeCreator, null, substituteUserIds);
        }

        /// <summary>
        /// Search-scope loader with a time limit. Passing timeoutSeconds switches the shared loader
        /// onto its BoundedSqlQuery branch, which observes the cancellation token. Name terms are
        /// not used here. Null or empty catalog or doc type arrays add no filter.
        /// </summary>
        public bool LoadSearchScopeBySpecifiedPermission(
            Guid[] catalogIds,
            Guid[] docTypeIds,
            User user,
            string permission,
            bool includeCreator,
            Guid[] substituteUserIds,
            int timeoutSeconds,
            System.Threading.CancellationToken cancellationToken)
        {
            // Cancellation is checked before validation and before any SQL is built, so an already
            // cancelled call throws OperationCanceledException even when its other arguments are
            // invalid.
            cancellationToken.ThrowIfCancellationRequested();

            if (substituteUserIds == null || substituteUserIds.Length == 0)
            {
                throw new ArgumentException("At least one substitute user id is required.", "substituteUserIds");
            }

            return LoadBySpecifiedPermissionInternal(
                user, permission, includeCreator,
                catalogIds, substituteUserIds,
                docTypeIds,
                null,
                timeoutSeconds,
                cancellationToken);
        }

        /// <summary>
        /// Loads one doc type by primary key through BoundedSqlQuery so the timeout and
        /// cancellation token apply. It reads from the fixed table name dbo.DocType rather than
        /// es.Source. The returned DataTable is fed to OnQueryLoaded, which turns its rows into
        /// entities of a new collection. FirstOrDefault then returns the entity, or null when no
        /// row has that id.
        /// </summary>
        public static DocType LoadSearchTypeById(Guid id, int timeoutSeconds, System.Threading.CancellationToken cancellationToken)
        {
            esParameters parms = new esParameters();
            parms.Add("Id", id);

            DataTable result = BoundedSqlQuery.Load(
                "SELECT * FROM dbo.DocType WHERE Id=@Id",
                parms,
                timeoutSeconds,
                cancellationToken);

            DocTypeCollection docTypes = new DocTypeCollection();
            // OnQueryLoaded fills the collection from a DataTable that was fetched outside the
            // EntitySpaces query pipeline.
            docTypes.OnQueryLoaded(result);
            return docTypes.FirstOrDefault();
        }

        /// <summary>
        /// Restricts the permission test to the listed doc types. A null or empty id array returns
        /// false before the substitute list is checked, so that case never throws. An empty
        /// substitute list does throw ArgumentException.
        /// </summary>
        public bool LoadByIdsAndSpecifiedPermission(Guid[] docTypeIds, User user, string permission, bool includeCreator, Guid[] substituteUserIds)
        {
            if (docTypeIds == null || docTypeIds.Length == 0)
            {
                return false;
            }

            if (substituteUserIds == null || substituteUserIds.Length == 0)
            {
                throw new ArgumentException("At least one substitute user id is required.", "substituteUserIds");
            }

            return LoadBySpecifiedPermissionInternal(user, permission, includeCreator, null, substituteUserIds, docTypeIds);
        }

        /// <summary>
        /// Same as the overload above, with an optional time limit. A null timeoutSeconds makes the
        /// shared loader use the ordinary Load, so the token is then only checked at the start. A
        /// value routes the query through BoundedSqlQuery with the token.
        /// </summary>
        public bool LoadByIdsAndSpecifiedPermission(Guid[] docTypeIds, User user, string permission, bool includeCreator, Guid[] substituteUserIds, int? timeoutSeconds, System.Threading.CancellationToken cancellationToken)
        {
            // This runs before the empty-id check, so a cancelled token throws even when the call
            // would otherwise just return false.
            cancellationToken.ThrowIfCancellationRequested();

            if (docTypeIds == null || docTypeIds.Length == 0)
            {
                return false;
            }

            if (substituteUserIds == null || substituteUserIds.Length == 0)
            {
                throw new ArgumentException("At least one substitute user id is required.", "substituteUserIds");
            }

            return LoadBySpecifiedPermissionInternal(user, permission, includeCreator, null, substituteUserIds, docTypeIds, null, timeoutSeconds, cancellationToken);
        }

        /// <summary>
        /// Name-term search scoped by permission. Terms are normalized first, and the method
        /// returns false without querying when none survive. Surviving terms reach the shared
        /// loader, which matches any of them as a substring of the doc type name.
        /// </summary>
        public bool LoadByNameTermsAndSpecifiedPermission(string[] nameTerms, Guid[] catalogIds, User user, string permission, bool includeCreator, Guid[] substituteUserIds)
        {
            // Each term is trimmed, kept only if it is made entirely of letters or digits,
            // deduplicated case-insensitively with the first spelling kept, and capped at 16. For
            // example, {" Inv ", "inv", "x%", "", "Tax2"} becomes {"Inv", "Tax2"}. A term
            // containing a space or a hyphen is dropped whole, not split. This filter also keeps
            // the LIKE wildcard characters %, _ and [ out of the terms.
            string[] cleanedTerms = (nameTerms ?? new string[0])
                .Where(term => !string.IsNullOrWhiteSpace(term))
                .Select(term => term.Trim())
                .Where(term => term.All(char.IsLetterOrDigit))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Take(16)
                .ToArray();

            // This check comes before the substitute check, so input with no usable terms returns
            // false even when substituteUserIds is missing.
            if (cleanedTerms.Length == 0)
            {
                return false;
            }

            if (substituteUserIds == null || substituteUserIds.Length == 0)
            {
                throw new ArgumentException("At least one substitute user id is required.", "substituteUserIds");
            }

            return LoadBySpecifiedPermissionInternal(user, permission, includeCreator, catalogIds, substituteUserIds, null, cleanedTerms);
        }

        /// <summary>
        /// Shared permission loader. It builds one SELECT per grant kind (user, group and
        /// optionally creator) over DocType joined to DocTypePermission. Each SELECT requires the
        /// named permission column to equal 1 and adds optional catalog, doc type and name-term
        /// filters. The SELECTs are joined with UNION ALL, and an outer SELECT DISTINCT removes the
        /// repeats, sorted by name. The permission argument is written into the SQL as a bracketed
        /// column name of DocTypePermission, for example AllowDocView, so it must be one of that
        /// table's bit columns.
        /// </summary>
        private bool LoadBySpecifiedPermissionInternal(User user, string permission, bool includeCreator, Guid[] catalogIds = null, Guid[] preloadedSubstituteUserIds = null, Guid[] docTypeIds = null, string[] nameTerms = null, int? timeoutSeconds = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // Guests asking for AllowDocView take a separate path based on documents shared with
            // them. On that path the catalog, doc type and name filters, the substitute list and
            // the timeout are all ignored.
            if (user.IsGuest && permission == DocTypePermission.ColumnNames.AllowDocView)
            {
                return LoadForGuestBySharedDocuments(user);
            }

            // A caller-supplied list takes precedence; otherwise the substitute relationships for
            // the user are looked up. user.Id.Value throws InvalidOperationException when the user
            // has no Id.
            Guid[] userIds = preloadedSubstituteUserIds ?? UserSubstitute.GetUserIdsForWhichUserIsSubstitute(user.Id.Value);
            DocTypePermission docTypePermissionEntity = new DocTypePermission();
            GroupMembership groupMembershipEntity = new GroupMembership();
            Document documentEntity = new Document();

            // The placeholder text built here is reused in every branch and in the creator join.
            // Its values are bound later from the same userIds array, so the two must stay in
            // step.
            string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

            // Every branch repeats this join prefix. GroupMembership is left-joined so that user
            // and creator grants still produce rows when no group is involved.
            StringBuilder commonJoinClauses = new StringBuilder();
            commonJoinClauses.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypePermissionEntity.es.Source, this.es.Source, DocType.ColumnNames.Id, DocTypePermission.ColumnNames.DocTypeId);
            commonJoinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", groupMembershipEntity.es.Source, docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.GroupId, GroupMembership.ColumnNames.GroupId);
            commonJoinClauses.AppendFormat("   AND [{0}].[{1}] IS NOT NULL", groupMembershipEntity.es.Source, GroupMembership.ColumnNames.GroupId);
            if (includeCreator)
            {
                // The creator join pairs each permission row with every document of the same doc
                // type created by a listed user. This can multiply rows, which the outer DISTINCT
                // removes. The join exists only when includeCreator is set, and only the creator
                // branch reads the CreatorDocument alias.
                commonJoinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] AS [CreatorDocument] ON [{1}].[{2}] = [CreatorDocument].[{3}]", documentEntity.es.Source, docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.DocTypeId, Document.ColumnNames.DocTypeId);
                commonJoinClauses.AppendFormat("   AND [CreatorDocument].[{0}] IN ({1})", Document.ColumnNames.CreatedByUserId, userIdInClauseParams);
            }
            string commonInnerJoinClauses = commonJoinClauses.ToString();

            StringBuilder commonWhereClauses = new StringBuilder();
            // The permission column must equal 1 in every branch, so a grant row with the flag off
            // never qualifies.
            commonWhereClauses.AppendFormat("  WHERE [{0}].[{1}] = 1", docTypePermissionEntity.es.Source, permission);

            Dictionary<string, Guid> catalogIdParams = null;
            // Each catalog id gets its own numbered parameter. For two catalogs the clause becomes
            // "IN (@catalogId0,@catalogId1)": the "@" prefix plus Join with ",@" puts the marker
            // before every name. The values are bound later from the same dictionary.
            if (catalogIds != null && catalogIds.Length > 0)
            {
                int count = catalogIds.Length;
                catalogIdParams = new Dictionary<string, Guid>(count);
                for (int i = 0; i < count; i++)
                {
                    catalogIdParams.Add("catalogId" + i, catalogIds[i]);
                }
                commonWhereClauses.AppendFormat("  AND [{0}].[{1}] IN ({2})", this.es.Source, DocType.ColumnNames.CatalogId, "@" + string.Join(",@", catalogIdParams.Keys));
            }

            Dictionary<string, Guid> docTypeIdParams = null;
            if (docTypeIds != null && docTypeIds.Length > 0)
            {
                // Duplicates are removed first so each id gets one numbered filterDocTypeId
                // parameter, and repeated ids do not inflate the parameter count.
                Guid[] distinctDocTypeIds = docTypeIds.Distinct().ToArray();
                docTypeIdParams = new Dictionary<string, Guid>(distinctDocTypeIds.Length);
                for (int i = 0; i < distinctDocTypeIds.Length; i++)
                {
                    docTypeIdParams.Add("filterDocTypeId" + i, distinctDocTypeIds[i]);
                }
                commonWhereClauses.AppendFormat("  AND [{0}].[{1}] IN ({2})", this.es.Source, DocType.ColumnNames.Id, "@" + string.Join(",@", docTypeIdParams.Keys));
            }

            Dictionary<string, string> nameTermParams = null;
            if (nameTerms != null && nameTerms.Length > 0)
            {
                nameTermParams = new Dictionary<string, string>(nameTerms.Length);
                var nameTermPredicates = new List<string>(nameTerms.Length);
                for (int i = 0; i < nameTerms.Length; i++)
                {
                    string parameterName = "filterDocTypeNameTerm" + i;
                    // Each term is wrapped in % for a contains match, so "Inv" becomes "%Inv%".
                    // Each term becomes one LIKE predicate on the doc type name.
                    nameTermParams.Add(parameterName, "%" + nameTerms[i] + "%");
                    nameTermPredicates.Add(string.Format("[{0}].[{1}] LIKE @{2}", this.es.Source, DocType.ColumnNames.Name, parameterName));
                }

                // The LIKE predicates are OR-ed so a name matching any one term qualifies. The
                // surrounding parentheses keep that OR from binding with the ANDs before and after
                // it.
                commonWhereClauses.AppendFormat("  AND ({0})", string.Join(" OR ", nameTermPredicates));
            }

            StringBuilder userSql = new StringBuilder();
            userSql.AppendFormat(" {0} ", commonInnerJoinClauses);
            userSql.AppendFormat(" {0} ", commonWhereClauses.ToString());
            // The user branch keeps grants whose Type column equals the enum name of GuidType.User
            // and whose UserId is one of the listed users.
            userSql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] IN ({4}))", docTypePermissionEntity.es.Source, "Type", GuidType.User.ToString(), DocTypePermission.ColumnNames.UserId, userIdInClauseParams);

            StringBuilder groupSql = new StringBuilder();
            groupSql.AppendFormat(" UNION ALL {0} ", commonInnerJoinClauses);
            groupSql.AppendFormat(" {0} ", commonWhereClauses.ToString());
            // The group branch keeps grants of Group type where the joined membership belongs to a
            // listed user. A grant to a group with several listed members yields several rows,
            // which DISTINCT collapses.
            groupSql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] IN ({5}))", docTypePermissionEntity.es.Source, "Type", GuidType.Group.ToString(), groupMembershipEntity.es.Source, GroupMembership.ColumnNames.UserId, userIdInClauseParams);

            StringBuilder creatorSql = new StringBuilder();
            // The creator branch is built only together with the CreatorDocument join above.
            // Without that join the alias would not exist in the SQL.
            if (includeCreator)
            {
                creatorSql.AppendFormat(" UNION ALL {0} ", commonInnerJoinClauses);
                creatorSql.AppendFormat(" {0} ", commonWhereClauses.ToString());
                // The creator branch keeps Creator-type grants when some document of that doc type
                // was created by a listed user.
                creatorSql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [CreatorDocument].[{3}] IN ({4}))", docTypePermissionEntity.es.Source, "Type", GuidType.Creator.ToString(), Document.ColumnNames.CreatedByUserId, userIdInClauseParams);
            }

            StringBuilder unionSql = new StringBuilder();
            // The derived table is aliased with the doc type table name so that [DocType].* and
            // the ORDER BY on the name column resolve against the combined rows.
            unionSql.AppendFormat("SELECT DISTINCT [{0}].*", this.es.Source.ToString());
            unionSql.AppendFormat(" FROM ( {0}{1}{2} )", userSql.ToString(), groupSql.ToString(), creatorSql.ToString());
            unionSql.AppendFormat(" AS [{0}]", this.es.Source);
            unionSql.AppendFormat(" ORDER BY [{0}].[{1}]", this.es.Source, DocType.ColumnNames.Name);

            esParameters parms = new esParameters();
            // This binds the values for the placeholder list written earlier, from the same
            // userIds array.
            Common.AddUserIdInClauseParamValues(parms, userIds);
            parms.Add("userId", user.Id.Value);
            // The bound parameters must match the names written into the SQL. Each optional
            // dictionary is non-null only when its clause was appended, so a clause and its
            // parameters always appear together.
            if (catalogIdParams != null)
            {
                foreach (KeyValuePair<string, Guid> param in catalogIdParams)
                {
                    parms.Add(param.Key, param.Value);
                }
            }
            if (docTypeIdParams != null)
            {
                foreach (KeyValuePair<string, Guid> param in docTypeIdParams)
                {
                    parms.Add(param.Key, param.Value);
                }
            }
            if (nameTermParams != null)
            {
                foreach (KeyValuePair<string, string> param in nameTermParams)
                {
                    parms.Add(param.Key, param.Value);
                }
            }

            // With a timeout, the SQL runs through BoundedSqlQuery using the token, OnQueryLoaded
            // fills this collection, and the result is true when any row came back. Without one,
            // the ordinary EntitySpaces Load runs with no timeout or cancellation.
            if (timeoutSeconds.HasValue)
            {
                DataTable result = BoundedSqlQuery.Load(
                    unionSql.ToString(),
                    parms,
                    timeoutSeconds.Value,
                    cancellationToken);

                OnQueryLoaded(result);

                return result.Rows.Count > 0;
            }

            return this.Load(esQueryType.SQL, unionSql.ToString(), parms);
        }

        /// <summary>
        /// Loads doc types of documents that sit in a work queue marked Shared for this user. It
        /// also requires the user row joined through the queue record to have its Guest flag set,
        /// so a non-guest user gets no rows and the method returns false. DISTINCT collapses
        /// repeats from several shared documents. The result is unsorted.
        /// </summary>
        public bool LoadForGuestBySharedDocuments(User user)
        {
            Document documentEntity = new Document();
            WorkQueueDocument workQueueDocumentEntity = new WorkQueueDocument();

            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT DISTINCT [{0}].* FROM [{0}]", this.es.Source);
            // The joins walk from DocType to its documents, then to their work-queue records, so
            // only doc types with at least one qualifying shared document survive.
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", documentEntity.es.Source, this.es.Source, DocType.ColumnNames.Id, Document.ColumnNames.DocTypeId);
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", workQueueDocumentEntity.es.Source, documentEntity.es.Source, Document.ColumnNames.Id, WorkQueueDocument.ColumnNames.DocumentId);
            query.AppendFormat("  AND [{0}].[{1}] = 1", workQueueDocumentEntity.es.Source, WorkQueueDocument.ColumnNames.Shared);
            query.AppendFormat("  AND [{0}].[{1}] = @userId", workQueueDocumentEntity.es.Source, WorkQueueDocument.ColumnNames.UserId);
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", user.es.Source, workQueueDocumentEntity.es.Source, WorkQueueDocument.ColumnNames.UserId, User.ColumnNames.Id);
            query.AppendFormat("  AND [{0}].[{1}] = 1", user.es.Source, User.ColumnNames.Guest);

            esParameters parms = new esParameters();
            parms.Add("userId", user.Id.Value);

            return this.Load(esQueryType.SQL, query.ToString(), parms);
        }

        /// <summary>
        /// Loads doc types joined to their catalog and sorted by a computed SpecialBinder text that
        /// joins a catalog name and a name column with ": ". A null catalogId loads every catalog.
        /// </summary>
        public bool LoadAllWithCatalog(Nullable<Guid> catalogId)
        {
            Catalog catalogEntity = new Catalog();

            StringBuilder query = new StringBuilder();
            query.AppendFormat(" [{0}].[{1}], [{2}].[{3}] + ': ' + [{4}].[{5}] AS SpecialBinder",
                this.es.Source, Catalog.ColumnNames.Id,
                catalogEntity.es.Source, Catalog.ColumnNames.Name,
                this.es.Source, Catalog.ColumnNames.Name);

            string whereClause = "";
            // The WHERE clause and its @catalogId parameter are added only together. A clause
            // without its parameter would make the statement reference an undeclared variable.
            if (catalogId.HasValue)
            {
                whereClause = string.Format(" WHERE [{0}].[{1}] = @catalogId",
                    catalogEntity.es.Source, Catalog.ColumnNames.Id);
            }

            string cmdText = string.Format("SELECT " + query.ToString() + " FROM [{0}] INNER JOIN [{1}] ON [{2}].[{3}] = [{4}].[{5}]" + whereClause + " ORDER BY SpecialBinder",
                this.es.Source, catalogEntity.es.Source, this.es.Source, DocType.ColumnNames.CatalogId, catalogEntity.es.Source, Catalog.ColumnNames.Id,
                catalogEntity.es.Source, Catalog.ColumnNames.Name, this.es.Source, DocType.ColumnNames.Name);

            esParameters parms = new esParameters();
            if (catalogId.HasValue)
            {
                parms.Add("catalogId", catalogId);
            }

            return this.Load(esQueryType.SQL, cmdText, parms);
        }

        /// <summary>
        /// Returns the doc types that are associated with the documents that
        /// appear in the Browse Catalog grid for the specified folder path
        /// in the specified catalog.
        /// </summary>
        /// <param name="userId">user who has the catalog/folder selected</param>
        /// <param name="catalogId">catalog whose browse-catalog grid is being enumerated</param>
        /// <param name="folderPath">containing folder, with or without trailing slash</param>
        /// <param name="includeCreator">whether to include doc types directly permitted to documents created by the user</param>
        /// <param name="globalFieldIdToLimitAccess">optional global field limiting visible documents</param>
        /// <param name="accessLimitingFieldValues">allowed global field values</param>
        public bool LoadByFolder(Guid userId, Guid catalogId, string folderPath, bool includeCreator, Guid? globalFieldIdToLimitAccess, string[] accessLimitingFieldValues)
        {
            // Loads the distinct doc types among current document-version files in one catalog
            // folder that the user may search. The user may hold AllowDocSearch directly, through
            // a group, or as creator. Only the doc type id, aliased as Id, and the DocTypeName
            // column are selected, so other DocType properties stay unset. Branches are joined
            // with UNION, wrapped in an outer DISTINCT and sorted by DocTypeName. Only the given
            // user id is used, with no substitutes.
            DocumentVersionFileCB documentVersionFileEntity = new DocumentVersionFileCB();

            Document documentEntity = new Document();
            DocTypePermission docTypePermissionEntity = new DocTypePermission();
            GroupMembership groupMembershipEntity = new GroupMembership();

            // The folder is trimmed and given a trailing backslash: "Invoices\Q1" becomes
            // "Invoices\Q1\", while "Invoices\Q1\" is unchanged. The later DocFolder test is an
            // equality match, so this form must match how folders are stored. A null folderPath
            // throws here.
            string saneFolderPath = folderPath.Trim();
            if (!saneFolderPath.EndsWith("\\")) saneFolderPath = saneFolderPath + "\\";

            StringBuilder commonJoinClauses = new StringBuilder();
            commonJoinClauses.AppendFormat("SELECT DISTINCT [{0}].[{1}] AS [{2}], [{0}].[{3}] FROM [{0}]", documentVersionFileEntity.es.Source,
                DocumentVersionFileCB.ColumnNames.DocTypeId, DocType.ColumnNames.Id,
                DocumentVersionFileCB.ColumnNames.DocTypeName);
            // Document is joined only for the creator branch, which needs CreatedByUserId. The
            // other branches do not need it.
            if (includeCreator)
            {
                commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", documentEntity.es.Source,
                    documentVersionFileEntity.es.Source, DocumentVersionFileCB.ColumnNames.DocumentId, Document.ColumnNames.Id);
            }
            commonJoinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypePermissionEntity.es.Source,
                documentVersionFileEntity.es.Source, DocumentVersionFileCB.ColumnNames.DocTypeId, DocTypePermission.ColumnNames.DocTypeId);

            esParameters bidParms = new esParameters();
            // The field-value limiting join is appended to the shared prefix, so every branch
            // carries it. The helper may add parameters into bidParms by ref, and that same set is
            // passed to Load at the end.
            commonJoinClauses.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                GridColumn.TypeOfGrid.BrowseCatalog, ref bidParms));

            // The membership join is kept out of the shared prefix and inserted only into the
            // group branch.
            StringBuilder useGroupPermissionsClause = new StringBuilder();
            useGroupPermissionsClause.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", groupMembershipEntity.es.Source,
                docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.GroupId, GroupMembership.ColumnNames.GroupId);

            StringBuilder commonWhereClauses = new StringBuilder();
            // The shared conditions hold each branch to the given catalog, the normalized folder,
            // current file versions only, and grants whose AllowDocSearch flag is 1.
            commonWhereClauses.AppendFormat(" WHERE [{0}].[{1}] = @catalogId", documentVersionFileEntity.es.Source,
                DocumentVersionFileCB.ColumnNames.CatalogId);
            commonWhereClauses.AppendFormat("  AND [{0}].[{1}] = @path", documentVersionFileEntity.es.Source,
                DocumentVersionFileCB.ColumnNames.DocFolder);
            commonWhereClauses.AppendFormat("  AND [{0}].[{1}] = 1", documentVersionFileEntity.es.Source,
                DocumentVersionFileCB.ColumnNames.IsCurrent);
            commonWhereClauses.AppendFormat("  AND [{0}].[{1}] = 1", docTypePermissionEntity.es.Source,
                DocTypePermission.ColumnNames.AllowDocSearch);
            // The limiting helper extends the shared WHERE text and the parameter set in place. It
            // must run before the branches copy commonWhereClauses, or its conditions would be
            // missing from them.
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                ref bidParms, ref commonWhereClauses);

            StringBuilder userSql = new StringBuilder();
            userSql.AppendFormat(" {0} ", commonJoinClauses.ToString());
            userSql.AppendFormat(" {0} ", commonWhereClauses.ToString());
            userSql.AppendFormat("  AND ([{0}].[{1}] = '{2}' AND [{0}].[{3}] = @userId)", docTypePermissionEntity.es.Source, "Type", GuidType.User.ToString(), DocTypePermission.ColumnNames.UserId);

            StringBuilder groupSql = new StringBuilder();
            // Plain UNION here already removes duplicate rows between branches, before the outer
            // DISTINCT.
            groupSql.AppendFormat(" UNION {0} ", commonJoinClauses.ToString());
            groupSql.AppendFormat(" {0} ", useGroupPermissionsClause.ToString());
            groupSql.AppendFormat(" {0} ", commonWhereClauses.ToString());
            groupSql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)", docTypePermissionEntity.es.Source, "Type", GuidType.Group.ToString(), groupMembershipEntity.es.Source, GroupMembership.ColumnNames.UserId);

            StringBuilder creatorSql = new StringBuilder();
            if (includeCreator)
            {
                creatorSql.AppendFormat(" UNION {0} ", commonJoinClauses.ToString());
                creatorSql.AppendFormat(" {0} ", commonWhereClauses.ToString());
                creatorSql.AppendFormat(" AND ([{0}].[{1}] = '{2}' AND [{3}].[{4}] = @userId)", docTypePermissionEntity.es.Source, "Type", GuidType.Creator.ToString(), documentEntity.es.Source, Document.ColumnNames.CreatedByUserId);
            }

            StringBuilder unionSql = new StringBuilder();
            unionSql.AppendFormat("SELECT DISTINCT [{0}].*", this.es.Source.ToString());
            unionSql.AppendFormat(" FROM ( {0}{1}{2} )", userSql.ToString(), groupSql.ToString(), creatorSql.ToString());
            unionSql.AppendFormat(" AS [{0}]", this.es.Source);
            unionSql.AppendFormat(" ORDER BY [{0}]", DocumentVersionFileCB.ColumnNames.DocTypeName);

            // The fixed parameters are added after the helpers have written theirs into the same
            // bidParms, and their names match the @catalogId, @path and @userId placeholders.
            bidParms.Add("catalogId", catalogId);
            bidParms.Add("path", saneFolderPath);
            bidParms.Add("userId", userId);

            return this.Load(esQueryType.SQL, unionSql.ToString(), bidParms);
        }

        /// <summary>
        /// Returns the doc types with a PostScanDocument record that the <paramref name="userId">user</paramref> can access
        /// </summary>
        /// <param name="userId">ID of user who is viewing PSD grid</param>
        /// <param name="columnFilters">filters to apply to PSD grid</param>
        public bool LoadByPSDs(Guid userId, ColumnFilters2 columnFilters)
        {
            // Loads doc types that have post-scan document records visible to the user or to users
            // they stand in for. A row qualifies when it sits in a 'User' queue owned by a listed
            // user, or in a 'Catalog' queue whose doc type grants AllowDocAdd to a listed user
            // directly or through a group. GridColumn filters for the coding-queue grid are then
            // applied. The result is distinct and unsorted.
            PostScanDocument psdEntity = new PostScanDocument();
            DocTypePermission docTypePermissionEntity = new DocTypePermission();
            GroupMembership groupMembershipEntity = new GroupMembership();
            Catalog catalogEntity = new Catalog();

            Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
            string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

            StringBuilder selectClause = new StringBuilder();
            // The FROM clause starts at the post-scan table, and only DocType columns are
            // selected, so each qualifying record contributes its doc type.
            selectClause.AppendFormat("SELECT DISTINCT [{0}].* FROM [{1}]", this.es.Source, psdEntity.es.Source);

            StringBuilder joinClauses = new StringBuilder();
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", this.es.Source, psdEntity.es.Source,
                PostScanDocument.ColumnNames.DocTypeId, this.es.Source, DocType.ColumnNames.Id);
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", catalogEntity.es.Source, this.es.Source,
                DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);
            // The permission join also requires the record's QueueType to be 'Catalog', so records
            // in User queues are not multiplied by unrelated permission rows.
            joinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}] AND [{5}].[{6}] = 'Catalog'", docTypePermissionEntity.es.Source, this.es.Source,
                DocType.ColumnNames.Id, docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.DocTypeId, psdEntity.es.Source, PostScanDocument.ColumnNames.QueueType);
            joinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", groupMembershipEntity.es.Source, docTypePermissionEntity.es.Source,
                DocTypePermission.ColumnNames.GroupId, groupMembershipEntity.es.Source, GroupMembership.ColumnNames.GroupId);

            StringBuilder whereClause = new StringBuilder();
            // Placeholder {4} is used twice in the lines below so that both the direct and the
            // group test use the same substitute list.
            whereClause.AppendFormat(" WHERE (([{0}].[{1}] = 'User' AND [{2}].[{3}] IN ({4}))", psdEntity.es.Source, PostScanDocument.ColumnNames.QueueType, psdEntity.es.Source, PostScanDocument.ColumnNames.UserId, userIdInClauseParams);
            whereClause.AppendFormat("  OR ([{0}].[{1}] = 'Catalog' AND [{2}].[{3}] = 1", psdEntity.es.Source, PostScanDocument.ColumnNames.QueueType, docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.AllowDocAdd);
            whereClause.AppendFormat("   AND ([{0}].[{1}] IN ({4}) OR [{2}].[{3}] IN ({4}))))", docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.UserId, groupMembershipEntity.es.Source, GroupMembership.ColumnNames.UserId, userIdInClauseParams);

            esParameters bidParms = new esParameters();
            Common.AddUserIdInClauseParamValues(bidParms, userIds);
            // Joins are kept in a builder separate from the SELECT so that the filter helper can
            // append joins ahead of the WHERE text. It may also extend the WHERE text and the
            // parameters.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.CodingQueue, columnFilters, false, ref joinClauses, ref whereClause, ref bidParms, null);

            StringBuilder query = new StringBuilder();
            query.Append(selectClause);
            query.Append(joinClauses);
            query.Append(whereClause);

            return this.Load(esQueryType.SQL, query.ToString(), bidParms);
        }

        /// <summary>
        /// Returns the doc types with a PostScanDocument record that the <see paramref="userId">admin user</see> can access
        /// </summary>
        /// <param name="userId">ID of admin user who is viewing PSD grid</param>
        /// <param name="columnFilters">filters to apply to PSD grid</param>
        public bool LoadByAdminPSDs(Guid userId, ColumnFilters2 columnFilters = null)
        {
            // Loads doc types with post-scan records for the admin view. When any user in the
            // substitute set is an administrator, no permission condition or permission joins are
            // added, so every doc type with such records is returned, subject to grid filters.
            // Otherwise AllowDocTypeAdmin must be granted to a listed user directly or through a
            // group. Rows are distinct and unsorted.
            PostScanDocument psdEntity = new PostScanDocument();
            Document documentEntity = new Document();
            User userEntity = new User();
            // The user entity is loaded because the substitute lookup here takes a User object,
            // and IsAdministrator is evaluated on the returned users.
            userEntity.LoadByPrimaryKey(userId);
            DocType docTypeEntity = new DocType();
            Catalog catalogEntity = new Catalog();

            DocTypePermission docTypePermissionEntity = new DocTypePermission();
            GroupMembership groupMembershipEntity = new GroupMembership();

            User[] userIds = UserSubstitute.GetUsersForWhichUserIsSubstitute(userEntity);
            string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

            string whereClausePermission = "";
            bool hasAdminPermission = userIds.Any(x => x.IsAdministrator());
            if (!hasAdminPermission)
            {
                whereClausePermission = string.Format(" WHERE (([{0}].[{1}] = 1  AND ([{2}].[{3}] IN ({6}) OR [{4}].[{5}] IN ({6}))))",
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.AllowDocTypeAdmin,
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.UserId,
                    groupMembershipEntity.es.Source, GroupMembership.ColumnNames.UserId, userIdInClauseParams);
            }

            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT DISTINCT [{0}].* FROM [{1}]", this.es.Source, psdEntity.es.Source);

            StringBuilder joinClauses = new StringBuilder();
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeEntity.es.Source, psdEntity.es.Source,
                PostScanDocument.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", catalogEntity.es.Source, this.es.Source,
                DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);
            // The permission joins are added only when the permission condition exists, because
            // that condition is the only part of the statement that references them.
            if (!string.IsNullOrEmpty(whereClausePermission))
            {
                joinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docTypePermissionEntity.es.Source,
                    this.es.Source, DocType.ColumnNames.Id, docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.DocTypeId);
                joinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", groupMembershipEntity.es.Source,
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.GroupId, groupMembershipEntity.es.Source, GroupMembership.ColumnNames.GroupId);
            }

            StringBuilder whereClause = new StringBuilder();
            // For administrators this builder starts empty, so the filter helper receives a WHERE
            // builder with no leading condition.
            whereClause.Append(whereClausePermission);

            esParameters bidParms = new esParameters();
            Common.AddUserIdInClauseParamValues(bidParms, userIds);
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.AdminCodingQueue, columnFilters, false, ref joinClauses, ref whereClause, ref bidParms, null);

            StringBuilder finalQuery = new StringBuilder();
            finalQuery.Append(query);
            finalQuery.Append(joinClauses);
            finalQuery.Append(whereClause);

            return this.Load(esQueryType.SQL, finalQuery.ToString(), bidParms);
        }

        /// <summary>
        /// Returns the doc types with a CheckedOutDocument record that the <paramref name="userId">user</paramref> can access
        /// </summary>
        /// <param name="userId">ID of user who is viewing CheckedOutDocument grid</param>
        public bool LoadByCODs(Guid userId, Nullable<Guid> globalFieldIdToLimitAccess, string[] accessLimitingFieldValues)
        {
            // Loads doc types of documents checked out by this user, with no substitutes, narrowed
            // by the optional global-field limit on visible documents. Rows are distinct and
            // unsorted.
            DocumentCheckedOut docCheckedOutEntity = new DocumentCheckedOut();
            Document documentEntity = new Document();

            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT DISTINCT [{0}].* FROM [{1}]", this.es.Source, docCheckedOutEntity.es.Source);
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", documentEntity.es.Source, docCheckedOutEntity.es.Source,
                DocumentCheckedOut.ColumnNames.DocumentId, documentEntity.es.Source, Document.ColumnNames.Id);
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", this.es.Source, documentEntity.es.Source,
                Document.ColumnNames.DocTypeId, this.es.Source, DocType.ColumnNames.Id);

            StringBuilder whereClause = new StringBuilder();
            whereClause.AppendFormat(" WHERE [{0}].[{1}] = @userId", docCheckedOutEntity.es.Source, DocumentCheckedOut.ColumnNames.UserId);

            esParameters parms = new esParameters();
            // The limiting join goes after the base joins and before the WHERE text. Its
            // parameters go into the same parms that Load receives.
            query.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                GridColumn.TypeOfGrid.CheckedOut, ref parms));
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                ref parms, ref whereClause);

            query.Append(whereClause);
            // The @userId parameter is added last, after the helpers have added theirs.
            parms.Add("userId", userId);

            return this.Load(esQueryType.SQL, query.ToString(), parms);
        }

        /// <summary>
        /// Returns the doc types with a UserDocumentFavorite record that the <paramref name="userId">user</paramref> can access
        /// </summary>
        /// <param name="userId">ID of user who is viewing UserDocumentFavorite grid</param>
        public bool LoadByFavorites(Guid userId, Nullable<Guid> globalFieldIdToLimitAccess, string[] accessLimitingFieldValues)
        {
            // Same shape as LoadByCODs, but it starts from the user's document favorites instead
            // of checked-out records.
            UserDocumentFavorite favoritesEntity = new UserDocumentFavorite();
            Document documentEntity = new Document();

            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT DISTINCT [{0}].* FROM [{1}]", this.es.Source, favoritesEntity.es.Source);
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", documentEntity.es.Source, favoritesEntity.es.Source,
                UserDocumentFavorite.ColumnNames.DocumentId, documentEntity.es.Source, Document.ColumnNames.Id);
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", this.es.Source, documentEntity.es.Source,
                Document.ColumnNames.DocTypeId, this.es.Source, DocType.ColumnNames.Id);

            StringBuilder whereClause = new StringBuilder();
            whereClause.AppendFormat(" WHERE [{0}].[{1}] = @userId", favoritesEntity.es.Source,
                UserDocumentFavorite.ColumnNames.UserId);

            esParameters parms = new esParameters();
            query.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                GridColumn.TypeOfGrid.Favorites, ref parms));
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                ref parms, ref whereClause);

            query.Append(whereClause);
            parms.Add("userId", userId);

            return this.Load(esQueryType.SQL, query.ToString(), parms);
        }

        /// <summary>
        /// Returns the doc types with a WorkQueueDocument record that the <paramref name="userId">user</paramref> can access
        /// </summary>
        /// <param name="userId">ID of user who is viewing WorkQueueDocument grid</param>
        public bool LoadByWQDs(Guid userId, Nullable<Guid> globalFieldIdToLimitAccess, string[] accessLimitingFieldValues, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems = null)
        {
            // Grid loader for the work queue. It allows column filters and column info, and keeps
            // only the newest qualifying queue row per document.
            return LoadWorkQueueDocumentTypes(
                userId,
                globalFieldIdToLimitAccess,
                accessLimitingFieldValues,
                columnFilters,
                columnInfoItems,
                false);
        }

        public bool LoadPersonalWorkQueueScopes(Guid userId, Nullable<Guid> globalFieldIdToLimitAccess, string[] accessLimitingFieldValues)
        {
            // Scope loader. It passes no filters and sets scopesOnly, which uses an EXISTS-based
            // condition instead of the newest-row subquery.
            return LoadWorkQueueDocumentTypes(
                userId,
                globalFieldIdToLimitAccess,
                accessLimitingFieldValues,
                null,
                null,
                true);
        }

        /// <summary>
        /// Shared work-queue loader. The SELECT adds AdmOrderByColumn, the catalog name
        /// concatenated with the doc type name, so that "Finance" and "Invoice" sort as
        /// "FinanceInvoice". Because that value depends only on the doc type row, it does not add
        /// duplicates under DISTINCT. The two modes differ only in the WHERE text built below.
        /// </summary>
        private bool LoadWorkQueueDocumentTypes(Guid userId, Nullable<Guid> globalFieldIdToLimitAccess, string[] accessLimitingFieldValues, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems, bool scopesOnly)
        {
            if (scopesOnly)
            {
                // Scope mode cannot take grid row filters. Passing either one throws
                // ArgumentException before any SQL is built.
                if (columnFilters != null || columnInfoItems != null)
                {
                    throw new ArgumentException("Scope enumeration cannot apply document-row filters.");
                }
            }

            WorkQueueDocument workQueueDocumentEntity = new WorkQueueDocument();

            Document documentEntity = new Document();
            DocType docTypeEntity = new DocType();
            Catalog catalogEntity = new Catalog();
            DocTypePermission docTypePermissionEntity = new DocTypePermission();
            GroupMembership groupMembershipEntity = new GroupMembership();
            WorkQueueDocumentCompletion workQueueDocumentCompletionEntity = new WorkQueueDocumentCompletion();

            Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
            string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

            StringBuilder selectClause = new StringBuilder();
            selectClause.AppendFormat("SELECT DISTINCT [{0}].*, [{1}].[{2}]+[{3}].[{4}] AS [AdmOrderByColumn] FROM [{5}] AS [t1]",
                this.es.Source, catalogEntity.es.Source, Catalog.ColumnNames.Name, this.es.Source,
                DocType.ColumnNames.Name, workQueueDocumentEntity.es.Source);

            StringBuilder joinClauses = new StringBuilder();
            // The work-queue table is aliased t1 so that the correlated subqueries below, and the
            // limiting helper called with "t1", can refer to the outer row.
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", documentEntity.es.Source, WorkQueueDocument.ColumnNames.DocumentId, Document.ColumnNames.Id);
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeEntity.es.Source, documentEntity.es.Source,
                Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", catalogEntity.es.Source, this.es.Source,
                DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);

            esParameters bidParms = new esParameters();
            joinClauses.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                GridColumn.TypeOfGrid.WorkQueue, ref bidParms, "t1"));

            StringBuilder whereClause = new StringBuilder();
            if (scopesOnly)
            {
                // In scope mode a row qualifies when it is assigned to a listed user. It also
                // qualifies when its group has a listed member and no completion record exists
                // whose user equals the row's own UserId. The parentheses opened here are closed
                // by the three closing parentheses at the end of the next fragment, so the EXISTS
                // and NOT EXISTS tests form one group branch OR-ed with the direct assignment.
                whereClause.AppendFormat(
                    " WHERE ([t1].[{0}] IN ({1}) OR (EXISTS (SELECT 1 FROM [{2}] WHERE [{2}].[{3}] = [t1].[{4}] AND [{2}].[{5}] IN ({1}))",
                    WorkQueueDocument.ColumnNames.UserId,
                    userIdInClauseParams,
                    groupMembershipEntity.es.Source,
                    GroupMembership.ColumnNames.GroupId, WorkQueueDocument.ColumnNames.GroupId,
                    GroupMembership.ColumnNames.UserId);
                whereClause.AppendFormat(
                    " AND NOT EXISTS (SELECT 1 FROM [{0}] WHERE [{0}].[{1}] = [t1].[{2}] AND [{0}].[{3}] = [t1].[{4}])))",
                    workQueueDocumentCompletionEntity.es.Source,
                    WorkQueueDocumentCompletion.ColumnNames.WorkQueueDocumentId,
                    WorkQueueDocument.ColumnNames.Id,
                    WorkQueueDocumentCompletion.ColumnNames.UserId,
                    WorkQueueDocument.ColumnNames.UserId);
            }
            else
            {
                // In grid mode, t1 survives only when its Id equals the TOP 1 row returned by the
                // subquery. The subquery covers the same document, restricted to rows assigned to
                // a listed user or to a group with a listed member lacking a matching completion,
                // ordered by CreatedUtc descending. For example, when a document has two
                // qualifying rows, only the later-created one passes. When no row qualifies, the
                // subquery yields NULL and the equality fails.
                whereClause.AppendFormat(" WHERE [t1].[{0}] = (", WorkQueueDocument.ColumnNames.Id);
                whereClause.AppendFormat("   SELECT TOP 1 [t2].[{0}]", WorkQueueDocument.ColumnNames.Id);
                whereClause.AppendFormat("   FROM [{0}] AS [t2]", workQueueDocumentEntity.es.Source);
                whereClause.AppendFormat("   INNER JOIN [{0}] AS [Document2] ON [t1].[{1}] = [Document2].[{2}]",
                   documentEntity.es.Source, WorkQueueDocument.ColumnNames.DocumentId, Document.ColumnNames.Id);
                whereClause.AppendFormat("   LEFT OUTER JOIN [{0}] ON [t2].[{1}] = [{0}].[{2}]", groupMembershipEntity.es.Source,
                    WorkQueueDocument.ColumnNames.GroupId, GroupMembership.ColumnNames.GroupId);
                whereClause.AppendFormat("   LEFT OUTER JOIN [{0}] ON [t2].[{1}] = [{0}].[{2}] AND [{0}].[{3}] = [t2].[{4}]",
                    workQueueDocumentCompletionEntity.es.Source, WorkQueueDocument.ColumnNames.Id,
                    WorkQueueDocumentCompletion.ColumnNames.WorkQueueDocumentId, WorkQueueDocumentCompletion.ColumnNames.UserId,
                    WorkQueueDocument.ColumnNames.UserId);
                whereClause.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}]", WorkQueueDocument.ColumnNames.DocumentId);
                whereClause.AppendFormat("    AND ([t2].[{0}] IN ({1})", WorkQueueDocument.ColumnNames.UserId, userIdInClauseParams);
                whereClause.AppendFormat("     OR ([{0}].[{1}] IN ({4}) AND [{2}].[{3}] IS NULL))",
                    groupMembershipEntity.es.Source, GroupMembership.ColumnNames.UserId, workQueueDocumentCompletionEntity.es.Source, WorkQueueDocumentCompletion.ColumnNames.UserId, userIdInClauseParams);
                whereClause.AppendFormat("   ORDER BY [t2].[{0}] DESC)", WorkQueueDocument.ColumnNames.CreatedUtc);
            }
            // The limiting conditions are appended after either mode's WHERE text, so both modes
            // get them.
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                ref bidParms, ref whereClause);
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.ApprovalQueue, columnFilters, false, ref joinClauses, ref whereClause, ref bidParms, columnInfoItems);

            StringBuilder query = new StringBuilder();
            query.Append(selectClause);
            query.Append(joinClauses);
            query.Append(whereClause);
            query.AppendFormat(" ORDER BY [AdmOrderByColumn] ASC");

            // The substitute placeholders appear in both modes and are bound here from the same
            // userIds array used to build the text.
            Common.AddUserIdInClauseParamValues(bidParms, userIds);

            return this.Load(esQueryType.SQL, query.ToString(), bidParms);
        }

        /// <summary>
        /// Returns the doc types with a WorkQueueDocument record that the <paramref name="userId">user</paramref> can access
        /// </summary>
        /// <param name="userId">ID of user who is viewing WorkQueueDocument grid</param>
        /// <param name="columnInfoItems">optional column info items so that the 
        /// Status created datetime range can be customized</param>
        public bool LoadByAdminWQDs(Guid userId, ColumnFilters2 columnFilters = null, GridColumn.ColumnInfoCollection columnInfoItems = null)
        {
            // Loads doc types with work-queue records for the admin view. Administrators in the
            // substitute set see every such doc type, subject to grid filters. Other users need
            // AllowDocTypeAdmin or AllowWorkQueueAdmin granted to a listed user directly or
            // through a group. Rows are sorted by the catalog-plus-name order column.
            WorkQueueDocument workQueueDocumentEntity = new WorkQueueDocument();

            Document documentEntity = new Document();
            User userEntity = new User();
            userEntity.LoadByPrimaryKey(userId);
            DocType docTypeEntity = new DocType();
            Catalog catalogEntity = new Catalog();
            DocTypePermission docTypePermissionEntity = new DocTypePermission();
            GroupMembership groupMembershipEntity = new GroupMembership();
            WorkQueueDocumentCompletion workQueueDocumentCompletionEntity = new WorkQueueDocumentCompletion();

            User[] userIds = UserSubstitute.GetUsersForWhichUserIsSubstitute(userEntity);
            string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

            string whereClausePermission = "";
            bool hasAdminPermission = userIds.Any(x => x.IsAdministrator());
            if (!hasAdminPermission)
            {
                whereClausePermission = string.Format(" WHERE (([{0}].[{1}] = 1 OR [{0}].[{2}] = 1) AND ([{3}].[{4}] IN ({7}) OR [{5}].[{6}] IN ({7})))",
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.AllowDocTypeAdmin,
                    DocTypePermission.ColumnNames.AllowWorkQueueAdmin, docTypePermissionEntity.es.Source,
                    DocTypePermission.ColumnNames.UserId, groupMembershipEntity.es.Source, GroupMembership.ColumnNames.UserId, userIdInClauseParams);
            }

            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT DISTINCT [{0}].*, [{1}].[{2}]+[{3}].[{4}] AS [AdmOrderByColumn] FROM [{5}] AS [t1]",
                this.es.Source, catalogEntity.es.Source, Catalog.ColumnNames.Name, this.es.Source,
                DocType.ColumnNames.Name, workQueueDocumentEntity.es.Source);

            StringBuilder joinClauses = new StringBuilder();
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{0}].[{2}]", documentEntity.es.Source, WorkQueueDocument.ColumnNames.DocumentId, Document.ColumnNames.Id);
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", docTypeEntity.es.Source, documentEntity.es.Source,
                Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", catalogEntity.es.Source, this.es.Source,
                DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);

            // The permission joins are added only for non-administrators, since only the
            // permission condition refers to them.
            if (!string.IsNullOrEmpty(whereClausePermission))
            {
                joinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docTypePermissionEntity.es.Source,
                    this.es.Source, DocType.ColumnNames.Id, docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.DocTypeId);
                joinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", groupMembershipEntity.es.Source,
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.GroupId, groupMembershipEntity.es.Source, GroupMembership.ColumnNames.GroupId);
            }
            StringBuilder whereClause = new StringBuilder();
            whereClause.Append(whereClausePermission);

            esParameters bidParms = new esParameters();
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.ApprovalQueue, columnFilters, false, ref joinClauses, ref whereClause, ref bidParms, columnInfoItems);

            StringBuilder query2 = new StringBuilder();
            query2.Append(query);
            query2.Append(joinClauses);
            query2.Append(whereClause);
            query2.AppendFormat(" ORDER BY [AdmOrderByColumn] ASC");

            Common.AddUserIdInClauseParamValues(bidParms, userIds);
            return this.Load(esQueryType.SQL, query2.ToString(), bidParms);
        }


        /// <summary>
        /// Returns the doc types with a DocumentRetentionPolicy record that the <paramref name="userId">user</paramref> can access
        /// </summary>
        /// <param name="userId">ID of user who is viewing DocumentRetentionPolicy grid</param>
        public bool LoadByDRPs(Guid userId, Nullable<Guid> globalFieldIdToLimitAccess, string[] accessLimitingFieldValues)
        {
            // Loads doc types of documents that carry a retention policy, where
            // AllowRetentionOverride is granted to the user by a user, group or creator grant. The
            // creator branch is always included, unlike the loaders with an includeCreator switch.
            // The three branches are joined with UNION, wrapped in DISTINCT and left unsorted.
            // Only the given user id is used, with no substitutes.
            DocumentRetentionPolicy drpEntity = new DocumentRetentionPolicy();

            Document documentEntity = new Document();
            DocType docTypeEntity = new DocType();
            DocTypePermission docTypePermissionEntity = new DocTypePermission();
            GroupMembership groupMembershipEntity = new GroupMembership();

            StringBuilder commonJoinClauses = new StringBuilder();
            commonJoinClauses.AppendFormat("SELECT DISTINCT [{0}].* FROM [{1}]", this.es.Source, drpEntity.es.Source);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", documentEntity.es.Source, drpEntity.es.Source,
                DocumentRetentionPolicy.ColumnNames.DocumentId, documentEntity.es.Source, Document.ColumnNames.Id);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docTypeEntity.es.Source, documentEntity.es.Source,
                Document.ColumnNames.DocTypeId, docTypeEntity.es.Source, DocType.ColumnNames.Id);
            commonJoinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docTypePermissionEntity.es.Source, docTypeEntity.es.Source,
                DocType.ColumnNames.Id, docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.DocTypeId);
            commonJoinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", groupMembershipEntity.es.Source, docTypePermissionEntity.es.Source,
                DocTypePermission.ColumnNames.GroupId, groupMembershipEntity.es.Source, GroupMembership.ColumnNames.GroupId);

            StringBuilder commonWhereClauses = new StringBuilder();
            commonWhereClauses.AppendFormat(" WHERE [{0}].[{1}] = 1", docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.AllowRetentionOverride);

            esParameters bidParms = new esParameters();
            // The limiting join is appended to the shared prefix, so each of the three copies
            // below includes it.
            commonJoinClauses.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                GridColumn.TypeOfGrid.Retention, ref bidParms));
            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                ref bidParms, ref commonWhereClauses);

            StringBuilder sqlQuery = new StringBuilder();

            sqlQuery.Append(" " + commonJoinClauses.ToString());
            sqlQuery.Append(" " + commonWhereClauses.ToString());
            sqlQuery.Append(" AND ([" + docTypePermissionEntity.es.Source + "].[Type] = '" + GuidType.User.ToString() + "' AND [" + docTypePermissionEntity.es.Source + "].[" + DocTypePermission.ColumnNames.UserId + "] = @userId)");

            sqlQuery.Append(" UNION " + commonJoinClauses.ToString());
            sqlQuery.Append(" " + commonWhereClauses.ToString());
            sqlQuery.Append(" AND ([" + docTypePermissionEntity.es.Source + "].[Type] = '" + GuidType.Group.ToString() + "' AND [" + groupMembershipEntity.es.Source + "].[" + GroupMembership.ColumnNames.UserId + "] = @userId)");

            sqlQuery.Append(" UNION " + commonJoinClauses.ToString());
            sqlQuery.Append(" " + commonWhereClauses.ToString());
            // The creator branch checks CreatedByUserId on the document that carries the policy,
            // reached through the inner Document join.
            sqlQuery.Append(" AND ([" + docTypePermissionEntity.es.Source + "].[Type] = '" + GuidType.Creator.ToString() + "' AND [" + documentEntity.es.Source + "].[" + Document.ColumnNames.CreatedByUserId + "] = @userId)");

            StringBuilder sqlQueryWithCommonWhereClauses = new StringBuilder();
            sqlQueryWithCommonWhereClauses.AppendFormat("SELECT DISTINCT [{0}].*", this.es.Source.ToString());
            sqlQueryWithCommonWhereClauses.AppendFormat(" FROM ( {0} )", sqlQuery.ToString());
            sqlQueryWithCommonWhereClauses.AppendFormat(" AS [{0}]", this.es.Source);
            bidParms.Add("userId", userId);

            return this.Load(esQueryType.SQL, sqlQueryWithCommonWhereClauses.ToString(), bidParms);
        }

        /// <summary>
        /// Returns the doc types based on the packet's required doc types 
        /// that the <paramref name="userId">user</paramref> can access
        /// </summary>
        /// <param name="packet">packet object containing the required doc types data</param>
        /// <param name="userId">user ID</param>
        public bool LoadByPacketAndPermission(Packet packet, Guid userId, string permission)
        {
            // Loads doc types of documents that belong to the packet. Such a document is of a doc
            // type listed in the packet's template and its key field value equals the packet's key
            // value. The user, a substitute, or a creator must hold the named permission column.
            // The template's key field is a global field. Each doc type's own field links to it
            // through GlobalDocTypeFieldId, and that field's document value is compared. Branches
            // are joined with UNION ALL and wrapped in DISTINCT. The packet's template and key
            // field navigation properties must resolve, and MultiLineText must have a value.
            Document documentEntity = new Document();
            PacketTemplate packetTemplateEntity = new PacketTemplate();
            PacketTemplateDocType packetTemplateDocTypeEntity = new PacketTemplateDocType();
            DocType docTypeEntity = new DocType();
            DocTypePermission docTypePermissionEntity = new DocTypePermission();
            GroupMembership groupMembershipEntity = new GroupMembership();
            DocTypeField globalKeyDocTypeFieldEntity = new DocTypeField();
            DocumentField keyDocumentFieldEntity = new DocumentField();

            Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
            string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

            StringBuilder commonJoinClauses = new StringBuilder();
            commonJoinClauses.AppendFormat("SELECT [{0}].* FROM [{1}]", this.es.Source, documentEntity.es.Source);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docTypeEntity.es.Source, documentEntity.es.Source,
                Document.ColumnNames.DocTypeId, docTypeEntity.es.Source, DocType.ColumnNames.Id);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateDocTypeEntity.es.Source,
                docTypeEntity.es.Source, DocType.ColumnNames.Id, packetTemplateDocTypeEntity.es.Source, PacketTemplateDocType.ColumnNames.DocTypeId);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateEntity.es.Source,
                packetTemplateDocTypeEntity.es.Source, PacketTemplateDocType.ColumnNames.PacketTemplateId, packetTemplateEntity.es.Source, PacketTemplate.ColumnNames.Id);
            // The key field row is joined twice: once as the global field named by the template,
            // and once as each doc type's local field linked to it.
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]", globalKeyDocTypeFieldEntity.es.Source,
                packetTemplateEntity.es.Source, PacketTemplate.ColumnNames.KeyDocTypeFieldId, DocTypeField.ColumnNames.Id);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]", globalKeyDocTypeFieldEntity.es.Source,
                DocTypeField.ColumnNames.Id, DocTypeField.ColumnNames.GlobalDocTypeFieldId);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] AS [KeyDocumentField] ON [KeyDocTypeField].[{1}] = [KeyDocumentField].[{2}] AND [{3}].[{4}] = [KeyDocumentField].[{5}]",
                keyDocumentFieldEntity.es.Source, DocTypeField.ColumnNames.Id, DocumentField.ColumnNames.DocTypeFieldId, documentEntity.es.Source,
                Document.ColumnNames.Id, DocumentField.ColumnNames.DocumentId);
            commonJoinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docTypePermissionEntity.es.Source, docTypeEntity.es.Source,
                DocType.ColumnNames.Id, docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.DocTypeId);
            commonJoinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", groupMembershipEntity.es.Source, docTypePermissionEntity.es.Source,
                DocTypePermission.ColumnNames.GroupId, groupMembershipEntity.es.Source, GroupMembership.ColumnNames.GroupId);

            StringBuilder commonWhereClauses = new StringBuilder();
            commonWhereClauses.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplateEntity.es.Source, PacketTemplate.ColumnNames.Id);
            // Multi-line key fields are stored in the memo columns and single-line ones in the
            // index columns. Each pair compares a checksum first and then the exact text. The
            // checksum of the parameter, computed under the same collation as storage, narrows
            // rows by the stored checksum column. The text comparison then rules out different
            // values that happen to share a checksum.
            if (packet.UpToPacketTemplateByPacketTemplateId.UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.Value)
            {
                commonWhereClauses.AppendFormat("  AND [KeyDocumentField].[{0}] = CHECKSUM(@keyFieldValue COLLATE " + FieldStorageSql.MemoCollation + ")", DocumentField.ColumnNames.MemoFieldTextEqualityChecksum);
                commonWhereClauses.AppendFormat("  AND [KeyDocumentField].[{0}] = @keyFieldValue", DocumentField.ColumnNames.MemoFieldText);
            }
            else
            {
                commonWhereClauses.AppendFormat("  AND [KeyDocumentField].[{0}] = CHECKSUM(@keyFieldValue COLLATE " + FieldStorageSql.IndexCollation + ")", DocumentField.ColumnNames.IndexFieldTextEqualityChecksum);
                commonWhereClauses.AppendFormat("  AND [KeyDocumentField].[{0}] = @keyFieldValue", DocumentField.ColumnNames.IndexFieldText);
            }
            // The permission argument is written into the SQL as a bracketed column name of
            // DocTypePermission, so it must name one of that table's bit columns.
            commonWhereClauses.AppendFormat("  AND [{0}].[{1}] = 1", docTypePermissionEntity.es.Source, permission);

            esParameters bidParms = new esParameters();
            // The packet-specific limiting condition is added into the shared WHERE text and the
            // parameters before the three branches copy that text.
            DocumentSCollection.AppendPacketLimitingAccessByFieldValue(userId, packet, ref bidParms, ref commonWhereClauses);

            StringBuilder sqlQuery = new StringBuilder();

            sqlQuery.Append(" " + commonJoinClauses.ToString());
            sqlQuery.Append(" " + commonWhereClauses.ToString());
            sqlQuery.Append(" AND ([" + docTypePermissionEntity.es.Source + "].[Type] = '" + GuidType.User.ToString() + "' AND [" + docTypePermissionEntity.es.Source + "].[" + DocTypePermission.ColumnNames.UserId + "] IN (" + userIdInClauseParams + "))");

            sqlQuery.Append(" UNION ALL " + commonJoinClauses.ToString());
            sqlQuery.Append(" " + commonWhereClauses.ToString());
            sqlQuery.Append(" AND ([" + docTypePermissionEntity.es.Source + "].[Type] = '" + GuidType.Group.ToString() + "' AND [" + groupMembershipEntity.es.Source + "].[" + GroupMembership.ColumnNames.UserId + "] IN (" + userIdInClauseParams + "))");

            sqlQuery.Append(" UNION ALL " + commonJoinClauses.ToString());
            sqlQuery.Append(" " + commonWhereClauses.ToString());
            sqlQuery.Append(" AND ([" + docTypePermissionEntity.es.Source + "].[Type] = '" + GuidType.Creator.ToString() + "' AND [" + documentEntity.es.Source + "].[" + Document.ColumnNames.CreatedByUserId + "] IN (" + userIdInClauseParams + "))");

            StringBuilder sqlQueryWithCommonWhereClauses = new StringBuilder();
            sqlQueryWithCommonWhereClauses.AppendFormat("SELECT DISTINCT [{0}].*", this.es.Source.ToString());
            sqlQueryWithCommonWhereClauses.AppendFormat(" FROM ( {0} )", sqlQuery.ToString());
            sqlQueryWithCommonWhereClauses.AppendFormat(" AS [{0}]", this.es.Source);
            // OPTION (RECOMPILE) asks SQL Server to compile a fresh plan for each run, using the
            // actual parameter values.
            sqlQueryWithCommonWhereClauses.Append(" OPTION (RECOMPILE)");

            bidParms.Add("packetTemplateId", packet.PacketTemplateId);
            bidParms.Add("keyFieldValue", packet.PacketTemplateKeyFieldValue);
            Common.AddUserIdInClauseParamValues(bidParms, userIds);

            return this.Load(esQueryType.SQL, sqlQueryWithCommonWhereClauses.ToString(), bidParms);
        }

        /// <summary>
        /// Returns the doc types associated with the <see paramref="userId">user</see>'s
        /// approval process step records
        /// </summary>
        /// <param name="userId">ID of user who is viewing the approval queue</param>
        public bool LoadByApprovalProcessSteps(Guid userId, Nullable<Guid> globalFieldIdToLimitAccess, string[] accessLimitingFieldValues, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems = null)
        {
            // Loads doc types of the latest approval step for each document and approval process.
            // A step is kept when its member is of Creator type and the step's own UserId is
            // listed. It is also kept when the member's UserId is listed, or when the member's
            // group contains a listed user. Field-value limiting and grid filters apply, and the
            // result is sorted by catalog plus doc type name.
            ApprovalProcessStep apsEntity = new ApprovalProcessStep();
            ApprovalProcessMember apmEntity = new ApprovalProcessMember();
            GroupMembership membershipEntity = new GroupMembership();
            Catalog catalogEntity = new Catalog();
            DocType docTypeEntity = new DocType();

            Document documentEntity = new Document();

            Guid[] userIds = UserSubstitute.GetUserIdsForWhichUserIsSubstitute(userId);
            string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

            #region SqlQuery
            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT DISTINCT [{0}].*, [{1}].[{2}]+[{3}].[{4}] AS [AdmOrderByColumn] FROM [{5}] AS [t1]",
                this.es.Source, catalogEntity.es.Source, Catalog.ColumnNames.Name, this.es.Source,
                DocType.ColumnNames.Name, apsEntity.es.Source);

            // The step table is aliased t1 so that the MAX subquery below can correlate on its
            // document and process.
            query.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]", apmEntity.es.Source,
                ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, apmEntity.es.Source, ApprovalProcessMember.ColumnNames.Id);
            query.AppendFormat(" INNER JOIN [{0}] ON [t1].[{1}] = [{2}].[{3}]", documentEntity.es.Source,
                ApprovalProcessStep.ColumnNames.DocumentId, documentEntity.es.Source, Document.ColumnNames.Id);
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docTypeEntity.es.Source, documentEntity.es.Source,
                Document.ColumnNames.DocTypeId, docTypeEntity.es.Source, DocType.ColumnNames.Id);
            query.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", catalogEntity.es.Source, docTypeEntity.es.Source,
                DocType.ColumnNames.CatalogId, catalogEntity.es.Source, Catalog.ColumnNames.Id);

            esParameters parms = new esParameters();

            query.Append(DocumentSCollection.GetSqlJoinClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                GridColumn.TypeOfGrid.ApprovalQueue, ref parms, "t1"));

            StringBuilder whereClause = new StringBuilder();
            // t1 must carry the greatest CreatedUtc among steps of the same document and process.
            // Two steps with the same greatest time both pass.
            whereClause.AppendFormat(" WHERE [t1].[{0}] = (SELECT MAX([t2].[{0}])", ApprovalProcessStep.ColumnNames.CreatedUtc);
            whereClause.AppendFormat("   FROM [{0}] AS [t2]", apsEntity.es.Source);
            whereClause.AppendFormat("   WHERE [t1].[{0}] = [t2].[{0}] AND [t1].[{1}] = [t2].[{1}])",
                ApprovalProcessStep.ColumnNames.DocumentId, ApprovalProcessStep.ColumnNames.ApprovalProcessId);
            // The Creator-type test reads UserId from the step row, while the other two tests read
            // it from the member row.
            whereClause.AppendFormat("  AND (([{0}].[{1}] = '{2}' AND [t1].[{3}] IN ({4}))",
                apmEntity.es.Source, ApprovalProcessMember.ColumnNames.Type, ApprovalProcessMember.MemberType.Creator.ToString(), ApprovalProcessMember.ColumnNames.UserId, userIdInClauseParams);
            whereClause.AppendFormat("   OR [{0}].[{1}] IN ({2})", apmEntity.es.Source, ApprovalProcessMember.ColumnNames.UserId, userIdInClauseParams);
            whereClause.AppendFormat("    OR [{0}].[{1}] IN (", apmEntity.es.Source, ApprovalProcessMember.ColumnNames.GroupId);
            whereClause.AppendFormat("     SELECT [gm].{0} FROM {1}", GroupMembership.ColumnNames.GroupId, membershipEntity.es.Source);
            whereClause.AppendFormat("     as [gm] where gm.{0} IN ({1})))", GroupMembership.ColumnNames.UserId, userIdInClauseParams);

            DocumentSCollection.GetSqlWhereClauseForLimitingAccessByFieldValue(
                userId, globalFieldIdToLimitAccess, accessLimitingFieldValues,
                ref parms, ref whereClause);

            // The SELECT builder doubles as the join builder here, so any joins the filter helper
            // adds land after the existing joins and before the WHERE text.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.ApprovalQueue, columnFilters, false, ref query, ref whereClause, ref parms, columnInfoItems);

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append(query);
            sqlQuery.Append(whereClause);
            sqlQuery.AppendFormat(" ORDER BY [AdmOrderByColumn] ASC");

            Common.AddUserIdInClauseParamValues(parms, userIds);

            return this.Load(esQueryType.SQL, sqlQuery.ToString(), parms);
            #endregion
        }

        /// <summary>
        /// Returns the distinct list of all doc types associated with 
        /// approval process step records for approval processes for which the
        /// specified <paramref name="userId">user</paramref> is an admin
        /// </summary>
        /// <param name="userId">user for whom approval process data will be loaded</param>
        /// <param name="columnFilters">optional column filters gathered from the view</param>
        /// <param name="columnInfoItems">optional column info items so that the 
        /// Status created datetime range can be customized</param>
        public bool LoadByAdminApprovalProcessSteps(Guid userId, ColumnFilters2 columnFilters = null, GridColumn.ColumnInfoCollection columnInfoItems = null)
        {
            // Loads doc types with approval steps for the admin view. Administrators in the
            // substitute set get every such doc type after grid filters. Other users go through
            // four UNION branches: AllowDocTypeAdmin granted directly, AllowApprovalProcessAdmin
            // granted directly, and the same two granted through a group. The branches are wrapped
            // in an outer DISTINCT.
            ApprovalProcessStep apsEntity = new ApprovalProcessStep();
            ApprovalProcessMember apmEntity = new ApprovalProcessMember();
            Catalog catalogEntity = new Catalog();
            User userEntity = new User();
            userEntity.LoadByPrimaryKey(userId);
            DocTypePermission docTypePermissionEntity = new DocTypePermission();
            GroupMembership groupMembershipEntity = new GroupMembership();
            Document documentEntity = new Document();

            User[] userIds = UserSubstitute.GetUsersForWhichUserIsSubstitute(userEntity);
            string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

            StringBuilder commonJoinClauses = new StringBuilder();
            commonJoinClauses.AppendFormat("SELECT DISTINCT [{0}].*, [{1}].[{2}]+[{0}].[{3}] AS [AdmOrderByColumn] FROM [{4}]",
                this.es.Source, catalogEntity.es.Source, Catalog.ColumnNames.Name,
                DocType.ColumnNames.Name, apsEntity.es.Source);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", apmEntity.es.Source,
                apsEntity.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMember.ColumnNames.Id);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", documentEntity.es.Source,
                apsEntity.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.Id);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", this.es.Source, documentEntity.es.Source,
                Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", catalogEntity.es.Source, this.es.Source,
                DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);

            StringBuilder commonWhereClauses = new StringBuilder();

            esParameters parms = new esParameters();
            // The filter text and its parameters are produced once and reused in every branch. The
            // parameters are added once while the placeholders appear in each branch.
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.ApprovalQueue, columnFilters, false, ref commonJoinClauses, ref commonWhereClauses, ref parms, columnInfoItems);

            StringBuilder query = new StringBuilder();
            bool hasAdminPermission = userIds.Any(x => x.IsAdministrator());
            if (hasAdminPermission)
            {
                query.Append(commonJoinClauses);
                query.Append(commonWhereClauses);
            }
            else
            {
                string joinClauseMemberships = string.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                        docTypePermissionEntity.es.Source, this.es.Source, DocType.ColumnNames.Id, DocTypePermission.ColumnNames.DocTypeId);

                string joinClauseGroups = string.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                    groupMembershipEntity.es.Source, docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.GroupId,
                    GroupMembership.ColumnNames.GroupId);

                query.AppendFormat("SELECT DISTINCT [{0}].* FROM (", this.es.Source);
                query.Append(commonJoinClauses);
                query.Append(joinClauseMemberships);
                query.Append(commonWhereClauses);
                // Non-empty filter text is treated as already holding the WHERE keyword, so the
                // permission test is joined with AND. With no filters the permission test opens
                // the WHERE itself.
                query.Append(commonWhereClauses.Length > 0 ? " AND " : " WHERE ");
                query.Append(string.Format(" ([{0}].[{1}] = 1 AND [{0}].[{2}] IN ({3}))",
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.AllowDocTypeAdmin,
                    DocTypePermission.ColumnNames.UserId, userIdInClauseParams));

                query.Append(" UNION ");

                query.Append(commonJoinClauses);
                query.Append(joinClauseMemberships);
                query.Append(commonWhereClauses);
                query.Append(commonWhereClauses.Length > 0 ? " AND " : " WHERE ");
                query.Append(string.Format(" ([{0}].[{1}] = 1 AND [{0}].[{2}] IN ({3}))",
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessAdmin,
                    DocTypePermission.ColumnNames.UserId, userIdInClauseParams));

                query.Append(" UNION ");

                query.Append(commonJoinClauses);
                query.Append(joinClauseMemberships);
                // Only the group branches join GroupMembership, since the direct branches test
                // DocTypePermission.UserId alone.
                query.Append(joinClauseGroups);
                query.Append(commonWhereClauses);
                query.Append(commonWhereClauses.Length > 0 ? " AND " : " WHERE ");
                query.Append(string.Format(" ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))",
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.AllowDocTypeAdmin,
                    groupMembershipEntity.es.Source, GroupMembership.ColumnNames.UserId, userIdInClauseParams));

                query.Append(" UNION ");

                query.Append(commonJoinClauses);
                query.Append(joinClauseMemberships);
                query.Append(joinClauseGroups);
                query.Append(commonWhereClauses);
                query.Append(commonWhereClauses.Length > 0 ? " AND " : " WHERE ");
                query.Append(string.Format(" ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))",
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessAdmin,
                    groupMembershipEntity.es.Source, GroupMembership.ColumnNames.UserId, userIdInClauseParams));

                query.AppendFormat(") AS [{0}]", this.es.Source);
            }

            query.AppendFormat(" ORDER BY [AdmOrderByColumn] ASC");

            Common.AddUserIdInClauseParamValues(parms, userIds);

            return this.Load(esQueryType.SQL, query.ToString(), parms);
        }

        /// <summary>
        /// Returns the distinct list of all doc types associated with 
        /// approval process step records whose doc types the specified
        /// <paramref name="userId">user</paramref> is permitted to review
        /// </summary>
        /// <param name="userId">user for whom approval process data will be loaded</param>
        /// <param name="columnFilters">optional column filters gathered from the view</param>
        /// <param name="columnInfoItems">optional column info items so that the 
        /// Status created datetime range can be customized</param>
        public bool LoadByReviewApprovalProcessSteps(Guid userId, ColumnFilters2 columnFilters = null, GridColumn.ColumnInfoCollection columnInfoItems = null)
        {
            // Same structure as LoadByAdminApprovalProcessSteps, but for non-administrators it has
            // two branches that grant through the AllowApprovalProcessReview column: one direct
            // and one through a group.
            ApprovalProcessStep apsEntity = new ApprovalProcessStep();
            ApprovalProcessMember apmEntity = new ApprovalProcessMember();
            Catalog catalogEntity = new Catalog();
            User userEntity = new User();
            userEntity.LoadByPrimaryKey(userId);
            DocTypePermission docTypePermissionEntity = new DocTypePermission();
            GroupMembership groupMembershipEntity = new GroupMembership();
            Document documentEntity = new Document();

            User[] userIds = UserSubstitute.GetUsersForWhichUserIsSubstitute(userEntity);
            string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

            StringBuilder commonJoinClauses = new StringBuilder();
            commonJoinClauses.AppendFormat("SELECT DISTINCT [{0}].*, [{1}].[{2}]+[{0}].[{3}] AS [AdmOrderByColumn] FROM [{4}]",
                this.es.Source, catalogEntity.es.Source, Catalog.ColumnNames.Name,
                DocType.ColumnNames.Name, apsEntity.es.Source);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", apmEntity.es.Source,
                apsEntity.es.Source, ApprovalProcessStep.ColumnNames.ApprovalProcessMemberId, ApprovalProcessMember.ColumnNames.Id);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", documentEntity.es.Source,
                apsEntity.es.Source, ApprovalProcessStep.ColumnNames.DocumentId, Document.ColumnNames.Id);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", this.es.Source, documentEntity.es.Source,
                Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            commonJoinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", catalogEntity.es.Source, this.es.Source,
                DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);

            StringBuilder commonWhereClauses = new StringBuilder();

            esParameters parms = new esParameters();
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.ApprovalQueue, columnFilters, false, ref commonJoinClauses, ref commonWhereClauses, ref parms, columnInfoItems);

            StringBuilder query = new StringBuilder();
            bool hasAdminPermission = userIds.Any(x => x.IsAdministrator());
            if (hasAdminPermission)
            {
                query.Append(commonJoinClauses);
                query.Append(commonWhereClauses);
            }
            else
            {
                string joinClauseMemberships = string.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                        docTypePermissionEntity.es.Source, this.es.Source, DocType.ColumnNames.Id, DocTypePermission.ColumnNames.DocTypeId);

                string joinClauseGroups = string.Format(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]",
                    groupMembershipEntity.es.Source, docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.GroupId,
                    GroupMembership.ColumnNames.GroupId);

                query.AppendFormat("SELECT DISTINCT [{0}].* FROM (", this.es.Source);
                query.Append(commonJoinClauses);
                query.Append(joinClauseMemberships);
                query.Append(commonWhereClauses);
                // As in the admin loader, filter text is treated as already starting with WHERE,
                // so the grant test is joined with AND or opens the WHERE itself.
                query.Append(commonWhereClauses.Length > 0 ? " AND " : " WHERE ");
                query.Append(string.Format(" ([{0}].[{1}] = 1 AND [{0}].[{2}] IN ({3}))",
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessReview,
                    DocTypePermission.ColumnNames.UserId, userIdInClauseParams));

                query.Append(" UNION ");

                query.Append(commonJoinClauses);
                query.Append(joinClauseMemberships);
                query.Append(joinClauseGroups);
                query.Append(commonWhereClauses);
                query.Append(commonWhereClauses.Length > 0 ? " AND " : " WHERE ");
                query.Append(string.Format(" ([{0}].[{1}] = 1 AND [{2}].[{3}] IN ({4}))",
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.AllowApprovalProcessReview,
                    groupMembershipEntity.es.Source, GroupMembership.ColumnNames.UserId, userIdInClauseParams));

                query.AppendFormat(") AS [{0}]", this.es.Source);
            }

            query.AppendFormat(" ORDER BY [AdmOrderByColumn] ASC");

            Common.AddUserIdInClauseParamValues(parms, userIds);

            return this.Load(esQueryType.SQL, query.ToString(), parms);
        }


        /// <summary>
        /// Returns the doc types associated with the <see paramref="userId">user</see>'s
        /// approval process completion records
        /// </summary>
        /// <param name="userId">ID of user who is viewing the completed process status view</param>
        public bool LoadByCompletedApprovalProcesses(Guid userId, ColumnFilters2 columnFilters = null, GridColumn.ColumnInfoCollection columnInfoItems = null)
        {
            // Loads doc types that have any approval-process completion record, whoever completed
            // it. The user decides only whether a permission condition applies. Non-administrators
            // need AllowDocTypeAdmin or AllowApprovalProcessAdmin granted to a listed user
            // directly or through a group. Rows are sorted by the catalog-plus-name order column.
            ApprovalProcessCompletion apcEntity = new ApprovalProcessCompletion();

            Document documentEntity = new Document();
            Catalog catalogEntity = new Catalog();
            DocTypePermission docTypePermissionEntity = new DocTypePermission();
            GroupMembership groupMembershipEntity = new GroupMembership();
            User userEntity = new User();
            userEntity.LoadByPrimaryKey(userId);

            User[] userIds = UserSubstitute.GetUsersForWhichUserIsSubstitute(userEntity);
            string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

            bool hasAdminPermission = userIds.Any(x => x.IsAdministrator());

            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT DISTINCT [{0}].*, [{1}].[{2}]+[{3}].[{4}] AS [AdmOrderByColumn]",
                this.es.Source, catalogEntity.es.Source, Catalog.ColumnNames.Name,
                this.es.Source, DocType.ColumnNames.Name);
            // A DISTINCT subquery over the completion table reduces it to one row per doc type id
            // before the joins. It is aliased with the completion table's own name so the join
            // conditions can keep referring to that name.
            query.AppendFormat("FROM (SELECT DISTINCT [{0}].[{1}] FROM [{0}]) AS [{0}]", apcEntity.es.Source, ApprovalProcessCompletion.ColumnNames.DocTypeId);

            StringBuilder joinClauses = new StringBuilder();
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", this.es.Source, apcEntity.es.Source,
                ApprovalProcessCompletion.ColumnNames.DocTypeId, this.es.Source, DocType.ColumnNames.Id);
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", catalogEntity.es.Source, this.es.Source,
                DocType.ColumnNames.CatalogId, catalogEntity.es.Source, Catalog.ColumnNames.Id);

            string whereClause = "";
            if (!hasAdminPermission)
            {
                whereClause = string.Format(" WHERE (([{0}].[{1}] = 1 OR [{0}].[{2}] = 1) AND ([{3}].[{4}] IN ({7}) OR [{5}].[{6}] IN ({7})))",
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.AllowDocTypeAdmin,
                    DocTypePermission.ColumnNames.AllowApprovalProcessAdmin, docTypePermissionEntity.es.Source,
                    DocTypePermission.ColumnNames.UserId, groupMembershipEntity.es.Source, GroupMembership.ColumnNames.UserId, userIdInClauseParams);
            }

            StringBuilder whereClauseWithJoins = new StringBuilder();
            // The permission joins and condition are added together, and only for
            // non-administrators. For administrators the WHERE builder starts empty before the
            // grid filters run.
            if (!String.IsNullOrEmpty(whereClause))
            {
                joinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", docTypePermissionEntity.es.Source,
                    this.es.Source, DocType.ColumnNames.Id, docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.DocTypeId);
                joinClauses.AppendFormat(" LEFT OUTER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", groupMembershipEntity.es.Source,
                    docTypePermissionEntity.es.Source, DocTypePermission.ColumnNames.GroupId, groupMembershipEntity.es.Source, GroupMembership.ColumnNames.GroupId);
                whereClauseWithJoins.Append(whereClause);
            }

            esParameters parms = new esParameters();
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.ApprovalQueue, columnFilters, false, ref joinClauses, ref whereClauseWithJoins, ref parms, columnInfoItems);

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append(query);
            sqlQuery.Append(joinClauses);
            sqlQuery.Append(whereClauseWithJoins);
            sqlQuery.AppendFormat(" ORDER BY [AdmOrderByColumn] ASC");

            Common.AddUserIdInClauseParamValues(parms, userIds);

            return this.Load(esQueryType.SQL, sqlQuery.ToString(), parms);
        }

        /// <summary>
        /// Loads doc types of documents in signature sessions with SessionPurpose 0 that are not
        /// complete, where a listed user is a signatory who has not submitted. The inner DISTINCT
        /// query carries the order column, and the outer SELECT over it returns the doc type
        /// columns sorted by that column.
        /// </summary>
        public bool LoadBySignatureSessionSignatories(Guid userId, ColumnFilters2 columnFilters, GridColumn.ColumnInfoCollection columnInfoItems)
        {
            SignatureSessionSignatory sssEntity = new SignatureSessionSignatory();
            SignatureSession ssEntity = new SignatureSession();

            Document documentEntity = new Document();
            Catalog catalogEntity = new Catalog();
            GroupMembership membershipEntity = new GroupMembership();
            User userEntity = new User();
            userEntity.LoadByPrimaryKey(userId);

            User[] userIds = UserSubstitute.GetUsersForWhichUserIsSubstitute(userEntity);
            string userIdInClauseParams = Common.GetUserIdInClauseParams(userIds);

            StringBuilder query = new StringBuilder();
            query.AppendFormat("SELECT DISTINCT [{0}].*, [{1}].[{2}]+[{0}].[{3}] AS [AdmOrderByColumn] FROM [{4}]",
                this.es.Source, catalogEntity.es.Source, Catalog.ColumnNames.Name,
                DocType.ColumnNames.Name, sssEntity.es.Source);

            StringBuilder joinClauses = new StringBuilder();
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", ssEntity.es.Source,
                sssEntity.es.Source, SignatureSessionSignatory.ColumnNames.SignatureSessionId, SignatureSession.ColumnNames.Id);
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", documentEntity.es.Source,
                ssEntity.es.Source, SignatureSession.ColumnNames.DocumentId, Document.ColumnNames.Id);
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", this.es.Source, documentEntity.es.Source,
                Document.ColumnNames.DocTypeId, DocType.ColumnNames.Id);
            joinClauses.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{0}].[{3}]", catalogEntity.es.Source, this.es.Source,
                DocType.ColumnNames.CatalogId, Catalog.ColumnNames.Id);

            StringBuilder whereClause = new StringBuilder();
            // The purpose value 0 is written directly into the SQL text, not passed as a
            // parameter.
            whereClause.AppendFormat(" WHERE [{0}].[{1}] = {2}", ssEntity.es.Source, SignatureSession.ColumnNames.SessionPurpose, 0);
            whereClause.AppendFormat("   AND [{0}].[{1}] = 0", ssEntity.es.Source, SignatureSession.ColumnNames.Complete);
            whereClause.AppendFormat("   AND [{0}].[{1}] IN ({2})", sssEntity.es.Source, SignatureSessionSignatory.ColumnNames.UserId, userIdInClauseParams);
            whereClause.AppendFormat("  AND [{0}].[{1}] = 0", sssEntity.es.Source, SignatureSessionSignatory.ColumnNames.Submitted);

            esParameters parms = new esParameters();
            GridColumn.CreateFilterClauses(GridColumn.TypeOfGrid.ApprovalQueue, columnFilters, false, ref joinClauses, ref whereClause, ref parms, columnInfoItems);

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.AppendFormat("SELECT [{0}].* FROM (", this.es.Source);
            sqlQuery.Append(query);
            sqlQuery.Append(joinClauses);
            sqlQuery.Append(whereClause);
            sqlQuery.AppendFormat(") AS [{0}]", this.es.Source);

            sqlQuery.AppendFormat(" ORDER BY [AdmOrderByColumn] ASC");

            Common.AddUserIdInClauseParamValues(parms, userIds);

            return this.Load(esQueryType.SQL, sqlQuery.ToString(), parms);
        }

        /// <summary>
        /// Returns the template's required doc types (RequiredForCompletion = 1) that have no
        /// document whose key field value equals the packet's key value. The first query lists
        /// every required doc type, the second lists required doc types with a matching document,
        /// and EXCEPT subtracts the second from the first. For example, if A, B and C are required
        /// and matching documents exist for A and C, only B loads, and the method returns false
        /// once every required type is met. No permission check is applied.
        /// </summary>
        public bool LoadMissingDocTypesByPacket(Packet packet)
        {
            Document documentEntity = new Document();
            PacketTemplate packetTemplateEntity = new PacketTemplate();
            PacketTemplateDocType packetTemplateDocTypeEntity = new PacketTemplateDocType();
            DocTypeField globalKeyDocTypeFieldEntity = new DocTypeField();
            DocumentField keyDocumentFieldEntity = new DocumentField();

            StringBuilder requiredSql = new StringBuilder();
            requiredSql.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
	        requiredSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateDocTypeEntity.es.Source, this.es.Source,
                DocType.ColumnNames.Id, packetTemplateDocTypeEntity.es.Source, PacketTemplateDocType.ColumnNames.DocTypeId);
            requiredSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateEntity.es.Source, packetTemplateDocTypeEntity.es.Source,
                PacketTemplateDocType.ColumnNames.PacketTemplateId, packetTemplateEntity.es.Source, PacketTemplate.ColumnNames.Id);
            requiredSql.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplateEntity.es.Source, PacketTemplate.ColumnNames.Id);
            requiredSql.AppendFormat("  AND [{0}].[{1}] = 1", packetTemplateDocTypeEntity.es.Source, PacketTemplateDocType.ColumnNames.RequiredForCompletion);

            StringBuilder satisfiedSql = new StringBuilder();
            satisfiedSql.AppendFormat("SELECT [{0}].* FROM [{0}]", this.es.Source);
	        satisfiedSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateDocTypeEntity.es.Source, this.es.Source,
                DocType.ColumnNames.Id, packetTemplateDocTypeEntity.es.Source, PacketTemplateDocType.ColumnNames.DocTypeId);
            satisfiedSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", packetTemplateEntity.es.Source, packetTemplateDocTypeEntity.es.Source,
                PacketTemplateDocType.ColumnNames.PacketTemplateId, packetTemplateEntity.es.Source, PacketTemplate.ColumnNames.Id);
            satisfiedSql.AppendFormat(" INNER JOIN [{0}] ON [{1}].[{2}] = [{3}].[{4}]", documentEntity.es.Source, this.es.Source,
                DocType.ColumnNames.Id, documentEntity.es.Source, Document.ColumnNames.DocTypeId);
            satisfiedSql.AppendFormat(" INNER JOIN [{0}] AS [GlobalKeyDocTypeField] ON [{1}].[{2}] = [GlobalKeyDocTypeField].[{3}]", globalKeyDocTypeFieldEntity.es.Source,
                packetTemplateEntity.es.Source, PacketTemplate.ColumnNames.KeyDocTypeFieldId, DocTypeField.ColumnNames.Id);
            satisfiedSql.AppendFormat(" INNER JOIN [{0}] AS [KeyDocTypeField] ON [GlobalKeyDocTypeField].[{1}] = [KeyDocTypeField].[{2}]", globalKeyDocTypeFieldEntity.es.Source,
                DocTypeField.ColumnNames.Id, DocTypeField.ColumnNames.GlobalDocTypeFieldId);
            satisfiedSql.AppendFormat(" INNER JOIN [{0}] AS [KeyDocumentField] ON [KeyDocTypeField].[{1}] = [KeyDocumentField].[{2}] AND [{3}].[{4}] = [KeyDocumentField].[{5}]",
                keyDocumentFieldEntity.es.Source, DocTypeField.ColumnNames.Id, DocumentField.ColumnNames.DocTypeFieldId, documentEntity.es.Source,
                Document.ColumnNames.Id, DocumentField.ColumnNames.DocumentId);
            satisfiedSql.AppendFormat(" WHERE [{0}].[{1}] = @packetTemplateId", packetTemplateEntity.es.Source, PacketTemplate.ColumnNames.Id);
            // The key comparison uses the same checksum-then-text pair as
            // LoadByPacketAndPermission, choosing memo or index columns by the template key
            // field's MultiLineText flag.
            if (packet.UpToPacketTemplateByPacketTemplateId.UpToDocTypeFieldByKeyDocTypeFieldId.MultiLineText.Value)
            {
                satisfiedSql.AppendFormat("  AND [KeyDocumentField].[{0}] = CHECKSUM(@packetKeyFieldValue COLLATE " + FieldStorageSql.MemoCollation + ")", DocumentField.ColumnNames.MemoFieldTextEqualityChecksum);
                satisfiedSql.AppendFormat("  AND [KeyDocumentField].[{0}] = @packetKeyFieldValue", DocumentField.ColumnNames.MemoFieldText);
            }
            else
            {
                satisfiedSql.AppendFormat("  AND [KeyDocumentField].[{0}] = CHECKSUM(@packetKeyFieldValue COLLATE " + FieldStorageSql.IndexCollation + ")", DocumentField.ColumnNames.IndexFieldTextEqualityChecksum);
                satisfiedSql.AppendFormat("  AND [KeyDocumentField].[{0}] = @packetKeyFieldValue", DocumentField.ColumnNames.IndexFieldText);
            }
            satisfiedSql.AppendFormat("  AND [{0}].[{1}] = 1", packetTemplateDocTypeEntity.es.Source, PacketTemplateDocType.ColumnNames.RequiredForCompletion);

            StringBuilder sqlQuery = new StringBuilder();
            sqlQuery.Append(requiredSql);
            // EXCEPT compares whole rows and returns distinct rows. That works because both sides
            // select [DocType].* with the same columns.
            sqlQuery.Append(" EXCEPT ");
            sqlQuery.Append(satisfiedSql);

            esParameters bidParms = new esParameters();
            bidParms.Add("packetTemplateId", packet.PacketTemplateId);
            bidParms.Add("packetKeyFieldValue", packet.PacketTemplateKeyFieldValue);

            return this.Load(esQueryType.SQL, sqlQuery.ToString(), bidParms);
        }


        #endregion

        #region Collection Support

        /// <summary>
        /// The parameterless constructor is what the static loaders use, and XML serialization of
        /// the type needs one.
        /// </summary>
        public DocTypeCollection()
        {
        }

        /// <summary>
        /// Copies the entity references into a new List by enumerating the collection. A null
        /// collection throws NullReferenceException in the foreach.
        /// </summary>
        public static implicit operator List<DocType>(DocTypeCollection coll)
        {
            List<DocType> list = new List<DocType>();

            foreach (DocType emp in coll)
            {
                list.Add(emp);
            }

            return list;
        }

        protected override IMetadata Meta
        {
            get
            {
                // EntitySpaces reads table and column mapping from this metadata, including the
                // table name that es.Source returns for the raw SQL above.
                return DocTypeMetadata.Meta();
            }
        }

        /// <summary>
        /// Lazily creates and binds the same cached query that the Query property returns, so the
        /// base class and callers work on one instance.
        /// </summary>
        protected override esDynamicQuery GetDynamicQuery()
        {
            if (this.query == null)
            {
                this.query = new DocTypeQuery();
                // InitQuery ties the new query to this collection so that loading the query fills
                // this collection.
                this.InitQuery(this.query);
            }
            return this.query;
        }

        protected override esEntity CreateEntityForCollection(DataRow row)
        {
            // Called for each DataRow returned by a load, including raw SQL loads, so rows that
            // hold only some columns produce DocType entities with only those properties set.
            return new DocType(row);
        }

        protected override esEntity CreateEntity()
        {
            return new DocType();
        }

        [System.ComponentModel.Browsable(false)]
        public DocTypeQuery Query
        {
            get
            {
                if (this.query == null)
                {
                    this.query = new DocTypeQuery();
                    base.InitQuery(this.query);
                }

                return this.query;
            }
        }

        /// <summary>
        /// Drops the cached query so the next Query access starts with no conditions, select list
        /// or order.
        /// </summary>
        public void QueryReset()
        {
            this.query = null;
        }

        /// <summary>
        /// Replaces the cached query with the caller's query and binds it to this collection before
        /// loading. After this call, Query returns that same caller-owned object.
        /// </summary>
        public bool Load(DocTypeQuery query)
        {
            this.query = query;
            base.InitQuery(this.query);
            return this.Query.Load();
        }

        public DocType AddNew()
        {
            // The as cast returns null if the base returns an entity that is not a DocType.
            DocType entity = base.AddNewEntity() as DocType;

            return entity;
        }

        public DocType FindByPrimaryKey(Guid id)
        {
            // Delegates to the base lookup and casts the result; a non-DocType result becomes
            // null.
            return base.FindByPrimaryKey(id) as DocType;
        }

        /// <summary>
        /// Typed enumeration over the base non-generic enumerator. Items are cast with as, so a
        /// non-DocType item would be yielded as null rather than throwing.
        /// </summary>
        IEnumerator<DocType> IEnumerable<DocType>.GetEnumerator()
        {
            System.Collections.IEnumerable enumer = this as System.Collections.IEnumerable;
            System.Collections.IEnumerator iterator = enumer.GetEnumerator();

            while (iterator.MoveNext())
            {
                yield return iterator.Current as DocType;
            }
        }

        #endregion
    }
}
