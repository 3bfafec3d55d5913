/*
 * Serves a POST typeahead endpoint that returns, for a signed-in user, a short list of matching
 * documents and a list of field-syntax suggestions. The trimmed query is length-checked, and scope
 * is narrowed by catalog, document type and optionally a resolved folder. Several bounded
 * structured field-value searches (exact anchors, prefixes, trailing segments, suffixes and value
 * combinations) run before a hybrid semantic search that has an eight-second deadline. Structured
 * hits are ranked ahead of hybrid results, mapped to DTOs through one shared batch, and cut to
 * three document suggestions and five field suggestions. Once the caller is authenticated,
 * timeouts and exceptions come back as successful payloads carrying a status string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.SearchEngine;
using Dravobex.ContentCentral.SemanticSearch.Client;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using EntitySpaces.Interfaces;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    public partial class SearchController : ReactApiController
    {
        /// <summary>
        /// Returns a bounded typeahead suggestion payload.
        /// </summary>
        [HttpPost]
        [Route("suggestions")]
        public async Task<IHttpActionResult> GetSuggestions(
            [FromBody] SearchSuggestionRequest request)
        {
            // The outer try wraps all of the work, so any exception thrown outside the inner
            // hybrid-search handlers becomes a logged, empty "unavailable" payload instead of an
            // error response.
            try
            {
                var user = GetCurrentUser();
                // Unauthenticated callers are rejected before any query work, which keeps the user
                // object non-null for the scoping and mapping calls below.
                if (user == null)
                    return UnauthorizedError("Unauthorized");

                // A null request and a null Query both give a null query. Trimming happens before
                // the length checks, so "  ab  " counts as two characters.
                var query = request == null ? null : request.Query == null ? null : request.Query.Trim();
                // Queries shorter than 3 or longer than 240 characters after trimming get an empty
                // payload with a null status, and no search runs.
                if (string.IsNullOrWhiteSpace(query) || query.Length < 3 || query.Length > 240)
                {
                    return Success(SearchSuggestionResponseDto.Empty(null));
                }

                var settings = new SearchSettings();
                var selectedCatalogIds = ParseGuidScope(request.CatalogIds);
                var selectedDocTypeIds = ParseGuidScope(request.DocTypeIds);
                FolderSearchScope currentFolderScope = null;
                // A folder id that does not resolve for this user gives an empty payload. A folder
                // that resolves replaces any requested catalogs with the folder's single catalog.
                if (!string.IsNullOrWhiteSpace(request.FolderId))
                {
                    if (!FolderSearchScope.TryResolve(user, request.FolderId, out currentFolderScope))
                    {
                        return Success(SearchSuggestionResponseDto.Empty(null));
                    }
                    selectedCatalogIds = new List<Guid> { currentFolderScope.CatalogId };
                }
                // This call runs after the folder override, so the field language matches the
                // final catalog scope.
                var languageFields = LoadAuthorizedFieldLanguage(
                    user,
                    selectedCatalogIds,
                    selectedDocTypeIds);
                // Field-name suggestions come from the full query and do not depend on any
                // retrieval result.
                var fieldNameSuggestions = BuildFieldNameSuggestions(query, languageFields);
                var fieldQueryParse = FieldSearchLanguage.Parse(query, languageFields);
                // If the query parses into at least one field clause and leaves no free text,
                // retrieval uses only the first clause's value and ignores later clauses.
                // Otherwise the whole trimmed query is searched.
                var retrievalQuery = fieldQueryParse.Clauses.Count > 0
                    && string.IsNullOrWhiteSpace(fieldQueryParse.ResidualQuery)
                        ? fieldQueryParse.Clauses[0].Value
                        : query;
                // The linked source cancels when the request is aborted or eight seconds pass,
                // whichever comes first. The using block disposes it with its timer.
                using (var deadline = CancellationTokenSource.CreateLinkedTokenSource(
                    GetRequestCancellationToken()))
                {
                    deadline.CancelAfter(TimeSpan.FromSeconds(8));
                    // This flag controls whether exact-anchor search runs, what the hybrid search
                    // is told, and whether the hybrid search can be skipped.
                    var anchorOnlyRetrieval = SemanticQueryAnchorPolicy.ShouldUseExactCandidateSearchOnly(
                        retrievalQuery);
                    // The candidate count derived from 4, the hybrid page size used below, bounds
                    // every structured search and both ID merges.
                    var suggestionCandidateCount =
                        HybridSearchPolicy.CalculateSuggestionCandidateCount(4);
                    // Each required anchor is expanded into itself plus its exact numeric variants
                    // and deduplicated case-insensitively. When retrieval is not anchor-only, the
                    // array is empty.
                    var anchorSearchValues = anchorOnlyRetrieval
                        ? SemanticQueryAnchorPolicy.ExtractRequiredAnchors(retrievalQuery)
                            .SelectMany(anchor => new[] { anchor }
                                .Concat(StructuredNumericSearchPolicy.GetExactVariants(anchor)))
                            .Distinct(StringComparer.OrdinalIgnoreCase)
                            .ToArray()
                        : new string[0];
                    // The results are materialized once with ToList because each candidate list is
                    // enumerated twice below, once for the lookup and once for ranking.
                    var anchorCandidates = anchorOnlyRetrieval
                        ? ExecuteBoundedAuthorizedExactFieldValueSearch(
                            user, anchorSearchValues, selectedCatalogIds,
                            selectedDocTypeIds, suggestionCandidateCount,
                            currentFolderScope).ToList()
                        : new List<Document>();
                    var structuredNumberPrefixes =
                        StructuredNumericSearchPolicy.GetPartialPrefixVariants(retrievalQuery);
                    // Each of these structured searches runs only when the policy produced at
                    // least one variant for the retrieval query, and yields an empty list
                    // otherwise.
                    var structuredNumberPrefixCandidates = structuredNumberPrefixes.Count > 0
                        ? ExecuteBoundedAuthorizedFieldValuePrefixSearch(
                            user, structuredNumberPrefixes, selectedCatalogIds,
                            selectedDocTypeIds, suggestionCandidateCount, currentFolderScope).ToList()
                        : new List<Document>();
                    var structuredNumberSegments =
                        StructuredNumericSearchPolicy.GetPartialTrailingSegmentVariants(retrievalQuery);
                    var structuredNumberSegmentCandidates = structuredNumberSegments.Count > 0
                        ? ExecuteBoundedAuthorizedFieldValueTrailingSegmentSearch(
                            user, structuredNumberSegments, selectedCatalogIds,
                            selectedDocTypeIds, suggestionCandidateCount, currentFolderScope).ToList()
                        : new List<Document>();
                    var structuredNumberSuffixes =
                        StructuredNumericSearchPolicy.GetPartialSuffixVariants(retrievalQuery);
                    var structuredNumberSuffixCandidates = structuredNumberSuffixes.Count > 0
                        ? ExecuteBoundedAuthorizedFieldValueSuffixSearch(
                            user, structuredNumberSuffixes, selectedCatalogIds,
                            selectedDocTypeIds, suggestionCandidateCount, currentFolderScope).ToList()
                        : new List<Document>();
                    // Up to eight exact values are taken from the original query, not the
                    // retrieval query. The combination search needs at least two values.
                    var exactCandidateValues =
                        FieldSearchCombinationPlanner.GetExactCandidateValues(query, 8);
                    var exactCandidateValueCandidates = exactCandidateValues.Count >= 2
                        ? ExecuteBoundedAuthorizedExactFieldValueCombinationSearch(
                            user, exactCandidateValues, selectedCatalogIds,
                            selectedDocTypeIds, suggestionCandidateCount, currentFolderScope).ToList()
                        : new List<Document>();
                    // This lookup drops null documents and documents without IDs, and keeps the
                    // first document seen for each ID.
                    var structuredCandidateDocuments = anchorCandidates
                        .Concat(structuredNumberPrefixCandidates)
                        .Concat(structuredNumberSegmentCandidates)
                        .Concat(structuredNumberSuffixCandidates)
                        .Concat(exactCandidateValueCandidates)
                        .Where(document => document != null && document.Id.HasValue)
                        .GroupBy(document => document.Id.Value)
                        .ToDictionary(group => group.Key, group => group.First());
                    // The ID lists are passed in a fixed source order (anchors, prefixes,
                    // segments, suffixes, combinations) with the candidate count as the bound, so
                    // this order decides the structured ranking.
                    var structuredSuggestionIds = FieldSearchSuggestionCandidatePolicy
                        .MergeRankedDocumentIds(
                            suggestionCandidateCount,
                            anchorCandidates.Where(document => document != null && document.Id.HasValue)
                                .Select(document => document.Id.Value),
                            structuredNumberPrefixCandidates
                                .Where(document => document != null && document.Id.HasValue)
                                .Select(document => document.Id.Value),
                            structuredNumberSegmentCandidates
                                .Where(document => document != null && document.Id.HasValue)
                                .Select(document => document.Id.Value),
                            structuredNumberSuffixCandidates
                                .Where(document => document != null && document.Id.HasValue)
                                .Select(document => document.Id.Value),
                            exactCandidateValueCandidates
                                .Where(document => document != null && document.Id.HasValue)
                                .Select(document => document.Id.Value));
                    // Ranked IDs are turned back into documents in merge order, and any ID missing
                    // from the lookup is skipped.
                    var structuredSuggestionCandidates = structuredSuggestionIds
                        .Where(structuredCandidateDocuments.ContainsKey)
                        .Select(documentId => structuredCandidateDocuments[documentId])
                        .ToList();
                    SearchController.HybridSearchExecution hybridExecution;
                    // With semantic search disabled, the result is built only from the structured
                    // candidates and carries the status "disabled".
                    if (!settings.SemanticSearchEnabled)
                    {
                        hybridExecution = BuildLexicalFallback(
                            retrievalQuery,
                            structuredSuggestionCandidates,
                            0,
                            suggestionCandidateCount,
                            "disabled");
                    }
                    else if (anchorOnlyRetrieval && anchorCandidates.Count > 0)
                    {
                        // An anchor-only query that found exact hits skips the semantic call and
                        // reports "ready".
                        hybridExecution = BuildLexicalFallback(
                            retrievalQuery,
                            structuredSuggestionCandidates,
                            0,
                            suggestionCandidateCount,
                            "ready");
                    }
                    else
                    {
                        try
                        {
                            // The hybrid search takes page offset 0, page size 4 and the deadline
                            // token. It is told whether retrieval was anchor-only through the
                            // negated flag.
                            hybridExecution = await ExecuteHybridSearchAsync(
                                user,
                                retrievalQuery,
                                selectedCatalogIds,
                                selectedDocTypeIds,
                                null,
                                0,
                                4,
                                settings,
                                deadline.Token,
                                !anchorOnlyRetrieval,
                                suggestionCandidateCount,
                                currentFolderScope).ConfigureAwait(false);
                        }
                        catch (OperationCanceledException)
                        {
                            // This handler comes before the general one, so a deadline or an
                            // aborted request is reported as "timeout" and is not logged as a
                            // failure.
                            hybridExecution = BuildLexicalFallback(
                                retrievalQuery,
                                structuredSuggestionCandidates,
                                0,
                                suggestionCandidateCount,
                                "timeout");
                        }
                        catch (Exception ex)
                        {
                            // Any other hybrid failure is logged and falls back to the structured
                            // candidates with the status "unavailable".
                            LogException(ex);
                            hybridExecution = BuildLexicalFallback(
                                retrievalQuery,
                                structuredSuggestionCandidates,
                                0,
                                suggestionCandidateCount,
                                "unavailable");
                        }
                    }

                    // When structured candidates exist, they are merged ahead of the hybrid
                    // documents within the candidate bound. Because the lookup keeps the first
                    // instance, the structured copy wins when both sources return the same ID.
                    if (structuredSuggestionCandidates.Count > 0)
                    {
                        var candidateDocuments = (structuredSuggestionCandidates
                                .Concat(hybridExecution.Documents ?? new List<Document>()))
                            .Where(document => document != null && document.Id.HasValue)
                            .GroupBy(document => document.Id.Value)
                            .ToDictionary(group => group.Key, group => group.First());
                        var orderedSuggestionIds = FieldSearchSuggestionCandidatePolicy
                            .MergeDocumentIds(
                                structuredSuggestionCandidates
                                    .Select(document => document.Id.Value),
                                (hybridExecution.Documents ?? new List<Document>())
                                    .Where(document => document != null && document.Id.HasValue)
                                    .Select(document => document.Id.Value),
                                suggestionCandidateCount);
                        hybridExecution.Documents = orderedSuggestionIds
                            .Where(candidateDocuments.ContainsKey)
                            .Select(documentId => candidateDocuments[documentId])
                            .ToList();
                    }

                    // A null document list from any branch is treated as empty.
                    var documents = hybridExecution.Documents ?? new List<Document>();
                    // The organization batch is built once for all documents and shared by every
                    // mapping call, so it has to cover the same list that is mapped.
                    var suggestionOrganizationBatch = DocumentMapperBatch.Build(
                        documents,
                        user.Id.Value,
                        true,
                        true,
                        true);
                    var mappedDocuments = documents.Select(document =>
                        DocumentMapper.MapToDtoWithFields(
                            document,
                            user.Id.Value,
                            true,
                            null,
                            Dravobex.ContentCentral.BusinessObjects.GridColumn.TypeOfGrid.Search,
                            document.Id,
                            suggestionOrganizationBatch)).ToList();
                    var suggestions = new List<SearchSuggestionDto>();
                    foreach (var mappedDocument in mappedDocuments)
                    {
                        Guid documentId;
                        // Mapped documents whose ID does not parse as a GUID are skipped, because
                        // the match lookup is keyed by GUID.
                        if (!Guid.TryParse(mappedDocument.Id, out documentId))
                            continue;

                        SearchMatchDto match = null;
                        // Documents with no semantic match, such as structured-only hits, get no
                        // passage or page. They are labeled "exact" and "unclassified".
                        if (hybridExecution.Matches != null)
                            hybridExecution.Matches.TryGetValue(documentId, out match);

                        suggestions.Add(new SearchSuggestionDto
                        {
                            DocumentId = mappedDocument.Id,
                            Name = mappedDocument.Name,
                            Extension = mappedDocument.Extension,
                            CatalogName = mappedDocument.CatalogName,
                            DocTypeName = mappedDocument.DocTypeName,
                            Passage = TrimSuggestionPassage(match == null ? null : match.Passage),
                            PageNumber = match == null ? (int?)null : match.PageNumber,
                            MatchKind = match == null ? "exact" : match.MatchKind,
                            RelevanceBand = match == null ? "unclassified" : match.RelevanceBand
                        });

                        // Document suggestions stop at three, even though more documents were
                        // mapped.
                        if (suggestions.Count == 3)
                            break;
                    }

                    // Field-value suggestions use every mapped document, not only the three kept
                    // above.
                    var fieldValueSuggestions = BuildCombinedFieldValueSuggestions(
                        query,
                        mappedDocuments,
                        languageFields);
                    var indexedFieldSuggestions = BuildFieldValueSuggestions(
                        query,
                        mappedDocuments,
                        languageFields);
                    // Combined-value suggestions come first, then indexed values, then field
                    // names. Deduplicating by syntax case-insensitively keeps the earliest
                    // source's entry, and the list is capped at five.
                    var fieldSuggestions = fieldValueSuggestions
                        .Concat(indexedFieldSuggestions)
                        .Concat(fieldNameSuggestions)
                        .GroupBy(suggestion => suggestion.Syntax, StringComparer.OrdinalIgnoreCase)
                        .Select(group => group.First())
                        .Take(5)
                        .ToList();

                    // The search mode and semantic status come from whichever branch produced the
                    // hybrid execution.
                    return Success(new SearchSuggestionResponseDto
                    {
                        Suggestions = suggestions,
                        FieldSuggestions = fieldSuggestions,
                        SearchMode = hybridExecution.SearchMode,
                        SemanticStatus = hybridExecution.SemanticStatus
                    });
                }
            }
            catch (Exception ex)
            {
                LogException(ex);
                // Unexpected failures still return a success response, with an empty payload
                // tagged "unavailable".
                return Success(SearchSuggestionResponseDto.Empty("unavailable"));
            }
        }
    }
}
