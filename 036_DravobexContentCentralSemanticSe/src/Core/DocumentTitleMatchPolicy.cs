using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.SemanticSearch.Core;

/// <summary>
/// Decides when a query names a document by its title or file name, so such matches can be
/// searched lexically and promoted ahead of other results.
/// </summary>
public static class DocumentTitleMatchPolicy
{
    private static readonly TimeSpan RegexTimeout = TimeSpan.FromMilliseconds(100);

    /// <summary>
    /// A file name with an extension that starts with a letter, such as "budget.xlsx"; "3.14" and
    /// "e.g." do not qualify.
    /// </summary>
    private static readonly Regex FileNameTerm = new(
        @"(?<![\w.])(?<value>[\p{L}\p{Nd}][\p{L}\p{Nd}_-]*\.[A-Za-z][A-Za-z0-9]{0,4})(?![\w.])",
        RegexOptions.CultureInvariant,
        RegexTimeout);

    private static readonly Regex Whitespace = new(@"\s+", RegexOptions.CultureInvariant, RegexTimeout);

    /// <summary>
    /// Returns the file names the query names; only the lexical engine indexes these, so a query
    /// with any of them needs the full-text candidate search.
    /// </summary>
    public static IReadOnlyList<string> GetRequiredTitleTerms(string? query)
    {
        if (string.IsNullOrWhiteSpace(query))
        {
            return Array.Empty<string>();
        }

        return FileNameTerm.Matches(query)
            .Cast<Match>()
            .Select(match => match.Groups["value"].Value)
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToArray();
    }

    /// <summary>
    /// True when the whole query, ignoring case, surrounding quotes and whitespace runs, equals the
    /// base name or document name, with or without its extension, or begins it up to a word
    /// boundary: "INV-1234" matches "inv-1234.pdf" and "INV-1234 signed.pdf" but not
    /// "INV-12345.pdf".
    /// </summary>
    public static bool IsMatch(string? query, string? baseName, string? docName)
    {
        var normalizedQuery = NormalizeWhitespace(query).Trim('"', '“', '”').Trim();
        if (normalizedQuery.Length == 0)
        {
            return false;
        }

        return new[] { baseName, docName }
            .Where(name => !string.IsNullOrWhiteSpace(name))
            .Select(NormalizeWhitespace)
            .SelectMany(name => new[] { name, RemoveExtension(name) })
            .Any(name => name.StartsWith(normalizedQuery, StringComparison.OrdinalIgnoreCase)
                && (name.Length == normalizedQuery.Length || !char.IsLetterOrDigit(name[normalizedQuery.Length])));
    }

    private static string RemoveExtension(string name)
    {
        var dot = name.LastIndexOf('.');
        return dot > 0 ? name.Substring(0, dot) : name;
    }

    private static string NormalizeWhitespace(string? value)
        => Whitespace.Replace((value ?? string.Empty).Trim(), " ");
}
