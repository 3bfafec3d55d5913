/*
 * Picks out the parts of a search query that matching documents must contain, called anchors, and
 * turns them into flags that decide which lexical, exact and full-text candidate searches run.
 * ExtractRequiredAnchors does most of the work. It runs several regexes in a fixed order and adds
 * the whole normalized query when StructuredNumericSearchPolicy reports exact variants. It then
 * drops values of the wrong length, removes case-insensitive duplicates and keeps at most four.
 * The flag and corroboration methods call it again for each query instead of caching the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.SemanticSearch.Core;

public static class SemanticQueryAnchorPolicy
{
    public const string CurrentId = "explicit-query-anchors-v1";

    /// <summary>
    /// Shared by every pattern; a match that runs too long throws RegexMatchTimeoutException, and
    /// nothing here catches it.
    /// </summary>
    private static readonly TimeSpan RegexTimeout = TimeSpan.FromMilliseconds(100);

    private static readonly Regex QuotedPhrase = new(
        "[\"“](?<value>[^\"”\\r\\n]{2,80})[\"”]",
        RegexOptions.CultureInvariant,
        RegexTimeout);

    private static readonly Regex VersionedAcronym = new(
        @"\b(?<value>[A-Z]{2,10}\s+\d+(?:\.\d+){0,3})\b",
        RegexOptions.CultureInvariant,
        RegexTimeout);

    private static readonly Regex ReferenceCode = new(
        @"\b(?<value>(?=[A-Z0-9._/-]{3,40}\b)(?=[A-Z0-9._/-]*[A-Z])(?=[A-Z0-9._/-]*\d)[A-Z0-9]+(?:[-._/][A-Z0-9]+)+)\b",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant,
        RegexTimeout);

    private static readonly Regex StandaloneNumericIdentifier = new(
        @"^\s*(?<value>\d{3,32})\s*$",
        RegexOptions.CultureInvariant,
        RegexTimeout);

    private static readonly Regex StandaloneAlphanumericIdentifier = new(
        @"^\s*(?<value>(?=[A-Z0-9]{3,40}\s*$)(?=[A-Z0-9]*[A-Z])(?=[A-Z0-9]*\d)[A-Z0-9]+)\s*$",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant,
        RegexTimeout);

    private static readonly Regex StandaloneLexicalTerm = new(
        @"^\s*[\p{L}\p{M}][\p{L}\p{M}'’-]{1,63}\s*$",
        RegexOptions.CultureInvariant,
        RegexTimeout);

    private static readonly Regex Whitespace = new(@"\s+", RegexOptions.CultureInvariant, RegexTimeout);
    private const int MaximumAnchors = 4;
    private const int MaximumAnchorLength = 80;

    public static IReadOnlyList<string> ExtractRequiredAnchors(string? query)
    {
        if (string.IsNullOrWhiteSpace(query))
        {
            return Array.Empty<string>();
        }

        var anchors = new List<string>();
        AddMatches(anchors, QuotedPhrase, query, "value");
        AddMatches(anchors, VersionedAcronym, query, "value");
        AddMatches(anchors, ReferenceCode, query, "value");
        // The whole query becomes an anchor here, and it is dropped later if it is longer than 80
        // characters.
        if (StructuredNumericSearchPolicy.GetExactVariants(query).Count > 0)
        {
            anchors.Add(NormalizeWhitespace(query));
        }

        AddMatches(anchors, StandaloneNumericIdentifier, query, "value");
        AddMatches(anchors, StandaloneAlphanumericIdentifier, query, "value");

        // Anchors are added in order of source, so the cap of four keeps quoted phrases ahead of
        // identifiers.
        return anchors
            .Where(value => value.Length is >= 2 and <= MaximumAnchorLength)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .Take(MaximumAnchors)
            .ToArray();
    }

    public static bool ShouldPreserveLexicalCandidates(string? query)
        => !string.IsNullOrWhiteSpace(query) && StandaloneLexicalTerm.IsMatch(query);

    public static bool ShouldUseExactCandidateSearchOnly(string? query)
        => !string.IsNullOrWhiteSpace(query)
            && (StandaloneNumericIdentifier.IsMatch(query) || StandaloneAlphanumericIdentifier.IsMatch(query));

    public static bool NeedsSeparateExactCandidateSearch(string? query, string? anchor)
    {
        // Checks only that both strings are non-blank; it ignores what they contain.
        return !string.IsNullOrWhiteSpace(query) && !string.IsNullOrWhiteSpace(anchor);
    }

    /// <summary>
    /// Runs the legacy full-text candidate search for queries that carry explicit anchors,
    /// consist of a single lexical term, or contain required title terms.
    /// </summary>
    public static bool ShouldRunLegacyFullTextCandidateSearch(string? query)
    {
        if (string.IsNullOrWhiteSpace(query))
        {
            return false;
        }

        if (ExtractRequiredAnchors(query).Count > 0 || ShouldPreserveLexicalCandidates(query))
        {
            return true;
        }

        return DocumentTitleMatchPolicy.GetRequiredTitleTerms(query).Count > 0;
    }

    public static bool IsCorroborated(string? query, IEnumerable<string> authorizedEvidence)
    {
        // With no anchors there is nothing to prove, so the result is true; otherwise one anchor
        // found in any evidence string is enough.
        var anchors = ExtractRequiredAnchors(query);
        if (anchors.Count == 0)
        {
            return true;
        }

        // Null evidence counts as empty, so any anchor then makes the result false.
        var evidence = (authorizedEvidence ?? Array.Empty<string>())
            .Where(value => !string.IsNullOrWhiteSpace(value))
            .Select(NormalizeWhitespace)
            .ToArray();

        return anchors.Any(anchor => evidence.Any(value => value.IndexOf(anchor, StringComparison.OrdinalIgnoreCase) >= 0));
    }

    public static IReadOnlyCollection<Guid> FindCorroboratedDocumentIds(
        string? query,
        IReadOnlyDictionary<Guid, IReadOnlyCollection<string>> authorizedEvidenceByDocument)
    {
        // Unlike IsCorroborated, a query without anchors corroborates no document here.
        if (ExtractRequiredAnchors(query).Count == 0 || authorizedEvidenceByDocument is null)
        {
            return Array.Empty<Guid>();
        }

        return authorizedEvidenceByDocument
            .Where(pair => IsCorroborated(query, pair.Value))
            .Select(pair => pair.Key)
            .ToArray();
    }

    public static bool IsWholeQueryAnchor(string? query)
    {
        if (string.IsNullOrWhiteSpace(query))
        {
            return false;
        }

        // A single lexical term counts as a whole-query anchor even though the
        // explicit-anchor extractor does not produce anchors for plain words.
        if (ShouldPreserveLexicalCandidates(query))
        {
            return true;
        }

        var anchors = ExtractRequiredAnchors(query);
        // Quote marks are trimmed only at the ends, so for `"AB-12"` the anchor AB-12 equals the
        // trimmed query and the result is true.
        return anchors.Count == 1 && string.Equals(
            NormalizeWhitespace(query).Trim('"', '“', '”'),
            anchors[0],
            StringComparison.OrdinalIgnoreCase);
    }

    private static void AddMatches(List<string> anchors, Regex regex, string query, string groupName)
    {
        foreach (Match match in regex.Matches(query))
        {
            // A match split by a line break, such as "ISO\n9001", becomes "ISO 9001", so it
            // compares equal to the same text with single spaces.
            var value = NormalizeWhitespace(match.Groups[groupName].Value);
            if (value.Length > 0)
            {
                anchors.Add(value);
            }
        }
    }

    private static string NormalizeWhitespace(string value)
        => Whitespace.Replace(value.Trim(), " ");
}
