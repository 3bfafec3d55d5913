/*
 * Serves the api/react/search endpoints for the React client: search settings, restoring and
 * clearing the last search criteria held in session, quick full-text search, and power or smart
 * search. Each public action checks the current user first and turns unexpected exceptions into a
 * logged BadRequest error with its own code. Power search, smart search and the connector entry
 * point all go through ExecutePowerSearchAsync, which hands off to SimpleSearch; the connector
 * path also gets a time budget. ResolveSearchWindow and StoreSearchWindow keep search windows in
 * HttpRuntime.Cache under "SearchWindow:" keys, and the static SearchWindowKeys queue caps how
 * many stored windows are tracked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Caching;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.SemanticSearch.Client;
using Dravobex.ContentCentral.SemanticSearch.Contracts;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// React API controller for search settings and search execution
    /// </summary>
    [RoutePrefix("api/react/search")]
    public partial class SearchController : ReactApiController
    {
        private const string ReactLastSearchCriteriaSessionKey = "WebSession_SearchResults_ReactLastCriteria_v1";
        private const int SemanticPassageHydrationTimeoutMilliseconds = 1000;

        /// <summary>
        /// Every failure gives the same "SEARCH_CONTINUATION_EXPIRED" message, so callers cannot
        /// tell them apart: a token that is not 32 hex digits (the "N" format), a cache entry that
        /// has expired or been evicted, or a window whose Owner or Scope differs from the caller's.
        /// A token is only accepted back for the same owner and scope it was stored with.
        /// </summary>
        private static SearchWindow ResolveSearchWindow(string token, string owner, string scope)
        {
            Guid parsedToken;
            if (!Guid.TryParseExact(token, "N", out parsedToken))
                throw new InvalidOperationException("SEARCH_CONTINUATION_EXPIRED");
            // The key prefix must match the one StoreSearchWindow builds, or stored windows will
            // never be found.
            var window = System.Web.HttpRuntime.Cache["SearchWindow:" + token] as SearchWindow;
            if (window == null || window.Owner != owner || window.Scope != scope)
                throw new InvalidOperationException("SEARCH_CONTINUATION_EXPIRED");
            return window;
        }

        /// <summary>
        /// Returns a new token in "N" format, which is the form ResolveSearchWindow parses. The
        /// lock makes the eviction, the insert and the enqueue one step for concurrent callers
        /// sharing the static queue.
        /// </summary>
        private static string StoreSearchWindow(SearchWindow window)
        {
            var token = Guid.NewGuid().ToString("N");
            var key = "SearchWindow:" + token;
            lock (SearchWindowKeys)
            {
                // Evicts oldest first. With 128 keys queued, the oldest key is dequeued and
                // removed from the cache, so after the enqueue below the count is back to 128. A
                // dequeued key whose entry has already expired is just removed again with no
                // effect.
                while (SearchWindowKeys.Count >= 128)
                    System.Web.HttpRuntime.Cache.Remove(SearchWindowKeys.Dequeue());
                // Absolute five-minute expiry with no sliding, so reading a window through
                // ResolveSearchWindow does not extend its life.
                System.Web.HttpRuntime.Cache.Insert(
                    key,
                    window,
                    null,
                    DateTime.UtcNow.AddMinutes(5),
                    System.Web.Caching.Cache.NoSlidingExpiration);
                SearchWindowKeys.Enqueue(key);
            }
            return token;
        }

        /// <summary>
        /// Get search settings for the current user
        /// </summary>
        /// <returns>Search settings</returns>
        [HttpGet]
        [Route("settings")]
        public async Task<IHttpActionResult> GetSearchSettings()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                var settings = new SearchSettings();
                
                // Determine field match label and whether operators are supported
                string fieldMatchLabel = "contains";
                // Example with AlwaysUseDtSearch false: exact match on gives "equals" even if
                // whole word is also on, because exact is checked first. Whole word alone gives
                // "contains (whole word)". Neither gives "contains". With dtSearch on, the label
                // stays "contains".
                if (!settings.AlwaysUseDtSearch)
                {
                    if (settings.UseExactMatchWithFieldOnlySearch)
                        fieldMatchLabel = "equals";
                    else if (settings.UseWholeWordMatchWithFieldOnlySearch)
                        fieldMatchLabel = "contains (whole word)";
                }
                
                // Operators are supported unless whole word matching is enabled
                bool supportsFieldMatchOperators = settings.AlwaysUseDtSearch || !settings.UseWholeWordMatchWithFieldOnlySearch;
                
                // Traced cases: dtSearch on gives contains/startsWith/endsWith. dtSearch off with
                // whole word off gives four operators including equals. dtSearch off with whole
                // word on gives an empty array, even when the label is "equals".
                string[] supportedFieldMatchOperators = supportsFieldMatchOperators
                    ? (settings.AlwaysUseDtSearch
                        ? new[] { "contains", "startsWith", "endsWith" }
                        : new[] { "contains", "equals", "startsWith", "endsWith" })
                    : new string[0];

                // Use existing GridSettings/GridPageSize
                var gridSettings = new Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection.GridSettings();
                string searchShareUrl = GetConfiguredSearchShareUrl();
                bool smartSearchEnabled = false;
                string smartSearchTier = "Fast";
                string smartSearchServiceState = "disabled";
                // The semantic service is asked about its health only when both the search setting
                // and the loaded client configuration enable it. Otherwise the state stays
                // "disabled", or becomes "unavailable" on a client error.
                if (settings.SemanticSearchEnabled)
                {
                    try
                    {
                        var semanticConfiguration = SemanticClientConfiguration.Load();
                        smartSearchEnabled = semanticConfiguration.Enabled;
                        smartSearchTier = semanticConfiguration.Tier == SemanticTier.HigherAccuracy ? "Higher Accuracy" : "Fast";
                        if (smartSearchEnabled)
                        {
                            // The five-second client timeout and the request cancellation token
                            // limit how long a health probe can delay the settings response.
                            using (var client = new SemanticSearchClient(semanticConfiguration, TimeSpan.FromSeconds(5)))
                            {
                                var health = await client.GetHealthAsync(GetRequestCancellationToken()).ConfigureAwait(false);
                                // Maps service health to the strings the client expects: Indexing
                                // becomes "building", and any state not listed becomes
                                // "unavailable".
                                switch (health.State)
                                {
                                    case SemanticServiceState.Ready:
                                        smartSearchServiceState = "ready";
                                        break;
                                    case SemanticServiceState.Indexing:
                                        smartSearchServiceState = "building";
                                        break;
                                    case SemanticServiceState.Paused:
                                        smartSearchServiceState = "paused";
                                        break;
                                    default:
                                        smartSearchServiceState = "unavailable";
                                        break;
                                }
                            }
                        }
                    }
                    catch (SemanticClientConfigurationException)
                    {
                        // A configuration error reports Smart Search as off entirely. A client
                        // error in the next catch leaves smartSearchEnabled as the configuration
                        // set it. Any other exception goes to the outer catch and fails the whole
                        // settings request.
                        smartSearchEnabled = false;
                        smartSearchServiceState = "disabled";
                    }
                    catch (SemanticClientException)
                    {
                        // Smart Search storage availability must not block normal search settings.
                        smartSearchServiceState = "unavailable";
                    }
                }

                return Success(new
                {
                    fieldMatchLabel,
                    alwaysUseDtSearch = settings.AlwaysUseDtSearch,
                    supportsFieldMatchOperators,
                    enforceOperatorRequired = !settings.AlwaysUseDtSearch,
                    supportedFieldMatchOperators,
                    gridPageSize = gridSettings.GridPageSize,
                    smartSearchEnabled,
                    smartSearchTier,
                    smartSearchServiceState,
                    searchShareUrl
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SEARCH_SETTINGS_ERROR", "Failed to load search settings", HttpStatusCode.BadRequest);
            }
        }

        [HttpGet]
        [Route("last-criteria")]
        public IHttpActionResult GetLastCriteria()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                // With no session, an empty result with no unsupported system fields is returned
                // instead of an error.
                var session = System.Web.HttpContext.Current?.Session;
                if (session == null)
                    return Success(LastSearchCriteriaDto.Empty(false));

                var legacySignature = BuildLegacyCriteriaSignature(session);
                var reactSnapshot = ReadReactLastSearchCriteriaSnapshot(session);
                // The React snapshot is used only if its stored legacy signature still equals one
                // built from the current legacy session, it can be restored from the legacy
                // projection, and it holds criteria. If any of these fail, the criteria are
                // rebuilt from the legacy session keys below.
                if (reactSnapshot != null &&
                    string.Equals(reactSnapshot.LegacySignature, legacySignature, StringComparison.Ordinal) &&
                    ReactSnapshotCanBeRestoredFromLegacyProjection(reactSnapshot.Request) &&
                    SearchRequestHasCriteria(reactSnapshot.Request))
                {
                    return Success(new LastSearchCriteriaDto
                    {
                        HasCriteria = true,
                        Request = reactSnapshot.Request,
                        Source = "react",
                        HasUnsupportedSystemFields = LegacySessionHasSystemFieldCriteria(session)
                    });
                }

                bool hasUnsupportedSystemFields;
                // hasUnsupportedSystemFields is reported even when the rebuilt request has no
                // criteria, so the client can still warn about system-field criteria it cannot
                // show.
                var legacyRequest = BuildRequestFromLegacyCriteria(session, out hasUnsupportedSystemFields);
                if (!SearchRequestHasCriteria(legacyRequest))
                    return Success(LastSearchCriteriaDto.Empty(hasUnsupportedSystemFields));

                return Success(new LastSearchCriteriaDto
                {
                    HasCriteria = true,
                    Request = legacyRequest,
                    Source = "legacy",
                    HasUnsupportedSystemFields = hasUnsupportedSystemFields
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("LAST_SEARCH_CRITERIA_ERROR", "Failed to load last search criteria", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// DELETE and POST routes both run ClearLastCriteriaCore, so clients that cannot send
        /// DELETE can use the POST form.
        /// </summary>
        [HttpDelete]
        [Route("last-criteria")]
        public IHttpActionResult ClearLastCriteria()
        {
            return ClearLastCriteriaCore();
        }

        [HttpPost]
        [Route("last-criteria/clear")]
        public IHttpActionResult ClearLastCriteriaPost()
        {
            return ClearLastCriteriaCore();
        }

        private IHttpActionResult ClearLastCriteriaCore()
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                    return UnauthorizedError();

                var session = System.Web.HttpContext.Current?.Session;
                // With no session, nothing is cleared but the response still reports cleared as
                // true.
                if (session != null)
                    ClearSearchCriteriaSessionKeys(session);

                return Success(new { cleared = true });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("CLEAR_LAST_SEARCH_CRITERIA_ERROR", "Failed to clear last search criteria", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Execute a document search
        /// </summary>
        /// <param name="request">Search request</param>
        /// <returns>Search results with documents and preview support metadata</returns>
        [HttpPost]
        [Route("")]
        public IHttpActionResult Search([FromBody] SearchRequest request)
        {
            try
            {
                var user = GetCurrentUser();
                if (user == null)
                {
                    return UnauthorizedError();
                }

                if (request == null || string.IsNullOrWhiteSpace(request.Query))
                {
                    return Error("INVALID_REQUEST", "Search query is required", HttpStatusCode.BadRequest);
                }

                // Defaults are page 0 and 50 rows. The page size is capped at 500, so a request
                // for 1000 gets 500, and the capped value is echoed back in PageSize.
                int pageIndex = request.PageIndex ?? 0;
                int pageSize = Math.Min(request.PageSize ?? 50, 500);

                Guid? catalogId = null;
                // A CatalogId that does not parse as a Guid is ignored, and the search runs
                // without a catalog filter instead of failing.
                if (!string.IsNullOrEmpty(request.CatalogId) &&
                    Guid.TryParse(request.CatalogId, out Guid parsedCatalogId))
                {
                    catalogId = parsedCatalogId;
                }
                FolderSearchScope folderScope = null;
                // A folder scope takes priority and replaces any catalog from the request with the
                // folder's own catalog. An unresolvable folder returns INVALID_FOLDER_SCOPE rather
                // than searching more widely.
                if (!string.IsNullOrWhiteSpace(request.FolderId))
                {
                    if (!FolderSearchScope.TryResolve(user, request.FolderId, out folderScope))
                        return Error("INVALID_FOLDER_SCOPE", "The selected folder is unavailable", HttpStatusCode.BadRequest);
                    catalogId = folderScope.CatalogId;
                }

                Guid? docTypeId = null;
                if (!string.IsNullOrEmpty(request.DocTypeId) &&
                    Guid.TryParse(request.DocTypeId, out Guid parsedDocTypeId))
                {
                    docTypeId = parsedDocTypeId;
                }

                // Filled by the search call through the matches argument, keyed by document Id. It
                // is read after the results are mapped to build the Matches list.
                var identifierMatches = new Dictionary<Guid, SearchMatchDto>();
                var results = ExecuteLiteralAwareFullTextSearch(
                    user,
                    request.Query,
                    request.ExactPhrase,
                    catalogId == null ? null : new List<Guid> { catalogId.Value },
                    docTypeId == null ? null : new List<Guid> { docTypeId.Value },
                    null,
                    pageIndex,
                    pageSize,
                    out int totalCount,
                    folderScope: folderScope,
                    matches: identifierMatches);

                // Log the search action
                if (pageIndex == 0) // Only log first page loads to avoid flooding logs
                {
                    LogSearchAction(user, catalogId == null ? null : new List<Guid> { catalogId.Value }, docTypeId == null ? null : new List<Guid> { docTypeId.Value }, null, request.Query);
                }

                bool includeFields = request.IncludeFieldValues;
                // Id.Value throws if the user has no Id. The outer catch turns that into
                // SEARCH_ERROR.
                Guid userId = user.Id.Value;

                // Batch compute all per-document lookups upfront (single DB round-trip per lookup type)
                // instead of one N+1 query per document
                var mapperBatch = DocumentMapperBatch.Build(results, userId, includeFields, true, true);

                var documentDtos = results.Select(doc =>
                    DocumentMapper.MapToDtoWithFields(doc, user.Id.Value, includeFields, null, GridColumn.TypeOfGrid.Search, doc.Id, mapperBatch)).ToList();

                return Success(new SearchResultDto
                {
                    Documents = documentDtos,
                    Matches = results
                        .Where(document => identifierMatches.ContainsKey(document.Id.Value))
                        .Select(document => identifierMatches[document.Id.Value])
                        .ToList(),
                    TotalCount = totalCount,
                    PageSize = pageSize,
                    PageIndex = pageIndex
                });
            }
            catch (Exception ex)
            {
                LogException(ex);
                return Error("SEARCH_ERROR", "Failed to execute search", HttpStatusCode.BadRequest);
            }
        }

        /// <summary>
        /// Execute advanced search with field filters
        /// </summary>
        /// <param name="request">Advanced search request</param>
        /// <returns>Documents matching the search criteria</returns>
        [HttpPost]
        [Route("power")]
        public async Task<IHttpActionResult> PowerSearch([FromBody] PowerSearchRequest request)
        {
            // The power route saves its criteria to the legacy session. The smart route below does
            // not.
            return await ExecutePowerSearchAsync(request, persistLegacyCriteria: true);
        }

        /// <summary>
        /// Execute an explicitly selected semantic search.
        /// </summary>
        [HttpPost]
        [Route("smart")]
        public async Task<IHttpActionResult> SmartSearch([FromBody] PowerSearchRequest request)
        {
            return await ExecutePowerSearchAsync(request, persistLegacyCriteria: false);
        }

        /// <summary>
        /// Runs the power-search pipeline as the given user with connector limits, then executes
        /// the action result in memory to get the typed data back out.
        /// </summary>
        internal async Task<SearchResultDto> SearchForConnectorAsync(
            PowerSearchRequest request,
            User user,
            CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var result = await ExecutePowerSearchAsync(
                request,
                persistLegacyCriteria: false,
                connectorUser: user,
                cancellationToken: cancellationToken);
            using (var response = await result.ExecuteAsync(cancellationToken))
            {
                // A non-success status, or content that is not an ApiResponse of SearchResultDto
                // (for example an error payload), becomes InvalidOperationException. The error's
                // own code and message are not passed on.
                if (!response.IsSuccessStatusCode || !(response.Content is ObjectContent<ApiResponse<SearchResultDto>> content))
                    throw new InvalidOperationException("Content Central could not complete this search.");
                return ((ApiResponse<SearchResultDto>)content.Value).Data;
            }
        }

        private async Task<IHttpActionResult> ExecutePowerSearchAsync(
            PowerSearchRequest request,
            bool persistLegacyCriteria,
            User connectorUser = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only connector calls get a SearchWorkBudget: 55 seconds tied to the caller's token.
            // Web requests pass a null budget, and a using statement on null disposes nothing.
            using (var budget = connectorUser == null
                ? null
                : new SearchWorkBudget(TimeSpan.FromSeconds(55), cancellationToken))
            {
                // The await is inside the using block, so the budget is disposed only after
                // SimpleSearch has finished.
                return await SimpleSearch(request, persistLegacyCriteria, budget, connectorUser);
            }
        }
    }
}
