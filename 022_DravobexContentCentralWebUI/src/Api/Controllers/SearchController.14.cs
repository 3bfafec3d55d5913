/*
 * Defines the request and response shapes for the search endpoints and the SimpleSearch action on
 * SearchController. SimpleSearch checks the caller and body, then turns catalog, doc type and
 * folder inputs into GUID scopes. It parses field syntax out of the full-text query and merges the
 * parsed clauses with any explicit conditions. It then takes one of three retrieval routes: hybrid
 * semantic, literal full-text or field-only. Results may be relabelled as smart field
 * presentation, first pages are logged, and documents are mapped through one shared mapper batch
 * into a SearchResultDto. Timing marks are recorded on the request's HttpContext along the way,
 * and exceptions are turned into specific error codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.WebUI;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    // Request DTO for simple search
    public class SearchRequest
    {
        public string Query { get; set; }
        public bool ExactPhrase { get; set; }
        public string CatalogId { get; set; }
        public string FolderId { get; set; }
        public string DocTypeId { get; set; }
        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }
        public bool IncludeFieldValues { get; set; }
    }

    // Request DTO for power search with field conditions
    public class PowerSearchRequest
    {
        /// <summary>
        /// Each entry is expanded by AppendFieldSearchConditions in SimpleSearch into one or more
        /// FieldSearchCondition items; a null or empty list contributes no explicit conditions.
        /// </summary>
        public System.Collections.Generic.List<PowerSearchCondition> Conditions { get; set; }
        public string CatalogId { get; set; }  // Legacy single catalog
        /// <summary>
        /// When this list is non-empty it wins over CatalogId, and entries that do not parse as
        /// GUIDs are dropped without an error, so a list of only bad values yields an empty catalog
        /// scope.
        /// </summary>
        public System.Collections.Generic.List<string> CatalogIds { get; set; }  // Multiple catalogs
        public string DocTypeId { get; set; }  // Legacy single doc type
        /// <summary>
        /// Same precedence as CatalogIds: a non-empty list wins over DocTypeId, and unparseable
        /// entries are skipped.
        /// </summary>
        public System.Collections.Generic.List<string> DocTypeIds { get; set; }  // Multiple doc types
        /// <summary>
        /// A non-blank value must resolve through FolderSearchScope.TryResolve or SimpleSearch
        /// returns INVALID_FOLDER_SCOPE; on success the catalog selection is replaced by the
        /// folder's catalog.
        /// </summary>
        public string FolderId { get; set; }
        /// <summary>
        /// A colon anywhere in this text makes SimpleSearch load the authorized field list before
        /// parsing, so "status:open" can become a field clause while plain text stays a full-text
        /// query.
        /// </summary>
        public string FullTextQuery { get; set; }
        /// <summary>
        /// Null falls back to the opposite of persistLegacyCriteria: field syntax is interpreted
        /// for normal calls and not for legacy-persisting calls, unless the request sets it.
        /// </summary>
        public bool? InterpretFieldSyntax { get; set; }
        public string SearchMode { get; set; }
        /// <summary>
        /// Read only on the literal full-text route; the hybrid and field-only routes do not
        /// receive it.
        /// </summary>
        public bool ExactPhrase { get; set; }
        /// <summary>Opaque continuation token from a previous page.</summary>
        public string ContinuationToken { get; set; }
        /// <summary>Presentation order for field-only search.</summary>
        public string ResultSort { get; set; }
        /// <summary>
        /// SimpleSearch treats a null PageIndex as 0 and a null PageSize as 50, and caps PageSize
        /// at 500, so 1000 becomes 500.
        /// </summary>
        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }
        /// <summary>
        /// ORed with smart mode in SimpleSearch, so field values are mapped whenever smart
        /// presentation is chosen, even if this is false.
        /// </summary>
        public bool IncludeFieldValues { get; set; }
    }

    public class SearchSuggestionRequest
    {
        public string Query { get; set; }
        public System.Collections.Generic.List<string> CatalogIds { get; set; }
        public System.Collections.Generic.List<string> DocTypeIds { get; set; }
        public string FolderId { get; set; }
    }

    /// <summary>
    /// Carries every PowerSearchRequest field plus a single focused catalog and doc type, both as
    /// unparsed strings.
    /// </summary>
    public class FocusedGridSearchRequest : PowerSearchRequest
    {
        public string FocusedCatalogId { get; set; }
        public string FocusedDocTypeId { get; set; }
    }

    public class SearchSuggestionResponseDto
    {
        public System.Collections.Generic.List<SearchSuggestionDto> Suggestions { get; set; }

        public System.Collections.Generic.List<FieldSearchSuggestionDto> FieldSuggestions { get; set; }

        public string SearchMode { get; set; }

        public string SemanticStatus { get; set; }

        /// <summary>
        /// Both lists are new and empty, so callers can return this without null checks on them;
        /// the mode is fixed to "exact" and the semantic status passes through as given, null
        /// included.
        /// </summary>
        public static SearchSuggestionResponseDto Empty(string semanticStatus = null)
        {
            return new SearchSuggestionResponseDto
            {
                Suggestions = new System.Collections.Generic.List<SearchSuggestionDto>(),
                FieldSuggestions = new System.Collections.Generic.List<FieldSearchSuggestionDto>(),
                SearchMode = "exact",
                SemanticStatus = semanticStatus
            };
        }
    }

    public class FieldSearchSuggestionDto
    {
        public string Kind { get; set; }
        public string Syntax { get; set; }
        public string ReplacementQuery { get; set; }
        public string FieldId { get; set; }
        public string FieldName { get; set; }
        public string Operator { get; set; }
        public string Value { get; set; }
        public string CatalogName { get; set; }
        public string DocTypeName { get; set; }
        public string Explanation { get; set; }
    }

    public class SearchSuggestionDto
    {
        public string DocumentId { get; set; }

        public string Name { get; set; }

        public string Extension { get; set; }

        public string CatalogName { get; set; }

        public string DocTypeName { get; set; }

        public string Passage { get; set; }

        public int? PageNumber { get; set; }

        public string MatchKind { get; set; }

        public string RelevanceBand { get; set; }
    }

    public class PowerSearchCondition
    {
        public string FieldId { get; set; }
        public string Operator { get; set; }
        public string Value { get; set; }
        public string Value2 { get; set; }
    }

    public class SaveSearchRequest
    {
        public string Name { get; set; }
        public bool? IsPublic { get; set; }
        public object SearchData { get; set; }
    }

    public class UpdateSavedSearchRequest
    {
        public string Name { get; set; }
        public bool? IsPublic { get; set; }
        public bool? IsActive { get; set; }
    }

    /// <summary>
    /// Request DTO for exporting grid results to CSV/Excel
    /// </summary>
    public class SearchExportRequest
    {
        /// <summary>
        /// The initializer makes line items included when the incoming payload leaves this property
        /// unset.
        /// </summary>
        public bool IncludeLineItems { get; set; } = true;

        public string ResultSort { get; set; }

        public string Query { get; set; }
        public List<PowerSearchCondition> Conditions { get; set; }
        public string CatalogId { get; set; }
        public List<string> CatalogIds { get; set; }
        public string FolderId { get; set; }
        public string DocTypeId { get; set; }
        public List<string> DocTypeIds { get; set; }
        public bool ExactPhrase { get; set; }
        public string Format { get; set; }
    }

    /// <summary>
    /// Request DTO for starting async export
    /// </summary>
    public class AsyncSearchExportRequest
    {
        /// <summary>
        /// Defaults to true in the same way as the synchronous export request when the payload
        /// omits it.
        /// </summary>
        public bool IncludeLineItems { get; set; } = true;

        public string ResultSort { get; set; }

        public string Query { get; set; }
        public List<PowerSearchCondition> Conditions { get; set; }
        public string CatalogId { get; set; }
        public List<string> CatalogIds { get; set; }
        public string FolderId { get; set; }
        public string DocTypeId { get; set; }
        public List<string> DocTypeIds { get; set; }
        public bool ExactPhrase { get; set; }
        public string Format { get; set; }
        public int ResultCount { get; set; }
    }

    /// <summary>
    /// Request DTO for downloading completed export
    /// </summary>
    public class DownloadExportRequest
    {
        public string Token { get; set; }
    }

    public class AsyncExportResponseDto
    {
        public bool IsAsync { get; set; }
        public string Message { get; set; }
        public int ResultCount { get; set; }
    }

    public class ExportStatusResponseDto
    {
        public bool IsComplete { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Search result with pagination info
    /// </summary>
    public class SearchResultDto
    {
        /// <summary>
        /// In SimpleSearch this and HasMore are set only by the hybrid semantic route; the other
        /// routes leave the token null and HasMore null, which reads as unknown rather than false.
        /// </summary>
        public string ContinuationToken { get; set; }
        public bool? HasMore { get; set; }
        /// <summary>
        /// False unless the hybrid route reports that its candidate limit was hit.
        /// </summary>
        public bool CandidateLimitReached { get; set; }
        public List<DocumentDto> Documents { get; set; }
        /// <summary>
        /// Comes from the out parameter of whichever retrieval route ran, not from the number of
        /// documents in this page.
        /// </summary>
        public int TotalCount { get; set; }
        /// <summary>
        /// Echoes the capped page size actually used, not the requested one.
        /// </summary>
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
        public string SearchMode { get; set; }
        public string SemanticStatus { get; set; }
        public string RelevanceState { get; set; }
        public int? SemanticQueryEmbeddingMilliseconds { get; set; }
        public int? SemanticRetrievalMilliseconds { get; set; }

        /// <summary>
        /// SimpleSearch orders these by the returned documents and includes only documents that
        /// have an Id and a match entry; it is an empty list, never null, when no matches were
        /// built.
        /// </summary>
        public List<SearchMatchDto> Matches { get; set; }
        /// <summary>
        /// SimpleSearch replaces a null coverage result with an empty list.
        /// </summary>
        public List<SearchCoverageDto> Coverage { get; set; }
        /// <summary>
        /// Built only from clauses parsed out of the full-text query; explicit request conditions
        /// do not appear here.
        /// </summary>
        public List<AppliedFieldFilterDto> AppliedFieldFilters { get; set; }

        public FocusedGridScopeDto FocusedGridScope { get; set; }

        public List<FocusedGridScopeDto> FocusedGridScopes { get; set; }
    }

    public class AppliedFieldFilterDto
    {
        public string FieldId { get; set; }
        public string FieldName { get; set; }
        public string Operator { get; set; }
        public string Value { get; set; }
        public string Syntax { get; set; }
    }

    public class FocusedGridScopeDto
    {
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string DocTypeId { get; set; }
        public string DocTypeName { get; set; }
        public int BestRank { get; set; }
    }

    public class SearchCoverageDto
    {
        public int IntentIndex { get; set; }
        public string IntentText { get; set; }
        public string State { get; set; }
        public string DocumentId { get; set; }
        public string DocumentName { get; set; }
        public string Passage { get; set; }
        public int? PageNumber { get; set; }
        public string IntentId { get; set; }
        public string Role { get; set; }
        public string Status { get; set; }
        public string Reason { get; set; }
        public string Label { get; set; }
        public int MatchedDocumentCount { get; set; }
        public int MaximumPossibleDocumentCount { get; set; }
        public List<SearchCoverageEvidenceDto> Evidence { get; set; }
    }

    public class SearchCoverageEvidenceDto
    {
        public string Source { get; set; }
        public string EmbeddingModel { get; set; }
        public string CalibrationPolicyId { get; set; }
        public bool? AboveThreshold { get; set; }
        public double? PrecisionEstimate { get; set; }
        public bool RankBasesClosed { get; set; }
        public bool CalibratedCountsIncluded { get; set; }
        public int CandidateCount { get; set; }
        public bool CountExact { get; set; }
        public bool CandidateCountIsMinimum { get; set; }
        public int? CandidateLimit { get; set; }
        public string Role { get; set; }
        public string PassagePolicyId { get; set; }
        public string RequiredTermRuleId { get; set; }
        public string MatchedTerm { get; set; }
        public double? BestDistance { get; set; }
        public string Status { get; set; }
        public string Reason { get; set; }
    }

    public class SearchMatchDto
    {
        public string DocumentId { get; set; }
        public string MatchKind { get; set; }
        public string Explanation { get; set; }
        public string Passage { get; set; }
        public int? PageNumber { get; set; }
        public List<SearchPassageDto> Passages { get; set; }
        public int? LexicalRank { get; set; }
        public int? SemanticRank { get; set; }
        public double? SemanticDistance { get; set; }
        public double? FusedScore { get; set; }
        public string RelevanceBand { get; set; }
    }

    public class SearchPassageDto
    {
        public string Passage { get; set; }
        public int? PageNumber { get; set; }
        public double? Distance { get; set; }
    }

    /// <summary>
    /// Last-search restore payload. The `request` matches the
    /// replay shape accepted by the power search endpoint.
    /// </summary>
    public class LastSearchCriteriaDto
    {
        public bool HasCriteria { get; set; }
        public PowerSearchRequest Request { get; set; }
        public string Source { get; set; }
        public bool HasUnsupportedSystemFields { get; set; }

        /// <summary>
        /// Produces a request with an empty Conditions list and every other field null, with Source
        /// "none" so the caller can tell no stored criteria were found.
        /// </summary>
        public static LastSearchCriteriaDto Empty(bool hasUnsupportedSystemFields = false)
        {
            return new LastSearchCriteriaDto
            {
                HasCriteria = false,
                Request = new PowerSearchRequest
                {
                    Conditions = new List<PowerSearchCondition>()
                },
                Source = "none",
                HasUnsupportedSystemFields = hasUnsupportedSystemFields
            };
        }
    }

    public partial class SearchController : ReactApiController
    {
        /// <summary>
        /// Simple search across documents the current user has access to
        /// </summary>
        [HttpPost]
        [Route("simple")]
        public async Task<IHttpActionResult> SimpleSearch([FromBody] PowerSearchRequest request, bool persistLegacyCriteria = false, SearchWorkBudget workBudget = null, User connectorUser = null)
        {
            // Captured before the first await because the hybrid call resumes with
            // ConfigureAwait(false), where HttpContext.Current may no longer be set; the later
            // timing marks reuse this reference.
            var context = HttpContext.Current;
            SearchRequestTiming.Mark(context, "controller");
            try
            {
                // A null budget skips all budget checks; a non-null one is checked here before any
                // work and again after retrieval.
                workBudget?.ThrowIfExpired();
                // A supplied connectorUser is used instead of the signed-in user, so connector
                // callers can search on behalf of that user.
                var user = connectorUser ?? GetCurrentUser();
                if (user == null)
                    return UnauthorizedError("Unauthorized");
                if (request == null)
                    return Error("INVALID_REQUEST", "Request body required");

                var pageIndex = request.PageIndex ?? 0;
                // Only the upper bound is applied: null becomes 50, 800 becomes 500, and smaller
                // values pass through unchanged.
                var pageSize = Math.Min(request.PageSize ?? 50, 500);

                // Derive selected catalog IDs from the request (supports both single and multiple formats)
                var selectedCatalogIds = new List<System.Guid>();
                // The list form takes precedence; the single CatalogId is read only when
                // CatalogIds is null or empty.
                if (request.CatalogIds != null && request.CatalogIds.Count > 0)
                {
                    foreach (var id in request.CatalogIds)
                    {
                        if (System.Guid.TryParse(id, out var guid))
                            selectedCatalogIds.Add(guid);
                    }
                }
                else if (!string.IsNullOrEmpty(request.CatalogId) && System.Guid.TryParse(request.CatalogId, out var singleCatalogGuid))
                {
                    selectedCatalogIds.Add(singleCatalogGuid);
                }

                FolderSearchScope focusedFolderScope = null;
                if (!string.IsNullOrWhiteSpace(request.FolderId))
                {
                    // The resolved scope is passed to every retrieval route below, so the folder
                    // limits results beyond the catalog.
                    if (!FolderSearchScope.TryResolve(user, request.FolderId, out focusedFolderScope))
                        return Error("INVALID_FOLDER_SCOPE", "The selected folder is unavailable");
                    // Overwrites any catalogs named in the request, so a folder search always runs
                    // in exactly the folder's catalog.
                    selectedCatalogIds = new List<System.Guid> { focusedFolderScope.CatalogId };
                }

                // Derive selected doc type IDs from the request (supports both single and multiple formats)
                var selectedDocTypeIds = new List<System.Guid>();
                // Same list-over-single precedence as catalogs; doc types are not changed by a
                // folder scope.
                if (request.DocTypeIds != null && request.DocTypeIds.Count > 0)
                {
                    foreach (var id in request.DocTypeIds)
                    {
                        if (System.Guid.TryParse(id, out var guid))
                            selectedDocTypeIds.Add(guid);
                    }
                }
                else if (!string.IsNullOrEmpty(request.DocTypeId) && System.Guid.TryParse(request.DocTypeId, out var singleDocTypeGuid))
                {
                    selectedDocTypeIds.Add(singleDocTypeGuid);
                }

                // Example: persistLegacyCriteria false and InterpretFieldSyntax null gives true;
                // persistLegacyCriteria true gives false unless the request sets it.
                var interpretFieldSyntax = request.InterpretFieldSyntax ?? !persistLegacyCriteria;
                // Saves the raw request and the parsed ID lists before the query is split, so the
                // stored criteria keep the original full-text string.
                if (persistLegacyCriteria)
                    PersistLastReactSearchCriteria(request, selectedCatalogIds, selectedDocTypeIds);
                // The authorized field list is loaded only when syntax is interpreted and the
                // query contains a colon; otherwise Parse gets an empty field list and skips that
                // lookup.
                var authorizedFields = interpretFieldSyntax && (request.FullTextQuery ?? string.Empty)
                    .IndexOf(':') >= 0
                    ? LoadAuthorizedFieldLanguage(user, selectedCatalogIds, selectedDocTypeIds)
                    : new List<FieldSearchLanguageField>();
                var fieldLanguage = FieldSearchLanguage.Parse(request.FullTextQuery, authorizedFields, interpretFieldSyntax);
                // The residual query from the parse, not the raw FullTextQuery, is what decides
                // the route and what gets searched and logged.
                var searchText = fieldLanguage.ResidualQuery;
                List<FieldSearchCondition> conditions = null;
                // Explicit conditions go first and parsed clauses are appended after them;
                // conditions stays null when neither source adds anything, and the routes below
                // receive that null.
                if (request.Conditions != null && request.Conditions.Count > 0)
                {
                    conditions = new List<FieldSearchCondition>();
                    foreach (var condition in request.Conditions)
                        AppendFieldSearchConditions(conditions, condition);
                }
                foreach (var clause in fieldLanguage.Clauses)
                {
                    if (conditions == null)
                        conditions = new List<FieldSearchCondition>();
                    conditions.Add(new FieldSearchCondition
                    {
                        FieldId = clause.FieldId,
                        Operator = clause.Operator,
                        Value = clause.Value
                    });
                }
                SearchRequestTiming.Mark(context, "prepared");

                // These defaults describe the exact and field-only routes; the hybrid branch
                // overwrites each of them from its result.
                int totalCount;
                Dictionary<System.Guid, SearchMatchDto> searchMatches = null;
                List<SearchCoverageDto> searchCoverage = null;
                var searchMode = "exact";
                var semanticStatus = "disabled";
                var semanticRelevanceState = "unclassified";
                int? semanticQueryEmbeddingMilliseconds = null;
                int? semanticRetrievalMilliseconds = null;
                string continuationToken = null;
                bool? hasMore = null;
                var candidateLimitReached = false;
                // Settings are created per request, and the same instance decides the route,
                // semantic availability and smart presentation.
                var connectorSettings = new SearchSettings();

                // Full-text is needed when settings force it or residual text remains; for example
                // "status:open" with status parsed as a field leaves no text and goes field-only.
                var needsFullText = connectorSettings.AlwaysUseDtSearch ||
                    !string.IsNullOrEmpty(searchText);
                // Checked before retrieval so an ordering allowed only for field-only searches is
                // refused with UNSUPPORTED_RESULT_SORT rather than ignored.
                if (!FieldResultSortPolicy.IsSupported(request.ResultSort, needsFullText))
                    return Error("UNSUPPORTED_RESULT_SORT",
                        "This ordering is available only for field-only searches.");

                List<Dravobex.ContentCentral.BusinessObjects.Document> documents;
                if (needsFullText)
                {
                    // The semantic route needs all three: a normal, non-persisting call, semantic
                    // search turned on, and CanUseSemanticSearch accepting this text, request and
                    // conditions.
                    if (!persistLegacyCriteria
                        && connectorSettings.SemanticSearchEnabled
                        && CanUseSemanticSearch(searchText, request, conditions))
                    {
                        // The budget's token takes precedence over the request's own cancellation
                        // token, and the client's continuation token is wrapped so the hybrid
                        // search can resume a previous page.
                        var hybrid = await ExecuteHybridSearchAsync(
                                user,
                                searchText,
                                selectedCatalogIds,
                                selectedDocTypeIds,
                                conditions,
                                pageIndex,
                                pageSize,
                                connectorSettings,
                                workBudget?.Token ?? GetRequestCancellationToken(),
                                false,
                                null,
                                focusedFolderScope,
                                new SearchContinuation { Token = request.ContinuationToken })
                            .ConfigureAwait(false);
                        documents = hybrid.Documents;
                        totalCount = hybrid.TotalCount;
                        searchMatches = hybrid.Matches;
                        searchMode = hybrid.SearchMode;
                        semanticStatus = hybrid.SemanticStatus;
                        semanticRelevanceState = hybrid.RelevanceState;
                        searchCoverage = hybrid.Coverage;
                        semanticQueryEmbeddingMilliseconds = hybrid.QueryEmbeddingMilliseconds;
                        semanticRetrievalMilliseconds = hybrid.RetrievalMilliseconds;
                        continuationToken = hybrid.ContinuationToken;
                        hasMore = hybrid.HasMore;
                        candidateLimitReached = hybrid.CandidateLimitReached;
                    }
                    else
                    {
                        // The literal route fills this fresh dictionary through its matches
                        // parameter; the status "exact_route" tells the client semantic search was
                        // enabled but not used, as opposed to "disabled".
                        searchMatches = new Dictionary<System.Guid, SearchMatchDto>();
                        documents = ExecuteLiteralAwareFullTextSearch(
                            user,
                            searchText,
                            request.ExactPhrase,
                            selectedCatalogIds,
                            selectedDocTypeIds,
                            conditions,
                            pageIndex,
                            pageSize,
                            out totalCount,
                            folderScope: focusedFolderScope,
                            matches: searchMatches,
                            workBudget: workBudget);
                        semanticStatus = connectorSettings.SemanticSearchEnabled
                            ? "exact_route"
                            : "disabled";
                    }
                }
                else
                {
                    // Execute catalog/doc type-based search
                    documents = ExecuteFieldOnlySearch(
                        user,
                        selectedCatalogIds,
                        selectedDocTypeIds,
                        conditions,
                        pageIndex,
                        pageSize,
                        out totalCount,
                        folderScope: focusedFolderScope,
                        resultSort: request.ResultSort,
                        workBudget: workBudget);
                }
                // On the field-only route searchMatches is still null here, so its response has no
                // matches unless smart presentation builds them next.
                SearchRequestTiming.Mark(context, "retrieved");
                // Checked again after retrieval so an exhausted budget stops the request before
                // the cost of auditing and mapping.
                workBudget?.ThrowIfExpired();

                // When this holds, the mode labels are overwritten and the matches from any route
                // are replaced by exact field matches for the returned documents.
                if (UseSmartFieldPresentation(
                    !persistLegacyCriteria,
                    connectorSettings.SemanticSearchEnabled,
                    searchText,
                    (conditions == null ? 0 : conditions.Count)))
                {
                    searchMode = "smart";
                    semanticStatus = "field_filter";
                    semanticRelevanceState = "calibrated";
                    // The shared explanation is given only when no clauses were parsed, meaning
                    // the filters came from explicit conditions; otherwise null is passed in its
                    // place.
                    searchMatches = BuildExactFieldMatches(
                        documents,
                        fieldLanguage.Clauses,
                        fieldLanguage.Clauses.Count == 0
                            ? "Matches selected field filters"
                            : null);
                }

                // Log search action on first page
                if (pageIndex == 0)
                {
                    // Logged only for page 0, so paging through the same search does not add more
                    // entries; it records the residual text, not the raw query.
                    LogSearchAction(user, selectedCatalogIds, selectedDocTypeIds, conditions, searchText);
                }

                // Smart presentation forces field values so field-based matches come with the
                // values they were matched on.
                var includeFieldValues = request.IncludeFieldValues || searchMode == "smart";
                SearchRequestTiming.Mark(context, "audited");

                // Built once over the whole page and passed to each mapping call below, so shared
                // data for the page is prepared in one step.
                var mapperBatch = DocumentMapperBatch.Build(
                    documents,
                    user.Id.Value,
                    includeFieldValues);
                // Mapping keeps the retrieval order, which the Matches list below also follows.
                var documentDtos = documents.Select(d => DocumentMapper.MapToDtoWithFields(d, user.Id.Value, includeFieldValues, null, GridColumn.TypeOfGrid.Search, d.Id, mapperBatch)).ToList();
                SearchRequestTiming.Mark(context, "mappedResults");

                // Syntax joins the clause's canonical name and its encoded value with a colon, so
                // a clause on "status" with value "open" yields "status:" followed by
                // EncodeValue("open").
                return Success(new SearchResultDto
                {
                    Documents = documentDtos,
                    TotalCount = totalCount,
                    PageSize = pageSize,
                    PageIndex = pageIndex,
                    SearchMode = searchMode,
                    SemanticStatus = semanticStatus,
                    RelevanceState = semanticRelevanceState,
                    SemanticQueryEmbeddingMilliseconds = semanticQueryEmbeddingMilliseconds,
                    SemanticRetrievalMilliseconds = semanticRetrievalMilliseconds,
                    ContinuationToken = continuationToken,
                    HasMore = hasMore,
                    CandidateLimitReached = candidateLimitReached,
                    Coverage = searchCoverage ?? new List<SearchCoverageDto>(),
                    AppliedFieldFilters = fieldLanguage.Clauses.Select(clause => new AppliedFieldFilterDto
                    {
                        FieldId = clause.FieldId,
                        FieldName = clause.FieldName,
                        Operator = clause.Operator,
                        Value = clause.Value,
                        Syntax = clause.CanonicalName + ":" +
                            FieldSearchLanguage.EncodeValue(clause.Value)
                    }).ToList(),
                    Matches = searchMatches == null
                        ? new List<SearchMatchDto>()
                        : documents
                            .Where(document => document.Id.HasValue &&
                                searchMatches.ContainsKey(document.Id.Value))
                            .Select(document => searchMatches[document.Id.Value])
                            .ToList()
                });
            }
            catch (Exception ex)
            {
                // Every exception is logged before it is classified, including the expected expiry
                // and timeout cases.
                LogException(ex);
                // Expired continuations are recognized by this exact message on an
                // InvalidOperationException; any other message with that type falls through to the
                // later checks.
                if (ex is System.InvalidOperationException &&
                    ex.Message == "SEARCH_CONTINUATION_EXPIRED")
                {
                    return Error(
                        "SEARCH_CONTINUATION_EXPIRED",
                        "This search has expired or its scope changed. Run the search again to see current results.");
                }
                // Cancellation, TimeoutException and a SqlException whose Number is -2 are all
                // reported to the client as SEARCH_TIMEOUT.
                if (ex is System.OperationCanceledException ||
                    ex is System.TimeoutException ||
                    (ex as System.Data.SqlClient.SqlException) is System.Data.SqlClient.SqlException sqlTimeout && sqlTimeout.Number == -2)
                {
                    return Error(
                        "SEARCH_TIMEOUT",
                        "Search could not finish in time. Please try again or narrow the search.");
                }
                // Any other failure returns the generic message for POWER_SEARCH_ERROR, so
                // exception text does not reach the client.
                return Error("POWER_SEARCH_ERROR", ErrorCodes.GenericMessageFor("POWER_SEARCH_ERROR"));
            }
        }
    }
}
