/*
 * Chooses a search route from the query text and two flags. Decide normalises the text, then tests
 * in a fixed order: empty text, the exactPhrase flag, explicit search syntax, identifier-like
 * text, and otherwise natural language. The first test that holds decides the route, and the
 * reason string records which test it was.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.SemanticSearch.Core;

public static class QueryRouter
{
    /// <summary>
    /// There is no IgnoreCase here, so only uppercase AND, OR and NOT count as operators, and "cats
    /// and dogs" stays natural language.
    /// </summary>
    private static readonly Regex ExplicitBooleanSyntax = new(@"\b(AND|OR|NOT)\b", RegexOptions.Compiled | RegexOptions.CultureInvariant);
    /// <summary>
    /// Matches wildcard, fuzzy or boost marks, proximity forms such as W/5 or PRE/3, a term
    /// prefixed by + or -, and name:value tokens.
    /// </summary>
    private static readonly Regex OtherExplicitLexicalSyntax = new(@"[*~^]|\b(W|PRE)/\d+\b|(^|\s)[+-]\w|\b\w+:\S", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    private static readonly Regex NaturalQuestionStart = new(@"^(what|which|who|whom|whose|when|where|why|how|find|show|list|give|are|is|do|does|did|can|could|would|should|has|have)\b", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    private static readonly Regex Identifier = new(@"^[A-Z0-9][A-Z0-9_./:#-]{1,127}$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    private static readonly Regex GuidIdentifier = new(@"^\{?[0-9A-F]{8}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{12}\}?$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
    private static readonly Regex EmailIdentifier = new(@"^[^\s@]+@[^\s@]+\.[^\s@]+$", RegexOptions.Compiled | RegexOptions.CultureInvariant);
    private static readonly Regex UriOrWindowsPath = new(@"^((https?|file)://\S+|[A-Z]:\\\S+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    public static QueryRoutingDecision Decide(string query, bool exactPhrase, bool hasFieldConditions)
    {
        var normalized = Normalize(query, 4096);
        if (normalized.Length == 0)
        {
            // With no text left to search, the route is field-only, and the reason tells whether
            // field conditions exist.
            return new QueryRoutingDecision(SearchRoute.FieldOnly, hasFieldConditions ? "fields" : "empty");
        }
        if (exactPhrase)
        {
            return new QueryRoutingDecision(SearchRoute.LexicalOnly, "exact_phrase");
        }
        if (ExplicitBooleanSyntax.IsMatch(normalized) ||
            OtherExplicitLexicalSyntax.IsMatch(normalized) ||
            HasExplicitQuestionWildcard(normalized) ||
            HasExplicitQuotation(normalized))
        {
            return new QueryRoutingDecision(SearchRoute.LexicalOnly, "explicit_syntax");
        }
        // The digit requirement keeps plain single words like "invoice" out of this branch, while
        // "INV-2031" qualifies.
        if ((Identifier.IsMatch(normalized) && normalized.Any(char.IsDigit)) ||
            GuidIdentifier.IsMatch(normalized) ||
            EmailIdentifier.IsMatch(normalized) ||
            UriOrWindowsPath.IsMatch(normalized))
        {
            return new QueryRoutingDecision(SearchRoute.Hybrid, hasFieldConditions ? "identifier_with_fields" : "identifier");
        }
        return new QueryRoutingDecision(SearchRoute.Hybrid, hasFieldConditions ? "natural_language_with_fields" : "natural_language");
    }

    /// <summary>
    /// A question mark counts as natural punctuation only when it ends a multi-word query that
    /// opens with a question word. So "what is due?" is not a wildcard, but "te?t", "why?" and
    /// "invoice total?" are. Only the first '?' is checked, so "what? is it?" counts as a wildcard.
    /// </summary>
    private static bool HasExplicitQuestionWildcard(string query)
    {
        var index = query.IndexOf('?');
        if (index < 0)
        {
            return false;
        }
        return index != query.Length - 1 || query.IndexOf(' ') < 0 || !NaturalQuestionStart.IsMatch(query);
    }

    private static bool HasExplicitQuotation(string query) =>
        query.IndexOf('"') >= 0 ||
        query.IndexOf('“') >= 0 ||
        query.IndexOf('”') >= 0;

    /// <summary>
    /// NFKC folds compatibility forms such as full-width letters into plain ones before the regex
    /// tests run. Control, format and surrogate characters are dropped, which removes characters
    /// outside the Basic Multilingual Plane entirely. Whitespace runs become one space, no leading
    /// space is emitted, and output stops at maxCharacters.
    /// </summary>
    private static string Normalize(string? input, int maxCharacters)
    {
        if (string.IsNullOrWhiteSpace(input)) return string.Empty;
        var formed = input.Normalize(NormalizationForm.FormKC);
        var result = new StringBuilder(Math.Min(formed.Length, maxCharacters));
        var pendingSpace = false;
        foreach (var c in formed)
        {
            if (result.Length >= maxCharacters) break;
            if (char.IsWhiteSpace(c))
            {
                pendingSpace = result.Length > 0;
                continue;
            }
            var category = char.GetUnicodeCategory(c);
            if (category is System.Globalization.UnicodeCategory.Control or System.Globalization.UnicodeCategory.Format or System.Globalization.UnicodeCategory.Surrogate)
            {
                continue;
            }
            if (pendingSpace) result.Append(' ');
            pendingSpace = false;
            result.Append(c);
        }
        return result.ToString().Trim();
    }
}
