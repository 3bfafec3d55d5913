using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.SemanticSearch.Core;

/// <summary>
/// Turns a free-text query whose words are values of several fields of one document into a field
/// search: "acme 2024-001" found as Vendor "Acme" and Invoice Number "2024-001" in the same document
/// becomes vendor:Acme invoice-number:2024-001.
/// </summary>
public static class FieldSearchCombinationPlanner
{
    private static readonly Regex Value = new(
        "[\"“](?<quoted>[^\"”\\r\\n]{1,80})[\"”]|(?<word>[^\\s\"“”]+)",
        RegexOptions.CultureInvariant,
        TimeSpan.FromMilliseconds(100));

    private const int MaximumValueLength = 80;

    /// <summary>
    /// The quoted phrases and words of the query that could each be a whole field value: trimmed of
    /// surrounding punctuation, at least two characters, each once ignoring case, in query order.
    /// </summary>
    public static IReadOnlyList<string> GetExactCandidateValues(string query, int maximumValues)
    {
        if (string.IsNullOrWhiteSpace(query) || maximumValues <= 0)
            return Array.Empty<string>();
        return Values(query)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .Take(maximumValues)
            .ToArray();
    }

    /// <summary>
    /// One proposal per document in which at least two of the query's values were observed in two
    /// different fields of the given list. Clauses follow the query's word order; proposals with the
    /// same syntax are offered once, in observation order, at most maximumProposals of them.
    /// </summary>
    public static IReadOnlyList<FieldSearchCombinationProposal> Plan(
        string query,
        IEnumerable<FieldSearchLanguageField> fields,
        IEnumerable<FieldSearchValueEvidence> observations,
        int maximumProposals)
    {
        if (string.IsNullOrWhiteSpace(query) || maximumProposals <= 0)
            return Array.Empty<FieldSearchCombinationProposal>();
        var values = Values(query).ToList();
        var allowedFieldIds = new HashSet<string>(
            (fields ?? Enumerable.Empty<FieldSearchLanguageField>()).Where(field => field != null).Select(field => field.FieldId),
            StringComparer.OrdinalIgnoreCase);

        var proposals = new List<FieldSearchCombinationProposal>();
        var seenSyntax = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var document in (observations ?? Enumerable.Empty<FieldSearchValueEvidence>())
            .Where(evidence => evidence != null && evidence.Field != null && allowedFieldIds.Contains(evidence.Field.FieldId))
            .GroupBy(evidence => evidence.DocumentId, StringComparer.OrdinalIgnoreCase))
        {
            // Each query value is claimed by the first field of the document holding it, and each
            // field supplies at most one clause.
            var clauses = new List<FieldSearchValueEvidence>();
            var usedFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var usedValues = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var value in values)
            {
                if (usedValues.Contains(value))
                    continue;
                var match = document.FirstOrDefault(evidence =>
                    !usedFields.Contains(evidence.Field.FieldId)
                    && string.Equals((evidence.Value ?? string.Empty).Trim(), value, StringComparison.OrdinalIgnoreCase));
                if (match == null)
                    continue;
                usedFields.Add(match.Field.FieldId);
                usedValues.Add(value);
                clauses.Add(match);
            }
            if (clauses.Count < 2)
                continue;

            var syntax = string.Join(" ", clauses.Select(clause =>
                clause.Field.CanonicalName + ":" + FieldSearchLanguage.EncodeValue(clause.Value.Trim())));
            if (!seenSyntax.Add(syntax))
                continue;
            // The rest of the query stays as free text after the field clauses.
            var residual = string.Join(" ", values.Where(value => !usedValues.Contains(value)));
            proposals.Add(new FieldSearchCombinationProposal
            {
                Syntax = syntax,
                ReplacementQuery = residual.Length == 0 ? syntax : syntax + " " + residual,
                DocumentId = document.Key,
                Clauses = clauses
            });
            if (proposals.Count >= maximumProposals)
                break;
        }
        return proposals;
    }

    private static IEnumerable<string> Values(string query)
    {
        foreach (Match match in Value.Matches(query))
        {
            var value = match.Groups["quoted"].Success
                ? match.Groups["quoted"].Value.Trim()
                : match.Groups["word"].Value.Trim(',', ';', '.', ':', '!', '?', '(', ')', '[', ']', '\'');
            if (value.Length >= 2 && value.Length <= MaximumValueLength)
                yield return value;
        }
    }
}
