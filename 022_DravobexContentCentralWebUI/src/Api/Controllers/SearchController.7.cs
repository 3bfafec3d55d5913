/*
 * Runs bounded, permission-aware document searches driven by field values for the search
 * controller. BuildFieldOnlySearchContext turns client field conditions into a context of typed
 * values, operators and secondary bounds. The field-only id search hands that context to a single
 * deadline-aware load. The exact-value and configured-numeric searches page raw matches from the
 * data layer, filter each page through SearchPermissionFilter, drop repeated ids, and stop once
 * the requested count is reached. They then load full Document objects and keep the id order. An
 * optional SearchWorkBudget is checked for expiry before the main queries, and its timeout and
 * cancellation token are passed down to them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.SemanticSearch.Client;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Services;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class SearchController : ReactApiController
    {
        /// <summary>
        /// Starts from a context with freshly constructed settings objects and adds one entry per
        /// usable condition. A condition is skipped silently when its FieldId is not a Guid or its
        /// field does not load by primary key.
        /// </summary>
        private static FieldOnlySearchContext BuildFieldOnlySearchContext(User user, List<FieldSearchCondition> fieldConditions)
        {
            var settings = new FieldOnlySearchContext
                               {
                                   SearchSettings = new SearchSettings(),
                                   WorkQueueSettings = new WorkQueueSettings(),
                                   ApprovalSettings = new ApprovalProcessSettings(),
                                   FolderSettings = new FolderSettings(),
                                   DocumentPropertySettings = new DocPropsSettings(),
                               };

            // A null condition list yields a context whose only populated part is the user's
            // access-limiting values.
            foreach (var fieldCondition in fieldConditions ?? new List<FieldSearchCondition>())
            {
                Guid fieldId;
                if (!Guid.TryParse(fieldCondition.FieldId, out fieldId))
                    continue;

                var field = new DocTypeField();
                if (!field.LoadByPrimaryKey(fieldId))
                    continue;

                // Non-date fields, and date fields whose value fails to parse, keep the raw string
                // value with no secondary value.
                object convertedValue = fieldCondition.Value;
                object convertedValue2 = null;
                if (field.DataTypeEnum == DocTypeFieldDataType.Date)
                {
                    DateTime dateValue;
                    // Both bounds are parsed with the field's effective format, so the client must
                    // send dates in that format.
                    if (TryParseDocTypeDateConditionValue(
                        fieldCondition.Value,
                        GetEffectiveDocTypeFieldFormat(field, null),
                        out dateValue))
                    {
                        convertedValue = dateValue;
                        DateTime upper;
                        // A parseable Value2 becomes the upper bound of an explicit range, and the
                        // primary date is kept as the lower bound.
                        if (!string.IsNullOrEmpty(fieldCondition.Value2) &&
                            TryParseDocTypeDateConditionValue(
                                fieldCondition.Value2,
                                GetEffectiveDocTypeFieldFormat(field, null),
                                out upper))
                        {
                            convertedValue2 = upper;
                        }
                        else
                        {
                            DateTime lower = default;
                            DateTime defaultUpper = default;
                            // Without a usable Value2, a one-sided operator may expand the single
                            // date into a lower and upper pair. When it reports success, the pair
                            // replaces the primary value and supplies the secondary one.
                            if (DocumentSCollection.TryGetOneSidedDateRangeBounds(
                                MapToFieldOnlySearchOperator(fieldCondition.Operator),
                                dateValue,
                                out lower,
                                out defaultUpper))
                            {
                                convertedValue = lower;
                                convertedValue2 = defaultUpper;
                            }
                        }
                    }
                }

                // Only the first condition for a given field name is used; later conditions on the
                // same field, with their operators and ranges, are ignored.
                if (!settings.FieldValues.ContainsKey(field.Name))
                {
                    string mappedOperator = MapToFieldOnlySearchOperator(fieldCondition.Operator);
                    // Numeric masking applies only when the condition has no operator and neither
                    // exact nor whole-word field-only matching is enabled in SearchSettings; in
                    // that case the raw Value is replaced by the masked form.
                    if (string.IsNullOrWhiteSpace(fieldCondition.Operator)
                        && !settings.SearchSettings.UseExactMatchWithFieldOnlySearch
                        && !settings.SearchSettings.UseWholeWordMatchWithFieldOnlySearch)
                    {
                        convertedValue = field.DataTypeEnum == DocTypeFieldDataType.Numeric
                            ? DocumentSCollection.GetMaskedNumericFieldSearchValue(
                                  field,
                                  fieldCondition.Value)
                            : convertedValue;
                    }

                    settings.FieldValues.Add(field.Name, convertedValue);
                    // The operator and secondary-value dictionaries receive entries only for
                    // fields that have them.
                    if (mappedOperator != null)
                        settings.FieldOperators[field.Name] = mappedOperator;
                    if (convertedValue2 != null)
                        settings.SecondaryFieldValues[field.Name] = convertedValue2;
                }
            }

            // Projects the user's permission-limiting field values to an array, which is later
            // passed to the loader with the global limiting field id.
            settings.AccessLimitingFieldValues = user.UserDocTypePermissionLimitingFieldValueCollectionByUserId
                .Select(value => value.FieldValue)
                .ToArray();
            return settings;
        }

        /// <summary>
        /// Returns document ids matching the field conditions, capped at one more than
        /// maximumDocumentCount. For example, a maximum of 50 returns at most 51 ids, so a 51st id
        /// shows the cap was exceeded.
        /// </summary>
        private static IReadOnlyList<Guid> ExecuteBoundedAuthorizedFieldDocumentIdSearch(
            User user,
            List<Guid> catalogIds,
            List<Guid> docTypeIds,
            List<FieldSearchCondition> fieldConditions,
            int maximumDocumentCount,
            ColumnFilters2 columnFilters = null,
            FolderSearchScope folderScope = null,
            SearchWorkBudget workBudget = null,
            IReadOnlyCollection<Guid> candidateDocumentIds = null)
        {
            // A nonempty filter that proves to match nothing must not broaden the
            // field-only compatibility search into matching every document.
            if (candidateDocumentIds != null && candidateDocumentIds.Count == 0)
                return Array.Empty<Guid>();
            // Checked before the context is built, because building it loads each condition's
            // field from the database.
            workBudget?.ThrowIfExpired();
            var settings = BuildFieldOnlySearchContext(user, fieldConditions);
            var collection = new DocumentSCollection();
            // The limiting field id is passed only when the feature is enabled in
            // DocPropsSettings; otherwise null is sent while the limiting values are still
            // supplied.
            collection.LoadBoundedDocumentIdsForFieldOnlySearchByUserWithDeadline(
                user.Id.Value,
                settings.FieldValues,
                settings.SecondaryFieldValues,
                settings.SystemFieldValues,
                catalogIds,
                docTypeIds,
                maximumDocumentCount + 1,
                settings.WorkQueueSettings.HideFromSystem,
                settings.ApprovalSettings.HideFromSystem,
                settings.FolderSettings.CheckCreatedByWhenLoadingCatalogList,
                settings.SearchSettings.UseExactMatchWithFieldOnlySearch,
                settings.UseWholeWordMatching,
                settings.SearchSettings.IgnoreBooleanKeywordsWithFieldOnlySearch,
                settings.DocumentPropertySettings.EnableFieldForLimitingPermissions
                    ? settings.DocumentPropertySettings.GlobalDocTypeFieldIdForLimitingPermissions
                    : (Guid?)null,
                settings.AccessLimitingFieldValues,
                candidateDocumentIds,
                settings.FieldOperators,
                columnFilters,
                folderScope?.CanonicalPath,
                workBudget?.GetTimeoutSeconds(),
                workBudget?.Token ?? CancellationToken.None);
            // Rows without an id are dropped and repeated ids are collapsed, then the cap is
            // applied again because the loaded rows may repeat a document.
            return collection.Cast<DocumentS>()
                .Where(document => document.DocumentId.HasValue)
                .Select(document => document.DocumentId.Value)
                .Distinct()
                .Take(maximumDocumentCount + 1)
                .ToArray();
        }

        /// <summary>
        /// Returns up to maximumDocumentCount documents whose field values exactly match one of
        /// exactValues, limited to searchable catalogs and to documents the user may see.
        /// </summary>
        private IReadOnlyList<Document> ExecuteBoundedAuthorizedExactFieldValueSearch(
            User user,
            IEnumerable<string> exactValues,
            List<Guid> catalogIds,
            List<Guid> docTypeIds,
            int maximumDocumentCount,
            FolderSearchScope folderScope = null,
            SearchWorkBudget workBudget = null)
        {
            workBudget?.ThrowIfExpired();
            // A request for zero or fewer documents is treated as one. Pages hold at least 500
            // rows: a maximum of 20 reads pages of 500, and a maximum of 2000 reads pages of 2000.
            int requestedCount = Math.Max(1, maximumDocumentCount);
            int rawPageSize = Math.Max(500, requestedCount);
            int rawOffset = 0;
            var documentIds = new List<Guid>(requestedCount);
            var seenDocumentIds = new HashSet<Guid>();
            // When the user can search none of the requested catalogs, this returns empty without
            // running the value query.
            var searchableCatalogIds = GetSearchableCatalogs(user, catalogIds, workBudget)
                .Cast<Catalog>()
                .Where(catalog => catalog.Id.HasValue)
                .Select(catalog => catalog.Id.Value)
                .Distinct()
                .ToList();
            if (searchableCatalogIds.Count == 0)
                return Array.Empty<Document>();

            while (documentIds.Count < requestedCount)
            {
                workBudget?.ThrowIfExpired();
                var rawCollection = new DocumentSCollection();
                rawCollection.LoadByExactDocumentFieldValuesWithDeadline(
                    exactValues,
                    searchableCatalogIds,
                    docTypeIds,
                    rawPageSize,
                    folderScope?.CanonicalPath,
                    rawOffset,
                    workBudget?.GetTimeoutSeconds(),
                    workBudget?.Token ?? CancellationToken.None);
                // Filtering happens per page, so documents the user cannot access never count
                // toward the requested total.
                var accessibleSummaries = SearchPermissionFilter.Filter(user, rawCollection, workBudget);

                // Besides sending the canonical path to the query, each summary's DocFolder is
                // checked again against the folder scope.
                foreach (var summary in accessibleSummaries
                    .Where(summary =>
                        summary.DocumentId.HasValue
                        && (folderScope == null || folderScope.ContainsPath(summary.DocFolder)))
                    .Select(summary => summary.DocumentId.Value)
                    .Distinct())
                {
                    // seenDocumentIds spans all pages, so a document returned on several pages is
                    // kept once, at its first position.
                    if (seenDocumentIds.Add(summary))
                        documentIds.Add(summary);
                    if (documentIds.Count >= requestedCount)
                        break;
                }

                // A page shorter than the page size is the last one.
                if (rawCollection.Count < rawPageSize)
                    break;
                // The offset advances by the raw row count, not the accepted count, so rows
                // removed by permissions are not fetched again. checked throws OverflowException
                // instead of wrapping.
                rawOffset = checked(rawOffset + rawCollection.Count);
            }

            // Documents that fail to load are dropped, and the survivors keep the order in which
            // their ids were accepted.
            var documentsById = LoadDocumentsByIds(documentIds, workBudget);
            return documentIds
                .Where(documentsById.ContainsKey)
                .Select(documentId => documentsById[documentId])
                .ToArray();
        }

        /// <summary>
        /// Answers queries that the configured numeric-field matcher accepts. It returns up to
        /// requestedCount accessible documents, chosen by SqlGuid order of their ids rather than by
        /// relevance.
        /// </summary>
        private IReadOnlyList<Document> ExecuteConfiguredNumericFieldSearch(
            User user,
            string query,
            List<Guid> catalogIds,
            List<Guid> docTypeIds,
            int requestedCount,
            FolderSearchScope folderScope,
            SearchWorkBudget workBudget)
        {
            // Ineligible queries return before any database work.
            if (!DocumentSCollection.ConfiguredNumericFieldMatch.IsEligibleQuery(query))
                return Array.Empty<Document>();

            // With no caller budget, a private one is created from SemanticCandidateSearchTimeout
            // minus five seconds and disposed at the end of the using block. A caller's budget is
            // used as given and not disposed here.
            using (var workScope = workBudget == null
                ? new SearchWorkBudget(
                      SemanticCandidateSearchTimeout
                          - TimeSpan.FromSeconds(5),
                      CancellationToken.None)
                : null)
            {
                var effectiveWorkBudget = workBudget ?? workScope;
                effectiveWorkBudget.ThrowIfExpired();
                var searchableCatalogIds = GetSearchableCatalogs(
                        user,
                        catalogIds,
                        effectiveWorkBudget)
                    .Cast<Catalog>()
                    .Where(catalog => catalog.Id.HasValue)
                    .Select(catalog => catalog.Id.Value)
                    .Distinct()
                    .ToArray();
                if (searchableCatalogIds.Length == 0)
                    return Array.Empty<Document>();
    
                // Users for whom this user substitutes are passed along so that document types the
                // user holds through substitution count when permissions are checked.
                var activeDelegationUserIds = Dravobex.ContentCentral.BusinessObjects.UserSubstitute.GetUserIdsForWhichUserIsSubstitute(
                    user.Id.Value,
                    effectiveWorkBudget.GetTimeoutSeconds(),
                    effectiveWorkBudget.Token);
                var searchableDocTypes = new Dravobex.ContentCentral.BusinessObjects.DocTypeCollection();
                // An empty or null docTypeIds list becomes null, which asks for every document
                // type in the searchable catalogs that carries AllowDocSearch.
                searchableDocTypes.LoadSearchScopeBySpecifiedPermission(
                    searchableCatalogIds,
                    docTypeIds == null || docTypeIds.Count == 0
                        ? null
                        : docTypeIds.Distinct().ToArray(),
                    user,
                    "AllowDocSearch",
                    true,
                    activeDelegationUserIds,
                    effectiveWorkBudget.GetTimeoutSeconds(),
                    effectiveWorkBudget.Token);
                // ToDictionary throws if the loaded types repeat an id. Without any searchable
                // type there are no fields to plan against, so the result is empty.
                var docTypeToCatalogId = searchableDocTypes
                    .Where(type => type.Id.HasValue && type.CatalogId.HasValue)
                    .ToDictionary(type => type.Id.Value, type => type.CatalogId.Value);
                if (docTypeToCatalogId.Count == 0)
                    return Array.Empty<Document>();

                var numericFields = new DocTypeFieldCollection();
                numericFields.LoadByDocTypeIdsAndFieldType(
                    docTypeToCatalogId.Keys,
                    DocTypeFieldType.All,
                    DocTypeFieldLineItemType.Both,
                    effectiveWorkBudget.GetTimeoutSeconds(),
                    effectiveWorkBudget.Token);
                // Plan turns the query into field bindings using the loaded fields and the catalog
                // of each field's document type.
                var matches = DocumentSCollection.ConfiguredNumericFieldMatch.Plan(
                    query,
                    numericFields,
                    docTypeToCatalogId);
                var permissionSummaries = new List<DocumentS>();
                int rawPageSize = Math.Max(500, requestedCount);
                // Bindings are queried in chunks of 32: for example, 70 bindings run as chunks
                // 0–31, 32–63 and 64–69, each paged independently from offset zero.
                for (int matchStart = 0; matchStart < matches.Count; matchStart += 32)
                {
                    effectiveWorkBudget.ThrowIfExpired();
                    var bindingChunk = matches.Skip(matchStart).Take(32).ToArray();
                    var chunkSummaries = new List<DocumentS>();
                    // Ids are deduplicated only within a chunk; duplicates across chunks are
                    // removed by the grouping after the loop.
                    var seenDocumentIds = new HashSet<Guid>();
                    int rawOffset = 0;
                    // A requestedCount of zero or less skips every load, and the final Take then
                    // leaves the result empty.
                    while (chunkSummaries.Count < requestedCount)
                    {
                        var rawCollection = new DocumentSCollection();
                        rawCollection.LoadByConfiguredNumericFieldMatches(
                            bindingChunk,
                            rawPageSize,
                            folderScope?.CanonicalPath,
                            rawOffset,
                            effectiveWorkBudget.GetTimeoutSeconds(),
                            effectiveWorkBudget.Token);
                        foreach (var summary in SearchPermissionFilter.Filter(
                            user,
                            rawCollection,
                            effectiveWorkBudget))
                        {
                            if (summary.DocumentId.HasValue
                                && seenDocumentIds.Add(
                                    summary.DocumentId.Value))
                                chunkSummaries.Add(summary);
                            if (chunkSummaries.Count >= requestedCount)
                                break;
                        }
                        if (rawCollection.Count < rawPageSize)
                            break;
                        rawOffset = checked(rawOffset + rawCollection.Count);
                    }
                    // After each chunk, the running list is merged with the chunk and the first
                    // summary per id is kept. It is then sorted by SqlGuid, which follows SQL
                    // Server's uniqueidentifier ordering, and cut to requestedCount, so the result
                    // is the lowest-ordered ids across all chunks.
                    permissionSummaries = permissionSummaries
                        .Concat(chunkSummaries)
                        .GroupBy(summary => summary.DocumentId.Value)
                        .Select(group => group.First())
                        .OrderBy(summary => new SqlGuid(summary.DocumentId.Value))
                        .Take(requestedCount)
                        .ToList();
                }
                var orderedDocumentIds = permissionSummaries
                    .Select(summary => summary.DocumentId.Value)
                    .ToList();
                // As in the exact-value search, ids that fail to load are dropped and the SqlGuid
                // order is kept.
                var documents = LoadDocumentsByIds(orderedDocumentIds, effectiveWorkBudget);
                return orderedDocumentIds
                    .Where(documents.ContainsKey)
                    .Select(id => documents[id])
                    .ToArray();
            }
        }
    }
}
