/*
 * Splits a free-text query into equality clauses on known fields plus leftover text. Parse builds
 * a table of unambiguous field aliases. It accepts each name:value token found outside double
 * quotes whose name is an alias and whose decoded value is not blank, and cuts accepted tokens out
 * of the residual query. Names are compared in the hyphenated lowercase form from
 * CanonicalizeFieldName, and EncodeValue writes values that DecodeValue reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Dravobex.ContentCentral.SemanticSearch.Core;

public sealed class FieldSearchLanguageField
{
    public string FieldId { get; set; } = string.Empty;
    public string DisplayName { get; set; } = string.Empty;
    public string InternalName { get; set; } = string.Empty;
    public string DataType { get; set; } = string.Empty;
    public string CatalogId { get; set; } = string.Empty;
    public string CatalogName { get; set; } = string.Empty;
    public string DocTypeId { get; set; } = string.Empty;
    public string DocTypeName { get; set; } = string.Empty;

    public string CanonicalName => FieldSearchLanguage.CanonicalizeFieldName(DisplayName);
}

public sealed class FieldSearchLanguageClause
{
    public string FieldId { get; set; } = string.Empty;
    public string FieldName { get; set; } = string.Empty;
    public string CanonicalName { get; set; } = string.Empty;
    public string Operator { get; set; } = "equals";
    public string Value { get; set; } = string.Empty;
    public string Syntax { get; set; } = string.Empty;
}

public sealed class FieldSearchLanguageParseResult
{
    public string ResidualQuery { get; set; } = string.Empty;
    public IReadOnlyList<FieldSearchLanguageClause> Clauses { get; set; } = Array.Empty<FieldSearchLanguageClause>();
}

public static class FieldSearchLanguage
{
    /// <summary>
    /// The lookbehind stops a match from starting inside a word or right after a quote, apostrophe
    /// or hyphen. A name is 1 to 80 letters, digits or hyphens and starts with a letter or digit. A
    /// value is either a double-quoted string with backslash escapes or a run of non-whitespace.
    /// </summary>
    private static readonly Regex FieldToken = new(
        @"(?<![\w\""'-])(?<name>[\p{L}\p{Nd}][\p{L}\p{Nd}-]{0,79}):(?<value>""(?:\\.|[^""\\])*""|[^\s]+)",
        RegexOptions.Compiled | RegexOptions.CultureInvariant);
    private static readonly Regex Whitespace = new(@"\s+", RegexOptions.Compiled | RegexOptions.CultureInvariant);

    public static FieldSearchLanguageParseResult Parse(string query, IEnumerable<FieldSearchLanguageField> availableFields)
    {
        return Parse(query, availableFields, true);
    }

    public static FieldSearchLanguageParseResult Parse(string query, IEnumerable<FieldSearchLanguageField> availableFields, bool interpretFieldSyntax)
    {
        var source = query ?? string.Empty;
        // When interpretFieldSyntax is false the field list is empty, so the query takes the
        // plain-text return below.
        var fields = (interpretFieldSyntax ? availableFields ?? Enumerable.Empty<FieldSearchLanguageField>() : Enumerable.Empty<FieldSearchLanguageField>())
            .Where(field => field != null && !string.IsNullOrWhiteSpace(field.FieldId) && !string.IsNullOrWhiteSpace(field.InternalName))
            .ToList();
        // Without text or usable fields, the result is only the whitespace-collapsed query, and
        // Clauses keeps its empty default.
        if (source.Length == 0 || fields.Count == 0)
        {
            return new FieldSearchLanguageParseResult { ResidualQuery = NormalizeWhitespace(source) };
        }

        var aliases = BuildUnambiguousAliases(fields);
        var clauses = new List<FieldSearchLanguageClause>();
        var residual = new StringBuilder(source.Length);
        var lastCopiedIndex = 0;
        var scanIndex = 0;
        // The quote flags persist across matches. Because scanIndex stops at each match start, the
        // next pass also rescans the previous token, where the two quote marks of a quoted value
        // cancel out.
        var quoted = false;
        var escaped = false;
        foreach (Match match in FieldToken.Matches(source))
        {
            while (scanIndex < match.Index)
            {
                var character = source[scanIndex++];
                if (escaped)
                {
                    escaped = false;
                    continue;
                }
                if (character == '\\')
                {
                    escaped = true;
                    continue;
                }
                // Straight and curly double quotes toggle one shared flag, and a quote escaped by
                // a backslash does not toggle it.
                if (character == '"' || character == '“' || character == '”')
                {
                    quoted = !quoted;
                }
            }
            // A token inside an open quotation stays verbatim in the residual because
            // lastCopiedIndex is not moved.
            if (quoted)
            {
                continue;
            }

            // Alias keys are canonical, so "invoice-number:" reaches a field displayed as "Invoice
            // Number". Unknown or ambiguous names stay in the residual text.
            var candidateName = match.Groups["name"].Value.ToLowerInvariant();
            if (!aliases.TryGetValue(candidateName, out var field) || field == null)
            {
                continue;
            }
            var value = DecodeValue(match.Groups["value"].Value);
            // An empty quoted value such as status:"" decodes to blank and is kept as plain text.
            if (string.IsNullOrWhiteSpace(value))
            {
                continue;
            }

            // The token is replaced by one space so neighbouring words never merge. With a field
            // displayed as Status, budget status:"in review" q3 gives the residual "budget q3" and
            // a clause valued "in review".
            residual.Append(source, lastCopiedIndex, match.Index - lastCopiedIndex);
            residual.Append(' ');
            lastCopiedIndex = match.Index + match.Length;
            clauses.Add(new FieldSearchLanguageClause
            {
                FieldId = field.FieldId,
                FieldName = field.DisplayName,
                CanonicalName = CanonicalizeFieldName(field.DisplayName),
                Operator = "equals",
                Value = value,
                Syntax = match.Value
            });
        }
        residual.Append(source, lastCopiedIndex, source.Length - lastCopiedIndex);

        return new FieldSearchLanguageParseResult
        {
            ResidualQuery = NormalizeWhitespace(residual.ToString()),
            Clauses = clauses
        };
    }

    /// <summary>
    /// Accents are stripped, letters and digits are lowercased, and each run of other characters
    /// becomes one hyphen between words. So "Résumé Date (UTC)" gives "resume-date-utc", and "
    /// Amount €" gives "amount".
    /// </summary>
    public static string CanonicalizeFieldName(string? name)
    {
        if (string.IsNullOrWhiteSpace(name)) return string.Empty;
        var decomposed = name.Normalize(NormalizationForm.FormD);
        var buffer = new StringBuilder(decomposed.Length);
        var pendingHyphen = false;
        foreach (var character in decomposed)
        {
            if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(character) == System.Globalization.UnicodeCategory.NonSpacingMark)
            {
                continue;
            }
            if (char.IsLetterOrDigit(character))
            {
                if (pendingHyphen && buffer.Length > 0)
                {
                    buffer.Append('-');
                }
                buffer.Append(char.ToLowerInvariant(character));
                pendingHyphen = false;
            }
            else
            {
                pendingHyphen = buffer.Length > 0;
            }
        }
        return buffer.ToString().Trim('-');
    }

    /// <summary>
    /// Quotes only an empty value or one holding whitespace or a double quote, escaping backslashes
    /// and quotes so that DecodeValue restores the original text.
    /// </summary>
    public static string EncodeValue(string value)
    {
        var source = value ?? string.Empty;
        if (source.Length == 0)
        {
            return "\"\"";
        }
        if (!source.Any(char.IsWhiteSpace) && source.IndexOf('"') < 0)
        {
            return source;
        }
        return "\"" + source.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
    }

    /// <summary>
    /// A canonical display or internal name survives only if every field claiming it shares the
    /// same InternalName and DataType, and it then maps to the first of them. For example, "status"
    /// stored as text under two document types stays, while "date" typed differently in two
    /// catalogs is dropped.
    /// </summary>
    private static Dictionary<string, FieldSearchLanguageField?> BuildUnambiguousAliases(IEnumerable<FieldSearchLanguageField> fields)
    {
        var candidates = new List<KeyValuePair<string, FieldSearchLanguageField>>();
        foreach (var field in fields)
        {
            var display = CanonicalizeFieldName(field.DisplayName);
            var internalCanonical = CanonicalizeFieldName(field.InternalName);
            if (display.Length > 0)
            {
                candidates.Add(new KeyValuePair<string, FieldSearchLanguageField>(display, field));
            }
            if (internalCanonical.Length > 0 && !string.Equals(display, internalCanonical, StringComparison.OrdinalIgnoreCase))
            {
                candidates.Add(new KeyValuePair<string, FieldSearchLanguageField>(internalCanonical, field));
            }
        }

        var result = new Dictionary<string, FieldSearchLanguageField?>(StringComparer.OrdinalIgnoreCase);
        foreach (var group in candidates.GroupBy(candidate => candidate.Key, StringComparer.OrdinalIgnoreCase))
        {
            // The unit separator keeps name and type apart, so two different name/type pairs
            // cannot join into the same key.
            var compatibleFields = group
                .Select(candidate => candidate.Value)
                .GroupBy(field => (field.InternalName ?? string.Empty).Trim() + "\u001F" + (field.DataType ?? string.Empty).Trim(), StringComparer.OrdinalIgnoreCase)
                .ToList();
            if (compatibleFields.Count == 1)
            {
                result[group.Key] = compatibleFields[0].First();
            }
        }
        return result;
    }

    /// <summary>
    /// Only a value wrapped in double quotes is unescaped: the quotes are removed and a backslash
    /// makes the next character literal, so "a \"b\"" becomes a "b". An unquoted value is returned
    /// as is, and a trailing lone backslash is kept.
    /// </summary>
    private static string DecodeValue(string encoded)
    {
        if (string.IsNullOrEmpty(encoded) || encoded.Length < 2 || encoded[0] != '"' || encoded[encoded.Length - 1] != '"')
        {
            return encoded ?? string.Empty;
        }
        var inner = encoded.Substring(1, encoded.Length - 2);
        var result = new StringBuilder(inner.Length);
        var escaped = false;
        foreach (var character in inner)
        {
            if (escaped)
            {
                result.Append(character);
                escaped = false;
            }
            else if (character == '\\')
            {
                escaped = true;
            }
            else
            {
                result.Append(character);
            }
        }
        if (escaped)
        {
            result.Append('\\');
        }
        return result.ToString();
    }

    private static string NormalizeWhitespace(string value) => Whitespace.Replace(value ?? string.Empty, " ").Trim();
}
