/*
 * Runs one hybrid search request for the search controller and returns a HybridSearchExecution
 * with documents, per-document match details, a total count, status strings and intent coverage.
 * Queries that normalize to an identifier skip semantic retrieval and use an exact full-text
 * search. Other queries start a semantic candidate request early and gather local exact, partial
 * and full-text evidence while it runs. The two are then merged through the authorized search
 * planner, permission filters and presentation planners. Continuation windows freeze the result
 * order across pages, and any semantic failure falls back to a lexical-only result built by
 * BuildLexicalFallback under a short stage budget.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using Newtonsoft.Json;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Services;
using Dravobex.ContentCentral.SemanticSearch.Client;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.SemanticSearch.Contracts;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class SearchController : ReactApiController
    {
        /// <summary>
        /// The candidate count, the list of known document types and the continuation are all
        /// decided before the semantic request is sent, because that request is built from them.
        /// The local lexical evidence lists declared below are filled while the semantic request
        /// runs and read after it completes. All semantic client failures inside the retrieval loop
        /// become a lexical fallback. Request cancellation and work-budget expiry are not caught
        /// here and reach the caller.
        /// </summary>
        private async Task<HybridSearchExecution> ExecuteHybridSearchCoreAsync(User user, string query, List<Guid> catalogIds, List<Guid> docTypeIds, System.Collections.Generic.List<FieldSearchCondition> fieldConditions, int pageIndex, int pageSize, BusinessObjects.XmlKeyedSection.SearchSettings searchSettings, CancellationToken cancellationToken, bool semanticSuggestionsOnly, int? candidateCountOverride, FolderSearchScope folderScope, SearchWorkBudget workBudget, SearchContinuation continuation)
        {
            // The request context is read once, before any await. Continuations after
            // ConfigureAwait(false) may run where HttpContext.Current is not set, and every later
            // timing mark reuses this captured value.
            var httpContext = HttpContext.Current;
            AppCode.SearchRequestTiming.Mark(httpContext, "hybrid");
            // Suggestion-only calls never take the identifier path. For every other call, a
            // non-null normalized value sends the request to the exact search branch below.
            var identifierQuery = semanticSuggestionsOnly ? null : OcrIdentifierMatchPolicy.NormalizeQuery(query);
            if (identifierQuery != null)
            {
                // Identifier results are not stored as search windows, so a continuation token
                // here has nothing to resume and is rejected with the same expiry error the client
                // sees on the other paths.
                if (!string.IsNullOrEmpty(continuation?.Token))
                    throw new InvalidOperationException("SEARCH_CONTINUATION_EXPIRED");

                // Identifier-shaped requests must not consult semantic infrastructure.
                var identifierMatches = new Dictionary<Guid, SearchMatchDto>();
                // Runs one literal-aware full-text search for the requested page and fills
                // identifierMatches with per-document match details. The total count comes back
                // through the out parameter.
                var identifierDocuments = ExecuteLiteralAwareFullTextSearch(
                    user,
                    query,
                    false,
                    catalogIds,
                    docTypeIds,
                    fieldConditions,
                    pageIndex,
                    pageSize,
                    out var identifierTotalCount,
                    null,
                    folderScope,
                    identifierMatches,
                    workBudget);

                // Every returned document gets an entry in Matches, and the entry is null when the
                // search recorded no match for that id. The ids are dereferenced with the
                // null-forgiving operator, so this relies on the search returning documents that
                // have ids.
                return new HybridSearchExecution
                {
                    Documents = identifierDocuments,
                    TotalCount = identifierTotalCount,
                    Matches = identifierDocuments.ToDictionary(
                        doc => doc.Id!.Value,
                        doc => identifierMatches.TryGetValue(doc.Id!.Value, out var match) ? match : null),
                    SearchMode = "exact",
                    SemanticStatus = "identifier",
                    RelevanceState = "unclassified",
                    Coverage = new List<SearchCoverageDto>()
                };
            }

            // Any field condition makes the request "read filtered". That changes how the
            // candidate count is calculated and forces every semantic hit to be intersected with
            // the field matches later on.
            var requiresReadFilter = fieldConditions != null && fieldConditions.Count > 0;
            // An explicit override wins. Otherwise the policy derives the count from the page
            // position, the configured semantic candidate count and whether field filtering
            // applies.
            var candidateCount = candidateCountOverride ?? HybridSearchPolicy.CalculateCandidateCount(pageIndex, pageSize, searchSettings.SemanticSearchCandidateCount, requiresReadFilter);

            // The out flag reports whether the authorized document-type scope could be fully
            // resolved. Only in that case does an empty list prove that the user can see nothing
            // in scope.
            var knownDocTypeIds = ResolveAuthorizedSemanticDocumentTypeIds(user, catalogIds, docTypeIds, out var scopeWasFullyKnown, workBudget);
            AppCode.SearchRequestTiming.Mark(httpContext, "hybridScopeResolved");
            // With a fully known scope and no authorized types, no search can return anything, so
            // an empty "smart" result is returned without contacting the semantic service.
            if (scopeWasFullyKnown && knownDocTypeIds.Count == 0)
            {
                return new HybridSearchExecution
                {
                    Documents = new List<Document>(),
                    TotalCount = 0,
                    Matches = new Dictionary<Guid, SearchMatchDto>(),
                    SearchMode = "smart",
                    SemanticStatus = "ready",
                    RelevanceState = "no-close-match",
                    Coverage = new List<SearchCoverageDto>()
                };
            }
            // An empty array means the semantic request is not limited to a set of document ids.
            var requestDocumentIds = Array.Empty<Guid>();
            HashSet<Guid> authoritativeFieldDocumentIds = null;
            // A field search is run up front whenever there are field conditions or a folder
            // scope, so those restrictions can be passed to the semantic side as an explicit id
            // list.
            if (requiresReadFilter || folderScope != null)
            {
                // The search is bounded at 256 ids. The check below treats a result larger than
                // that as too big to send as an id list.
                var fieldIds = ExecuteBoundedAuthorizedFieldDocumentIdSearch(user, catalogIds, docTypeIds, fieldConditions, 256, folderScope: folderScope, workBudget: workBudget);
                // No document satisfies the field conditions or folder scope, so the request ends
                // with an empty result before any semantic or lexical work.
                if (fieldIds.Count == 0)
                {
                    return new HybridSearchExecution
                    {
                        Documents = new List<Document>(), TotalCount = 0, Matches = new Dictionary<Guid, SearchMatchDto>(),
                        SearchMode = "smart", SemanticStatus = "ready", RelevanceState = "no-close-match", Coverage = new List<SearchCoverageDto>()
                    };
                }
                // For example, 120 matching ids become both the request id list and the
                // authoritative set. With 300 ids, both stay unset: the semantic side is then
                // limited by folder prefix only, and field conditions are re-checked later against
                // each semantic candidate.
                if (fieldIds.Count <= 256)
                {
                    requestDocumentIds = fieldIds.ToArray();
                    authoritativeFieldDocumentIds = new HashSet<Guid>(requestDocumentIds);
                }
            }

            // Empty id lists return early above, so a non-empty array here always means the
            // bounded field result was small enough to be authoritative.
            var hasAuthoritativeFieldIds = requestDocumentIds.Length != 0;

            // Keep prefix authorization only for an oversized or unavailable field
            // side. A bounded exact field result is authoritative, including empty.
            var folderPathPrefix = hasAuthoritativeFieldIds || folderScope == null
                ? null
                : folderScope.CanonicalPath;

            // results holds ids of documents whose type matches a type intent found in the query.
            // These are ranked first as preferred ids and are explained as type matches.
            var results = new HashSet<Guid>();
            var exactFieldDocumentIds = new HashSet<Guid>();
            var lexicalCandidates = new List<Document>();
            var lexicalCandidateDocumentIds = new List<Guid>();
            var exactFieldDocuments = new List<Document>();
            // exactAnchorDocumentIds gathers every document proven to contain a required anchor,
            // whether by field value, title or passage text. partialFieldDocumentIds holds partial
            // field-value hits, and exact ids are removed from it so the two sets describe
            // different documents.
            var exactAnchorDocumentIds = new HashSet<Guid>();
            var partialFieldDocuments = new List<Document>();
            var partialFieldDocumentIds = new HashSet<Guid>();
            // The anchors are the required literal terms taken from the query. The next two flags
            // decide whether the legacy full-text candidate search runs and whether it is limited
            // to exact candidate searches.
            var anchorDecision = SemanticQueryAnchorPolicy.ExtractRequiredAnchors(query);
            var usesLegacySmartSearch = SemanticQueryAnchorPolicy.ShouldRunLegacyFullTextCandidateSearch(query);
            var prefersExactSearch = SemanticQueryAnchorPolicy.ShouldUseExactCandidateSearchOnly(query);

            // A continuation token resumes a stored search window. Otherwise later
            // pages cannot be resumed: fail closed and force the client to restart.
            if (continuation != null && !semanticSuggestionsOnly && !usesLegacySmartSearch)
            {
                // Owner and Scope are what ResolveSearchWindow checks the token against. A token
                // issued for another user or another query shape is therefore resolved against
                // different values.
                continuation.Owner = user.Id.Value.ToString("D");
                // The id lists are sorted before serializing, so the same request with catalogs or
                // types in a different order produces the same scope string. pageIndex is left
                // out, so every page of one search shares a single scope.
                continuation.Scope = JsonConvert.SerializeObject(new
                {
                    query = query,
                    catalogIds = (catalogIds ?? new List<Guid>()).OrderBy(id => id),
                    docTypeIds = (docTypeIds ?? new List<Guid>()).OrderBy(id => id),
                    fieldConditions,
                    folderPathPrefix = folderScope?.CanonicalPath,
                    pageSize
                });
                if (!string.IsNullOrEmpty(continuation.Token))
                {
                    // A resolved window carries the stored semantic response and the frozen result
                    // order. Later pages reuse both instead of searching again.
                    continuation.Window = ResolveSearchWindow(continuation.Token, continuation.Owner, continuation.Scope);
                }
                else if (pageIndex > 0)
                {
                    // A later page without a token cannot be placed in a frozen order. The client
                    // must restart from the first page.
                    throw new InvalidOperationException("SEARCH_CONTINUATION_EXPIRED");
                }
            }
            else
            {
                // Suggestion-only and legacy requests do not use windows. A supplied token is
                // rejected, and the continuation is dropped so that all paging below uses plain
                // skip/take.
                if (!string.IsNullOrEmpty(continuation?.Token))
                    throw new InvalidOperationException("SEARCH_CONTINUATION_EXPIRED");
                continuation = null;
            }

            SemanticClientConfiguration configuration = null;
            string semanticStatus = null;
            try
            {
                // A configuration load failure is not fatal. It only records
                // "configuration_error", which later sends the request down the lexical fallback
                // path.
                configuration = SemanticClientConfiguration.Load();
            }
            catch (SemanticClientConfigurationException)
            {
                semanticStatus = "configuration_error";
            }

            AppCode.SearchRequestTiming.Mark(httpContext, "hybridConfigured");

            SemanticSearchClient semanticClient = null;
            CancellationTokenSource semanticCancellation = null;
            Task<SemanticCandidateResponse> semanticTask = null;
            // On a resumed window the stored response is wrapped in a completed task. The
            // retrieval loop then awaits it the same way as a live request, and no network call is
            // made.
            if (continuation != null && continuation.Window != null)
            {
                semanticTask = System.Threading.Tasks.Task.FromResult(continuation.Window.Response);
            }
            else if (configuration != null && configuration.Enabled)
            {
                // The linked source lets the finally block cancel this early request if the method
                // leaves before awaiting it, while still honouring cancellation of the whole
                // request.
                semanticCancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                semanticClient = new SemanticSearchClient(configuration, SemanticCandidateSearchTimeout);
                // The request is sent before the local lexical searches so that the two run in
                // parallel. Field and folder limits travel as DocumentIds or FolderPathPrefix,
                // never both, because the prefix is cleared whenever authoritative ids exist.
                semanticTask = semanticClient.SearchCandidatesAsync(new SemanticCandidateRequest
                {
                    Query = query,
                    CatalogIds = catalogIds ?? new List<Guid>(),
                    DocumentTypeIds = knownDocTypeIds,
                    DocumentIds = requestDocumentIds,
                    CandidateCount = requestDocumentIds.Length == 0
                        ? candidateCount
                        : Math.Max(candidateCount, requestDocumentIds.Length + 1),
                    FolderPathPrefix = folderPathPrefix,
                    RequestId = Guid.NewGuid().ToString("D")
                }, semanticCancellation.Token);
            }

            AppCode.SearchRequestTiming.Mark(httpContext, "hybridDispatched");

            try
            {
                // Local exact and literal evidence is gathered while the semantic query runs.
                if (hasAuthoritativeFieldIds && !semanticSuggestionsOnly)
                {
                    foreach (var anchor in anchorDecision)
                    {
                        // Each anchor is probed together with its structured numeric variants.
                        // Duplicates are removed case-insensitively, so an anchor equal to one of
                        // its own variants is queried once.
                        var probeValues = new[] { anchor }
                            .Concat(StructuredNumericSearchPolicy.GetExactVariants(anchor))
                            .Distinct(StringComparer.OrdinalIgnoreCase);
                        exactFieldDocuments.AddRange(ExecuteBoundedAuthorizedExactFieldValueSearch(user, probeValues, catalogIds, docTypeIds, candidateCount, folderScope, null)
                            .Where(doc => doc.Id.HasValue && authoritativeFieldDocumentIds.Contains(doc.Id.Value)));
                    }
                    // The same document can be found through several anchors. Grouping by id keeps
                    // the first occurrence, which follows anchor order.
                    exactFieldDocuments = exactFieldDocuments
                        .GroupBy(doc => doc.Id!.Value)
                        .Select(group => group.First())
                        .ToList();
                    exactAnchorDocumentIds.UnionWith(exactFieldDocuments.Select(doc => doc.Id!.Value));
                    partialFieldDocuments = ExecuteBoundedAuthorizedPartialFieldValueSearch(user, query, catalogIds, docTypeIds, candidateCount, folderScope)
                        .Where(doc => doc.Id.HasValue && authoritativeFieldDocumentIds.Contains(doc.Id.Value))
                        .ToList();
                    partialFieldDocumentIds.UnionWith(partialFieldDocuments.Select(doc => doc.Id!.Value));
                    // Exact hits come before partial hits. Later code that keeps the first
                    // document per id therefore lets the exact hit win.
                    lexicalCandidates = exactFieldDocuments.Concat(partialFieldDocuments).ToList();
                    lexicalCandidateDocumentIds = lexicalCandidates.Select(doc => doc.Id!.Value).ToList();
                }

                // Without authoritative ids, this branch builds the lexical evidence from
                // unrestricted field-value searches, type intents and, for legacy queries,
                // full-text search.
                if (!hasAuthoritativeFieldIds && !semanticSuggestionsOnly)
                {
                    // This runs only when there are no field conditions, because these partial
                    // searches take no field conditions. With conditions present, the ids would
                    // not be limited to matching documents.
                    if (!requiresReadFilter)
                    {
                        partialFieldDocuments = ExecuteBoundedAuthorizedPartialFieldValueSearch(
                            user, query, catalogIds, docTypeIds, candidateCount, folderScope).ToList();
                        partialFieldDocumentIds.UnionWith(partialFieldDocuments
                            .Where(doc => doc.Id.HasValue)
                            .Select(doc => doc.Id!.Value));
                    }

                    // Finds authorized document types the query itself names. The documents of
                    // those types are added to results and later ranked as preferred matches.
                    var resolvedIntentIds = ResolveAuthorizedDocumentTypeIntentIds(
                        user, query, catalogIds, docTypeIds);
                    if (resolvedIntentIds.Count > 0)
                    {
                        results.UnionWith(ExecuteBoundedAuthorizedFieldDocumentIdSearch(
                            user,
                            catalogIds,
                            resolvedIntentIds,
                            fieldConditions,
                            candidateCount,
                            folderScope: folderScope,
                            workBudget: workBudget));
                    }

                    // Legacy smart search adds a general full-text candidate list unless the query
                    // prefers exact search only. Per-anchor exact searches run in either case.
                    if (usesLegacySmartSearch)
                    {
                        if (!prefersExactSearch)
                        {
                            lexicalCandidates = ExecuteFullTextSearch(user, query, false, catalogIds, docTypeIds, fieldConditions, 0, candidateCount, out _, candidateCount, folderScope, workBudget: workBudget);
                        }

                        foreach (var anchor in anchorDecision)
                        {
                            var queryVariants = new[] { anchor }
                                .Concat(StructuredNumericSearchPolicy.GetExactVariants(anchor))
                                .Distinct(StringComparer.OrdinalIgnoreCase)
                                .ToArray();
                            if (!requiresReadFilter)
                            {
                                exactFieldDocuments.AddRange(ExecuteBoundedAuthorizedExactFieldValueSearch(user, queryVariants, catalogIds, docTypeIds, candidateCount, folderScope, null));
                            }
                            // Some anchors need their own exact full-text search in addition to
                            // the field-value probe. This search passes the field conditions, so
                            // it also runs for read-filtered requests.
                            if (SemanticQueryAnchorPolicy.NeedsSeparateExactCandidateSearch(query, anchor))
                            {
                                exactFieldDocuments.AddRange(ExecuteFullTextSearch(user, anchor, true, catalogIds, docTypeIds, fieldConditions, 0, candidateCount, out _, candidateCount, folderScope, workBudget: workBudget));
                            }
                        }
                    }

                    // Removes exact hits that lack an id and merges duplicates from the different
                    // anchor searches, keeping the first.
                    exactFieldDocuments = exactFieldDocuments
                        .Where(doc => doc.Id.HasValue)
                        .GroupBy(doc => doc.Id!.Value)
                        .Select(group => group.First())
                        .ToList();
                    // A document proven exact is no longer reported as a partial match.
                    partialFieldDocumentIds.ExceptWith(exactFieldDocuments
                        .Where(doc => doc.Id.HasValue)
                        .Select(doc => doc.Id!.Value));
                    exactAnchorDocumentIds.UnionWith(exactFieldDocuments
                        .Where(doc => doc.Id.HasValue)
                        .Select(doc => doc.Id!.Value));
                    exactAnchorDocumentIds.UnionWith(exactFieldDocumentIds);

                    // The concatenation order sets precedence when ids collide: exact first, then
                    // partial, then general full-text. Keeping the first document per id keeps the
                    // strongest kind of evidence.
                    lexicalCandidates = exactFieldDocuments
                        .Concat(partialFieldDocuments)
                        .Concat(lexicalCandidates)
                        .Where(doc => doc.Id.HasValue)
                        .GroupBy(doc => doc.Id!.Value)
                        .Select(group => group.First())
                        .ToList();

                    // Type-intent ids lead the lexical id order. They are followed by all lexical
                    // candidates in the precedence order built above, and Distinct keeps the first
                    // position of each id.
                    var preservedExactCandidates = results
                        .Concat(exactFieldDocumentIds);
                    lexicalCandidateDocumentIds = preservedExactCandidates
                        .Concat(lexicalCandidates
                            .Where(doc => doc.Id.HasValue)
                            .Select(doc => doc.Id!.Value))
                        .Distinct()
                        .ToList();
                }

                // Any failure of the semantic side after this point can reuse the lexical evidence
                // already gathered, so the fallback paths below only search again when that
                // evidence is empty.
                AppCode.SearchRequestTiming.Mark(httpContext, "lexical");

                // A configuration error sends the request to the lexical fallback. The fallback
                // gets its own three-second stage of the work budget, and the using declaration
                // releases that stage when the method returns.
                if (semanticStatus != null)
                {
                    using var configurationFallbackBudget = workBudget.CreateStage(TimeSpan.FromSeconds(3));
                    // IsLimited starts true when candidates already exist, because the result then
                    // rests on the narrower field and anchor evidence instead of a full-text
                    // search. The full-text search below receives this coverage object and may
                    // update it.
                    var configurationFallbackCoverage = new FullTextSearchCoverage
                    {
                        IsLimited = lexicalCandidates.Count > 0
                    };
                    if (!semanticSuggestionsOnly && lexicalCandidates.Count == 0)
                    {
                        lexicalCandidates = ExecuteFullTextSearch(user, query, false, catalogIds, docTypeIds, fieldConditions, 0, candidateCount, out _, candidateCount, folderScope, workBudget: configurationFallbackBudget, coverage: configurationFallbackCoverage);
                    }

                    return BuildLexicalFallback(query, lexicalCandidates, pageIndex, pageSize, semanticStatus, partialFieldDocumentIds, configurationFallbackBudget, configurationFallbackCoverage.IsLimited);
                }

                // configuration is non-null here, because the only path that leaves it null also
                // sets semanticStatus and returns above. A disabled service gets the same
                // fallback, reported as "not_installed".
                if (!configuration.Enabled)
                {
                    using var disabledFallbackBudget = workBudget.CreateStage(TimeSpan.FromSeconds(3));
                    var disabledFallbackCoverage = new FullTextSearchCoverage
                    {
                        IsLimited = lexicalCandidates.Count > 0
                    };
                    if (!semanticSuggestionsOnly && lexicalCandidates.Count == 0)
                    {
                        lexicalCandidates = ExecuteFullTextSearch(user, query, false, catalogIds, docTypeIds, fieldConditions, 0, candidateCount, out _, candidateCount, folderScope, workBudget: disabledFallbackBudget, coverage: disabledFallbackCoverage);
                    }

                    return BuildLexicalFallback(query, lexicalCandidates, pageIndex, pageSize, "not_installed", partialFieldDocumentIds, disabledFallbackBudget, disabledFallbackCoverage.IsLimited);
                }

                try
                {
                    // A second client, separate from the one that sent the early request, serves
                    // follow-up candidate requests and passage hydration. It is disposed when this
                    // block exits.
                    using var retrievalClient = new SemanticSearchClient(configuration, SemanticCandidateSearchTimeout);
                    var queryEmbeddingMilliseconds = 0;
                    var retrievalMilliseconds = 0;
                    // The loop repeats only when the adaptive candidate count changes. It returns
                    // as soon as a pass keeps the count, or when a window or authoritative ids
                    // stop any expansion. Each pass first checks the work budget, which bounds the
                    // repeats.
                    while (true)
                    {
                        workBudget?.ThrowIfExpired();
                        AppCode.SearchRequestTiming.Mark(httpContext, "semanticWait");
                        SemanticCandidateResponse semanticResponse;
                        if (semanticTask != null)
                        {
                            // The task is cleared after it is awaited, so the finally block does
                            // not attach a fault observer to a task that has already been
                            // consumed. It also means the next pass sends a fresh request.
                            semanticResponse = await semanticTask.ConfigureAwait(false);
                            semanticTask = null;
                        }
                        else
                        {
                            // Repeat passes send the updated candidateCount with the request's own
                            // cancellation token. The other fields match the first request.
                            semanticResponse = await retrievalClient.SearchCandidatesAsync(new SemanticCandidateRequest
                            {
                                Query = query,
                                CatalogIds = catalogIds ?? new List<Guid>(),
                                DocumentTypeIds = knownDocTypeIds,
                                DocumentIds = requestDocumentIds,
                                CandidateCount = requestDocumentIds.Length == 0
                                    ? candidateCount
                                    : Math.Max(candidateCount, requestDocumentIds.Length + 1),
                                FolderPathPrefix = folderPathPrefix,
                                RequestId = Guid.NewGuid().ToString("D")
                            }, cancellationToken).ConfigureAwait(false);
                        }
                        AppCode.SearchRequestTiming.Mark(httpContext, "semanticReceived");

                        // Timings are summed over every pass, so the reported milliseconds cover
                        // all semantic round trips of this request.
                        queryEmbeddingMilliseconds += semanticResponse.QueryEmbeddingMilliseconds;
                        retrievalMilliseconds += semanticResponse.RetrievalMilliseconds;
                        // The service may return a document more than once. The first entry per id
                        // is kept, then the list is ordered by semantic rank. This makes the
                        // id-keyed dictionaries below safe from duplicate keys.
                        var orderedCandidates = semanticResponse.Candidates
                            .GroupBy(candidate => candidate.DocumentId)
                            .Select(group => group.First())
                            .OrderBy(candidate => candidate.SemanticRank)
                            .ToList();
                        var distanceByDocument = orderedCandidates.ToDictionary(
                            candidate => candidate.DocumentId,
                            candidate => candidate.Distance);
                        // Only the primary intent ranks by meaning; other intents keep
                        // their own distances.
                        var intentRankings = semanticResponse.IntentRankings ?? Array.Empty<SemanticIntentRanking>();
                        // The primary intent with the lowest Ordinal supplies the encoder
                        // distances. Without one, the full candidate list stands in for it.
                        var primaryIntent = intentRankings
                            .Where(ranking => ranking.Role == "primary")
                            .OrderBy(ranking => ranking.Ordinal)
                            .FirstOrDefault();
                        var primaryCandidates = primaryIntent != null
                            ? primaryIntent.Candidates
                            : (IReadOnlyList<SemanticCandidate>)orderedCandidates;
                        var encoderDistanceByDocument = BuildSemanticDistanceMap(primaryCandidates);
                        var specialistDistanceByDocument = BuildSemanticDistanceMap(intentRankings
                            .Where(ranking => ranking.Role != "primary")
                            .SelectMany(ranking => ranking.Candidates));
                        // Summaries are loaded in semantic order and permission-filtered against
                        // the current user before any semantic hit can appear in the results.
                        // Summaries without an id are dropped.
                        var semanticCandidateDocuments = LoadOrderedDocumentSummaries(
                            orderedCandidates.Select(candidate => candidate.DocumentId), workBudget);
                        // Semantic candidates are permission-filtered here.
                        var authorizedSemanticDocumentSummaries = Services.SearchPermissionFilter
                            .Filter(user, semanticCandidateDocuments, workBudget)
                            .Where(doc => doc.DocumentId.HasValue)
                            .ToList();
                        var authorizedSemanticIds = authorizedSemanticDocumentSummaries
                            .Select(doc => doc.DocumentId!.Value)
                            .ToList();

                        // Field conditions are mandatory: keep only semantic documents
                        // that satisfy them.
                        if (requiresReadFilter && authorizedSemanticIds.Count > 0)
                        {
                            // The authoritative set is reused when it exists. Otherwise a field
                            // search limited to the semantic ids is run, bounded by their count,
                            // so an oversized field result is still enforced exactly for these
                            // candidates.
                            IEnumerable<Guid> authorizedFieldIds = authoritativeFieldDocumentIds != null
                                ? (IEnumerable<Guid>)authoritativeFieldDocumentIds
                                : ExecuteBoundedAuthorizedFieldDocumentIdSearch(user, catalogIds, docTypeIds, fieldConditions, authorizedSemanticIds.Count, folderScope: folderScope, workBudget: workBudget, candidateDocumentIds: authorizedSemanticIds);
                            authorizedSemanticIds = HybridSearchPolicy.ApplyAuthoritativeFieldIntersection(authorizedSemanticIds, authorizedFieldIds).ToList();
                        }

                        var authorizedSemanticIdSet = new HashSet<Guid>(authorizedSemanticIds);
                        // Summaries are kept only for ids that survived the permission and field
                        // filters. The first summary per id wins.
                        var authorizedSemanticDocumentsById = authorizedSemanticDocumentSummaries
                            .Where(doc => authorizedSemanticIdSet.Contains(doc.DocumentId!.Value))
                            .GroupBy(doc => doc.DocumentId!.Value)
                            .ToDictionary(group => group.Key, group => group.First());

                        // Lexically ranked semantic candidates only count when they are authorized.
                        if (hasAuthoritativeFieldIds | semanticSuggestionsOnly || !usesLegacySmartSearch)
                        {
                            lexicalCandidateDocumentIds = orderedCandidates
                                .Where(candidate => candidate.LexicalRank.HasValue)
                                .OrderBy(candidate => candidate.LexicalRank!.Value)
                                .ThenBy(candidate => candidate.DocumentId)
                                .Select(candidate => candidate.DocumentId)
                                .Where(authorizedSemanticIdSet.Contains)
                                .Concat(exactAnchorDocumentIds)
                                .Concat(partialFieldDocumentIds)
                                .Distinct()
                                .ToList();
                            // Authorized semantic documents that are also exact anchors are
                            // recorded as exact field documents. They later count as
                            // title-corroborated anchors.
                            exactFieldDocumentIds.UnionWith(authorizedSemanticDocumentsById
                                .Where(entry => exactAnchorDocumentIds.Contains(entry.Key))
                                .Select(entry => entry.Key));
                        }

                        // Preferred ids are type-intent ids plus authorized semantic documents
                        // that carry exact or partial field evidence. The planner receives them as
                        // preferredDocumentIds.
                        var preferredDocumentIds = results
                            .Concat(authorizedSemanticDocumentsById
                                .Where(entry => exactAnchorDocumentIds.Contains(entry.Key) || partialFieldDocumentIds.Contains(entry.Key))
                                .Select(entry => entry.Key))
                            .Distinct()
                            .ToArray();
                        // The planner merges the lexical order with the semantic ranks into
                        // authorized ranks, a total count, the document ids with complete matches
                        // and the passages chosen for classification. Only ids in
                        // authorizedSemanticIds are passed as authorized.
                        var searchPlan = AuthorizedSearchPlanner.Build(
                            lexicalCandidateDocumentIds,
                            orderedCandidates.Select(candidate => new SearchSemanticCandidate(candidate.DocumentId, candidate.SemanticRank)
                            {
                                PassageId = candidate.PassageId,
                                CompleteMatchTermCount = candidate.CompleteMatchTermCount
                            }),
                            authorizedSemanticIds,
                            pageIndex,
                            pageSize,
                            preferredDocumentIds);
                        // The adaptive count is recalculated from whether the service hit its
                        // candidate limit and how many results the plan holds. Suggestions use a
                        // separate formula that takes no page index.
                        var hybridCandidateCount = semanticSuggestionsOnly
                            ? HybridSearchPolicy.CalculateAdaptiveSuggestionCandidateCount(candidateCount, semanticResponse.CandidateLimitReached, searchPlan.TotalCount, pageSize)
                            : HybridSearchPolicy.CalculateAdaptiveCandidateCount(candidateCount, semanticResponse.CandidateLimitReached, searchPlan.TotalCount, pageIndex, pageSize, requiresReadFilter);
                        // The count is never expanded on a resumed window, whose stored response
                        // must not change, or with authoritative ids, which are already a complete
                        // bounded set.
                        if (hybridCandidateCount != candidateCount
                            && continuation?.Window == null
                            && !hasAuthoritativeFieldIds)
                        {
                            candidateCount = hybridCandidateCount;
                            if (semanticSuggestionsOnly)
                            {
                                // Suggestion-only requests hold no lexical evidence to rebuild, so
                                // they only repeat the semantic request with the new count.
                                continue;
                            }
                            if (usesLegacySmartSearch)
                            {
                                if (!prefersExactSearch)
                                {
                                    lexicalCandidates = ExecuteFullTextSearch(user, query, false, catalogIds, docTypeIds, fieldConditions, 0, candidateCount, out _, candidateCount, folderScope, workBudget: workBudget);
                                }
                                // The lexical candidates and ids are rebuilt in the same
                                // precedence order as the first pass, now with full-text results
                                // at the new count.
                                lexicalCandidates = exactFieldDocuments
                                    .Concat(partialFieldDocuments)
                                    .Concat(lexicalCandidates)
                                    .Where(doc => doc.Id.HasValue)
                                    .GroupBy(doc => doc.Id!.Value)
                                    .Select(group => group.First())
                                    .ToList();
                                var expandedPreferredCandidates = results.Concat(exactFieldDocumentIds);
                                lexicalCandidateDocumentIds = expandedPreferredCandidates
                                    .Concat(lexicalCandidates
                                        .Where(doc => doc.Id.HasValue)
                                        .Select(doc => doc.Id!.Value))
                                    .Distinct()
                                    .ToList();
                            }
                            // Non-legacy requests take their lexical order from the next semantic
                            // response, so only the count changes before the next pass.
                            continue;
                        }

                        // Corroborate exact query words against authorized titles.
                        var titlesByDocument = authorizedSemanticDocumentsById.ToDictionary(
                            entry => entry.Key,
                            entry => (IReadOnlyCollection<string>)new[] { entry.Value.CurrentBaseName, entry.Value.CurrentDocName });
                        // Exact field documents outside the semantic results also get their titles
                        // loaded, so they can be title-corroborated as well. Titles already
                        // collected are left unchanged.
                        foreach (var summary in LoadOrderedDocumentSummaries(
                            exactFieldDocuments
                                .Where(doc => doc.Id.HasValue)
                                .Select(doc => doc.Id!.Value),
                            workBudget))
                        {
                            if (summary.DocumentId.HasValue)
                            {
                                if (!titlesByDocument.ContainsKey(summary.DocumentId.Value))
                                {
                                    titlesByDocument[summary.DocumentId.Value] = new[] { summary.CurrentBaseName, summary.CurrentDocName };
                                }
                            }
                        }

                        // Title-corroborated ids, together with the exact field ids, are ranked
                        // first in the visible order further down. They also decide whether a
                        // partial hit is upgraded to an exact match.
                        var exactAnchorTitleDocumentIds = new HashSet<Guid>(
                            SemanticQueryAnchorPolicy.FindCorroboratedDocumentIds(
                                query, titlesByDocument));
                        exactAnchorTitleDocumentIds.UnionWith(exactFieldDocumentIds);
                        exactAnchorDocumentIds.UnionWith(exactAnchorTitleDocumentIds);
                        // For some queries every lexical candidate counts as an exact anchor. This
                        // affects both the match labels and the presentation planner.
                        if (SemanticQueryAnchorPolicy.ShouldPreserveLexicalCandidates(query))
                        {
                            exactAnchorDocumentIds.UnionWith(lexicalCandidateDocumentIds);
                        }

                        var trustedCalibration = BuildTrustedCalibration(semanticResponse);
                        var hasStructuredSearchIntent = anchorDecision.Count > 0;
                        // Classification passages are fetched only when the query has required
                        // anchors, because their text is only used to corroborate those anchors.
                        var passages = hasStructuredSearchIntent
                            ? searchPlan.ClassificationPassageSelections
                                .Select(selection => new AuthorizedPassageKey(selection.DocumentId, selection.PassageId))
                                .ToList()
                            : new List<AuthorizedPassageKey>();
                        if (hasStructuredSearchIntent)
                        {
                            passages.AddRange(orderedCandidates
                                .Where(candidate => authorizedSemanticDocumentsById.ContainsKey(candidate.DocumentId) && candidate.LexicalPassageId.HasValue)
                                .Select(candidate => new AuthorizedPassageKey(candidate.DocumentId, candidate.LexicalPassageId!.Value)));
                        }

                        var authorizedIntentCoverage = AuthorizedIntentCoveragePlanner.Build(
                            semanticResponse.GenerationId,
                            semanticResponse.IntentRankings ?? Array.Empty<SemanticIntentRanking>(),
                            searchPlan.AuthorizedRanks.Select(result => result.Key),
                            trustedCalibration);

                        // The composite "document:passage" key, with ids in compact N format,
                        // removes duplicate requests. The same key format indexes the hydrated
                        // passages below.
                        passages = passages
                            .GroupBy(passage => $"{passage.DocumentId:N}:{passage.PassageId:N}")
                            .Select(group => group.First())
                            .ToList();
                        var passagesByKey = new Dictionary<string, AuthorizedPassage>(StringComparer.Ordinal);
                        var passageHydrationStatus = "ready";
                        if (passages.Count > 0)
                        {
                            // This response is only supporting evidence. Do not let a slow
                            // optional hydration call consume either the shared request
                            // cancellation or the measured per-query latency budget.
                            using var passageFetchCancellation =
                                CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                            try
                            {
                                passageFetchCancellation.CancelAfter(
                                    SemanticPassageHydrationTimeoutMilliseconds);
                                var passageResponse = await retrievalClient
                                    .GetAuthorizedPassagesAsync(new AuthorizedPassageRequest
                                    {
                                        GenerationId = semanticResponse.GenerationId,
                                        Passages = passages
                                    }, passageFetchCancellation.Token)
                                    .ConfigureAwait(false);
                                // Duplicate passages in the response are collapsed, keeping the
                                // first for each key.
                                passagesByKey = passageResponse.Passages
                                    .GroupBy(passage => $"{passage.DocumentId:N}:{passage.PassageId:N}")
                                    .ToDictionary(
                                        group => group.Key,
                                        group => group.First(),
                                        StringComparer.Ordinal);
                            }
                            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                            {
                                passageHydrationStatus = "passage_unavailable";
                                Trace.TraceWarning(
                                    "Search passage hydration exceeded its {0} ms optional-stage deadline.",
                                    SemanticPassageHydrationTimeoutMilliseconds);
                            }
                            catch (SemanticClientException)
                            {
                                passageHydrationStatus = "passage_unavailable";
                                Trace.TraceWarning("Search passage hydration failed; returning ranked documents without passage text.");
                            }
                        }

                        // Maps each document to the non-blank texts of its hydrated passages,
                        // counting only passages that have a distance. This map feeds both passage
                        // corroboration and the coverage planners.
                        var loadedPassageCountsByDocument = passagesByKey.Values
                            .Where(passage => passage.Distance != null)
                            .GroupBy(passage => passage.DocumentId)
                            .ToDictionary(group => group.Key, group => (IReadOnlyCollection<string>)group
                                .Where(passage => !string.IsNullOrWhiteSpace(passage.Text))
                                .Select(passage => passage.Text)
                                .ToList());
                        // Anchors found in passage text upgrade documents to exact anchors. Those
                        // documents are then removed from the partial set, so no document is both.
                        exactAnchorDocumentIds.UnionWith(
                            SemanticQueryAnchorPolicy.FindCorroboratedDocumentIds(
                                query, loadedPassageCountsByDocument));
                        partialFieldDocumentIds.ExceptWith(exactAnchorDocumentIds);
                        // Coverage is rebuilt with the hydrated passage texts over the plan's
                        // authorized ranks.
                        authorizedIntentCoverage = AuthorizedIntentCoveragePlanner.Build(
                            semanticResponse.GenerationId,
                            semanticResponse.IntentRankings ?? Array.Empty<SemanticIntentRanking>(),
                            searchPlan.AuthorizedRanks.Select(result => result.Key),
                            trustedCalibration,
                            loadedPassageCountsByDocument);
                        // The presentation plan assigns relevance bands and an overall state from
                        // distances, calibration, passage text and the exact, intent and partial
                        // evidence sets.
                        var presentation = AuthorizedResultPresentationPlanner.Build(
                            semanticResponse.GenerationId,
                            searchPlan.AuthorizedRanks,
                            encoderDistanceByDocument,
                            specialistDistanceByDocument,
                            trustedCalibration,
                            query,
                            loadedPassageCountsByDocument,
                            exactAnchorDocumentIds,
                            results,
                            partialFieldDocumentIds);
                        // Documents with complete content matches are kept in the presentation,
                        // whatever the relevance planner decided for them.
                        presentation = AuthorizedResultPresentationPlanner.PreserveContentMatches(
                            presentation, searchPlan.CompleteMatchDocumentIds);
                        // After the reviewed cutoff, title-corroborated documents move to the
                        // front, then rank order applies. For example, A at rank 1 and B at rank 2
                        // with a title match become B, A.
                        var visibleRanks = AuthorizedResultPresentationPlanner.ApplyReviewedCutoff(
                            searchPlan.AuthorizedRanks, presentation)
                            .OrderBy(result => exactAnchorTitleDocumentIds.Contains(result.Key) ? 0 : 1)
                            .ThenBy(result => result.Rank)
                            .ToArray();
                        var totalCount = visibleRanks.Length;
                        // The first page of a windowed search stores the response and this visible
                        // order under a new token. Later pages resolved the same window from their
                        // token and lay the recomputed ranks over the stored order.
                        if (continuation != null)
                        {
                            if (continuation.Window == null)
                            {
                                continuation.Window = new SearchWindow
                                {
                                    Owner = continuation.Owner,
                                    Scope = continuation.Scope,
                                    Response = semanticResponse,
                                    Order = visibleRanks.Select(result => result.Key).ToArray()
                                };
                                continuation.Token = StoreSearchWindow(continuation.Window);
                            }
                            // The frozen page replaces both the count and the ranks. Skip below is
                            // then zero because the code treats these ranks as already starting at
                            // the requested page.
                            var frozenPage = FrozenAuthorizedPage.Create(continuation.Window.Order, visibleRanks, pageIndex, pageSize);
                            totalCount = frozenPage.TotalCount;
                            visibleRanks = frozenPage.Ranks.ToArray();
                        }
                        // Without a window this is plain paging. For example, page index 2 with
                        // size 10 skips 20 ranks and takes ranks 21 to 30.
                        var pageRanks = visibleRanks
                            .Skip(continuation == null ? pageIndex * pageSize : 0)
                            .Take(pageSize)
                            .ToArray();
                        var pageDocumentIds = new HashSet<Guid>(pageRanks.Select(rank => rank.Key));
                        // Hydrate supporting passages only for the visible page, never the
                        // entire deeper result set.
                        passages = orderedCandidates
                            .Where(candidate => pageDocumentIds.Contains(candidate.DocumentId))
                            .SelectMany(candidate => candidate.SupportingPassageIds
                                .Prepend(candidate.PassageId)
                                .Select(passageId => new AuthorizedPassageKey(candidate.DocumentId, passageId)))
                            .Concat(authorizedIntentCoverage
                                .Where(coverage => coverage.PassageIds.Count > 0)
                                .Select(coverage => new AuthorizedPassageKey(coverage.DocumentId, coverage.PassageIds[0])))
                            .GroupBy(passage => $"{passage.DocumentId:N}:{passage.PassageId:N}")
                            .Select(group => group.First())
                            .Where(passage => !passagesByKey.ContainsKey($"{passage.DocumentId:N}:{passage.PassageId:N}"))
                            .ToList();
                        if (passages.Count > 0)
                        {
                            // This second optional fetch uses the same deadline pattern as the
                            // first. A failure leaves the excerpts already loaded in place.
                            using var supportingFetchCancellation =
                                CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
                            try
                            {
                                supportingFetchCancellation.CancelAfter(
                                    SemanticPassageHydrationTimeoutMilliseconds);
                                var passageResponse = await retrievalClient
                                    .GetAuthorizedPassagesAsync(new AuthorizedPassageRequest
                                    {
                                        GenerationId = semanticResponse.GenerationId,
                                        Passages = passages
                                    }, supportingFetchCancellation.Token)
                                    .ConfigureAwait(false);
                                foreach (var passage in passageResponse.Passages)
                                {
                                    // Each newly hydrated passage is stored under its own key,
                                    // replacing any earlier entry with the same key.
                                    passagesByKey[GetPassageKey(passage.DocumentId, passage.PassageId)] = passage;
                                }
                            }
                            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
                            {
                                passageHydrationStatus = "passage_unavailable";
                                Trace.TraceWarning(
                                    "Search supporting-passage hydration exceeded its {0} ms optional-stage deadline.",
                                    SemanticPassageHydrationTimeoutMilliseconds);
                            }
                            catch (SemanticClientException)
                            {
                                passageHydrationStatus = "passage_unavailable";
                                Trace.TraceWarning("Search supporting-passage hydration failed; returning the primary matching excerpts.");
                            }
                        }

                        // The passage texts and coverage are recomputed with the page passages.
                        // This time coverage covers all visible ranks, not just the plan's
                        // authorized ranks.
                        loadedPassageCountsByDocument = passagesByKey.Values
                            .Where(passage => passage.Distance != null)
                            .GroupBy(passage => passage.DocumentId)
                            .ToDictionary(group => group.Key, group => (IReadOnlyCollection<string>)group
                                .Where(passage => !string.IsNullOrWhiteSpace(passage.Text))
                                .Select(passage => passage.Text)
                                .ToList());
                        authorizedIntentCoverage = AuthorizedIntentCoveragePlanner.Build(
                            semanticResponse.GenerationId,
                            semanticResponse.IntentRankings ?? Array.Empty<SemanticIntentRanking>(),
                            visibleRanks.Select(result => result.Key),
                            trustedCalibration,
                            loadedPassageCountsByDocument);

                        // Full documents are loaded only for the page. Ranks with no loaded
                        // document are dropped, and page order is kept.
                        var pageDocuments = LoadDocumentsByIds(
                            pageRanks.Select(rank => rank.Key).ToList(), workBudget);
                        var visibleDocuments = pageRanks
                            .Where(rank => pageDocuments.ContainsKey(rank.Key))
                            .Select(rank => pageDocuments[rank.Key])
                            .ToList();
                        // The first classification passage per document is the default excerpt.
                        // Exact-anchor documents then switch to their lexical passage, which is
                        // more likely to show the anchor.
                        var semanticSelectedPassageIds = searchPlan.ClassificationPassageSelections
                            .GroupBy(selection => selection.DocumentId)
                            .ToDictionary(group => group.Key, group => group.First().PassageId);
                        foreach (var candidate in orderedCandidates
                            .Where(candidate => exactAnchorDocumentIds.Contains(candidate.DocumentId) && candidate.LexicalPassageId.HasValue))
                        {
                            semanticSelectedPassageIds[candidate.DocumentId] = candidate.LexicalPassageId!.Value;
                        }

                        // orderedCandidates was deduplicated by document, so this dictionary
                        // cannot fail on a duplicate key.
                        var primaryCandidatesByDocument = orderedCandidates.ToDictionary(candidate => candidate.DocumentId);
                        var matches = new Dictionary<Guid, SearchMatchDto>();
                        foreach (var rank in pageRanks)
                        {
                            AuthorizedPassage selectedPassage = null;
                            if (semanticSelectedPassageIds.TryGetValue(rank.Key, out var semanticPageId))
                            {
                                passagesByKey.TryGetValue(GetPassageKey(rank.Key, semanticPageId), out selectedPassage);
                            }

                            // Exact and partial matches keep only a passage that shows a
                            // required anchor.
                            var isPartialValue = partialFieldDocumentIds.Contains(rank.Key) &&
                                !exactAnchorTitleDocumentIds.Contains(rank.Key);
                            var isExactMatch = exactAnchorDocumentIds.Contains(rank.Key) && !isPartialValue;
                            // When the query has anchors, an exact or partial match shows an
                            // excerpt only if its text contains one of them. An excerpt that shows
                            // no anchor is dropped, and no excerpt is shown.
                            if ((isExactMatch || isPartialValue) &&
                                anchorDecision.Count > 0 &&
                                selectedPassage != null &&
                                !anchorDecision.Any(value => SearchAnchorMatcher.GetMatchIndexes(
                                    selectedPassage.Text ?? string.Empty, value).Length > 0))
                            {
                                selectedPassage = null;
                            }

                            string matchKind;
                            if (isPartialValue)
                            {
                                matchKind = "partial";
                            }
                            else if (isExactMatch)
                            {
                                matchKind = "exact";
                            }
                            else
                            {
                                // Without field evidence the kind follows the ranks: both ranks
                                // give "hybrid", only a semantic rank gives "meaning", and
                                // anything else is labelled "exact".
                                matchKind = rank.LexicalRank != null && rank.SemanticRank != null
                                    ? "hybrid"
                                    : rank.SemanticRank != null ? "meaning" : "exact";
                            }
                            // A document with no assigned band gets the enum default.
                            var band = presentation.Bands.TryGetValue(rank.Key, out var resultBand)
                                ? resultBand
                                : default(SearchRelevanceBand);
                            // Up to four non-blank excerpts are listed: the primary passage first,
                            // then supporting passages. Empty passage ids and duplicates are
                            // removed. A passage that was never hydrated yields blank text and a
                            // null page, and is filtered out.
                            var supporting = primaryCandidatesByDocument.TryGetValue(rank.Key, out var primaryCandidate)
                                ? primaryCandidate.SupportingPassageIds
                                    .Prepend(primaryCandidate.PassageId)
                                    .Where(passageId => passageId != Guid.Empty)
                                    .Distinct()
                                    .Select(passageId => new SearchPassageDto
                                    {
                                        Passage = passagesByKey.TryGetValue(GetPassageKey(rank.Key, passageId), out var passage) ? passage.Text : "",
                                        PageNumber = passage?.PageNumber,
                                        Distance = passage?.Distance
                                    })
                                    .Where(passage => !string.IsNullOrWhiteSpace(passage.Passage))
                                    .Take(4)
                                    .ToList()
                                : new List<SearchPassageDto>();
                            matches[rank.Key] = new SearchMatchDto
                            {
                                DocumentId = rank.Key.ToString("D"),
                                MatchKind = matchKind,
                                Explanation = results.Contains(rank.Key)
                                        ? "Matches the requested document type"
                                        : isPartialValue
                                        ? "Partial field value"
                                        : isExactMatch
                                        ? "Exact words"
                                        : matchKind == "hybrid"
                                            ? "Matches your words and meaning"
                                            : matchKind == "meaning"
                                                ? "Related by meaning"
                                                : "Exact words",
                                Passage = selectedPassage?.Text,
                                PageNumber = selectedPassage?.PageNumber,
                                Passages = supporting,
                                LexicalRank = rank.LexicalRank,
                                SemanticRank = rank.SemanticRank,
                                SemanticDistance = encoderDistanceByDocument.ContainsKey(rank.Key)
                                    ? encoderDistanceByDocument[rank.Key]
                                    : distanceByDocument.ContainsKey(rank.Key) ? distanceByDocument[rank.Key] : (double?)null,
                                FusedScore = rank.Score,
                                RelevanceBand = GetRelevanceBandName(band)
                            };
                        }

                        // Only material coverage entries are returned, each mapped to a DTO
                        // together with its ranking evidence.
                        var coverage = authorizedIntentCoverage
                            .Where(result => result.IsMaterial)
                            .Select(result => new SearchCoverageDto
                            {
                                IntentId = result.IntentId,
                                Role = result.Role,
                                Status = result.Status,
                                Reason = result.Reason,
                                Label = result.Label,
                                MatchedDocumentCount = result.MatchedDocumentCount,
                                MaximumPossibleDocumentCount = result.MaximumPossibleDocumentCount,
                                Evidence = result.Rankings.Select(ranking => new SearchCoverageEvidenceDto
                                {
                                    Source = ranking.CandidateSource,
                                    EmbeddingModel = ranking.EmbeddingModel,
                                    CalibrationPolicyId = ranking.CalibrationPolicyId,
                                    AboveThreshold = ranking.AboveThreshold,
                                    PrecisionEstimate = ranking.PrecisionEstimate,
                                    RankBasesClosed = ranking.RankBasesClosed,
                                    CalibratedCountsIncluded = ranking.CalibratedCountsIncluded,
                                    CandidateCount = ranking.CandidateCount,
                                    CountExact = ranking.CountExact,
                                    CandidateCountIsMinimum = ranking.CandidateCountIsMinimum,
                                    CandidateLimit = ranking.CandidateLimit,
                                    Role = ranking.Role,
                                    PassagePolicyId = ranking.PassagePolicyId,
                                    RequiredTermRuleId = ranking.RequiredTermRuleId,
                                    MatchedTerm = ranking.MatchedTerm,
                                    BestDistance = ranking.BestDistance,
                                    Status = ranking.Status,
                                    Reason = ranking.Reason
                                }).ToList()
                            })
                            .ToList();

                        return new HybridSearchExecution
                        {
                            Documents = visibleDocuments,
                            TotalCount = totalCount,
                            Matches = matches,
                            SearchMode = "smart",
                            SemanticStatus = passageHydrationStatus,
                            RelevanceState = GetRelevanceStateName(presentation.State),
                            Coverage = coverage,
                            QueryEmbeddingMilliseconds = queryEmbeddingMilliseconds,
                            RetrievalMilliseconds = retrievalMilliseconds,
                            ContinuationToken = continuation?.Token,
                            HasMore = continuation == null
                                ? (bool?)null
                                : ((pageIndex + 1L) * pageSize) < continuation.Window.Order.Length,
                            CandidateLimitReached = semanticResponse.CandidateLimitReached
                        };
                    }
                }
                catch (SemanticClientException semanticError)
                {
                    // Known error codes map to specific timing marks, and any other code keeps the
                    // generic mark. The status passed to the fallback is "unavailable" in every
                    // case.
                    var fallbackStatus = "semanticFallbackError";
                    switch (semanticError.Code)
                    {
                        case "timeout": fallbackStatus = "semanticFallbackTimeout"; break;
                        case "unreachable": fallbackStatus = "semanticFallbackUnreachable"; break;
                        case "query_pipeline_warming": fallbackStatus = "semanticFallbackWarming"; break;
                        case "invalid_response": fallbackStatus = "semanticFallbackInvalidResponse"; break;
                    }
                    AppCode.SearchRequestTiming.Mark(httpContext, fallbackStatus);
                    // The lexical fallback runs under its own short stage budget.
                    using var fallbackBudget = workBudget.CreateStage(
                        TimeSpan.FromSeconds(3));
                    // As in the other fallbacks, existing evidence marks the coverage as limited,
                    // and a full-text search runs only when no evidence exists and the request is
                    // not suggestion-only.
                    var fallbackCoverage = new FullTextSearchCoverage
                    {
                        IsLimited = lexicalCandidates.Count > 0
                    };
                    if (!semanticSuggestionsOnly && lexicalCandidates.Count == 0)
                    {
                        lexicalCandidates = ExecuteFullTextSearch(
                            user,
                            query,
                            false,
                            catalogIds,
                            docTypeIds,
                            fieldConditions,
                            0,
                            candidateCount,
                            out _,
                            candidateCount,
                            folderScope,
                            workBudget: fallbackBudget,
                            coverage: fallbackCoverage);
                    }

                    return BuildLexicalFallback(
                        query,
                        lexicalCandidates,
                        pageIndex,
                        pageSize,
                        "unavailable",
                        partialFieldDocumentIds,
                        fallbackBudget,
                        fallbackCoverage.IsLimited);
                }
            }
            finally
            {
                // semanticTask is non-null only if the early request was never awaited, for
                // example after a configuration error or a local search exception.
                if (semanticTask != null)
                {
                    // A semantic task that was never awaited is still observed, so a
                    // fault never goes unobserved.
                    semanticTask.ContinueWith(task => { var ignored = task.Exception; },
                        CancellationToken.None,
                        TaskContinuationOptions.NotOnRanToCompletion |
                            TaskContinuationOptions.NotOnCanceled |
                            TaskContinuationOptions.ExecuteSynchronously,
                        TaskScheduler.Default);
                }
                // Cancelling the linked source stops an early request that is still running. The
                // source and the first client are then disposed. The retrieval client was already
                // disposed by its using declaration.
                semanticCancellation?.Cancel();
                semanticCancellation?.Dispose();
                semanticClient?.Dispose();
            }
        }

    }
}
