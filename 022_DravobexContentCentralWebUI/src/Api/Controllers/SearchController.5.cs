/*
 * Turns the last word of a field-search query into autocomplete suggestions, and supports hybrid
 * search by building exact-match results and loading document summaries. TryGetSuggestionToken
 * finds the token being typed and ReplaceSuggestionToken rebuilds the query around a chosen
 * suggestion. Field-name suggestions match that token against canonical field names. Field-value
 * suggestions scan document field values for it. Combined suggestions gather every field value as
 * evidence and hand it to FieldSearchCombinationPlanner. ExecuteHybridSearchAsync runs the core
 * search under a time budget, and LoadOrderedDocumentSummaries fetches summaries in chunks while
 * keeping the caller's order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using Dravobex.ContentCentral.BusinessObjects;
using static Dravobex.ContentCentral.BusinessObjects.XmlKeyedSection;
using Dravobex.ContentCentral.SemanticSearch.Core;
using Dravobex.ContentCentral.WebUI.Api.Helpers;
using Dravobex.ContentCentral.WebUI.Api.Models.Requests;
using Dravobex.ContentCentral.WebUI.Api.Models.Responses;

namespace Dravobex.ContentCentral.WebUI.Api.Controllers
{
    /// <summary>
    /// Endpoints for document search within an organization.
    /// </summary>
    public partial class SearchController : ReactApiController
    {
        /// <summary>
        /// Returns up to five field-name completions, shortest syntax first and then alphabetical;
        /// a token that already contains ':' is treated as a finished clause and gets none.
        /// </summary>
        private static List<FieldSearchSuggestionDto> BuildFieldNameSuggestions(string query,
            List<FieldSearchLanguageField> fields)
        {
            int tokenStart;
            string token;
            if (!TryGetSuggestionToken(query, out tokenStart, out token) || token.IndexOf(':') >= 0)
            {
                return new List<FieldSearchSuggestionDto>();
            }

            // A canonical prefix shorter than two characters yields no suggestions, so a single
            // typed letter does not match most fields.
            string prefix = FieldSearchLanguage.CanonicalizeFieldName(token);
            if (prefix.Length < 2)
            {
                return new List<FieldSearchSuggestionDto>();
            }

            return fields
                .Where(field => field.CanonicalName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .GroupBy(field => field.CanonicalName + "\u001F" + field.InternalName, StringComparer.OrdinalIgnoreCase)
                .Select(group =>
                {
                    FieldSearchLanguageField field = group.First();
                    // The trailing ':' lets the user continue straight into typing a value.
                    string replacement = field.CanonicalName + ":";
                    return new FieldSearchSuggestionDto
                    {
                        Kind = "field-name",
                        Syntax = replacement,
                        ReplacementQuery = ReplaceSuggestionToken(query, tokenStart, replacement),
                        FieldId = field.FieldId,
                        FieldName = field.DisplayName,
                        Operator = "equals",
                        CatalogName = field.CatalogName,
                        DocTypeName = field.DocTypeName,
                        Explanation = group.Count() == 1
                            ? JoinScope(field.CatalogName, field.DocTypeName)
                            : "Available in " + group.Select(item => item.DocTypeId).Distinct().Count()
                                .ToString(CultureInfo.InvariantCulture) + " document types"
                    };
                })
                .OrderBy(suggestion => suggestion.Syntax.Length)
                .ThenBy(suggestion => suggestion.Syntax, StringComparer.OrdinalIgnoreCase)
                .Take(5)
                .ToList();
        }

        /// <summary>
        /// Suggests field:value clauses built from values on the given documents, ranking exact
        /// case-insensitive matches (0) ahead of substring matches (1).
        /// </summary>
        private static List<FieldSearchSuggestionDto> BuildFieldValueSuggestions(string query,
            IEnumerable<DocumentDto> documents, List<FieldSearchLanguageField> fields)
        {
            int tokenStart;
            string token;
            if (!TryGetSuggestionToken(query, out tokenStart, out token)
                || token.IndexOf(':') >= 0
                || token.Length < 2)
            {
                return new List<FieldSearchSuggestionDto>();
            }

            // Duplicate FieldIds keep only their first field, so a value's catalog and document
            // type come from that first entry.
            var fieldsById = fields
                .GroupBy(field => field.FieldId, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);
            var matches = new List<Tuple<int, FieldSearchSuggestionDto>>();

            foreach (DocumentDto document in documents ?? Enumerable.Empty<DocumentDto>())
            {
                foreach (FieldValueDto value in document.FieldValues ?? new List<FieldValueDto>())
                {
                    FieldSearchLanguageField field;
                    if (value == null
                        || !fieldsById.TryGetValue(value.FieldId ?? String.Empty, out field))
                    {
                        continue;
                    }

                    // DisplayValue is preferred; otherwise Value is formatted in the current
                    // culture; values that are blank after trimming are skipped.
                    string displayValue = !String.IsNullOrWhiteSpace(value.DisplayValue)
                        ? value.DisplayValue.Trim()
                        : (Convert.ToString(value.Value, CultureInfo.CurrentCulture) ?? String.Empty).Trim();
                    if (displayValue.Length == 0)
                    {
                        continue;
                    }

                    // Example: token "inv" gives "Invoice" rank 1, "INV" rank 0, and "Receipt"
                    // rank -1, which is skipped.
                    int rank = String.Equals(displayValue, token, StringComparison.OrdinalIgnoreCase)
                        ? 0
                        : displayValue.IndexOf(token, StringComparison.OrdinalIgnoreCase) >= 0
                            ? 1
                            : -1;
                    if (rank < 0)
                    {
                        continue;
                    }

                    // The value goes through FieldSearchLanguage.EncodeValue before it is
                    // appended, so the suggested syntax is in the query language's form rather
                    // than the raw text.
                    string replacement = field.CanonicalName + ":" + FieldSearchLanguage.EncodeValue(displayValue);
                    matches.Add(Tuple.Create(rank, new FieldSearchSuggestionDto
                    {
                        Kind = "field-value",
                        Syntax = replacement,
                        ReplacementQuery = ReplaceSuggestionToken(query, tokenStart, replacement),
                        FieldId = field.FieldId,
                        FieldName = field.DisplayName,
                        Operator = "equals",
                        Value = displayValue,
                        CatalogName = field.CatalogName,
                        DocTypeName = field.DocTypeName,
                        Explanation = field.DisplayName + " equals " + displayValue + " · " +
                            JoinScope(field.CatalogName, field.DocTypeName)
                    }));
                }
            }

            // Matches sort by rank, then put first those whose document type name canonicalizes to
            // the field's display name, then by shorter syntax. Grouping happens after sorting, so
            // each group's first item is its best-placed match.
            return matches
                .OrderBy(match => match.Item1)
                .ThenBy(match => string.Equals(
                    FieldSearchLanguage.CanonicalizeFieldName(match.Item2.DocTypeName),
                    FieldSearchLanguage.CanonicalizeFieldName(match.Item2.FieldName),
                    StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                .ThenBy(match => match.Item2.Syntax.Length)
                .Select(match => match.Item2)
                .GroupBy(suggestion => suggestion.Syntax, StringComparer.OrdinalIgnoreCase)
                .Select(group =>
                {
                    // The group's first suggestion is kept. When the same syntax came from more
                    // than one distinct non-blank document type name, its scope explanation is
                    // replaced with a generic one.
                    FieldSearchSuggestionDto suggestion = group.First();
                    int scopedDocumentTypeCount = group
                        .Select(item => item.DocTypeName)
                        .Where(name => !String.IsNullOrWhiteSpace(name))
                        .Distinct(StringComparer.OrdinalIgnoreCase)
                        .Count();
                    if (scopedDocumentTypeCount > 1)
                    {
                        suggestion.Explanation = suggestion.FieldName + " equals " + suggestion.Value +
                            " · Used across multiple document types";
                    }

                    return suggestion;
                })
                .Take(5)
                .ToList();
        }

        /// <summary>
        /// Collects every non-blank field value, tagged with its document id, and lets
        /// FieldSearchCombinationPlanner build multi-clause proposals; the planner is passed the
        /// argument 3.
        /// </summary>
        private static List<FieldSearchSuggestionDto> BuildCombinedFieldValueSuggestions(string query,
            IEnumerable<DocumentDto> documents, List<FieldSearchLanguageField> fields)
        {
            Dictionary<string, FieldSearchLanguageField> fieldsById = fields
                .GroupBy(field => field.FieldId, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(group => group.Key, group => group.First(), StringComparer.OrdinalIgnoreCase);
            var observations = new List<FieldSearchValueEvidence>();

            foreach (DocumentDto document in documents ?? Enumerable.Empty<DocumentDto>())
            {
                foreach (FieldValueDto value in document.FieldValues ?? new List<FieldValueDto>())
                {
                    FieldSearchLanguageField field;
                    if (value == null
                        || !fieldsById.TryGetValue(value.FieldId ?? string.Empty, out field))
                    {
                        continue;
                    }

                    string displayValue = !string.IsNullOrWhiteSpace(value.DisplayValue)
                        ? value.DisplayValue.Trim()
                        : (Convert.ToString(value.Value, CultureInfo.CurrentCulture) ?? string.Empty).Trim();
                    if (displayValue.Length == 0)
                    {
                        continue;
                    }

                    observations.Add(new FieldSearchValueEvidence
                    {
                        DocumentId = document.Id ?? string.Empty,
                        Field = field,
                        Value = displayValue
                    });
                }
            }

            return FieldSearchCombinationPlanner.Plan(query, fields, observations, 3)
                .Select(proposal =>
                {
                    // The first clause supplies the field id, catalog and document type. Names and
                    // values from all clauses are joined with " + ".
                    FieldSearchValueEvidence first = proposal.Clauses.First();
                    return new FieldSearchSuggestionDto
                    {
                        Kind = "field-combination",
                        Syntax = proposal.Syntax,
                        ReplacementQuery = proposal.ReplacementQuery,
                        FieldId = first.Field.FieldId,
                        FieldName = string.Join(" + ", proposal.Clauses.Select(clause => clause.Field.DisplayName)),
                        Operator = "equals",
                        Value = string.Join(" + ", proposal.Clauses.Select(clause => clause.Value)),
                        CatalogName = first.Field.CatalogName,
                        DocTypeName = first.Field.DocTypeName,
                        Explanation = string.Join(" + ",
                            proposal.Clauses.Select(clause => clause.Field.DisplayName + " " + clause.Value))
                            + " · Found together in one document"
                    };
                })
                .ToList();
        }

        /// <summary>
        /// Finds the last whitespace-delimited token, ignoring trailing whitespace, and strips
        /// quotes, parentheses, commas and semicolons from both its ends. A null query is treated
        /// as empty, and the method returns false when nothing is left.
        /// </summary>
        private static bool TryGetSuggestionToken(string query, out int tokenStart, out string token)
        {
            string currentQuery = query ?? String.Empty;
            int end = currentQuery.Length;
            while (end > 0 && Char.IsWhiteSpace(currentQuery[end - 1]))
            {
                end--;
            }

            // tokenStart marks the start of the raw token, including any stripped punctuation. For
            // "status:open (inv" it is 12, the '(' position, while the token is "inv".
            tokenStart = end;
            while (tokenStart > 0 && !Char.IsWhiteSpace(currentQuery[tokenStart - 1]))
            {
                tokenStart--;
            }

            token = currentQuery.Substring(tokenStart, end - tokenStart)
                .Trim('"', '\'', '(', ')', ',', ';');
            return token.Length > 0;
        }

        /// <summary>
        /// Keeps only the text before tokenStart and appends the replacement, so the whole raw
        /// token and anything after it are dropped. Example: "status:open (inv" with start 12 and
        /// "invoice:" gives "status:open invoice:".
        /// </summary>
        private static string ReplaceSuggestionToken(string query, int tokenStart, string replacement)
        {
            string currentQuery = query ?? String.Empty;
            // Math.Min keeps Substring in range if tokenStart exceeds the query length.
            string prefix = currentQuery.Substring(0, Math.Min(tokenStart, currentQuery.Length));
            // TrimStart removes leading whitespace when the token was the first word.
            return (prefix + replacement).TrimStart();
        }

        /// <summary>
        /// Example: ("Finance", "Invoice") gives "Finance / Invoice". A blank catalog gives the
        /// document type name, or an empty string when that is null.
        /// </summary>
        private static string JoinScope(string catalogName, string docTypeName)
        {
            return String.IsNullOrWhiteSpace(catalogName)
                ? docTypeName ?? String.Empty
                : String.IsNullOrWhiteSpace(docTypeName)
                    ? catalogName
                    : catalogName + " / " + docTypeName;
        }

        /// <summary>
        /// True only for the smart endpoint with the feature enabled, a null or empty query and at
        /// least one field.
        /// </summary>
        private static bool UseSmartFieldPresentation(bool smartEndpoint, bool enabled, string query, int fieldCount)
        {
            return smartEndpoint && enabled && String.IsNullOrEmpty(query) && fieldCount > 0;
        }

        /// <summary>
        /// Maps each document with an Id to an "exact" match with no passages; documents sharing an
        /// Id become one entry. With clauses, the explanation lists "Name = Value" pairs joined by
        /// ", "; without any, defaultExplanation or "Exact field match" is used.
        /// </summary>
        private static Dictionary<Guid, SearchMatchDto> BuildExactFieldMatches(
            IEnumerable<Document> documents,
            IReadOnlyList<FieldSearchLanguageClause> clauses,
            string defaultExplanation = null)
        {
            string explanation = string.Join(", ", (clauses ?? new List<FieldSearchLanguageClause>())
                .Select(clause => clause.FieldName + " = " + clause.Value));

            return (documents ?? Enumerable.Empty<Document>())
                .Where(document => document != null && document.Id.HasValue)
                .GroupBy(document => document.Id.Value)
                .ToDictionary(group => group.Key, group => new SearchMatchDto
                {
                    DocumentId = group.Key.ToString(),
                    MatchKind = "exact",
                    Explanation = String.IsNullOrEmpty(explanation)
                        ? defaultExplanation ?? "Exact field match"
                        : "Exact field match · " + explanation,
                    RelevanceBand = "exact",
                    Passages = new List<SearchPassageDto>()
                });
        }

        /// <summary>
        /// The core search gets the budget's token instead of the caller's. The budget allows
        /// SemanticCandidateSearchTimeout minus five seconds and is built from the caller's token.
        /// The await inside the using block ensures the budget is disposed only after the core
        /// search finishes.
        /// </summary>
        private async Task<HybridSearchExecution> ExecuteHybridSearchAsync(
            User user,
            string query,
            List<Guid> catalogIds,
            List<Guid> docTypeIds,
            List<FieldSearchCondition> fieldConditions,
            int pageIndex,
            int pageSize,
            SearchSettings searchSettings,
            CancellationToken cancellationToken,
            bool semanticSuggestionsOnly = false,
            int? candidateCountOverride = null,
            FolderSearchScope folderScope = null,
            SearchContinuation continuation = null)
        {
            using (var workBudget = new SearchWorkBudget(
                SemanticCandidateSearchTimeout - TimeSpan.FromSeconds(5),
                cancellationToken))
            {
                return await ExecuteHybridSearchCoreAsync(user, query, catalogIds, docTypeIds,
                    fieldConditions, pageIndex, pageSize, searchSettings, workBudget.Token,
                    semanticSuggestionsOnly, candidateCountOverride, folderScope, workBudget, continuation)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Loads DocumentS summaries in chunks of 500, first dropping empty and duplicate ids. With
        /// a budget, each chunk is checked for expiry beforehand and uses the budget's remaining
        /// timeout and token.
        /// </summary>
        private static List<DocumentS> LoadOrderedDocumentSummaries(IEnumerable<Guid> orderedDocumentIds,
            SearchWorkBudget workBudget = null)
        {
            const int summaryHydrationChunkSize = 500;
            List<Guid> idList = orderedDocumentIds
                .Where(id => id != Guid.Empty)
                .Distinct()
                .ToList();
            var byId = new Dictionary<Guid, DocumentS>();

            for (int offset = 0; offset < idList.Count; offset += summaryHydrationChunkSize)
            {
                List<Guid> chunk = idList.Skip(offset).Take(summaryHydrationChunkSize).ToList();
                workBudget?.ThrowIfExpired();
                DocumentSCollection summaries = DocumentSCollection.LoadByDocumentIdsBatch(chunk,
                    selectColumns: null,
                    timeoutSeconds: workBudget?.GetTimeoutSeconds(),
                    cancellationToken: workBudget?.Token ?? CancellationToken.None);
                foreach (DocumentS summary in summaries)
                {
                    if (summary.DocumentId.HasValue)
                    {
                        // If a chunk returns two summaries for one id, the later one wins;
                        // summaries without a DocumentId are ignored.
                        byId[summary.DocumentId.Value] = summary;
                    }
                }
            }

            // Results follow the caller's id order, and ids with no loaded summary are left out.
            return idList.Where(byId.ContainsKey).Select(id => byId[id]).ToList();
        }
    }
}
