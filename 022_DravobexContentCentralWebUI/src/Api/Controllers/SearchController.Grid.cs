/*
 * Serves a POST endpoint that runs a search and narrows the results to a single catalog and
 * document-type pair, and holds helpers for scope parsing, passage trimming and keeping the last
 * search criteria in session. GetFocusedGrid validates the request and builds the catalog,
 * doc-type and folder scope. It merges explicit conditions with clauses parsed from field syntax
 * in the query text. It then takes the focus from a hint, or from a 20-result discovery pass that
 * groups hits into up to four pairs, runs a second paged search inside the first pair and maps the
 * page to DTOs. PersistLastReactSearchCriteria writes the legacy session keys before it stores a
 * JSON snapshot whose signature is built from those keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Web.SessionState;
using Dravobex.ContentCentral.BusinessObjects;
using Dravobex.ContentCentral.BusinessObjects.Diagnostics;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.AppCode;
using Dravobex.ContentCentral.WebUI.Base;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Newtonsoft.Json;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers;

public partial class SearchController
{
    [HttpPost]
    [Route("focused-grid")]
    public async Task<IHttpActionResult> GetFocusedGrid(
        [FromBody] FocusedGridSearchRequest request)
    {
        // Captured once so that the timing marks after the ConfigureAwait(false) awaits use the
        // same request, because HttpContext.Current is not guaranteed on those continuations.
        var timingContext = HttpContext.Current;
        SearchRequestTiming.Mark(timingContext, "controller");

        try
        {
            var user = GetCurrentUser();
            if (user == null)
                return UnauthorizedError("Unauthorized");

            // A request must carry non-blank full text or at least one condition. A null body
            // fails here with 400.
            if (request == null ||
                (string.IsNullOrWhiteSpace(request.FullTextQuery)
                    && (request.Conditions == null || request.Conditions.Count == 0)))
            {
                return Error(
                    "INVALID_REQUEST",
                    "Search text is required",
                    System.Net.HttpStatusCode.BadRequest);
            }

            // The whole endpoint depends on the semantic search setting, so field-only requests
            // are refused too when it is off.
            var settings = new SearchSettings();
            if (!settings.SemanticSearchEnabled)
            {
                return Error(
                    "SMART_GRID_UNAVAILABLE",
                    "Search is not available for this request",
                    System.Net.HttpStatusCode.BadRequest);
            }

            // The plural id lists win. The single CatalogId or DocTypeId is used only when its
            // list gave no valid Guid, for example CatalogIds null with a valid CatalogId, or
            // CatalogIds ["bad"].
            var catalogs = ParseGuidScope(request.CatalogIds);
            var docTypes = ParseGuidScope(request.DocTypeIds);
            if (catalogs.Count == 0 && Guid.TryParse(request.CatalogId, out var singleCatalog))
                catalogs.Add(singleCatalog);
            if (docTypes.Count == 0 && Guid.TryParse(request.DocTypeId, out var singleDocType))
                docTypes.Add(singleDocType);

            FolderSearchScope selectedFolderScope = null;
            if (!string.IsNullOrWhiteSpace(request.FolderId))
            {
                // A folder that cannot be resolved for this user fails the request. A resolved
                // folder replaces any requested catalogs with the folder's own catalog, while the
                // doc-type list is kept.
                if (!FolderSearchScope.TryResolve(
                        user,
                        request.FolderId,
                        out selectedFolderScope))
                {
                    return Error(
                        "INVALID_FOLDER_SCOPE",
                        "The selected folder is unavailable",
                        System.Net.HttpStatusCode.BadRequest);
                }
                catalogs = new List<Guid> { selectedFolderScope.CatalogId };
            }

            // Authorized field definitions are loaded only when the text contains a colon.
            // Otherwise Parse gets an empty field list, which saves the lookup for plain text
            // queries.
            var authorizedFieldLanguageFields =
                (request.FullTextQuery ?? string.Empty).IndexOf(':') >= 0
                    ? LoadAuthorizedFieldLanguage(user, catalogs, docTypes)
                    : new List<FieldSearchLanguageField>();
            var parsedLanguage =
                FieldSearchLanguage.Parse(
                    request.FullTextQuery,
                    authorizedFieldLanguageFields);
            // Whatever text the field syntax did not consume. When it is empty the request is
            // handled as a field-only search.
            var executionQuery = parsedLanguage.ResidualQuery;
            var alwaysUseDtSearch = settings.AlwaysUseDtSearch;
            // A sort is checked against whether a text engine will run: it runs when
            // AlwaysUseDtSearch is set or residual text remains, and in that case the sort must be
            // allowed for text searches.
            if (!FieldResultSortPolicy.IsSupported(
                    request.ResultSort,
                    alwaysUseDtSearch || !string.IsNullOrEmpty(executionQuery)))
            {
                return Error(
                    "UNSUPPORTED_RESULT_SORT",
                    "This ordering is available only for field-only searches.",
                    System.Net.HttpStatusCode.BadRequest);
            }

            // With AlwaysUseDtSearch on, a field-only request is refused here, and the client is
            // pointed to the document results view.
            if (alwaysUseDtSearch && string.IsNullOrEmpty(executionQuery))
            {
                return Error(
                    "SMART_GRID_UNAVAILABLE",
                    "This search uses the document results view.",
                    System.Net.HttpStatusCode.BadRequest);
            }

            // Conditions from the request body come first, each expanded by
            // AppendFieldSearchConditions, followed by the clauses parsed from the query text.
            var fieldConditions = new List<FieldSearchCondition>();
            if (request.Conditions != null)
            {
                foreach (var condition in request.Conditions)
                {
                    AppendFieldSearchConditions(fieldConditions, condition);
                }
            }
            foreach (var clause in parsedLanguage.Clauses)
            {
                fieldConditions.Add(new FieldSearchCondition
                {
                    FieldId = clause.FieldId,
                    Operator = clause.Operator,
                    Value = clause.Value
                });
            }
            // An empty list becomes null, so both search paths receive "no field filter" rather
            // than an empty collection.
            if (fieldConditions.Count == 0)
            {
                fieldConditions = null;
            }

            // Only text searches face the semantic capability check. Field-only searches skip it.
            if (!string.IsNullOrEmpty(executionQuery)
                && !CanUseSemanticSearch(executionQuery, request, fieldConditions))
            {
                return Error(
                    "SMART_GRID_UNAVAILABLE",
                    "Search is not available for this request",
                    System.Net.HttpStatusCode.BadRequest);
            }

            // The hint counts only when both ids parse. If only the catalog parses,
            // focusedCatalogId holds that value, but the discovery branch reassigns it before use.
            var focusedCatalogId = Guid.Empty;
            var focusedDocTypeId = Guid.Empty;
            var focusedHint =
                Guid.TryParse(request.FocusedCatalogId, out focusedCatalogId)
                && Guid.TryParse(request.FocusedDocTypeId, out focusedDocTypeId);
            SearchRequestTiming.Mark(timingContext, "focusPrepared");
            var focusedScopeResolved = false;
            var focusedGridScopes = new List<FocusedGridScopeDto>();

            if (focusedHint)
            {
                // An empty catalog or doc-type list means no restriction. A non-empty list must
                // contain the hinted id, so a hint cannot widen the requested scope.
                if ((catalogs.Count > 0 && !catalogs.Contains(focusedCatalogId))
                    || (docTypes.Count > 0 && !docTypes.Contains(focusedDocTypeId)))
                {
                    return Error(
                        "INVALID_FOCUSED_SCOPE",
                        "The focused result type is not available for this search",
                        System.Net.HttpStatusCode.BadRequest);
                }

                // Loads the doc types of the hinted catalog for which the user has AllowDocSearch.
                // The hinted doc type must be among them with a matching CatalogId, otherwise the
                // request fails with the same error as above.
                var authorizedDocTypes = new DocTypeCollection();
                authorizedDocTypes.LoadByCatalogAndSpecifiedPermission(
                    new[] { focusedCatalogId },
                    user,
                    "AllowDocSearch",
                    false);
                var focusedDocType = authorizedDocTypes
                    .Cast<DocType>()
                    .FirstOrDefault(documentType =>
                        documentType.Id.HasValue
                        && documentType.Id.Value == focusedDocTypeId
                        && documentType.CatalogId.HasValue
                        && documentType.CatalogId.Value == focusedCatalogId);
                if (focusedDocType == null)
                {
                    return Error(
                        "INVALID_FOCUSED_SCOPE",
                        "The focused result type is not available for this search",
                        System.Net.HttpStatusCode.BadRequest);
                }

                // The bool result of TryGetValue is ignored. A missing name leaves null, which
                // falls back to "Catalog" below.
                CatalogCollection.GetNamesByIds(
                    new[] { focusedCatalogId }).TryGetValue(
                        focusedCatalogId,
                        out var focusedCatalogName);
                // A hinted scope has no discovery ranking, so it is reported as rank 1.
                focusedGridScopes.Add(new FocusedGridScopeDto
                {
                    CatalogId = focusedCatalogId.ToString(),
                    CatalogName = focusedCatalogName ?? "Catalog",
                    DocTypeId = focusedDocTypeId.ToString(),
                    DocTypeName = focusedDocType.Name ?? "Document type",
                    BestRank = 1
                });
                focusedScopeResolved = true;
            }
            else
            {
                // Discovery pass over the first 20 results only, with page index 0 and size 20. It
                // uses the field-only search when no residual text is left and the hybrid search
                // otherwise, and the folder scope and sort still apply.
                var execution = string.IsNullOrEmpty(executionQuery)
                    ? new HybridSearchExecution
                    {
                        Documents = ExecuteFieldOnlySearch(
                            user,
                            catalogs,
                            docTypes,
                            fieldConditions,
                            0,
                            20,
                            out var fieldFilterTotalCount,
                            null,
                            null,
                            selectedFolderScope,
                            request.ResultSort),
                        TotalCount = fieldFilterTotalCount,
                        Matches = new Dictionary<Guid, SearchMatchDto>(),
                        SearchMode = "exact",
                        SemanticStatus = "field_filter",
                        RelevanceState = "unclassified",
                        Coverage = new List<SearchCoverageDto>()
                    }
                    : await ExecuteHybridSearchAsync(
                        user,
                        executionQuery,
                        catalogs,
                        docTypes,
                        fieldConditions,
                        0,
                        20,
                        settings,
                        ReactApiController.GetRequestCancellationToken(),
                        semanticSuggestionsOnly: false,
                        folderScope: selectedFolderScope).ConfigureAwait(false);
                SearchRequestTiming.Mark(timingContext, "focusDiscovered");
                var discoveredDocuments = execution.Documents ?? new List<Document>();
                // Batch lookups. Each discovered doc-type id maps to a tuple of (catalog id, doc
                // type name), and then every catalog id from those tuples maps to its catalog
                // name.
                var matchedTypes = DocTypeCollection.GetCatalogAndNamesByIds(
                    discoveredDocuments
                        .Where(document => document.DocTypeId.HasValue)
                        .Select(document => document.DocTypeId.Value));
                var matchedCatalogs = CatalogCollection.GetNamesByIds(
                    matchedTypes.Values.Select(summary => summary.Item1));
                var matchedGroupKeys = new HashSet<string>(
                    StringComparer.OrdinalIgnoreCase);
                // Walks the results in rank order until four groups are found or the 20 results
                // run out. Example: types A,A,B,C,A,D,E give A at rank 1, B at rank 3, C at rank 4
                // and D at rank 6, and E is never reached.
                for (var rank = 0;
                     rank < discoveredDocuments.Count
                        && focusedGridScopes.Count < 4;
                     rank++)
                {
                    var document = discoveredDocuments[rank];
                    // Documents with no doc type, or whose doc type the lookup did not return, are
                    // skipped.
                    if (!document.DocTypeId.HasValue
                        || !matchedTypes.TryGetValue(
                            document.DocTypeId.Value,
                            out var documentType))
                    {
                        continue;
                    }

                    // A group is one catalog and doc-type pair, keyed by both Guids in "N" format.
                    var groupKey = documentType.Item1.ToString("N")
                        + ":" + document.DocTypeId.Value.ToString("N");
                    // The key is added before the catalog name is checked. If the name is missing,
                    // this group is skipped here and every later document of the same group is
                    // skipped as a duplicate.
                    if (!matchedGroupKeys.Add(groupKey)
                        || !matchedCatalogs.TryGetValue(
                            documentType.Item1,
                            out var catalogName))
                    {
                        continue;
                    }

                    focusedGridScopes.Add(new FocusedGridScopeDto
                    {
                        CatalogId = documentType.Item1.ToString(),
                        CatalogName = catalogName ?? "Catalog",
                        DocTypeId = document.DocTypeId.Value.ToString(),
                        DocTypeName = documentType.Item2 ?? "Document type",
                        BestRank = rank + 1
                    });
                    // The best-ranked group found becomes the focus for the second query. Later
                    // groups are only listed as alternatives.
                    if (focusedGridScopes.Count == 1)
                    {
                        focusedCatalogId = documentType.Item1;
                        focusedDocTypeId = document.DocTypeId.Value;
                        focusedScopeResolved = true;
                    }
                }
                // No usable group means an empty but successful result that still carries the
                // discovery pass's mode and status. PageSize is clamped in the same way as the
                // normal response.
                if (focusedGridScopes.Count == 0)
                {
                    return Success(new SearchResultDto
                    {
                        Documents = new List<DocumentDto>(),
                        TotalCount = 0,
                        PageSize = Math.Min(Math.Max(request.PageSize ?? 50, 1), 100),
                        PageIndex = 0,
                        SearchMode = execution.SearchMode,
                        SemanticStatus = execution.SemanticStatus,
                        RelevanceState = execution.RelevanceState,
                        Matches = new List<SearchMatchDto>(),
                        Coverage = new List<SearchCoverageDto>(),
                        FocusedGridScopes = focusedGridScopes
                    });
                }
            }

            // Guards that a focus was set by one of the two branches before the second query runs.
            if (!focusedScopeResolved)
            {
                return Error(
                    "FOCUSED_SCOPE_MISSING",
                    "The focused result type could not be loaded",
                    System.Net.HttpStatusCode.BadRequest);
            }

            SearchRequestTiming.Mark(timingContext, "focusResolved");
            // Negative page indexes become 0. Page size defaults to 50 and is clamped to 1..100,
            // so 500 gives 100 and 0 gives 1.
            var pageIndex = Math.Max(request.PageIndex ?? 0, 0);
            var pageSize = Math.Min(Math.Max(request.PageSize ?? 50, 1), 100);
            HybridSearchExecution focused;
            if (string.IsNullOrEmpty(executionQuery))
            {
                // Second pass confined to the focused pair, using the requested page, the merged
                // conditions, the folder scope and the sort.
                var fieldFilterDocuments = ExecuteFieldOnlySearch(
                    user,
                    new List<Guid> { focusedCatalogId },
                    new List<Guid> { focusedDocTypeId },
                    fieldConditions,
                    pageIndex,
                    pageSize,
                    out var focusedFieldFilterTotal,
                    null,
                    null,
                    selectedFolderScope,
                    request.ResultSort);
                // Unlike the discovery pass, the focused field-only result is labelled smart and
                // calibrated. Its matches are built from the parsed clauses against the returned
                // page.
                focused = new HybridSearchExecution
                {
                    Documents = fieldFilterDocuments,
                    TotalCount = focusedFieldFilterTotal,
                    Matches = BuildExactFieldMatches(
                        fieldFilterDocuments,
                        parsedLanguage.Clauses),
                    SearchMode = "smart",
                    SemanticStatus = "field_filter",
                    RelevanceState = "calibrated",
                    Coverage = new List<SearchCoverageDto>()
                };
            }
            else
            {
            // Hybrid search confined to the focused pair, with the requested paging and the
            // request's cancellation token.
            focused = await ExecuteHybridSearchAsync(
                user,
                executionQuery,
                new List<Guid> { focusedCatalogId },
                new List<Guid> { focusedDocTypeId },
                fieldConditions,
                pageIndex,
                pageSize,
                settings,
                ReactApiController.GetRequestCancellationToken(),
                semanticSuggestionsOnly: false,
                folderScope: selectedFolderScope).ConfigureAwait(false);
            }
            SearchRequestTiming.Mark(timingContext, "focusRetrieved");

            var documents = focused.Documents ?? new List<Document>();
            // Built once for the whole page and handed to each per-document mapping below. It
            // relies on user.Id having a value.
            var mapperBatch = DocumentMapperBatch.Build(
                documents,
                user.Id.Value,
                includeFieldValues: true);
            SearchRequestTiming.Mark(timingContext, "focusBatchBuilt");
            var mappedDocuments = documents
                .Select(document =>
                    DocumentMapper.MapToDtoWithFields(
                        document,
                        user.Id.Value,
                        includeFieldValues: true,
                        legacyContentLocation: GridColumn.TypeOfGrid.Search,
                        legacyContentItemId: document.Id,
                        batch: mapperBatch))
                .ToList();
            SearchRequestTiming.Mark(timingContext, "focusMapped");

            // Matches follow the order of the returned documents and include only those whose id
            // appears in the match dictionary. FocusedGridScope is always the first entry of
            // FocusedGridScopes.
            return Success(new SearchResultDto
            {
                Documents = mappedDocuments,
                TotalCount = focused.TotalCount,
                PageSize = pageSize,
                PageIndex = pageIndex,
                SearchMode = focused.SearchMode,
                SemanticStatus = focused.SemanticStatus,
                RelevanceState = focused.RelevanceState,
                SemanticQueryEmbeddingMilliseconds = focused.QueryEmbeddingMilliseconds,
                SemanticRetrievalMilliseconds = focused.RetrievalMilliseconds,
                Coverage = focused.Coverage ?? new List<SearchCoverageDto>(),
                AppliedFieldFilters =
                    parsedLanguage.Clauses.Select(clause =>
                            new AppliedFieldFilterDto
                            {
                                FieldId = clause.FieldId,
                                FieldName = clause.FieldName,
                                Operator = clause.Operator,
                                Value = clause.Value,
                                Syntax =
                                    clause.CanonicalName
                                    + ":"
                                    + FieldSearchLanguage.EncodeValue(
                                        clause.Value)
                            })
                        .ToList(),
                Matches = focused.Matches == null
                    ? new List<SearchMatchDto>()
                    : documents
                        .Where(document => document.Id.HasValue
                            && focused.Matches.ContainsKey(document.Id.Value))
                        .Select(document => focused.Matches[document.Id.Value])
                        .ToList(),
                FocusedGridScope = focusedGridScopes[0],
                FocusedGridScopes = focusedGridScopes
            });
        }
        catch (System.OperationCanceledException)
        {
            // Cancellation, including TaskCanceledException, which derives from this type, is
            // reported as a timeout. It is not logged and returns 400 like the other errors.
            return Error(
                "SMART_GRID_TIMEOUT",
                "The focused grid search timed out",
                System.Net.HttpStatusCode.BadRequest);
        }
        catch (Exception ex)
        {
            // Every other failure is logged and answered with the generic message for
            // SMART_GRID_ERROR, so exception details stay out of the response.
            LogException(ex);
            return Error(
                "SMART_GRID_ERROR",
                ErrorCodes.GenericMessageFor("SMART_GRID_ERROR"),
                System.Net.HttpStatusCode.BadRequest);
        }
    }

    /// <summary>
    /// Keeps the first occurrence of each valid Guid in input order and drops unparsable strings
    /// and duplicates. A null input gives an empty list, which callers read as "no restriction".
    /// </summary>
    private static List<Guid> ParseGuidScope(IEnumerable<string> values)
    {
        var result = new List<Guid>();
        if (values == null)
            return result;

        foreach (var value in values)
        {
            if (Guid.TryParse(value, out var guid)
                && !result.Contains(guid))
            {
                result.Add(guid);
            }
        }

        return result;
    }

    /// <summary>
    /// Blank input gives null. The text is otherwise split on any whitespace and rejoined with
    /// single spaces.
    /// </summary>
    private static string TrimSuggestionPassage(string passage)
    {
        if (string.IsNullOrWhiteSpace(passage))
            return null;

        var normalized = string.Join(" ", passage.Split(
            (char[])null,
            StringSplitOptions.RemoveEmptyEntries));
        // The result is capped at 360 characters. A 400-character text keeps its first 357
        // characters, trimmed at the end, plus "...", which gives 360.
        return normalized.Length <= 360
            ? normalized
            : normalized.Substring(
                0,
                357)
                .TrimEnd() + "...";
    }

    /// <summary>
    /// Does nothing without a session or a request.
    /// </summary>
    private void PersistLastReactSearchCriteria(
        PowerSearchRequest request,
        List<Guid> catalogIds,
        List<Guid> docTypeIds)
    {
        var session = HttpContext.Current?.Session;
        if (session == null || request == null)
            return;

        // The legacy keys must be written first, because the signature below is computed from the
        // session after they are set.
        WriteLegacyCriteriaSessionKeys(session, request, catalogIds, docTypeIds);
        // The stored request is a fresh copy with its own lists, serialized to a JSON string under
        // a single session key.
        var snapshot = new ReactLastSearchCriteriaSnapshot
        {
            Request = ClonePowerSearchRequest(request),
            LegacySignature = BuildLegacyCriteriaSignature(session)
        };
        session[ReactLastSearchCriteriaSessionKey] = JsonConvert.SerializeObject(snapshot);
    }

    /// <summary>
    /// Accepts either a typed snapshot or its JSON form. A missing, blank or non-string value gives
    /// null.
    /// </summary>
    private static ReactLastSearchCriteriaSnapshot ReadReactLastSearchCriteriaSnapshot(
        HttpSessionState session)
    {
        var value = session[ReactLastSearchCriteriaSessionKey];
        if (value is ReactLastSearchCriteriaSnapshot typed)
            return typed;

        var json = value as string;
        if (string.IsNullOrWhiteSpace(json))
            return null;

        try
        {
            return JsonConvert.DeserializeObject<ReactLastSearchCriteriaSnapshot>(json);
        }
        catch
        {
            // An entry that cannot be deserialized is removed, so later reads do not fail on it
            // again.
            session.Remove(ReactLastSearchCriteriaSessionKey);
            return null;
        }
    }

    /// <summary>
    /// Conditions are copied field by field, and a null conditions list becomes an empty list. Null
    /// catalog and doc-type id lists stay null, while non-null ones are copied into new lists.
    /// </summary>
    private static PowerSearchRequest ClonePowerSearchRequest(PowerSearchRequest request)
    {
        return new PowerSearchRequest
        {
            Conditions = request.Conditions == null
                ? new List<PowerSearchCondition>()
                : request.Conditions.Select(c => new PowerSearchCondition
                {
                    FieldId = c.FieldId,
                    Operator = c.Operator,
                    Value = c.Value,
                    Value2 = c.Value2
                }).ToList(),
            CatalogId = request.CatalogId,
            CatalogIds = request.CatalogIds == null
                ? null
                : new List<string>(request.CatalogIds),
            DocTypeId = request.DocTypeId,
            DocTypeIds = request.DocTypeIds == null
                ? null
                : new List<string>(request.DocTypeIds),
            FullTextQuery = request.FullTextQuery,
            InterpretFieldSyntax = request.InterpretFieldSyntax,
            SearchMode = request.SearchMode,
            ResultSort = request.ResultSort,
            ExactPhrase = request.ExactPhrase,
            IncludeFieldValues = request.IncludeFieldValues
        };
    }

    /// <summary>
    /// Text, a single id or a non-empty id list each count as criteria. Conditions count only when
    /// at least one names a non-blank FieldId.
    /// </summary>
    private static bool SearchRequestHasCriteria(PowerSearchRequest request)
    {
        if (request == null)
            return false;

        if (!string.IsNullOrWhiteSpace(request.FullTextQuery)
            || !string.IsNullOrWhiteSpace(request.CatalogId)
            || !string.IsNullOrWhiteSpace(request.DocTypeId)
            || (request.CatalogIds != null && request.CatalogIds.Count > 0)
            || (request.DocTypeIds != null && request.DocTypeIds.Count > 0))
        {
            return true;
        }

        return request.Conditions != null
            && request.Conditions.Any(c => !string.IsNullOrWhiteSpace(c.FieldId));
    }

    /// <summary>
    /// A snapshot can be rebuilt from the legacy keys only without exact phrase, and only when
    /// every condition is null, has no operator, or uses "contains" in any letter case. A null
    /// conditions list qualifies.
    /// </summary>
    private static bool ReactSnapshotCanBeRestoredFromLegacyProjection(PowerSearchRequest request)
    {
        if (request == null || request.ExactPhrase)
            return false;

        if (request.Conditions == null)
            return true;

        return request.Conditions.All(condition =>
            condition == null
            || string.IsNullOrEmpty(condition.Operator)
            || string.Equals(condition.Operator, "contains", StringComparison.InvariantCultureIgnoreCase));
    }

    private static void WriteLegacyCriteriaSessionKeys(
        HttpSessionState session,
        PowerSearchRequest request,
        List<Guid> catalogIds,
        List<Guid> docTypeIds)
    {
        // A null query is stored as an empty string.
        session[WebSessionKeys.WebSession_SearchResults_FullTextValue] = request.FullTextQuery ?? string.Empty;

        // Ids whose catalog fails to load are left out of the name map but stay in the id list
        // stored below.
        var catalogNamesById = new Dictionary<Guid?, string>();
        foreach (var catalogId in catalogIds)
        {
            var catalog = new Catalog();
            if (catalog.LoadByPrimaryKey(catalogId))
                catalogNamesById[catalogId] = catalog.Name;
        }

        // Doc type names are kept as a plain list without their ids, and failed loads are skipped,
        // so this list can be shorter than the id list.
        var docTypeNames = new List<string>();
        foreach (var docTypeId in docTypeIds)
        {
            var docType = new DocType();
            if (docType.LoadByPrimaryKey(docTypeId))
                docTypeNames.Add(docType.Name);
        }

        session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogIds] = new List<Guid>(catalogIds);
        session[WebSessionKeys.WebSession_SearchResults_SelectedCatalogNamesById] = catalogNamesById;
        session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeIds] = new List<Guid>(docTypeIds);
        session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeNames] = docTypeNames;
        // Primary and secondary field values both come from the conditions in one call, the
        // secondary set through the out parameter.
        session[WebSessionKeys.WebSession_SearchResults_SelectedDocTypeFieldNamesAndValues] =
            GetLegacyDocTypeFieldNamesAndValues(
                request.Conditions,
                out var secondaryMap);
        session[WebSessionKeys.WebSession_SearchResults_SelectedSecondaryDocTypeFieldNamesAndValues] =
            secondaryMap;
        // System field selections are always reset to an empty dictionary.
        session[WebSessionKeys.WebSession_SearchResults_SelectedSystemFieldKeysAndValues] =
            new Dictionary<string, string>();
    }
}
